/*
 * Drives the sit-out and show-muck toggles of the table's left panel and saves auto-rebuy and
 * show-muck choices in PlayerPrefs as 1 or 0. Start reads the saved values and applies them,
 * pushing auto-rebuy to RoomGameManager only outside SitnGo rooms. The sit-out toggle is always
 * hidden in SitnGo rooms. Elsewhere it is shown only when more than one seat or player is counted.
 * CheckSitOut sets sitOutIsInit whenever it sets the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftUIController : SingletonCustom<LeftUIController>
{
    [SerializeField]
    private Toggle showMuck;
    [SerializeField]
    private Toggle sitOut;
    public bool sitOutIsInit;
    private float showMuckPosition;

    private void Start()
    {
        this.EnableDafaultCheckBoxes();
    }

    public void DisableSitout()
    {
        // If the player is sitting out now or from next round, the toggle is left as it is.
        // Otherwise, or with no player controller, it is unchecked and hidden.
        if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
        {
            if (SingletonCustom<RoomGameManager>.Instance.playerController.playerState == PlayerState.SitOut || SingletonCustom<RoomGameManager>.Instance.playerController.playerState == PlayerState.SitOutNextRound)
                return;
            this.CheckSitOut(false);
            this.sitOut.gameObject.SetActive(false);
        }
        else
        {
            this.CheckSitOut(false);
            this.sitOut.gameObject.SetActive(false);
        }
    }

    private void CheckSitOut(bool check)
    {
        this.sitOut.isOn = check;
        // Set on every call, including when unchecking.
        this.sitOutIsInit = true;
    }

    private void CheckRebuy(bool check)
    {
    }

    private void CheckShowMuck(bool check)
    {
        this.showMuck.isOn = check;
        // Both the toggle and RoomGameManager's showMuck field take the same value.
        SingletonCustom<RoomGameManager>.Instance.showMuck = check;
    }

    public void EnableSitoutChecbox(bool enable = true)
    {
        if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
        {
            // takenPlaces is counted here, while EnableAndResetSitOutCheckbox counts players
            // instead.
            if (Singleton<PlayerHolder>.Instance.gameInfo.takenPlaces > 1)
                this.sitOut.gameObject.SetActive(true);
            else
                this.sitOut.gameObject.SetActive(false);
            // With enable false only visibility is updated; the check mark stays as it was.
            if (!enable)
                return;
            this.CheckSitOut(true);
        }
        else
            this.sitOut.gameObject.SetActive(false);
    }

    public void SaveAutoreBuy(bool isOn)
    {
        // Stored as 1 for on and 0 for off.
        PlayerPrefs.SetInt("AutoreBuy", !isOn ? 0 : 1);
    }

    private bool GetAutorebuy()
    {
        bool isOn = false;
        // A missing key reads as off.
        if (PlayerPrefs.HasKey("AutoreBuy"))
            isOn = PlayerPrefs.GetInt("AutoreBuy") != 0;
        return isOn;
    }

    public void SaveShowMuck(bool isOn)
    {
        Debug.Log("save: " + isOn);
        PlayerPrefs.SetInt("ShowMuck", !isOn ? 0 : 1);
    }

    private bool GetShowMuck()
    {
        bool isOn = false;
        if (PlayerPrefs.HasKey("ShowMuck"))
            isOn = PlayerPrefs.GetInt("ShowMuck") != 0;
        return isOn;
    }

    public void EnableDafaultCheckBoxes()
    {
        // SitnGo rooms restore only show-muck; other rooms also restore auto-rebuy into
        // RoomGameManager.
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo)
        {
            this.CheckShowMuck(this.GetShowMuck());
        }
        else
        {
            this.CheckRebuy(this.GetAutorebuy());
            SingletonCustom<RoomGameManager>.Instance.SetAutoRebuyState(this.GetAutorebuy());
            this.CheckShowMuck(this.GetShowMuck());
        }
    }

    public void DisableAllCheckboxes()
    {
        this.CheckSitOut(false);
        this.sitOut.gameObject.SetActive(false);
    }

    public void EnableAndResetSitOutCheckbox()
    {
        if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
        {
            // Unlike EnableSitoutChecbox, showing the toggle here always unchecks it.
            if (Singleton<PlayerHolder>.Instance.gameInfo.players.Count > 1)
            {
                this.sitOut.gameObject.SetActive(true);
                this.CheckSitOut(false);
            }
            else
                this.sitOut.gameObject.SetActive(false);
        }
        else
            this.sitOut.gameObject.SetActive(false);
    }
}
