// Stand-in for Unity's scene list (UnityEngine.SceneManagement): the host registers a builder per
// scene name, in build order, in place of the scene files.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void AddScene(string name, Action build) { EngineHost.RegisterScene(name, build); }

        public static void LoadScene(string name) { EngineHost.RequestLoad(name); }
    }
}
