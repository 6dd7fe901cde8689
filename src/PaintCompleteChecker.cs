using UnityEngine;

/// <summary>
/// Reports which part of the RenderTexturePainter on the same object has been painted: progress
/// is the share of its record that is not blank, measured on Reset and after each stroke step.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public float progress { get; private set; }

    RenderTexturePainter m_painter;

    public void Reset()
    {
        m_painter = GetComponent<RenderTexturePainter>();
        Measure();
    }

    /// <summary>Called after the painter has drawn at screenPos.</summary>
    public void Drawing(Vector3 screenPos)
    {
        Measure();
    }

    public void EndDraw()
    {
        Measure();
    }

    void Measure()
    {
        Color[] pixels = m_painter.pixels;
        int painted = 0;
        for (int i = 0; i < pixels.Length; i++)
        {
            if (pixels[i].a > 0)
            {
                painted++;
            }
        }
        progress = (float)painted / pixels.Length;
    }
}
