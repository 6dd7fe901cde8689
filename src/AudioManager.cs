using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds on AudioSources of one object that survives scene loads: the
/// background music, one-shot sound effects and music that plays until stopped by its id or path.
/// Clips given by path are loaded from Resources.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    private AudioSource m_bgSource;
    private List<AudioSource> m_effectSources = new List<AudioSource>();
    private List<AudioSource> m_waitingSources = new List<AudioSource>();
    private Dictionary<string, AudioSource> m_musicSources = new Dictionary<string, AudioSource>();
    private Dictionary<string, string> m_musicPaths = new Dictionary<string, string>();

    /// <summary>
    /// The same clip already playing goes on, so the music does not restart across scenes.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (m_bgSource == null)
        {
            m_bgSource = gameObject.AddComponent<AudioSource>();
        }
        if (m_bgSource.clip == clip && m_bgSource.isPlaying)
        {
            return;
        }
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        m_bgSource.Play();
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    /// <summary>
    /// Plays the clip once after delay seconds, on a source that is free.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0)
    {
        AudioSource source = getFreeEffectSource();
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
        if (delay > 0)
        {
            m_waitingSources.Add(source);
            StartCoroutine(playDelayed(source, delay));
        }
        else
        {
            source.Play();
        }
    }

    AudioSource getFreeEffectSource()
    {
        foreach (AudioSource source in m_effectSources)
        {
            if (!source.isPlaying && !m_waitingSources.Contains(source))
            {
                return source;
            }
        }
        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        m_effectSources.Add(newSource);
        return newSource;
    }

    IEnumerator playDelayed(AudioSource source, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_waitingSources.Remove(source);
        source.Play();
    }

    /// <summary>
    /// Returns the id that stops it. With stopSamePath, music already playing from path stops
    /// first.
    /// </summary>
    public string PlayMusic(string path, float volume = 1, bool loop = true, bool stopSamePath = false)
    {
        if (stopSamePath)
        {
            StopMusicByPath(path);
        }
        string id = PlayMusic(Resources.Load<AudioClip>(path), volume, loop);
        m_musicPaths[id] = path;
        return id;
    }

    public string PlayMusic(AudioClip clip, float volume = 1, bool loop = true)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        string id = Guid.NewGuid().ToString();
        m_musicSources[id] = source;
        return id;
    }

    public void StopMusicByGUID(string id)
    {
        AudioSource source;
        if (id != null && m_musicSources.TryGetValue(id, out source))
        {
            source.Stop();
            Destroy(source);
            m_musicSources.Remove(id);
            m_musicPaths.Remove(id);
        }
    }

    public void StopMusicByPath(string path)
    {
        List<string> ids = new List<string>();
        foreach (KeyValuePair<string, string> item in m_musicPaths)
        {
            if (item.Value == path)
            {
                ids.Add(item.Key);
            }
        }
        foreach (string id in ids)
        {
            StopMusicByGUID(id);
        }
    }

    /// <summary>
    /// Stops every sound effect and music, and the background music too when stopBgMusic.
    /// </summary>
    public void StopAll(bool stopBgMusic = true)
    {
        StopAllCoroutines();
        m_waitingSources.Clear();
        foreach (AudioSource source in m_effectSources)
        {
            source.Stop();
        }
        foreach (AudioSource source in m_musicSources.Values)
        {
            source.Stop();
            Destroy(source);
        }
        m_musicSources.Clear();
        m_musicPaths.Clear();
        if (stopBgMusic && m_bgSource != null)
        {
            m_bgSource.Stop();
        }
    }
}
