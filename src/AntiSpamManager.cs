/*
 * Throttles repeated actions per user id. Buddy requests and outgoing PvP requests are blocked
 * while the id is in an in-memory list, and a coroutine removes that id 60 seconds after it was
 * added, so the block lapses by itself. BlockPvPAntispam only reads its own list. A separate
 * 24-hour limit on invites is kept across sessions in PlayerPrefs as a Unix time in seconds. The
 * timers are coroutines on this MonoBehaviour, so Unity stops them if its GameObject is
 * deactivated or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AntiSpamManager : MonoBehaviour {

    List<string> buddyRequestUserList = new List<string>();
    List<string> pvpRequestUserList = new List<string>();
    List<string> myPvpRequestUserList = new List<string>();

    /// <summary>
    /// A listed id returns true; any other id is listed for 60 seconds and returns false.
    /// </summary>
    public bool BlockBaddyAntispam(string userId)
    {
        bool result = false;
        // An id already in the list returns true without starting a new timer, so the 60 seconds
        // count from the first request.
        if (buddyRequestUserList.Contains(userId))
        {
            result = true;
        }
        else
        {
            buddyRequestUserList.Add(userId);
            StartCoroutine(BuddyAntiSpam(userId));
        }
        return result;
    }

    IEnumerator BuddyAntiSpam(string userId)
    {
        yield return new WaitForSeconds(60);
        // BlockBaddyAntispam adds only ids that are absent, so the list holds each id at most once
        // and a single Remove clears it.
        if (buddyRequestUserList.Contains(userId))
        {
            buddyRequestUserList.Remove(userId);
        }
    }

    public bool BlockPvPAntispam(string userId)
    {// zapros na pvp от пользователя деактивен
        bool result = false;
        // The Count check only skips the scan when the list is empty; Contains alone gives the
        // same result.
        if (pvpRequestUserList.Count > 0)
        {
            if (pvpRequestUserList.Contains(userId))
            {
                result = true;
            }
        }
        return result;
    }

    public bool BlockMyPvPAntispam(string userId)
    {// мне нельзя посылать запрос на игроку до таймера
        bool result = false;
        if (myPvpRequestUserList.Count > 0)
        {
            if (myPvpRequestUserList.Contains(userId))
            {
                result = true;
            }
        }
        return result;
    }
    /// <summary>
    /// There is no Contains check here, so adding the same id twice stores two copies and starts
    /// two timers. Each timer removes one copy, so the block lasts until the last timer ends.
    /// </summary>
    public void AddToMyPvpRequestList(string userId)
    {
        myPvpRequestUserList.Add(userId);
        StartCoroutine(MyPvPAntiSpam(userId));
    }

    IEnumerator PvPAntiSpam(string userId)
    {
        yield return new WaitForSeconds(60);
        if (pvpRequestUserList.Contains(userId))
        {
            pvpRequestUserList.Remove(userId);
        }
    }
    
    IEnumerator MyPvPAntiSpam(string userId)
    {
        yield return new WaitForSeconds(60);
        if (myPvpRequestUserList.Contains(userId))
        {
            myPvpRequestUserList.Remove(userId);
        }
    }

    public bool InviteIsAvailable()
    {
        // Counts seconds since the Unix epoch in UTC, truncated to int. For example, with a stored
        // 1000 and a current 87000 the gap is 86000, under 86400, so the invite is refused.
        int timeSpam = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;

        bool inviteAvailable = true;

        if (PlayerPrefs.HasKey("timespam"))
        {
            timeSpam = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
            int lasttime = PlayerPrefs.GetInt("timespam");
            // A new timestamp is written only when the check passes, so a refused attempt does not
            // extend the 24-hour wait.
            if (timeSpam - lasttime < 24 * 3600)//86400
            {
                inviteAvailable = false;
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "SORRY, INVITE ALREADY HAS BEEN SENT PLEASE TRY AGAIN IN 24HRS");

            }
            else
            {
                PlayerPrefs.SetInt("timespam", timeSpam);
            }
        }
        else
        {
            // With no stored key the invite is allowed, and the current time starts the 24-hour
            // window.
            PlayerPrefs.SetInt("timespam", timeSpam);
        }
        return inviteAvailable;
    }
}
