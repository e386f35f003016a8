// Stand-in for the Google Play Games plugin: sign-in succeeds unless the host refuses it; leaderboards kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        static PlayGamesPlatform()
        {
            Host.Resetting += () => { Instance = new PlayGamesPlatform(); PlayGamesLocalUser.HostRefuseSignIn = false; };
        }

        public static void Activate() { Social.Active = Instance; }

        public ILocalUser localUser { get { return user; } }

        public bool IsAuthenticated() { return user.authenticated; }

        public void SignOut() { user.authenticated = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!best.TryGetValue(board, out long old) || score > old)) best[board] = score;
            callback(user.authenticated);
        }

        /// <summary>
        /// Only logs the stored best scores, whereas the Play Games plugin opens its leaderboard
        /// screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + (best.Count == 0 ? "no scores" : string.Join(", ", best)));
        }

        public void ShowLeaderboardUI(string boardId)
        {
            Debug.Log("Leaderboard " + boardId + ": " + (best.TryGetValue(boardId, out long score) ? score.ToString() : "no score"));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public static bool HostRefuseSignIn;

        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !HostRefuseSignIn;
            callback(authenticated);
        }
    }
}
