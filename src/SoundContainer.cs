/*
 * Plays named sound effects and music for the scene through a static ActiveInstance. Awake gives
 * each Sound entry its own AudioSource on this object, with looping for music. The Play, Stop and
 * volume methods look entries up by name or walk the arrays. The first instance to wake claims
 * ActiveInstance and releases it in OnDestroy; Update lets another instance take over when it is
 * empty.
 */
using UnityEngine;

public class SoundContainer : MonoBehaviour
{
    /// <summary>
    /// Pairs a lookup name with its clip; Awake fills in audioSource.
    /// </summary>
    [System.Serializable]
    public class Sound
    {
        public string name;
        public AudioClip audioClip;
        public AudioSource audioSource;
    }

    public Sound[] soundArray;
    public Sound[] musicArray;
    public AudioSource MusicSource;
    public AudioSource SFXSource;

    private static SoundContainer activeInstance;
    public static SoundContainer ActiveInstance
    {
        get { return activeInstance; }
    }

    private void Awake()
    {
        // Later instances leave the first one active but still build their own sources.
        if (activeInstance == null) 
        {
            activeInstance = this;
        }

        foreach (Sound music in musicArray)
        {
            music.audioSource = gameObject.AddComponent<AudioSource>();
            music.audioSource.loop = true;
            music.audioSource.clip = music.audioClip;
        }

        foreach (Sound sound in soundArray)
        {
            sound.audioSource = gameObject.AddComponent<AudioSource>();
            sound.audioSource.clip = sound.audioClip;
        }
    }

    void Update()
    {
        if (activeInstance == null)
            activeInstance = this;
        else if (activeInstance != this)
        {
            return;
        }

        
    }

    void OnDestroy()
    {
        if (activeInstance == this)
            activeInstance = null;
    }

    public void PlayMusic(string name)
    {
        // Array.Find returns the first entry with a matching name, so a later duplicate name is
        // never played; a missing name only logs.
        Sound music = System.Array.Find(musicArray, x => x.name == name);
        if (music == null)
        {
            Debug.Log("ERROR: Music not found");
            return;
        }

        music.audioSource.Play();
    }

    public void PlaySound(string name)
    {
        Sound sound = System.Array.Find(soundArray, x => x.name == name);
        if (sound == null)
        {
            Debug.Log("ERROR: Sound not found");
            return;
        }

        sound.audioSource.Play();
    }

    public void PlaySoundLooped(string name)
    {
        Sound sound = System.Array.Find(soundArray, x => x.name == name);
        if (sound == null)
        {
            Debug.Log("ERROR: Sound not found");
            return;
        }

        // loop stays set on this source, so later PlaySound calls for the same name also loop.
        sound.audioSource.loop = true;
        sound.audioSource.Play();
    }

    public void StopSound(string name)
    {
        Sound sound = System.Array.Find(soundArray, x => x.name == name);
        if (sound == null)
        {
            Debug.Log("ERROR: Sound not found");
            return;
        }

        sound.audioSource.Stop();
    }

    /// <summary>
    /// Sets every effect source to the same volume, replacing any per-source levels.
    /// </summary>
    public void SoundVolume(float volume)
    {
        foreach (Sound sound in soundArray)
            {
                sound.audioSource.volume = volume;
            }
    }

    public void MusicVolume(float volume)
    {
        foreach (Sound music in musicArray)
            {
                music.audioSource.volume = volume;
            }
    }

    public void StopMusic(string name)
    {
        Sound music = System.Array.Find(musicArray, x => x.name == name);
        if (music == null)
        {
            Debug.Log("ERROR: Sound not found");
            return;
        }

        music.audioSource.Stop();
    }
}
