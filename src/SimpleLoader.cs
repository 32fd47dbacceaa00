/*
 * Holds a message Text plus private fields for an animation coroutine, a dot count and a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleLoader : MonoBehaviour
{
	public Text message;

	private IEnumerator animationCor;
	private int dotCount;
	private float _timer;
}
