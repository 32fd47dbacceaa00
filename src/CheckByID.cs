/*
 * Three-state sort button for the room list: the none state restores the default filter, and the
 * other two states sort by name, one down and one up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckByID : TriplyButton  {

	protected override void SetNoneState() {
		SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter();
	}

	protected override void SetOneState() {
		SingletonCustom<RoomsViewManager>.Instance.SortBuyNameDown();
	}

	protected override void SetTwoState() {
		SingletonCustom<RoomsViewManager>.Instance.SortBuyNameUp();
	}
}
