// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: no JVM, static fields kept in memory per class name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static readonly Dictionary<(string, string), object> statics = new Dictionary<(string, string), object>();
        readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        /// <summary>
        /// Reads only what SetStatic stored for this class name, and otherwise gives the type's
        /// default; Unity's reads the Java class's static field through the JVM.
        /// </summary>
        public T GetStatic<T>(string fieldName) => statics.TryGetValue((className, fieldName), out object v) ? (T)v : default;
        public void SetStatic<T>(string fieldName, T val) => statics[(className, fieldName)] = val;

        internal static void ClearStatics() => statics.Clear();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
