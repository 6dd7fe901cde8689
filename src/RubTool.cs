using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Counts rubs per target collider name: each drag move over a collider is one rub (OnRub), and
/// the rub that reaches rubCount ends that collider (OnRubEnd, OnRubSuccessEvent); later rubs on
/// it are not counted.
/// </summary>
public class RubTool : CollisionTriggerTool
{
    public int rubCount = 10;
    public AudioClip rubSound;
    public bool resetOnStart = false;
    public bool UpdateColsStartDrag = true;

    public Dictionary<string, int> rubedCountDic = new Dictionary<string, int>();

    public event Action<RubTool, Collider2D> OnRubSuccessEvent;

    private string m_rubSoundId;

    /// <summary>
    /// The rubs counted so far for that collider name; a new name is entered with 0.
    /// </summary>
    public int getCount(string colliderName)
    {
        int count;
        if (!rubedCountDic.TryGetValue(colliderName, out count))
            rubedCountDic[colliderName] = 0;
        return count;
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        if (resetOnStart)
            ResetStatus();
        if (UpdateColsStartDrag)
            updateContainer();
        base.OnDragToolBegin(drag, eventData);
    }

    protected override void OnToolHover(Collider2D[] hoverObjs)
    {
        base.OnToolHover(hoverObjs);
        foreach (Collider2D col in hoverObjs)
        {
            int count = getCount(col.name);
            if (count >= rubCount)
                continue;
            rubedCountDic[col.name] = count + 1;
            if (rubSound != null && string.IsNullOrEmpty(m_rubSoundId))
                m_rubSoundId = AudioManager.Instance.PlayMusic(rubSound, 1f, true);
            OnRub(col);
            if (count + 1 >= rubCount)
                OnRubEnd(col);
        }
    }

    protected override void OnToolHoverOut()
    {
        base.OnToolHoverOut();
        if (!string.IsNullOrEmpty(m_rubSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_rubSoundId);
            m_rubSoundId = null;
        }
    }

    protected virtual void OnRub(Collider2D col)
    {
    }

    protected virtual void OnRubEnd(Collider2D col)
    {
        if (OnRubSuccessEvent != null)
            OnRubSuccessEvent(this, col);
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        rubedCountDic.Clear();
    }
}
