// Stand-in for UnityEngine.Social (Unity's Game Center / sign-in API): the player is never signed in, so sign-in fails and reports are dropped
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        // Reports an achievement's progress; while not signed in it is dropped and the callback hears false.
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(localUser.authenticated); }
    }
}
