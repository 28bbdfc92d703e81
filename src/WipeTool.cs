using System;
using UnityEngine;

/// <summary>
/// Wipes its painters while the SpriteDrag on its object drags it (without one it does nothing):
/// each frame the cells within radius of the stroke its position made are cleared, and the
/// particles of each painter wiped play. A painter with CLEAN of it wiped counts as clean and the
/// rest is cleared. Progress (the wiped share over all painters, 0..1) goes out as
/// "EVENT_UIEVENT_SET_PROGRESS" when it changes, and onComplete fires once all are clean.
/// "BEACH_WIPE_ABOUT" (painter index, 0, 1, 2) goes out once each as a painter passes 1/4, 2/4
/// and 3/4 wiped: the shell hunt's rake uncovers one shell of that row at each step.
/// startDragSound and endDragSound play at drag start and end, dragingToolSound loops between,
/// on an AudioSource of the object.
/// isDeletePainters is erase mode. False is the drawing mode (a brush laying the layer on); with
/// nothing drawn here both measure the share the tool has passed over, so they behave the same.
/// </summary>
public class WipeTool : MonoBehaviour
{
    const float CLEAN = 0.9f;
    const int ABOUT_STEPS = 3;

    public RenderTexturePainter[] painters = new RenderTexturePainter[9];
    public ParticleSystem[] particles = new ParticleSystem[9];
    public bool isDeletePainters = true;
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    // The eraser's radius around the tool's position, in world units.
    public float radius = 0.5f;

    public event Action onComplete;

    bool m_dragging;
    bool m_done;
    Vector3 m_last;
    int[] m_about;

    void Update()
    {
        SpriteDrag drag = GetComponent<SpriteDrag>();
        bool dragging = drag && drag.isDragging;
        bool was = m_dragging;
        if (dragging != was)
        {
            m_dragging = dragging;
            Sounds(dragging);
            if (dragging)
            {
                m_last = transform.position;
            }
        }
        // The release frame still wipes the last stroke.
        if (dragging || was)
        {
            Vector3 from = m_last;
            m_last = transform.position;
            Wipe(from, m_last);
        }
    }

    void Sounds(bool start)
    {
        AudioSource source = GetComponent<AudioSource>();
        if (!source)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.Stop();
        if (start && dragingToolSound)
        {
            source.clip = dragingToolSound;
            source.loop = true;
            source.Play();
        }
        AudioClip clip = start ? startDragSound : endDragSound;
        if (clip)
        {
            source.PlayOneShot(clip);
        }
        if (!start && particles != null)
        {
            foreach (ParticleSystem ps in particles)
            {
                if (ps)
                {
                    ps.Stop();
                }
            }
        }
    }

    void Wipe(Vector3 a, Vector3 b)
    {
        if (painters == null)
        {
            return;
        }
        if (m_about == null || m_about.Length != painters.Length)
        {
            m_about = new int[painters.Length];
        }
        bool changed = false;
        int count = 0;
        float sum = 0;
        for (int i = 0; i < painters.Length; i++)
        {
            RenderTexturePainter p = painters[i];
            if (!p)
            {
                continue;
            }
            count++;
            if (p.Wipe(a, b, radius) > 0)
            {
                changed = true;
                ParticleSystem ps = particles != null && i < particles.Length ? particles[i] : null;
                if (ps && !ps.isPlaying)
                {
                    ps.Play();
                }
                if (1 - p.covered >= CLEAN)
                {
                    p.Clear();
                }
                while (m_about[i] < ABOUT_STEPS && 1 - p.covered >= (m_about[i] + 1f) / (ABOUT_STEPS + 1))
                {
                    m_about[i]++;
                    Messenger.Broadcast<int, int>("BEACH_WIPE_ABOUT", i, m_about[i] - 1);
                }
            }
            sum += 1 - p.covered;
        }
        if (!changed)
        {
            return;
        }
        float progress = sum / count;
        Messenger.Broadcast<float>("EVENT_UIEVENT_SET_PROGRESS", progress);
        // A handler may destroy this tool: nothing runs after it.
        bool done = progress >= 1;
        if (done && !m_done)
        {
            m_done = true;
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        m_done = done;
    }
}
