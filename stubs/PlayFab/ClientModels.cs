// Stand-in for the PlayFab SDK's client models (PlayFab.ClientModels): the fields the project reads and writes.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithFacebookRequest { public string AccessToken; public bool CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoRequestParams { public bool GetUserAccountInfo, GetPlayerProfile; }
    public class LoginResult { public string PlayFabId, SessionTicket; public bool NewlyCreated; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
    public class GetPlayerCombinedInfoResultPayload { public UserAccountInfo AccountInfo; public PlayerProfileModel PlayerProfile; }
    public class UserAccountInfo { public string PlayFabId; public UserFacebookInfo FacebookInfo; }
    public class UserFacebookInfo { public string FacebookId, FullName; }
    public class PlayerProfileModel { public string PlayerId; public List<ContactEmailInfoModel> ContactEmailAddresses; }
    public class ContactEmailInfoModel { public string EmailAddress; }
    public class FriendInfo { public string FriendPlayFabId; public UserFacebookInfo FacebookInfo; }
    public class GetFriendsListRequest { }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class GetSharedGroupDataRequest { public string SharedGroupId; public List<string> Keys; public bool GetMembers; }
    public class GetSharedGroupDataResult { public List<string> Members; public Dictionary<string, SharedGroupDataRecord> Data; }
    /// <summary>
    /// Only Value here; the SDK's record also has LastUpdated, LastUpdatedBy and Permission.
    /// </summary>
    public class SharedGroupDataRecord { public string Value; }
    public class AddSharedGroupMembersRequest { public string SharedGroupId; public List<string> PlayFabIds; }
    public class AddSharedGroupMembersResult { }
    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; }
    /// <summary>
    /// Only the function name here; the SDK's result also holds FunctionResult, Logs and Error.
    /// </summary>
    public class ExecuteCloudScriptResult { public string FunctionName; }
    public class AddOrUpdateContactEmailRequest { public string EmailAddress; }
    public class AddOrUpdateContactEmailResult { }
}
