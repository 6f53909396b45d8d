// Stand-in for UnityEngine's Social API (UnityEngine.SocialPlatforms): the local user signs in under the name in the
// environment variable SOCIAL_USER and fails when it is unset or empty; answers come on the next frame (Host.Schedule),
// as a platform service answers later. Achievement progress is recorded per id (signed-in users only) and logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>The default platform; GooglePlayGames' platform builds on it.</summary>
    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get; private set; } = "";

            public void Authenticate(Action<bool> callback)
            {
                var name = Environment.GetEnvironmentVariable("SOCIAL_USER");
                Host.Schedule(() =>
                {
                    authenticated = !string.IsNullOrEmpty(name);
                    userName = authenticated ? name : "";
                    callback?.Invoke(authenticated);
                });
            }
        }

        readonly User user = new User();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public ILocalUser localUser => user;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                this.progress[achievementID] = Math.Max(progress, this.progress.GetValueOrDefault(achievementID));
                Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            }
            Host.Schedule(() => callback?.Invoke(ok));
        }

        public void ShowAchievementsUI()
            => Debug.Log("Social.ShowAchievementsUI: " + string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%")));
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        static Social() { Host.Resetting += () => active = null; }

        /// <summary>The platform in use; a fresh world starts with the default one.</summary>
        public static ISocialPlatform Active { get => active ??= new Local(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
            => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
