/*
 * Persistent singleton that links Facebook sign-in and Graph calls to the PlayFab account.
 * Facebook init or login results are handed to PlayFabManager, and UpdateFacebookFriends is
 * subscribed to OnFacebookConnect. It reads the PlayFab friends list, builds FacebookFriend
 * entries with the player first, fetches avatars, and then registers the player and each friend in
 * each other's "Messages_" shared groups. Static actions tell listeners about log-out, friend list
 * and avatar changes. After GameData finishes syncing, the Facebook email is sent to PlayFab as a
 * contact email once.
 */
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later instance destroys its own GameObject.
    /// </summary>
    public static SocialManager Instance;

    public static Action OnFacebookConnect;
    public static Action OnFacebookLogOut;
    public static Action OnFacebookFriendsUpdate;
    public static Action<FacebookFriend> OnFacebookFriendsPicUpdate;

    public List<FacebookFriend> friends = new List<FacebookFriend>();
    public List<string> friendsPlayfabIds = new List<string>();
    private List<string> selfListfriendsPlayfabIdsToAdd = new List<string>();
    private List<string> otherListfriendsPlayfabIdsToAdd = new List<string>();
    /// <summary>
    /// Blocks overlapping friend refreshes; set before the PlayFab request and cleared on error, on
    /// an empty list, or at the end of SetupFriends.
    /// </summary>
    private bool isUpdatingFriends;
    /// <summary>
    /// One cached 1.5-second wait, reused between friends in AddPlayerToFriendMails.
    /// </summary>
    private WaitForSeconds w = new WaitForSeconds(1.5f);
    /// <summary>
    /// Becomes true once an email was found and sent, so GetMyEmail stops querying Facebook.
    /// </summary>
    bool getEmail;


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Subscriptions below run only for the kept instance, because duplicates return before
        // reaching them.
        DontDestroyOnLoad(gameObject);
        FbInit();
        OnFacebookConnect += UpdateFacebookFriends;
        GameData.OnFinishSyncing += GetMyEmail;
    }

    void FbInit()
    {
        FB.Init(OnInitComplete, OnHideUnity);
    }

    /// <summary>
    /// An existing Facebook session at startup logs into PlayFab with a null login result instead
    /// of a fresh one.
    /// </summary>
    void OnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            PlayFabManager.instance.LoginFacebook(null);
        }
    }

    public void LoginFB()
    {
        if (FB.IsInitialized)
        {
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, PlayFabFacebookLogin);
        }
        else
        {
            // If the SDK is not ready, init runs with this same method as its callback, so the
            // login is retried once init completes.
            FB.Init(LoginFB, OnHideUnity);
        }
    }

    public void LoginPublishFB()
    {
        if (FB.IsInitialized)
        {
            var perms = new List<string>() { "publish_actions" };
            FB.LogInWithPublishPermissions(perms, PlayFabFacebookLogin);
        }
        else
        {
            FB.Init(LoginPublishFB, OnHideUnity);
        }
    }


    IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels capture the fully rendered frame before
        // it is PNG-encoded and posted to me/photos.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();

        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");

        FB.API("me/photos", HttpMethod.POST, OnScreenShotShared, wwwForm);
    }
    void OnScreenShotShared(IGraphResult result)
    {
    }

    /// <summary>
    /// Freezes the game while a Facebook overlay hides it and restores GameData's time scale when
    /// the game shows again.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = GameData.instance.GetTimeScale;
        }
    }

    void GetMyEmail()
    {
        if (getEmail) return;
        FB.API("/me?fields=id,name,email", HttpMethod.GET, GetFacebookInfo);

    }

    public void LogoutFB()
    {
        FB.LogOut();
        friends.Clear();
        if (OnFacebookLogOut != null)
        {
            OnFacebookLogOut();
        }
    }


    void PlayFabFacebookLogin(ILoginResult fbResult = null)
    {
        // A failed or cancelled login is only logged; PlayFab login and signup analytics run only
        // on success.
        if (fbResult.Error != null || fbResult.Cancelled)
        {
            Debug.Log(fbResult.Error);
            return;
        }

        PlayFabManager.instance.LoginFacebook(fbResult);

        AnalyticsEvent.UserSignup(AuthorizationNetwork.Facebook);
    }

    void GetFacebookInfo(IResult result)
    {
        // Does nothing until PlayFab is logged in and GameData is synced; getEmail is set as soon
        // as the request is sent, not when PlayFab confirms it.
        if (!PlayFabClientAPI.IsClientLoggedIn() || !GameData.instance.isSynced) return;
        if (result != null && result.ResultDictionary != null && result.ResultDictionary.ContainsKey("email"))
        {
            string mail = result.ResultDictionary["email"].ToString();
            PlayFab.ClientModels.AddOrUpdateContactEmailRequest request = new PlayFab.ClientModels.AddOrUpdateContactEmailRequest()
            {
                EmailAddress = mail
            };

            PlayFabClientAPI.AddOrUpdateContactEmail(request, (res) =>
            {
                // Missing profile and email list are created before the confirmed address is added
                // to the local copy.
                if (GameData.instance.userInfo.PlayerProfile == null) GameData.instance.userInfo.PlayerProfile = new PlayerProfileModel();
                if (GameData.instance.userInfo.PlayerProfile.ContactEmailAddresses == null) GameData.instance.userInfo.PlayerProfile.ContactEmailAddresses = new List<ContactEmailInfoModel>();
                GameData.instance.userInfo.PlayerProfile.ContactEmailAddresses.Add(new ContactEmailInfoModel() { EmailAddress = mail });
            }, null, null, null);
            getEmail = true;
            Debug.Log(mail);
        }
    }

    public void UpdateFacebookFriends()
    {
        if (isUpdatingFriends) return;
        // A new list replaces the old one, so any caller still holding the previous list keeps the
        // old entries; both lists are emptied even when the conditions below fail.
        friends = new List<FacebookFriend>();
        friendsPlayfabIds.Clear();

        if (FB.IsLoggedIn && PlayFabClientAPI.IsClientLoggedIn() && GameData.instance.userInfo != null && GameData.instance.userInfo.AccountInfo.FacebookInfo != null)
        {
            isUpdatingFriends = true;
            var request = new GetFriendsListRequest();

            PlayFabClientAPI.GetFriendsList(request, (response) =>
            {
                // The player is always the first entry, flagged isMe, using PlayFab and Facebook
                // ids from GameData.
                FacebookFriend me = new FacebookFriend();
                me.ID = GameData.instance.userInfo.AccountInfo.PlayFabId;
                me.playerName = GameData.instance.userInfo.AccountInfo.FacebookInfo.FullName;
                me.facebookID = GameData.instance.userInfo.AccountInfo.FacebookInfo.FacebookId;
                StartCoroutine(GetFBPicture(me));
                me.isMe = true;
                friends.Add(me);
                me.GetName();


                // With no friends the flag is cleared here, and neither SetupFriends nor
                // OnFacebookFriendsUpdate runs.
                if (response.Friends == null || response.Friends.Count == 0)
                {
                    isUpdatingFriends = false;
                    return;
                }

                StartCoroutine(SetupFriends(response.Friends));

            }, error =>
            {
                Debug.Log(error.ErrorMessage);
                isUpdatingFriends = false;
            });
        }
        else
        {
            Debug.Log("not update friends");
        }
    }

    /// <summary>
    /// Handles one friend per frame. A friend without FacebookInfo still gets a PlayFab id in
    /// friendsPlayfabIds but no FacebookFriend entry. The shared-group sync starts after the loop,
    /// then listeners are notified and the flag is cleared.
    /// </summary>
    IEnumerator SetupFriends(List<FriendInfo> friendList)
    {
        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].FacebookInfo != null)
            {
                FacebookFriend f = new FacebookFriend();

                f.playerName = friendList[i].FacebookInfo.FullName;
                f.facebookID = friendList[i].FacebookInfo.FacebookId;
                f.ID = friendList[i].FriendPlayFabId;

                StartCoroutine(GetFBPicture(f));

                friends.Add(f);
            }
            friendsPlayfabIds.Add(friendList[i].FriendPlayFabId);

            yield return null;
        }


        StartCoroutine(AddPlayerToFriendMails());

        if (OnFacebookFriendsUpdate != null)
        {
            OnFacebookFriendsUpdate();
        }
        isUpdatingFriends = false;
        yield return null;
    }


    /// <summary>
    /// Two phases. It first reads the player's own "Messages_" group members and adds missing
    /// friends to it. Then, for each friend, it checks that friend's group and asks cloud script to
    /// add the player, or to create the group when the read fails.
    /// </summary>
    IEnumerator AddPlayerToFriendMails()
    {
        var friendsToAdd = new List<string>();
        GetSharedGroupDataRequest myMailsRequest = new GetSharedGroupDataRequest()
        {
            Keys = new List<string>(),
            GetMembers = true,
            SharedGroupId = "Messages_" + GameData.instance.playerID
        };

        PlayFabClientAPI.GetSharedGroupData(myMailsRequest, response =>
        {
            for (int i = 0; i < friendsPlayfabIds.Count; i++)
            {
                if (!response.Members.Contains(friendsPlayfabIds[i]))
                {
                    friendsToAdd.Add(friendsPlayfabIds[i]);
                }
                if (friendsToAdd.Count > 0)
                {
                    var addRequest = new AddSharedGroupMembersRequest()
                    {
                        PlayFabIds = friendsToAdd,
                        SharedGroupId = "Messages_" + GameData.instance.playerID
                    };

                    PlayFabClientAPI.AddSharedGroupMembers(addRequest, res =>
                    {
                    }, error =>
                    {
                    });
                }

            }

        },
        error =>
        {
        });



        for (int i = 0; i < friendsPlayfabIds.Count; i++)
        {
            // Copied into a local so each callback captures its own id rather than the shared loop
            // index.
            string friendId = friendsPlayfabIds[i];
            GetSharedGroupDataRequest checkRequest = new GetSharedGroupDataRequest()
            {
                Keys = new List<string>(),
                GetMembers = true,
                SharedGroupId = "Messages_" + friendId
            };

            PlayFabClientAPI.GetSharedGroupData(checkRequest, response =>
            {
                // The cloud script receives the friend's id in a JSON string with create set to
                // true.
                if (!response.Members.Contains(GameData.instance.playerID))
                {
                    var request = new ExecuteCloudScriptRequest()
                    {
                        FunctionName = "AddPlayerToFriendMails",
                        FunctionParameter = "{\"id\" : \"" + friendId + "\", \"create\":true}"
                    };

                    PlayFabClientAPI.ExecuteCloudScript(request, addSelfResp =>
                    {
                    },
                              addSelfErr =>
                              {
                              });
                }
            },
            error =>
            {
                // A failed read of the friend's group is treated as the group not existing, so
                // CreateFriendMails is called with the same parameters.
                var request = new ExecuteCloudScriptRequest()
                {
                    FunctionName = "CreateFriendMails",
                    FunctionParameter = "{\"id\" : \"" + friendId + "\", \"create\":true}"
                };

                PlayFabClientAPI.ExecuteCloudScript(request, null, null);
            });


            // Spaces the per-friend requests 1.5 seconds apart.
            yield return w;
        }
        yield return null;
    }

    /// <summary>
    /// Requests a 150x150 square picture; the coroutine ends next frame while the picture arrives
    /// later in the callback. It is stored as a centre-pivot sprite on the friend before listeners
    /// are notified. Nothing happens when no texture comes back.
    /// </summary>
    public IEnumerator GetFBPicture(FacebookFriend f)
    {
        FB.API(
            "/" + f.facebookID + "/picture?type=square&height=150&width=150",
            Facebook.Unity.HttpMethod.GET, result =>
            {
                if (result.Texture != null)
                {
                    Texture2D newTexture = result.Texture;
                    f.avatar = Sprite.Create(newTexture, new Rect(0, 0, newTexture.width, newTexture.height), new Vector2(0.5f, 0.5f));

                    if (OnFacebookFriendsPicUpdate != null)
                    {
                        OnFacebookFriendsPicUpdate(f);
                    }
                }

            });
        yield return null;
    }

    /// <summary>
    /// Linear search by PlayFab ID, or by Facebook id when the flag is set; the first match wins
    /// and null means none matched.
    /// </summary>
    public FacebookFriend GetFriend(string Id, bool checkWithFacebookId = false)
    {
        for (int i = 0; i < friends.Count; i++)
        {
            if (checkWithFacebookId)
            {
                if (friends[i].facebookID == Id)
                    return friends[i];
            }
            else
            {
                if (friends[i].ID == Id)
                    return friends[i];
            }
        }
        return null;
    }

    public void FriendNotification(string msg, List<string> recipients = null)
    {

        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            // A null or empty message is replaced by a default invitation text; null recipients
            // are passed on unchanged.
            if (msg == null || msg == string.Empty)
            {
                msg = "Play Maxim the Robot !";
            }
            FB.AppRequest(msg, recipients, null, null, null, null, null,
                          OnFriendNotificationSent);
        }
    }

    public void OnFriendNotificationSent(IAppRequestResult result)
    {
    }

    public void InviteFriends()
    {
        FB.Mobile.AppInvite(
                 new Uri("http://www.game-site.example/applink.html"),
                 new Uri("http://www.game-site.example/IMG/gameFbInvite.jpg"),
                     AppInviteCallback
                );
    }

    /// <summary>
    /// Records the invite share whatever the result, since the result is not inspected.
    /// </summary>
    void AppInviteCallback(IAppInviteResult result)
    {
        AnalyticsEvent.SocialShare(ShareType.Invite, SocialNetwork.Facebook);
    }

    public void FeedShare()
    {
        // Sharing needs an active Facebook session; otherwise it only logs.
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Feed Share : not logged in");
            return;
        }

        Uri link = new Uri("https://www.facebook.com/game.page.example/");
        Uri picLink = new Uri("http://www.game-site.example/IMG/gameFbInvite.jpg");
        FB.FeedShare(
            string.Empty,
            link,
            "Maxim the Robot",
            "Awesome 2D Action Platformer !",
            "In a brand new original 2D platformer, play Maxim, and prepare for a unique gaming experience ! \nTravel through the Meca World, enjoy a colorful universe, play loads of levels and defeat the nanos and traps to rescue the beautiful Mixam from Arthix.",
            picLink,
            string.Empty,
            OnFeed
        );
    }

    void OnFeed(IShareResult result)
    {
        // Errors and cancellations are only logged; analytics is recorded only for a completed
        // share.
        if (result.Error != null)
        {
            Debug.Log("Share Error : " + result.Error);
            return;
        }
        if (result.Cancelled)
        {
            Debug.Log("Share Cancelled");
            return;
        }
        Debug.Log("Has Shared !");
        AnalyticsEvent.SocialShare(ShareType.TextOnly, SocialNetwork.Facebook);
    }

    /// <summary>
    /// Wraps the whole texture in a sprite with a centred pivot, the same conversion GetFBPicture
    /// does inline.
    /// </summary>
    private Sprite ConvertToSprite(Texture2D tex)
    {
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        return sprite;
    }
}
