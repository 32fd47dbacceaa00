/*
 * On Awake, sets the canvas's worldCamera to the application manager's scene camera, skipping this
 * when no Provider instance exists.
 */
using UnityEngine;

public class SetCamera : MonoBehaviour {

	public Canvas UIObject;

	void Awake()
	{
		if(Provider.Instance != null) UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
	}
}
