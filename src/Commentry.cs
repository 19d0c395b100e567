using System;
using UnityEngine;

/// <summary>
/// Plays the match commentary clips on an audio source, while the commentary setting
/// (PlayerPrefs "commentry", index 0 = on, the default) is on.
/// </summary>
public class Commentry : MonoBehaviour
{
    public AudioSource _audioSource;
    public AudioClip[] _sixClips;
    public AudioClip[] _fourClips;
    // One clip per wicket number: the first wicket, the second, ... (the last one for later wickets).
    public AudioClip[] _wicketClips;
    public AudioClip[] _leadClips;
    public AudioClip[] _pickupClips;

    public void commandry_six()
    {
        Play(RandomClip(_sixClips));
    }

    public void commandry_fours()
    {
        Play(RandomClip(_fourClips));
    }

    /// <summary>
    /// Plays the clip of a wicket; wicketsLost is the count before this wicket.
    /// </summary>
    public void commandry_wkt(int wicketsLost)
    {
        if (_wicketClips != null && _wicketClips.Length > 0)
        {
            Play(_wicketClips[Math.Min(Math.Max(wicketsLost, 0), _wicketClips.Length - 1)]);
        }
    }

    public void commandry_lead()
    {
        Play(RandomClip(_leadClips));
    }

    public void commandry_pickup()
    {
        Play(RandomClip(_pickupClips));
    }

    private static AudioClip RandomClip(AudioClip[] clips)
    {
        return clips == null || clips.Length == 0 ? null : clips[UnityEngine.Random.Range(0, clips.Length)];
    }

    private void Play(AudioClip clip)
    {
        if (clip && PlayerPrefs.GetInt("commentry", 0) == 0)
        {
            _audioSource.clip = clip;
            _audioSource.Play();
        }
    }
}
