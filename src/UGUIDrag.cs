using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a tool with the pointer and hands begin, move, end and click to its BaseTool. A released
/// tool goes back home; the return re-enables canDrag and raises OnTweenOverAction. A drag switched
/// off is usable again at once after BackImmediate, and once home after BackPosition, unless its
/// tool switched it off when done.
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum DragBackEffect { TweenPosition, TweenScale }

    public Transform dragTarget;
    public Transform triggerPos;
    public Transform dragingParentNode;
    public bool canDrag = true;
    public DragBackEffect backEffect = DragBackEffect.TweenPosition;

    public event Action<UGUIDrag> OnTweenOverAction;

    internal bool offWhenDone;

    private const float BackTime = 0.3f;

    private BaseTool m_tool;
    private Transform m_originParent;
    private int m_siblingIndex;
    private Vector3 m_homePos;
    private Vector3 m_homeScale;
    private bool m_isDragging;
    private bool m_released;
    private Tween m_backTween;

    private BaseTool tool
    {
        get
        {
            if (m_tool == null)
                m_tool = GetComponentInParent<BaseTool>();
            return m_tool;
        }
    }

    void Awake()
    {
        if (dragTarget == null)
            dragTarget = transform;
        if (triggerPos == null)
            triggerPos = dragTarget;
    }

    void Start()
    {
        recordHome();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || !canDrag || m_isDragging)
            return;
        if (tool != null && !tool.beginDragAllowed())
            return;
        // A tool caught on its way back keeps the home it was going to.
        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }
        else
        {
            recordHome();
        }
        m_isDragging = true;
        m_released = false;
        if (dragingParentNode != null)
            dragTarget.SetParent(dragingParentNode, true);
        moveTo(eventData.position);
        if (tool != null)
            tool.dragBegin(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging || m_released || !enabled || !canDrag)
            return;
        moveTo(eventData.position);
        if (tool != null)
            tool.dragMove(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
            return;
        m_isDragging = false;
        restoreParent();
        if (tool != null)
            tool.dragEnd(this, eventData);
        if (!m_released && enabled && canDrag)
            BackPosition();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enabled || m_isDragging)
            return;
        if (tool != null)
            tool.click(eventData);
    }

    public void BackPosition()
    {
        if (m_isDragging)
            m_released = true;
        // A drag switched off for the tool's work is usable again once home; its end never came,
        // so none is left hanging.
        if (!enabled && !offWhenDone)
        {
            enabled = true;
            canDrag = false;
            m_isDragging = false;
        }
        restoreParent();
        if (m_backTween != null)
            m_backTween.Kill();
        if (backEffect == DragBackEffect.TweenScale)
        {
            dragTarget.localPosition = m_homePos;
            m_backTween = dragTarget.DOScale(m_homeScale, BackTime);
        }
        else
        {
            m_backTween = dragTarget.DOLocalMove(m_homePos, BackTime);
        }
        m_backTween.OnComplete(onBackOver);
    }

    public void BackImmediate()
    {
        if (m_isDragging)
            m_released = true;
        restoreParent();
        if (m_backTween != null)
        {
            m_backTween.Kill();
            m_backTween = null;
        }
        dragTarget.localPosition = m_homePos;
        dragTarget.localScale = m_homeScale;
        // Back home at once, the tool can be dragged again (the cinema glasses go on a second guest).
        enabled = true;
    }

    void onBackOver()
    {
        m_backTween = null;
        canDrag = true;
        if (OnTweenOverAction != null)
            OnTweenOverAction(this);
    }

    void recordHome()
    {
        m_originParent = dragTarget.parent;
        m_siblingIndex = dragTarget.GetSiblingIndex();
        m_homePos = dragTarget.localPosition;
        m_homeScale = dragTarget.localScale;
    }

    void restoreParent()
    {
        if (dragingParentNode != null && dragTarget.parent == dragingParentNode)
        {
            dragTarget.SetParent(m_originParent, true);
            dragTarget.SetSiblingIndex(m_siblingIndex);
        }
    }

    void moveTo(Vector2 screenPos)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
        dragTarget.position = new Vector3(world.x, world.y, dragTarget.position.z);
    }
}
