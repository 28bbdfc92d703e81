using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags this sprite with the finger (or mouse). A press on its own enabled Collider2D starts the
/// drag when it is the topmost draggable one under the finger (one drag at a time), then the
/// events fire in order: OnPrevBeginDragAction, OnBeginDragAction, OnDragAction on each move,
/// OnEndDragAction on release. The grab offset is kept and z is not changed; a SpriteDragLine on
/// the object keeps it on its segment. Once started the drag goes on even if the collider is
/// removed. Disabling the component (or its object) stops a drag at once, with no end event and
/// no move back. Only objects on the Default layer are dragged: a locked drag icon
/// (UIToolIconButton) is moved there when unlocked.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public enum DragBackEffect
    {
        TweenPosition
    }

    public event Action<SpriteDrag> OnPrevBeginDragAction;
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    // Would refuse a drag that starts over UGUI. Nothing here raycasts UGUI, so no UI is ever
    // under the finger and this flag changes nothing.
    public bool dragCheckUGUI;
    // On release, tween back to where the drag began (DOMove over backDuring with tweenEase).
    public bool releaseAutoBack;
    public DragBackEffect backEffect = DragBackEffect.TweenPosition;
    public float backDuring = 0.5f;
    public Ease tweenEase = Ease.Linear;

    public bool isDragging { get; private set; }

    static SpriteDrag s_current;
    Vector2 m_offset;
    Vector3 m_startPos;
    float m_backEnd = -1;

    void Update()
    {
        Vector2 screen;
        int phase = SpriteLayerInputManager.ReadPointer(out screen);
        if (phase == 0 || Camera.main == null)
        {
            return;
        }
        Vector2 world = SpriteLayerInputManager.ToWorld(screen);
        if (!isDragging)
        {
            if (phase == 1 && (s_current == null || !s_current.isDragging))
            {
                Collider2D c = SpriteLayerInputManager.Topmost(world, Draggable);
                if (c)
                {
                    c.GetComponent<SpriteDrag>().Begin(world);
                }
            }
            return;
        }
        Vector3 p = new Vector3(world.x + m_offset.x, world.y + m_offset.y, transform.position.z);
        SpriteDragLine line = GetComponent<SpriteDragLine>();
        if (line && line.enabled)
        {
            p = line.Project(p);
        }
        if (p != transform.position)
        {
            transform.position = p;
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
        }
        if (phase == 3 && isDragging)
        {
            End();
        }
    }

    static bool Draggable(Collider2D c)
    {
        SpriteDrag d = c.GetComponent<SpriteDrag>();
        return d && d.enabled && d.gameObject.layer == 0;
    }

    void Begin(Vector2 world)
    {
        // A grab while the last move back is still running stops it.
        if (Time.time < m_backEnd)
        {
            transform.DOKill();
        }
        s_current = this;
        isDragging = true;
        if (OnPrevBeginDragAction != null)
        {
            OnPrevBeginDragAction(this);
        }
        if (!isDragging)
        {
            return;
        }
        m_startPos = transform.position;
        m_offset = new Vector2(m_startPos.x - world.x, m_startPos.y - world.y);
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    void End()
    {
        isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        if (this && enabled && releaseAutoBack && backEffect == DragBackEffect.TweenPosition)
        {
            m_backEnd = Time.time + backDuring;
            transform.DOMove(m_startPos, backDuring).SetEase(tweenEase);
        }
    }

    void OnDisable()
    {
        isDragging = false;
    }
}
