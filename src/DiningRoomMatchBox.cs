/*
 * Match box that waits off screen, 3 units past the screen's middle-right edge. Appear slides it
 * to the screen's horizontal center and Disappear slides it back. While it is out, a finger hint
 * runs between the two marker transforms.
 */
using UnityEngine;
using DG.Tweening;

public class DiningRoomMatchBox : MonoBehaviour
{
    public Transform tipStartPos;
    public Transform tipEndPos;

    private FingerTips m_finger;

    private Vector3 m_orignalPos = Vector3.zero;

    private void Start()
    {
        var screenPos = Native2dScreenUtil.GetScreenMiddleRight();

        m_orignalPos = new Vector3(screenPos.x + 3, 
                                   transform.position.y,
                                   transform.position.z);
        transform.position = m_orignalPos;
    }

    public void Appear()
    {
        // Running tweens are killed first, so Appear and Disappear can interrupt each other
        // without two moves fighting.
        transform.DOKill();
        transform.DOMove(new Vector3(Native2dScreenUtil.GetScreenCenter().x,
                                     m_orignalPos.y,
                                     m_orignalPos.z), 0.5f)
                 .OnComplete(() => {
                     // A hint is created only when none exists, so repeated Appear calls do not
                     // stack hints; Disappear destroys it and clears the field.
                     if (m_finger == null)
                     {
                         m_finger = FingerTips.Create();
                         m_finger.showTips(tipStartPos.position,
                                           tipEndPos.position,
                                           0.5f,
                                           3);
                     }
                 });
    }

    public void Disappear()
    {
        transform.DOKill();
        transform.DOMove(m_orignalPos, 0.5f);

        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
    }
}
