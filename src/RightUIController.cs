/*
 * Keeps the room's side buttons and chat button in step with the player's seat and waiting-list
 * status, which is tracked in the state field. InitButtons builds the starting layout from
 * PlayerHolder data. Seat and leave events, the public transition methods and the room reset then
 * move the state and show or hide buttons through RoomButtonsController and
 * WaitingPositionUpdater. Several transitions check the current state first, so repeated or
 * out-of-order calls leave the layout unchanged.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class RightUIController : Singleton<RightUIController>
{
    private enum State
    {
        Default,
        WaitList,
        InWaitList,
        Play
    }

    /// <summary>
    /// Play when seated, and WaitList when the table has no free places and JoinWL is offered.
    /// InWaitList once the player holds a nonzero waiting position, and Default otherwise and after
    /// a reset.
    /// </summary>
    private State state;

    [SerializeField]
    private GameObject chatButton;

    [SerializeField]
    private Transform chatButtonImg;

    /// <summary>
    /// InitButtons waits for the end of the first frame, so it runs after the Start methods of
    /// objects present in that frame. That includes RoomButtonsController's Start, which hides
    /// every button. The saved chat lock is then sent out once more, after SetLockImage has been
    /// subscribed.
    /// </summary>
    IEnumerator Start()
    {
        Provider.Instance.EventManager.SitInUser += SitInUserHandler;
        Provider.Instance.EventManager.LeaveUser += LeaveUserHandler;
        yield return new WaitForEndOfFrame();
        InitButtons();

        Provider.Instance.EventManager.OnResetRoom += Reset;
        Provider.Instance.EventManager.OnLockChat += SetLockImage;
        Provider.Instance.EventManager.LockChat(GetBlockChat());
    }

    /// <summary>
    /// Removes all four handlers so the event manager holds no reference to a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        Provider.Instance.EventManager.OnResetRoom -= Reset;
        Provider.Instance.EventManager.OnLockChat -= SetLockImage;
        Provider.Instance.EventManager.SitInUser -= SitInUserHandler;
        Provider.Instance.EventManager.LeaveUser -= LeaveUserHandler;
    }

    private bool GetBlockChat()
    {
        var blockChat = false;
        if (PlayerPrefs.HasKey("BlockChat"))
        {
            // A missing key means unlocked; any stored nonzero value means locked.
            blockChat = PlayerPrefs.GetInt("BlockChat") == 0 ? false : true;
        }

        return blockChat;
    }

    /// <summary>
    /// Hides chat and always shows OpenMenu and Exit; the branches below only add buttons. Seated
    /// players get Stop and chat in every room type. When freePlaces is 0 outside Sit and Go, an
    /// unseated player is offered the waiting list. With free places or no gameInfo, an unseated
    /// player gets Play, except during a Sit and Go round other than START_GAME and END_GAME.
    /// </summary>
    public void InitButtons()
    {
        if (chatButton != null)
        {
            chatButton.SetActive(false);
        }

        RoomButtonsController.Instance.ShowButton(RoomButtonName.OpenMenu, RoomButtonName.Exit);
        if (Singleton<PlayerHolder>.Instance.gameInfo != null && Singleton<PlayerHolder>.Instance.gameInfo.freePlaces == 0)
        {
            if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
            {
                // UserState Play, Fold, SitIn, NoMoney and AllIn all count as seated, here and in
                // the two matching checks below.
                if (Singleton<PlayerHolder>.Instance.userState == UserState.Play || Singleton<PlayerHolder>.Instance.userState == UserState.Fold || Singleton<PlayerHolder>.Instance.userState == UserState.SitIn || Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney || Singleton<PlayerHolder>.Instance.userState == UserState.AllIn)
                {
                    state = State.Play;
                    RoomButtonsController.Instance.ShowButton(RoomButtonName.Stop);
                    if (chatButton != null)
                    {
                        chatButton.SetActive(true);
                    }
                }
                else
                {
                    if (Singleton<PlayerHolder>.Instance.gameInfo != null)
                    {
                        // Position 0 leads to JoinWL replacing Play; any other position enters
                        // InWaitList.
                        if (Singleton<PlayerHolder>.Instance.gameInfo.waitingListPosition == 0)
                        {
                            state = State.WaitList;
                            RoomButtonsController.Instance.ShowButton(RoomButtonName.JoinWL);
                            RoomButtonsController.Instance.HideButton(RoomButtonName.Play);

                            Singleton<WaitingPositionUpdater>.Instance.EnableWaitingData(true);
                        }
                        else
                        {
                            Singleton<WaitingPositionUpdater>.Instance.EnableWaitingData(true);

                            InWaitList();
                        }
                    }

                    // Runs for both waiting-list outcomes above.
                    Singleton<WaitingPositionUpdater>.Instance.UpdateData();
                }
            }
            else if (Singleton<PlayerHolder>.Instance.userState == UserState.Play || Singleton<PlayerHolder>.Instance.userState == UserState.Fold || Singleton<PlayerHolder>.Instance.userState == UserState.SitIn || Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney || Singleton<PlayerHolder>.Instance.userState == UserState.AllIn)
            {
                state = State.Play;
                RoomButtonsController.Instance.ShowButton(RoomButtonName.Stop);
                if (chatButton != null)
                {
                    chatButton.SetActive(true);
                }
            }
        }
        else if (Singleton<PlayerHolder>.Instance.userState == UserState.Play || Singleton<PlayerHolder>.Instance.userState == UserState.Fold || Singleton<PlayerHolder>.Instance.userState == UserState.SitIn || Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney || Singleton<PlayerHolder>.Instance.userState == UserState.AllIn)
        {
            state = State.Play;
            RoomButtonsController.Instance.ShowButton(RoomButtonName.Stop);
            if (chatButton != null)
            {
                chatButton.SetActive(true);
            }
        }
        else
        {
            // Both branches set Default; the only difference is whether Play is shown.
            if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo && Singleton<PlayerHolder>.Instance.gameInfo != null && Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round!= "START_GAME")
            {
                state = State.Default;
            }
            else
            {
                state = State.Default;
                RoomButtonsController.Instance.ShowButton(RoomButtonName.Play);
            }
        }
    }

    private void SetLockImage(bool enable)
    {
        // A locked chat hides chatButtonImg, and an unlocked one shows it.
        chatButtonImg.gameObject.SetActive(!enable);
    }

    void LeaveUserHandler()
    {
        // Example: with maxPlaces 9 and 8 players left after a leave, one place is free, so the
        // waiting-list offer is withdrawn. DisableWaitList acts only from WaitList.
        if (Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 1)
        {
            DisableWaitList();
        }
    }

    void SitInUserHandler(int id)
    {
        // Sit and Go seat events change nothing here.
        if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
        {
            if (id == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                // The player's own seat replaces every entry button with Stop and hides both
                // waiting displays.
                RoomButtonsController.Instance.HideButton(RoomButtonName.JoinWL, RoomButtonName.LeaveWL, RoomButtonName.Play);
                Singleton<WaitingPositionUpdater>.Instance.EnablePositionData(false);
                Singleton<WaitingPositionUpdater>.Instance.EnableWaitingData(false);
                RoomButtonsController.Instance.ShowButton(RoomButtonName.Stop);
            }
            else
            {
                // Another player filling the last place offers the waiting list, if the conditions
                // in EnableWaitList hold.
                if (Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces == Singleton<PlayerHolder>.Instance.gameInfo.players.Count)
                {
                    EnableWaitList();
                }
            }
        }
    }

    public void InWaitList()
    {
        // The guard makes repeated calls harmless: the buttons switch only on the first entry.
        if (state != State.InWaitList)
        {
            state = State.InWaitList;
            RoomButtonsController.Instance.HideButton(RoomButtonName.JoinWL);
            RoomButtonsController.Instance.ShowButton(RoomButtonName.LeaveWL);
            Singleton<WaitingPositionUpdater>.Instance.EnablePositionData(true);
        }
    }

    public void LeaveWaitList()
    {
        Debug.Log("<color=red>LeaveWaitList</color>");
        // Runs from any state, unlike InWaitList.
        state = State.WaitList;
        RoomButtonsController.Instance.ShowButton(RoomButtonName.JoinWL);
        RoomButtonsController.Instance.HideButton(RoomButtonName.LeaveWL);
        Singleton<WaitingPositionUpdater>.Instance.EnablePositionData(false);
    }

    public void StartGame()
    {
        // Moves to Play from any state. chatButton must be assigned here and in StopGame.
        state = State.Play;
        chatButton.SetActive(true);
        RoomButtonsController.Instance.HideButton(RoomButtonName.Play, RoomButtonName.JoinWL, RoomButtonName.LeaveWL);
        Singleton<WaitingPositionUpdater>.Instance.EnablePositionData(false);
        Singleton<WaitingPositionUpdater>.Instance.EnableWaitingData(false);
        RoomButtonsController.Instance.ShowButton(RoomButtonName.Stop);
    }

    public void StopGame()
    {
        Debug.Log("<color=red>StopGame</color>");
        state = State.Default;
        // When the room is Sit and Go, gameInfo must be non-null. Play stays hidden during a round
        // other than START_GAME and END_GAME; otherwise it is shown.
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo  && Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
        {
            RoomButtonsController.Instance.HideButton(RoomButtonName.Play);
        }
        else
        {
            RoomButtonsController.Instance.ShowButton(RoomButtonName.Play);
        }
        RoomButtonsController.Instance.HideButton(RoomButtonName.Stop);
        chatButton.SetActive(false);
    }

    public void DisableWaitList()
    {
        Debug.Log("<color=red>DisableWaitList</color>");
        // Acts only from WaitList, so a queued or seated player keeps their buttons.
        if (state == State.WaitList)
        {
            state = State.Default;
            RoomButtonsController.Instance.ShowButton(RoomButtonName.Play);
            RoomButtonsController.Instance.HideButton(RoomButtonName.JoinWL);
            Singleton<WaitingPositionUpdater>.Instance.EnablePositionData(false);
            Singleton<WaitingPositionUpdater>.Instance.EnableWaitingData(false);
        }
    }

    void EnableWaitList()
    {
        if (state == State.Default && Singleton<PlayerHolder>.Instance.gameInfo != null)
        {
            // && binds tighter than ||, so this reads (waitingListCount != 0 &&
            // waitingListPosition == 0) || userState == Room. Example: a count of 0 with userState
            // Room still offers JoinWL, and so does a count of 3 with position 0 in any state.
            if (Singleton<PlayerHolder>.Instance.gameInfo.waitingListCount != 0 && Singleton<PlayerHolder>.Instance.gameInfo.waitingListPosition == 0 || Singleton<PlayerHolder>.Instance.userState == UserState.Room)
            {
                state = State.WaitList;
                RoomButtonsController.Instance.ShowButton(RoomButtonName.JoinWL);
                RoomButtonsController.Instance.HideButton(RoomButtonName.Play);
                Singleton<WaitingPositionUpdater>.Instance.EnableWaitingData(true);
            }

            // A nonzero position moves on to InWaitList whether or not the block above ran.
            if (Singleton<PlayerHolder>.Instance.gameInfo.waitingListPosition != 0)
            {
                InWaitList();
            }
        }
    }

    /// <summary>
    /// Public entry to Reset, which is also the OnResetRoom handler.
    /// </summary>
    public void SetCanvasTodefault()
    {
        Reset();
    }

    void Reset()
    {
        state = State.Default;
        // Hides every room button, then makes the whole button canvas invisible and
        // non-interactive.
        RoomButtonsController.Instance.HideAllButtons();
        RoomButtonsController.Instance.SetActive(false);

        if (chatButton != null && chatButton.activeInHierarchy)
        {
            chatButton.SetActive(false);
        }
    }

    public void EnableChatButton()
    {
        if (chatButton != null)
        {
            chatButton.SetActive(true);
        }
    }
}
