using UnityEngine;

/// <summary>
/// A paint canvas over the object's Collider2D (else Renderer) bounds. What is painted is kept in
/// a GridSize x GridSize record of colours (row 0 at the bottom); the render texture and material
/// stand for the picture, which nothing here renders.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public enum PaintType
    {
        DrawLine,
        DrawColorfulLine,
        Erase,
    }

    const int GridSize = 64;

    public PaintType paintType = PaintType.DrawLine;
    public Color penColor = Color.white;
    /// <summary>Brush radius in world units.</summary>
    public float brushSize = 0.2f;
    public Texture sourceTexture;

    public bool isInited { get; private set; }
    public RenderTexture renderTexture { get; private set; }
    public Material canvasMat { get; private set; }

    static readonly Color[] m_rainbow = {
        new Color(1f, 0f, 0f), new Color(1f, 0.5f, 0f), new Color(1f, 1f, 0f), new Color(0f, 1f, 0f),
        new Color(0f, 1f, 1f), new Color(0f, 0f, 1f), new Color(0.6f, 0f, 1f),
    };

    Color[] m_pixels;
    bool m_drawing;
    Vector2 m_lastUV;
    int m_dabCount;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        renderTexture = new RenderTexture(GridSize, GridSize, 0);
        canvasMat = new Material(Shader.Find("Sprites/Default"));
        canvasMat.mainTexture = renderTexture;
        m_pixels = new Color[GridSize * GridSize];
        m_drawing = false;
        isInited = true;
    }

    /// <summary>The painted record, GridSize x GridSize, row by row from the bottom.</summary>
    public Color[] pixels
    {
        get
        {
            if (!isInited)
            {
                Init();
            }
            return m_pixels;
        }
    }

    public void ResetCanvas()
    {
        if (!isInited)
        {
            Init();
        }
        for (int i = 0; i < m_pixels.Length; i++)
        {
            m_pixels[i] = Color.clear;
        }
        m_drawing = false;
    }

    /// <summary>
    /// Paints at a screen point, joining it to the last point of the stroke. A point off the
    /// canvas ends the stroke unless drawOutside is set.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null, bool drawOutside = false)
    {
        if (!isInited)
        {
            Init();
        }
        if (camera == null)
        {
            camera = Camera.main;
        }
        Bounds area = GetArea();
        Vector2 uv = ToUV(camera.ScreenToWorldPoint(screenPos), area);
        bool inside = uv.x >= 0 && uv.x <= 1 && uv.y >= 0 && uv.y <= 1;
        if (!inside && !drawOutside)
        {
            m_drawing = false;
            return;
        }

        float rx = brushSize / area.size.x;
        float ry = brushSize / area.size.y;
        if (m_drawing)
        {
            // Dabs every half brush along the segment so the line has no gaps.
            float step = Mathf.Min(rx, ry) * 0.5f;
            int count = Mathf.CeilToInt(Vector2.Distance(m_lastUV, uv) / step);
            for (int i = 1; i <= count; i++)
            {
                Dab(Vector2.Lerp(m_lastUV, uv, (float)i / count), rx, ry);
            }
        }
        else
        {
            Dab(uv, rx, ry);
        }
        m_lastUV = uv;
        m_drawing = true;
    }

    public void EndDraw()
    {
        m_drawing = false;
    }

    void Dab(Vector2 uv, float rx, float ry)
    {
        Color color = Color.clear;
        if (paintType == PaintType.DrawLine)
        {
            color = penColor;
        }
        else if (paintType == PaintType.DrawColorfulLine)
        {
            color = m_rainbow[(m_dabCount / 4) % m_rainbow.Length];
        }
        m_dabCount++;

        int minX = Mathf.Max(0, Mathf.FloorToInt((uv.x - rx) * GridSize));
        int maxX = Mathf.Min(GridSize - 1, Mathf.FloorToInt((uv.x + rx) * GridSize));
        int minY = Mathf.Max(0, Mathf.FloorToInt((uv.y - ry) * GridSize));
        int maxY = Mathf.Min(GridSize - 1, Mathf.FloorToInt((uv.y + ry) * GridSize));
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                float dx = ((x + 0.5f) / GridSize - uv.x) / rx;
                float dy = ((y + 0.5f) / GridSize - uv.y) / ry;
                if (dx * dx + dy * dy <= 1)
                {
                    m_pixels[y * GridSize + x] = color;
                }
            }
        }
    }

    Bounds GetArea()
    {
        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            return col.bounds;
        }
        return GetComponent<Renderer>().bounds;
    }

    static Vector2 ToUV(Vector3 worldPos, Bounds area)
    {
        return new Vector2((worldPos.x - area.min.x) / area.size.x, (worldPos.y - area.min.y) / area.size.y);
    }
}
