// Stand-in for Unity's inspector attributes (no inspector here) and SendMessageOptions.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8) { }
    }

    /// <summary>
    /// Only DontRequireReceiver exists here; Unity's enum also has RequireReceiver, with value 0.
    /// </summary>
    public enum SendMessageOptions { DontRequireReceiver = 1 }
}
