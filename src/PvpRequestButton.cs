/*
 * Sends a PvP request to the current message receiver unless the anti-spam check blocks it; either
 * way, the profile root is dropped from the popup stack.
 */
using UnityEngine;

public class PvpRequestButton : MonoBehaviour
{
    [HideInInspector]
    public string receiverPhoto;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnClick()
    {
        Singleton<PlayerHolder>.Instance.ChangeMessageReciver();
        if (!Provider.Instance.AntiSpamManager.BlockMyPvPAntispam(Singleton<PlayerHolder>.Instance.MessageReciverId.ToString()))
        {
            // The request id is a random integer from 0 to 65484, since Range excludes the upper
            // bound. The wait popup then gets the user's photo and receiverPhoto as its two
            // messages.
            Provider.Instance.ConnectionManager.PvpRequest(new string[1] { Singleton<PlayerHolder>.Instance.MessageReciverId.ToString() }, new Message("1x1", UnityEngine.Random.Range(0, 65485).ToString()));
             Singleton<PopupViewManager>.Instance.ClosePopup();
             Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPGameRequest_Wait, WindowState.Null,Singleton<PlayerHolder>.Instance.userInfo.photo, receiverPhoto);
             Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
        }
        else
        {
            Singleton<PlayerHandler>.Instance.ViewPvPDecline(receiverPhoto);
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
        }
    }
}
