// Stand-in for Unity (not Unity's code): scenes and their unloading.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Stand-in only: the scenes of the build settings, in order, as the host lists them; the first is open at start.</summary>
        public static readonly List<string> scenesInBuild = new List<string>();
        private static string activeScene;

        public static event Action<Scene> sceneUnloaded;

        /// <summary>Leaves the open scene: destroys its root objects not kept by DontDestroyOnLoad, then raises sceneUnloaded.</summary>
        public static void LoadScene(string sceneName)
        {
            string unloaded = activeScene ?? (scenesInBuild.Count > 0 ? scenesInBuild[0] : "");
            activeScene = sceneName;
            foreach (GameObject go in Engine.gameObjects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    Engine.DestroyNow(go);
                }
            }
            sceneUnloaded?.Invoke(new Scene { name = unloaded, buildIndex = scenesInBuild.IndexOf(unloaded) });
        }
    }
}
