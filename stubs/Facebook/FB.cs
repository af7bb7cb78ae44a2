// Stand-in for the Facebook SDK (Facebook.Unity): an in-memory sign-in and graph service.
// The host gives it the device's account, the users and what dialogs answer, through FBHost.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IAppRequestResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface IShareResult : IResult { }

    class FBResult : IGraphResult, ILoginResult, IAppRequestResult, IAppInviteResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        static HideUnityDelegate onHide;
        static int tokens;
        static Action pending;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            UnityEngine.Host.OnReset += () =>
            {
                IsInitialized = false;
                onHide = null;
                pending = null;
                AccessToken.CurrentAccessToken = null;
                FBHost.Clear();
            };
            UnityEngine.Host.AfterUpdate += () => { Action p = pending; pending = null; if (p != null) p(); };
        }

        // The SDK loads on its own: initialised, and onInitComplete called, in the next frame's update.
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            onHide = onHideUnity;
            pending += () =>
            {
                IsInitialized = true;
                if (FBHost.sessionExists && !IsLoggedIn && FBHost.Find(FBHost.account) != null) StartSession();
                try { if (onInitComplete != null) onInitComplete(); } catch (Exception e) { UnityEngine.Host.Report(e); }
            };
        }

        /// <summary>
        /// The permissions are ignored in this stub, and read and publish log-ins act the same; the
        /// real SDK asks the user for the listed permissions and grants them on the access token.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            FBHost.sessionExists = false;
        }

        // Graph queries: "/me" or "/{id}" with "?fields=a,b", "/{id}/picture", or a post such as "me/photos".
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            var r = new FBResult();
            string[] q = query.TrimStart('/').Split('?');
            string[] path = q[0].Split('/');
            FBUser u = IsLoggedIn ? FBHost.Find(path[0] == "me" ? AccessToken.CurrentAccessToken.UserId : path[0]) : null;
            if (!IsLoggedIn) r.Error = "Not logged in";
            else if (u == null) r.Error = "Unknown object " + path[0];
            else if (path.Length > 1 && path[1] == "picture") r.Texture = u.picture;
            else if (path.Length > 1)
            {
                // formData is ignored in this stub: a post only logs its method and path and
                // returns a made-up id, while the real SDK sends the form to the Graph API.
                FBHost.log.Add(method + " " + q[0]);
                r.ResultDictionary = new Dictionary<string, object> { { "id", "post" + FBHost.log.Count } };
            }
            else r.ResultDictionary = u.Fields(q.Length > 1 ? q[1] : "fields=id,name");
            // The callback runs before API returns in this stub; the real SDK sends a web request
            // and calls back only when the answer arrives, in a later frame.
            if (callback != null) callback(r);
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // Only the message and recipients are recorded in this stub; filters, excludeIds,
            // maxRecipients, data and title are ignored, while the real SDK passes them to the
            // request dialog.
            Dialog("AppRequest " + message + (to == null ? "" : " to " + string.Join(",", to)), callback);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource,
            FacebookDelegate<IShareResult> callback)
        {
            // Only the link is logged in this stub; toId, the name, caption, description, picture
            // and mediaSource are ignored, while the real SDK passes them to the share dialog.
            Dialog("FeedShare " + link, callback);
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Dialog("AppInvite " + appLinkUrl, callback);
            }
        }

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            FBResult r = Show(FBHost.loginAnswer);
            if (r.Error == null && !r.Cancelled)
            {
                if (FBHost.Find(FBHost.account) == null) r.Error = "No Facebook account";
                else r.AccessToken = StartSession();
            }
            if (callback != null) callback(r);
        }

        // A dialog covers the game while it shows; on success it is written to FBHost.log.
        static void Dialog<T>(string what, FacebookDelegate<T> callback) where T : IResult
        {
            FBResult r = Show(FBHost.dialogAnswer);
            if (r.Error == null && !r.Cancelled)
            {
                FBHost.log.Add(what);
                r.ResultDictionary = new Dictionary<string, object> { { "id", "dialog" + FBHost.log.Count } };
            }
            if (callback != null) callback((T)(object)r);
        }

        static FBResult Show(FBAnswer answer)
        {
            // Both calls happen at once in this stub; with the real SDK, onHideUnity gets false
            // when a dialog covers the game and true only later, when it closes.
            if (onHide != null) onHide(false);
            if (onHide != null) onHide(true);
            return new FBResult { Error = answer == FBAnswer.Error ? "Dialog error" : null, Cancelled = answer == FBAnswer.Cancelled };
        }

        static AccessToken StartSession()
        {
            FBHost.sessionExists = true;
            return AccessToken.CurrentAccessToken = new AccessToken { UserId = FBHost.account, TokenString = "fbtoken" + (++tokens) };
        }
    }

    public enum FBAnswer { Success, Cancelled, Error }

    // A Facebook user as the graph answers it; ageMin/ageMax 0 means unknown.
    public class FBUser
    {
        public string id, name, firstName, lastName, email, gender;
        public int ageMin, ageMax;
        public Texture2D picture;

        internal Dictionary<string, object> Fields(string query)
        {
            var d = new Dictionary<string, object>();
            foreach (string part in query.Split('&'))
            {
                if (!part.StartsWith("fields=")) continue;
                foreach (string f in part.Substring(7).Split(','))
                {
                    object v = f == "id" ? id : f == "name" ? name : f == "first_name" ? firstName : f == "last_name" ? lastName
                        : f == "email" ? email : f == "gender" ? gender : null;
                    if (f == "age_range" && ageMin > 0)
                    {
                        var range = new Dictionary<string, object> { { "min", (long)ageMin } };
                        if (ageMax > 0) range["max"] = (long)ageMax;
                        v = range;
                    }
                    if (v != null) d[f] = v;
                }
            }
            return d;
        }
    }

    // Host side: the device's account (its user id), whether a session already exists at Init,
    // the users the graph knows, what login and other dialogs answer, and what was sent.
    public static class FBHost
    {
        public static string account;
        public static bool sessionExists;
        public static FBAnswer loginAnswer, dialogAnswer;
        public static readonly Dictionary<string, FBUser> users = new Dictionary<string, FBUser>();
        public static readonly List<string> log = new List<string>();

        public static FBUser AddUser(string id, string name)
        {
            return users[id] = new FBUser { id = id, name = name };
        }

        public static FBUser Find(string id)
        {
            FBUser u;
            return id != null && users.TryGetValue(id, out u) ? u : null;
        }

        internal static void Clear()
        {
            account = null;
            sessionExists = false;
            loginAnswer = dialogAnswer = FBAnswer.Success;
            users.Clear();
            log.Clear();
        }
    }
}
