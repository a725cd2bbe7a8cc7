// Stand-in for the social SDK's FB and FBResult: a fake sign-in and post, no network.
using System;
using System.Collections.Generic;

public static class FB
{
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        UnityEngine.Debug.Log("FB init");
        onInitComplete();
    }

    /// <summary>
    /// Always succeeds at once and ignores scope; the real SDK asks the user, who may cancel.
    /// </summary>
    public static void Login(string scope, Action<FBResult> callback)
    {
        IsLoggedIn = true;
        UserId = "standin-user-1";
        UnityEngine.Debug.Log("FB login: " + UserId);
        callback(new FBResult { Text = "{\"user_id\":\"" + UserId + "\"}" });
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption,
        string linkDescription, string picture, string mediaSource, string actionName,
        string actionLink, string reference, Dictionary<string, string[]> properties,
        Action<FBResult> callback)
    {
        UnityEngine.Debug.Log("Feed post: " + linkName + " | " + linkCaption + " | " + link + " | " + linkDescription);
        callback(new FBResult { Text = "{\"id\":\"" + UserId + "_post\"}" });
    }
}

public class FBResult
{
    public string Text;
    public string Error;
}
