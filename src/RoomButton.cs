/*
 * Tags a Button with its RoomButtonName; the button property calls GetComponent on every access.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomButton : MonoBehaviour {

	public RoomButtonName m_name;

	public Button button {
		get { return GetComponent<Button> (); }
	}
}
