/*
 * On click, requests the user's time bonus, then loads the start screen.
 */
using UnityEngine;

public class GoToSplashScreen : MonoBehaviour {

	public void Click() {
		Provider.Instance.ConnectionManager.GetUserTimeBonus();
        Provider.Instance.ApplicationManager.LoadStartScreen();
	}
}
