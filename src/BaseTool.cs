/*
 * Each tool's UGUIDrag is wired up once by linkDrag, which runs from Awake or from the drag
 * property, whichever comes first. Drag begin swaps in the used sprite, plays the start sound,
 * starts the looping drag sound through AudioManager and shows indicators for the target
 * colliders. Drag end and the drag's tween-over callback undo this. Subclasses override the hooks
 * to read hits from hitColliders over colliders, which stays empty until updateContainer fills it.
 * The purchase lock is checked through UnlockManager at every press, so unlocking elsewhere takes
 * effect on the next press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Common base of the drag tools: its UGUIDrag hands it drag begin, move, end and click. It plays
/// the tool sounds, swaps the in-use sprite, shows hint indicators, keeps the purchase lock and
/// reports the finished tool to the screen's UIController.
/// </summary>
public class BaseTool : MonoBehaviour
{
    public string toolName;
    public bool canUse = true;
    public bool IsShowToolTips = true;

    public Image tool_default_Image;
    public Sprite tool_used_sprite;

    public AudioClip startDragSound;
    public AudioClip clickToolSound;
    public AudioClip dragingToolSound;

    public Transform collidersContainer;
    /// <summary>
    /// Starts as an empty array rather than null, so showIndicators and hitColliders loop over
    /// nothing until updateContainer or a subclass assigns targets.
    /// </summary>
    public Collider2D[] colliders = new Collider2D[0];

    /// <summary>
    /// Key of the purchase lock set by lockTool; empty means the toolName.
    /// </summary>
    public string lockId;

    public UnityEvent onToolStart = new UnityEvent();
    public UnityEvent onToolEnd = new UnityEvent();

    public event Action<BaseTool> OnFinished;
    public event Action OnDragStart;
    public event Action<BaseTool> OnToolTweenOver;

    [SerializeField]
    protected UGUIDrag m_drag;
    protected Sprite m_tool_default_sprite;
    /// <summary>
    /// The id returned by AudioManager.PlayMusic for the looping drag sound; it is null when no
    /// such sound is playing, and stopDragingSound clears it so the same id is not stopped twice.
    /// </summary>
    protected string m_dragingToolSoundId;

    /// <summary>
    /// Both Awake and the drag getter call linkDrag; this flag keeps onDragTweenOver from being
    /// subscribed to OnTweenOverAction more than once.
    /// </summary>
    private bool m_dragLinked;
    /// <summary>
    /// Set only when drag begin actually swapped the sprite, so drag end restores the default
    /// sprite just in that case.
    /// </summary>
    private bool m_usedSpriteShown;
    /// <summary>
    /// Stays false until lockTool runs; until then isLocked is false whatever UnlockManager holds.
    /// </summary>
    private bool m_lockSet;
    private MiniShopController.ShopType m_lockType;
    private GameObject m_lockIcon;

    public UGUIDrag drag
    {
        // Links before returning, so code that reaches the tool before its Awake still gets a
        // UGUIDrag with the tween-over handler attached.
        get
        {
            linkDrag();
            return m_drag;
        }
    }

    void Awake()
    {
        linkDrag();
        if (string.IsNullOrEmpty(toolName))
            toolName = name;
        if (tool_default_Image == null)
            tool_default_Image = GetComponent<Image>();
    }

    protected virtual void Start()
    {
        if (tool_default_Image != null)
            m_tool_default_sprite = tool_default_Image.sprite;
        // colliders is not filled from collidersContainer here: only updateContainer does that, so
        // a tool can name a container yet have no targets (JuiceView's unrequested juices).
    }

    void linkDrag()
    {
        if (m_dragLinked)
            return;
        m_dragLinked = true;
        // The serialized reference is preferred, then an existing component, and only then is a
        // new UGUIDrag added.
        if (m_drag == null)
            m_drag = GetComponent<UGUIDrag>();
        if (m_drag == null)
            m_drag = gameObject.AddComponent<UGUIDrag>();
        m_drag.OnTweenOverAction += onDragTweenOver;
    }

    #region Input from UGUIDrag

    internal bool beginDragAllowed()
    {
        // A disabled or unusable tool is refused here before refuseLocked runs, so such a press
        // never opens the shop.
        if (!enabled || !canUse)
            return false;
        return !refuseLocked();
    }

    internal void dragBegin(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragToolBegin(drag, eventData);
    }

    internal void dragMove(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragTool(drag, eventData);
    }

    internal void dragEnd(UGUIDrag drag, PointerEventData eventData)
    {
        OnDragToolEnd(drag, eventData);
    }

    internal void click(PointerEventData eventData)
    {
        // Clicks pass the same gate as drags, so a click on a locked tool opens the mini shop
        // instead of playing the click sound.
        if (!beginDragAllowed())
            return;
        OnClickTool();
    }

    #endregion

    #region Hooks

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        if (tool_default_Image != null && tool_used_sprite != null)
        {
            // Start may have seen no sprite on the image, so the default is captured here, before
            // it is overwritten.
            if (m_tool_default_sprite == null)
                m_tool_default_sprite = tool_default_Image.sprite;
            tool_default_Image.sprite = tool_used_sprite;
            m_usedSpriteShown = true;
        }
        if (startDragSound != null)
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        // The sound is played as looping music rather than as an effect, so it lasts the whole
        // drag until it is stopped by its id.
        if (dragingToolSound != null)
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1f, true);
        if (IsShowToolTips)
            showIndicators();
        onToolStart.Invoke();
        if (OnDragStart != null)
            OnDragStart();
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (m_usedSpriteShown)
        {
            m_usedSpriteShown = false;
            if (m_tool_default_sprite != null)
                tool_default_Image.sprite = m_tool_default_sprite;
        }
        stopDragingSound();
        removeIndicators();
        onToolEnd.Invoke();
    }

    protected virtual void OnClickTool()
    {
        if (clickToolSound != null)
            AudioManager.Instance.PlaySoundEffect(clickToolSound);
    }

    public virtual void ResetStatus()
    {
        if (tool_default_Image != null && m_tool_default_sprite != null)
            tool_default_Image.sprite = m_tool_default_sprite;
    }

    public virtual void showIndicators()
    {
        foreach (Collider2D col in colliders)
        {
            if (col != null && col.enabled)
                showIndicator(col);
        }
    }

    #endregion

    public void finishTool()
    {
        if (OnFinished != null)
            OnFinished(this);
        // This is set after OnFinished has run, so a handler that disables the drag is reflected
        // in offWhenDone.
        drag.offWhenDone = !drag.enabled;
        // The controller is looked up in the scene on every call; when there is none, only
        // OnFinished is raised.
        UIController controller = FindObjectOfType<UIController>();
        if (controller != null)
            controller.toolFinished(this);
    }

    public void SetDragEnable(bool enable)
    {
        drag.enabled = enable;
    }

    public void updateContainer()
    {
        // This replaces colliders with every active Collider2D under the container, including any
        // on the container itself; with no container, the old array is kept.
        if (collidersContainer != null)
            colliders = collidersContainer.GetComponentsInChildren<Collider2D>();
    }

    protected void showIndicator(Collider2D col)
    {
        // The indicator is keyed by the collider's object name, so colliders with the same name
        // share one key.
        Indicators.Instance.showIndicator(col.gameObject.name, col.bounds.center);
    }

    protected void removeIndicator(string colliderName)
    {
        Indicators.Instance.removeIndicator(colliderName);
    }

    protected void removeIndicators()
    {
        Indicators.Instance.removeIndicators();
    }

    protected void showToolParticles(Vector3 pos)
    {
        GameObject particle = Instantiate(Resources.Load<GameObject>("1toolstar"));
        particle.transform.position = pos;
        Destroy(particle, 2f);
    }

    /// <summary>
    /// The enabled, active target colliders under the tool's hit point.
    /// </summary>
    protected Collider2D[] hitColliders()
    {
        List<Collider2D> hits = new List<Collider2D>();
        // Only x and y of the drag's triggerPos are tested, so depth plays no part in a hit.
        Vector2 pos = new Vector2(drag.triggerPos.position.x, drag.triggerPos.position.y);
        foreach (Collider2D col in colliders)
        {
            // Disabled colliders, inactive objects and null entries are skipped; the returned
            // array keeps the order of colliders.
            if (col != null && col.enabled && col.gameObject.activeInHierarchy && col.OverlapPoint(pos))
                hits.Add(col);
        }
        return hits.ToArray();
    }

    void onDragTweenOver(UGUIDrag d)
    {
        // The looping drag sound also stops when the drag's tween ends, not only at drag end.
        stopDragingSound();
        if (OnToolTweenOver != null)
            OnToolTweenOver(this);
    }

    void stopDragingSound()
    {
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }

    #region Purchase lock

    /// <summary>
    /// Locks the tool behind the shop type unless UnlockManager says it is open; a locked tool shows
    /// a lock, cannot be used, and a press opens the mini shop, whose free unlock saves it.
    /// </summary>
    public void lockTool(MiniShopController.ShopType type, Vector2 offset = default(Vector2), float scale = 1)
    {
        m_lockSet = true;
        m_lockType = type;
        // Awake already fills toolName, so name is used only when lockTool runs before Awake.
        if (string.IsNullOrEmpty(lockId))
            lockId = string.IsNullOrEmpty(toolName) ? name : toolName;
        // The icon is made only if the tool is currently locked and has none yet, so repeated
        // lockTool calls do not stack icons.
        if (isLocked() && m_lockIcon == null)
        {
            m_lockIcon = Instantiate(Resources.Load<GameObject>("Lock"));
            m_lockIcon.transform.SetParent(transform, false);
            m_lockIcon.transform.localPosition = new Vector3(offset.x, offset.y, 0);
            m_lockIcon.transform.localScale = Vector3.one * scale;
        }
    }

    bool isLocked()
    {
        return m_lockSet && UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockOnce, lockId, m_lockType);
    }

    /// <summary>
    /// True when the press is refused because the tool is locked; the mini shop is opened then.
    /// </summary>
    bool refuseLocked()
    {
        if (isLocked())
        {
            GameObject topCanvas = GameObject.Find("TopCanvas");
            // The shop goes under TopCanvas when it exists, otherwise under the tool's root
            // transform.
            MiniShopController shop = MiniShopController.ShowMiniShop(topCanvas != null ? topCanvas.transform : transform.root, m_lockType);
            // Each refused press opens a new shop and subscribes onGetFree to it.
            shop.OnGetFree += onGetFree;
            return true;
        }
        // An unlocked press also removes a lock icon left from an earlier locked state.
        hideLock();
        return false;
    }

    void onGetFree()
    {
        UnlockManager.instance.SaveUnlock(UnlockManager.UnLockTime.UnLockOnce, lockId);
        // The lock is checked again after saving; the icon is removed only if UnlockManager now
        // reports the tool as open.
        if (!isLocked())
            hideLock();
    }

    void hideLock()
    {
        if (m_lockIcon != null)
        {
            Destroy(m_lockIcon);
            m_lockIcon = null;
        }
    }

    #endregion
}
