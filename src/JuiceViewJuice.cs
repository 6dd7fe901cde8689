/*
 * Draggable juice bottle for the juice popup. It forwards its zone entry to OnEnterZone with
 * itself as sender, lowers its juice image when poured, and opens its lid on drag start and shuts
 * it when the tool's return tween ends. InitLidPos fixes the lid paths and must run before the
 * first drag.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JuiceViewJuice : CollisionEnterTool
{
    public Image juice;
    public Image juiceTag;

    public Transform lid;

    public int index;

    public Action<JuiceViewJuice, Collider2D> OnEnterZone;

    private Vector3[] openPos;
    private Vector3[] closePos;

    private int m_cacheIndex;

    protected override void Start()
    {
        base.Start();

        OnDragStart+= () => {OpenLid(); };
        OnToolTweenOver += (obj) =>
        {
            CloseLid();
        };
    }

    protected override void enterZone(Collider2D col)
    {
        if (OnEnterZone != null)
            OnEnterZone(this, col);
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
    }

    public void InitLidPos()
    {
        // The paths are world positions taken from where the lid is now. Open lifts it 0.3 up,
        // then moves it to 0.8 down and 0.5 right of its start; close lifts it 0.3 and returns it
        // to its start.
        openPos = new Vector3[] { lid.position + Vector3.up * 0.3f,
            lid.position + Vector3.down * 0.8f + Vector3.right * 0.5f};
        closePos = new Vector3[] { lid.position + Vector3.up * 0.3f,
            lid.position};
    }

    public void PushJuice()
    {
        juice.transform.DOLocalMoveY(-40, 0.5f);
    }

    private void OpenLid()
    {
        lid.DOKill();
        // The sibling index is cached so CloseLid can restore the lid's draw order under the
        // bottle.
        m_cacheIndex = lid.GetSiblingIndex();
        lid.SetParent(drag.dragingParentNode);
        lid.DORotate(Vector3.zero, 0.3f);

        lid.DOPath(openPos, 0.3f, PathType.Linear, PathMode.Full3D,
                   10);
    }
    
    private void CloseLid()
    {
        lid.DOKill();

        lid.SetParent(transform);
        lid.SetSiblingIndex(m_cacheIndex);

        lid.DORotate(Vector3.zero, 0.3f);
        lid.DOPath(closePos, 0.3f, PathType.Linear, PathMode.Full3D,
                   10);
    }
}
