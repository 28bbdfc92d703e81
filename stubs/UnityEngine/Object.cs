// Stand-in for Unity's UnityEngine.Object: null semantics once destroyed, Instantiate, Destroy, object queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed, asset;

        public virtual string name { get => m_name; set => m_name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, null) || ReferenceEquals(b, null) ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal virtual void Kill() => destroyed = true;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj && !obj.asset) Engine.destroys.Add((obj, Time.now + t));
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj && (allowDestroyingAssets || !obj.asset)) obj.Kill();
        }

        /// <summary>
        /// The flag is set on child objects too, whereas Unity honours DontDestroyOnLoad only for
        /// root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g) g.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (GameObject g in Engine.objects.ToArray())
                if (g.activeInHierarchy)
                {
                    if (g is T x) r.Add(x);
                    foreach (Component c in g.comps) if (c is T t) r.Add(t);
                }
            return r.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go is null)
            {
                var o = (Object)((Object)original).MemberwiseClone();
                o.asset = o.destroyed = false;
                o.name = original.name + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(go, map, true);
            root.name = go.name + "(Clone)";
            Transform s = go.transform, d = root.transform;
            if (!(s.m_parent is null)) { d.lp = s.position; d.le = s.eulerAngles; d.ls = s.lossyScale; }
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            root.m_active = go.m_active;
            if (root.activeInHierarchy) Engine.Activate(root);
            return (T)map[original];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map, bool root)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, m_active = !root && s.m_active };
            map[s] = g;
            foreach (Component c in s.comps) map[c] = g.AddComponent(c.GetType());
            Transform st = s.transform, t = g.transform;
            t.lp = st.lp; t.le = st.le; t.ls = st.ls;
            if (st is RectTransform r) ((RectTransform)t).sizeDelta = r.sizeDelta;
            foreach (Transform ch in st.children)
            {
                Transform n = Copy(ch.gameObject, map, false).transform;
                n.m_parent = t;
                t.children.Add(n);
            }
            return g;
        }

        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly object Skip = new object();

        // Scripts: public and [SerializeField] fields; engine components (this assembly): their whole state.
        // Values: Object references into the copy remapped, arrays, lists and plain classes copied, delegates left out.
        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Behaviour b) ((Behaviour)d).m_enabled = b.m_enabled;
            for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool all = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
                        (all || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        object v = CopyValue(f.GetValue(s), map);
                        if (v != Skip) f.SetValue(d, v);
                    }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null field stays null in the copy, whereas Unity's serializer gives a null
                // field of a serializable plain class a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string or ValueType: return v;
                case Delegate: return Skip;
                case Array a:
                    Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        object e = CopyValue(a.GetValue(i), map);
                        if (e != Skip) r.SetValue(e, i);
                    }
                    return r;
            }
            Type t = v.GetType();
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in l)
                {
                    object c = CopyValue(e, map);
                    if (c != Skip) r.Add(c);
                }
                return r;
            }
            // Plain classes are copied here whether or not they are marked [Serializable]; Unity
            // copies only those that are and leaves other fields unset.
            if ((t.Namespace ?? "").StartsWith("System")) return Skip;
            object n = t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (; t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object c = CopyValue(f.GetValue(v), map);
                    if (c != Skip) f.SetValue(n, c);
                }
            return n;
        }
    }
}
