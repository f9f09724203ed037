// Stand-in for the VK Unity plugin (VkApi, VKRequest, VKToken, GlobalErrorHandler): no one is ever
// signed in and every request calls its callback with an error. The project's own files of this
// namespace (Downloader, Conctenated) stay in src.
using System;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
    public class VKError
    {
        public string error_code;
        public string error_msg;
    }

    public class VKRequest
    {
        public string url;
        public Action<VKRequest> CallBackFunction;
        public string response;
        public VKError error;
    }

    public class VKToken
    {
        public string user_id = string.Empty;

        public static bool IsValidToken(VKToken token)
        {
            return token != null && !string.IsNullOrEmpty(token.user_id);
        }

        // Seconds the current token stays valid: there is none.
        public static int TokenValidFor()
        {
            return 0;
        }
    }

    public class VkApi
    {
        private static VkApi instance;
        private static readonly VKToken currentToken = new VKToken();

        public event Action LoggedIn;
        public event Action LoggedOut;

        public static VkApi VkApiInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VkApi();
                }
                return instance;
            }
        }

        public static VKToken CurrentToken
        {
            get { return currentToken; }
        }

        public bool IsUserLoggedIn
        {
            get { return false; }
        }

        // There is no login window to open, so the attempt never ends in a login.
        public void Login()
        {
            Debug.Log("VK: sign-in is not available");
        }

        public void Logout()
        {
            if (LoggedOut != null)
            {
                LoggedOut();
            }
        }

        public void Call(VKRequest request)
        {
            request.response = null;
            request.error = new VKError { error_code = "-1", error_msg = "VK is not available: not signed in (" + request.url + ")" };
            if (request.CallBackFunction != null)
            {
                request.CallBackFunction(request);
            }
        }
    }

    public class ErrorNotification
    {
        public void Notify(VKRequest request)
        {
            if (request.error != null)
            {
                Debug.LogWarning("VK error " + request.error.error_code + ": " + request.error.error_msg);
            }
        }
    }

    public class GlobalErrorHandler : MonoBehaviour
    {
        public ErrorNotification Notification = new ErrorNotification();
    }
}
