// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames, .BasicApi, .BasicApi.Multiplayer): Google's
// services are not reached. Sign-in signs in the local player of the sign-in settings file
// (UnityEngine.SocialPlatforms.SignIn), friends come from that file, and achievements, leaderboard scores and events
// are kept in memory and written to the log; the UIs are log lines. Callbacks run at once, on the caller's thread.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        // Sign-in, friends, achievements and scores work as on the engine's local platform, under this service's name.
        private readonly Local service = new Local("Google Play Games");
        private readonly EventsClient events = new EventsClient();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        // The configuration chooses nothing the stand-in does; the first initialisation makes the instance.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        // Makes the plugin the platform behind UnityEngine.Social, as the real plugin does.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public IEventsClient Events { get { return events; } }

        public ILocalUser localUser { get { return service.localUser; } }

        public bool IsAuthenticated()
        {
            return localUser.authenticated;
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            service.Authenticate(user, callback);
        }

        public void LoadFriends(ILocalUser user, Action<bool> callback)
        {
            service.LoadFriends(user, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            service.ReportProgress(achievementID, progress, callback);
        }

        // An incremental achievement here has 100 steps, so each step is one percent.
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            double current = 0;
            service.LoadAchievements(all => current = all.Where(a => a.id == achievementID)
                .Select(a => a.percentCompleted).FirstOrDefault());
            service.ReportProgress(achievementID, Math.Min(100.0, current + steps), callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            service.LoadAchievements(callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            service.ReportScore(score, board, callback);
        }

        public void ShowAchievementsUI()
        {
            service.ShowAchievementsUI();
        }

        public void ShowLeaderboardUI()
        {
            service.ShowLeaderboardUI();
        }

        public void SignOut()
        {
            Debug.Log("Google Play Games: sign-out");
            var user = (LocalUser)service.localUser;
            user.SetAuthenticated(false);
            user.SetFriends(new IUserProfile[0]);
        }

        private sealed class EventsClient : IEventsClient
        {
            private readonly Dictionary<string, ulong> counts = new Dictionary<string, ulong>();

            public void IncrementEvent(string eventId, uint stepsToIncrement)
            {
                ulong count;
                counts.TryGetValue(eventId, out count);
                counts[eventId] = count + stepsToIncrement;
                Debug.Log("Google Play Games: event " + eventId + " at " + counts[eventId]);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    // The game names the plugin's callback types only for fields it never uses; their arguments are opaque here.
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public sealed class Invitation
    {
    }

    public sealed class TurnBasedMatch
    {
    }

    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
