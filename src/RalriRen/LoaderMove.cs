/*
 * Starts a coroutine named MoveSlider on Start that yields at each frame end in an endless loop,
 * and stops it by the same name when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalriRen
{
    public class LoaderMove : MonoBehaviour
    {
        public int maxValue;
        private float minValue;
        public float moveSpeed = 10;

        private void Start()
        {
            StartCoroutine("MoveSlider");
        }

        IEnumerator MoveSlider()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        private void OnDestroy()
        {
            StopCoroutine("MoveSlider");
        }
    }
}
