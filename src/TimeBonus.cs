/*
 * While enabled, listens for time-bonus updates and asks the server for the user's time bonus; one
 * frame after Start it raises UpdateTimeBonus on the event manager.
 */
using UnityEngine;
using System.Collections;

public class TimeBonus : MonoBehaviour 
{
    void OnEnable()
    {
        Provider.Instance.EventManager.OnUpdateTimeBonus += EventManager_OnUpdateTimeBonus;
		Provider.Instance.ConnectionManager.GetUserTimeBonus();
    }

    void OnDisable()
    {
        Provider.Instance.EventManager.OnUpdateTimeBonus -= EventManager_OnUpdateTimeBonus;
    }

    void EventManager_OnUpdateTimeBonus()
    {
        CheckTimeBonus();
    }

    IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
        Provider.Instance.EventManager.UpdateTimeBonus();
    }

	void CheckTimeBonus()
	{
	}
}
