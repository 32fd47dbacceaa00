/*
 * Three-state sort button for the room list: none restores the default filter, and the other two
 * states sort by name, down and up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckListBuyName : TriplyButton  {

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
