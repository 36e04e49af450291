// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform). There is no Play
// Games service and no sign-in: an achievement reported at 100% is recorded as unlocked, in memory.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static readonly PlayGamesPlatform sInstance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance { get { return sInstance; } }

        // The ids of the unlocked achievements, in the order they were unlocked.
        public readonly List<string> UnlockedAchievements = new List<string>();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100.0 && !UnlockedAchievements.Contains(achievementID))
                UnlockedAchievements.Add(achievementID);
            if (callback != null)
                callback(true);
        }
    }
}
