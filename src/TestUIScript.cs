/*
 * On Awake, logs as an error 1 divided by the rect's width plus height, then halved; a 100 by 100
 * rect gives 0.0025.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestUIScript : MonoBehaviour
{
	public RectTransform rectTest;
	public Transform test;

	// Use this for initialization
	void Awake ()
	{
		Debug.LogError(1 / (rectTest.rect.size.x + rectTest.rect.size.y) /2);
	}
}
