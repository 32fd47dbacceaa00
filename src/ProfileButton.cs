/*
 * Tab button for the profile popup: Click switches ProfileController to this button's page and
 * refits text, and OnSelected tints the optional title Active or Inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileButton : MonoBehaviour
{
    public ProfilePage profilePage;

    public Color Active, Inactive;

    public Text title;

    public void Click()
    {
        SingletonCustom<ProfileController>.Instance.InitPage(profilePage);
        TextFitter.instance.UpdateFitter();
    }

    public void OnSelected(bool enable)
    {
        if (title != null)
        {
            title.color = enable ? Active : Inactive;
        }
    }
}
