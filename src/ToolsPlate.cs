using UnityEngine;
using DG.Tweening;

/// <summary>
/// The level's main tool plate. Each child holding tools is one slot of the level's tool list.
/// It starts hidden hideOffsetX local units aside and slides back to its layout spot.
/// </summary>
public class ToolsPlate : MonoBehaviour
{
    public float hideOffsetX = -300;

    private float m_showX;

    void Start()
    {
        m_showX = transform.localPosition.x;
        transform.localPosition += new Vector3(hideOffsetX, 0, 0);
    }

    public void PopTools()
    {
        transform.DOKill();
        transform.DOLocalMoveX(m_showX, 1).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
    }

    public void HideTools(float delay = 0)
    {
        transform.DOKill();
        transform.DOLocalMoveX(m_showX + hideOffsetX, 1).SetDelay(delay);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, delay);
    }
}
