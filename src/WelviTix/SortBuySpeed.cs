using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelviTix
{
    /// <summary>
    /// Switches the rooms view speed between Fast and Slow on click and reapplies the filter.
    /// TextColor reads the speed afterwards and at start, but its Fast branch is empty.
    /// </summary>
    public class SortBuySpeed : MonoBehaviour
    {
        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Start runs as a coroutine and waits for the end of the first frame, after that frame's
        /// other Awake and Start calls, before reading the speed.
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            TextColor();
        }

        void OnClick()
        {
            // Any speed other than Fast, including the default value, switches to Fast.
            if (SingletonCustom<RoomsViewManager>.Instance.speed == Speed.Fast)
            {
                SingletonCustom<RoomsViewManager>.Instance.speed = Speed.Slow;
            }
            else
            {
                SingletonCustom<RoomsViewManager>.Instance.speed = Speed.Fast;
            }
            SingletonCustom<RoomsViewManager>.Instance.SetFilter();
            TextColor();
        }

        void TextColor()
        {

            if (SingletonCustom<RoomsViewManager>.Instance.speed == Speed.Fast)
            {
            }
        }
    }
}
