/*
 * Rotates the seat layout of a table so that a chosen seat lands in the anchor spot. Awake
 * publishes the instance through the static Instance and sets the starting anchor. The RotateUsers
 * coroutine remaps each controller's staticElementsID, moves its markers, then fades, slides and
 * restores the frames. rotateTo carries the anchor between calls, so each rotation is relative to
 * the last one. The arrays are indexed in parallel, by seat and by staticElementsID.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UsersMover : MonoBehaviour
{
    public Transform[] rateShapesPositions;
    public Transform[] chipsTargets;
    public Transform[] dealerPos;
    public Transform[] blindsPos;
    [Space()]
    public GameObject[] userPositions;
    public GameObject[] userFrames;
    public Image[] smallPhoto;
    public Image[] smallFrame;
    public GameObject[] movementObject;
    public int rotateTo;
    public UserViewController[] controllers;

    /// <summary>
    /// Awake sets this to the instance that woke most recently; it is null until then.
    /// </summary>
    public static UsersMover Instance;

    void Awake()
    {
        Instance = this;
        // Starts with the middle seat as the rotation anchor, e.g. 9 seats give 4.
        rotateTo = (controllers.Length - 1) / 2;
    }

    /// <summary>
    /// Turns the table so that seat position ends up in the anchor spot: frames fade and shrink,
    /// seats and chip targets slide, then frames return, each phase lasting about timer seconds.
    /// </summary>
    public IEnumerator RotateUsers(int position, float timer)
    {
        if (position != rotateTo)
        {
            // Holds each controller's seat index before the shift, so the slide phase can move
            // from the old spot to the new one.
            int[] startIndex = new int[controllers.Length];

            for (int i = 0; i < controllers.Length; i++)
            {
                startIndex[i] = controllers[i].staticElementsID;
                // Shifts each seat index by the rotation offset and wraps it into 0..Length-1,
                // e.g. with 9 seats, index 7 moved by +4 becomes 2.
                controllers[i].staticElementsID += rotateTo - position;
                if (controllers[i].staticElementsID > controllers.Length - 1)
                {
                    controllers[i].staticElementsID -= controllers.Length;
                }
                else if (controllers[i].staticElementsID < 0)
                {
                    controllers[i].staticElementsID = controllers.Length + controllers[i].staticElementsID;
                }
                // The shape, dealer and blinds markers jump straight to the new seat; only the
                // chips and seats slide later.
                controllers[i].shape.transform.position = rateShapesPositions[controllers[i].staticElementsID].position;
                controllers[i].dealer.transform.position = dealerPos[controllers[i].staticElementsID].position;
                controllers[i].blinds.transform.position = blindsPos[controllers[i].staticElementsID].position;
            }

            // Stored before the animation starts, so the last phase tests seats against the new
            // anchor.
            rotateTo = position;

            float fade = 0f;

            // The small frames stay on during the animation and are switched off after the last
            // phase.
            for (int i = 0; i < smallFrame.Length; i++)
            {
                smallFrame[i].gameObject.SetActive(true);
            }

            // First phase: fade rises from 0 to 1, raising the small photo and frame alpha while
            // the full frames shrink to zero. The loop draws once more after fade passes 1, and
            // Lerp clamps that value. For example, a timer of 0.5 at 60 fps takes about 30 frames.
            do
            {
                for (int i = 0; i < userFrames.Length; i++)
                {
                    smallPhoto[i].color = new Color(smallPhoto[i].color.r, smallPhoto[i].color.g, smallPhoto[i].color.b, Mathf.Lerp(0f, 1f, fade));
                    smallFrame[i].color = new Color(smallFrame[i].color.r, smallFrame[i].color.g, smallFrame[i].color.b, Mathf.Lerp(0f, 1f, fade));
                    userFrames[i].transform.localScale = new Vector3(Mathf.Lerp(1f, 0f, fade), Mathf.Lerp(1f, 0f, fade), Mathf.Lerp(1f, 0f, fade));
                }
                if (fade >= 1) break;
                fade += Time.deltaTime / timer;
                yield return new WaitForEndOfFrame();
            } while (true);

            // Second phase: the chip targets and seat objects slide from the spot at the old index
            // to the spot at the new index.
            float move = 0f;
            do
            {
                // Uses controllers and startIndex with the movementObject index, so movementObject
                // must not be longer than controllers.
                for (int i = 0; i < movementObject.Length; i++)
                {
                    controllers[i].targetChips.transform.position = Vector3.Lerp(chipsTargets[startIndex[i]].position, chipsTargets[controllers[i].staticElementsID].position, move);

                    movementObject[i].transform.position = Vector3.Lerp(userPositions[startIndex[i]].transform.position, userPositions[controllers[i].staticElementsID].transform.position, move);
                }
                if (move >= 1) break;
                move += Time.deltaTime / timer;
                yield return new WaitForEndOfFrame();
            } while (true);

            // Third phase: fade runs from 1 back to 0, which hides the small photos and frames and
            // grows each frame back to its frameScale.
            fade = 1f;
            do
            {
                for (int i = 0; i < userFrames.Length; i++)
                {
                    smallPhoto[i].color = new Color(smallPhoto[i].color.r, smallPhoto[i].color.g, smallPhoto[i].color.b, Mathf.Lerp(0f, 1f, fade));
                    smallFrame[i].color = new Color(smallFrame[i].color.r, smallFrame[i].color.g, smallFrame[i].color.b, Mathf.Lerp(0f, 1f, fade));
                    float frameScale = 1;
                    // The anchor seat ends slightly larger when a local player controller exists;
                    // every other frame ends at 0.9.
                    if(i == rotateTo && SingletonCustom<RoomGameManager>.Instance.playerController != null)
                    {
                        frameScale = 1.1f;
                    }
                    else
                    {
                        frameScale = 0.9f;
                    }
                    userFrames[i].transform.localScale = new Vector3(Mathf.Lerp(frameScale, 0f, fade),Mathf.Lerp(frameScale, 0f, fade),Mathf.Lerp(frameScale, 0f, fade));
                }
                if (fade <= 0) break;
                fade -= Time.deltaTime / timer;
                yield return new WaitForEndOfFrame();
            } while (true);

            for (int i = 0; i < smallFrame.Length; i++)
            {
                smallFrame[i].gameObject.SetActive(false);
            }
        }
    }

    public void RotateUsers(int position)
    {
        
    }
}
