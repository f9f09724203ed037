/*
 * Wraps Unity's logger in a global-namespace static class named Debug, so unqualified Debug calls
 * in these files resolve here instead of to UnityEngine.Debug. Every Log, LogError and LogWarning
 * overload forwards only while isDebugBuild is true. LogException forwards unconditionally.
 */
using UnityEngine;


public static class Debug
{
    /// <summary>
    /// Public static and mutable, so any caller can switch all gated logging on or off at runtime.
    /// </summary>
    public static bool isDebugBuild = true; // Set this to false for the release

    public static void Log(object message)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.Log(message);
        }

    }
    public static void Log(object message, Object context)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.Log(message, context);
        }

    }

    public static void LogError(object message)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    public static void LogError(object message, Object context)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }

    /// <summary>
    /// Turns the message into a string with ToString before forwarding, unlike Log and LogError,
    /// which pass the object through.
    /// </summary>
    public static void LogWarning(object message)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message.ToString());
        }
    }

    public static void LogWarning(object message, Object context)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message.ToString(), context);
        }
    }

    public static void Assert(bool condition)
    {
    }

    /// <summary>
    /// Ignores isDebugBuild, so exceptions still reach the Unity console when the other overloads
    /// are silenced.
    /// </summary>
    public static void LogException(System.Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

}
