/*
 * Drives a decorating screen for a plaster: the player switches among four tool bars (paint, fill
 * colour, sticker, diamond) and applies the chosen tool to the plaster. Awake parks the bars
 * off-screen and disables them. Start waits for the show animation (OnShowEnd) to wire each bar's
 * CollisionClickTool items to a handler and open the paint bar. Update feeds the mouse to the
 * RenderTexturePainter only while the paint bar is the one shown under iconsContent. ShowToolBar,
 * ClearSecondBarContent and Reset move the bars between iconsContent and this transform, so
 * iconsContent is expected to hold at most one bar at its first child slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlasterView : PopView
{
    #region Inspector
    //Button
    [Header("Buttons")]
    public GameObject btnClose;
    public GameObject btnPaintTool;
    public GameObject btnPaddingTool;
    public GameObject btnStickerTool;
    public GameObject btnDiamondTool;
    public GameObject btnReset;
    //Icons
    [Header("Icons")]
    public ScrollRect scrollBar;
    public RectTransform iconsContent;
    public RectTransform paintIcons;
    public RectTransform paddingIcons;
    public RectTransform stickerIcons;
    public RectTransform diamondIcons;
    //Canvas
    [Header("Canvas")]
    public Transform plasterContainer;
    public Transform colliderContainer;
    public RenderTexturePainter painter;
    public SpriteRenderer lightMask;
    public SpriteRenderer sticker;
    public Image plaster;
    public Image plasterShadow;
    //Other
    [Header("Other")]
    public Material maskMat;
    #endregion

    #region
    public event System.Action<PlasterView> OnClose;

    /// <summary>
    /// Pen palette: a paint tool's toolIndex selects an entry here (0 to 19); toolIndex -1 selects
    /// a colourful line instead.
    /// </summary>
    Color32[] m_paintColors = new Color32[]
    {
        new Color32(255,  98,  216, 255),
        new Color32(243,  243, 243, 255),
        new Color32( 51,   51,  51, 255),
        new Color32(150,  90,   41, 255),
        new Color32(164, 126,   85, 255),
        new Color32(124, 124, 124, 255),
        new Color32(185, 185, 185, 255),
        new Color32(255, 177, 116, 255),
        new Color32(210, 255, 103, 255),
        new Color32(241, 228, 104, 255),
        new Color32(201, 104, 241, 255),
        new Color32(104, 207, 241, 255),
        new Color32(104, 127, 241, 255),
        new Color32(110, 181, 235, 255),
        new Color32(110, 235, 201, 255),
        new Color32(137, 238, 137, 255),
        new Color32(255, 202,  85, 255),
        new Color32(255,  98, 106, 255),
        new Color32( 98, 255, 137, 255),
        new Color32(255, 157,  98, 255)
    };
    /// <summary>
    /// Fill palette for the plaster and its shadow, indexed by toolIndex 0 to 18; -1 means white.
    /// </summary>
    Color32[] m_paddingColors = new Color32[]
    {
        new Color32(235,  79, 255, 255),
        new Color32(203, 192, 255, 255),
        new Color32(253, 166, 226, 255),
        new Color32(255, 255, 255, 255),
        new Color32(165, 165, 165, 255),
        new Color32(196, 148, 199, 255),
        new Color32(204, 137, 123, 255),
        new Color32(255, 168,  80, 255),
        new Color32(255, 204,  68, 255),
        new Color32(255,  76, 114, 255),
        new Color32(160,  31,  99, 255),
        new Color32(110, 163,  31, 255),
        new Color32( 95,  95,  95, 255),
        new Color32( 80, 172, 255, 255),
        new Color32(171,  79, 255, 255),
        new Color32(245, 255,  76, 255),
        new Color32(129, 255,  76, 255),
        new Color32( 75, 253, 209, 255),
        new Color32(101,  66, 248, 255)
    };

    /// <summary>
    /// Prefix for sticker assets; AddSticker appends the tool index and ".png", so index 3 gives
    /// ".../Sticker_3.png".
    /// </summary>
    const string m_stickerToolPath = "Level1/UI/PlasterView/Sticker/Sticker_";
    /// <summary>
    /// Set the first time the paint bar is shown, so the finger hint appears only once per view
    /// instance.
    /// </summary>
    bool m_guided = false;
    /// <summary>
    /// Stays false until OnShowEnd fires, which keeps Update from drawing during the show
    /// animation.
    /// </summary>
    bool m_isInit = false;
    /// <summary>
    /// Call counter for PlayClickSound; only every third call plays a voice line.
    /// </summary>
    int m_ClickSound = 0;
    FingerTips m_finger;
    #endregion

    void Awake()
    {
        // y = 2000 parks each bar out of sight; ClearSecondBarContent and Reset use the same
        // offset.
        paintIcons.anchoredPosition = Vector2.up * 2000;
        paddingIcons.anchoredPosition = Vector2.up * 2000;
        stickerIcons.anchoredPosition = Vector2.up * 2000;
        diamondIcons.anchoredPosition = Vector2.up * 2000;
        paintIcons.gameObject.SetActive(false);
        paddingIcons.gameObject.SetActive(false);
        stickerIcons.gameObject.SetActive(false);
        diamondIcons.gameObject.SetActive(false);
        m_guided = false;
        m_isInit = false;
        scrollBar.inertia = false;
    }

    protected override void Start()
    {
        base.Start();

        // Bars are activated before InitToolBar because GetComponentsInChildren skips inactive
        // children by default, so tools on a disabled bar would never get a handler.
        this.OnShowEnd += () =>
        {
            m_isInit = true;
            paintIcons.gameObject.SetActive(true);
            paddingIcons.gameObject.SetActive(true);
            stickerIcons.gameObject.SetActive(true);
            diamondIcons.gameObject.SetActive(true);

            InitToolBar(paintIcons, ChangePaintColor);
            InitToolBar(paddingIcons, ChangePaddingColor);
            InitToolBar(stickerIcons, AddSticker);
            InitToolBar(diamondIcons, Adddiamond);
            ShowToolBar(paintIcons);
        };
        //Paint
        EventTriggerListener.Get(btnPaintTool).OnDown += (go, eventData) =>
        {
            ShowToolBar(paintIcons);
        };
        //Padding
        EventTriggerListener.Get(btnPaddingTool).OnDown += (go, eventData) =>
        {
            ShowToolBar(paddingIcons);
        };
        //Sticker
        EventTriggerListener.Get(btnStickerTool).OnDown += (go, eventData) =>
        {
            ShowToolBar(stickerIcons);
        };
        EventTriggerListener.Get(btnDiamondTool).OnDown += (go, eventData) =>
        {
            ShowToolBar(diamondIcons);
        };

        EventTriggerListener.Get(btnReset).OnDown += (go, eventData) =>
        {
            Reset();
        };

        EventTriggerListener.Get(btnClose).OnDown += (go, eventData) =>
        {
            Close();
        };

        // Binding the painter's texture is delayed 0.1 s rather than done here.
        StartCoroutine(DelayInit());
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.1f);
        lightMask.material.SetTexture("_MaskTex", painter.renderTexture);
    }

    void Update()
    {
        if (m_isInit == false)
            return;
        // Drawing is allowed only when the paint bar is iconsContent's first child, i.e. the bar
        // currently on show.
        if (iconsContent.childCount <= 0)
            return;
        if (iconsContent.GetChild(0) != paintIcons)
            return;

        // While the button is held each frame adds a stroke point; the release frame ends the
        // stroke.
        if (Input.GetMouseButton(0))
        {
            painter.Drawing(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            painter.EndDraw();
        }

    }

    void Close()
    {
        paintIcons.gameObject.SetActive(false);
        paddingIcons.gameObject.SetActive(false);
        stickerIcons.gameObject.SetActive(false);
        diamondIcons.gameObject.SetActive(false);
        // The finger hint is parented under plasterShadow, so it is destroyed explicitly rather
        // than left running after the view hides.
        if(m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }

        if(OnClose != null)
            OnClose(this); 
        hide();
    }

    /// <summary>
    /// Each CollisionClickTool under the bar gets colliderContainer, refreshes via updateContainer,
    /// subscribes onPastered and is locked against the Tools shop type.
    /// </summary>
    void InitToolBar(RectTransform toolsRect, System.Action<CollisionClickTool, Collider2D> onPastered)
    {
        var tools = toolsRect.GetComponentsInChildren<CollisionClickTool>();
        if (tools == null)
            return;

        foreach (var t in tools)
        {
            t.collidersContainer = colliderContainer;
            t.updateContainer();
            t.OnPastered += onPastered;
            t.lockTool(MiniShopController.ShopType.Tools);
        }
    }

    /// <summary>
    /// Swaps the bar in iconsContent, slides it in, and sets plaster collider state for the chosen
    /// tool.
    /// </summary>
    void ShowToolBar(RectTransform bar)
    {
        ClearSecondBarContent();

        bar.gameObject.SetActive(true);
        bar.SetParent(iconsContent);
        bar.localScale = Vector3.one;
        // Starts the bar 30% of its own width to the right; e.g. a 1000-wide bar starts at x = 300
        // and eases to 0 over 1 s after a 0.1 s delay, overshooting slightly with OutBack.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        // iconsContent is resized to the bar's width so the ScrollRect scrolls exactly over this
        // bar.
        iconsContent.sizeDelta = new Vector2(bar.sizeDelta.x, iconsContent.sizeDelta.y);
        iconsContent.anchoredPosition = Vector2.zero;
        // Killing tweens first stops a slide still running from an earlier tap from fighting the
        // new one.
        bar.DOKill();
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() => {
            scrollBar.inertia = true;
        });

        if (bar == paintIcons)
        {
            // Passing true includes inactive objects, so colliders under disabled children are
            // switched too; with the paint bar shown the plaster colliders are off, and any other
            // bar turns them back on.
            foreach(var col in plasterContainer.GetComponentsInChildren<Collider2D>(true))
            {
                col.enabled = false;
            }

            if(m_guided == false)
            {
                m_guided = true;
                m_finger = FingerTips.Create(this.plasterShadow.transform);
                if (m_finger != null)
                    m_finger.showTips(plasterContainer.position + Vector3.up * 0.5f, plasterContainer.position + Vector3.down * 0.5f, 0.85f, 3);
            }

        }
        else
        {
            foreach (var col in plasterContainer.GetComponentsInChildren<Collider2D>(true))
            {
                col.enabled = true;
            }
        }
    }

    /// <summary>
    /// Only child 0 is moved back under this transform and parked; a second bar under iconsContent
    /// would stay in place.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (iconsContent.childCount > 0)
        {
            var child = iconsContent.GetChild(0) as RectTransform;
            child.SetParent(this.transform);
            child.anchoredPosition = Vector2.up * 2000;
        }
    }

    void ChangePaintColor(CollisionClickTool tool, Collider2D col)
    {
        // toolIndex -1 marks the colourful-line tool; other indices must lie within m_paintColors
        // or the lookup throws.
        if (tool.toolIndex == -1)
        {
            painter.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        }
        else
        {
            painter.paintType = RenderTexturePainter.PaintType.DrawLine;
            painter.penColor = m_paintColors[tool.toolIndex];
        }

        PlayClickSound();
    }

    void ChangePaddingColor(CollisionClickTool tool, Collider2D col)
    {
        // Plaster and shadow always get the same colour; -1 restores white, as Reset does.
        if (tool.toolIndex == -1)
        {
            plaster.color = Color.white;
            plasterShadow.color = Color.white;
        }
        else
        {
            plaster.color = m_paddingColors[tool.toolIndex];
            plasterShadow.color = m_paddingColors[tool.toolIndex];
        }
    }

    void AddSticker(CollisionClickTool tool, Collider2D col)
    {
        PlayClickSound();
        // LoadSpriteAndReplace runs as a coroutine with the built path and the sticker renderer.
        StartCoroutine(LoadSpriteAndReplace(m_stickerToolPath + tool.toolIndex + ".png", sticker));
    }

    void Adddiamond(CollisionClickTool tool, Collider2D col)
    {
        var Diamonds = plasterContainer.Find("Diamonds");
        // Caps the plaster at 10 diamonds; at the cap a tap only plays the click sound.
        if (Diamonds.childCount < 10)
        {
            var image = tool.tool_default_Image;
            var nDiamond = new GameObject(image.sprite.name);
            nDiamond.transform.parent = Diamonds;
            // childCount already includes the new diamond here, so the first one sits at z =
            // -0.01, the second at -0.02, and each later one slightly in front of the one before.
            nDiamond.transform.localPosition = new Vector3(0, 0.6f, -0.01f * Diamonds.childCount);
            nDiamond.transform.localScale = Vector3.one;
            var renderer = nDiamond.AddComponent<SpriteRenderer>();
            renderer.sprite = image.sprite;
            renderer.material = maskMat;
            renderer.sortingLayerName = "UI";
            renderer.sortingOrder = 4;
            var collider = nDiamond.AddComponent<BoxCollider2D>();
            collider.isTrigger = true;

            SpriteDrag drager = nDiamond.AddComponent<SpriteDrag>();
            drager.dragCheckUGUI = false;
            drager.dragOffsetZ = -0.1f;
            drager.isDragOriginPoint = true;
            drager.OnEndDragAction += (obj) =>
            {
                obj.transform.localScale = Vector3.one;
                // Only colliders on the UI layer count as being over the plaster.
                var colliders = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (colliders == null || colliders.Length == 0)
                {
                    Transform temp = obj.transform;
                    // Destroy waits for the 0.5 s shrink; the OnComplete destroy covers a later finish.
                    Destroy(obj, 0.5f);
                    temp.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Destroy(temp.gameObject);
                    });
                }
            };
            drager.OnDragAction += (obj) =>
            {
                // Off the plaster the diamond pulses: sin of the integer frame count, read in
                // radians, jumps around in -1..1, giving a per-frame scale change of up to ±0.1;
                // back over the plaster the scale snaps to one.
                var colliders = Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI"));
                if (colliders == null || colliders.Length == 0)
                {
                    var scale = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale += new Vector3(scale, scale, 0);
                }
                else
                {
                    obj.transform.localScale = Vector3.one;
                }
            };
        }
        PlayClickSound();
    }

    void Reset()
    {
        // The diamond bar is neither reactivated nor has its toggles cleared; it is only parked
        // below.
        paintIcons.gameObject.SetActive(true);
        paddingIcons.gameObject.SetActive(true);
        stickerIcons.gameObject.SetActive(true);
        paintIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        // After clearing, the first paint tool's toggle is switched back on.
        paintIcons.GetChild(0).GetComponent<Toggle>().isOn = true;
        paddingIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        stickerIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        // The bar currently in iconsContent stays where it is; only the bars outside it are
        // parked.
        if(paintIcons.parent != iconsContent)
            paintIcons.anchoredPosition = Vector2.up * 2000;
        if(paddingIcons.parent != iconsContent)
            paddingIcons.anchoredPosition = Vector2.up * 2000;
        if(stickerIcons.parent != iconsContent)
            stickerIcons.anchoredPosition = Vector2.up * 2000;
        if (diamondIcons.parent != iconsContent)
            diamondIcons.anchoredPosition = Vector2.up * 2000;

        painter.ResetCanvas();
        // The mask is bound again after the canvas reset, as DelayInit does at start.
        lightMask.material.SetTexture("_MaskTex", painter.renderTexture);
        plaster.color = Color.white;
        plasterShadow.color = Color.white;
        sticker.sprite = null;
        var Diamonds = plasterContainer.Find("Diamonds");
        var count = Diamonds.childCount;
        if (count > 0)
        {
            // Children are destroyed from the last index down to 0.
            for (int i = count - 1; i > -1; i--) 
            {
                GameObject.Destroy(Diamonds.GetChild(i).gameObject);
            }
        }
    }

    private void PlayClickSound()
    {
        // Plays on calls 0, 3, 6 and so on; e.g. four taps give one voice line on the first and
        // another on the fourth.
        if (m_ClickSound % 3 == 0)
        {
            var soujun = new string[] {
                    "UI/great",
                    "UI/perfect",
                    "UI/good_job",
                    "UI/amazing",
                    "UI/lovely",
                    "UI/Nice",
                    "UI/cool"
            };
            // Random.Range with ints excludes the upper bound, so any of the seven clips can be
            // picked.
            AudioManager.Instance.PlaySoundEffect(soujun[Random.Range(0, soujun.Length)]);
        }
        m_ClickSound++;
    }
}
