/*
 * Tests the store's character and hat selection and the social layer built on the Facebook and
 * PlayFab SDKs. The hosts FBHost and PlayFabHost hold fake users, accounts, friend lists, message
 * groups, scripted answers and a call log. Social resets the host, clears static events still
 * holding handlers from earlier tests, seeds the accounts, then creates the game objects and a
 * SocialManager. The tests then run the clock and compare the friends, group members, the call log
 * and captured console output.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using Xunit;

// The store and the social features.
public class StoreSocialTests
{
    static FBUser me;

    // The game's objects, and a Facebook account fb1 (PlayFab PF1) with friends PF2 (on Facebook) and PF3 (not).
    static SocialManager Social(bool session)
    {
        Host.Reset();
        // Static events outlive a test, so their handlers are cleared first.
        SocialManager.OnFacebookConnect = SocialManager.OnFacebookLogOut = SocialManager.OnFacebookFriendsUpdate = null;
        SocialManager.OnFacebookFriendsPicUpdate = null;
        GameData.OnFinishSyncing = null;
        FBHost.account = "fb1";
        FBHost.sessionExists = session;
        me = FBHost.AddUser("fb1", "Max Robot");
        me.firstName = "Max"; me.email = "max@x.org"; me.gender = "male"; me.ageMin = 18; me.picture = new Texture2D(150, 150);
        FBHost.AddUser("fb2", "Ann").picture = new Texture2D(50, 50);
        PlayFabHost.AddAccount("PF1", "fb1").friends.AddRange(new[] { "PF2", "PF3" });
        PlayFabHost.AddAccount("PF2", "fb2");
        // PF3 has no Facebook link, so it is a PlayFab friend only.
        PlayFabHost.AddAccount("PF3", null);
        // PF1's mail group already holds PF3, PF2's is empty, and PF3 has none yet.
        PlayFabHost.AddGroup("Messages_PF1", "PF3");
        PlayFabHost.AddGroup("Messages_PF2");
        var game = new GameObject("Game");
        game.AddComponent<GameData>();
        game.AddComponent<StoreManager>();
        game.AddComponent<PlayFabManager>();
        return new GameObject("Social").AddComponent<SocialManager>();
    }

    static string Members(string group) { return string.Join(",", PlayFabHost.groups[group].members); }

    [Fact]
    public void StoreSelectsCharacterAndEquipsHatWithFallbacks()
    {
        Host.Reset();
        var go = new GameObject("Game");
        go.AddComponent<GameData>();
        StoreManager store = go.AddComponent<StoreManager>();
        Character maxim = new Character { characterNumber = 0 }, mixam = new Character { charName = "char_mixam", characterNumber = 3 };
        store.characters.Add(maxim);
        store.characters.Add(mixam);
        var cap = new GameObject("cap");
        store.hats.Add(new Hat { hatName = "cap", hatPrefab = cap });
        string told = "";
        // Appending to one string records the order in which the events fire.
        StoreManager.OnCharacterChange = c => told += "c:" + c;
        StoreManager.OnHatChange = h => told += "h:" + h;
        Host.RunFrames(1);
        Assert.Same(maxim, StoreManager.instance.CurrentCharacter);
        Assert.Null(store.GetCurrentHat());

        store.SelectCharacter("char_mixam");
        store.EquipHat("cap");
        Assert.Equal("c:char_mixamh:cap", told);
        Assert.Equal("char_mixam", GameData.instance.gameSave.currentCharacter);
        Assert.Equal("cap", GameData.instance.gameSave.currentHat);
        Assert.Same(mixam, store.CurrentCharacter);
        Assert.Same(cap, store.GetCurrentHat());
        Assert.Same(mixam, store.GetCharacter(3));
        // An unknown number or name falls back to the character numbered 0.
        Assert.Same(maxim, store.GetCharacter(7));
        Assert.Same(maxim, store.GetCharacter("nobody"));

        store.SelectCharacter("nobody");
        store.EquipHat("crown");
        // An unknown name selects the fallback, and an unknown hat leaves no hat.
        Assert.Same(maxim, store.CurrentCharacter);
        Assert.Null(store.GetCurrentHat());
        StoreManager.OnCharacterChange = StoreManager.OnHatChange = null;
    }

    // A session already on the device: PlayFab sign-in, friends, pictures, mail groups both ways, e-mail, profile.
    [Fact]
    public void SessionAtStartSignsInAndSyncsFriendsMailsAndEmail()
    {
        SocialManager social = Social(true);
        int connects = 0, updates = 0, pics = 0;
        SocialManager.OnFacebookConnect += () => connects++;
        SocialManager.OnFacebookFriendsUpdate += () => updates++;
        SocialManager.OnFacebookFriendsPicUpdate += f => pics++;
        Host.RunSeconds(4);
        Assert.True(GameData.instance.isSynced);
        Assert.Equal("PF1", GameData.instance.playerID);
        Assert.Equal("fb1", GameData.instance.userInfo.AccountInfo.FacebookInfo.FacebookId);
        // One connect, one friends update, and two pictures for the two Facebook users.
        Assert.Equal((1, 1, 2), (connects, updates, pics));
        // Self comes first with isMe set; PF3 is missing because it has no Facebook account.
        Assert.Equal("PF1 fb1 Max Robot True|PF2 fb2 Ann False", string.Join("|", social.friends.Select(f => f.ID + " " + f.facebookID + " " + f.playerName + " " + f.isMe)));
        Assert.Equal(new[] { 150f, 50f }, social.friends.Select(f => f.avatar.rect.width));
        // The PlayFab id list still holds PF3.
        Assert.Equal(new[] { "PF2", "PF3" }, social.friendsPlayfabIds);
        // PF2 was appended to PF1's group, PF1 added to PF2's, and PF3's group created holding
        // PF1.
        Assert.Equal("PF3,PF2", Members("Messages_PF1"));
        Assert.Equal("PF1", Members("Messages_PF2"));
        Assert.Equal("PF1", Members("Messages_PF3"));
        Assert.Equal(new[] { "AddPlayerToFriendMails", "CreateFriendMails" }, PlayFabHost.log.Select(l => l.Split(' ')[0]));
        Assert.Equal("max@x.org", PlayFabHost.accounts["PF1"].email);
        Assert.Equal("max@x.org", GameData.instance.userInfo.PlayerProfile.ContactEmailAddresses.Single().EmailAddress);
        FacebookFriend self = social.friends[0];
        // age_min comes back as the string "18", and age_max stays null.
        Assert.Equal(("Max", "max@x.org", "male", "18", null), (self.firstName, self.email, self.gender, self.age_min, self.age_max));
        Assert.Same(social.friends[1], social.GetFriend("PF2"));
        Assert.Same(social.friends[1], social.GetFriend("fb2", true));
        // Without the flag the lookup matches PlayFab ids only.
        Assert.Null(social.GetFriend("fb2"));
        Assert.Null(social.GetFriend("PF3"));
        Assert.Empty(Host.errors);
    }

    // Login (initialising first), failed logins, logout, another account: e-mail sent once, its own friends only.
    [Fact]
    public void LoginLogoutAndAnotherAccount()
    {
        SocialManager social = Social(false);
        int logouts = 0;
        SocialManager.OnFacebookLogOut += () => logouts++;
        social.LoginFB();
        Host.RunSeconds(4);
        Assert.Equal("PF1", GameData.instance.playerID);
        Assert.Equal(2, social.friends.Count);

        social.LogoutFB();
        Assert.Empty(social.friends);
        Assert.Equal(1, logouts);
        Assert.False(FB.IsLoggedIn);
        var other = FBHost.AddUser("fb4", "Zoe");
        other.email = "zoe@x.org";
        PlayFabHost.AddAccount("PF4", "fb4").friends.Add("PF2");
        PlayFabHost.AddGroup("Messages_PF4");
        FBHost.account = "fb4";
        // A cancelled login and a failed one both leave the signed-in player unchanged.
        foreach (FBAnswer a in new[] { FBAnswer.Cancelled, FBAnswer.Error })
        {
            FBHost.loginAnswer = a;
            social.LoginPublishFB();
            Host.RunFrames(1);
            Assert.Equal("PF1", GameData.instance.playerID);
        }
        FBHost.loginAnswer = FBAnswer.Success;
        social.LoginPublishFB();
        Host.RunSeconds(4);
        Assert.Equal("PF4", GameData.instance.playerID);
        // Only the new account's friends: itself and PF2.
        Assert.Equal("PF4 Zoe|PF2 Ann", string.Join("|", social.friends.Select(f => f.ID + " " + f.playerName)));
        Assert.Equal(new[] { "PF2" }, social.friendsPlayfabIds);
        Assert.Equal("PF2", Members("Messages_PF4"));
        // PF4 is appended to PF2's group after PF1.
        Assert.Equal("PF1,PF4", Members("Messages_PF2"));
        Assert.Null(PlayFabHost.accounts["PF4"].email);
        Assert.Empty(Host.errors);
    }

    // Notification, invite and feed share with their outcomes; the pause restores the game's time scale; one SocialManager.
    [Fact]
    public void DialogsTheirOutcomesAndOneSocialManager()
    {
        SocialManager social = Social(false);
        var console = new StringWriter();
        TextWriter old = System.Console.Out;
        // Console output is captured to read the dialog outcomes, and restored in finally even if
        // a call throws.
        System.Console.SetOut(console);
        try
        {
            Host.RunFrames(1);
            // Called before any login, giving the not-logged-in outcome.
            social.FriendNotification("");
            social.FeedShare();
            social.LoginFB();
            // Set before the dialogs, to check that the pause leaves it at 0.5.
            Time.timeScale = 0.5f;
            Host.RunFrames(1);
            social.FriendNotification("", new System.Collections.Generic.List<string> { "fb2" });
            social.FriendNotification("Come");
            foreach (FBAnswer a in new[] { FBAnswer.Error, FBAnswer.Cancelled, FBAnswer.Success })
            {
                FBHost.dialogAnswer = a;
                social.FeedShare();
                social.InviteFriends();
            }
        }
        finally { System.Console.SetOut(old); }
        string log = console.ToString();
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(new[] { "AppRequest Play Maxim the Robot ! to fb2", "AppRequest Come", "FeedShare https://www.facebook.com/game.page.example/",
            "AppInvite http://www.game-site.example/applink.html" }, FBHost.log.Where(l => !l.StartsWith("POST")));
        string[] outcomes = { "Feed Share : not logged in", "Share Error : Dialog error", "Share Cancelled", "Has Shared !", "SocialShare TextOnly" };
        // Every expected outcome must appear somewhere in the captured output.
        Assert.Equal(outcomes, outcomes.Where(log.Contains));
        Assert.True(log.IndexOf("Share Cancelled") < log.IndexOf("Has Shared !"));
        // One invite entry per dialog answer, three in all.
        Assert.Equal(3, log.Split("SocialShare Invite").Length - 1);
        Assert.Equal(1, log.Split("SocialShare TextOnly").Length - 1);

        var second = new GameObject("Social2").AddComponent<SocialManager>();
        Host.RunFrames(1);
        // The second SocialManager is destroyed within a frame, and Instance stays the first.
        Assert.False(second);
        Assert.Same(social, SocialManager.Instance);
        Assert.Empty(Host.errors);
    }
}
