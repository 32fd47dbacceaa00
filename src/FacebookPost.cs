/*
 * Reads the poker feed XML into text tables, shares feed posts and app invites through the
 * Facebook SDK, and copies the screen into a texture. Posting and inviting each start FB.Init when
 * the SDK is not yet initialized, with a callback that runs the same request again. Feed
 * attributes whose value contains "number" go to the ApplicationManager's convertDataList and all
 * others to feedDataList. FbPostObject carries the fields handed to FeedShare.
 */
using System;
using Facebook.Unity;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;

public class FacebookPost : MonoBehaviour
{
	[HideInInspector]
	public FbPostObject fbMessage;
	
	public Dictionary<string,string> feedDataList;
	//make screenshot from unity
	[HideInInspector]
	public Texture2D screenshotTexture;

	[HideInInspector]
	public String inputMessage;

	/// <summary>
	/// Both tables are replaced first, so a second call rebuilds them rather than adding to them.
	/// </summary>
	public void InitFeedDataList()
	{
		feedDataList = new Dictionary<string, string>();
		Provider.Instance.ApplicationManager.convertDataList = new Dictionary<string, string>();
		var xmlFeed = Singleton<DataLoadManager>.Instance.GetXmlPokerFeed();
		// A missing feed leaves both tables empty.
		if (xmlFeed != null)
		{
			foreach (var element in xmlFeed.Root.Elements())
			{
				foreach (var attribute in element.Attributes())
				{
					// Each attribute value becomes a key and the text of its element the value.
					// For example, an attribute "win_number" on an element with text "X" adds
					// win_number → X to convertDataList. Dictionary.Add throws if the same key
					// appears twice.
					if (attribute.Value.Contains("number"))
					{
						Provider.Instance.ApplicationManager.convertDataList.Add(attribute.Value, attribute.Parent.Value);
					}
					else
					{
						feedDataList.Add(attribute.Value, attribute.Parent.Value);
					}
				}
			}
		}
	}

	public void PostFbMessage(FbPostObject data)
	{
		// Kept so Repost can send the same post once FB.Init has finished.
		fbMessage = data;

		if (FB.IsInitialized)
		{
			FB.FeedShare(
				data.FeedToId,
				new Uri(data.FeedLink),
				data.FeedLinkName,
				data.FeedLinkCaption,
				data.FeedLinkDescription,
				new Uri(data.FeedPicture),
				mediaSource: data.FeedMediaSource,
				callback: this.Callback);
		}
		else
		{
			// Repost is the init callback, so the post goes out after initialization. OnHideUnity
			// only logs.
			FB.Init(Repost, OnHideUnity, null);
		}
		
	}

	private void Repost()
	{
		if (fbMessage != null)
		{
			PostFbMessage(fbMessage);
		}
	}

	public void PostScreenshot()
	{
		if (FB.IsInitialized)
		{
			Debug.LogError("screenshotTexture: " + screenshotTexture);
			if (screenshotTexture != null)
			{
				Debug.LogError("POST SCREEN");
			}
		}
	}
	void PermissionCallback(IGraphResult result)
	{
	}
	void ReloginWithPublishPermissions(ILoginResult result)
	{
		if (!result.Cancelled)
		{
			PostScreenshot();//post screenshot
		}
	}

	/// <summary>
	/// Sends nothing unless the anti-spam check passes, a "facebook" app entry gives a link, and
	/// the "welcome" feed gives a picture path. appLinkImage is only tested here and is not passed
	/// to the invite.
	/// </summary>
	public void InviteToApp()
	{
		if (Provider.Instance.AntiSpamManager.InviteIsAvailable())
		{
			string appLinkUrl = string.Empty;
			if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
			{
				foreach (var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
				{
					if (item.network == "facebook")
					{
						appLinkUrl = item.link;
						break;
					}
				}
			}
			string feedUrl = string.Empty;
			if (Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls.Count > 0)
			{
				foreach (var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
				{
					if (item.type == "feeds")
					{
						feedUrl = item.path;
						break;
					}
				}
			}
			string appLinkImage = string.Empty;
			string feedPath = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds["welcome"];
			if (!string.IsNullOrEmpty(feedPath))
			{
				appLinkImage = $"{feedUrl}{feedPath}";
			}

			if (!string.IsNullOrEmpty(appLinkUrl) && !string.IsNullOrEmpty(appLinkImage))
			{
				if (FB.IsInitialized)
				{
					string appLinkCustom = string.Empty;
					if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
					{
						foreach (var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
						{
							if (item.network == "facebook")
							{
								appLinkCustom = item.invite;
								break;
							}
						}
					}
					// The invite also needs the app entry's invite URL. Without one the call ends
					// silently.
					if (!string.IsNullOrEmpty(appLinkCustom))
						FB.Mobile.AppInvite(new Uri(appLinkUrl), new Uri(appLinkCustom), Callback);
				}
				else
				{
					// After initialization the whole method runs again, including the anti-spam
					// check.
					FB.Init(InviteToApp, OnHideUnity, null);
				}
			}
		}
	}

	void Callback(IShareResult result)
	{
		Debug.LogError("IShareResult result: " + result.Error);
		//if popup end normal show mesage
		if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
		{
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] {"Congratulations, post was published!" });
		}
	}

	void Callback(IGraphResult result)
	{
		Debug.LogError("IGraphResult result: " + result.Error);
	}

	void Callback(IAppInviteResult result)
	{
		Debug.LogError("IAppInviteResult result: " + result.ResultDictionary.Count);
		//  if popup cancel next time invite if allowen
		if (result.Cancelled)
		{
			PlayerPrefs.DeleteKey("timespam");

		}
	}

	void OnHideUnity(bool isGameShown)
	{
		Debug.LogError("OnHideUnity: " + isGameShown);
	}

	public void SetScreenshotTexture()
	{
		StartCoroutine(WaitAndSetTexture());
	}
	/// <summary>
	/// The CaptureScreen popup opens first. Waiting for the end of the frame lets it render before
	/// ReadPixels copies the full screen into an RGB24 texture without mipmaps. Apply uploads those
	/// pixels.
	/// </summary>
	IEnumerator WaitAndSetTexture()
	{
		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.CaptureScreen);
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		screenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenshotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshotTexture.Apply();
		yield return new WaitForEndOfFrame();
	}
}


[Serializable]
public class FbPostObject
{
	public string FeedToId = string.Empty;
	public string FeedLink = string.Empty;
	public string FeedLinkName = string.Empty;
	public string FeedLinkCaption = string.Empty;
	public string FeedLinkDescription = string.Empty;
	public string FeedPicture = string.Empty;
	public string FeedMediaSource = string.Empty;

	/// <summary>
	/// Only the recipient is set here, and the other fields start empty. They need values before
	/// PostFbMessage, because new Uri throws on an empty string.
	/// </summary>
	public FbPostObject(string FeedToId)
	{
		this.FeedToId = FeedToId;
	}
}
