/*
 * Plays named clips loaded from Resources, giving each play its own AudioSource component on this
 * object and recording it with a context ID and type. Effects are removed after their clip length,
 * while music loops and is reused when the same clip is replayed in the same context. Only the
 * global context and the current one are audible: switching fades the others to 0, and a
 * foreground sound ducks its context's other sounds to 0.4. Both mute flags start true, so sounds
 * stay muted until the settings listeners wired by Init set them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using System;

public class AudioSourceDescription
{
    public AudioSource Source;
    public string ContextID;
    public SoundType Type;

    /// <summary>
    /// The defaults place a source in the global context as an effect.
    /// </summary>
    public AudioSourceDescription(AudioSource source, string contextID = "CONTEXT_GLOBAL", SoundType type = SoundType.SFX)
    {
        Source = source;
        ContextID = contextID;
        Type = type;
    }
}

public class SoundManager : Singleton<SoundManager>
{
    const float CONTEXT_FADE_DURATION = 0.5f;
    const float SOUND_FADE_DURATION = 0.5f;
    const float MUSIC_VOLUME = 0.6f;
    const float SFX_VOLUME = 1f;

    string _currentContextID = "CONTEXT_GLOBAL";

    List<AudioClip> _audioClips = new List<AudioClip>();
    /// <summary>
    /// Holds one foreground source per context; an entry's presence ducks that context's tracked
    /// sources. These sources are never added to _audioSourceList.
    /// </summary>
    readonly Dictionary<string, AudioSource> _contextForegroundAudioSources = new Dictionary<string, AudioSource>();
    List<AudioSourceDescription> _audioSourceList = new List<AudioSourceDescription>();
    bool _muteSound = true;
    bool _muteMusic = true;

    public void Init()
    {
        Singleton<ClientSettingsService>.Instance.MuteSound.AddListener(MuteSound, true);
        Singleton<ClientSettingsService>.Instance.MuteMusic.AddListener(MuteMusic, true);
    }

    /// <summary>
    /// A sound name with no loaded clip does nothing. Music whose clip already has a source in the
    /// context replays that source at the current volume instead of stacking a second loop.
    /// </summary>
    public void PlaySound(SoundName soundName, SoundType type = SoundType.SFX, string contextID = "CONTEXT_GLOBAL")
    {
        AudioClip clip = GetSound(soundName);
        if (clip != null)
        {
            if (type == SoundType.MUSIC)
            {
                AudioSource source = FindClipInContext(clip, contextID);
                if (source != null)
                {
                    source.volume = GetContextVolumeValue(contextID, type);
                    PlaySource(source, SoundType.MUSIC);
                    return;
                }
            }

            AudioSource audioSource = CreateAudioSource();
            var desc = new AudioSourceDescription(audioSource, contextID, type);
            _audioSourceList.Add(desc);
            audioSource.volume = GetContextVolumeValue(contextID, type);
            audioSource.clip = clip;
            audioSource.loop = type == SoundType.MUSIC;

            PlaySource(audioSource, type);
            // Only effects are scheduled for removal; music sources stay until FadeOutToStopSound
            // stops them.
            if (type != SoundType.MUSIC)
            {
                StartCoroutine(OnPlayEndCoroutine(desc, clip.length));
            }
        }
    }

    /// <summary>
    /// Plays at volume 1 whatever the context. FadeContext with true then fades the context's
    /// tracked sources to 0.4 if the context is current, or to 0 otherwise, and raises this source
    /// to 1. The source lives only in the foreground map, so mute changes made after it starts do
    /// not reach it. Its entry is removed and the source destroyed after the clip length.
    /// </summary>
    public void PlayForegroundSound(SoundName soundName, string contextID)
    {
        AudioClip clip = GetSound(soundName);
        if (clip != null)
        {
            AudioSource audioSource = CreateAudioSource();
            _contextForegroundAudioSources[contextID] = audioSource;
            audioSource.volume = SFX_VOLUME;
            audioSource.clip = clip;
            audioSource.loop = false;

            PlaySource(audioSource, SoundType.SFX);
            StartCoroutine(OnPlayForegroundEndCoroutine(new AudioSourceDescription(audioSource, contextID, SoundType.SFX), clip.length));
            FadeContext(contextID, true);
        }
    }

    /// <summary>
    /// Empty IDs are ignored. Switching from A to B fades A's sources to 0 and B's to 1 for
    /// effects, 0.6 for music, or 0.4 if B has a foreground sound. Both calls pass false, so
    /// foreground sources in A and B fade to 0; FadeContext skips the global context.
    /// </summary>
    public void SwitchContext(string contextId)
    {
        if (!string.IsNullOrEmpty(contextId))
        {
            string prevContextId = _currentContextID;
            _currentContextID = contextId;
            FadeContext(prevContextId);
            FadeContext(_currentContextID);
        }
    }

    /// <summary>
    /// Fades the first source in the context that plays this clip, then stops it. The search covers
    /// only _audioSourceList; isForegroundSound only makes Stop remove the context's foreground map
    /// entry instead of the list entry.
    /// </summary>
    public void FadeOutToStopSound(SoundName soundName, string contextID, bool isForegroundSound = false)
    {
        AudioClip clip = GetSound(soundName);
        AudioSourceDescription desc = _audioSourceList.Find(x => x.ContextID == contextID && x.Source.clip == clip);
        if (desc != null)
        {
            desc.Source.DOFade(0f, SOUND_FADE_DURATION)
                                .OnComplete(() => Stop(desc, isForegroundSound));
        }
    }

    AudioSource FindClipInContext(AudioClip clip, string contextID)
    {
        foreach (AudioSourceDescription desc in _audioSourceList)
        {
            if (desc.ContextID == contextID && desc.Source.clip == clip)
            {
                return desc.Source;
            }
        }

        return null;
    }

    AudioSource FindClipInContextByName(SoundName soundName, string contextID)
    {
        string name = soundName.ToString();
        foreach (AudioSourceDescription desc in _audioSourceList)
        {
            if (desc.ContextID == contextID && desc.Source.clip.name == name)
            {
                return desc.Source;
            }
        }
        return null;
    }

    bool HasContextAForegroundSound(string contextID)
    {
        return _contextForegroundAudioSources.ContainsKey(contextID);
    }

    /// <summary>
    /// In the global context this gives 0.6 for music and 1 for effects, and any non-current
    /// context gives 0. The current context gives 0.4 for every type while it has a foreground
    /// sound, otherwise 0.6 or 1.
    /// </summary>
    float GetContextVolumeValue(string contextID, SoundType type)
    {
        if (contextID == "CONTEXT_GLOBAL")
        {
            return type == SoundType.MUSIC ? MUSIC_VOLUME : SFX_VOLUME;
        }
        else if (_currentContextID != contextID)
        {
            return 0f;
        }
        else
        {
            return HasContextAForegroundSound(contextID) ? 0.4f : (type == SoundType.MUSIC ? MUSIC_VOLUME : SFX_VOLUME);
        }
    }

    private void FadeContext(string contextID, bool toBackground = false)
    {
        if (contextID == "CONTEXT_GLOBAL")
        {
            return;
        }

        List<AudioSourceDescription> descriptions = _audioSourceList.FindAll(x => x.ContextID == contextID);
        foreach (AudioSourceDescription desc in descriptions)
        {
            desc.Source.DOFade(GetContextVolumeValue(contextID, desc.Type), CONTEXT_FADE_DURATION);
        }

        if (HasContextAForegroundSound(contextID))
        {
            // With toBackground true the foreground source rises to 1; with false it fades to 0.
            _contextForegroundAudioSources[contextID].DOFade(toBackground ? SFX_VOLUME : 0f, CONTEXT_FADE_DURATION);
        }
    }

    void Awake()
    {
        // An empty path loads every AudioClip under all Resources folders; GetSound later matches
        // them by clip name.
        AudioClip[] clips = Resources.LoadAll<AudioClip>(string.Empty);
        foreach (AudioClip clip in clips)
        {
            _audioClips.Add(clip);
        }
    }

    private void Stop(AudioSourceDescription desc, bool isForegroundSound = false)
    {
        if (isForegroundSound)
        {
            _contextForegroundAudioSources.Remove(desc.ContextID);
        }
        else
        {
            _audioSourceList.Remove(desc);
        }

        // Destroys only the AudioSource component; the SoundManager object stays.
        Destroy(desc.Source);
    }

    AudioClip GetSound(SoundName soundName)
    {
        // Linear search comparing clip names with the enum name; when names repeat, the first
        // loaded clip wins.
        return _audioClips.Find(x => x.name == soundName.ToString());
    }

    AudioSource CreateAudioSource()
    {
        return gameObject.AddComponent<AudioSource>();
    }

    private IEnumerator OnPlayEndCoroutine(AudioSourceDescription desc, float duration)
    {
        // WaitForSeconds uses scaled time, so a changed Time.timeScale shifts when the source is
        // removed.
        yield return new WaitForSeconds(duration);
        Stop(desc, false);
    }

    private IEnumerator OnPlayForegroundEndCoroutine(AudioSourceDescription desc, float duration)
    {
        yield return new WaitForSeconds(duration);
        Stop(desc, true);
    }

    private void PlaySource(AudioSource source, SoundType type)
    {
        // Mute state is applied at play time from the flag for this type; later toggles reach only
        // sources in _audioSourceList.
        source.mute = type == SoundType.SFX ? _muteSound : _muteMusic;
        source.Play();
    }

    private void MuteSound(bool value)
    {
        _muteSound = value;
        foreach (var desc in _audioSourceList)
        {
            if (desc.Type == SoundType.SFX)
            {
                desc.Source.mute = value;
            }
        }
    }

    private void MuteMusic(bool value)
    {
        _muteMusic = value;
        foreach (var desc in _audioSourceList)
        {
            if (desc.Type == SoundType.MUSIC)
            {
                desc.Source.mute = value;
            }
        }
    }
}
