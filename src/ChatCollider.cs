/*
 * Turns a BoxCollider on and off in step with EventManager's chat show and hide events. The chat
 * field chooses whether it follows the player-chat or the Diller-chat event. The same choice picks
 * the event for subscribing in OnEnable and for unsubscribing in OnDisable.
 */
using UnityEngine;

public class ChatCollider : MonoBehaviour
{
    private BoxCollider boxCollider;
    public ChatCollider.Chat chat;

    private void OnEnable()
    {
        // Fetched on each enable, before subscribing, so the handler has a collider by the time
        // the event fires.
        this.boxCollider = this.GetComponent<BoxCollider>();
        if (this.chat == ChatCollider.Chat.Player)
            Provider.Instance.EventManager.OnShowPlayerChat += this.OnShowChatHandler;
        else
        {
            if (this.chat != ChatCollider.Chat.Diller)
                return;
            Provider.Instance.EventManager.OnShowDillerChat += this.OnShowChatHandler;
        }
    }

    private void OnDisable()
    {
        if (this.chat == ChatCollider.Chat.Player)
            Provider.Instance.EventManager.OnShowPlayerChat -= this.OnShowChatHandler;
        else
        {
            if (this.chat != ChatCollider.Chat.Diller)
                return;
            Provider.Instance.EventManager.OnShowDillerChat -= this.OnShowChatHandler;
        }
    }

    private void OnShowChatHandler(bool enable)
    {
        this.boxCollider.enabled = enable;
    }

    public enum Chat
    {
        Player,
        Diller,
    }
}
