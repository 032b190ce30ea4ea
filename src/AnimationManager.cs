/*
 * Scene-wide registry of sprite animation lists keyed by string, reachable through Instance once
 * Start runs; any later copy destroys its own game object.
 */
using System.Collections.Generic;
using UnityEngine;
using AYellowpaper.SerializedCollections;

public class AnimationManager : MonoBehaviour
{

    private static AnimationManager instance;
    

    public static AnimationManager Instance { get { return instance; } }

    public SerializedDictionary<string, List<SpriteAnimation>> AnimationLists;

    void Start()
    {
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

}
