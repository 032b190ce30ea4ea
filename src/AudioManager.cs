/*
 * Plays named sound effects and music by looking each name up in inspector-filled lists and
 * routing the clip to an AudioSource. One-shot effects get their own child AudioSource, tracked in
 * a list and destroyed by Update once playback stops. Music starts as one track and becomes three
 * simultaneous layers when musicIndex changes. A single persistent instance survives scene loads,
 * and later copies destroy themselves in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated by PlayExpiringSound; it must carry an AudioSource component, which the
    /// method configures and plays.
    /// </summary>
    public GameObject ExpiringAudioPrefab;
    public List<Sound> soundFiles;
    public List<SoundInstance> soundSources;
    public List<Sound> musicFiles;
    public List<SoundInstance> musicSources;
    /// <summary>
    /// Static volume scales shared by every instance; PlayMusic and PlayMusic-style sources
    /// multiply clip volume by these and by extra fixed factors.
    /// </summary>
    public static float musicVolume = 0.1f;
    public static float soundVolume = 1.2f;
    public float fadeTime = 1f;

    /// <summary>
    /// Last music layer set Update applied; it starts at 0 with musicIndex, so no layer switch
    /// happens until musicIndex is changed.
    /// </summary>
    private int lastIndex;
    public int musicIndex;

    public static AudioManager Instance;

    void Start()
    {
        // A second AudioManager, such as one in a reloaded scene, removes itself so Instance keeps
        // the first one and its running music.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;

        soundSources = new List<SoundInstance>();
        musicSources = new List<SoundInstance>();

        PlayMusic("Song1");
    }

    private void Update()
    {
        // Changing musicIndex picks a group of three music entries; index n uses musicFiles[3n+1]
        // to [3n+3], so index 0 uses entries 1 to 3 and index 1 uses 4 to 6.
        if(lastIndex != musicIndex)
        {
            lastIndex = musicIndex;

            // Tops the music list up to three sources by playing entry 0 again, so all three
            // indexed slots below exist.
            while (musicSources.Count < 3)
            {
                PlayMusic(musicFiles[0].name);
            }

            musicSources[0].sound = musicFiles[musicIndex * 3 + 1];
            musicSources[1].sound = musicFiles[musicIndex * 3 + 2];
            musicSources[2].sound = musicFiles[musicIndex * 3 + 3];

            musicSources[0].source.clip = musicSources[0].sound.clip;
            musicSources[1].source.clip = musicSources[1].sound.clip;
            musicSources[2].source.clip = musicSources[2].sound.clip;

            // All three layers are restarted together so they play in step from the start of their
            // clips.
            musicSources[0].source.Play();
            musicSources[1].source.Play();
            musicSources[2].source.Play();
        }

        // Walks backward so RemoveAt does not shift the entries not yet checked.
        for (int i = soundSources.Count - 1; i >= 0; i--)
        {
            
            if (!soundSources[i].source.isPlaying)
            {
                Destroy(soundSources[i].source.gameObject);
                soundSources.RemoveAt(i);
            }
        }
    }

    public void PlaySound(string name)
    {
        Sound sound = null;
        for(int i=0;i<soundFiles.Count;i++)
        {
            if(soundFiles[i].name == name)
            {
                sound = soundFiles[i];
                break;
            }
        }
        if (sound == null)
            return;

        SoundInstance soundInstance = new SoundInstance();
        soundInstance.sound = sound;

        GameObject soundPlayer = new GameObject();
        soundPlayer.transform.parent = transform;

        soundInstance.source = soundPlayer.AddComponent<AudioSource>();
        
        soundInstance.source.clip = soundInstance.sound.clip;
        // A clip's own volume is scaled by the static soundVolume, so 0.5 gives 0.6 at the default
        // 1.2.
        soundInstance.source.volume = soundInstance.sound.volume * soundVolume;
        soundInstance.source.loop = soundInstance.sound.loops;
        soundInstance.source.Play();

        soundSources.Add(soundInstance);
    }

    /// <summary>
    /// Plays on a caller-owned AudioSource instead of a new child, so it is not tracked or cleaned
    /// up here; its volume gets an extra 1.2 factor.
    /// </summary>
    public void PlaySound(string name, AudioSource source)
    {
        Sound sound = null;
        for (int i = 0; i < soundFiles.Count; i++)
        {
            if (soundFiles[i].name == name)
            {
                sound = soundFiles[i];
                break;
            }
        }
        if (sound == null)
        {
            Debug.Log("Could not find sound " + name);
            return;
        }

        source.clip = sound.clip;
        source.volume = sound.volume * soundVolume * 1.2f;
        source.loop = sound.loops;
        source.Play();
    }

    /// <summary>
    /// The spawned object is not added to soundSources, so this method never stops or destroys it.
    /// </summary>
    public void PlayExpiringSound(string name, Transform transform)
    {
        Sound sound = null;
        for (int i = 0; i < soundFiles.Count; i++)
        {
            if (soundFiles[i].name == name)
            {
                sound = soundFiles[i];
                break;
            }
        }
        if (sound == null)
            return;

        GameObject soundPlayer = Instantiate(ExpiringAudioPrefab, transform.position, Quaternion.identity);

        AudioSource source = soundPlayer.GetComponent<AudioSource>();

        source.clip = sound.clip;
        source.volume = sound.volume * soundVolume * 1.2f;
        source.loop = sound.loops;
        source.Play();
    }
    public void PlayMusic(string name)
    {
        Sound sound = null;
        for (int i = 0; i < musicFiles.Count; i++)
        {
            if (musicFiles[i].name == name)
            {
                sound = musicFiles[i];
                break;
            }
        }
        if (sound == null)
            return;

        SoundInstance soundInstance = new SoundInstance();
        soundInstance.sound = sound;

        GameObject soundPlayer = new GameObject();
        soundPlayer.transform.parent = transform;

        soundInstance.source = soundPlayer.AddComponent<AudioSource>();

        soundInstance.source.clip = soundInstance.sound.clip;
        // Music volume is clip volume times musicVolume times 0.1, so a 1.0 clip at the default
        // 0.1 plays at 0.01.
        soundInstance.source.volume = soundInstance.sound.volume * musicVolume * 0.1f;
        soundInstance.source.loop = soundInstance.sound.loops;
        soundInstance.source.Play();

        musicSources.Add(soundInstance);
    }


}
