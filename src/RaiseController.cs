/*
 * Swaps the row of action buttons for a raise or bet panel and back. EnableRaiseController and
 * EnableBetController record each button's active state in the buttons dictionary before hiding
 * it. EnableButton then reactivates only the buttons recorded as active, clears the record and
 * hides every panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaiseController : Singleton<RaiseController> {
	public GameObject[] uiButtons;
	public GameObject raiseController;
	public GameObject betController;
    public GameObject betPotsPanel;

	/// <summary>
	/// Filled by the two Enable methods and emptied by EnableButton. EnableButton must run between
	/// two Enable calls; otherwise Add throws for a button that is already recorded.
	/// </summary>
	private Dictionary<GameObject, bool> buttons = new Dictionary<GameObject, bool> ();

	public void EnableButton() {
		if (uiButtons != null && raiseController != null && betController != null) {
			foreach (KeyValuePair<GameObject, bool> button in buttons) {
				if (button.Value) {
					button.Key.SetActive (true);
				}
			}
			buttons.Clear();

			raiseController.SetActive (false);
			betController.SetActive (false);
		    betPotsPanel.SetActive(false);
		}
	}

	public void EnableRaiseController() {
		if (uiButtons != null && raiseController != null) {
			foreach (GameObject button in uiButtons) {
				buttons.Add(button, button.activeSelf);
                button.SetActive(false);
			}
			raiseController.SetActive (true);
		}
	}

	public void EnableBetController() {
		if (uiButtons != null && raiseController != null) {
			foreach (GameObject button in uiButtons) {
				buttons.Add(button, button.activeSelf);
                button.SetActive(false);
			}
			betController.SetActive (true);

		    // The GetShapeData panel is shown only when that value is above zero.
		    if (SingletonCustom<RoomGameManager>.Instance.GetShapeData() > 0)
		    {
		        betPotsPanel.SetActive(true);
		    }
		}
	}
}
