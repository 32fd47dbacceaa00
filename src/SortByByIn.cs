using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Three-state room list sort by buy-in, using the assigned InitBuyIn: none restores the default
/// filter, and the other two states sort down and up.
/// </summary>
public class SortByByIn : TriplyButton  {
    public InitBuyIn initBets;

	protected override void SetNoneState() {
		SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter();
	}

	protected override void SetOneState() {
		SingletonCustom<RoomsViewManager>.Instance.SortBuyInDown(initBets);
	}

	protected override void SetTwoState() {
		SingletonCustom<RoomsViewManager>.Instance.SortBuyinUp(initBets);
	}
}
