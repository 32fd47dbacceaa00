using UnityEngine;

// SKELETON: the PURCHASE helper writes the real class.
public class BuyChipsController : SingletonCustom<BuyChipsController>
{
    public bool chipsIsInit;
    public bool vipIsInit;
    public void InitChipsPage() { }
    public void InitVipPage() { }
}
