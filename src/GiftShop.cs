/*
 * Runs a paged gift catalog popup. Start shows a loader, asks the server for available gifts and
 * takes the image base URL from configuration. The GetGifts callback deserializes the gift list,
 * builds a list of unique categories for GlobalGiftShopController and hides the loader. SetGifts
 * filters the shared holder by category into currenCategoryGifts and fills up to ten frames, and
 * the left and right buttons change page and redraw through ChangePage. InitMessage must set
 * playerId before a frame click sends a gift.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using UnityEngine.UI;

public class GiftShop : Singleton<GiftShop>, IPopUpMsg
{
    public GiftsHolder holder;
    public List<GameObject> giftFrames;
    private List<GameObject> gifts = new List<GameObject>();
    public List<string> categories = new List<string>();
    private string urlPath;
    /// <summary>
    /// Gifts of the category last picked in SetGifts, cleared and refilled rather than reallocated.
    /// It stays null until SetGifts first runs, so the paging buttons need SetGifts first.
    /// </summary>
    private List<GiftsHolder.Gift> currenCategoryGifts;
    private int page;
    private string imageSize = "160x160x3/";

    public string playerId { get; private set; }

    public void InitMessage(WindowState state, params string[] msg)
    {
        // Only the first argument is read, so msg must hold at least one element.
        playerId = msg[0];
    }

    private void Start()
    {
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(true);
        Provider.Instance.ConnectionManager.GetAvailableGifts(GetGifts);
        InitMainPath();
    }

    private void InitMainPath()
    {
        foreach (ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
        {
            // If several urls have type "gifts", the last one wins, and with none urlPath stays
            // null.
            if (url.type == "gifts")
                urlPath = url.path;
        }
    }

    private void GetGifts(string responce)
    {
        holder = JsonReader.Deserialize<GiftsHolder>(responce);
        Vector3 pos = transform.position;
        pos.y = 0;
        transform.position = pos;
        InitCategories();
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
    }

    private void InitCategories()
    {
        // Buttons are only built when the response holds at least one gift. The categories list
        // keeps the order in which names first appear and is never cleared here.
        if (holder != null && holder.gifts.Length > 0)
        {
            foreach (GiftsHolder.Gift gift in holder.gifts)
            {
                if (!categories.Contains(gift.category))
                {
                    categories.Add(gift.category);
                }
            }

            Singleton<GlobalGiftShopController>.Instance.InitButtons(categories);
        }
    }

    public void SetGifts(string category)
    {
        page = 0;
        GameObject frameObject = null;
        GiftShopFrame frame = null;

        if (currenCategoryGifts == null)
        {
            currenCategoryGifts = new List<GiftsHolder.Gift>();
        }
        else { currenCategoryGifts.Clear(); }

        // Relies on holder being set by GetGifts, which is null until the server response arrives.
        foreach (GiftsHolder.Gift gift in holder.gifts)
        {
            if (gift.category == category)
                currenCategoryGifts.Add(gift);
        }

        // Since page was just reset to 0, this is the category size capped at 10. giftFrames needs
        // at least ten entries because slots are indexed directly.
        int count = currenCategoryGifts.Count - 10 * page;
        if (count > 10) count = 10;

        for (int i = 0; i < giftFrames.Count; i++)
        {
            giftFrames[i].SetActive(false);
        }

        for (int i = 0; i < count; i++)
        {
            frameObject = giftFrames[i];
            frameObject.SetActive(true);
            gifts.Add(frameObject);
            frame = frameObject.GetComponent<GiftShopFrame>();
            frame.id = currenCategoryGifts[i].id;
            frame.my_name.text = currenCategoryGifts[i].name;
            frame.SetDefault();
            // A positive price_usd is shown as a plain number, otherwise a positive price goes
            // through ConvertMoney, otherwise the gift shows FREE.
            if (currenCategoryGifts[i].price_usd > 0)
            {
                frame.price.text = currenCategoryGifts[i].price_usd.ToString();
            }
            else if (currenCategoryGifts[i].price > 0)
            {
                frame.price.text = Provider.Instance.Helper.ConvertMoney(currenCategoryGifts[i].price, 0, false);
            }
            else
            {
                frame.price.text = "FREE";
            }

            // The frame was reset to its default sprite above, and its photo then loads
            // asynchronously with SetVisible as the callback.
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(GetPath(currenCategoryGifts[i].pic), frame.photo, frame.SetVisible));
        }

        Vector3 pos = transform.localPosition;
        pos.y = 0;
        transform.localPosition = pos;
    }

    private string GetPath(string pic)
    {
        return urlPath + imageSize + pic;
    }

    public void LeftButtonClick()
    {
        if (page > 0)
        {
            page--;
            ChangePage(page);
        }
    }

    public void RightButtonClick()
    {
        // Moves on only if the next page holds at least one gift.
        if ((page + 1) * 10 < currenCategoryGifts.Count)
        {
            page++;
            ChangePage(page);
        }
    }

    private void ChangePage(int newPage)
    {
        GameObject frameObject = null;
        GiftShopFrame frame = null;

        // The page shows items newPage*10 up to newPage*10+count-1. For example, 23 gifts on page
        // 2 gives count 3, which covers items 20 to 22.
        int count = currenCategoryGifts.Count - newPage * 10;
        if (count > 10) count = 10;

        for (int i = 0; i < giftFrames.Count; i++)
        {
            giftFrames[i].SetActive(false);
        }

        for (int i = 0; i < count; i++)
        {
            frameObject = giftFrames[i];
            frameObject.SetActive(true);
            gifts.Add(frameObject);
            frame = frameObject.GetComponent<GiftShopFrame>();
            frame.id = currenCategoryGifts[newPage * 10 + i].id;
            frame.my_name.text = currenCategoryGifts[newPage * 10 + i].name;
            frame.SetDefault();
            if (currenCategoryGifts[newPage * 10 + i].price_usd > 0)
            {
                frame.price.text = currenCategoryGifts[newPage * 10 + i].price_usd.ToString();
            }
            else if (currenCategoryGifts[newPage * 10 + i].price > 0)
            {
                frame.price.text = Provider.Instance.Helper.ConvertMoney(currenCategoryGifts[newPage * 10 + i].price, 0, false);
            }
            else
            {
                frame.price.text = "FREE";
            }

            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(GetPath(currenCategoryGifts[newPage * 10 + i].pic), frame.photo, frame.SetVisible));
        }
    }
}
