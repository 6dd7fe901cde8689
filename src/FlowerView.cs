/*
 * Runs a pop-up drawing screen where the player paints onto a render texture and picks main
 * flower, minor flower and decoration sprites from four scrollable tool bars. Only one bar at a
 * time sits under iconsContent inside the scroll view; the others are parented back to the view
 * and parked 2000 units above. The bars are activated and wired only after the show animation
 * ends, and drawing in Update is allowed only then and only while the paint bar is the one shown.
 * Closing deactivates the bars, removes the hint finger, raises OnClose and hides the view.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FlowerView : PopView {

    /// <summary>
    /// Raised from Close, with this view as its argument, just before hide runs.
    /// </summary>
    public event Action<FlowerView> OnClose;

    [Header("Buttons")]
    public GameObject btnClose;
    public GameObject btnPaintTool;
    public GameObject btnDecrationTool;
    public GameObject btnMainFlower;
    public GameObject btnMinorFlower;

    [Header("Icons")]
    public ScrollRect scrollBar;
    public RectTransform iconsContent;
    public RectTransform paintIcons;
    public RectTransform decorationIcons;
    public RectTransform mainFlowerIcons;
    public RectTransform minorFlowerIcon;

    [Header("Canvas")]
    public Transform flowerContainer;
    public Transform colliderContainer;
    public RenderTexturePainter painter;
    public SpriteRenderer lightMask;
    public SpriteRenderer decoration;
    public SpriteRenderer mainFlower;
    public SpriteRenderer minorFlower;

    [Header("Other")]
    public Transform foreCanvas;

    private const string m_MainFlowerToolPath = "Level1/UI/FlowerView/MainFlower/MainFlower_";
    private const string m_MinorFlowerToolPath = "Level1/UI/FlowerView/MinorFlower/MinorFlower_";
    private const string m_DecorationToolPath = "Level1/UI/FlowerView/Decoration/Decoration_";

    /// <summary>
    /// Makes sure the finger hint over the paint bar appears only the first time that bar is shown.
    /// </summary>
    private bool m_guided;
    /// <summary>
    /// Stays false until the show animation has ended and the bars are wired, so Update does not
    /// draw before then.
    /// </summary>
    private bool m_isInit;
    /// <summary>
    /// Counts tool picks so that PlayClickSound praises on every third pick.
    /// </summary>
    private int m_ClickSound;

    /// <summary>
    /// Indexed by the paint tool's toolIndex in ChangePaintColor, so a solid-color tool needs an
    /// index from 0 to 19.
    /// </summary>
    private Color32[] m_paintColors = new Color32[] {
        new Color32(255, 98, 216, 255),
        new Color32(243, 243, 243, 255),
        new Color32(51, 51, 51, 255),
        new Color32(150, 90, 41, 255),
        new Color32(164, 126, 85, 255),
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
        new Color32(255, 202, 85, 255),
        new Color32(255, 98, 106, 255),
        new Color32(98, 255, 137, 255),
        new Color32(255, 157, 98, 255),
    };

    private FingerTips m_finger;

    private void Awake() {

        // Parks every bar 2000 units up and inactive until the show animation finishes;
        // ShowToolBar brings one back into view.
        paintIcons.anchoredPosition = Vector2.up * 2000f;
        mainFlowerIcons.anchoredPosition = Vector2.up * 2000f;
        minorFlowerIcon.anchoredPosition = Vector2.up * 2000f;
        decorationIcons.anchoredPosition = Vector2.up * 2000f;
        paintIcons.gameObject.SetActive(false);
        mainFlowerIcons.gameObject.SetActive(false);
        minorFlowerIcon.gameObject.SetActive(false);
        decorationIcons.gameObject.SetActive(false);
        m_guided = false;
        m_isInit = false;
        // Inertia stays off while a bar slides in, so the scroll view does not drift; the slide
        // tween's completion turns it back on.
        scrollBar.inertia = false;
    }

    protected override void Start() {
        base.Start();
        // The bars are activated before InitToolBar because GetComponentsInChildren without
        // includeInactive skips inactive objects.
        OnShowEnd += delegate () {
            m_isInit = true;
            paintIcons.gameObject.SetActive(true);
            mainFlowerIcons.gameObject.SetActive(true);
            minorFlowerIcon.gameObject.SetActive(true);
            decorationIcons.gameObject.SetActive(true);
            InitToolBar(paintIcons, ChangePaintColor);
            InitToolBar(mainFlowerIcons, AddMainFlower);
            InitToolBar(minorFlowerIcon, AddMinorFlower);
            InitToolBar(decorationIcons, AddDiamond);
            // Showing the paint bar first enables drawing in Update and starts the one-time finger
            // hint.
            ShowToolBar(paintIcons);
        };

        EventTriggerListener.Get(btnPaintTool).OnDown += (go, eventData) => { ShowToolBar(paintIcons); };
        EventTriggerListener.Get(btnMainFlower).OnDown += (go, eventData) => { ShowToolBar(mainFlowerIcons); };
        EventTriggerListener.Get(btnMinorFlower).OnDown += (go, eventData) => { ShowToolBar(minorFlowerIcon); };
        EventTriggerListener.Get(btnDecrationTool).OnDown += (go, eventData) => { ShowToolBar(decorationIcons); };
        EventTriggerListener.Get(btnClose).OnDown += (go, eventData) => { Close(); };
        StartCoroutine(DelayInit());
    }

    /// <summary>
    /// Binds the painter's render texture as the light mask's _MaskTex after a 0.1 second delay
    /// rather than directly in Start.
    /// </summary>
    private IEnumerator DelayInit() {
        yield return new WaitForSeconds(0.1f);
        lightMask.material.SetTexture("_MaskTex", painter.renderTexture);
    }

    /// <summary>
    /// The paint bar is active exactly when it is child 0 of iconsContent, since ShowToolBar keeps
    /// only one bar there.
    /// </summary>
    private void Update() {
        if (m_isInit &&
            iconsContent.childCount > 0 &&
            iconsContent.GetChild(0) == paintIcons) {
            // Each frame the button is held feeds the mouse position to the painter; the else
            // branch ends the stroke on the release frame.
            if (Input.GetMouseButton(0)) {
                painter.Drawing(Input.mousePosition, null, false);
            } else if (Input.GetMouseButtonUp(0)) {
                painter.EndDraw();
            }
        }
    }

    private void Close() {
        paintIcons.gameObject.SetActive(false);
        mainFlowerIcons.gameObject.SetActive(false);
        minorFlowerIcon.gameObject.SetActive(false);
        decorationIcons.gameObject.SetActive(false);
        if (m_finger != null) {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }

        if (OnClose != null) {
            OnClose(this);
        }
        hide();
    }

    /// <summary>
    /// Points each tool at the shared colliderContainer, refreshes it, subscribes the handler and
    /// locks it with the Tools shop type.
    /// </summary>
    private void InitToolBar(RectTransform toolsRect, Action<CollisionClickTool, Collider2D> onPastered) {
        CollisionClickTool[] tools = toolsRect.GetComponentsInChildren<CollisionClickTool>();
        if (tools == null) {
            return;
        }

        foreach (var tool in tools) {
            tool.collidersContainer = colliderContainer;
            tool.updateContainer();
            tool.OnPastered += onPastered;
            tool.lockTool(MiniShopController.ShopType.Tools);
        }
    }

    /// <summary>
    /// Sends the current bar back out, then puts this bar in iconsContent with the content width
    /// matched to the bar and the scroll reset to zero.
    /// </summary>
    private void ShowToolBar(RectTransform bar) {

        ClearSecondBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(iconsContent);
        bar.localScale = Vector3.one;
        // The bar starts offset by 30% of its width, so a 1000-wide bar starts at x = 300 and
        // slides to 0 over 1 s after 0.1 s, overshooting with OutBack.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        iconsContent.sizeDelta = new Vector2(bar.sizeDelta.x, iconsContent.sizeDelta.y);
        iconsContent.anchoredPosition = Vector2.zero;

        // Kills any slide still running from an earlier quick switch so two tweens do not fight
        // over the position.
        bar.DOKill();
        bar.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() => {
            scrollBar.inertia = true;
        });
        // The first hint swipes from one unit left to one unit right of foreCanvas, half a unit
        // below it.
        if (bar == paintIcons) {
            if (!m_guided) {
                m_guided = true;
                m_finger = FingerTips.Create(foreCanvas);
                if (m_finger != null) {
                    m_finger.showTips(foreCanvas.position + Vector3.left + Vector3.down * 0.5f, foreCanvas.position + Vector3.right + Vector3.down * 0.5f, 0.85f);
                }
            }
        }
    }

    /// <summary>
    /// Only child 0 is moved, since iconsContent holds at most one bar; it goes back under this
    /// view and is parked off-screen.
    /// </summary>
    private void ClearSecondBarContent() {
        if (iconsContent.childCount > 0) {
            RectTransform oldBar = iconsContent.GetChild(0) as RectTransform;
            oldBar.SetParent(transform);
            oldBar.anchoredPosition = Vector2.up * 2000f;
        }
    }

    /// <summary>
    /// A toolIndex of -1 switches to the colorful-line mode; any other index draws a solid line in
    /// the matching palette color.
    /// </summary>
    private void ChangePaintColor(CollisionClickTool tool, Collider2D col) {
        if (tool.toolIndex == -1) {
            painter.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
        } else {
            painter.paintType = RenderTexturePainter.PaintType.DrawLine;
            painter.penColor = m_paintColors[tool.toolIndex];
        }
        PlayClickSound();
    }

    /// <summary>
    /// The sprite path is the prefix, the tool index and ".png"; index 3 gives "MainFlower_3.png"
    /// under the main flower folder.
    /// </summary>
    private void AddMainFlower(CollisionClickTool tool, Collider2D col) {
        PlayClickSound();
        StartCoroutine(LoadSpriteAndReplace(m_MainFlowerToolPath + tool.toolIndex + ".png", mainFlower));
    }

    private void AddMinorFlower(CollisionClickTool tool, Collider2D col) {
        PlayClickSound();
        StartCoroutine(LoadSpriteAndReplace(m_MinorFlowerToolPath + tool.toolIndex + ".png", minorFlower));
    }

    private void AddDiamond(CollisionClickTool tool, Collider2D col) {
        PlayClickSound();
        StartCoroutine(LoadSpriteAndReplace(m_DecorationToolPath + tool.toolIndex + ".png", decoration));
    }

    /// <summary>
    /// Restores the bars' toggles with the first paint toggle on, parks any bar not shown, clears
    /// the canvas, rebinds the mask to the painter's texture and empties the three sprites.
    /// </summary>
    private void Reset() {
        paintIcons.gameObject.SetActive(true);
        mainFlowerIcons.gameObject.SetActive(true);
        minorFlowerIcon.gameObject.SetActive(true);
        paintIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        paintIcons.GetChild(0).GetComponent<Toggle>().isOn = true;
        mainFlowerIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
        minorFlowerIcon.GetComponent<ToggleGroup>().SetAllTogglesOff();
        if (paintIcons.parent != iconsContent) {
            paintIcons.anchoredPosition = Vector2.up * 2000f;
        }
        if (mainFlowerIcons.parent != iconsContent) {
            mainFlowerIcons.anchoredPosition = Vector2.up * 2000f;
        }
        if (minorFlowerIcon.parent != iconsContent) {
            minorFlowerIcon.anchoredPosition = Vector2.up * 2000f;
        }
        if (decorationIcons.parent != iconsContent) {
            decorationIcons.anchoredPosition = Vector2.up * 2000f;
        }

        painter.ResetCanvas();
        lightMask.material.SetTexture("_MaskTex", painter.renderTexture);
        decoration.sprite = null;
        mainFlower.sprite = null;
        minorFlower.sprite = null;
    }

    /// <summary>
    /// The counter is checked before it is incremented, so picks 0, 3, 6 and so on each play one
    /// randomly chosen praise clip.
    /// </summary>
    private void PlayClickSound() {
        if (m_ClickSound % 3 == 0) {
            string[] items = { "UI/great", "UI/perfect", "UI/good_job", "UI/amazing", "UI/lovely", "UI/Nice", "UI/cool" };
            AudioManager.Instance.PlaySoundEffect(items[UnityEngine.Random.Range(0, items.Length)]);
        }
        m_ClickSound++;
    }
}
