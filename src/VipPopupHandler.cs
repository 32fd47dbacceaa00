/*
 * Shows vipPopup only when the player's vip value is 0 and hides it on request. It opens the
 * BuyChips shop, first starting in-app initialisation with openBeforeInitInApp set when the store
 * is not ready.
 */
using UnityEngine;

public class VipPopupHandler : MonoBehaviour
{
    public GameObject vipPopup;

    /// <summary>
    /// Set by the most recent Awake.
    /// </summary>
    public static VipPopupHandler instance;

    bool hasVip;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {

    }

    public void OpenBuyVipPopup()
    {
        if (Singleton<PlayerHolder>.Instance.userInfo.vip == 0)
        {
            vipPopup.SetActive(true);
        }
    }

    public void CloseBuyVipPopup()
    {
        vipPopup.SetActive(false);
    }

    public void OpenShop()
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
        }
        else
        {
            StartScreenUserData.Instance.openBeforeInitInApp = true;
            Provider.Instance.InAppManager.Init();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
