/*
 * While the all-in-room flag is set, enabling this object hides every listed object and disabling
 * it shows them again. If the flag changes in between, that step is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeactivatePartWaitUI : MonoBehaviour 
{
	public List<GameObject> deactivateList = new List<GameObject>();

	void OnEnable()
	{
		if (Provider.Instance.ApplicationManager.isAllInRoom && this.deactivateList.Count > 0) {
			foreach (GameObject obj in this.deactivateList) {
				obj.SetActive (false);
			}
		}
	}

	void OnDisable()
	{
		if (Provider.Instance.ApplicationManager.isAllInRoom && this.deactivateList.Count > 0) {
			foreach (GameObject obj in this.deactivateList) {
				obj.SetActive (true);
			}
		}
	}
}
