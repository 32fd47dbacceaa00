/*
 * Acts as a central publish point for room, game-play, chat, user, balance and UI events.
 * Components subscribe to a public event, and other code raises it by calling the matching Send or
 * action method. Each raiser checks the event for subscribers first, so raising it with none
 * attached does nothing instead of throwing. The class holds no state beyond the subscriber lists,
 * so the callers decide the order in which events are raised.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EventManager
{
    #region Room Load
    /// <summary>
    /// Parameterless callback type shared by several events below, such as LeaveUser, OnCloseMenu,
    /// OnUpdateTimeBonus, OnUserSitDown, OnResetRoom and OnShowRoom.
    /// </summary>
    public delegate void OnAction();
    /// <summary>
    /// Uses the standard EventHandler signature, so handlers receive this manager as sender and a
    /// fresh empty EventArgs.
    /// </summary>
    public event EventHandler OnRoomLoad;

    public void SendRoomLoad()
    {
        // Without this check, invoking an event with no subscribers would throw a
        // NullReferenceException; every raiser below repeats the same guard.
        if (OnRoomLoad != null)
            OnRoomLoad(this, new EventArgs());
    }
    #endregion

    #region Game Play
    public delegate void PlayStepDelegate(PlayStep step);
    public event PlayStepDelegate OnPlayState;

    public void SendPlayStep(PlayStep step)
    {
        if (OnPlayState!=null)
        	OnPlayState(step);
    }
    #endregion

    #region Turn
    public delegate void PlayTurnDelegate(int id);
    public event PlayTurnDelegate PlayTurnEvent;

    /// <summary>
    /// The id is forwarded as is; nothing here checks it against a seat or player range.
    /// </summary>
    public void SendPlayTurnEvent(int id)
    {
        if (PlayTurnEvent != null)
        	PlayTurnEvent(id);
    }
    #endregion

    #region LeaveUser

    /// <summary>
    /// Carries no id, unlike OnLeaveUser further down, which passes the leaving user's int id.
    /// </summary>
    public event OnAction LeaveUser;

    public void SendLeaveUser()
    {
        if (LeaveUser != null)
            LeaveUser();
    }

    #endregion

    #region SitInUser
    /// <summary>
    /// Int callback type, reused by SitInUser and by OnLeaveUser.
    /// </summary>
    public delegate void OnActionInt(int id);

    public event OnActionInt SitInUser;

    public void SendSitInUser(int id)
    {
        if (SitInUser != null)
            SitInUser(id);
    }
    #endregion

    #region Init Wait List
    public delegate void WaitListDelegate(UpdateWaitListData data);
    public event WaitListDelegate InitWaitList;

    public void SendInitWaitList(UpdateWaitListData data)
    {
        if (InitWaitList != null)
            InitWaitList(data);
    }
    #endregion

    #region Close Menu Event
    public event OnAction OnCloseMenu;

    public void SendCloseMenu()
    {
        if (OnCloseMenu != null)
            OnCloseMenu();
    }
    #endregion

    #region TurnoverCounter
    public delegate void WinnerDelegate(WinnerCheckState state);
    public event WinnerDelegate OnWinnerPartState;

    public void SendWinnerPartState(WinnerCheckState state)
    {
        if (OnWinnerPartState != null)
            OnWinnerPartState(state);
    }

    #endregion
    /// <summary>
    /// Generic EventHandler form: subscribers get this manager as sender and the message data as
    /// the event args.
    /// </summary>
    public event EventHandler<MessageData> OnMessage;

    public void SendIncommingMessage(MessageData data)
    {
        if (OnMessage != null)
            OnMessage(this, data);
    }


    /// <summary>
    /// Carries chat data raised through SendChatMsg, while OnGetChatMsg below carries
    /// ChatMessageData in the other direction.
    /// </summary>
    public event EventHandler<ChatData> OnSendChatMsg;//chat data

    public void SendChatMsg(ChatData data)
    {
        if (OnSendChatMsg != null)
            OnSendChatMsg(this, data);
    }

    //get from server
    public event Action<ChatMessageData> OnGetChatMsg;
    //get chat message data
    public void GetChatMsg(ChatMessageData data)
    {
        if (OnGetChatMsg != null)
            OnGetChatMsg(data);
    }
    /// <summary>
    /// To update Time Bonus after recieving rewqard message
    /// </summary>
    public event OnAction OnUpdateTimeBonus;
    public void UpdateTimeBonus()
    {
        if (OnUpdateTimeBonus != null)
            OnUpdateTimeBonus();
    }
    /// <summary>
    /// Callback taking a UserState; within this class only OnSitInClick uses it.
    /// </summary>
    public delegate void OnUserState(UserState state);//sit in or others

    public event OnUserState OnSitInClick;

    public void SitInClick(UserState state)
    {
        if(OnSitInClick != null)
            OnSitInClick(state);
    }

    /// <summary>
    /// PlayerHolder subscribes here to keep its cached balance in step; the value is forwarded
    /// without any range check.
    /// </summary>
    public event Action<decimal> OnUpdateBallance;

    public void UpdateBallance(decimal ballance)
    {
        if (OnUpdateBallance != null)
            OnUpdateBallance(ballance);
    }

    /// <summary>
    /// Update ballance from jsonString and type Buy Credits
    /// </summary>
    public delegate void UserBallanceUpdate(string userId, decimal amount);
    /// <summary>
    /// Carries a user id with the amount, unlike OnUpdateBallance, which passes only the value.
    /// </summary>
    public event UserBallanceUpdate OnUserBallanseUpdate;

    public void SendUserBallanceUpdate(string userId, decimal amount)
    {
        if (OnUserBallanseUpdate != null)
            OnUserBallanseUpdate(userId, amount);
    }

    /// <summary>
    /// Update user vip status
    /// </summary>
    public delegate void UserVipUpdate(string userId, string vipStatus);
    public event UserVipUpdate OnUserVipUpdate;

    public void SendOnUserVipUpdate(string userId, string vipStatus)
    {
        if (OnUserVipUpdate != null)
            OnUserVipUpdate(userId, vipStatus);
    }

    /// <summary>
    /// On User Sit Down
    /// </summary>
    public event OnAction OnUserSitDown;

    public void UserSitDown()
    {
        if (OnUserSitDown != null)
            OnUserSitDown();
    }


    /// <summary>
    /// Bool callback type shared by the leaderboard, chat, popup, lock-chat, buddy response, sleep
    /// and menu events; the bool is passed straight through.
    /// </summary>
    public delegate void OnActionBool(bool enable);

    public event OnActionBool OnShowLeaderBoard;

    public void ShowLeaderBoard(bool enable)
    {
        if (OnShowLeaderBoard != null)
            OnShowLeaderBoard(enable);
    }

    public event OnAction OnResetRoom;

    public void ResetRoom()
    {
        if (OnResetRoom != null)
            OnResetRoom();
    }

    public event OnAction OnShowRoom;

    public void ShowRoom()
    {
        if (OnShowRoom != null)
            OnShowRoom();
    }

    public event OnActionBool OnShowPlayerChat;

    public void ShowPlayerChat(bool enable)
    {
        if (OnShowPlayerChat != null)
            OnShowPlayerChat(enable);
    }


    public event OnActionBool OnShowDillerChat;

    public void ShowDillerChat(bool enable)
    {
        if (OnShowDillerChat != null)
            OnShowDillerChat(enable);
    }

    public event OnActionBool OnShowPopup;

    public void ShowPopup(bool open)
    {
        if (OnShowPopup!= null)
            OnShowPopup(open);
    }

    public event OnAction OnRoomInPlayToDefault;

    public void SendOnRoomInPlayToDefault()
    {
        if (OnRoomInPlayToDefault != null)
            OnRoomInPlayToDefault();
    }

    public event OnActionBool OnLockChat;

    public void LockChat(bool enable)
    {
        if (OnLockChat != null)
            OnLockChat(enable);
    }

    /// <summary>
    /// Both ids and the add flag are handed to subscribers unchanged; the manager does not check
    /// them.
    /// </summary>
    public delegate void UpdateBuddyStateDelegate(string playerId, string targetId, bool add);

    //add player id to buddy List
    public event UpdateBuddyStateDelegate OnBuddyStateUpdate;

    public void SenBuddyStateUpdate(string playerId, string targetId, bool add)
    {
        if (OnBuddyStateUpdate != null)
            OnBuddyStateUpdate(playerId, targetId, add);
    }

    /// <summary>
    /// String callback type reused by OnAnnouncement and OnGetJackpot.
    /// </summary>
    public delegate void OnActionString(string data);

    public event OnActionString OnAnnouncement;

    public void SendAnnouncementEvent(string message)
    {
        // Unlike the other raisers, this one also drops null or empty messages, so subscribers
        // never receive a blank announcement.
        if (OnAnnouncement != null && !string.IsNullOrEmpty(message))
            OnAnnouncement(message);
    }

    public event OnActionBool OnBuddyResponce;

    public void SendOnBuddyResponce(bool add)
    {
        if (OnBuddyResponce != null)
            OnBuddyResponce(add);
    }

    /// <summary>
    /// Shared signature for both OnUserInintEvent and OnUserUpdateEvent, so one handler method can
    /// subscribe to both.
    /// </summary>
    public delegate void UserIninEvent(string userId, PlayerState userStatus);

    public event UserIninEvent OnUserInintEvent;

    public void SendOnUserInintEvent(string userId, PlayerState userStatus)
    {
        if (OnUserInintEvent != null)
            OnUserInintEvent(userId, userStatus);
    }

    public event UserIninEvent OnUserUpdateEvent;

    public void SendOnUserUpdateEvent(string userId, PlayerState userStatus)
    {
        if (OnUserUpdateEvent != null)
            OnUserUpdateEvent(userId, userStatus);
    }

    public event OnActionBool OnSleep;

    public void SendOnSleep(bool sleep)
    {
        if (OnSleep != null)
            OnSleep(sleep);
    }

    public event OnAction OnServerReboot;

    public void SendOnServerReboot()
    {
        if (OnServerReboot != null)
            OnServerReboot();
    }

    public event OnActionInt OnLeaveUser;

    public void SendOnLeaveUser(int userid)
    {
        if (OnLeaveUser != null)
            OnLeaveUser(userid);
    }

    /// <summary>
    /// Carries a user id, an index and the card as a string; all three are forwarded without
    /// validation.
    /// </summary>
    public delegate void OnActionShowHand(int userId, int index, string card);

    public event OnActionShowHand OnShowHand;

    public void SendOnShowHand(int userId, int index, string card)
    {
        if (OnShowHand != null)
            OnShowHand(userId, index, card);
    }

    public event OnActionBool OnMenu;

    public void SendOnMenu(bool open)
    {
        if (OnMenu != null)
            OnMenu(open);
    }

    /// <summary>
    /// The jackpot value arrives as a string and is passed on without parsing.
    /// </summary>
    public event OnActionString OnGetJackpot;

    public void UpdateJackpot(string value)
    {
        if (OnGetJackpot != null)
            OnGetJackpot(value);
    }
}
