using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays sound effects and music from Resources paths. Its AudioSources live on the
/// "AudioManager" object, kept across scenes and made again once it has been destroyed.
/// </summary>
public class AudioManager
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AudioManager();
            }
            return m_instance;
        }
    }

    GameObject m_root;
    Dictionary<string, AudioSource> m_music = new Dictionary<string, AudioSource>();
    float m_bgMusicVolume = 1f;

    public float bgMusicVolume
    {
        get { return m_bgMusicVolume; }
        set
        {
            m_bgMusicVolume = value;
            foreach (AudioSource source in m_music.Values)
            {
                if (source)
                    source.volume = value;
            }
        }
    }

    AudioSource NewSource(string path, float volume)
    {
        if (m_root == null)
        {
            m_root = new GameObject("AudioManager");
            GameObject.DontDestroyOnLoad(m_root);
            m_music.Clear();
        }
        AudioSource source = m_root.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        return source;
    }

    /// <summary>
    /// One shot: its AudioSource is removed once the clip has played.
    /// </summary>
    public AudioSource PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        AudioSource source = NewSource(path, volume);
        source.PlayDelayed(delay);
        GameObject.Destroy(source, delay + source.clip.length);
        return source;
    }

    /// <summary>
    /// Loops the clip until StopMusicByGUID is called with the returned id.
    /// </summary>
    public string PlayMusic(string path)
    {
        AudioSource source = NewSource(path, m_bgMusicVolume);
        source.loop = true;
        source.Play();
        string id = Guid.NewGuid().ToString();
        m_music[id] = source;
        return id;
    }

    public void StopMusicByGUID(string id)
    {
        AudioSource source;
        if (id != null && m_music.TryGetValue(id, out source))
        {
            m_music.Remove(id);
            if (source)
            {
                source.Stop();
                GameObject.Destroy(source);
            }
        }
    }
}
