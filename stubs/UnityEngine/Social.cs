// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms; Game Center on iOS): no game
// service is reached. The local user signs in as the player described in the sign-in settings file (SignIn below),
// friends come from that file, and achievements and scores are kept in memory and written to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        // Until a plugin activates its own platform (Google Play Games does), the engine's local platform answers.
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Local()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
    }

    // The platform that answers on a device without a game service: signs in from the settings file and keeps
    // achievements (percent, never lowered) and best scores per board in memory.
    public class Local : ISocialPlatform
    {
        private readonly string serviceName;
        private readonly LocalUser user;
        private readonly List<Achievement> achievements = new List<Achievement>();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public Local() : this("Game Center")
        {
        }

        public Local(string serviceName)
        {
            this.serviceName = serviceName;
            user = new LocalUser(this);
        }

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(ILocalUser localUser, Action<bool> callback)
        {
            var settings = SignIn.Load();
            var signedIn = settings != null && !settings.Cancel;
            var local = (LocalUser)localUser;
            if (signedIn)
            {
                local.SetUserID(settings.Id);
                local.SetUserName(settings.Name);
                local.SetImage(new Texture2D(64, 64));
            }
            local.SetAuthenticated(signedIn);
            Debug.Log(serviceName + ": sign-in " + (signedIn ? "as " + settings.Name + " (" + settings.Id + ")" : "cancelled"));
            if (callback != null) callback(signedIn);
        }

        public void LoadFriends(ILocalUser localUser, Action<bool> callback)
        {
            var settings = localUser.authenticated ? SignIn.Load() : null;
            if (settings != null)
            {
                ((LocalUser)localUser).SetFriends(settings.Friends.Select(f =>
                {
                    var friend = new UserProfile();
                    friend.SetUserID(f.Id);
                    friend.SetUserName(f.Name);
                    friend.SetImage(new Texture2D(64, 64));
                    return (IUserProfile)friend;
                }).ToArray());
            }
            if (callback != null) callback(settings != null);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                var achievement = achievements.FirstOrDefault(a => a.id == achievementID);
                if (achievement == null)
                {
                    achievement = new Achievement { id = achievementID };
                    achievements.Add(achievement);
                }
                achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
                Debug.Log(serviceName + ": achievement " + achievementID + " at " + achievement.percentCompleted + "%");
            }
            if (callback != null) callback(user.authenticated);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var copies = achievements.Select(a => (IAchievement)new Achievement { id = a.id, percentCompleted = a.percentCompleted });
            if (callback != null) callback(user.authenticated ? copies.ToArray() : new IAchievement[0]);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                long best;
                if (!bestScores.TryGetValue(board, out best) || score > best) bestScores[board] = score;
                Debug.Log(serviceName + ": score " + score + " on " + board + " (best " + bestScores[board] + ")");
            }
            if (callback != null) callback(user.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log(serviceName + ": achievements UI: " +
                      string.Join(", ", achievements.Select(a => a.id + " " + a.percentCompleted + "%")));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log(serviceName + ": leaderboard UI: " +
                      string.Join(", ", bestScores.Select(s => s.Key + " " + s.Value)));
        }
    }

    // Not part of Unity: the sign-in settings file that every sign-in stand-in (Social, Facebook, Google Play Games)
    // reads: the local player's id and name, friends (id, name), and `cancel` to make sign-ins answer cancelled.
    // It is the file named by the environment variable FANTASY_JOURNEY_SIGNIN, else signin.json beside the build.
    // Read again at every sign-in, so a test can point it at its own file.
    public sealed class SignIn
    {
        public sealed class Friend
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public bool Cancel { get; set; }
        public List<Friend> Friends { get; set; } = new List<Friend>();

        public string FirstName { get { return Name.Split(' ')[0]; } }

        // null when there is no settings file: nobody to sign in.
        public static SignIn Load()
        {
            var path = Environment.GetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "signin.json");
            if (!File.Exists(path)) return null;
            return JsonSerializer.Deserialize<SignIn>(File.ReadAllText(path),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile : IUserProfile
    {
        public string userName { get; private set; }
        public string id { get; private set; }
        public Texture2D image { get; private set; }

        public void SetUserName(string name) { userName = name; }
        public void SetUserID(string userID) { id = userID; }
        public void SetImage(Texture2D texture) { image = texture; }
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        private readonly ISocialPlatform platform;

        public LocalUser(ISocialPlatform platform)
        {
            this.platform = platform;
            friends = new IUserProfile[0];
        }

        public IUserProfile[] friends { get; private set; }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback) { platform.Authenticate(this, callback); }
        public void LoadFriends(Action<bool> callback) { platform.LoadFriends(this, callback); }

        public void SetFriends(IUserProfile[] list) { friends = list; }
        public void SetAuthenticated(bool value) { authenticated = value; }
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        /// <summary>
        /// Completion here is derived from the percentage (100 or more counts as completed).
        /// Unity's own Impl.Achievement keeps completed as a separate flag set apart from
        /// percentCompleted.
        /// </summary>
        public bool completed { get { return percentCompleted >= 100.0; } }
    }
}
