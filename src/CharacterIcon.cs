/*
 * Moves a transform along an ordered list of key points, one neighbouring index at a time.
 * moveToIndex checks the target and then either snaps there or starts a chain of DOTween moves.
 * Each move ends on the adjacent point, updates the current index in its completion callback, and
 * calls doMove again until the target is reached; then Moving is cleared and OnMoveEnd fires.
 * keyPoints must be assigned before any move, and until then calls are ignored, as are
 * out-of-range indices.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CharacterIcon : MonoBehaviour
{
    private Vector3[] m_keyPoints;

    private bool m_moving;

    /// <summary>
    /// -1 means not yet on any key point. A gradual move from -1 to index 2 visits points 0, 1 and
    /// 2 in turn.
    /// </summary>
    private int m_currentIndex = -1;

    public event Action OnMoveEnd;

    public Vector3[] keyPoints
    {
        set
        {
            m_keyPoints = value;
        }
    }

    public bool Moving
    {
        get
        {
            return m_moving;
        }
    }

    public int CurrentIndex
    {
        get
        {
            return m_currentIndex;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public void moveToIndex(int index, bool immediate)
    {
        if (m_keyPoints == null || index < 0 || index >= m_keyPoints.Length)
            return;

        if (immediate)
        {
            // A snap sets the index directly and neither changes Moving nor raises OnMoveEnd.
            doMoveImmediately(index);
        }
        else
        {
            m_moving = true;
            doMove(index);
        }
    }


    private void doMove(int index)
    {
        int nextIndex = m_currentIndex;
        if (m_currentIndex < index)
        {
            nextIndex = m_currentIndex + 1;
        }
        else if (m_currentIndex > index)
        {
            nextIndex = m_currentIndex - 1;
        }

        // When nextIndex equals the current index, the target has been reached (or was already
        // reached), so the else branch ends the walk.
        if (nextIndex != m_currentIndex)
        {
            Vector3 pos = m_keyPoints[nextIndex] - transform.position;
            // Only X and Y count toward the distance, so a Z difference does not lengthen the
            // tween.
            float a = pos.x * pos.x + pos.y * pos.y;
            // Duration is 0.2 s per unit of XY distance: a 10-unit step takes 2 s.
            float t = Mathf.Sqrt(a) * 0.2f;

            transform.DOMove(m_keyPoints[nextIndex], t).SetEase(Ease.Linear).OnComplete(() =>
            {
                m_currentIndex = nextIndex;
                doMove(index);
            });
        }
        else
        {
            m_moving = false;
            if (OnMoveEnd != null)
                OnMoveEnd();
        }
    }

    private void doMoveImmediately(int index)
    {
        transform.position = m_keyPoints[index];
        m_currentIndex = index;
    }
}
