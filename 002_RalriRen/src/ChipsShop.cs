using UnityEngine;

// SKELETON: the PURCHASE helper writes the real class.
public class ChipsShop : SingletonCustom<ChipsShop>
{
    public bool chipsIsInit;
    public void InitChipsPage() { }
}
