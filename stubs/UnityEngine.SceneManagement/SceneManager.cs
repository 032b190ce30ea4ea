// Stand-in for UnityEngine.SceneManagement.SceneManager: LoadScene takes effect at the end of the frame;
// it destroys every object not kept by DontDestroyOnLoad and builds the scene the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pendingScene;

        public static string activeSceneName { get; private set; }

        public static void RegisterScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        internal static void CarryOutLoad()
        {
            if (pendingScene == null)
            {
                return;
            }
            string sceneName = pendingScene;
            pendingScene = null;
            Object.CarryOutDestroy(GameObject.all.FindAll(g => g.transform.parent is null && !g.keptOnLoad));
            activeSceneName = sceneName;
            builders[sceneName]();
        }

        internal static void Reset()
        {
            builders.Clear();
            pendingScene = null;
            activeSceneName = null;
        }
    }
}
