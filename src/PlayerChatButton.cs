/*
 * Broadcasts the text of the button's child Text through the static OnClick event when clicked;
 * PlayerChat subscribes to append it to its input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerChatButton : MonoBehaviour
{
    private string msg;
    private Button button;
    public static event Action<string> OnClick;

    private void Start()
    {
        // The phrase is read once in Start, so later edits to the label are not sent.
        this.msg = this.GetComponentInChildren<Text>().text;
        this.button = this.GetComponent<Button>();
        this.button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.Click));
    }

    private void Click()
    {
        // With no subscriber the click is ignored.
        if (PlayerChatButton.OnClick == null)
            return;
        PlayerChatButton.OnClick(this.msg);
    }
}
