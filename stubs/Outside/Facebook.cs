// Stand-in for the Facebook sign-in SDK (Facebook.Unity): nobody is ever signed in and every
// dialog ends cancelled. Callbacks arrive on the next frame, as the SDK's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IShareResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface ILoginResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class CancelledResult : IShareResult, IGraphResult, ILoginResult, IAppInviteResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return true; } }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object> { { "cancelled", true } };
    }

    public class AccessToken
    {
        // No one signs in, so there is never a current token.
        public static AccessToken CurrentAccessToken { get; private set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            Debug.Log("[FB stand-in] Init");
            EngineHost.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log("[FB stand-in] login dialog: cancelled");
            Answer(callback);
        }

        /// <summary>
        /// LogOut only writes to the log here. The SDK's LogOut clears the current access token,
        /// though in this stub no token is ever set.
        /// </summary>
        public static void LogOut()
        {
            Debug.Log("[FB stand-in] LogOut");
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("[FB stand-in] feed dialog " + link + ": cancelled");
            Answer(callback);
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Debug.Log("[FB stand-in] app invite dialog " + appLinkUrl + ": cancelled");
                Answer(callback);
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback) where T : IResult
        {
            if (callback != null)
                EngineHost.Post(() => callback((T)(IResult)new CancelledResult()));
        }
    }
}
