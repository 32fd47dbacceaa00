/*
 * Builds and sends a social feed post, or a screenshot post, when Click is invoked, with the
 * content chosen by the serialized FbPost kind. Start caches the base url for feed images from the
 * configuration, and Click later reads that cached value. Click also reads the public fields other
 * code fills in before the click, the texts in feedDataList, and player and club data held by
 * singletons. The text keys and the feeds config entry both come from the kind's enum name, and
 * each kind fills in its own placeholders, picture and link suffix. GetClubPath is a static helper
 * that turns a club picture name into a url built from the configuration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Posts a feed entry for one FbPost kind; text comes from feedDataList keys built from the enum
/// name, images and links from the configuration.
/// </summary>
public class FbPostButton : MonoBehaviour {
    /// <summary>
    /// Picks the branch of Click that runs and, through its enum name, the text keys and the feeds
    /// config entry that are looked up.
    /// </summary>
    [SerializeField]
    FbPost key;
    /// <summary>
    /// Optional, and read only for capture_screen, where non-empty text becomes the screenshot's
    /// message.
    /// </summary>
    [SerializeField]
    InputField inputField;
    /// <summary>
    /// Base url placed before a feeds config picture name; only Start writes it, and Click only
    /// reads it.
    /// </summary>
    string feedImgUrl;

    /// <summary>
    /// Used as the picture only for achievement posts and set by the caller before Click; its value
    /// is not checked.
    /// </summary>
    [HideInInspector]
    public string postImgUrl;
    /// <summary>
    /// Replaces [winner] in the description of jackpot and sitngo posts, and only when a feed image
    /// base exists.
    /// </summary>
    [HideInInspector]
    public string userName = string.Empty;
    /// <summary>
    /// Read only by the achievement case; left at its empty default, the link ends in
    /// "achievement/" and the [description] placeholder is removed.
    /// </summary>
    [HideInInspector]
    public string description = string.Empty;
    /// <summary>
    /// Replaces [name] in achievement captions; it defaults to null, and string.Replace with a null
    /// replacement removes the placeholder.
    /// </summary>
    [HideInInspector]
    public string stringData;

    /// <summary>
    /// Its presence alone changes Click for users of other login types, while its ticked state
    /// matters only for network users.
    /// </summary>
    [SerializeField]
    Toggle checkBox;
    /// <summary>
    /// Built fresh on each non-screenshot click and cleared at the end, so no message carries over
    /// from one click to the next.
    /// </summary>
    FbPostObject msg;

    /// <summary>
    /// The checkbox is shown only for LoginType 1; the code treats that value as the social network
    /// login.
    /// </summary>
    void Start () {
        if (checkBox != null) {
            // PlayerPrefs.GetInt returns 0 for a missing key, so with no stored login type the
            // toggle is hidden.
            checkBox.gameObject.SetActive (PlayerPrefs.GetInt ("LoginType") == 1);
        }

        // Takes the first "feeds" url as the base for feed images; stays null when none exists,
        // which disables images for most kinds.
        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls.Count > 0) {
            foreach (var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls) {
                // The match is exact and case-sensitive, so only an entry typed exactly "feeds" is
                // taken.
                if (item.type == "feeds") {
                    feedImgUrl = item.path;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The popup is closed first, whatever the branch taken below.
    /// </summary>
    public void Click () {

        Singleton<PopupViewManager>.Instance.ClosePopup ();

        // The login type is read again at click time, so a change since Start takes effect here
        // even though the toggle's visibility stays as Start set it.
        if (PlayerPrefs.GetInt ("LoginType") == 1) {
            // The screenshot kind skips the checkbox, the text keys and the link building, and
            // hands off straight to the post component.
            if (key == FbPost.capture_screen) {
                // An empty field leaves any inputMessage set earlier in place, because it is
                // assigned only when there is text.
                if (inputField != null && !string.IsNullOrEmpty (inputField.text)) {
                    Provider.Instance.FacebookPost.inputMessage = inputField.text;
                }
                Provider.Instance.FacebookPost.PostScreenshot ();
            } else {
                // A ticked checkbox suppresses the post entirely.
                if (checkBox == null || !checkBox.isOn) {
                    // The message is built with the user id from the SDK's current access token.
                    msg = new FbPostObject (Facebook.Unity.AccessToken.CurrentAccessToken.UserId);

                    if (msg != null) {
                        // FeedLink starts as the first "facebook" app link; the cases below append
                        // a path to it.
                        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0) {
                            foreach (var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps) {
                                if (item.network == "facebook") {
                                    // Only the first facebook entry is used; without one, FeedLink
                                    // keeps its initial value and the suffixes below are appended
                                    // to that.
                                    msg.FeedLink = item.link;
                                    break;
                                }
                            }
                        }

                        // Logs the base link before any kind-specific suffix is appended.
                        Debug.LogError ("msg.FeedLink: " + msg.FeedLink);
                        // Example: achievement gives "achievement", and chips_receive gives
                        // "chips-receive" with keys "feed-chips-receive-name", "-caption" and
                        // "-description".
                        string valueKey = key.ToString ().Replace ("_", "-");
                        string nameKey = "feed-" + valueKey + "-name";
                        string captionKey = "feed-" + valueKey + "-caption";
                        string descriptionKey = "feed-" + valueKey + "-description";

                        // A null or empty text dictionary skips the post with no message, so the
                        // texts must be loaded before the click.
                        if (Provider.Instance.FacebookPost.feedDataList != null && Provider.Instance.FacebookPost.feedDataList.Count > 0) {
                            Dictionary<string, string> feedData = Provider.Instance.FacebookPost.feedDataList;

                            // Nothing is posted unless all three texts exist and the feeds config
                            // has an entry for this kind, even for kinds that use no feed image.
                            if (feedData.ContainsKey (nameKey) && feedData.ContainsKey (captionKey) && feedData.ContainsKey (descriptionKey) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                // Logged only after every key and config check has passed.
                                Debug.LogError ("nameKey: " + nameKey);
                                // [user] is replaced in all three texts before any kind-specific
                                // placeholder; for example, "[user] won!" with user name player1
                                // becomes "player1 won!".
                                msg.FeedLinkName = feedData [nameKey].Replace ("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                                msg.FeedLinkCaption = feedData [captionKey].Replace ("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                                msg.FeedLinkDescription = feedData [descriptionKey].Replace ("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);

                                // Each case fills only its own placeholders and picture; a kind
                                // without a case here is posted with just the three texts and the
                                // base link.
                                switch (key) {
                                case FbPost.achievement:
                                    msg.FeedLinkCaption = msg.FeedLinkCaption.Replace ("[name]", stringData);
                                    msg.FeedLinkDescription = msg.FeedLinkDescription.Replace ("[description]", description);
                                    msg.FeedPicture = postImgUrl;
                                    // description is both substituted into the text and appended
                                    // to the link, so it ends up in the URL path.
                                    msg.FeedLink += "achievement/" + description;
                                    break;
                                case FbPost.chips_receive:
                                    // The picture is the feeds base plus the config entry; for
                                    // example, base "img/feeds/" and entry "chips.png" give
                                    // "img/feeds/chips.png", and the link gains "f/chips-receive".
                                    if (!string.IsNullOrEmpty (feedImgUrl) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                        if (!string.IsNullOrEmpty (feedPicture)) {
                                            msg.FeedPicture = feedImgUrl + feedPicture;
                                            msg.FeedLink += "f/" + valueKey;
                                        }
                                    }
                                    break;
                                // Without user or club data nothing here changes, so the caption
                                // keeps its [name] placeholder and the post has no picture or
                                // suffix.
                                case FbPost.club_join:
                                    if (Singleton<DirectoryHolder>.Instance.userData != null && Singleton<DirectoryHolder>.Instance.userData.club != null) {
                                        msg.FeedLinkCaption = msg.FeedLinkCaption.Replace ("[name]", Singleton<DirectoryHolder>.Instance.userData.club.name);
                                        // GetClubPath builds the picture from the last "clubs"
                                        // url.
                                        msg.FeedPicture = GetClubPath (Singleton<DirectoryHolder>.Instance.userData.club.pic);
                                        // The suffix is added only together with the club picture,
                                        // inside the club data check.
                                        msg.FeedLink += "f/" + valueKey;
                                    }
                                    break;
                                // Same rule as chips_receive: the picture and the link suffix are
                                // set together or not at all.
                                case FbPost.dailybonus:
                                    if (!string.IsNullOrEmpty (feedImgUrl) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                        if (!string.IsNullOrEmpty (feedPicture)) {
                                            msg.FeedPicture = feedImgUrl + feedPicture;
                                            msg.FeedLink += "f/" + valueKey;
                                        }
                                    }
                                    break;
                                // Unlike in new_level, the text substitution here also depends on
                                // feedImgUrl, so without a feeds url [winner] stays in the
                                // description.
                                case FbPost.jackpot:
                                    if (!string.IsNullOrEmpty (feedImgUrl)) {
                                        msg.FeedLinkDescription = msg.FeedLinkDescription.Replace ("[winner]", userName);
                                        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                            string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                            if (!string.IsNullOrEmpty (feedPicture)) {
                                                msg.FeedPicture = feedImgUrl + feedPicture;
                                                msg.FeedLink += "f/" + valueKey;
                                            }
                                        }
                                    }
                                    break;
                                // [level] is filled from the player's current level whether or not
                                // a picture is found.
                                case FbPost.new_level:
                                    msg.FeedLinkCaption = msg.FeedLinkCaption.Replace ("[level]", Singleton<PlayerHolder>.Instance.userInfo.level.ToString ());
                                    if (!string.IsNullOrEmpty (feedImgUrl) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                        if (!string.IsNullOrEmpty (feedPicture)) {
                                            msg.FeedPicture = feedImgUrl + feedPicture;
                                            msg.FeedLink += "f/" + valueKey;
                                        }
                                    }
                                    break;
                                // Handled the same way as jackpot, including the dependence of
                                // [winner] on feedImgUrl.
                                case FbPost.sitngo:
                                    if (!string.IsNullOrEmpty (feedImgUrl)) {
                                        msg.FeedLinkDescription = msg.FeedLinkDescription.Replace ("[winner]", userName);
                                        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                            string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                            if (!string.IsNullOrEmpty (feedPicture)) {
                                                msg.FeedPicture = feedImgUrl + feedPicture;
                                                msg.FeedLink += "f/" + valueKey;
                                            }
                                        }
                                    }
                                    break;
                                // timebonus, vip and welcome follow the chips_receive image rule
                                // and substitute no text.
                                case FbPost.timebonus:
                                    if (!string.IsNullOrEmpty (feedImgUrl) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                        if (!string.IsNullOrEmpty (feedPicture)) {
                                            msg.FeedPicture = feedImgUrl + feedPicture;
                                            msg.FeedLink += "f/" + valueKey;
                                        }
                                    }
                                    break;
                                case FbPost.vip:
                                    if (!string.IsNullOrEmpty (feedImgUrl) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                        if (!string.IsNullOrEmpty (feedPicture)) {
                                            msg.FeedPicture = feedImgUrl + feedPicture;
                                            msg.FeedLink += "f/" + valueKey;
                                        }
                                    }
                                    break;
                                case FbPost.welcome:
                                    if (!string.IsNullOrEmpty (feedImgUrl) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey (valueKey)) {
                                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds [valueKey];
                                        if (!string.IsNullOrEmpty (feedPicture)) {
                                            msg.FeedPicture = feedImgUrl + feedPicture;
                                            msg.FeedLink += "f/" + valueKey;
                                        }
                                    }
                                    break;
                                }

                                // The post goes out only when every check above passes; otherwise
                                // the click does nothing beyond closing the popup.
                                Provider.Instance.FacebookPost.PostFbMessage (msg);
                            }
                        }

                        // Drops the reference so the next click starts from a newly built message.
                        msg = null;
                    }
                }
            }
        } else {
            // A user not logged in through the network is offered the connect popup, but only on
            // buttons without a checkbox.
            if (checkBox == null) {
                // The popup closed at the top of Click is followed here by the connect popup.
                Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.ConnectToFacebookPopup);
            }
        }
    }

    /// <summary>
    /// With no "clubs" url the result is "120x120/" plus pic, with no host. A match switches to
    /// 256x256, and the last match wins.
    /// </summary>
    public static string GetClubPath (string pic) {
        // Stays empty when no "clubs" url exists, which makes the result a relative path.
        string path = string.Empty;
        string size = "120x120/";

        // The loop never breaks, so each later clubs entry overrides the earlier one; for example,
        // entries "a/" then "b/" with pic "x.png" give "b/256x256/x.png".
        foreach (var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls) {
            if (item.type == "clubs") {
                path = item.path;
                size = "256x256/";
            }
        }

        // Plain concatenation, so the configured path needs its own trailing separator, and a null
        // pic adds nothing.
        return path + size + pic;
    }  
}
