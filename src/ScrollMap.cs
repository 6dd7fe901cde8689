/*
 * Scrolls a horizontal map by moving mapContent between two world-space x limits. updateBoundary
 * sets these limits 768 local units to either side of the content's current local x. Every move
 * goes through moveTo, which clamps to those limits and then tweens or snaps. The page width is
 * half the range, so page 0 sits at the maximum, page 1 in the middle and page 2 at the minimum.
 */
using UnityEngine;
using DG.Tweening;

public class ScrollMap : MonoBehaviour {
    public RectTransform mapContent;

    private float m_contentMinX;
    private float m_contentMaxX;

    void Start()
    {
        updateBoundary();
    }
    /// <summary>
    /// update when map content position changed
    /// </summary>
    public void updateBoundary()
    {
        // The limits are relative to where the content is when this runs; calling it after moving
        // the content shifts them. At local x 0 with parent scale 1, the limits are -768 and 768
        // and the page width is 768.
        float minLocalX = mapContent.localPosition.x - 768;
        float maxLocalX = mapContent.localPosition.x + 768;

        m_contentMinX = mapContent.parent.TransformPoint(new Vector3(minLocalX , 0 , 0)).x;
        m_contentMaxX = mapContent.parent.TransformPoint(new Vector3(maxLocalX , 0 , 0)).x;
        m_pageWidth=(m_contentMaxX-m_contentMinX)/2;
    }
    /// <summary>
    /// move map with target 
    /// </summary>
    /// <param name="targetPosX"></param>
    /// <param name="isTween"></param>
    /// <param name="time"></param>
    public void centerTarget(float targetPosX, bool isTween, float time = 1.0f)
    {
        // Shifts the content by minus targetPosX, so a point on the content at world x targetPosX
        // ends up at x 0, within the clamp.
        this.moveTo(mapContent.position.x - targetPosX, isTween, time);
    }
    /// <summary>
    /// move content to the border
    /// </summary>
    /// <param name="isTween"></param>
    /// <param name="time"></param>
    public void moveLeft(bool isTween, float time = 1.0f)
    {
        // Goes to the largest allowed x.
        this.moveTo(m_contentMaxX, isTween, time);
    }
    private float m_pageWidth = 0;
    public void moveToPage(int pageIndex , bool isTween , float time = 1.0f)
    {
        // Example: with limits -5 and 5 the page width is 5, so page 0 goes to 5, page 1 to 0,
        // page 2 to -5, and page 3 asks for -10, which is clamped to -5.
        this.moveTo(m_contentMaxX - m_pageWidth * pageIndex, isTween, time);
    }
    public void moveRight(bool isTween, float time = 1.0f)
    {
        this.moveTo(m_contentMinX, isTween, time);
    }

    private void moveTo(float contentX, bool isTween, float time)
    {
        if (contentX > m_contentMaxX)
        {
            contentX = m_contentMaxX;
        }
        else if (contentX < m_contentMinX)
        {
            contentX = m_contentMinX;
        }

        if (isTween)
        {
            // Killing the running move keeps two tweens from pulling the content at once.
            mapContent.DOKill();
            mapContent.DOMoveX(contentX, time);
        }
        else
        {
            mapContent.position = new Vector3(contentX, mapContent.position.y, mapContent.position.z);
        }
    }
}
