/*
 * Loads the poker config and feed XML documents from fixed paths, and runs a coroutine that
 * downloads an image into a GameObject's Image or SpriteRenderer through SpriteAdapter. Both XML
 * getters catch load errors and return null. LoadPhoto must be started with StartCoroutine: it
 * shows a copy of the imageLoader prefab over the photo while the request runs, swaps in the
 * downloaded sprite, runs the optional callback and then clears the photo's children through
 * WaitAndDestroyLoader.
 */
using System.Collections;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;

public class DataLoadManager : Singleton<DataLoadManager>
{
	[SerializeField]
	GameObject imageLoader;

	void Start()
	{
		if(imageLoader == null)
		{
			Debug.LogError("imageLoader is not assigned!!!");
		}
	}

	/// <summary>
	/// DTDs are ignored rather than processed and whitespace-only nodes are dropped; the reader is
	/// disposed after XDocument.Load has read the whole document, and any I/O or XML error goes to
	/// the caller.
	/// </summary>
	private static XDocument LoadXml(string path)
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.IgnoreWhitespace = true;
		using (XmlReader reader = XmlReader.Create(path, settings))
		{
			return XDocument.Load(reader);
		}
	}

	/// <summary>
	/// Returns null when loading fails, after logging and opening the ConnectionError popup, so
	/// callers must check for null.
	/// </summary>
	public XDocument GetXmlPokerConfig()
	{
		XDocument config = null;
		try
		{
			 config = LoadXml(ConstantData.POKER_CONFIG_PATH);
		}
		catch(System.Exception e)
		{
			Debug.Log("Exeption load xml document PokerConfig: " + e);
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
		}
		return config;
	}

	/// <summary>
	/// Like the config loader, but a failure is only logged and no popup opens.
	/// </summary>
	public XDocument GetXmlPokerFeed()
	{
		XDocument feed = null;

		try
		{
			feed = LoadXml(ConstantData.POKER_FEED_PATH);
		}
		catch(System.Exception e)
		{
			Debug.Log("Exeption load xml document PokerFeed: " + e);
		}
		return feed;
	}

	public IEnumerator LoadPhoto(string url, GameObject photo, System.Action action = null)
	{
		bool spriteIsUpdated = false;
		yield return new WaitForEndOfFrame();
		
		if (photo != null)
		{
			GameObject loader = null;
			SpriteAdapter sprite = new SpriteAdapter(photo);
			Sprite spriteFromTexture = sprite.sprite;
			// Objects tagged WithoutLoading get no loader overlay; otherwise the loader sits at
			// local z -1 under the photo and its renderers take the photo's sorting order.
			if (photo.tag != "WithoutLoading")
			{
				loader = Instantiate(imageLoader);
				if (loader != null)
				{
					loader.transform.SetParent(photo.transform, true);
					loader.transform.localPosition = new Vector3(0f, 0f, -1f);
					SpriteRenderer[] renderers = loader.GetComponentsInChildren<SpriteRenderer>();
					for (int i = 0; i < renderers.Length; i++)
					{
						renderers[i].sortingOrder = sprite.layer;
					}
				}
			}

			if (spriteFromTexture != null && sprite != null)
			{
				if (sprite.sprite != null)
				{
					sprite.sprite = spriteFromTexture;
				}
				spriteIsUpdated = false;
			}

			if (!string.IsNullOrEmpty(url))
			{
				// URLs containing .gif are not downloaded; only the callback runs.
				if (!url.Contains(".gif"))
				{
					WWW www = new WWW(url);

					yield return www;
					Debug.LogError(www);
					if (www.error != null)
					{
						Debug.Log("[DataLoadManager][LoadPhoto] Load photo error! " + www.error);
						
						// On a failed request every child of the photo, including the loader, is
						// destroyed before the callback runs.
						if (photo != null)
						{
							foreach (Transform item in photo.transform)
							{
								if (item != null)
								{
									Destroy(item.gameObject);
								}
							}
						}
						if (action != null)
						{
							action();
						}
					}
					else
					{
						if (sprite != null)
						{
							if (sprite.sprite != null)
							{
								sprite.gameObject.SetActive(true);

								if (string.IsNullOrEmpty(www.error))
								{
									// A new sprite is built only when the response has headers,
									// and not when a LOCATION header names a .gif; it covers the
									// whole texture with a centred pivot, e.g. 256x128 gives
									// Rect(0,0,256,128) and pivot (0.5,0.5).
									if (www.responseHeaders.Count > 0)
									{
										if (www.responseHeaders.ContainsKey("LOCATION"))
										{
											if (!www.responseHeaders["LOCATION"].Contains(".gif"))
											{
												// Each read of www.texture makes a new texture.
												Texture2D texture = www.texture;
												sprite.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
											}
										}
										else
										{
											Texture2D texture = www.texture;
											sprite.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
										}
									} 

									if (action != null)
									{
										action();
									}
									// The callback runs and isInit is appended to the name even
									// when no new sprite was set.
									photo.name += "isInit";
								}
								else
								{
									sprite.gameObject.SetActive(false);
									Debug.LogError(www.error);
								}
							}
							else
							{
								Debug.LogError("sprite.CurrentSprite == null:" + photo);
							}
						}
						else
						{
							Debug.LogError("Component tk2dSprite: " + sprite);
						}

						if (photo != null)
						{
							StartCoroutine(WaitAndDestroyLoader(photo, spriteIsUpdated));
						}
					}
	                
					www.Dispose();
				}
				else
				{
					if (action != null)
					{
						action();
					}
				}
			}
			else
			{
				Debug.LogError("Empty url for load Image!");
			}
			
			if (loader != null)
			{
				Destroy(loader);
			}
		}
	}

	/// <summary>
	/// LoadPhoto passes false, so the wait loop is skipped and the photo's children are destroyed
	/// at once.
	/// </summary>
	private IEnumerator WaitAndDestroyLoader(GameObject photoObject, bool updated)
	{
		while (updated)
		{
			yield return new WaitForEndOfFrame();
		}

		if (photoObject != null)
		{
			foreach (Transform item in photoObject.transform)
			{
				if (item != null)
				{
					Destroy(item.gameObject);
				}
			}
		}
	}
}
