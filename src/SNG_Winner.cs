/*
 * Fills the Sit'N'Go winner panel from the winner stored on PlayerHolder and plays a winner sound.
 * It shows the first name, the place text and sprite for places 1 to 3, a short-form chip total
 * and a photo loaded in a coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public class SNG_Winner : MonoBehaviour
{
    public Text winnerName;
    public Text place;
    public Text chipsCount;
    public GameObject photo;
    public Image placeImage;
    public Sprite[] places;
    [SerializeField] private FbPostButton shareButton;

    private bool _isLoaded;
    private SitNGoWinner _winner;


    void Start()
    {
        _winner = Singleton<PlayerHolder>.Instance.GetSNGWinner();
        // Only the text before the first space is shown, while the share button gets the full
        // name.
        winnerName.text = _winner.name.Split(' ')[0];

        if (shareButton != null)
            shareButton.userName = _winner.name;

        switch (_winner.place)
        {
            case 1:
                // CloseSNGPopUp_Button compares against this exact string to decide whether to
                // leave the room.
                place.text = "The 1 place in Sit'N'Go";
                placeImage.sprite = places[0];
                break;

            case 2:
                place.text = "The 2nd place in Sit'N'Go";
                placeImage.sprite = places[1];
                break;

            case 3:
                place.text = "The 3th place in Sit'N'Go";
                placeImage.sprite = places[2];
                break;

            // Any other place is logged, and the text and sprite stay unchanged.
            default:
                Debug.LogError("[SNG_Winner] wrong place: " + _winner.place);
                break;
        }

        chipsCount.text = Provider.Instance.Helper.ConvertMoney(_winner.amount, MoneyDisplayMode.MODE_SHORT_CUT, 1) + " Chips";

        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_winner.photo, photo, SetPhotoVisible));

        Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_SitNGoWinner, 0f);
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so _winner is null on the first enable and the first
        // load comes from Start. Later enables retry the load until SetPhotoVisible marks the
        // photo as loaded.
        if (!_isLoaded && photo != null && _winner != null)
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_winner.photo, photo, SetPhotoVisible));
    }

    void SetPhotoVisible()
    {
        _isLoaded = true;

    }

    public void LeaveRoom()
    {
        Debug.LogError(SingletonCustom<RoomGameManager>.Instance);
        if (SingletonCustom<RoomGameManager>.Instance == null)
        { return; }
        // Only a first-place winner leaves the room, and only while a RoomGameManager exists.
        if (_winner != null && _winner.place == 1)
        {
            Provider.Instance.ConnectionManager.GetLeaveRoom();
        }
    }
}
