// Stand-in for Unity's UnityEngine.SceneManagement: scenes are names; the host builds their objects in sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static string active = "", pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Applied at the end of the current Host.Frame, at once outside a frame.
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Engine.inFrame) Apply();
        }

        internal static void Apply()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            foreach (GameObject g in Engine.objects.ToArray())
                if (g && g.transform.parent is null && !g.keep) g.Kill();
            sceneLoaded?.Invoke(new Scene { name = active }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
