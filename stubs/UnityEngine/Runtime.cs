// Stand-in for Unity (not Unity's code): Time, Screen, Application, Debug and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    /// <summary>The host sets what the device would report.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    /// <summary>The host sets how the player runs: a built game by default.</summary>
    public static class Application
    {
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: puts an asset under a Resources path, as the project's asset database would hold it.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        /// <summary>The asset under that path; for a component type, that component of the prefab. Null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (path == null || !assets.TryGetValue(path, out asset))
            {
                return null;
            }
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }

        public static T GetBuiltinResource<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }
    }
}
