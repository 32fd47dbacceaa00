using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, gated by State. Overlapping one-shots use the shared sfx source; stoppable
/// clips get their own AudioSource.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private Dictionary<int, List<AudioSource>> playlist = new Dictionary<int, List<AudioSource>>();

    private AudioState _state;

    /// <summary>
    /// MuteAll stops the shared source and On restarts it only if it is idle.
    /// </summary>
    public AudioState State
    {
        get { return this._state; }
        set
        {
            this._state = value;
            if (value == AudioState.MuteAll)
            {
                this.sfx.Stop();
            }
            else if (value == AudioState.On)
            {
                if (!sfx.isPlaying) sfx.Play();
            }
        }
    }

    public AudioClip[] audioClip;
    public AudioSource sfx;

    public void Init()
    {
        // Vibration defaults to 1 only when nothing is stored yet.
        if (!PlayerPrefs.HasKey("Vibration"))
        {
            PlayerPrefs.SetInt("Vibration", 1);
        }

        // Volume 0 starts muted. The field is set directly, so the shared source is not touched.
        _state = Singleton<DirectoryHolder>.Instance.userData.settings.volume == 0 ? AudioState.MuteAll : AudioState.On;
    }

    public void PlaySFX_WithoutStop(AudioClipName name, float delay = 0f)
    {
        StartCoroutine(PlaySFX_WithoutStopWithDelay(name, delay));
    }

    /// <summary>
    /// State is checked after the delay, so muting meanwhile drops the clip.
    /// </summary>
    private IEnumerator PlaySFX_WithoutStopWithDelay(AudioClipName name, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (this.CanPlaySFX() && sfx != null && audioClip[(int)name] != null)
        {
            sfx.PlayOneShot(this.audioClip[(int)name]);
        }
    }

    /// <summary>
    /// Each call adds a new AudioSource, so copies can overlap and StopSFX stops them together.
    /// </summary>
    public void PlaySFX_WithStop(AudioClipName name)
    {
        if (!this.CanPlaySFX())
        {
            return;
        }

        int index = (int)name;
        var audiosource = gameObject.AddComponent<AudioSource>();
        audiosource.clip = this.audioClip[index];

        if (!playlist.ContainsKey(index))
        {
            playlist.Add(index, new List<AudioSource>());
            playlist[index].Add(audiosource);
        }
        else
        {
            playlist[index].Add(audiosource);
        }

        StartCoroutine(PlaySound(index, audiosource));
    }

    /// <summary>
    /// Waits for the clip length in scaled time, then drops the index's list and removes this
    /// component.
    /// </summary>
    private IEnumerator PlaySound(int index, AudioSource source)
    {
        source.Play();

        float startTime = Time.time;

        while (Time.time - startTime <= source.clip.length)
        {
            yield return new WaitForEndOfFrame();
        }

        playlist.Remove(index);
        if (source)
            Destroy(source);
    }

    public void StopSFX(AudioClipName name)
    {
        if (!this.CanPlaySFX())
        {
            return;
        }

        int index = (int)name;

        if (playlist.ContainsKey(index))
        {
            foreach (var item in playlist[index])
            {
                item.Stop();
            }
        }
    }

    /// <summary>
    /// MuteAll and every other state block effects.
    /// </summary>
    private bool CanPlaySFX()
    {
        return (_state == AudioState.On || _state == AudioState.PlaySFX || _state == AudioState.MuteMusic);
    }

    /// <summary>
    /// Stops every AudioSource in the scene and cancels pending coroutines here, so those sources
    /// are not destroyed by them.
    /// </summary>
    public void ResetSount()
    {
        var audios = (AudioSource[])FindObjectsOfType(typeof(AudioSource));

        this.StopAllCoroutines();

        if (audios != null && audios.Length > 0)
        {
            foreach (AudioSource item in audios)
            {
                item.Stop();
            }
        }
    }
}
