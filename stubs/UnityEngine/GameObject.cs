// Stand-in for Unity's UnityEngine.GameObject: components, activation, tags, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, keep, dying;

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform { m_go = this };
            comps.Add(m_transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => !asset && Active;
        internal bool Active => m_active && (m_transform.m_parent is null || m_transform.m_parent.m_go.Active);

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            Engine.Changed(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            if (type == typeof(RectTransform)) return ToRect();
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && comps.Exists(c => c.GetType() == type)) return null;
            var n = (Component)Activator.CreateInstance(type, true);
            n.m_go = this;
            n.asset = asset;
            comps.Add(n);
            if (n is Collider2D col) col.FitToSprite();
            if (n is MonoBehaviour b)
            {
                if (!asset) Engine.behaviours.Add(b);
                if (activeInHierarchy) Engine.Wake(b);
            }
            return n;
        }

        RectTransform ToRect()
        {
            if (m_transform is RectTransform r) return r;
            Transform o = m_transform;
            r = new RectTransform { m_go = this, asset = asset, lp = o.lp, le = o.le, ls = o.ls, m_parent = o.m_parent };
            r.children.AddRange(o.children);
            foreach (Transform c in r.children) c.m_parent = r;
            if (!(o.m_parent is null)) o.m_parent.children[o.m_parent.children.IndexOf(o)] = r;
            comps[0] = m_transform = r;
            o.destroyed = true;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in comps) if (c is T t) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            if (includeInactive || Active) Collect(r, includeInactive);
            return r.ToArray();
        }
        void Collect<T>(List<T> r, bool inactive)
        {
            foreach (Component c in comps) if (c is T t) r.Add(t);
            foreach (Transform ch in m_transform.children)
                if (inactive || ch.m_go.m_active) ch.m_go.Collect(r, inactive);
        }
        internal void Subtree(List<GameObject> r)
        {
            r.Add(this);
            foreach (Transform ch in m_transform.children) ch.m_go.Subtree(r);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            int i = name.IndexOf('/', 1);
            string first = i < 0 ? name.TrimStart('/') : name.Substring(0, i).TrimStart('/');
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.name != first || !g.activeInHierarchy || name[0] == '/' && !(g.m_transform.m_parent is null)) continue;
                Transform t = i < 0 ? g.m_transform : g.m_transform.Find(name.Substring(i + 1));
                if (t && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag just gives null here, whereas Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// The options argument is ignored, so a message with no receiver is never reported,
        /// whereas Unity logs an error under SendMessageOptions.RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (activeInHierarchy)
                foreach (Component c in comps.ToArray())
                    if (c is MonoBehaviour b && b) b.Call(methodName, value, out _);
        }

        internal override void Kill()
        {
            if (destroyed || dying) return;
            var all = new List<GameObject>();
            Subtree(all);
            foreach (GameObject g in all) g.dying = true;
            foreach (GameObject g in all)
                foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b) Engine.Sleep(b, true);
            foreach (GameObject g in all)
                foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour b && b.awoken) b.Call("OnDestroy");
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            m_transform.m_parent?.children.Remove(m_transform);
            m_transform.m_parent = null;
            Engine.objects.RemoveAll(g => g.destroyed);
        }
    }
}
