// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: life cycle by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_transform;
        public override string name { get => m_go.name; set => m_go.name = value; }

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_go.SendMessage(methodName, value, options);

        internal override void Kill()
        {
            // Destroying a Transform is silently skipped here, while Unity logs an error.
            if (destroyed || this is Transform) return;
            if (this is MonoBehaviour b)
            {
                Engine.Sleep(b, true);
                if (b.awoken) b.Call("OnDestroy");
            }
            destroyed = true;
            m_go.comps.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour b && b.awoken && !destroyed)
                {
                    if (value) Engine.Wake(b);
                    else Engine.Sleep(b, false);
                }
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; live: OnEnable ran and no OnDisable since; started: Start ran.
        internal bool awoken, live, started;

        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // The most derived declaration named `name` (private ones included): with one parameter taking arg, else none.
        static MethodInfo Find(Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType());
            if (methods.TryGetValue(key, out MethodInfo r)) return r;
            for (Type t = type; r == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 0) { if (r == null || arg == null) r = m; }
                    else if (p.Length == 1 && (arg == null ? r == null && !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        r = m;
                        if (arg != null) break;
                    }
                }
            return methods[key] = r;
        }

        internal bool Call(string name, object arg, out object result)
        {
            MethodInfo m = Find(GetType(), name, arg);
            result = m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            return m != null;
        }
        internal object Call(string name)
        {
            Call(name, null, out object r);
            return r;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));
    }
}
