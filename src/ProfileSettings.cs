/*
 * Settings panel for sound, vibration and Facebook logout. OnEnable shows both toggles from the
 * current state without saving anything. The click handlers flip the stored State and save the
 * change: sound goes to AudioManager, the user's settings and the server, and vibration goes to
 * PlayerPrefs. SetSoundState and SetVibratiomState are the only places that change the labels,
 * overlays and icon alpha. They also record the new State, which the next click reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileSettings : MonoBehaviour
{
    [SerializeField]
    private Text soundButtonText;
    [SerializeField]
    private GameObject soundButtonSpriteDisable;
    [SerializeField]
    private Image soundIcon;

    [SerializeField]
    private Text vibrationButtonText;
    [SerializeField]
    private GameObject vibrationButtonDisable;
    [SerializeField]
    private Image vibrationIcon;

    /// <summary>
    /// These mirror what the buttons show, and only the two Set methods assign them.
    /// </summary>
    private State soundState;
    private State vibrationState;

    private void OnEnable()
    {
        Debug.Log("AudioManager.Instance.State: " + Singleton<AudioManager>.Instance.State);
        // Any AudioManager state other than PlayAll is shown as sound off.
        if (Singleton<AudioManager>.Instance.State == AudioState.PlayAll)
        {
            SetSoundState(State.On, false);
        }
        else
        {
            SetSoundState(State.Off, false);
        }

        // A missing "Vibration" key reads as 0, so vibration shows as off until it is first turned
        // on.
        if (PlayerPrefs.GetInt("Vibration") == 0)
        {
            SetVibratiomState(State.Off, false);
        }
        else
        {
            SetVibratiomState(State.On, false);
        }
    }

    private void OnDisable()
    {

    }

    public void OnSoundClick()
    {
        if (soundState == State.On)
        {
            SetSoundState(State.Off, true);
            Singleton<AudioManager>.Instance.State = AudioState.MuteAll;
        }
        else
        {
            SetSoundState(State.On, true);
            Singleton<AudioManager>.Instance.State = AudioState.PlayAll;
        }
    }

    public void OnVibrationClick()
    {
        if (vibrationState == State.On)
        {
            SetVibratiomState(State.Off, true);
        }
        else
        {
            SetVibratiomState(State.On, true);
        }
    }

    public void FacebookLogout()
    {
        // LoginType 1 sends the user to the Facebook help popup and removes Settings from the
        // stack. Any other value runs LoginWithFacebook.Click, which must be a component on this
        // same GameObject.
        if (PlayerPrefs.GetInt("LoginType") == 1)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.HelpFacebook);
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.Settings);
            //Отписываемся от сообщени, чтобы при выходе не вызывать код принадлежащий этому экрану.
            Firebase.Messaging.FirebaseMessaging.TokenReceived -= Provider.Instance.ApplicationManager.OnTokenReceived;
            Firebase.Messaging.FirebaseMessaging.MessageReceived -= Provider.Instance.ApplicationManager.OnMessageReceived;
        }
        else
        {
            GetComponent<LoginWithFacebook>().Click();
        }
    }

    private void SetVibratiomState(State state, bool save)
    {
        switch (state)
        {
            case State.On:
                vibrationButtonText.text = "VIBRATION ON";
                vibrationButtonDisable.transform.gameObject.SetActive(false);
                // Only the alpha changes: 1 shows the icon at full strength, and the Off case dims
                // it to 0.37.
                vibrationIcon.color = new Color(vibrationIcon.color.r, vibrationIcon.color.g, vibrationIcon.color.b, 1f);
                // With save false, as called from OnEnable, only the visuals change, so reading
                // the stored value never writes it back.
                if (save)
                {
                    PlayerPrefs.SetInt("Vibration", 1);
                }
                break;
            case State.Off:
                vibrationButtonText.text = "VIBRATION OFF";
                vibrationButtonDisable.transform.gameObject.SetActive(true);
                vibrationIcon.color = new Color(vibrationIcon.color.r, vibrationIcon.color.g, vibrationIcon.color.b, 0.37f);
                if (save)
                {
                    PlayerPrefs.SetInt("Vibration", 0);
                }
                break;
        }
        vibrationState = state;
    }

    private void SetSoundState(State state, bool save)
    {
        
        switch (state)
        {
            case State.On:
                // Only the label is null-checked; the overlay and icon are used directly and must
                // be assigned.
                if (soundButtonText != null)
                {
                    soundButtonText.text = "SOUND ON";
                }
                soundButtonSpriteDisable.transform.gameObject.SetActive(false);
                soundIcon.color = new Color(soundIcon.color.r, soundIcon.color.g, soundIcon.color.b, 1f);
                if (save)
                {
                    // Volume is stored as 100 or 0 in the user's settings and is also sent to the
                    // server through VolumeRequest.
                    Singleton<DirectoryHolder>.Instance.userData.settings.volume = 100;
                    Provider.Instance.ConnectionManager.VolumeRequest(true);
                }
                break;
            case State.Off:
                if (soundButtonText != null)
                {
                    soundButtonText.text = "SOUND OFF";
                }
                soundButtonSpriteDisable.transform.gameObject.SetActive(true);
                soundIcon.color = new Color(soundIcon.color.r, soundIcon.color.g, soundIcon.color.b, 0.37f);
                if (save)
                {
                    Singleton<DirectoryHolder>.Instance.userData.settings.volume = 0;
                    Provider.Instance.ConnectionManager.VolumeRequest(false);
                }
                break;
        }
        soundState = state;
    }

    enum State
    {
        On,
        Off
    }
}
