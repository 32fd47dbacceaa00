/*
 * Close action for the leaderboard: Click calls the application manager's SendLeaderBoard with
 * false.
 */
using UnityEngine;

namespace RalriRen
{
    public class LeaderboardCloseButton : MonoBehaviour
    {

        void OnEnable()
        {
           
        }

        void OnDisable()
        {
         
        }

        private void Click()
        {
            Provider.Instance.ApplicationManager.SendLeaderBoard(false);
        }
    }
}
