using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on a dragged tool. Each frame it is dragged, hoverCollider2D is the collider the tool is over (null when
/// none): one whose shape holds the tool's position, or whose box overlaps the box of the tool's
/// own collider. The colliders of cols come first; any other live collider (not the tool's own or
/// its children's) counts when none of cols is hovered (the pliers' cols hold the kelp, and they
/// must still find the dish). Among several, one holding the position wins, then the nearest.
/// Each frame the tool's SpriteDrag drags it (every frame without one) and something is hovered,
/// onTrigger is invoked with the tool: the scene binds it to a view method such as CleanKelp or
/// pumpToAport, which checks hoverCollider2D by name, acts at once and turns the tool off.
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    [Serializable]
    public class TriggerEvent : UnityEvent<SpriteCollisionTriggerTool>
    {
    }

    public Collider2D[] cols = new Collider2D[3];
    public Collider2D hoverCollider2D;
    public TriggerEvent onTrigger = new TriggerEvent();

    void Update()
    {
        // A resting tool hovers nothing: the scene is searched only while it is dragged.
        SpriteDrag drag = GetComponent<SpriteDrag>();
        if (drag && !drag.isDragging)
        {
            hoverCollider2D = null;
            return;
        }
        hoverCollider2D = Hover(cols);
        if (!hoverCollider2D)
        {
            hoverCollider2D = Hover(FindObjectsOfType<Collider2D>());
        }
        if (hoverCollider2D)
        {
            onTrigger.Invoke(this);
        }
    }

    Collider2D Hover(Collider2D[] candidates)
    {
        if (candidates == null)
        {
            return null;
        }
        Collider2D own = GetComponent<Collider2D>();
        Vector2 pos = transform.position;
        Collider2D best = null;
        float bestScore = float.MaxValue;
        foreach (Collider2D c in candidates)
        {
            if (!c || !c.enabled || !c.gameObject.activeInHierarchy || Mine(c.transform))
            {
                continue;
            }
            Bounds b = c.bounds;
            bool inside = c.OverlapPoint(pos);
            if (!inside && !(own && own.enabled && Overlap(own.bounds, b)))
            {
                continue;
            }
            float score = (inside ? 0 : 1e6f) + Vector2.Distance(pos, b.center);
            if (score < bestScore)
            {
                best = c;
                bestScore = score;
            }
        }
        return best;
    }

    bool Mine(Transform t)
    {
        for (; t; t = t.parent)
        {
            if (t == transform)
            {
                return true;
            }
        }
        return false;
    }

    static bool Overlap(Bounds a, Bounds b)
    {
        return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
    }
}
