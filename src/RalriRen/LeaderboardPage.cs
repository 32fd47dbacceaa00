/*
 * Drives one page of a three-slot sliding leaderboard. When enabled, it subscribes to the
 * Leaderboard singleton's move and page events. A page event fills this page's child frames only
 * when its position equals curPosition. A move event slides the page by one step, snaps it to the
 * exact slot, advances curPosition with wrap-around and raises the static OnMoveEnd. The frame
 * array is filled in Start, and every page handler indexes it, so those handlers need Start to
 * have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalriRen
{
    public class LeaderboardPage : MonoBehaviour
    {
        /// <summary>
        /// The slot this page occupies now. Page events are matched against it, and ClarifyPosition
        /// changes it after each slide.
        /// </summary>
        public FramePosition curPosition;
        /// <summary>
        /// All LeaderboardFrame children, inactive ones included because of the true argument, in
        /// hierarchy order. Entry i of incoming data always goes to frame[i].
        /// </summary>
        private LeaderboardFrame[] frame;
        /// <summary>
        /// smoothTime is the SmoothDamp time, delta is how close to the target x the slide stops
        /// before snapping, and step is the x distance between adjacent slots.
        /// </summary>
        private float smoothTime = 0.2f;
        private float delta = 0.8f;
        private float step = 1520f;

        /// <summary>
        /// Static, so one subscriber hears move ends from every LeaderboardPage instance. The
        /// sender identifies which page it was.
        /// </summary>
        public static event EventHandler OnMoveEnd;

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so a disabled page gets no
        /// page or move events.
        /// </summary>
        public void OnEnable()
        {
            Leaderboard.Instance.OnMove += LiderBoardController_OnMove;
            Leaderboard.Instance.OnSendFriendsLeaderboard += LiderBoardController_OnSendFriendsLeaderboard;
            Leaderboard.Instance.OnSendCountryLeaderboard += LiderBoardController_OnSendCountryLeaderboard;
            Leaderboard.Instance.OnSendWorldLeaderboard += LiderBoardController_OnSendWorldLeaderboard;
            Leaderboard.Instance.OnSendClubLeaderboard += LiderBoardController_OnSendClubLeaderboard;
        }

        public void OnDisable()
        {
            Leaderboard.Instance.OnMove -= LiderBoardController_OnMove;
            Leaderboard.Instance.OnSendFriendsLeaderboard -= LiderBoardController_OnSendFriendsLeaderboard;
            Leaderboard.Instance.OnSendCountryLeaderboard -= LiderBoardController_OnSendCountryLeaderboard;
            Leaderboard.Instance.OnSendWorldLeaderboard -= LiderBoardController_OnSendWorldLeaderboard;
            Leaderboard.Instance.OnSendClubLeaderboard -= LiderBoardController_OnSendClubLeaderboard;
        }

        private void Start()
        {
            frame = GetComponentsInChildren<LeaderboardFrame>(true);
        }

        /// <summary>
        /// All four page handlers drop events meant for another slot. Only the page whose
        /// curPosition matches fills its frames.
        /// </summary>
        private void LiderBoardController_OnSendFriendsLeaderboard(object sender, SetPage<FriendsLeaderboard.Friend> e)
        {
            if (e.position == curPosition)
            {
                SetupFriendsFrames(e);
            }
        }

        private void LiderBoardController_OnSendCountryLeaderboard(object sender, SetPage<CountryLeaderboard.Country> e)
        {
            if (e.position == curPosition)
            {
                SetupCountryFrames(e);
            }
        }

        private void LiderBoardController_OnSendWorldLeaderboard(object sender, SetPage<WorldLeaderboard.World> e)
        {
            if (e.position == curPosition)
            {
                SetupWorldFrames(e);
            }
        }

        private void LiderBoardController_OnSendClubLeaderboard(object sender, SetPage<ClubLeaderboard.Club> e)
        {
            if (e.position == curPosition)
            {
                SetupClubFrames(e);
            }
        }

        /// <summary>
        /// Turns every frame on first. A non-null entry shows that friend's id and photo, and a
        /// null entry switches its frame to the invite state instead of hiding it. Frames past the
        /// data length stay on in whatever state they last had.
        /// </summary>
        private void SetupFriendsFrames(SetPage<FriendsLeaderboard.Friend> leaderboard)
        {
            foreach (LeaderboardFrame item in frame)
            {
                item.gameObject.SetActive(true);
            }

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    frame[i].ChangeState(LeaderboardFrame.State.FriendActive);
                    frame[i].user_id = leaderboard.frame[i].id.ToString();
                    frame[i].photoPath = leaderboard.frame[i].photo;

                    // The photo load runs as a coroutine on this page, so disabling the page stops
                    // loads that have not finished.
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo));
                }
                else {
                    frame[i].ChangeState(LeaderboardFrame.State.FriendInvite);
                }
            }
        }

        /// <summary>
        /// Hides surplus frames, then handles each entry: a non-null entry turns its frame on, sets
        /// the CountryTop state and loads the photo, and a null entry hides its frame. The world
        /// and club versions below work the same way with their own state.
        /// </summary>
        private void SetupCountryFrames(SetPage<CountryLeaderboard.Country> leaderboard)
        {
            SetActiveImages(leaderboard.frame.Length);

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    if (!frame[i].gameObject.activeInHierarchy)
                    {
                        frame[i].gameObject.SetActive(true);
                    }
                    frame[i].ChangeState(LeaderboardFrame.State.CountryTop);
                    frame[i].user_id = leaderboard.frame[i].id.ToString();
                    frame[i].photoPath = leaderboard.frame[i].photo;

                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo));
                }
                else {
                    frame[i].gameObject.SetActive(false);
                }

            }
        }

        private void SetupWorldFrames(SetPage<WorldLeaderboard.World> leaderboard)
        {
            SetActiveImages(leaderboard.frame.Length);

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    if (!frame[i].gameObject.activeInHierarchy)
                    {
                        frame[i].gameObject.SetActive(true);
                    }
                    frame[i].ChangeState(LeaderboardFrame.State.WorldTop);
                    frame[i].user_id = leaderboard.frame[i].id.ToString();
                    frame[i].photoPath = leaderboard.frame[i].photo;

                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo));
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
        }

        private void SetupClubFrames(SetPage<ClubLeaderboard.Club> leaderboard)
        {
            SetActiveImages(leaderboard.frame.Length);

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                if (leaderboard.frame[i] != null)
                {
                    if (!frame[i].gameObject.activeInHierarchy)
                    {
                        frame[i].gameObject.SetActive(true);
                    }
                    frame[i].ChangeState(LeaderboardFrame.State.ClubTop);
                    frame[i].user_id = leaderboard.frame[i].id.ToString();
                    frame[i].photoPath = leaderboard.frame[i].photo;

                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, frame[i].photo));
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides frames from index length onward. With 10 frames and length 7, extraFrames is 3 and
        /// frames 7 to 9 are hidden.
        /// </summary>
        private void SetActiveImages(int length)
        {
            // When the counts are equal, every frame is turned back on. When they differ, only the
            // tail is hidden, and frames below length are turned on by the per-entry loops.
            if (frame.Length != length)
            {
                int extraFrames = frame.Length - length;

                for (int i = frame.Length - extraFrames; i < frame.Length; i++)
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
            else
            {
                foreach (LeaderboardFrame item in frame)
                {
                    if (!item.gameObject.activeInHierarchy)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Moving left targets x + step and moving right targets x - step. From x = 0, moveLeft
        /// aims at 1520.
        /// </summary>
        private void LiderBoardController_OnMove(object sender, FrameMove e)
        {
            if (e.moveLeft)
            {
                Vector3 endPos = new Vector3(transform.position.x + step, transform.position.y, transform.position.z);
                Move(endPos, e.moveLeft);
            }
            else {
                Vector3 endPos = new Vector3(transform.position.x - step, transform.position.y, transform.position.z);
                Move(endPos, e.moveLeft);
            }
        }

        private void Move(Vector3 endPos, bool moveLeft)
        {
            MoveSettings settings = new MoveSettings(endPos, moveLeft);
            // Starts the coroutine by name, which allows one argument, so the settings travel as a
            // single MoveSettings object.
            StartCoroutine("MoveNow", settings);
        }

        private IEnumerator MoveNow(MoveSettings settings)
        {
            // velocity is carried by ref through every SmoothDamp call of this one slide, and the
            // next slide starts again from zero.
            Vector3 velocity = Vector3.zero;

            if (settings.moveLeft)
            {
                // SmoothDamp only approaches the target, so the loop stops within delta of it.
                // With a target of 1520, the loop ends once x passes 1519.2, and the snap below
                // finishes the move.
                while (transform.position.x + delta < settings.position.x)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, settings.position, ref velocity, smoothTime);
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                while (transform.position.x - delta > settings.position.x)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, settings.position, ref velocity, smoothTime);
                    yield return new WaitForEndOfFrame();
                }
            }

            // Snaps to the exact target before the slot update, so leftover distance below delta
            // never builds up.
            transform.position = settings.position;
            ClarifyPosition(settings.moveLeft);
            MoveEnd();
        }

        /// <summary>
        /// moveLeft steps curPosition up by one, wrapping from Right to Left, and the other
        /// direction steps down, wrapping from Left to Right. The switch then sets x from the new
        /// slot. For example, a page at Right (x 1520) that moves left slides to 3040, becomes Left
        /// and jumps to -1520, which is how pages wrap around.
        /// </summary>
        private void ClarifyPosition(bool moveLeft)
        {
            if (moveLeft)
            {
                if (curPosition != FramePosition.Right)
                {
                    curPosition++;
                }
                else {
                    curPosition = FramePosition.Left;
                }
            }
            else {
                if (curPosition != FramePosition.Left)
                {
                    curPosition--;
                }
                else {
                    curPosition = FramePosition.Right;
                }
            }

            switch (curPosition)
            {
                case FramePosition.Left:
                    transform.position = new Vector3(-step, transform.position.y, transform.position.z);
                    break;
                case FramePosition.Center:
                    transform.position = new Vector3(0, transform.position.y, transform.position.z);
                    break;
                case FramePosition.Right:
                    transform.position = new Vector3(step, transform.position.y, transform.position.z);
                    break;
            }
        }

        /// <summary>
        /// Raised once per finished slide, after curPosition and the snapped position are both
        /// final.
        /// </summary>
        private void MoveEnd()
        {
            if (OnMoveEnd != null)
            {
                OnMoveEnd(this, EventArgs.Empty);
            }
        }
    }
}
