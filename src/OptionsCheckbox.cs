/*
 * Routes an options toggle change by ident. Buddy-request and table-gift blocks go to
 * OptionsViewController, and any other ident locks chat through EventManager before saving the
 * block-chat setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsCheckbox : MonoBehaviour
{
    public OptionsCheckbox.Ident ident;

    /// <summary>
    /// OptionsViewController.Instance must already have been set by that component's Awake.
    /// </summary>
    public void Click(Toggle button)
    {
        if (this.ident == OptionsCheckbox.Ident.BlockBuddyRequest)
            OptionsViewController.Instance.SaveBlockBuddyRequest(button.isOn);
        else if (this.ident == OptionsCheckbox.Ident.BlockTableGift)
        {
            OptionsViewController.Instance.SaveBlockTableGift(button.isOn);
        }
        else
        {
            Provider.Instance.EventManager.LockChat(button.isOn);
            OptionsViewController.Instance.SaveBlockChat(button.isOn);
        }
    }

    public enum Ident
    {
        BlockBuddyRequest,
        BlockTableGift,
        BlockChat,
    }
}
