/*
 * One panel of the three-panel buddy carousel. It draws buddy pages sent for its own position and
 * slides by one slot when the leaderboard reports a move. After each slide it snaps to its slot,
 * shifts curPosition by one (wrapping from one end to the other) and raises the static OnMoveEnd.
 * Leaderboard waits for three of these before allowing the next swipe. It subscribes through
 * Leaderboard.Instance, so that must be set when the panel is enabled.
 */
using UnityEngine;
using System;
using System.Collections;

namespace RalriRen
{
    public class LeaderboardBuddyPage : MonoBehaviour
    {
        /// <summary>
        /// Static, so every panel raises the same event. Leaderboard counts three raises per slide.
        /// </summary>
        public static event EventHandler OnMoveEnd = null;

        /// <summary>
        /// The slot this panel occupies now. Only pages sent for this position are drawn, and
        /// ClarifyPosition updates it after each slide.
        /// </summary>
        public FramePosition curPosition;

        private LeaderboardFrame[] frame;
        private float smoothTime = 0.2f;
        /// <summary>
        /// Distance from the target at which the damped slide stops and snaps exactly.
        /// </summary>
        private float delta = 0.8f;
        /// <summary>
        /// Horizontal spacing between slots: Left sits at x = -step, Center at 0, Right at step.
        /// </summary>
        private float step = 1520f;

        public void OnEnable()
        {
            Leaderboard.Instance.OnSendBuddies += LiderBoardController_OnSendBuddies;
            Leaderboard.Instance.OnBuddiesMove += LiderBoardController_OnMove;
        }

        public void OnDisable()
        {
            Leaderboard.Instance.OnSendBuddies -= LiderBoardController_OnSendBuddies;
            Leaderboard.Instance.OnBuddiesMove -= LiderBoardController_OnMove;
        }

        void Start()
        {
            // Inactive children are included, so frames hidden for a short page can still be
            // reached by index later.
            frame = GetComponentsInChildren<LeaderboardFrame>(true);
        }

        private void LiderBoardController_OnSendBuddies(object sender, SetPage<Buddies.Buddy> e)
        {
            if (e.position == curPosition)
            {
                SetupBuddiesFrame(e);
            }
        }

        /// <summary>
        /// Slot i of the page drives frame i. A null slot hides its frame, and a filled one is
        /// shown and given its id and photo. The photo is loaded by a coroutine on this panel.
        /// </summary>
        private void SetupBuddiesFrame(SetPage<Buddies.Buddy> buddy)
        {
            SetActiveImages(buddy.frame.Length);

            for (int i = 0; i < buddy.frame.Length; i++)
            {
                if (buddy.frame[i] != null)
                {
                    if (!frame[i].gameObject.activeInHierarchy)
                    {
                        frame[i].gameObject.SetActive(true);
                    }

                    frame[i].user_id = buddy.frame[i].id;
                    frame[i].photoPath = buddy.frame[i].photo;
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(buddy.frame[i].photo, frame[i].photo));
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the frames beyond the page length. For example, with 6 frames and a length of 4,
        /// extraFrames is 2 and frames 4 and 5 are hidden. When the counts match, every frame is
        /// turned back on.
        /// </summary>
        private void SetActiveImages(int length)
        {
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
        /// moveLeft means the content shifts right, so the panel goes step to the right and the
        /// Left panel slides into view. Otherwise it goes step to the left.
        /// </summary>
        private void LiderBoardController_OnMove(object sender, FrameMove e)
        {
            if (e.moveLeft)
            {
                var endPos = new Vector3(transform.position.x + step, transform.position.y, transform.position.z);
                Move(endPos, e.moveLeft);
            }
            else
            {
                var endPos = new Vector3(transform.position.x - step, transform.position.y, transform.position.z);
                Move(endPos, e.moveLeft);
            }
        }

        private void Move(Vector3 endPos, bool moveLeft)
        {
            MoveSettings settings = new MoveSettings(endPos, moveLeft);
            StartCoroutine("MoveNow", settings);
        }

        /// <summary>
        /// Damps toward the target once per frame until it is within delta. It then sets the exact
        /// position, fixes the slot, and reports the end of the move.
        /// </summary>
        IEnumerator MoveNow(MoveSettings settings)
        {
            Vector3 velocity = Vector3.zero;

            if (settings.moveLeft)
            {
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

            transform.position = settings.position;
            ClarifyPosition(settings.moveLeft);
            MoveEnd();
        }

        /// <summary>
        /// Moving left shifts each panel one slot right, and the Right panel wraps to Left. Moving
        /// right is the mirror. After the shift, the panel is set to the slot's fixed x. For
        /// example, with step 1520, a panel that slid from Right at 1520 to 3040 becomes Left at
        /// -1520, ready to receive the next page.
        /// </summary>
        private void ClarifyPosition(bool moveLeft)
        {
            if (moveLeft)
            {
                if (curPosition != FramePosition.Right)
                {
                    curPosition++;
                }
                else
                {
                    curPosition = FramePosition.Left;
                }
            }
            else
            {
                if (curPosition != FramePosition.Left)
                {
                    curPosition--;
                }
                else
                {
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
                default:
                    break;
            }
        }

        private void MoveEnd()
        {
            if (OnMoveEnd != null)
            {
                OnMoveEnd(this, EventArgs.Empty);
            }
        }
    }
}
