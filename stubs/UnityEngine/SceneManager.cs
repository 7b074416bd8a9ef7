// Stand-in for the Unity engine's scene manager, which cannot run here: the host registers each
// scene in build order as a name and the code that builds its objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static readonly List<(string name, Action build)> scenesInBuild = new List<(string, Action)>();
        static Scene active;
        static int? pending;

        public static Scene GetActiveScene() => active;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => pending = scenesInBuild.FindIndex(s => s.name == sceneName);
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Apply()
        {
            if (pending is not int index) return;
            pending = null;
            Engine.Unload();
            active = new Scene { name = scenesInBuild[index].name, buildIndex = index };
            scenesInBuild[index].build();
        }
    }
}
