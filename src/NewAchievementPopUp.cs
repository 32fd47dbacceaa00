/*
 * Fills an achievement popup from a message array and loads its image. InitMessage records the
 * strings and the image base path, and OnEnable starts the image download after InitMessage has
 * run, until a load completes. The share button gets the same image URL and texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NewAchievementPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject image;
    public Text chips;
    public Text achievement;
    public Canvas UIObject;
    [SerializeField]
    private FbPostButton shareButton;

    private string _path;
    private string[] _msg;
    private bool _isLoaded;
    private string size = "200x200/";

    public void InitMessage(WindowState state, string[] msg)
    {
        String achievementpath = string.Empty;
        // Only the first url entry of type achievements is used; with none, the path stays empty
        // and the image URL begins with the size segment.
        foreach (ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
        {
            if (url.type == "achievements")
            {
                achievementpath += url.path;
                break;
            }
        }
        if (chips != null)
        {
            chips.text = Provider.Instance.Helper.ConvertMoney(-decimal.Parse(msg[1]), 0, false);
        }

        if (achievement != null)
        {
            achievement.text = msg[2];
        }

        if (shareButton != null)
        {
            // The image URL is base path + "200x200/" + msg[0]; path "a/" and msg[0] "b.png" give
            // "a/200x200/b.png". msg[4] is read below, so msg needs at least five strings.
            shareButton.postImgUrl = achievementpath + size + msg[0];
            shareButton.stringData = msg[2];
            shareButton.description = msg[4];
        }

        _msg = msg;
        _path = achievementpath;
    }

    private  void Start()
    {
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    void OnEnable()
    {
        if (!_isLoaded && image != null && _msg != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_path + size + _msg[0], image, () => SetVisible()));
		}
    }

    private void SetVisible()
    {
        Debug.LogError("IsLoaded");
        _isLoaded = true;
    }
}
