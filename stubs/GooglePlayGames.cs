// Stand-in for the Play Games plug-in (sign-in, achievements, leaderboard), a service that cannot
// be had here: it signs the local player in, keeps achievement progress, steps and scores in
// memory, writes each report and answers success on the next frame (sign-in a second later).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        internal bool authenticated;
        internal readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        internal readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        internal readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        /// <summary>
        /// The configuration is ignored here, and a fresh platform replaces any earlier one. The
        /// real plug-in applies the configuration to its client.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds, a second later, with no account involved. The real
            // plug-in can answer false when sign-in fails or is cancelled.
            authenticated = true;
            Answer("signed in the local player", callback, 1);
        }

        public void ReportProgress(string id, double percent, Action<bool> callback)
        {
            progress[id] = Math.Max(percent, progress.TryGetValue(id, out var before) ? before : 0);
            Answer($"achievement {id} at {percent}%", callback);
        }

        public void IncrementAchievement(string id, int count, Action<bool> callback)
        {
            steps[id] = count + (steps.TryGetValue(id, out var before) ? before : 0);
            Answer($"achievement {id} incremented by {count} to {steps[id]} steps", callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.ContainsKey(board)) scores[board] = new List<long>();
            scores[board].Add(score);
            Answer($"score {score} posted to {board}", callback);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var board in scores)
                Console.WriteLine($"Play Games: leaderboard {board.Key}: {string.Join(", ", board.Value.OrderByDescending(s => s))}");
            if (scores.Count == 0) Console.WriteLine("Play Games: leaderboard is empty");
        }

        static void Answer(string report, Action<bool> callback, float after = 0)
        {
            Console.WriteLine("Play Games: " + report);
            Engine.Post(() => callback(true), after);
        }
    }

    /// <summary>Saved games are not kept by this stand-in, so the configuration holds nothing.</summary>
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener { }

    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        public static T CheckNotNull<T>(T value) => value ?? throw new ArgumentNullException();
    }
}

// Namespaces the scripts name with using, holding nothing they call.
namespace GooglePlayGames.Native.PInvoke { }
namespace PathologicalGames { }
namespace UnityEngine.Analytics { }
