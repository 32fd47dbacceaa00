using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Password prompt of a private table. LoadRoom opens it with the room id; Join sends that id
/// with the typed password. A wrong password comes back as ErrorEvent 13 (SitDownError popup).
/// </summary>
public class JoinPrivateRoomPopUp : MonoBehaviour, IPopUpMsg
{
    public InputField password;

    private string roomId;

    public void InitMessage(WindowState state, params string[] msg)
    {
        if (msg.Length > 0)
        {
            roomId = msg[0];
        }
    }

    public void Join()
    {
        Provider.Instance.ConnectionManager.GetJoinRoom(roomId, password.text, "poker");
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
