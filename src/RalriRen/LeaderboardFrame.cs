/*
 * One row of a leaderboard or buddy page: name, level, balance and photo texts, plus up to five
 * action buttons. ChangeState first hides every button and undoes the previous state, then shows
 * the new state's buttons at positions from Leaderboard.Instance.buttonsMask. The Invite click
 * sends a one-to-one request, or a decline wait when anti-spam blocks it. The SendChips click asks
 * the server for a chips limit, and OpenPopUp chooses the popup from the reply. The pages that
 * fill a row set user_id and photoPath, which these clicks read.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

namespace RalriRen
{
    public class LeaderboardFrame : MonoBehaviour
    {
        /// <summary>
        /// Only CountryTop, FriendActive and FriendInvite have setup steps. Changing to the other
        /// states just hides every button.
        /// </summary>
        public enum State
        {
            Buddy = 0,
            Buddy_Online = 1,
            FriendActive = 2,
            FriendInvite = 3,
            CountryTop = 4,
            WorldTop = 5,
            ClubTop = 6
        }

        private State curState;

        /// <summary>
        /// Each value is an index into buttonHolder, so the array must follow this order: Invite 0,
        /// SendChips 1, Brag 2, Join 3, Gift 4.
        /// </summary>
        private enum Button
        {
            Invite, SendChips, Brag, Join, Gift
        }

        public GameObject photo;
        public CustomButton[] buttonHolder;

        /// <summary>
        /// Kept as a string. SendChipsClick parses it to compare against the player's numeric id.
        /// </summary>
        [HideInInspector]
        public string user_id;
        [HideInInspector]
        public string photoPath;

        public Text my_name;
        public Text level;
        public Text balance;

        [HideInInspector]
        public bool online;
        [HideInInspector]
        public string gameInfo;

        /// <summary>
        /// The photo url, kept as photoPath for the 1x1 request popup.
        /// </summary>
        public string playerPhoto { set { photoPath = value; } }

        /// <summary>
        /// An entry shows its texts and photo; an empty slot of a short page shows none.
        /// </summary>
        public void ActivateBlock(bool active)
        {
            my_name.gameObject.SetActive(active);
            level.gameObject.SetActive(active);
            balance.gameObject.SetActive(active);
            photo.SetActive(active);
        }

        /// <summary>
        /// The own row gets false: its chips, brag and gift buttons can't be used.
        /// </summary>
        public void DeactivateBragSendGift(bool enable)
        {
            SetButtonInteractable(Button.SendChips, enable);
            SetButtonInteractable(Button.Brag, enable);
            SetButtonInteractable(Button.Gift, enable);
        }

        /// <summary>
        /// Changes only whether Brag can be pressed, leaving SendChips and Gift as they are.
        /// </summary>
        public void DeactivetaBrag(bool enable)
        {
            SetButtonInteractable(Button.Brag, enable);
        }

        /// <summary>
        /// Shows or hides the Brag object itself, rather than its interactable flag. A missing or
        /// null slot is skipped.
        /// </summary>
        public void EnableBragButton(bool enable)
        {
            int key = (int)Button.Brag;
            if (key < buttonHolder.Length && buttonHolder[key] != null)
            {
                buttonHolder[key].gameObject.SetActive(enable);
            }
        }

        /// <summary>
        /// Clears the row's data, then switches to Buddy, which hides all buttons and, if the row
        /// was in FriendInvite, shows the photo again.
        /// </summary>
        public void SetDefault()
        {
            user_id = string.Empty;
            photoPath = string.Empty;
            online = false;
            gameInfo = string.Empty;
            ChangeState(State.Buddy);
        }

        private void OnEnable()
        {
            // Only Invite and SendChips get a handler. The other buttons have no click action here.
            SetupButton(IniviteClick, Button.Invite);
            SetupButton(SendChipsClick, Button.SendChips);
        }

        /// <summary>
        /// Does nothing when user_id is not a number or is the player's own id. Otherwise the
        /// server reply goes to OpenPopUp.
        /// </summary>
        private void SendChipsClick()
        {
            int id;

            if (int.TryParse(user_id, out id))
            {
                if (id != Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    Provider.Instance.ConnectionManager.GetChipsLimit(OpenPopUp, user_id);
                }
            }
        }

        /// <summary>
        /// The request message carries "1x1" and a random number below 65485, since Unity's integer
        /// Random.Range excludes its maximum. Any open popup is closed before the wait popup opens.
        /// </summary>
        private void IniviteClick()
        {
            if (Provider.Instance.AntiSpamManager.BlockMyPvPAntispam(user_id))
            {
                StartCoroutine(Singleton<PlayerHandler>.Instance.Wait_1X1_Decline(Singleton<PlayerHolder>.Instance.userInfo.photo));
            }
            else
            {
                Provider.Instance.ConnectionManager.PvpRequest(new string[] { user_id }, new Message("1x1", Random.Range(0, 65485).ToString()));
                Singleton<PopupViewManager>.Instance.ClosePopup();
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPGameRequest_Wait, WindowState.Null, Singleton<PlayerHolder>.Instance.userInfo.photo, photoPath);
            }
        }

        /// <summary>
        /// Null or failed replies are ignored. An amount of 0 shows the daily-limit message, and an
        /// amount above the player's balance shows not-enough-chips. Otherwise the remaining limit
        /// is limit minus send; for example, "1000" and "300" give 700. Both are parsed with
        /// int.Parse, which throws on text that is not a number.
        /// </summary>
        private void OpenPopUp(string response)
        {
            ChipsLimit res = JsonReader.Deserialize<ChipsLimit>(response);
            if (res != null)
            {
                if (res.success)
                {
                    if (res.amount == 0)
                    {
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.Daily_Limit_Reached));
                    }
                    else if (res.amount > System.Convert.ToDecimal(Singleton<PlayerHolder>.Instance.userInfo.balance))
                    {
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.Not_Enough_Chips));
                    }
                    else
                    {
                        int remainingLimit = int.Parse(res.limit) - int.Parse(res.send);
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SendChips, WindowState.Null, user_id, my_name.text, res.amount.ToString(), res.limit, remainingLimit.ToString());
                    }
                }
            }
        }

        #region State
        /// <summary>
        /// ExitState runs first, against the old curState, so buttons and the photo hidden by the
        /// previous state are reset before the new state shows its own.
        /// </summary>
        public void ChangeState(State state)
        {
            ExitState();

            switch (state)
            {
                case State.CountryTop:
                    SetupCountryState(true);
                    break;
                case State.FriendActive:
                    SetupFriendsActive(true);
                    break;
                case State.FriendInvite:
                    SetupFriendsInvite(true);
                    break;
                case State.WorldTop:
                    break;
                case State.ClubTop:
                    break;
                default:
                    break;
            }

            curState = state;
        }

        private void ExitState()
        {
            switch (curState)
            {
                case State.CountryTop:
                  break;
                case State.FriendActive:
                   break;
                case State.FriendInvite:
                    SetupFriendsInvite(false);
                     break;
                case State.WorldTop:
                    break;
                case State.ClubTop:
                    break;
                default:
                    break;
            }

            HideButtons();
        }

        private void SetupFriendsActive(bool enable)
        {
            if (enable)
            {
                ShowButton(Button.SendChips, Button.Brag);
            }
        }

        /// <summary>
        /// The photo is hidden while the Invite button shows and shown again when this runs with
        /// false.
        /// </summary>
        private void SetupFriendsInvite(bool enable)
        {
            photo.gameObject.SetActive(!enable);

            if (enable)
            {
                ShowButton(Button.Invite);
            }
        }

        private void SetupCountryState(bool enable)
        {
        }
        #endregion

        #region Buttons
        private void HideButtons()
        {
            for (int i = 0; i < buttonHolder.Length; i++)
            {
                if (buttonHolder[i] != null)
                {
                    buttonHolder[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The i-th argument is placed at buttonsMask[i], not at a position fixed per button. For
        /// example, SendChips then Brag puts SendChips at y -235 and Brag at y -332. A null slot
        /// stops the loop, so later buttons stay hidden. Every index passed must exist in
        /// buttonHolder.
        /// </summary>
        private void ShowButton(params Button[] buttons)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                int key = (int)buttons[i];

                if (buttonHolder[key] != null)
                {
                    CustomButton button = buttonHolder[key];
                    if (!button.gameObject.activeInHierarchy)
                    {
                        button.gameObject.SetActive(true);
                    }

                    button.transform.localPosition = Leaderboard.Instance.buttonsMask[i];
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A missing slot, a null slot, or a button without a Selectable is skipped.
        /// </summary>
        private void SetButtonInteractable(Button button, bool enable)
        {
            int key = (int)button;
            if (key < buttonHolder.Length && buttonHolder[key] != null && buttonHolder[key].GetComponent<Selectable>() != null)
            {
                buttonHolder[key].GetComponent<Selectable>().interactable = enable;
            }
        }

        /// <summary>
        /// Replaces any earlier OnClick on that button. A null slot gets no handler.
        /// </summary>
        private void SetupButton(System.Action action, Button button)
        {
            int key = (int)button;
            if (buttonHolder[key] != null)
            {
                buttonHolder[key].OnClick = action;
            }
            else
            {
                return;
            }
        }
        #endregion


    }
}
