// Stand-in for Unity's UnityEngine.Resources: assets the host registered, else blank placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which returns null for a missing path, an unregistered path gives a cached
    /// blank Sprite, Texture2D or AudioClip, or a new placeholder GameObject.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly HashSet<GameObject> blankObjects = new HashSet<GameObject>();
        static readonly Dictionary<(Type, string), Object> blanks = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            assets.TryGetValue(path, out Object o);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = o as GameObject;
                if (g is null)
                {
                    if (o != null) return o as T;
                    Host.AddResource(path, g = new GameObject(path));
                    blankObjects.Add(g);
                }
                if (g is T go) return go;
                // A placeholder prefab gets the component asked for (as an asset: no Awake).
                return g.GetComponent<T>() ?? (blankObjects.Contains(g) && !t.IsAbstract ? (T)(object)g.AddComponent(t) : null);
            }
            if (o is T r) return r;
            if (blanks.TryGetValue((t, path), out o)) return (T)o;
            o = t == typeof(Sprite) ? new Sprite() : t == typeof(Texture2D) ? new Texture2D(1, 1) : t == typeof(AudioClip) ? new AudioClip() : null;
            if (o is null) return null;
            o.name = path;
            o.asset = true;
            blanks[(t, path)] = o;
            return (T)o;
        }

        internal static void Reset()
        {
            assets.Clear();
            blankObjects.Clear();
            blanks.Clear();
        }
    }
}
