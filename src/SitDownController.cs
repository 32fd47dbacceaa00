/*
 * Drives the buy-in amount for sitting down or rebuying. Start derives a minimum and maximum stake
 * from the room limits, the player's balance and, when already seated, the current stack, keeping
 * bounds on whole multiples of a step read from gameInfo.smallBet. InitRate moves the private rate
 * by one step and UpdateRate maps a slider value onto it. The OnSitInClick event sends that rate
 * either as a rebuy or as a sit-down at the seat SitDown stored in RoomGameManager. Sit'n'Go rooms
 * skip the slider and use the room payment.
 */
using UnityEngine;
using UnityEngine.UI;

public class SitDownController : Singleton<SitDownController>
{
    #region Events

    private void OnEnable()
    {
        Provider.Instance.EventManager.OnSitInClick += EventManager_OnSitInClick;
    }

    private void OnDisable()
    {
        Provider.Instance.EventManager.OnSitInClick -= EventManager_OnSitInClick;
    }

    #endregion

    #region Private FIelds

    private decimal rate;
    private decimal minRate;
    private decimal maxRate;
    private decimal ballance;

    #endregion

    #region Public Fields

    public Text textRate;
    public Text textBallanse;
    public Text minRateText;
    public Text maxReteText;
    decimal bigBlind;
    public Slider scrollBar;
    public Canvas UIObject;
    #endregion

    #region Private Methods

    /// <summary>
    /// Seated states (Fold, Play, SitIn, NoMoney, AllIn) mean the player is already at the table,
    /// so the stake goes out as a rebuy; any other state sends a sit-down.
    /// </summary>
    private void EventManager_OnSitInClick(UserState state)
    {
        Debug.Log("PlayerHolder.Instance.userState: " + PlayerHolder.Instance.userState);
        if (PlayerHolder.Instance.userState == UserState.Fold ||
            PlayerHolder.Instance.userState == UserState.Play || 
            PlayerHolder.Instance.userState == UserState.SitIn || 
            PlayerHolder.Instance.userState == UserState.NoMoney || 
            PlayerHolder.Instance.userState == UserState.AllIn)
        {
            if (RoomGameManager.Instance != null && 
                RoomGameManager.Instance.playerController != null && 
                (RoomGameManager.Instance.playerController.GetUserStack() + rate) > PlayerHolder.Instance.roomInfo.maxBuyIn)
            {
                // Caps stack plus rebuy at maxBuyIn. With maxBuyIn 1000 and a stack of 400, a rate
                // of 700 becomes 600.
                rate = PlayerHolder.Instance.roomInfo.maxBuyIn - RoomGameManager.Instance.playerController.GetUserStack();
            }
            Provider.Instance.ConnectionManager.Rebuy(rate);
        }
        else
        {
            // A new seat never takes more than the whole balance.
            if (rate > PlayerHolder.Instance.userInfo.balance) rate = PlayerHolder.Instance.userInfo.balance;
            Provider.Instance.ConnectionManager.SitDown(rate, RoomGameManager.Instance.selectedPlace);
        }
    }

    void Start()
    {
        InitBalance(PlayerHolder.Instance.userInfo.balance);

        bigBlind = PlayerHolder.Instance.gameInfo.smallBet;
        if (PlayerHolder.Instance.userState == UserState.Room)
        {
            minRate = PlayerHolder.Instance.roomInfo.minBuyIn;
            if (PlayerHolder.Instance.userInfo.balance >= PlayerHolder.Instance.roomInfo.maxBuyIn)
            {
                maxRate = PlayerHolder.Instance.roomInfo.maxBuyIn;
            }
            else
            {
                // Floors the balance to whole steps: a balance of 950 with a step of 100 gives
                // (int)9.5 = 9, so the maximum is 900. A step of 0 makes this decimal division
                // throw DivideByZeroException.
                maxRate = (int)(PlayerHolder.Instance.userInfo.balance / bigBlind) * bigBlind;
            }
        }
        else
        {
            minRate = bigBlind;

            // Seated players may rebuy only what fits under maxBuyIn. With maxBuyIn 1000, a stack
            // of 430 and a step of 100, 570 floors to 500, and the balance floored the same way
            // can lower it further.
            maxRate = (int)((PlayerHolder.Instance.roomInfo.maxBuyIn - RoomGameManager.Instance.playerController.GetUserStack()) / bigBlind) * bigBlind;
            if (maxRate > PlayerHolder.Instance.userInfo.balance)
            {
                maxRate = (int)(PlayerHolder.Instance.userInfo.balance / bigBlind) * bigBlind;
            }
        }

        if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
        {
            rate = minRate;
            InitMinMaxRateView();
            // Putting the slider at the top and calling UpdateRate(1) sets rate to the largest
            // reachable stake; without a slider, rate stays at minRate.
            if (scrollBar != null)
            {
                scrollBar.value = 1;
                UpdateRate(1);
            }
        }
        else
        {
            // Sit'n'Go replaces the maximum and the rate with the parsed payment, skipping the
            // slider and the min/max labels.
            maxRate = decimal.Parse(PlayerHolder.Instance.roomInfo.payment);
            rate = maxRate;
        }

        if (textRate != null)
        {
            textRate.text = Provider.Instance.Helper.ConvertMoney(rate.ToString(), MoneyDisplayMode.MODE_FLOAT);
        }
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    public void InitRate(int direction)
    {
        if (direction > 0)
        {
            // Steps up only while the result stays at or below maxRate and the stored balance
            // covers one step; stepping down stops at minRate.
            if (rate <= maxRate - bigBlind && ballance >= bigBlind)
            {
                rate = rate + bigBlind;
                if (textRate != null)
                {
                    textRate.text = Provider.Instance.Helper.ConvertMoney(rate.ToString(), MoneyDisplayMode.MODE_FLOAT);
                }
            }
        }
        else
        {
            if (rate >= minRate + bigBlind) 
            {
                rate = rate - bigBlind;
                if (textRate != null)
                {
                    textRate.text = Provider.Instance.Helper.ConvertMoney(rate.ToString(), MoneyDisplayMode.MODE_FLOAT);
                }
            }
        }

        // Keeps the slider in line with rate: with min 200, max 1000 and rate 500 it is set to
        // 0.375. Equal bounds would divide by zero, so the slider is left alone then.
        if (maxRate != minRate)
        {
            decimal scroll = (rate - minRate) / (maxRate - minRate);
            scrollBar.value = (float)scroll;
        }
    }

    public void InitMinMaxRateView()
    {
        if (minRateText != null && maxReteText != null)
        {
            // The labels show the room's buy-in limits, not minRate and maxRate, which differ when
            // the player is seated or short of maxBuyIn.
            minRateText.text = Provider.Instance.Helper.ConvertMoney(PlayerHolder.Instance.roomInfo.minBuyIn.ToString(), MoneyDisplayMode.MODE_FLOAT);
            maxReteText.text = Provider.Instance.Helper.ConvertMoney(PlayerHolder.Instance.roomInfo.maxBuyIn.ToString(), MoneyDisplayMode.MODE_FLOAT);
        }
    }

    public void InitBalance(decimal money)
    {
        ballance = money;
        if (textBallanse != null)
        {
            textBallanse.text = "$ " + Provider.Instance.Helper.ConvertMoney(ballance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
        }
    }

    /// <summary>
    /// Maps a 0..1 slider value onto whole bigBlind steps. With min 200, max 1000, step 100 and
    /// percent 0.37, the value is 296, which becomes 3 steps, so rate is 500. Convert.ToInt32
    /// rounds half to even, not down, but never past the last whole step that fits under
    /// maxRate.
    /// </summary>
    public void UpdateRate(float percent)
    {
        decimal money = (maxRate - minRate) * (decimal)percent;

        int steps = System.Math.Min(System.Convert.ToInt32(money / bigBlind), (int)((maxRate - minRate) / bigBlind));

        decimal newMoney = steps * bigBlind;

        rate = minRate + newMoney;

        if (textRate != null)
        {
            textRate.text = Provider.Instance.Helper.ConvertMoney(rate.ToString(), MoneyDisplayMode.MODE_FLOAT);
        }
    }
    #endregion
}
