/*
 * Implements a two-way toggle with a knob that slides along x. SetOnState records the on and off x
 * positions as mirror images of the knob's current x. A click immediately shows the target's on or
 * off object, enters the Move state, which makes further clicks do nothing, and slides the knob.
 * Only when the slide ends does the state settle and the matching callback fire.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RalriRen
{
    public class SwitchButton : MonoBehaviour
    {
        /// <summary>
        /// Move is the state during a slide. Click acts only in On or Off, so it ignores clicks
        /// until the slide finishes.
        /// </summary>
        private enum State
        {
            On,
            Off,
            Move
        }

        /// <summary>
        /// Starts as On, the first enum value, until SetOnState or a finished slide changes it.
        /// </summary>
        private State state;
        [SerializeField]
        private GameObject on;
        [SerializeField]
        private GameObject off;
        [SerializeField]
        private Transform moveButton;

        /// <summary>
        /// Invoked only at the end of a slide, never from SetOnState, and only when not null.
        /// </summary>
        public Action OnSetOnState;
        public Action OnSetOffState;

        private float onPos;
        private float offPos;

        public float moveSpeeed = 1;

        /// <summary>
        /// Applies the on/off objects for the initial state. After Start, SetOnState changes the
        /// state and the knob but leaves those objects as they were.
        /// </summary>
        private void Start()
        {
            SetupState(state);
        }

        /// <summary>
        /// Takes the knob's current x as the on position, so each call expects the knob to sit on
        /// the on side. For example, a knob at 30 gives onPos 30 and offPos -30, and passing false
        /// flips the knob to -30.
        /// </summary>
        public void SetOnState(bool enable)
        {
            onPos = moveButton.localPosition.x;
            offPos = -onPos;

            if (enable)
            {
                state = State.On;
            }
            else {
                state = State.Off;

                Vector3 pos = moveButton.transform.localPosition;
                pos.x = -pos.x;
                moveButton.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// The target's on or off object appears at once, and the state and callback follow when
        /// the slide ends.
        /// </summary>
        private void Click()
        {
            if (state == State.On)
            {
                state = State.Move;
                SetupState(State.Off);
                StartCoroutine(Move(offPos));
            }
            else if (state == State.Off)
            {
                state = State.Move;
                SetupState(State.On);
                StartCoroutine(Move(onPos));
            }
        }

        private void SetupState(State state)
        {
            if (state == State.On)
            {
                on.SetActive(true);
                off.SetActive(false);
            }
            else if (state == State.Off)
            {
                on.SetActive(false);
                off.SetActive(true);
            }
        }

        /// <summary>
        /// Moves the knob by Time.deltaTime * moveSpeeed each frame, so with moveSpeeed 120 a slide
        /// from 30 to -30 takes about half a second. The last step can overshoot, and the
        /// assignment after each loop snaps the knob to the exact position.
        /// </summary>
        private IEnumerator Move(float position)
        {
            Vector3 newPos = Vector3.zero;

            // The knob slides toward the target; the target, not the direction, gives the state.
            if (position > moveButton.localPosition.x)
            {
                while (moveButton.localPosition.x < position)
                {
                    newPos = moveButton.localPosition;
                    newPos.x += Time.deltaTime * moveSpeeed;
                    moveButton.localPosition = newPos;
                    yield return new WaitForEndOfFrame();
                }

                newPos = moveButton.localPosition;
                newPos.x = position;
                moveButton.localPosition = newPos;
            }
            else
            {
                while (moveButton.localPosition.x > position)
                {
                    newPos = moveButton.localPosition;
                    newPos.x -= Time.deltaTime * moveSpeeed;
                    moveButton.localPosition = newPos;
                    yield return new WaitForEndOfFrame();
                }

                newPos = moveButton.localPosition;
                newPos.x = position;
                moveButton.localPosition = newPos;
            }

            // position is always onPos or offPos passed through unchanged, so comparing the floats
            // for equality picks the right state.
            if (position == offPos)
            {
                state = State.Off;

                if (OnSetOffState != null)
                {
                    OnSetOffState();
                }
            }
            else
            {
                state = State.On;

                if (OnSetOnState != null)
                {
                    OnSetOnState();
                }
            }
        }
    }
}
