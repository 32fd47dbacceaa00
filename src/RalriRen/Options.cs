/*
 * Shows one of two child pages, help or settings, inside a pop-up. Every enable hides both pages.
 * InitMessage from IPopUpMsg then picks the page by WindowState, and the two click handlers switch
 * between pages. curPage records the last state passed to SetPage, and the click handlers compare
 * against it.
 */
using UnityEngine;

namespace RalriRen
{
    public class Options : MonoBehaviour, IPopUpMsg
    {
        [SerializeField]
        private Transform settingsPage;
        [SerializeField]
        private Transform helpPage;

        /// <summary>
        /// Updated by every SetPage call, including the Null state set in OnEnable, so after
        /// enabling neither click handler sees its own page as current.
        /// </summary>
        private WindowState curPage = WindowState.HelpSupport;

        private void OnEnable()
        {
            SetPage(WindowState.Null);
        }

        private void OnDisable()
        {

        }

        /// <summary>
        /// Only the state picks the page. The message strings play no part here.
        /// </summary>
        public void InitMessage(WindowState state, params string[] msg)
        {
            SetPage(state);
        }

        private void SetPage(WindowState state)
        {
            curPage = state;

            switch (state)
            {
                case WindowState.HelpSupport:
                    helpPage.gameObject.SetActive(true);
                    settingsPage.gameObject.SetActive(false);
                    break;
                case WindowState.Settings:
                    helpPage.gameObject.SetActive(false);
                    settingsPage.gameObject.SetActive(true);
                    break;
                // Hides each page only if it is showing, and leaves curPage as Null.
                case WindowState.Null:
                    if (helpPage.gameObject.activeInHierarchy)
                    {
                        helpPage.gameObject.SetActive(false);
                    }

                    if (settingsPage.gameObject.activeInHierarchy)
                    {
                        settingsPage.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when help is already the current page, so repeated clicks don't reapply the
        /// same state.
        /// </summary>
        private void OnHelpButtonClick()
        {
            if (curPage != WindowState.HelpSupport)
            {
                SetPage(WindowState.HelpSupport);
            }
        }

        private void OnSettingsButtonClick()
        {
            if (curPage != WindowState.Settings)
            {
                SetPage(WindowState.Settings);
            }
        }
    }
}
