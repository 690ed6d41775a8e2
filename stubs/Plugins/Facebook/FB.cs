// Stand-in for the Facebook SDK for Unity (sign-in service): every call succeeds at once, prints what it does and calls back; no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here; the Facebook SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult
    {
        string RawResult { get; }
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class Result : ILoginResult, IShareResult, IGraphResult, IAppRequestResult, IAppInviteResult
    {
        public string RawResult { get; set; } = "{}";
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        static int posts;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("FB: initialized");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB: logged out");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Every login gets the same UserId and the requested permissions, with no dialog and
            // no cancel, unlike the real SDK, where the user picks an account and may decline.
            AccessToken.CurrentAccessToken = new AccessToken { UserId = "10000001", Permissions = permissions.ToList() };
            Debug.Log("FB: logged in with " + string.Join(", ", permissions));
            callback?.Invoke(new Result());
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            string id = "post" + ++posts;
            Debug.Log("FB: share link " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" -> " + id);
            callback?.Invoke(new Result { PostId = id, RawResult = "{\"postId\":\"" + id + "\"}" });
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Debug.Log("FB: app request \"" + title + "\": " + message);
            callback?.Invoke(new Result());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            Debug.Log("FB: graph " + method + " " + query);
            callback?.Invoke(new Result { RawResult = "{\"data\":[]}" });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Debug.Log("FB: app invite " + appLinkUrl);
                callback?.Invoke(new Result());
            }
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// A null string makes JsonDocument.Parse throw here, whereas Facebook's MiniJSON
        /// Deserialize returns null.
        /// </summary>
        public static object Deserialize(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Convert(doc.RootElement);
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
