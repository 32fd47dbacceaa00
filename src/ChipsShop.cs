using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chips shop for another player: one frame per chip product of the server's store settings. The
/// player it opens for becomes the receiver of every purchase made here.
/// </summary>
public class ChipsShop : SingletonCustom<ChipsShop>, IPopUpMsg
{
    public bool chipsIsInit;

    [SerializeField]
    private Text playerName;
    [SerializeField]
    private GameObject playerPhoto;
    [SerializeField]
    private Transform chipsContent;
    // Inactive template, cloned once per product.
    [SerializeField]
    private BuyChipsFrame chipsFrame;

    /// <summary>
    /// msg is the player's id, name and, when opened from a profile, photo.
    /// </summary>
    public void InitMessage(WindowState state, params string[] msg)
    {
        Provider.Instance.InAppManager.playerId = msg[0];
        playerName.text = msg[1];
        if (msg.Length > 2)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[2], playerPhoto));
        }
    }

    /// <summary>
    /// Store settings that arrive later (asked for at login) fill the page through
    /// GetPaymentsResponse.
    /// </summary>
    private void Start()
    {
        InitChipsPage();
    }

    public void InitChipsPage()
    {
        chipsIsInit = BuyChipsController.AddChipsFrames(chipsFrame, chipsContent);
    }
}
