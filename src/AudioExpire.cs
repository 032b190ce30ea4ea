using UnityEngine;

public class AudioExpire : MonoBehaviour
{
    /// <summary>
    /// Hard lifetime cap in seconds, applied even while the clip still plays.
    /// </summary>
    private float delayTimer = 10.0f;
    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource= GetComponent<AudioSource>();

        if (audioSource == null)
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        delayTimer -= Time.deltaTime;

        if (delayTimer <= 0.0f)
        {
            Destroy(gameObject);
            return;
        }

        // Kept alive only while the clip plays; once it stops, the object goes.
        if (audioSource.isPlaying)
        {
            return;
        }

        Destroy(gameObject);
    }
}
