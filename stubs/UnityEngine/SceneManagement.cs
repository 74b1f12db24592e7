// Stands in for UnityEngine.SceneManagement: LoadScene is carried out at the end of the frame by EngineLoop;
// the host builds the new scene's roots through SceneManager.SceneBuilder.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static string activeScene = "";

        /// <summary>ホストのシーン表: シーン名を受けて、そのシーンのルートを作る</summary>
        public static Action<string> SceneBuilder;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        public static void LoadScene(string sceneName) => EngineLoop.PendingScene = sceneName;

        internal static void SetActiveSceneName(string name) => activeScene = name;

        internal static void ResetState() => activeScene = "";
    }
}
