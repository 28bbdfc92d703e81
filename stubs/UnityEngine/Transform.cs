// Stand-in for Unity's UnityEngine.Transform and RectTransform (no rendering): hierarchy and local/world TRS.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link, an ordered child list and local position, Euler angles and scale, and
    /// computes world values on each read by walking up the parents. Rotations go through 3x3
    /// matrices that are turned back into Euler angles, and a world write that leaves the rotation
    /// unchanged keeps the stored angles. Space has only Self, and Rotate treats every call as
    /// Self.
    /// </summary>
    public enum Space { Self = 1 }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        // Local position, euler angles (degrees, rotation built Z then X then Y like Unity) and scale.
        internal Vector3 lp, le, ls = new Vector3(1, 1, 1);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localEulerAngles { get => le; set => le = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => m_parent is null ? lp : m_parent.TransformPoint(lp);
            set => lp = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => Euler(World()); set => SetWorld(Rot(value)); }
        public Vector3 lossyScale => m_parent is null ? ls : Mul(m_parent.lossyScale, ls);

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (Transform t = p; !(t is null); t = t.m_parent) if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            double[] wr = World();
            bool was = gameObject.activeInHierarchy;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                SetWorld(wr);
                ls = p is null ? ws : Div(ws, p.lossyScale);
            }
            Engine.Changed(gameObject, was);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) is null) return null;
            return t;
        }

        public void SetAsFirstSibling()
        {
            // On a root this does nothing here, while Unity moves a root object first among the
            // scene's roots.
            if (m_parent is null) return;
            m_parent.children.Remove(this);
            m_parent.children.Insert(0, this);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = Apply(Rot(le), p.x * ls.x, p.y * ls.y, p.z * ls.z);
            v = new Vector3(v.x + lp.x, v.y + lp.y, v.z + lp.z);
            return m_parent is null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(m_parent is null)) p = m_parent.InverseTransformPoint(p);
            return Div(Apply(Tr(Rot(le)), p.x - lp.x, p.y - lp.y, p.z - lp.z), ls);
        }
        public Vector3 TransformDirection(Vector3 d) { double[] w = World(); return Apply(w, d.x, d.y, d.z); }

        public void Translate(Vector3 translation)
        {
            Vector3 d = TransformDirection(translation), p = position;
            position = new Vector3(p.x + d.x, p.y + d.y, p.z + d.z);
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo) => SetWorld(M(World(), Rot(eulers)));
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            double l = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (l == 0) return;
            double x = axis.x / l, y = axis.y / l, z = axis.z / l, a = angle * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a), t = 1 - c;
            double[] q = { t * x * x + c, t * x * y - s * z, t * x * z + s * y, t * x * y + s * z, t * y * y + c, t * y * z - s * x,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c };
            Vector3 p = position, d = Apply(q, p.x - point.x, p.y - point.y, p.z - point.z);
            position = new Vector3(point.x + d.x, point.y + d.y, point.z + d.z);
            SetWorld(M(q, World()));
        }

        // 3x3 rotation matrices, row-major.
        double[] World() => m_parent is null ? Rot(le) : M(m_parent.World(), Rot(le));

        void SetWorld(double[] w)
        {
            double[] m = m_parent is null ? w : M(Tr(m_parent.World()), w), o = Rot(le);
            for (int i = 0; i < 9; i++)
                if (Math.Abs(m[i] - o[i]) > 1e-9) { le = Euler(m); return; }
        }

        static double[] Rot(Vector3 e)
        {
            double r = Math.PI / 180, sa = Math.Sin(e.x * r), ca = Math.Cos(e.x * r), sb = Math.Sin(e.y * r), cb = Math.Cos(e.y * r),
                sc = Math.Sin(e.z * r), cc = Math.Cos(e.z * r);
            return new[] { cb * cc + sb * sa * sc, sb * sa * cc - cb * sc, sb * ca, ca * sc, ca * cc, -sa,
                cb * sa * sc - sb * cc, sb * sc + cb * sa * cc, cb * ca };
        }

        static Vector3 Euler(double[] m)
        {
            double x = Math.Asin(Math.Clamp(-m[5], -1, 1)), y, z;
            if (Math.Abs(m[5]) < 0.9999999) { y = Math.Atan2(m[2], m[8]); z = Math.Atan2(m[3], m[4]); }
            else { y = Math.Atan2(-m[6], m[0]); z = 0; }
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }

        static float Deg(double a)
        {
            a = a * 180 / Math.PI % 360;
            float f = (float)(a < 0 ? a + 360 : a);
            return f >= 360 ? 0 : f;
        }

        static double[] M(double[] a, double[] b)
        {
            var m = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return m;
        }

        static double[] Tr(double[] a) => new[] { a[0], a[3], a[6], a[1], a[4], a[7], a[2], a[5], a[8] };

        static Vector3 Apply(double[] m, double x, double y, double z) =>
            new Vector3((float)(m[0] * x + m[1] * y + m[2] * z), (float)(m[3] * x + m[4] * y + m[5] * z), (float)(m[6] * x + m[7] * y + m[8] * z));

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Here this is just the local x and y; Unity measures it from the anchors, which this stub
        /// lacks.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y);
            set => lp = new Vector3(value.x, value.y, lp.z);
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }
}
