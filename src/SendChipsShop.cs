using UnityEngine;

/// <summary>
/// Popup message receiver whose InitMessage ignores the state and messages it is given.
/// </summary>
public class SendChipsShop : MonoBehaviour, IPopUpMsg
{
    public void InitMessage(WindowState state, params string[] msg)
    {
    }
}
