/*
 * Runs a plate sprite that slides in from its side of the screen with a small bounce, holds a row
 * of sprites placed one by one, and slides back out. Start must run first: it reads the plate's
 * SpriteRenderer width and the screen corners to fix the shown and hidden x positions, and both
 * showPlate and setSpriteInPlate depend on them. showPlate and hidePlate share m_isShowing, so a
 * repeated call in the same state returns at once. setSpriteInPlate spaces clones of emptySprite
 * evenly across the plate up to the capacity, and Update spins the newest clone while its drop
 * effect runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class Plate : MonoBehaviour
{
    public Transform emptySprite;
    public Transform spritesLayer;
    [HeaderAttribute("Call Functions")]
    [SerializeField]
    protected UnityEvent m_OnShow = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnHide = new UnityEvent();
    public UnityEvent OnShowPlate
    {
        get { return m_OnShow; }
    }
    public UnityEvent OnHidePlate
    {
        get { return m_OnHide; }
    }
    public enum PlateType
    {
        Left,
        Right
    }
    public PlateType plateType;
    public event System.Action OnShowEnd;
    
    /// <summary>
    /// Write-only slot count, 1 by default; the slot spacing divides the plate width by this value
    /// plus one.
    /// </summary>
    private int m_capacy = 1;
    public int capacy
    {
        set { m_capacy = value; }
    }
    private bool m_isShowing = false;
    public bool isShowing
    {
        get
        {
            return m_isShowing;
        }
    }
    private bool m_isShowEnd = false;
    public bool isShowEnd
    {
        get 
        {
            return m_isShowEnd;
        }
    }
    private bool m_showSetSpriteEffect = false;
    public bool showSetSpriteEffect
    {
        set
        {
            m_showSetSpriteEffect = value;
        }
    }
    private event System.Action OnSetSpriteEnd;

    private float plateWidth = 0;
    private float desinationX;
    private float hideX;
    private Sequence m_showSequence;
    void Start()
    {
        SpriteRenderer spriteRender = this.gameObject.GetComponent<SpriteRenderer>();
        plateWidth = spriteRender.bounds.size.x;
        if (plateType == PlateType.Left)
        {
            // Example: with the bottom-left corner at x = -5 and a plate 2 wide, the plate rests
            // at -5 + 1 + 0.5 = -3.5, half a unit inside the edge, and hides at -6, just past the
            // screen edge.
            desinationX = Native2dScreenUtil.GetScreenBottomLeft().x + plateWidth / 2 + 0.5f;
            hideX = Native2dScreenUtil.GetScreenBottomLeft().x - plateWidth / 2;
        }
        else
        {
            desinationX = Native2dScreenUtil.GetScreenBottomRight().x - plateWidth / 2 - 0.5f;
            hideX = Native2dScreenUtil.GetScreenBottomRight().x + plateWidth / 2;
        }
    }
    /// <summary>
    /// One-based index of the next free slot; removePlateContents resets it to 1.
    /// </summary>
    private int placeIndex = 1;
    public void showPlate()
    {
        if (m_isShowing)
        {
            return;
        }
        m_isShowing = true;
        m_isShowEnd = false;
        this.removePlateContents();
        // The overshoot sign points toward the screen centre, so a left plate overshoots to the
        // right and a right plate to the left.
        float r = plateType == PlateType.Left ? 0.4f : -0.4f;
        // Stops any hide slide still running, so its OnComplete does not clear the contents of the
        // plate now showing.
        transform.DOKill();

        Sequence showSequece = m_showSequence = DOTween.Sequence(); ;
        // Slide in, overshoot inward by 0.4 and settle back, giving a small bounce of 0.8 seconds in
        // total.
        showSequece.Append(transform.DOMoveX(desinationX , 0.5f).SetEase(Ease.InSine));
        showSequece.Append(transform.DOMoveX(desinationX + r , 0.2f));
        showSequece.Append(transform.DOMoveX(desinationX , 0.1f));
        // OnShowEnd handlers run before m_isShowEnd is set, so they still read isShowEnd as false.
        showSequece.Play().OnComplete(delegate () {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }
            m_isShowEnd = true;
        });

        // Raised as soon as the slide starts, not when it ends.
        m_OnShow.Invoke();
    }
    public void hidePlate()
    {
        if (!m_isShowing)
        {
            return;
        }
        m_isShowing = false;
        // A show still sliding in is killed so it cannot fight the slide-out.
        m_showSequence.Kill();
        // Contents are only destroyed once the one-second slide-out ends, so they stay visible
        // while the plate leaves.
        transform.DOMoveX(hideX, 1).OnComplete(delegate () {
            this.removePlateContents();
        });

        m_OnHide.Invoke();
    }
    /// <summary>
    /// Degrees added per frame, not per second, so the spin speed follows the frame rate: 30
    /// degrees at 60 fps is 1800 degrees a second.
    /// </summary>
    private float m_rotateZ = 30.0f;
    void Update()
    {
        if (m_startRotate)
        {
            roatateAlways();
        }
    }
    private bool m_startRotate = false;
    private void roatateAlways()
    {
        if (m_currentSprite == null)
        {
            return;
        }
        m_currentSprite.Rotate(new Vector3(0, 0, m_rotateZ));
    }
    private void removePlateContents()
    {
        // DestroyImmediate lowers childCount at once; Unity's deferred Destroy would not, and this
        // loop would never end.
        while (spritesLayer.childCount > 0 )
        {
            DestroyImmediate(spritesLayer.GetChild(0).gameObject);
        }
        placeIndex = 1;
    }
	private Transform m_currentSprite = null;
    public void setSpriteInPlate(Sprite placeSprite, System.Action setEnd)
    {
        if (placeIndex <= m_capacy)
        {
            this.OnSetSpriteEnd = setEnd;
            // Example: a plate 3 wide with capacity 2 gives step 1, so slot 1 lands at desinationX
            // - 0.5 and slot 2 at desinationX + 0.5. Slots are measured from the resting x, not
            // the current x, so a sprite placed mid-slide still lands on its final spot.
            float step = plateWidth / (m_capacy + 1);
            float bornX = desinationX - plateWidth / 2 + step * (placeIndex);
            Vector3 position = new Vector3(bornX, emptySprite.position.y, emptySprite.position.z);
            GameObject place = (GameObject) Instantiate(emptySprite.gameObject, position, emptySprite.rotation);
            SpriteRenderer tempSpriteRenderer = place.GetComponent<SpriteRenderer>();
            // When the clone has no SpriteRenderer, the method returns without advancing
            // placeIndex or calling setEnd.
            if (tempSpriteRenderer == null)
            {
                return;
            }
            tempSpriteRenderer.sprite = placeSprite;
            place.transform.SetParent(spritesLayer);
            // With the effect on, the clone starts 1.5 units above its slot, falls into it over
            // 0.5 s while Update spins it, and then has its rotation reset before setEnd runs.
            // Only one sprite is tracked, so a second placement during a drop takes over the spin.
            if (m_showSetSpriteEffect)
            {
                m_currentSprite = place.transform;
                m_startRotate = true;
                place.transform.position = new Vector3(position.x, position.y + 1.5f, position.z);
                place.transform.DOMove(position, 0.5f).OnComplete(delegate ()
                {
                    m_startRotate = false;
                    place.transform.localEulerAngles = Vector3.zero;
					m_currentSprite = null;
                    if (setEnd != null)
                    {
                        setEnd();
                    }
                });
            }
            else
            {
                // Without the effect, the callback runs at once, before placeIndex is advanced.
                if (OnSetSpriteEnd != null)
                {
                    OnSetSpriteEnd();
                }
            }
            placeIndex++;
        }
        else
        {
            // Beyond capacity only a log line is written, and setEnd is never called.
            Debug.Log("more than plate capacy--->");
        }
    }
}
