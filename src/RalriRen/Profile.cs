/*
 * On Start, the profile panel reads the player's level from the PlayerHolder singleton. It then
 * asks DataLoadManager to load the player's photo into the photo object, running that load as a
 * coroutine on this component.
 */
using RalriRen;
using UnityEngine;
using UnityEngine.UI;

namespace RalriRen
{
    public class Profile : MonoBehaviour, IPopUpMsg
    {
        [SerializeField]
        private Transform photo;

        private void Start()
        {
            InitFields();
            InitButtons();
        }

        private void InitFields()
        {
            // Neither experience value is used after it is read.
            int experience = Singleton<PlayerHolder>.Instance.userProfile.info.experience;

            // Level indexes the configured levels list, so this bound keeps a level at or past the
            // list's count from being read. For example, with 10 levels, only levels 0 to 9 pass.
            if (Singleton<PlayerHolder>.Instance.userProfile.info.level < Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels.Count)
            {
                int expirience = Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level].xp;
            }
            // Because the load runs as a coroutine on this component, it stops if this object is
            // destroyed or deactivated. Photo must be set in the Inspector, or reading its
            // gameObject throws before the load starts.
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userProfile.info.photo, photo.gameObject));
        }

        private void InitButtons()
        {

        }

        private void OnAchievementButtonClick()
        {
         
        }

        private void OnGiftsButtonClick()
        {

        }

        private void OnCombinationsButtonClick()
        {
        }

        public void InitMessage(WindowState state, params string[] msg)
        {

        }
    }
}
