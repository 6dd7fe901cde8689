/*
 * Holds a level button's id and lock state. showLocked stores the state and sets the Image on the
 * same GameObject to lockSprite or unlockSprite, and buttons count as locked until it is called
 * with false.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour
{
    private bool m_locked = true;

    public int levelId = 0;

    public Sprite lockSprite;
    public Sprite unlockSprite;

    public bool Locked
    {
        get
        {
            return m_locked;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void showLocked(bool islock)
    {
        m_locked = islock;
        GetComponent<Image>().sprite = m_locked ? lockSprite : unlockSprite;
    }
}
