// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform
// is signed in; Authenticate calls back with false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    internal class LocalUser : ILocalUser
    {
        public string userName { get { return string.Empty; } }
        public string id { get { return string.Empty; } }
        public Texture2D image { get { return null; } }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: no platform to sign in to");
            callback(false);
        }
    }

    internal class Local : ISocialPlatform
    {
        private readonly ILocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static readonly ISocialPlatform active = new Local();

        public static ISocialPlatform Active
        {
            get { return active; }
        }

        public static ILocalUser localUser
        {
            get { return active.localUser; }
        }
    }
}
