/*
 * Controls the dustpan and the dust pieces under this object; a dust piece is any child with a
 * Collider2D. Sweeping a piece destroys its collider and parents it to the dustpan, so the floor
 * counts as clear once no child colliders remain. The dustpan waits off-screen, slides to
 * dustpanTar when sweeping starts and turns the dust colliders on only after it arrives. When
 * sweeping ends, it turns them off and slides away, waiting while canDisappearDustpan says a piece
 * is still flying in.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DiningRoomDust : MonoBehaviour 
{
    public Transform dustpan;
    public Transform dustpanTar;

    private Coroutine m_doDisappearDustpan;
    private Vector3 dustpanOrignalPos = Vector3.zero;
    private bool canDisappearDustpan = true;

	private void Start () 
    {
        // Parking spot three units to the right of the screen's middle-right point, off-screen.
        Vector2 v2 = Native2dScreenUtil.GetScreenMiddleRight();
        dustpanOrignalPos = new Vector3(v2.x + 3, v2.y, dustpan.position.z);
        dustpan.position = dustpanOrignalPos;
        canDisappearDustpan = true;
	}

    public void AppearDustpan()
    {
        // Cancels a pending retreat, so a quick re-drag keeps the pan on screen.
        if (m_doDisappearDustpan != null)
        {
            StopCoroutine(m_doDisappearDustpan);
        }
        
        // Kills any move in progress before heading to the target.
        dustpan.DOKill();
        dustpan.DOMove(dustpanTar.position, 0.5f).OnComplete(delegate()
        {
            // Dust can only be swept once the pan has arrived.
            UpdateCols(true);
        });
    }

    public void DisappearDustpan()
    {
        UpdateCols(false);
        m_doDisappearDustpan = StartCoroutine(DoDisappearDustpan());
    }

    /// <summary>
    /// Waits frame by frame until no piece is mid-flight, then slides out over 0.5 s.
    /// </summary>
    IEnumerator DoDisappearDustpan()
    {
        while (!canDisappearDustpan)
        {
            yield return 0;
        }
        dustpan.DOMove(dustpanOrignalPos, 0.5f);
        m_doDisappearDustpan = null;
    }

    public void DustMoveIntoDustpan(RubTool tool,Collider2D col)
    {
        var tran = col.transform;
        // Only the collider is destroyed: the piece stays visible but drops out of CheckDustClear
        // and UpdateCols.
        Destroy(col);
        tran.SetParent(dustpan);
        // Holds the pan in place until this piece's 0.5 s move-and-shrink into it completes.
        canDisappearDustpan = false;
        tran.DOLocalMove(Vector3.zero, 0.5f);
        tran.DOScale(Vector3.one * 0.5f, 0.5f).OnComplete(delegate()
        {
            canDisappearDustpan = true;
        });
    }

    public bool CheckDustClear()
    {
        Collider2D[] messCols = transform.GetComponentsInChildren<Collider2D>();
        return messCols == null || messCols.Length == 0;
    }

    private void UpdateCols(bool enabled)
    {
        Collider2D[] messCols = transform.GetComponentsInChildren<Collider2D>();
        if (messCols != null)
        {
            foreach (var messCol in messCols)
            {
                messCol.enabled = enabled;
            }
        }
    }
}
