using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Create-club pop-up: a name and one of the server's badges. The badges write the chosen picture
/// into clubPic (ClubBadge). A created club becomes the player's club and its page opens in place
/// of this one.
/// </summary>
public class CreateClub : Singleton<CreateClub>
{
    public InputField clubName;
    public ClubBadge[] badges;

    public string clubPic { get; set; }

    void Start()
    {
        clubPic = string.Empty;
        Provider.Instance.ConnectionManager.GetImagesForClub(SetImages);
    }

    /// <summary>
    /// One badge per picture; badges without a picture are hidden. The picture goes to the
    /// badge's image child, since a failed load destroys the children of the object it loads into.
    /// </summary>
    void SetImages(string response)
    {
        ClubImages images = string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<ClubImages>(response);

        for (int i = 0; i < badges.Length; i++)
        {
            if (images != null && images.success && images.pics != null && i < images.pics.Length)
            {
                badges[i].pic = images.pics[i];
                badges[i].gameObject.SetActive(true);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(FbPostButton.GetClubPath(images.pics[i]), badges[i].GetComponentInChildren<Image>().gameObject));
            }
            else
            {
                badges[i].gameObject.SetActive(false);
            }
        }
    }

    public void Create()
    {
        Provider.Instance.ConnectionManager.CreateClub(CreateResponce, clubName.text, clubPic);
    }

    /// <summary>
    /// A refusal carries its reason in cause. An empty response is a failed request, which the
    /// connection manager already reported.
    /// </summary>
    void CreateResponce(string response)
    {
        if (string.IsNullOrEmpty(response))
            return;

        ClubInfo data = JsonConvert.DeserializeObject<ClubInfo>(response);
        if (data != null && data.success && data.info != null)
        {
            Club club = JoinClub.ToClub(data.info);
            Singleton<DirectoryHolder>.Instance.userData.club = club;

            Singleton<PopupViewManager>.Instance.CloseGamePopup();
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager, WindowState.Null, club.id);
        }
        else
        {
            BaseResponce error = JsonConvert.DeserializeObject<BaseResponce>(response);
            string cause = error != null && !string.IsNullOrEmpty(error.cause) ? error.cause : "The club was not created";
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, cause);
        }
    }
}
