using UnityEngine;

/// <summary>
/// Keeps the SpriteDrag on this object on the segment from dragStartPos to dragEndPos (a pump
/// handle's stroke, lifting a flipped bucket). Both ends are taken once, at Start (or at the first
/// drag move if set later), in the parent's space: dragStartPos may be the dragged object itself,
/// and the segment then starts where it rested.
/// </summary>
public class SpriteDragLine : MonoBehaviour
{
    public Transform dragStartPos;
    public Transform dragEndPos;

    bool m_set;
    Vector3 m_start;
    Vector3 m_end;

    void Start()
    {
        Take();
    }

    void Take()
    {
        if (m_set || !dragStartPos || !dragEndPos)
        {
            return;
        }
        Transform parent = transform.parent;
        m_start = parent ? parent.InverseTransformPoint(dragStartPos.position) : dragStartPos.position;
        m_end = parent ? parent.InverseTransformPoint(dragEndPos.position) : dragEndPos.position;
        m_set = true;
    }

    /// <summary>
    /// The point of the segment nearest to p (world space), with p's z.
    /// </summary>
    internal Vector3 Project(Vector3 p)
    {
        Take();
        if (!m_set)
        {
            return p;
        }
        Transform parent = transform.parent;
        Vector3 a = parent ? parent.TransformPoint(m_start) : m_start;
        Vector3 b = parent ? parent.TransformPoint(m_end) : m_end;
        Vector2 ab = new Vector2(b.x - a.x, b.y - a.y);
        float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(new Vector2(p.x - a.x, p.y - a.y), ab) / ab.sqrMagnitude) : 0;
        return new Vector3(a.x + ab.x * t, a.y + ab.y * t, p.z);
    }
}
