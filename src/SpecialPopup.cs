/*
 * Shows a promotional popup. InitMessage receives an image name and a link, and WaitForMessage
 * waits frame by frame until the image name is set, then loads the picture from the configured
 * "promos" path into picImg. OpenPopup maps "action/" links through the actions list to a window;
 * for BuyChips it starts in-app initialisation first when needed. OpenLink opens links containing
 * "http" with Application.OpenURL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialPopup : MonoBehaviour, IPopUpMsg
{
    public string pic, link;

    public Image picImg;
    
    [Serializable]
    public class PopupLinks
    {
        public WindowType window;
        public string link;
    }

    public List<PopupLinks> actions;

    public void InitMessage(WindowState state, params string[] msg)
    {
        // msg needs at least two entries: the image name, then the link.
        pic = msg[0];
        link = msg[1];
    }

    void OnEnable()
    {
        StartCoroutine(WaitForMessage());
    }

    public IEnumerator WaitForMessage()
    {
        // Covers an enable that comes before InitMessage; pic stays set afterwards, so a later
        // enable loads at once.
        while (string.IsNullOrEmpty(pic))
        {
            yield return new WaitForEndOfFrame();
        }
        var url = ConfigurationData.Instance.pokerConfiguration.urls.urls.Find(r => r.type == "promos").path;
        StartCoroutine(DataLoadManager.Instance.LoadPhoto(url + pic, picImg.gameObject));
    }

    public void OpenPopup()
    {
        if(link.Contains("action/"))
        {
            try
            {
                // Find returns null when no entry matches, so reading window throws and the catch
                // logs it.
                if (actions.Find(r => r.link == link).window == WindowType.BuyChips)
                {
                    // When the store is not ready, openBeforeInitInApp is set before Init, and no
                    // popup is opened here.
                    if (!Provider.Instance.InAppManager.IsInitialized())
                    {
                        StartScreenUserData.Instance.openBeforeInitInApp = true;
                        Provider.Instance.InAppManager.Init();
                    }
                    else
                    {
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
                    }
                }
                else
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(actions.Find(r => r.link == link).window);
                }          
            }
            catch
            {
                Debug.LogError("Error in opening popup, maybe link in SpecialPopup.cs is missing");
            }            
        }
    }

    public void OpenLink()
    {
        if (link.Contains("http"))
        {
            Application.OpenURL(link);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
