using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays effects and music by index into SfxClips and MusicClips. One-shot effects share
/// SfxSource; looped and faded effects go through LoopSfxSource, which StopSfx ends.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public bool Sfx = true;
    public bool Music = true;

    public List<AudioClip> SfxClips = new List<AudioClip>();
    public List<AudioClip> MusicClips = new List<AudioClip>();

    public AudioSource SfxSource;
    public AudioSource LoopSfxSource;
    public AudioSource MusicSource;

    /// <summary>
    /// Fade-in length for effects played with AudioPlayMode.FadeIn.
    /// </summary>
    public float SfxFadeTime = 1f;

    private Coroutine _sfxFade;
    private Coroutine _musicFade;

    void Awake()
    {
        // A bare instance made by Singleton has no sources, so it makes its own.
        if (SfxSource == null)
        {
            SfxSource = gameObject.AddComponent<AudioSource>();
        }
        if (LoopSfxSource == null)
        {
            LoopSfxSource = gameObject.AddComponent<AudioSource>();
        }
        if (MusicSource == null)
        {
            MusicSource = gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// Does nothing when effects are off or the index has no clip. A looped or faded effect
    /// replaces the one playing before it.
    /// </summary>
    public void PlaySfx(int index, AudioPlayMode mode = AudioPlayMode.Once)
    {
        AudioClip clip = GetClip(SfxClips, index);
        if (!Sfx || clip == null)
        {
            return;
        }

        if (mode == AudioPlayMode.Once)
        {
            SfxSource.PlayOneShot(clip);
            return;
        }

        StopSfx();
        LoopSfxSource.loop = mode == AudioPlayMode.Loop;
        _sfxFade = Play(LoopSfxSource, clip, mode == AudioPlayMode.FadeIn ? SfxFadeTime : 0, 1f);
    }

    public void StopSfx()
    {
        StopFade(_sfxFade);
        LoopSfxSource.Stop();
    }

    /// <summary>
    /// Music loops unless played Once. Asking for the clip that is already playing keeps it
    /// playing instead of restarting it.
    /// </summary>
    public void PlayMusic(int index, AudioPlayMode mode, float fadeTime, float volume)
    {
        AudioClip clip = GetClip(MusicClips, index);
        if (!Music || clip == null || (MusicSource.isPlaying && MusicSource.clip == clip))
        {
            return;
        }

        StopMusic();
        MusicSource.loop = mode != AudioPlayMode.Once;
        _musicFade = Play(MusicSource, clip, mode == AudioPlayMode.FadeIn ? fadeTime : 0, volume);
    }

    public void StopMusic()
    {
        StopFade(_musicFade);
        MusicSource.Stop();
    }

    public bool IsMusicPlaying()
    {
        return MusicSource.isPlaying;
    }

    private Coroutine Play(AudioSource source, AudioClip clip, float fadeTime, float volume)
    {
        source.clip = clip;
        source.volume = fadeTime > 0 ? 0 : volume;
        source.Play();
        return fadeTime > 0 ? StartCoroutine(FadeIn(source, fadeTime, volume)) : null;
    }

    private IEnumerator FadeIn(AudioSource source, float fadeTime, float volume)
    {
        for (float time = 0; time < fadeTime; time += Time.deltaTime)
        {
            source.volume = Mathf.Lerp(0, volume, time / fadeTime);
            yield return null;
        }
        source.volume = volume;
    }

    private void StopFade(Coroutine fade)
    {
        if (fade != null)
        {
            StopCoroutine(fade);
        }
    }

    private static AudioClip GetClip(List<AudioClip> clips, int index)
    {
        return index >= 0 && index < clips.Count ? clips[index] : null;
    }
}
