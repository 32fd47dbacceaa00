/*
 * Maps the three states of this TriplyButton onto the rooms list: none restores the default
 * filter, one calls SortBuyBetsDown and two calls SortBuyBetsUp.
 */
using UnityEngine;

public class CheckBetsBuyIn : TriplyButton
{
    protected override void SetNoneState()
    {
        SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter();
    }

    protected override void SetOneState()
    {
        SingletonCustom<RoomsViewManager>.Instance.SortBuyBetsDown();
    }

    protected override void SetTwoState()
    {
        SingletonCustom<RoomsViewManager>.Instance.SortBuyBetsUp();
    }
}
