using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One club card: name, member count and badge. In a ClubFrameSet the card's button opens the club
/// page for its club.
/// </summary>
public class ClubFrame : MonoBehaviour
{
    public Text clubName;
    public Text users;
    public GameObject photo;

    private Club club;

    public void Setup(Club club)
    {
        this.club = club;
        clubName.text = club.name;
        users.text = club.users;

        // A set filled while its pop-up waits in the stack is inactive and cannot run the load.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(FbPostButton.GetClubPath(club.pic), photo));
        }
    }

    /// <summary>
    /// Ignored while the sets are moving, since hiding the find page then would stop them between
    /// two slots.
    /// </summary>
    public void Click()
    {
        if (club != null && !Singleton<JoinClub>.Instance.isMoving)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager, WindowState.Null, club.id);
        }
    }
}
