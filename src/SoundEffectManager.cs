/*
 * Serializable sound settings, and the pairing of a sound with its AudioSource.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name = "Sound";
    public AudioClip clip;
    public float volume = 1f;
    public bool loops = false;
}
[System.Serializable]
public class SoundInstance
{
    public Sound sound;
    public AudioSource source;
}
