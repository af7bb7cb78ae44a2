/*
 * Holds one Facebook friend's profile. For the player's own entry, GetName asks the Graph API for
 * profile fields. NameCallback then copies whichever fields came back and passes the gender to
 * Unity Analytics.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Facebook.Unity;

[Serializable]
public class FacebookFriend
{
    public string facebookID = string.Empty;
    public string ID = string.Empty;
    public string playerName;

    public Sprite avatar;
    public string firstName, lastName, email, gender, age_min, age_max;

    public bool isMe;

    public void GetName()
    {
        if (isMe)
        {
            // Runs only for the player's own entry. The field list names the keys that
            // NameCallback reads.
            FB.API("/" + facebookID + "?fields=first_name,last_name,email,gender,age_range", HttpMethod.POST, NameCallback);
        }
    }

    void NameCallback(IGraphResult result)
    {
        // Drops the result if the session has logged out since the request.
        if (!FB.IsLoggedIn) return;
        if (result.ResultDictionary != null)
        {
            IDictionary<string, object> dict = result.ResultDictionary;
            if (dict.ContainsKey("first_name")) firstName = dict["first_name"].ToString();
            if (dict.ContainsKey("last_name")) lastName = dict["last_name"].ToString();
            if (dict.ContainsKey("email")) email = dict["email"].ToString();
            if (dict.ContainsKey("gender")) gender = dict["gender"].ToString();
            if (dict.ContainsKey("age_range"))
            {
                // age_range is a nested dictionary. Its "min" key is read without a check, and
                // "max" only when present.
                var ageRangeObj = dict["age_range"] as IDictionary<string, object>;
                age_min = ageRangeObj["min"].ToString();
                if (ageRangeObj.ContainsKey("max")) age_max = ageRangeObj["max"].ToString();
            }
            if (!string.IsNullOrEmpty(gender))
                UnityEngine.Analytics.Analytics.SetUserGender((gender == "male") ? UnityEngine.Analytics.Gender.Male : UnityEngine.Analytics.Gender.Female);
        }
    }
}
