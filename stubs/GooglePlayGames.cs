// Stand-in for Google Play Games (the sign-in service): Activate makes it Social.Active; Authenticate signs in the
// machine's user; ReportProgress records an achievement and answers success only when signed in;
// ShowAchievementsUI prints what was recorded.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;

        private static PlayGamesPlatform instance;

        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated { get; private set; }

        public string userName
        {
            get { return authenticated ? Environment.UserName : ""; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Signs in at once and always reports success, unlike Play Games, which goes through
            // the device account's sign-in and can fail.
            authenticated = true;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
            {
                achievements[achievementID] = progress;
                if (DebugLogEnabled)
                {
                    Debug.Log("Play Games: achievement " + achievementID + " at " + progress + "%");
                }
            }
            callback(authenticated);
        }

        /// <summary>
        /// Only logs the recorded progress; Play Games opens its achievements screen instead.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games achievements of " + userName + ":");
            foreach (var achievement in achievements)
            {
                Debug.Log("  " + achievement.Key + " " + achievement.Value + "%");
            }
        }
    }
}
