using System;
using UnityEngine;

/// <summary>
/// Touch input on 2D sprites. It sits on the object that receives the events (a view, the home
/// page UI) and each frame reads the first finger, or the mouse, and finds the collider under it
/// through Camera.main (the one drawn on top when several). It sends, by SendMessage to its own
/// object: OnDown on press, OnUp on release, then OnClick when the release is on the object that
/// was pressed and the finger did not drag. GameManager.canClick gates nothing here: it is false
/// while a BabyCare mini game is open, and that mini game is played by these taps.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    /// <summary>
    /// pressObject: the collider object under the finger at press time (null when none).
    /// pointerOnObject: the one under the finger now (at release for OnUp and OnClick).
    /// </summary>
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
    }

    // A press that moves farther than this, in screen pixels, is a drag and gives no click
    // (Unity's EventSystem drag threshold).
    const float DRAG_THRESHOLD = 10f;

    GameObject m_press;
    bool m_down;
    bool m_dragged;
    Vector2 m_downPos;

    void Update()
    {
        Vector2 screen;
        int phase = ReadPointer(out screen);
        if (phase == 0 || Camera.main == null)
        {
            return;
        }
        if (phase == 1)
        {
            m_down = true;
            m_dragged = false;
            m_downPos = screen;
            m_press = ObjectAt(screen);
            Send("OnDown", new TouchEvent { pressObject = m_press, pointerOnObject = m_press });
            return;
        }
        if (!m_down)
        {
            return;
        }
        if ((screen - m_downPos).magnitude > DRAG_THRESHOLD)
        {
            m_dragged = true;
        }
        if (phase == 3)
        {
            m_down = false;
            TouchEvent evt = new TouchEvent { pressObject = m_press, pointerOnObject = ObjectAt(screen) };
            Send("OnUp", evt);
            if (!m_dragged && m_press != null && evt.pointerOnObject == m_press)
            {
                Send("OnClick", evt);
            }
        }
    }

    void Send(string message, TouchEvent evt)
    {
        SendMessage(message, evt, SendMessageOptions.DontRequireReceiver);
    }

    static GameObject ObjectAt(Vector2 screen)
    {
        Collider2D c = Topmost(ToWorld(screen), null);
        return c ? c.gameObject : null;
    }

    /// <summary>
    /// The first finger, or the mouse: 0 up, 1 pressed this frame, 2 held, 3 released this frame.
    /// </summary>
    internal static int ReadPointer(out Vector2 screen)
    {
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            screen = t.position;
            if (t.phase == TouchPhase.Began)
            {
                return 1;
            }
            return t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled ? 3 : 2;
        }
        screen = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            return 1;
        }
        if (Input.GetMouseButtonUp(0))
        {
            return 3;
        }
        return Input.GetMouseButton(0) ? 2 : 0;
    }

    internal static Vector2 ToWorld(Vector2 screen)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
    }

    /// <summary>
    /// The collider under a world point (that passes the filter) drawn on top: the highest
    /// sortingOrder of its SpriteRenderer (one without any comes last), then the nearest to the
    /// camera.
    /// </summary>
    internal static Collider2D Topmost(Vector2 world, Func<Collider2D, bool> filter)
    {
        Collider2D best = null;
        int bestOrder = 0;
        float bestZ = 0;
        foreach (Collider2D c in Physics2D.OverlapPointAll(world))
        {
            if (filter != null && !filter(c))
            {
                continue;
            }
            SpriteRenderer sr = c.GetComponentInChildren<SpriteRenderer>();
            int order = sr ? sr.sortingOrder : int.MinValue;
            float z = c.transform.position.z;
            if (best == null || order > bestOrder || (order == bestOrder && z < bestZ))
            {
                best = c;
                bestOrder = order;
                bestZ = z;
            }
        }
        return best;
    }
}
