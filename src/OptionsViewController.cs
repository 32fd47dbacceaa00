/*
 * Shows and saves the options panel's toggles. Auto-rebuy and block-chat are read from PlayerPrefs
 * as 1 or 0. Buddy-request and table-gift blocks live in DirectoryHolder's user settings and are
 * also passed to ConnectionManager. A static Instance, set in Awake, lets OptionsCheckbox reach
 * the panel. Start fills the toggles and, in SitnGo rooms, unchecks and greys out auto-rebuy.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsViewController : MonoBehaviour
{
    [SerializeField]
    private Toggle autoRebuy;
    [SerializeField]
    private Text autorebutText;
    [SerializeField]
    private Toggle blockBuddyRequest;
    [SerializeField]
    private Toggle blockTableGift;
    [SerializeField]
    private Toggle blockChat;
    /// <summary>
    /// Holds the most recent instance to run Awake; a later one replaces it.
    /// </summary>
    private static OptionsViewController instance;

    [SerializeField]
    public static OptionsViewController Instance
    {
        get
        {
            return OptionsViewController.instance;
        }
    }

    private void Awake()
    {
        OptionsViewController.instance = this;
    }

    private void Start()
    {
        this.CheckRebuy(this.GetAutorebuy());
        this.CheckBlockBuddyRequest(this.GetBlockBuddyRequest());
        this.CheckBlockTableGift(this.GetBlockTableGift());
        this.blockChat.isOn = this.GetBlockChat();
        // In SitnGo rooms auto-rebuy is unchecked on screen and made non-interactive; this method
        // does not write to PlayerPrefs.
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo)
        {
            this.autoRebuy.interactable = false;
            this.autoRebuy.isOn = false;
            this.autorebutText.color = Color.gray;
        }
        else
        {
            this.autoRebuy.interactable = true;
            this.autorebutText.color = Color.white;
        }
    }

    private void CheckRebuy(bool check)
    {
        this.autoRebuy.isOn = check;
    }

    private void CheckBlockBuddyRequest(bool check)
    {
        this.blockBuddyRequest.isOn = check;
    }

    private void CheckBlockTableGift(bool check)
    {
        this.blockTableGift.isOn = check;
    }

    private bool GetAutorebuy()
    {
        bool isOn = false;
        // A missing key reads as off.
        if (PlayerPrefs.HasKey("AutoreBuy"))
            isOn = PlayerPrefs.GetInt("AutoreBuy") != 0;
        return isOn;
    }

    private bool GetShowMuck()
    {
        bool isOn = false;
        if (PlayerPrefs.HasKey("ShowMuck"))
            isOn = PlayerPrefs.GetInt("ShowMuck") != 0;
        Debug.Log("ShowMuck: " + isOn);
        return isOn;
    }

    private bool GetBlockChat()
    {
        bool isOn = false;
        if (PlayerPrefs.HasKey("BlockChat"))
            isOn = PlayerPrefs.GetInt("BlockChat") != 0;
        return isOn;
    }

    public void SaveBlockChat(bool isOn)
    {
        PlayerPrefs.SetInt("BlockChat", !isOn ? 0 : 1);
    }

    private bool GetBlockBuddyRequest()
    {
        // Any nonzero value counts as blocked.
        return Singleton<DirectoryHolder>.Instance.userData.settings.block_requests != 0;
    }

    private bool GetBlockTableGift()
    {
        return Singleton<DirectoryHolder>.Instance.userData.settings.block_gifts != 0;
    }

    public void SaveBlockBuddyRequest(bool isOn)
    {
        // The local setting becomes 1 or 0 before ConnectionManager is told of the change.
        Singleton<DirectoryHolder>.Instance.userData.settings.block_requests = !isOn ? 0 : 1;
        Provider.Instance.ConnectionManager.BlockBuddyRequest(isOn);
    }

    public void SaveBlockTableGift(bool isOn)
    {
        Singleton<DirectoryHolder>.Instance.userData.settings.block_gifts = !isOn ? 0 : 1;
        Provider.Instance.ConnectionManager.BlockSendGift(isOn);
    }
}
