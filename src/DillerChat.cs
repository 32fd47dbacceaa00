/*
 * Builds the dealer chat log as rich text from chat and announcement events and scrolls to the
 * newest entry. Once the text passes bufferSize characters, the oldest line is dropped. Visibility
 * is set through a CanvasGroup rather than by deactivating the object, so the event handlers stay
 * subscribed while hidden. SetActive also passes the state to EventManager.ShowDillerChat.
 * Subscriptions made in Start are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class DillerChat : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scroll;
    [SerializeField]
    private Text text;
    /// <summary>
    /// The static bufferSize is initialized before any instance field, so the builder starts with a
    /// capacity of 1200.
    /// </summary>
    private StringBuilder chatText = new StringBuilder(bufferSize);
    private int index;
    private CanvasGroup m_view;
    /// <summary>
    /// Text length above which CheckBufferSize trims the oldest line.
    /// </summary>
    private static int bufferSize = 1200;

    public bool isActive
    {
        get
        {
            // Exact comparison to 1; SetActive only ever writes 0 or 1.
            return this.m_view.alpha == 1f;
        }
    }

    private void Start()
    {
        Provider.Instance.EventManager.OnSendChatMsg += new EventHandler<ChatData>(this.EventManager_OnSendChatMsg);
        Provider.Instance.EventManager.OnAnnouncement += new EventManager.OnActionString(this.AnnocoumentHandler);
        this.m_view = this.GetComponent<CanvasGroup>();
        // Start hides the panel if it is showing, which also reports the hidden state to
        // EventManager.
        if (!this.isActive)
            return;
        this.SetActive(false);
    }

    private void OnDestroy()
    {
        Provider.Instance.EventManager.OnSendChatMsg -= new EventHandler<ChatData>(this.EventManager_OnSendChatMsg);
        Provider.Instance.EventManager.OnAnnouncement -= new EventManager.OnActionString(this.AnnocoumentHandler);
    }

    private void EventManager_OnSendChatMsg(object sender, ChatData e)
    {
        // Messages containing a square bracket are dropped without being shown.
        if (e.text.Contains("[") || e.text.Contains("]"))
            return;
        // Nameless messages are shown as plain colored text; System ones are red and wrapped in
        // blank lines.
        if (string.IsNullOrEmpty(e.name))
        {
            if (e.color == ChatClient.MessageColor.System)
                this.chatText.AppendFormat(Environment.NewLine + "<color=red>{0}</color>" + Environment.NewLine, e.text);
            else
                this.chatText.AppendFormat("<color={1}>{0}</color>" + Environment.NewLine, e.text, e.color.ToString());
        }
        else
            this.chatText.AppendFormat("<b><color={0}>{2}</color></b><color={0}> {3}</color>{1}", e.color.ToString(), Environment.NewLine, e.name, e.text);
        this.text.text = this.chatText.ToString();
        // CheckBufferSize trims the builder and sets the displayed text again from it.
        this.CheckBufferSize();
        // The view goes to the bottom now, and the coroutine sets the scrollbar to the bottom
        // again after 0.5 seconds.
        this.scroll.verticalNormalizedPosition = 0.0f;
        this.StartCoroutine("SetRepositionScroll");
    }

    private IEnumerator SetRepositionScroll()
    {
        yield return new WaitForSeconds(0.5f);
        this.scroll.verticalScrollbar.value = 0.0f;
    }

    private void CheckBufferSize()
    {
        if (this.text.text.Length > bufferSize)
        {
            // Searching from index 3 skips a leading newline, such as the one left by an earlier
            // trim or a System message. Everything before the next newline is removed. Example:
            // 1250 characters with the first later newline at 40 removes 40 characters. Only one
            // line goes per message, so the text can stay above 1200.
            this.index = this.text.text.IndexOf(Environment.NewLine, 3, StringComparison.Ordinal);
            if (this.index > 0)
                this.chatText.Remove(0, this.index);
        }
        this.text.text = this.chatText.ToString();
    }

    public void SetActive(bool enable)
    {
        // Convert.ToInt32 maps true to 1 and false to 0, matching the exact comparison in
        // isActive.
        this.m_view.alpha = Convert.ToInt32(enable);
        this.m_view.interactable = enable;
        this.m_view.blocksRaycasts = enable;
        Provider.Instance.EventManager.ShowDillerChat(enable);
    }

    public void Clear()
    {
        this.text.text = string.Empty;
        // Setting Length to 0 empties the builder while keeping its capacity.
        this.chatText.Length = 0;
        this.scroll.verticalNormalizedPosition = 0.0f;
    }

    private void AnnocoumentHandler(string msg)
    {
        if (string.IsNullOrEmpty(msg))
            return;
        this.chatText.AppendFormat("<color=red>{0}{1}</color> " + Environment.NewLine, "Announcement: ", msg);
        this.text.text = this.chatText.ToString();
        this.CheckBufferSize();
        this.scroll.verticalNormalizedPosition = 0.0f;
        this.StartCoroutine("SetRepositionScroll");
    }
}
