using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, gated by State. Overlapping one-shots go through the shared sfx source;
/// stoppable clips each get their own AudioSource.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private Dictionary<int, List<AudioSource>> playlist = new Dictionary<int, List<AudioSource>>();

    private AudioState m_state;

    /// <summary>
    /// MuteAll stops the shared source and PlayAll restarts it only if it is idle. Other states change
    /// only which effects CanPlaySFX allows.
    /// </summary>
    public AudioState State
    {
        get { return m_state; }
        set
        {
            this.m_state = value;
            if (value == AudioState.MuteAll)
            {
                this.sfx.Stop();
            }
            else if (value == AudioState.PlayAll)
            {
                if (!sfx.isPlaying) sfx.Play();
            }
        }
    }
    public AudioClip[] audioClip;
    public AudioSource sfx;

    /// <summary>
    /// Vibration is set to 1 only when no value is stored, so a saved player choice is kept.
    /// </summary>
    public void Init()
    {
        if (!PlayerPrefs.HasKey("Vibration"))
        {
            PlayerPrefs.SetInt("Vibration", 1);
        }

        // Settings volume 0 starts muted and any other volume starts PlayAll. The field is set
        // directly, so the shared source is neither started nor stopped here.
        m_state = Singleton<DirectoryHolder>.Instance.userData.settings.volume == 0 ? AudioState.MuteAll : AudioState.PlayAll;
    }

    /// <summary>
    /// delay is in seconds. Even with 0 the clip plays from a coroutine, not within this call.
    /// </summary>
    public void PlaySFX_WithoutStop(AudioClipName name, float delay = 0f)
    {
        StartCoroutine(PlaySFX_WithoutStopWithDelay(name, delay));
    }

    private IEnumerator PlaySFX_WithoutStopWithDelay(AudioClipName name, float delay)
    {
        yield return new WaitForSeconds(delay);
        // State is checked after the wait, so muting during the delay drops the clip. The enum
        // value indexes audioClip directly.
        if (this.CanPlaySFX() && sfx != null && audioClip[(int)name] != null)
        {
            this.sfx.PlayOneShot(this.audioClip[(int)name]);
        }
    }

    /// <summary>
    /// Each call adds a new AudioSource, so copies of one clip can overlap and StopSFX can stop
    /// them all together.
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
    /// Waits for the clip length in scaled time, then takes this source out of the list kept for
    /// this clip index and removes this component.
    /// </summary>
    private IEnumerator PlaySound(int index, AudioSource source)
    {
        source.Play();

        float startTime = Time.time;

        while (Time.time - startTime <= source.clip.length)
        {
            yield return new WaitForEndOfFrame();
        }

        playlist[index].Remove(source);
        if (source)
            Destroy(source);
    }

    /// <summary>
    /// Stops every tracked source for the clip but leaves them in place; PlaySound still removes
    /// them later.
    /// </summary>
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
    /// PlayAll, PlaySFX and MuteMusic allow effects; MuteAll and every other state block them.
    /// </summary>
    private bool CanPlaySFX()
    {
        return (this.m_state == AudioState.PlayAll || this.m_state == AudioState.PlaySFX || this.m_state == AudioState.MuteMusic);
    }

    /// <summary>
    /// Stops every AudioSource in the scene, not only the ones made here. It also cancels this
    /// object's pending delays and PlaySound waits, so those sources are not destroyed by them.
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
