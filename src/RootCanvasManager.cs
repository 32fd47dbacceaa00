/*
 * Hides the room's dealer chat, buttons, menu and player chat overlays by resetting each assigned
 * CanvasGroup to invisible and non-interactive, skipping any left unassigned.
 */
using UnityEngine;

public class RootCanvasManager : Singleton<RootCanvasManager>
{
    public CanvasGroup dealerChatGroup;
    public CanvasGroup roomButtonsGroup;
    public CanvasGroup roomMenuGroup;
    public CanvasGroup playerChatGroup;
    /// <summary>
    /// Each group ends with alpha 0, no raycast blocking, no interaction, and again inherits its
    /// parent groups' settings.
    /// </summary>
    public void SetCanvasToDefault()
    {
        if (dealerChatGroup != null)
        {
            dealerChatGroup.alpha = 0;
            dealerChatGroup.blocksRaycasts = false;
            dealerChatGroup.interactable = false;
            dealerChatGroup.ignoreParentGroups = false;
        }

        if (roomButtonsGroup != null)
        {
            roomButtonsGroup.alpha = 0;
            roomButtonsGroup.blocksRaycasts = false;
            roomButtonsGroup.interactable = false;
            roomButtonsGroup.ignoreParentGroups = false;
            // Deactivates this manager's own GameObject, but only when roomButtonsGroup is
            // assigned; the groups after it are still reset because the method keeps running.
            gameObject.SetActive(false);
        }

        if (roomMenuGroup != null)
        {
            roomMenuGroup.alpha = 0;
            roomMenuGroup.blocksRaycasts = false;
            roomMenuGroup.interactable = false;
            roomMenuGroup.ignoreParentGroups = false;
        }

        if (playerChatGroup != null)
        {
            playerChatGroup.alpha = 0;
            playerChatGroup.blocksRaycasts = false;
            playerChatGroup.interactable = false;
            playerChatGroup.ignoreParentGroups = false;
        }
    }
}
