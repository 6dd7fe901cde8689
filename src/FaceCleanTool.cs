/*
 * A two-phase face washing tool. While m_tip is 0, dragging adds foam. When onAddComplete fires,
 * FinishTip switches to the towel sprites, raises OnFoamFinished and sets m_tip to 1. From then
 * on, dragging removes foam and paints every painter canvas and its checker. When onRemoveComplete
 * fires, the canvases are hidden and FinishTool returns the tool before finishing it.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class FaceCleanTool : FoamTool {
    public Sprite towelIcon;
    public Sprite towelUse;
    public List<RenderTexturePainter> painterCanvas;

    public float removeRadius = 0.2f;

    public event Action<FaceCleanTool> OnFoamFinished;

    /// <summary>
    /// Parallel to painterCanvas by index. Every canvas needs a PaintCompleteChecker component,
    /// because the checker is used without a null check.
    /// </summary>
    private List<PaintCompleteChecker> m_checkers = new List<PaintCompleteChecker>();

    private int m_tip = 0;

    protected override void Start()
    {
        base.Start();
        onAddComplete += FinishTip;
        onRemoveComplete += FinishTool;
        foreach(var p in painterCanvas)
        {
            PaintCompleteChecker checker = p.GetComponent<PaintCompleteChecker>();
            checker.Reset();
            m_checkers.Add(checker);
        }
    }

    bool m_guided = false;

    protected override void OnDragTool(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        if(m_tip == 0)
        {
            AddFoam(drag.triggerPos.position);
        }
        else
        {
            RemoveFoam(drag.triggerPos.position, removeRadius);
            // Falls back to dragTarget when triggerPos is unset. Despite its name, worldPos holds
            // a screen-space point from WorldToScreenPoint.
            Transform actTrans = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
            Vector3 worldPos = Camera.main.WorldToScreenPoint(actTrans.position);
            for (int i = 0; i < painterCanvas.Count; ++i)
            {
                painterCanvas[i].Drawing(worldPos);
                m_checkers[i].Drawing(worldPos);
            }
        }
        
    }

    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        // EndDraw runs only in the towel phase, matching the phase in which Drawing is called.
        if(m_tip == 1)
        {
            for (int i = 0; i < painterCanvas.Count; ++i)
            {
                painterCanvas[i].EndDraw();
                m_checkers[i].EndDraw();
            }
        }
    }

    public void FinishTip()
    {
        // Dragging is blocked until the return tween ends, and this handler then turns it back on.
        m_drag.OnTweenOverAction += (UGUIDrag obj) => obj.canDrag = true;
        m_tool_default_sprite = towelIcon;
        tool_used_sprite = towelUse;
        m_drag.canDrag = false;
        m_drag.BackPosition();
        if (OnFoamFinished != null)
            OnFoamFinished(this);
        // OnFoamFinished is raised while m_tip is still 0, and only then does the phase advance.
        m_tip++;
        showToolParticles(transform.position);
        onRemoveComplete += () =>
        {
            foreach (var p in painterCanvas)
                p.gameObject.SetActive(false);
        };
        
    }

    void FinishTool()
    {
        // Finishing waits until the return tween ends. The sounds and the used sprite are cleared
        // before finishTool runs.
        drag.OnTweenOverAction += (obj) =>
        {
            drag.canDrag = false;
            startDragSound = null;
            clickToolSound = null;
            tool_used_sprite = null;
            finishTool();
        };
        drag.BackPosition();
    }
}
