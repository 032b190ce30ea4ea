using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton. Instance stays null until the first Start has run.
/// </summary>
public class AbilityManager : MonoBehaviour
{
    private static AbilityManager instance;
    public List<Ability> Abilities;

    public static AbilityManager Instance { get { return instance; } }
    // Start is called before the first frame update
    void Start()
    {
        if (instance != null)
        {
            // A later duplicate destroys its whole GameObject, not just this component.
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
