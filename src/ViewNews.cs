/*
 * News ticker: Start asks the server for news, parses the JSON reply, and scrolls the item at
 * newsIndex across the screen from right of startTextPos to past finishTextPos. MoveMessage
 * restarts itself with storedMessage after each pass, so the same text repeats until SetText or
 * UpdateNewsTitleName changes it. ActivateLink acts on the current item's link by opening a URL,
 * starting the buy-chips flow or sending a Facebook friend invite.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

public class ViewNews : MonoBehaviour
{
    public static ViewNews Instance;
    [SerializeField]
    private Text text, test;

    public int letterCount;
    public float speed;
	private Vector3 position;

    public RectTransform startTextPos, finishTextPos;
    string storedMessage;

    /// <summary>
    /// Index of the next item to show; it wraps to 0 past the end.
    /// </summary>
    private int newsIndex;
    string url;
    List<News> currentNews;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Provider.Instance.ConnectionManager.GetNews(GetNewsResponce);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Also updates storedMessage, so the next scroll pass uses the new name.
    /// </summary>
    public void UpdateNewsTitleName(string newName, string oldName)
    {
        text.text = text.text.Replace(oldName, newName);
        storedMessage = text.text;
    }

    public void GetNewsResponce(string responce)
    {
        Debug.Log("<color=green> GetNewsResponce: </color>" + responce);
        NewsRersponceData data = JsonConvert.DeserializeObject<NewsRersponceData>(responce);

        // Keeps the previous news when the reply deserializes to null, reports failure or has no
        // items.
        if (data != null && data.success && data.news.Count > 0)
        {
            currentNews = data.news;
            SetNews(currentNews);
        }
    }

    string link;
    public void ActivateLink()
    {
        if (link != null)
        {
            // Any link containing "http" counts as a URL. The two exact action strings and the
            // invite string trigger in-app actions, and an empty link matches nothing.
            if (link.Contains("http"))
            {
                url = link;
                OpenUrl();
            }
            else if (link == "action/chips/buy" || link == "action/vip/buy")
            {
               OpenBuyChips();
            }
            else if (link == "action/friends/invite")
            {
                InviteFriend();
            }
        }
    }

	void OpenBuyChips()
	{
		if(Provider.Instance.InAppManager.IsInitialized())
        	Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
		else
		{
			StartScreenUserData.Instance.openBeforeInitInApp = true;
			Provider.Instance.InAppManager.Init();
		}
	}

    void OpenUrl()
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    void InviteFriend()
    {
        Provider.Instance.FacebookPost.InviteToApp();
    }


    void SetNews(List<News> _news)
    {
        // newsIndex must stay below _news.Count; the wrap below keeps it in range.
        News newsItem = _news[newsIndex];

        if (newsItem != null)
        {
            // Text from the first "[" onward is cut: "Big win [x]" becomes "Big win ".
            if(newsItem.text.Contains("["))
            {
                newsItem.text = newsItem.text.Substring(0, newsItem.text.IndexOf ("["));
            }

            newsIndex++;
            if (newsIndex >= _news.Count)
            {
                newsIndex = 0;
            }
            SetText(newsItem.text);
            link = newsItem.link;
        }
    }
	IEnumerator NewsWork;
    public void SetText(string msg)
    {
        try
        {
            storedMessage = msg;

            // Stopping the previous run leaves a single scroll coroutine moving the text.
            if (NewsWork != null)
                StopCoroutine(NewsWork);

            NewsWork = MoveMessage(msg);
            StartCoroutine(NewsWork);
        }
        catch
        {
            Debug.LogError("Problem with news");
        }
    }

    IEnumerator MoveMessage(string message)
    {
        text.text = message;
        // Parks the text off-view for one frame so its rect width is laid out for the new message
        // before placement.
        text.rectTransform.position = new Vector3(100, 100, 100);
        yield return new WaitForEndOfFrame();
        // Starts one text width right of startTextPos and slides left at speed units per second
        // until its x falls to one width left of finishTextPos.
        text.rectTransform.position = new Vector3(text.rectTransform.rect.width + startTextPos.position.x, startTextPos.position.y, 0);
        while (text.rectTransform.position.x > finishTextPos.position.x - text.rectTransform.rect.width)
        {
            text.rectTransform.position = new Vector3(text.rectTransform.position.x - speed * Time.deltaTime, text.rectTransform.position.y, text.rectTransform.position.z);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.5f);
        text.text = string.Empty;
        // Restarts with storedMessage rather than message, so changes made during the pass are
        // picked up.
        NewsWork = MoveMessage(storedMessage);
        StartCoroutine(NewsWork);
    }

    IEnumerator Hide(float time)
    {
        // Clears the text after the delay, then shows the next news item.
        yield return new WaitForSeconds(time);
		text.text = string.Empty;
        SetNews(currentNews);
    }

    IEnumerator Move(float posX)
    {
        while (text.transform.localPosition.x > posX)
        {
			position = text.transform.localPosition;

			text.transform.localPosition = position;

            yield return new WaitForEndOfFrame();
        }
        SetNews(currentNews);
    }

    private class NewsRersponceData
    {
        public bool success;
        public List<News> news;
    }

    private class News
    {
        public int id = 0;
        public string text = string.Empty;
        public string link = string.Empty;
        public string create_timet = string.Empty;
    }
}
