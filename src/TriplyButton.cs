/*
 * Three-state button that cycles None, StateOne, StateTwo and back to None, one step per click.
 * Click defers the change to the end of the frame, then advances state and shows StateOneObject,
 * StateTwoObject or neither. Subclasses react through the SetNoneState, SetOneState and
 * SetTwoState hooks, while ToDefault resets to None and updates the objects without calling a
 * hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriplyButton : MonoBehaviour {
	protected TriplyButtonState state;
	public GameObject StateOneObject;
	public GameObject StateTwoObject;

	void Start () {
		ToDefault ();
	}

	public void Click () {
		// Each click starts its own coroutine, so two clicks in one frame advance the state twice.
		StartCoroutine ("ChangeState");
	}

	IEnumerator ChangeState () {
		yield return new WaitForEndOfFrame ();

		UpdateState ();
		CheckState ();
	}

	/// <summary>
	/// send decides whether the subclass hook runs. The objects are updated either way, and a null
	/// object is skipped.
	/// </summary>
	void CheckState (bool send = true) {
		switch (state) {
		case TriplyButtonState.None:
			if (send) {
				SetNoneState ();
			}

			if (StateOneObject != null) {
				StateOneObject.SetActive (false);
			}

			if (StateTwoObject != null) {
				StateTwoObject.SetActive (false);
			}
			break;
		case TriplyButtonState.StateOne:
			if (send) {
				SetOneState ();
			}

			if (StateOneObject != null) {
				StateOneObject.SetActive (true);
			}

			if (StateTwoObject != null) {
				StateTwoObject.SetActive (false);
			}
			break;
		case TriplyButtonState.StateTwo:
			if (send) {
				SetTwoState ();
			}

			if (StateOneObject != null) {
				StateOneObject.SetActive (false);
			}
				
			if (StateTwoObject != null) {
				StateTwoObject.SetActive (true);
			}
			break;
		}
	}

	void UpdateState () {
		switch (state) {
		case TriplyButtonState.None:
			state = TriplyButtonState.StateOne;
			break;
		case TriplyButtonState.StateOne:
			state = TriplyButtonState.StateTwo;
			break;
		case TriplyButtonState.StateTwo:
			state = TriplyButtonState.None;
			break;
		}
	}

	protected virtual void SetNoneState () {}

	protected virtual void SetOneState () {}

	protected virtual void SetTwoState () {}

	public void ToDefault () {
		state = TriplyButtonState.None;
		CheckState (false);
	}
}
