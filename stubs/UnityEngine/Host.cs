// Stand-in for Unity's player loop: Host (the calls a host makes in Unity's place), Time and the engine's object lists.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static bool quitRequested;

        public static RuntimePlatform platform { set => Application.platform = value; }

        // One frame: time, input, Start, Update, coroutines and Invoke, tweens, triggers, destroys, scene load.
        public static void Frame(float dt = 1 / 60f)
        {
            if (quitRequested) return;
            Time.frameCount++;
            Time.now += dt;
            Engine.inFrame = true;
            try
            {
                Input.BeginFrame();
                Engine.behaviours.RemoveAll(b => b.destroyed);
                for (bool more = true; more;)
                {
                    more = false;
                    foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                        if (b.live && !b.started && b)
                        {
                            more = b.started = true;
                            if (b.Call("Start") is System.Collections.IEnumerator e) b.StartCoroutine(e);
                        }
                }
                // Only Update is sent each frame; FixedUpdate and LateUpdate, which Unity's player
                // loop also calls, never run here.
                Engine.Each("Update");
                Coroutine.Tick();
                foreach (var i in Engine.invokes.FindAll(i => i.t <= Time.now + 1e-5))
                {
                    Engine.invokes.Remove(i);
                    if (i.b) i.b.Call(i.m);
                }
                DG.Tweening.TweenRunner.Tick(dt);
                // Trigger messages come after Update, coroutines and tweens here, whereas in Unity
                // the physics step and its OnTrigger callbacks run in the fixed update before
                // Update.
                Physics2D.Step();
                for (List<(Object o, double t)> due; (due = Engine.destroys.FindAll(d => d.t <= Time.now + 1e-5)).Count > 0;)
                {
                    Engine.destroys.RemoveAll(d => d.t <= Time.now + 1e-5);
                    foreach (var d in due) d.o.Kill();
                }
                SceneManager.Apply();
            }
            finally { Engine.inFrame = false; }
        }

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6 && !quitRequested; t += 1 / 60f) Frame();
        }

        public static void Touch(Vector2 screen, TouchPhase phase) => Input.Feed(screen, phase);
        public static void Key(KeyCode key) => Input.FeedKey(key);

        // The asset and its hierarchy leave the scene: no life cycle, not found, kept across scene loads.
        public static void AddResource(string path, Object asset)
        {
            GameObject g = asset as GameObject ?? (asset as Component)?.gameObject;
            if (g is null) asset.asset = true;
            else
            {
                g.transform.SetParent(null);
                bool was = g.activeInHierarchy;
                var all = new List<GameObject>();
                g.Subtree(all);
                foreach (GameObject x in all)
                {
                    x.asset = true;
                    foreach (Component c in x.comps) c.asset = true;
                }
                Engine.objects.RemoveAll(x => x.asset);
                Engine.Changed(g, was);
            }
            Resources.assets[path] = g ?? asset;
        }

        public static void Reset()
        {
            // Like leaving play mode: the live behaviours get OnDisable and OnDestroy first (errors there are dropped).
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                try { if (b) { Engine.Sleep(b, true); if (b.awoken) b.Call("OnDestroy"); } } catch (System.Exception) { }
            foreach (GameObject g in Engine.objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.destroys.Clear();
            Engine.inFrame = quitRequested = false;
            Time.now = 0;
            Time.frameCount = 0;
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Input.Reset();
            AudioListener.volume = 1;
            AndroidJavaObject.ClearStatics();
            DG.Tweening.TweenRunner.Clear();
            global::PluginManager.ResetInstance();
            global::ModuleManager.ResetInstance();
        }
    }

    public static class Time
    {
        internal static double now;
        internal static int frameCount;
        public static float time => (float)now;
    }

    // The engine's state: scene objects (not assets) in creation order, behaviours, coroutines, timers.
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour b, string m, double t)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object o, double t)> destroys = new List<(Object, double)>();
        internal static bool inFrame;

        /// <summary>
        /// Behaviours get the message in the order they were added, an order Unity does not promise
        /// unless script execution order is set.
        /// </summary>
        internal static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && b.live && b) b.Call(method);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                b.Call("Awake");
            }
            if (b && b.m_enabled && !b.live && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                b.Call("OnEnable");
            }
        }

        internal static void Sleep(MonoBehaviour b, bool stopCoroutines)
        {
            if (stopCoroutines) b.StopAllCoroutines();
            if (!b.live) return;
            b.live = false;
            b.Call("OnDisable");
        }

        internal static void Changed(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now && !was) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        internal static void Activate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b) Wake(b);
            foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.activeInHierarchy) Activate(t.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b) Sleep(b, true);
            foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.m_active) Deactivate(t.gameObject);
        }
    }
}
