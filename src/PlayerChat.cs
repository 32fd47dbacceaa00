/*
 * Collects text for a player chat message and sends it through ConnectionManager when the send
 * button is pressed. Quick-phrase buttons append to the input through the static
 * PlayerChatButton.OnClick event, subscribed between OnEnable and OnDisable. The panel is shown
 * and hidden through CanvasGroup alpha, and each change is reported to EventManager.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayerChat : MonoBehaviour
{
    public GameObject inputFieldBackground;
    [SerializeField]
    public InputField inputText;
    [SerializeField]
    public Button button;
    private CanvasGroup m_view;

    public bool isActive
    {
        get
        {
            return this.m_view.alpha == 1f;
        }
    }

    private void OnEnable()
    {
        PlayerChatButton.OnClick += new Action<string>(this.PlayerChatButton_OnClick);
        this.button.onClick.AddListener(new UnityAction(this.ButtonClick));
    }

    private void Start()
    {
        // m_view is fetched only here, so isActive and SetActive need Start to have run first.
        this.m_view = this.GetComponent<CanvasGroup>();
        if (!this.isActive)
            return;
        this.SetActive(false);
    }

    private void OnDisable()
    {
        PlayerChatButton.OnClick -= new Action<string>(this.PlayerChatButton_OnClick);
    }

    private void PlayerChatButton_OnClick(string msg)
    {
        // Each phrase is appended after a space, so an empty input gains a leading space: ""
        // becomes " Hi".
        this.inputText.text = this.inputText.text + " " + msg;
    }

    private void ButtonClick()
    {
        // Empty input sends nothing and leaves the panel open; after sending, the input is cleared
        // and the panel hidden.
        if (string.IsNullOrEmpty(this.inputText.text))
            return;
        this.SendChatMsg(this.inputText.text);
        this.inputText.text = string.Empty;
        this.SetActive(false);
    }

    private void SendChatMsg(string msg)
    {
        Provider.Instance.ConnectionManager.SendChatMsg(msg);
    }

    public void SetActive(bool enable)
    {
        // Convert.ToInt32 gives 1 or 0, so isActive's exact comparison holds.
        this.m_view.alpha = Convert.ToInt32(enable);
        this.m_view.interactable = enable;
        this.m_view.blocksRaycasts = enable;
        Provider.Instance.EventManager.ShowPlayerChat(enable);
    }
}
