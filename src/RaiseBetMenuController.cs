/*
 * Click enables RaiseController in raise mode when init is Raise, and in bet mode for any other
 * value.
 */
using UnityEngine;

public class RaiseBetMenuController : MonoBehaviour
{
    public enum Init
    {
        Raise,
        Bet
    }

    public Init init;

    public void Click()
    {
        if (init == Init.Raise)
        {
            Singleton<RaiseController>.Instance.EnableRaiseController();
        }
        else {
            Singleton<RaiseController>.Instance.EnableBetController();
        }
        
    }

}
