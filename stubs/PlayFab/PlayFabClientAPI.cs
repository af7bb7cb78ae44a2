// Stand-in for the PlayFab SDK's client API (PlayFab): an in-memory game server answering at once.
// The host gives it accounts (linked to Facebook ids), friends and shared groups through PlayFabHost.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook.Unity;
using PlayFab.ClientModels;

namespace PlayFab
{
    public class PlayFabError
    {
        /// <summary>
        /// Only a message here; the SDK's error also carries Error, HttpCode and ErrorDetails.
        /// </summary>
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return "PlayFab error: " + ErrorMessage;
        }
    }

    public class PlayFabAccount
    {
        public string playFabId, facebookId, email;
        public List<string> friends = new List<string>();
    }

    public class SharedGroup
    {
        public List<string> members = new List<string>();
        public Dictionary<string, string> data = new Dictionary<string, string>();
    }

    // Host side: accounts by PlayFab id, shared groups by id, the signed-in account, cloud script calls made.
    public static class PlayFabHost
    {
        public static readonly Dictionary<string, PlayFabAccount> accounts = new Dictionary<string, PlayFabAccount>();
        public static readonly Dictionary<string, SharedGroup> groups = new Dictionary<string, SharedGroup>();
        public static readonly List<string> log = new List<string>();
        public static PlayFabAccount current;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            UnityEngine.Host.OnReset += () => { accounts.Clear(); groups.Clear(); log.Clear(); current = null; };
        }

        public static PlayFabAccount AddAccount(string playFabId, string facebookId)
        {
            return accounts[playFabId] = new PlayFabAccount { playFabId = playFabId, facebookId = facebookId };
        }

        public static SharedGroup AddGroup(string id, params string[] members)
        {
            var g = new SharedGroup();
            g.members.AddRange(members);
            return groups[id] = g;
        }
    }

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabHost.current != null;
        }

        // Signs in with the Facebook session's token; CreateAccount makes an account on the first sign-in.
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null || token.TokenString != request.AccessToken)
            {
                Answer<LoginResult>(null, "Invalid Facebook access token", resultCallback, errorCallback);
                return;
            }
            PlayFabAccount acc = PlayFabHost.accounts.Values.FirstOrDefault(a => a.facebookId == token.UserId);
            bool created = acc == null && request.CreateAccount;
            // New ids are PF plus the account count plus one in six hex digits (two accounts
            // already give PF000003), not ids made by the service.
            if (created) acc = PlayFabHost.AddAccount("PF" + (PlayFabHost.accounts.Count + 1).ToString("X6"), token.UserId);
            if (acc == null)
            {
                Answer<LoginResult>(null, "Account not found", resultCallback, errorCallback);
                return;
            }
            PlayFabHost.current = acc;
            var res = new LoginResult { PlayFabId = acc.playFabId, SessionTicket = "ticket-" + acc.playFabId, NewlyCreated = created };
            var p = request.InfoRequestParameters;
            if (p != null)
            {
                res.InfoResultPayload = new GetPlayerCombinedInfoResultPayload();
                if (p.GetUserAccountInfo) res.InfoResultPayload.AccountInfo = new UserAccountInfo { PlayFabId = acc.playFabId, FacebookInfo = FacebookInfo(acc) };
                // Contact emails come back whenever the profile is asked for, while the service
                // sends them only when ProfileConstraints set ShowContactEmailAddresses.
                if (p.GetPlayerProfile)
                    res.InfoResultPayload.PlayerProfile = new PlayerProfileModel
                    {
                        PlayerId = acc.playFabId,
                        ContactEmailAddresses = acc.email == null ? new List<ContactEmailInfoModel>() : new List<ContactEmailInfoModel> { new ContactEmailInfoModel { EmailAddress = acc.email } }
                    };
            }
            Answer(res, null, resultCallback, errorCallback);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            GetFriendsListResult res = null;
            if (IsClientLoggedIn())
                res = new GetFriendsListResult { Friends = PlayFabHost.current.friends.Select(id => new FriendInfo { FriendPlayFabId = id, FacebookInfo = FacebookInfo(Account(id)) }).ToList() };
            Answer(res, LoginError(), resultCallback, errorCallback);
        }

        // Empty or missing Keys returns all the data; Members only when GetMembers.
        public static void GetSharedGroupData(GetSharedGroupDataRequest request, Action<GetSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            SharedGroup g = Group(request.SharedGroupId);
            GetSharedGroupDataResult res = null;
            if (g != null)
                res = new GetSharedGroupDataResult
                {
                    Members = request.GetMembers ? new List<string>(g.members) : null,
                    Data = g.data.Where(kv => request.Keys == null || request.Keys.Count == 0 || request.Keys.Contains(kv.Key))
                        .ToDictionary(kv => kv.Key, kv => new SharedGroupDataRecord { Value = kv.Value })
                };
            Answer(res, LoginError() ?? (g == null ? "Shared group not found: " + request.SharedGroupId : null), resultCallback, errorCallback);
        }

        public static void AddSharedGroupMembers(AddSharedGroupMembersRequest request, Action<AddSharedGroupMembersResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            SharedGroup g = Group(request.SharedGroupId);
            string error = LoginError() ?? (g == null ? "Shared group not found: " + request.SharedGroupId : null);
            // Callers outside the group may add members here, while the service lets only members
            // of the group add new ones.
            if (error == null)
                foreach (string id in request.PlayFabIds)
                    if (!g.members.Contains(id)) g.members.Add(id);
            Answer(new AddSharedGroupMembersResult(), error, resultCallback, errorCallback);
        }

        // Cloud script functions on the mail groups "Messages_<id>": both add the caller to the group of
        // the player "id"; CreateFriendMails, or "create": true, makes the group when it is missing.
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            string error = LoginError();
            // A string parameter is used here as the JSON text itself, whereas the SDK sends it as
            // a JSON string value.
            string json = request.FunctionParameter as string ?? JsonSerializer.Serialize(request.FunctionParameter);
            PlayFabHost.log.Add(request.FunctionName + " " + json);
            if (error == null && (request.FunctionName == "AddPlayerToFriendMails" || request.FunctionName == "CreateFriendMails"))
            {
                JsonElement args = JsonDocument.Parse(json).RootElement;
                JsonElement create;
                string id = "Messages_" + args.GetProperty("id").GetString();
                if (Group(id) == null && (request.FunctionName == "CreateFriendMails" || (args.TryGetProperty("create", out create) && create.ValueKind == JsonValueKind.True)))
                    PlayFabHost.AddGroup(id);
                SharedGroup g = Group(id);
                if (g == null) error = "Shared group not found: " + id;
                else if (!g.members.Contains(PlayFabHost.current.playFabId)) g.members.Add(PlayFabHost.current.playFabId);
            }
            else if (error == null) error = "Unknown cloud script function " + request.FunctionName;
            // Script failures go to errorCallback here, whereas the service reports a failing
            // script in the result's Error and still calls resultCallback.
            Answer(new ExecuteCloudScriptResult { FunctionName = request.FunctionName }, error, resultCallback, errorCallback);
        }

        public static void AddOrUpdateContactEmail(AddOrUpdateContactEmailRequest request, Action<AddOrUpdateContactEmailResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            string error = LoginError();
            if (error == null) PlayFabHost.current.email = request.EmailAddress;
            Answer(new AddOrUpdateContactEmailResult(), error, resultCallback, errorCallback);
        }

        static string LoginError()
        {
            return IsClientLoggedIn() ? null : "Not logged in";
        }

        static PlayFabAccount Account(string id)
        {
            PlayFabAccount a;
            return PlayFabHost.accounts.TryGetValue(id, out a) ? a : null;
        }

        static SharedGroup Group(string id)
        {
            SharedGroup g;
            return id != null && PlayFabHost.groups.TryGetValue(id, out g) ? g : null;
        }

        static UserFacebookInfo FacebookInfo(PlayFabAccount acc)
        {
            if (acc == null || acc.facebookId == null) return null;
            FBUser u = FBHost.Find(acc.facebookId);
            return new UserFacebookInfo { FacebookId = acc.facebookId, FullName = u == null ? null : u.name };
        }

        static void Answer<T>(T result, string error, Action<T> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (error == null)
            {
                // The callback runs inside the API call, before it returns, whereas the SDK calls
                // back only after its web request completes.
                if (resultCallback != null) resultCallback(result);
            }
            else if (errorCallback != null) errorCallback(new PlayFabError { ErrorMessage = error });
        }
    }
}
