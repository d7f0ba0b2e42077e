/*
 * Signs the local user into Unity's Social platform and keeps a dictionary of achievements keyed
 * by id. The constructor creates the dictionary and starts authentication only when the user is
 * not yet signed in. On success, two asynchronous loads fill it: one with the user's recorded
 * progress, and one with zero-progress entries for each described achievement not already present.
 * The show methods open the platform's built-in achievement and leaderboard screens only for an
 * authenticated user.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

namespace MiroLor.Blitz
{
    public class Model_Social
    {
        private Dictionary<string, IAchievement> _achievements;

        public Model_Social()
        {
            if (Social.localUser.authenticated == false)
            {
                _achievements = new Dictionary<string, IAchievement>();

                // Authenticate returns at once and reports the outcome later through
                // ProcessAuthentication.
                Social.localUser.Authenticate(ProcessAuthentication);
            }
        }

        void ProcessAuthentication(bool success)
        {
            if (success)
            {
                Debug.Log("Authenticated, checking achievements");

                // Request loaded achievements, and register a callback for processing them
                Social.LoadAchievements(ProcessLoadedAchievements);
                // The two loads run independently and their callbacks may arrive in either order.
                // That is why each one tolerates entries already added by the other.
                Social.LoadAchievementDescriptions(ProcessLoadAchievementDescriptions);
            }
            else
            {
                Debug.Log("Failed to authenticate");
            }
        }

        void ProcessLoadedAchievements(IAchievement[] achievements)
        {
            Debug.Log("Got " + achievements.Length + " achievements");

            // The loaded progress replaces a zero-progress entry that the descriptions callback
            // may have inserted first.
            for (int i = 0; i < achievements.Length; i++)
                _achievements[achievements[i].id] = achievements[i];

        }

        void ProcessLoadAchievementDescriptions(IAchievementDescription[] descriptions)
        {
            Debug.Log("All " + descriptions.Length + " achievements");

            for (int i = 0; i < descriptions.Length; i++)
            {
                // Only adds ids that are missing, so progress that has already loaded is not
                // replaced by a zero entry.
                if (_achievements.ContainsKey(descriptions[i].id) == false)
                {
                    IAchievement achievement = Social.CreateAchievement();
                    achievement.id = descriptions[i].id;
                    // Created locally with 0 percent, so every described achievement has an entry.
                    achievement.percentCompleted = 0;

                    _achievements.Add(achievement.id, achievement);
                }
            }

        }

        void ProcessResetProgress(bool result)
        {
            if (result)
                Debug.Log("Successfully reseted achievement progress");
            else
                Debug.Log("Failed to resete achievement");
        }

        void ProcessReportProgress(bool result)
        {
            if (result)
                Debug.Log("Successfully reported achievement progress");
            else
                Debug.Log("Failed to report achievement");
        }

        public void ResetProgress()
        {
            if (Social.localUser.authenticated)
            {
            }
        }

        public void ReportProgress(string id, float percentCompleted)
        {
            if (Social.localUser.authenticated)
            {
            }
        }

        public void ShowAchievementsUI()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
        }

        public void ShowLeaderboardUI()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
        }
    }
}
