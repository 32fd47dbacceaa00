/*
 * Shows a pop-up menu of actions on another player's seat view: gift, profile, buddy add/remove
 * and chat block/unblock. SetActiveMenu hides the opener button and shows the action buttons.
 * Enable then narrows them to those that fit the target, judged against the local user's id, the
 * buddy list and the ignored list in DirectoryHolder. Any touch while the menu is open starts
 * CloseMenu, which after 0.3 seconds restores the opener and hides everything. Action methods send
 * requests through ConnectionManager, and their callbacks update the shared buddy and ignored
 * lists on success, so the next opening shows the right buttons.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UserMenuController : MonoBehaviour
{
    #region Fields

    public Button OpenUserMenuButton;

    [SerializeField]
    private UserViewController userController;
    [SerializeField]
    private GameObject sendGiftButton;
    [SerializeField]
    private GameObject openProfileButton;
    [SerializeField]
    private GameObject addToBuddyButton;
    [SerializeField]
    private GameObject removeFromBuddyButton;
    [SerializeField]
    private GameObject blockInChat;
    [SerializeField]
    private GameObject unBlockInChat;

    private bool isOpen;

    #endregion

    #region Methods

    /// <summary>
    /// Every action button is hidden when the target is the local user. Because of the else-if, the
    /// remove button is set here only when the add button is not assigned.
    /// </summary>
    private void Enable()
    {   
        if (addToBuddyButton != null)
        {
            addToBuddyButton.transform.gameObject.SetActive(userController.userId != PlayerHolder.Instance.userInfo.id ? true : false);
        }
        else if (removeFromBuddyButton != null)
        {
            removeFromBuddyButton.transform.gameObject.SetActive(userController.userId != PlayerHolder.Instance.userInfo.id ? true : false);
        }

        if (sendGiftButton != null)
        {
            sendGiftButton.transform.gameObject.SetActive(userController.userId != PlayerHolder.Instance.userInfo.id ? true : false);
        }

        if (blockInChat != null)
        {
            blockInChat.transform.gameObject.SetActive(userController.userId != PlayerHolder.Instance.userInfo.id ? true : false);
        }

        if (unBlockInChat != null)
        {
            unBlockInChat.transform.gameObject.SetActive(userController.userId != PlayerHolder.Instance.userInfo.id ? true : false);
        }

        if (userController.userId != PlayerHolder.Instance.userInfo.id)
        {
            // With an empty buddy list this block is skipped, so the add button keeps the
            // visibility set above.
            if (DirectoryHolder.Instance.userData.blist.Count > 0)
            {
                if (DirectoryHolder.Instance.userData.blist.Contains(userController.userId))
                {
                    if (addToBuddyButton != null)
                    {
                        addToBuddyButton.transform.gameObject.SetActive(false);
                    }
                    if (removeFromBuddyButton != null)
                    {
                        removeFromBuddyButton.transform.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (addToBuddyButton != null)
                    {
                        addToBuddyButton.transform.gameObject.SetActive(true);
                    }
                    if (removeFromBuddyButton != null)
                    {
                        removeFromBuddyButton.transform.gameObject.SetActive(false);
                    }
                }
            }

            if (DirectoryHolder.Instance.userData.ignored.Count > 0)
            {
                // A target found in the ignored list keeps only the unblock button visible; anyone
                // else keeps only the block button, which also holds when the ignored list is
                // empty.
                var block = DirectoryHolder.Instance.userData.ignored.Where(d => d.id == userController.userId.ToString());
                if (block != null && block.Count() > 0)
                {
                    blockInChat.transform.gameObject.SetActive(false);
                }
                else
                {
                    unBlockInChat.transform.gameObject.SetActive(false);
                }
            }
            else
            {
                unBlockInChat.transform.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        // The coroutine is started by its string name, which is what lets StopCoroutine with the
        // same name cancel a pending close.
        StopCoroutine("CloseMenu");
    }

    /// <summary>
    /// Resets every button and isOpen whenever the menu object is deactivated, including by
    /// CloseMenu, so a later SetActiveMenu starts from a known state.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine("CloseMenu");
        sendGiftButton.transform.gameObject.SetActive(false);
        openProfileButton.transform.gameObject.SetActive(false);
        addToBuddyButton.transform.gameObject.SetActive(false);
        removeFromBuddyButton.transform.gameObject.SetActive(false);
        blockInChat.transform.gameObject.SetActive(false);
        unBlockInChat.transform.gameObject.SetActive(false);

        isOpen = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Any touch anywhere while the menu is open schedules a close, including a touch on one of
        // the menu's own buttons.
        if (Input.touchCount > 0 && isOpen)
        {
            StartCoroutine("CloseMenu");
        }
    }

    public void SetActiveMenu()
    {
        this.gameObject.SetActive(true);
        OpenUserMenuButton.interactable = false;
        OpenUserMenuButton.gameObject.SetActive(false);
        // Enable then narrows the buttons shown here; openProfileButton is the one Enable leaves
        // untouched, so it shows for every user, including the local one.
        sendGiftButton.transform.gameObject.SetActive(true);
        openProfileButton.transform.gameObject.SetActive(true);
        blockInChat.transform.gameObject.SetActive(true);
        unBlockInChat.transform.gameObject.SetActive(true);
        Enable();

        isOpen = true;
    }

    IEnumerator CloseMenu()
    {
        yield return new WaitForSeconds(0.3f);

        OpenUserMenuButton.interactable = true;
        OpenUserMenuButton.gameObject.SetActive(true);
        // Deactivating this object also runs OnDisable, which hides the same buttons and clears
        // isOpen.
        this.gameObject.SetActive(false);
        sendGiftButton.transform.gameObject.SetActive(false);
        openProfileButton.transform.gameObject.SetActive(false);
        addToBuddyButton.transform.gameObject.SetActive(false);
        removeFromBuddyButton.transform.gameObject.SetActive(false);
        blockInChat.transform.gameObject.SetActive(false);
        unBlockInChat.transform.gameObject.SetActive(false);

        isOpen = false;
    }
    #endregion

    public void SendGift()
    {
        Debug.LogError("OpenGiftShop");
        // The target id goes to the gift shop popup as its only string argument.
        PopupViewManager.Instance.OpenPopup(WindowType.GiftsShop, WindowState.Null, new string[] { userController.userId.ToString() });
    }

    public void OpenProfile()
    {
        // Sets the page to show before asking the server for the target's profile.
        PopupViewManager.Instance.profilePage = ProfilePage.Profile;
        Provider.Instance.ConnectionManager.GetUserProfile(userController.userId);
    }

    public void AddToBuddy()
    {
        Provider.Instance.ConnectionManager.SendBuddyRequest(userController.userId.ToString(), SendBuddyRequest_Response);
    }

    public void RemoveFromBuddy()
    {
        Provider.Instance.ConnectionManager.SendBuddyDelete(userController.userId.ToString(), SendBuddyDelete_Response);
    }

    public void BlockInChat()
    {
        Provider.Instance.ConnectionManager.BlockInChat(userController.userId.ToString(), BlockInChatResponce);
    }

    public void UnBlockInChat()
    {
        Provider.Instance.ConnectionManager.UnBlockInChat(userController.userId.ToString(), UnBlockInChatResponce);
    }

    private void BlockInChatResponce(string responce)
    {
        ResponceDefaultData result = JsonConvert.DeserializeObject<ResponceDefaultData>(responce);

        if (result != null && result.success == true)
        {
            // The entry, built from the target's id and name, is added only when no ignored entry
            // already has that id; both branches end the same way for a first block.
            if (DirectoryHolder.Instance.userData.ignored.Count > 0)
            {
                var block = DirectoryHolder.Instance.userData.ignored.Where(d => d.id == userController.userId.ToString());
                if (block == null || block.Count() == 0)
                {
                    Ignored newBlockUser = new Ignored();
                    newBlockUser.id = userController.userId.ToString();
                    newBlockUser.name = userController.name;
                    DirectoryHolder.Instance.userData.ignored.Add(newBlockUser);
                }
            }
            else
            {
                Ignored newBlockUser = new Ignored();
                newBlockUser.id = userController.userId.ToString();
                newBlockUser.name = userController.name;
                DirectoryHolder.Instance.userData.ignored.Add(newBlockUser);
            }
        }
    }

    private void UnBlockInChatResponce(string responce)
    {
        ResponceDefaultData result = JsonConvert.DeserializeObject<ResponceDefaultData>(responce);
        if (result != null && result.success == true)
        {
            Debug.LogError("Tick UnBlockInChatResponce");
            foreach (Ignored ignored in DirectoryHolder.Instance.userData.ignored)
            {
                if (ignored.id == userController.userId.ToString())
                {
                    // Removing inside foreach and then continuing would make the enumerator throw,
                    // so the loop breaks right after the first match; any further entries with
                    // that id stay.
                    DirectoryHolder.Instance.userData.ignored.Remove(ignored);
                    break;
                }
            }
        }
    }

    private void SendBuddyRequest_Response(string response)
    {
        UnityEngine.Debug.Log("<color=green> SendBuddyRequest_Respons: </color>" + response);
        // The buddy event fires with true before the reply is parsed, so listeners hear of it even
        // when the request failed.
        Provider.Instance.EventManager.SendOnBuddyResponce(true);

        BaseResponce data = JsonConvert.DeserializeObject<BaseResponce>(response);

        if (data != null && data.success == true)
        {
            // The id is added only once, so repeated successes do not duplicate it.
            if (!DirectoryHolder.Instance.userData.blist.Contains(userController.userId))
            {
                DirectoryHolder.Instance.userData.blist.Add(userController.userId);
            }
            PopupViewManager.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Poker Buddy Added!" });
        }
        else
        {
            // A failed or unparsable reply is passed to ErrorHandler as is, possibly null.
            ErrorHandler.Instance.Handle(data);
        }
    }

    private void SendBuddyDelete_Response(string response)
    {
        UnityEngine.Debug.Log("<color=green> SendBuddyAccepted_Response: </color>" + response);
        // Fires with false before parsing; on failure nothing else happens, with no message and no
        // error handling.
        Provider.Instance.EventManager.SendOnBuddyResponce(false);

        ResponceDefaultData data = JsonConvert.DeserializeObject<ResponceDefaultData>(response);

        if (data != null && data.success == true)
        {
            if (DirectoryHolder.Instance.userData.blist.Contains(userController.userId))
            {
                DirectoryHolder.Instance.userData.blist.Remove(userController.userId);
            }
        }
    }
}
