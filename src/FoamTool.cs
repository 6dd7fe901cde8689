using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tool that spreads foam on the face and then wipes it off. The foam is painted into
/// foamPainter (over the face) and measured by the PaintCompleteChecker on the same object.
/// onAddComplete fires once completePercent of the canvas is foamed; onRemoveComplete fires once
/// completePercent of that foam is wiped, and the rest is cleared.
/// </summary>
public class FoamTool : BaseTool
{
    public RenderTexturePainter foamPainter;
    public float foamSize = 0.3f;
    public float completePercent = 0.8f;

    public event Action onAddComplete;
    public event Action onRemoveComplete;

    PaintCompleteChecker m_checker;
    bool m_added;
    bool m_removed;
    float m_fullFoam;

    protected override void Start()
    {
        base.Start();
        m_checker = foamPainter.GetComponent<PaintCompleteChecker>();
        foamPainter.ResetCanvas();
        m_checker.Reset();
    }

    public void AddFoam(Vector3 worldPos)
    {
        if (m_added)
        {
            return;
        }
        foamPainter.paintType = RenderTexturePainter.PaintType.DrawLine;
        foamPainter.penColor = Color.white;
        foamPainter.brushSize = foamSize;
        Paint(worldPos);
        if (m_checker.progress >= completePercent)
        {
            m_added = true;
            m_fullFoam = m_checker.progress;
            foamPainter.EndDraw();
            if (onAddComplete != null)
            {
                onAddComplete();
            }
        }
    }

    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        if (!m_added || m_removed)
        {
            return;
        }
        foamPainter.paintType = RenderTexturePainter.PaintType.Erase;
        foamPainter.brushSize = radius;
        Paint(worldPos);
        if (m_checker.progress <= m_fullFoam * (1 - completePercent))
        {
            m_removed = true;
            foamPainter.ResetCanvas();
            m_checker.Reset();
            if (onRemoveComplete != null)
            {
                onRemoveComplete();
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        foamPainter.EndDraw();
        m_checker.EndDraw();
    }

    void Paint(Vector3 worldPos)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        foamPainter.Drawing(screenPos);
        m_checker.Drawing(screenPos);
    }
}
