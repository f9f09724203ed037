// Stand-in for the Facebook SDK for Unity (FB, FBResult, HttpMethod, FbDebug, the sample Util):
// no one is ever signed in; login, share, graph and request callbacks get an error result.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBResult
{
    public string Text;
    public string Error;
}

public enum HttpMethod
{
    GET
}

public static class FB
{
    private const string NotSignedIn = "Facebook is not available: not signed in";

    public static bool IsInitialized;

    public static bool IsLoggedIn
    {
        // Fixed at false, unlike the SDK, where it turns true after a successful login.
        get { return false; }
    }

    /// <summary>
    /// Calls onInitComplete at once and never calls onHideUnity; the SDK finishes Init later.
    /// </summary>
    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        IsInitialized = true;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void Logout()
    {
    }

    public static void Login(string scope, Action<FBResult> callback)
    {
        Fail("login", callback);
    }

    public static void Feed(string link = "", string linkName = "", string picture = "", Action<FBResult> callback = null)
    {
        Fail("feed", callback);
    }

    public static void API(string query, HttpMethod method, Action<FBResult> callback)
    {
        Fail(query, callback);
    }

    public static void AppRequest(string message, string[] filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", Action<FBResult> callback = null)
    {
        Fail("apprequest", callback);
    }

    private static void Fail(string what, Action<FBResult> callback)
    {
        Debug.Log("Facebook: " + what + ": " + NotSignedIn);
        if (callback != null)
        {
            callback(new FBResult { Text = string.Empty, Error = NotSignedIn });
        }
    }
}

public static class FbDebug
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}

public static class Util
{
    // The "friends.data" list of a graph reply such as {"id":"1","friends":{"data":[{"id":"2"}]}}.
    public static List<object> DeserializeJSONFriends(string response)
    {
        Dictionary<string, object> reply = Facebook.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
        object friends;
        if (reply != null && reply.TryGetValue("friends", out friends))
        {
            Dictionary<string, object> page = friends as Dictionary<string, object>;
            object data;
            if (page != null && page.TryGetValue("data", out data) && data is List<object>)
            {
                return (List<object>)data;
            }
        }
        return new List<object>();
    }
}
