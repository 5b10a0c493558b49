// Stand-in for Unity's renderer, sound, camera, gizmos, UI and Social parts (UnityEngine): plain
// records of what the scripts set; nothing is drawn or heard.
using System;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>A named blank placeholder for art.</summary>
    public class Sprite : Object { }

    /// <summary>A named blank placeholder for sound, with its length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        internal int trigger;
        public void SetTrigger(int id) => trigger = id;
        /// <summary>
        /// Unity's hash is the same in every run, but string.GetHashCode on .NET Core can change
        /// from one run to the next, so an id from this stub holds only within one process.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float playingUntil;

        public bool isPlaying => enabled && Time.unscaledTime < playingUntil;

        public void Play()
        {
            if (enabled && clip != null) playingUntil = Time.unscaledTime + clip.length;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 1;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) =>
            Console.WriteLine($"Gizmos: wire box at {center}, size {size}, {color}");
    }

    /// <summary>Forwards to the active platform, which a plug-in's Activate sets.</summary>
    public static class Social
    {
        /// <summary>
        /// Null until a plug-in sets it, so any Social call before then throws here, unlike Unity,
        /// which supplies a default platform.
        /// </summary>
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string id, double progress, Action<bool> callback) => Active.ReportProgress(id, progress, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string id, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour { }
}
