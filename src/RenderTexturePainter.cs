using UnityEngine;

/// <summary>
/// A wipeable layer (dirt, sand, oil) over this object's sprite. Nothing is drawn: the layer is a
/// grid of covered cells over the sprite's bounds (a unit square without a sprite), in the
/// object's own space, so it follows the object as it moves. Init() covers it fully; a WipeTool
/// clears the cells under its stroke. canvasAlpha is the layer's opacity, applied to the
/// SpriteRenderer's alpha.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    const int CELLS = 16;

    bool[] m_cells;
    int m_left;
    Bounds m_bounds;
    float m_alpha = 1;

    public float canvasAlpha
    {
        get { return m_alpha; }
        set
        {
            m_alpha = Mathf.Clamp01(value);
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr)
            {
                Color c = sr.color;
                c.a = m_alpha;
                sr.color = c;
            }
        }
    }

    /// <summary>
    /// The share of the layer still covered: 1 after Init, 0 once wiped clean.
    /// </summary>
    public float covered
    {
        get
        {
            if (m_cells == null)
            {
                Init();
            }
            return (float)m_left / m_cells.Length;
        }
    }

    public void Init()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        m_bounds = sr && sr.sprite ? sr.sprite.bounds : new Bounds(Vector3.zero, Vector3.one);
        m_cells = new bool[CELLS * CELLS];
        for (int i = 0; i < m_cells.Length; i++)
        {
            m_cells[i] = true;
        }
        m_left = m_cells.Length;
    }

    /// <summary>
    /// Clears the covered cells whose centres lie within radius of the stroke from a to b (world
    /// space) and returns how many.
    /// </summary>
    public int Wipe(Vector3 a, Vector3 b, float radius)
    {
        if (m_cells == null)
        {
            Init();
        }
        int n = 0;
        Vector3 min = m_bounds.min, size = m_bounds.size;
        Vector2 ab = new Vector2(b.x - a.x, b.y - a.y);
        for (int i = 0; i < m_cells.Length; i++)
        {
            if (!m_cells[i])
            {
                continue;
            }
            Vector3 c = transform.TransformPoint(new Vector3(min.x + size.x * (i % CELLS + 0.5f) / CELLS,
                min.y + size.y * (i / CELLS + 0.5f) / CELLS, 0));
            Vector2 ac = new Vector2(c.x - a.x, c.y - a.y);
            float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(ac, ab) / ab.sqrMagnitude) : 0;
            if ((ac - ab * t).sqrMagnitude <= radius * radius)
            {
                m_cells[i] = false;
                m_left--;
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// Clears what is left of the layer.
    /// </summary>
    public void Clear()
    {
        m_cells = new bool[CELLS * CELLS];
        m_left = 0;
    }
}
