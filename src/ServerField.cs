/*
 * One row of the server list, cloned by ServersList. In lobby mode a click reconnects straight to
 * the row's server and clears the list. Otherwise it only marks the row as chosen and passes its
 * id to the picker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerField : MonoBehaviour
{
    public Text serverName;
    public Toggle controlToggle;
    public InitServerName initServer;
    public GameObject selectedView;
    public int serverId;
    public InitServerName serverNameController;
    public ServersList sreversList;
    public GameObject spliter;
    public bool isLobby = true;

    public void Click()
    {
        if (isLobby)
        {
            Debug.LogError("1");
            Provider.Instance.ApplicationManager.ReconnectToServer(serverId, string.Empty);
            if (initServer != null)
            {
                initServer.ClearServerList();
            }
        }
        else
        {
            if (sreversList != null)
            {
                sreversList.SetDefeaultColor();
                // Same red that ServersList uses for the current server, applied after every row
                // is reset to gray.
                serverName.color = new Color(0.74f, 0, 0);
            }
            if (serverNameController != null)
            {
                Debug.LogError("2");
                serverNameController.ListBackGround.SetActive(false);
                serverNameController.InitSelectedServer(serverId);
            }
        }
    }
}
