/*
 * Loads a photo from msg[1] through DataLoadManager, then sets the photo's local z to visible,
 * which is -1; msg needs at least two entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class YouVipPopUp : MonoBehaviour, IPopUpMsg
{
	public GameObject photo;
	int visible = -1;

	public void InitMessage(WindowState state, params string[] msg)
	{
		StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], photo, SetVisible));
	}

	void SetVisible()
	{
		photo.transform.localPosition = new Vector3(photo.transform.localPosition.x, photo.transform.localPosition.y, visible);
	}
}
