using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Room list entry. A click on a room without a password shows a loading message and joins roomId
/// with an empty string and its type; a password room opens the private-room popup instead.
/// </summary>
public class LoadRoom : MonoBehaviour {
    public string roomId;
    public bool password;
    public string type;


    public void Click()
    {
        if (!password)
        {
            Provider.Instance.ApplicationManager.SendSimpleLoader(true, "LOADING");
            Provider.Instance.ConnectionManager.GetJoinRoom(roomId, string.Empty, type);
        }
        else
        {
            // Only the room id is passed to the popup; type is not passed on this path.
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.JoinPrivateRoom, WindowState.Null, roomId);
        }
    }
}
