/*
 * Click picks the Profile tab as the page to open, then requests the profile from the server.
 */
using UnityEngine;

public class OpenProfile : MonoBehaviour
{
    public void Click()
    {
        Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
        Provider.Instance.ConnectionManager.GetProfile();
    }
}
