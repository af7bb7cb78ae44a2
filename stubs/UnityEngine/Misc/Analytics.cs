// Stand-in for the engine's analytics (UnityEngine.Analytics): each call is written to the log.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public enum Gender { Male, Female, Unknown }
    public enum AuthorizationNetwork { None, Internal, Facebook }
    public enum ShareType { None, TextOnly, Image, Video, Invite }
    public enum SocialNetwork { None, Facebook }

    public static class Analytics
    {
        /// <summary>
        /// Always returns Ok, while Unity's service can return other results, for instance when
        /// analytics is disabled.
        /// </summary>
        public static AnalyticsResult SetUserGender(Gender gender) { return Log("SetUserGender " + gender); }

        internal static AnalyticsResult Log(string s)
        {
            Debug.Log("[Analytics] " + s);
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult UserSignup(AuthorizationNetwork network) { return Analytics.Log("UserSignup " + network); }
        public static AnalyticsResult SocialShare(ShareType shareType, SocialNetwork network) { return Analytics.Log("SocialShare " + shareType + " " + network); }
    }
}
