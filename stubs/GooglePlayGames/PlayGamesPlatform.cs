// Stand-in for Google Play Games for Unity: no one is ever signed in; Authenticate answers false.
using System;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public PlayGamesLocalUser localUser
        {
            get { return user; }
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Google Play Games: sign-in is not available");
            // The callback runs before Authenticate returns, whereas the plugin answers later,
            // once its sign-in flow ends.
            callback(false);
        }

        public void SignOut()
        {
        }

        public string GetUserImageUrl()
        {
            return null;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesLocalUser
    {
        public string userName = string.Empty;
        public string id = string.Empty;
        public Texture2D image;
    }
}
