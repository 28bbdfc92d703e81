// Stand-in for Bone2D's Armature (2D skeleton root): its sorting order and tint go to every SpriteRenderer under it.
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        int m_sortingOrder;
        Color m_color = new Color(1, 1, 1, 1);

        public int sortingOrder
        {
            get => m_sortingOrder;
            set { m_sortingOrder = value; foreach (var r in GetComponentsInChildren<SpriteRenderer>(true)) r.sortingOrder = value; }
        }

        public Color color
        {
            get => m_color;
            set { m_color = value; foreach (var r in GetComponentsInChildren<SpriteRenderer>(true)) r.color = value; }
        }
    }
}
