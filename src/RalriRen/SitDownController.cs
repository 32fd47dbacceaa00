/*
 * Chooses the buy-in amount for taking or topping up a seat and sends it when sit-in is clicked.
 * Start sets the range: minRate and maxRate come from the room's buy-ins, with maxRate reduced by
 * chips already on the table or capped by the balance, and a Sit'n'Go room uses its payment
 * instead. scrollbar_OnScroll maps the slider percentage into that range and keeps rate within the
 * balance. On sit-in, the player's state decides whether rate goes to Rebuy or to SitDown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalriRen
{
    public class SitDownController : MonoBehaviour
    {
        /// <summary>
        /// rate is the amount that will be sent, curRate is the candidate worked out from the
        /// slider, and minRate and maxRate bound it.
        /// </summary>
        private decimal rate;
        private decimal curRate;
        private decimal minRate;
        private decimal maxRate;

        /// <summary>
        /// ballance is the balance read in Start, and curBallance is what would remain after paying
        /// rate.
        /// </summary>
        private decimal ballance;
        private decimal curBallance;

        private float sliderValue;
        private int percent;

        /// <summary>
        /// delta is one percent of the range between minRate and maxRate, set in Start. minStep is
        /// the size a slider change must have for the upward branch to be skipped.
        /// </summary>
        private decimal delta;
        private int minStep = 100;

        private void OnEnable()
        {
            Provider.Instance.EventManager.OnSitInClick += EventManager_OnSitInClick;
        }

        private void OnDisable()
        {
            Provider.Instance.EventManager.OnSitInClick -= EventManager_OnSitInClick;
        }

        /// <summary>
        /// With minRate 1000, maxRate 5000 and so delta 40, a slider value of 0.5 gives percent 50
        /// and curRate 3000. If the balance is 8000, rate becomes 3000 and curBallance 5000.
        /// </summary>
        private void scrollbar_OnScroll()
        {
            // The cast truncates, so a slider value of 0.557 gives 55 percent.
            percent = (int)(sliderValue * 100);
            curRate = minRate + (delta * percent);

            if (curRate + minStep > rate)
            {
                // Chips already on the table were taken off maxRate in Start.
                if (curRate <= maxRate)
                {
                    // A balance exactly equal to curRate also falls to the else branch, because
                    // the test is strictly greater than zero.
                    if (ballance - curRate > 0)
                    {
                        // At the top of the slider, the amount is pinned to maxRate exactly.
                        if (percent == 100)
                        {
                            curRate = maxRate;
                        }

                        rate = curRate;
                        curBallance = ballance - rate;
                    }
                    else {
                        // The balance can't cover curRate, so the rate grows only by the remaining
                        // balance, truncated to whole units. With balance 3000 and rate 2500,
                        // curBallance is 500, so a request for 3200 becomes 3000, which leaves 0.
                        curRate = rate + (int)curBallance;
                        rate = curRate;
                        curBallance = ballance - rate;
                    }
                }
                else {
                    // Above the range, the amount is clamped to maxRate, and it is adopted only if
                    // the balance covers it. Otherwise rate stays as it was.
                    curRate = maxRate;
                    if (ballance - curRate >= 0)
                    {
                        rate = curRate;
                        curBallance = ballance - rate;
                    }
                }
            }
            else if (curRate - minStep < rate)
            {
                // Otherwise the rate follows the slider down. The remainder is recomputed only
                // while the balance is positive.
                rate = curRate;

                if (ballance > 0)
                {
                    curBallance = ballance - rate;
                }
            }
        }

        /// <summary>
        /// For the Fold, Play, SitIn and NoMoney states the amount goes through Rebuy. Any other
        /// state sits down at RoomGameManager's selectedPlace. The event's own state argument is
        /// not consulted.
        /// </summary>
        private void EventManager_OnSitInClick(UserState state)
        {
           if (Singleton<PlayerHolder>.Instance.userState == UserState.Fold ||
               Singleton<PlayerHolder>.Instance.userState == UserState.Play ||
               Singleton<PlayerHolder>.Instance.userState == UserState.SitIn ||
               Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney)
            {
                Provider.Instance.ConnectionManager.Rebuy(rate);
            }
            else {
                Provider.Instance.ConnectionManager.SitDown(rate, SingletonCustom<RoomGameManager>.Instance.selectedPlace);
            }
        }

        private void Start()
        {
            // Chips already on the table count toward the room maximum. With maxBuyIn 5000 and
            // 1000 chips, a balance of 6000 gives maxRate 4000, while a balance of 2000 (3000 <
            // 5000) gives maxRate 2000.
            if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
            {
                minRate = Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn;
                maxRate = Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn;

                decimal chips = SingletonCustom<RoomGameManager>.Instance.GetUserChips();

                if (Singleton<PlayerHolder>.Instance.Balance + chips >= maxRate)
                {
                    maxRate -= chips;
                }
                else {
                    maxRate = Singleton<PlayerHolder>.Instance.Balance;
                }

                Debug.Log("<color=red> MaxRate: </color>" + maxRate);
            }
            else {
                // In a Sit'n'Go room, the payment text becomes the maximum, and minRate keeps its
                // default of 0. decimal.Parse uses the current culture and throws if the text is
                // not a number.
                maxRate = decimal.Parse(Singleton<PlayerHolder>.Instance.roomInfo.payment);
            }
            
            // With maxRate 4000 and minRate 1000, each slider percent is worth 30.
            delta = (maxRate - minRate) / 100;

            rate = minRate;

            InitBalance(Singleton<PlayerHolder>.Instance.Balance);

            RefreshBallance();
        }

        private void InitBalance(decimal money)
        {
            ballance = money;
        }

        /// <summary>
        /// With a balance of zero or less, curBallance keeps its previous value, which is 0 the
        /// first time.
        /// </summary>
        private void RefreshBallance()
        {
            if (ballance > 0)
            {
                curBallance = ballance - rate;
            }
        }
    }
}
