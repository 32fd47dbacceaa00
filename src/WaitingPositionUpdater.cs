/*
 * Shows how many players are on the wait list and the local player's place in it. While enabled,
 * it handles wait-list events. An add for the local player records and shows their position, and
 * adds for others are collected. A remove of the local player clears that collection and leaves
 * the list. A remove of someone ahead moves the shown position up by one. UpdateData instead sets
 * both labels from the stored game info, and Reset hides them.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class WaitingPositionUpdater : Singleton<WaitingPositionUpdater>
{
    public Text waitingPlayers;
    public Text yourPosition;

    int startIndex;

    /// <summary>
    /// Collects the ids of other players who join the list. It is cleared when the local player
    /// leaves.
    /// </summary>
    List<int> newWaitPlayer = new List<int>(5);

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled panel from receiving
        // list events.
        Provider.Instance.EventManager.InitWaitList +=SetData;
    }

    void OnDisable()
    {
        Provider.Instance.EventManager.InitWaitList -= SetData;
    }

    public void EnableWaitingData(bool enable)
    {
        if (waitingPlayers != null)
        {
            waitingPlayers.gameObject.SetActive(enable);
        }
    }

    public void EnablePositionData(bool enable)
    {
        if (yourPosition != null)
        {
            yourPosition.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// An event with an action other than add or remove only refreshes the total.
    /// </summary>
    void SetData(UpdateWaitListData data)
    {
        if (data.action == "add")
        {
            if (data.playerId == PlayerHolder.Instance.userInfo.id)
            {
                RightUIController.Instance.InWaitList();
                PopupViewManager.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "YOUR POSITION NUMBER: " + data.index);
                yourPosition.text = "YOUR POSITION NUMBER: " + data.index;
                this.startIndex = data.index;
            }
            else
            {
                newWaitPlayer.Add(data.playerId);
            }
        }
        else if (data.action == "remove")
        {
            if (data.playerId == PlayerHolder.Instance.userInfo.id)
            {
                newWaitPlayer.Clear();
                RightUIController.Instance.LeaveWaitList();
            }
            else
            {
                // Only removals ahead of the player shift their place. With startIndex 5, removing
                // index 3 shows 4, and removing index 7 changes nothing.
                if (data.index < startIndex)
                {
                    startIndex--;
                    yourPosition.text = "YOUR POSITION NUMBER: " + startIndex;
                }
            }
        }
        // The total is taken from every event, whatever its action.
        waitingPlayers.text = "WAITING PLAYERS: " + data.waitingListLength;
    }

    public void UpdateData()
    {
        if (PlayerHolder.Instance.gameInfo != null)
        {
            if (PlayerHolder.Instance.gameInfo.waitingListCount != 0)
            {
                waitingPlayers.text = "WAITING PLAYERS: " + PlayerHolder.Instance.gameInfo.waitingListCount;
            }
            else
            {
                waitingPlayers.text = "WAITING PLAYERS: " + 0;
            }

            // A position of 0 means the player is not waiting, so the label is hidden and emptied.
            // Any other position is shown and becomes the base that later removals decrement.
            if (PlayerHolder.Instance.gameInfo.waitingListPosition != 0)
            {
                yourPosition.gameObject.SetActive(true);
                yourPosition.text = "YOUR POSITION NUMBER: " + PlayerHolder.Instance.gameInfo.waitingListPosition;
                this.startIndex = PlayerHolder.Instance.gameInfo.waitingListPosition;
            }
            else
            {
                yourPosition.gameObject.SetActive(false);
                yourPosition.text = string.Empty;
            }
        }
    }

    public void Reset()
    {
        waitingPlayers.gameObject.SetActive(false);
        yourPosition.gameObject.SetActive(false);
    }
}
