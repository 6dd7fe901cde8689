using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cinema's glasses repair: the player drags each broken piece (a FixPiece) back onto its
/// outline (the piece's collidersContainer). A placed piece is hidden and its outline shown in
/// full; when every piece is placed, OnSuccess is raised and the pop-up hides.
/// </summary>
public class GlassesFixView : PopView
{
    public List<FixPiece> pieces;

    public event System.Action OnSuccess;

    int m_fixedCount;

    protected override void Start()
    {
        base.Start();
        foreach (var piece in pieces)
        {
            piece.OnFixed += OnPieceFixed;
        }
    }

    void OnPieceFixed(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.enabled = false;
        tool.gameObject.SetActive(false);
        tool.collidersContainer.GetComponent<Image>().color = Color.white;
        AudioManager.Instance.PlaySoundEffect("UI/Click");
        m_fixedCount++;
        if (m_fixedCount == pieces.Count)
        {
            if (OnSuccess != null)
            {
                OnSuccess();
            }
            hide();
        }
    }
}
