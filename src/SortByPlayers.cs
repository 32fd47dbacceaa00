using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Three-state room list sort by player count: none restores the default filter, and the other two
/// states sort down and up.
/// </summary>
public class SortByPlayers : TriplyButton  {

	protected override void SetNoneState() {
		SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter();
	}

	protected override void SetOneState() {
		SingletonCustom<RoomsViewManager>.Instance.SortByPlayerDown();
	}

	protected override void SetTwoState() {
		SingletonCustom<RoomsViewManager>.Instance.SortByPlayerUp();
	}
}
