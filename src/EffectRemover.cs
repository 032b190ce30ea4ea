using UnityEngine;

public class EffectRemover : MonoBehaviour
{
    public float removeTime = 5;
    float timer = 0;
    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        // Strictly greater: with removeTime 5, removal waits for the first frame past 5 seconds.
        if (timer > removeTime)
            Destroy(this.gameObject);
    }
}
