using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buy chips popup with a chips page and a VIP page, one frame per product of the server's store
/// settings. The state the popup opens with picks the page: BuyVip shows VIP, any other the chips.
/// </summary>
public class BuyChipsController : SingletonCustom<BuyChipsController>, IPopUpMsg
{
    public bool chipsIsInit;
    public bool vipIsInit;

    [SerializeField]
    private GameObject chipsPage;
    [SerializeField]
    private GameObject vipPage;
    [SerializeField]
    private Transform chipsContent;
    [SerializeField]
    private Transform vipContent;
    // Inactive templates, cloned once per product.
    [SerializeField]
    private BuyChipsFrame chipsFrame;
    [SerializeField]
    private BuyVipFrame vipFrame;

    /// <summary>
    /// Purchases made here are for the player himself, so a receiver left by the friend's shop is
    /// cleared.
    /// </summary>
    public void InitMessage(WindowState state, params string[] msg)
    {
        Provider.Instance.InAppManager.playerId = string.Empty;
        SetPage(state);
    }

    /// <summary>
    /// Store settings that arrive later (asked for at login) fill both pages through
    /// GetPaymentsResponse.
    /// </summary>
    private void Start()
    {
        InitChipsPage();
        InitVipPage();
    }

    public void SetPage(WindowState state)
    {
        chipsPage.SetActive(state != WindowState.BuyVip);
        vipPage.SetActive(state == WindowState.BuyVip);
    }

    public void InitChipsPage()
    {
        chipsIsInit = AddChipsFrames(chipsFrame, chipsContent);
    }

    /// <summary>
    /// One frame per store product, cloned from the template; false while the store settings
    /// have not arrived. The ChipsShop lists the same products.
    /// </summary>
    public static bool AddChipsFrames(BuyChipsFrame template, Transform content)
    {
        InappSettings settings = Provider.Instance.InAppManager.inApSettings;
        if (settings == null || settings.store == null)
        {
            return false;
        }

        foreach (InappSettings.Store item in settings.store)
        {
            BuyChipsFrame frame = Instantiate(template.gameObject).GetComponent<BuyChipsFrame>();
            frame.transform.SetParent(content, false);
            frame.name = item.code;
            frame.chipsName.text = Provider.Instance.Helper.ConvertMoney(item.amount, MoneyDisplayMode.MODE_SHORT_CUT) + " CHIPS";
            frame.cost.text = "$" + item.price;
            frame.buttonBuy.InitKey(item.code, item.id);
            frame.gameObject.SetActive(true);
        }
        return true;
    }

    public void InitVipPage()
    {
        InappSettings settings = Provider.Instance.InAppManager.inApSettings;
        if (settings == null || settings.vip == null)
        {
            return;
        }

        foreach (InappSettings.Vip item in settings.vip)
        {
            BuyVipFrame frame = Instantiate(vipFrame.gameObject).GetComponent<BuyVipFrame>();
            frame.transform.SetParent(vipContent, false);
            frame.name = item.code;
            frame.buyText.text = "$" + item.price;
            frame.descriptionText.text = item.name + ": " + item.description;
            frame.buttonBuy.InitKey(item.code, item.id);
            frame.gameObject.SetActive(true);
        }
        vipIsInit = true;
    }
}
