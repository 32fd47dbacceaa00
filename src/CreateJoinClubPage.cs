using UnityEngine;

/// <summary>
/// Start page of the clubs: create a club, find one, or open the player's own club. Creating is
/// offered only to a player without a club, the own club only to a member.
/// </summary>
public class CreateJoinClubPage : MonoBehaviour
{
    public GameObject createButton;
    public GameObject myClubButton;

    /// <summary>
    /// Runs again when the page comes back from the pop-up stack, so a club made or left meanwhile
    /// shows.
    /// </summary>
    void OnEnable()
    {
        bool hasClub = Singleton<DirectoryHolder>.Instance.userData != null && Singleton<DirectoryHolder>.Instance.userData.club != null;

        createButton.SetActive(!hasClub);
        myClubButton.SetActive(hasClub);
    }

    public void OpenCreateClub()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager_CreateClub);
    }

    /// <summary>
    /// The find page replaces this page instead of stacking over it.
    /// </summary>
    public void OpenFindClub()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager_FindClub);
    }

    public void OpenMyClub()
    {
        if (Singleton<DirectoryHolder>.Instance.userData.club != null)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager, WindowState.Null, Singleton<DirectoryHolder>.Instance.userData.club.id);
        }
    }
}
