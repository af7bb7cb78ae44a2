using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Signs in to PlayFab with the Facebook session. On success it stores the account in GameData
/// (userInfo with the account info and profile, playerID), marks the data synced, then raises
/// GameData.OnFinishSyncing and SocialManager.OnFacebookConnect. An account is created on the
/// first sign-in. A login result without a token (cancelled) does nothing.
/// </summary>
public class PlayFabManager : MonoBehaviour
{
    public static PlayFabManager instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A null result uses the session Facebook already has.
    /// </summary>
    public void LoginFacebook(ILoginResult result)
    {
        AccessToken token = result == null ? AccessToken.CurrentAccessToken : result.AccessToken;
        if (token == null)
        {
            Debug.Log("PlayFab login : no Facebook session");
            return;
        }

        var request = new LoginWithFacebookRequest()
        {
            AccessToken = token.TokenString,
            CreateAccount = true,
            InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
            {
                GetUserAccountInfo = true,
                GetPlayerProfile = true
            }
        };
        PlayFabClientAPI.LoginWithFacebook(request, OnLogin, OnError);
    }

    void OnLogin(LoginResult result)
    {
        GameData.instance.userInfo = result.InfoResultPayload;
        GameData.instance.playerID = result.PlayFabId;
        GameData.instance.isSynced = true;

        if (GameData.OnFinishSyncing != null)
        {
            GameData.OnFinishSyncing();
        }
        if (SocialManager.OnFacebookConnect != null)
        {
            SocialManager.OnFacebookConnect();
        }
    }

    void OnError(PlayFabError error)
    {
        Debug.Log(error.GenerateErrorReport());
    }
}
