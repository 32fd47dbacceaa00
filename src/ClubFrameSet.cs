/*
 * Moves a set of club frames between three horizontal slots and fills its child frames with club
 * data. While enabled, it listens to the JoinClub singleton. A SetClub event for this set's slot
 * fills the frames. A FrameMove event starts a coroutine that eases the set by JoinClub.step along
 * x. When the motion finishes, curPosition advances one slot, the set snaps to that slot's x, and
 * OnMoveEnd fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClubFrameSet : MonoBehaviour
{
    /// <summary>
    /// The slot this set occupies: it decides which SetClub events apply and changes after every
    /// finished move.
    /// </summary>
    public FramePosition curPosition;
    ClubFrame[] m_clubFrame;

    float smoothTime = 0.2f;
    /// <summary>
    /// Distance in x from the target at which eased motion stops and the set is placed exactly on
    /// the target.
    /// </summary>
    float delta = .8f;

    #region Move Event
    /// <summary>
    /// Static, so all ClubFrameSet instances share one handler list, and each set raises it once
    /// per finished move.
    /// </summary>
    public static event System.Action OnMoveEnd;

    #endregion

    #region Delegate 이벤트 Subscriber

    void OnEnable()
    {
        Singleton<JoinClub>.Instance.OnSetFrameClub += InitClubFrame;
        Singleton<JoinClub>.Instance.OnMove += JoinClub_OnMove;
    }

    void OnDisable()
    {
        Singleton<JoinClub>.Instance.OnSetFrameClub -= InitClubFrame;
        Singleton<JoinClub>.Instance.OnMove -= JoinClub_OnMove;
    }

    #endregion

    void Start()
    {
        // Inactive children are found too, so a frame that starts inactive is filled later.
        m_clubFrame = GetComponentsInChildren<ClubFrame>(true);
    }

    #region Delegat 화살표 실행

    /// <summary>
    /// 이벤트 발동 InitClubFrame() 실행
    /// </summary>
    void InitClubFrame(object sender, SetClub e)
    {
        // Only the set in the event's slot reacts. Clubs map to frames by index, so there must be
        // no more clubs than frames. With 3 clubs and 5 frames, frames 0–2 are shown and set up
        // and frames 3–4 are hidden.
        if (e.position == curPosition)
        {
            //이미지 세팅
            for (int i = 0; i < e.club.Length; i++)
            {
                if (!m_clubFrame[i].gameObject.activeInHierarchy)
                {
                    m_clubFrame[i].gameObject.SetActive(true);
                }

                m_clubFrame[i].Setup(e.club[i]);
            }

            //frame부분 세팅 (프레임 수보다 적을 시)
            if (e.club.Length < m_clubFrame.Length)
            {                
                for (int i = e.club.Length; i < m_clubFrame.Length; i++)
                {
                    if (m_clubFrame[i].gameObject.activeInHierarchy)
                    {
                        m_clubFrame[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void JoinClub_OnMove(object sender, FrameMove e)
    {
        if (e.moveLeft)
        {
            // A left move raises x by JoinClub.step, and a right move lowers it.
            Vector3 position = new Vector3(transform.position.x + JoinClub.step, transform.position.y, transform.position.z);
            Move(position, e.moveLeft);
        }
        else
        {
            Vector3 position = new Vector3(transform.position.x - JoinClub.step, transform.position.y, transform.position.z);
            Move(position, e.moveLeft);
        }
    }

    #endregion

    void Move(Vector3 endPos, bool moveLeft)
    {
        StartCoroutine("MoveNow", new MoveSettings(endPos, moveLeft));
    }

    IEnumerator MoveNow(MoveSettings settings)
    {
        // Declared outside the loop because SmoothDamp reads and updates this velocity from frame
        // to frame.
        Vector3 velocity = Vector3.zero; //current vector
        if (settings.moveLeft)
        {
            // Example: moving from x 0 toward 10, the loop runs while x is below 9.2, then the set
            // is placed at exactly 10.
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

        ClarifyPosition(settings.moveLeft); //첫장, 마지막장 정확한 이동

        MoveEnd();
    }

    /// <summary>
    /// 이동에 대한 4가지 조건 후 포지션 변경
    /// </summary>
    void ClarifyPosition(bool moveLeft)
    {
        if (moveLeft)
        {
            if(curPosition != FramePosition.Right)
            {
                // Moving left steps to the next enum value and wraps from Right to Left, while
                // moving right steps back and wraps from Left to Right.
                curPosition++;
            }
            else
            {
                curPosition = FramePosition.Left;
            }            
        }
        else
        {
            if(curPosition != FramePosition.Left)
            {
                curPosition--;
            }
            else
            {
                curPosition = FramePosition.Right;
            }
        }


        // Sets x to a fixed value per slot (-step, 0 or step), so the final x depends only on the
        // new slot.
        switch (curPosition)
        {
            case FramePosition.Left:
                transform.position = new Vector3(-JoinClub.step, transform.position.y, transform.position.z);
                break;
            case FramePosition.Center:
                transform.position = new Vector3(0, transform.position.y, transform.position.z);
                break;
            case FramePosition.Right:
                transform.position = new Vector3(JoinClub.step, transform.position.y, transform.position.z);
                break;
        }
    }

    //Move CoroutineJob Event End
    void MoveEnd()
    {
        OnMoveEnd?.Invoke();
    }

}
