/*
 * A popup for decorating the eye shadow with three tool bars: paint colours, stickers and
 * diamonds. Each bar holds CollisionClickTool icons whose paste callbacks set the pen, load a
 * sticker sprite or spawn a draggable diamond. Only one bar sits under iconsContent at a time; the
 * others are parked 2000 units up, under the view itself. Update paints with the mouse only while
 * the colour bar is the one shown. Reset clears the paint, sticker and diamonds, and Close raises
 * OnClose and hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.IO;
using UnityEngine.UI;

public class EyeStyleView : PopView
{
	#region  Public Parameter
	[Header("Buttons")]
	public GameObject btnClose;
	public GameObject btnLisptickTool;
	public GameObject btnStickerTool;
	public GameObject btnDiamondTool;
	public GameObject btnReset;
	[Header("Icons")]
	public ScrollRect scrollBar;
	public RectTransform iconsContent;
	public RectTransform colorIcons;
	public RectTransform stickerIcons;
	public RectTransform diamondIcons;
	[Header("Canvas")]
	public Transform eyeShadowContainer;
	public Transform colliderContainer;
	public RenderTexturePainter eyeShadowPaint;
	public SpriteRenderer eyeShadowLight;
	public SpriteRenderer sticker;
	public Image eyeLash;
	#endregion

	#region  Private Parameter
	const string m_stickerToolPath = "Level4/Prop/EyeShadowBilibili/Sticker_";
	const string m_eyeLashPath = "Level4/Prop/EyeLashes_Detail/eyelash_";
	/// <summary>
	/// Ensures the painting hint is shown at most once per view.
	/// </summary>
	bool m_guided;
	/// <summary>
	/// Gates painting in Update until the bars are initialised when the show animation ends.
	/// </summary>
	bool m_isInit;
	/// <summary>
	/// Indexed by the colour tool's toolIndex, so valid indices run from 0 to 19.
	/// </summary>
	Color32[] m_listickColors = {
									new Color32(0xff,0x30,0x2F,0xff),
									new Color32(0xe1,0x95,0x11,0xff),
									new Color32(0xff,0x47,0xb7,0xff),
									new Color32(0x39,0xba,0xfc,0xff),
									new Color32(0x33,0xef,0x01,0xff),
									new Color32(0xb5,0x3f,0xff,0xff),
									new Color32(0xff,0x6a,0x46,0xff),
									new Color32(0x12,0x7a,0xff,0xff),
									new Color32(0x01,0xc2,0xac,0xff),
									new Color32(0x30,0xdb,0x11,0xff),
									new Color32(0xf2,0x60,0x93,0xff),
									new Color32(0xd7,0x89,0xff,0xff),
									new Color32(0xe2,0x8c,0x18,0xff),
									new Color32(0x3a,0xff,0xd5,0xff),
									new Color32(0xff,0xec,0x41,0xff),
									new Color32(0xff,0x50,0x0c,0xff),
									new Color32(0xff,0x2b,0x4f,0xff),
									new Color32(0x45,0x00,0xf7,0xff),
									new Color32(0x8d,0xad,0x8d,0xff),
									new Color32(0xff,0x3a,0xec,0xff),				 
								 };
	/// <summary>
	/// Counts paste callbacks, for PlayClickSound.
	/// </summary>
	int m_ClickSound;
	FingerTips m_finger;
	#endregion

	#region  Public Event
	public event System.Action<EyeStyleView> OnClose;
	#endregion

	public int eyeLashIndex { get; private set; }

	void Awake()
	{
		// Bars start parked off-view and inactive until the show animation ends.
		colorIcons.anchoredPosition = Vector2.up * 2000;
		stickerIcons.anchoredPosition = Vector2.up * 2000;
		diamondIcons.anchoredPosition = Vector2.up * 2000;
		colorIcons.gameObject.SetActive(false);
		stickerIcons.gameObject.SetActive(false);
		diamondIcons.gameObject.SetActive(false);
		m_guided = false;
		m_isInit = false;
		// Stays -1 until show(startPos, eyelashIndex) sets it.
		eyeLashIndex = -1;
		// Scroll inertia stays off until a bar's slide-in completes.
		scrollBar.inertia = false;
	}

	protected override void Start()
	{
		base.Start();
		OnShowEnd += () =>
		{
			m_isInit = true;
			colorIcons.gameObject.SetActive(true);
			stickerIcons.gameObject.SetActive(true);
			diamondIcons.gameObject.SetActive(true);
			// Each bar is wired once, when the first show finishes; the colour bar is then shown
			// by default.
			InitToolBar(colorIcons, ChangeLipstickColor);
			InitToolBar(stickerIcons, AddSticker);
			InitToolBar(diamondIcons, Adddiamond);
			ShowToolBar(colorIcons);
		};

		EventTriggerListener.Get(btnLisptickTool).OnDown += (go, eventData) =>
		{
			ShowToolBar(colorIcons);
		};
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

		StartCoroutine(DelayInit());

	}

	IEnumerator DelayInit()
	{
		// Reads eyeLashIndex 0.1 s after Start, so it must be set by then. For example, index 3
		// loads ".../eyelash_3.png".
		yield return new WaitForSeconds(0.1f);
		eyeShadowLight.material.SetTexture("_MaskTex", eyeShadowPaint.renderTexture);
		yield return LoadSpriteAndReplace(m_eyeLashPath + eyeLashIndex + ".png", eyeLash);
	}

	public void show(Vector3 startPos, int eyelashIndex)
	{
		show(startPos);
		this.eyeLashIndex = eyelashIndex;
	}

	void Update()
	{
		if (m_isInit)
		{
			// Painting is only active while the colour bar is the shown bar. Each frame the button
			// is held draws at the mouse position, and release ends the stroke.
			if (iconsContent.childCount > 0 && iconsContent.GetChild(0) == colorIcons)
			{
				if (Input.GetMouseButton(0))
				{
					eyeShadowPaint.Drawing(Input.mousePosition);
				}
				else if (Input.GetMouseButtonUp(0))
				{
					eyeShadowPaint.EndDraw();
				}
			}
		}
	}

	void Close()
	{
		// Bars are deactivated before OnClose handlers run and before the popup hides.
		colorIcons.gameObject.SetActive(false);
		stickerIcons.gameObject.SetActive(false);
		diamondIcons.gameObject.SetActive(false);
		if (m_finger != null)
		{
			Destroy(m_finger.gameObject);
			m_finger = null;
		}
		if (OnClose != null)
		{
			OnClose(this);
		}
		hide();
	}



	void InitToolBar(RectTransform toolsRect, System.Action<CollisionClickTool, Collider2D> onPastered)
	{
		var tools = toolsRect.GetComponentsInChildren<CollisionClickTool>();
		if (tools == null)
		{
			return;
		}

		for (int i = 0; i < tools.Length; i++)
		{
			var t = tools[i];
			// Each tool pastes against colliders under colliderContainer, and updateContainer
			// refreshes its collider list from that container.
			t.collidersContainer = colliderContainer;
			t.updateContainer();
			t.OnPastered += onPastered;
			t.lockTool(MiniShopController.ShopType.Tools);
		}
	}

	void ShowToolBar(RectTransform bar)
	{
		// Keeps at most one bar under iconsContent; the shown bar is always its child 0, which
		// Update relies on.
		ClearSecondBarContent();
		bar.gameObject.SetActive(true);
		bar.SetParent(iconsContent);
		bar.localScale = Vector3.one;
		// The bar starts 30% of its width to the right and slides to 0 over 1 s, after 0.1 s, with
		// OutBack. For example, a 1000-wide bar starts at x = 300.
		bar.anchoredPosition = new Vector2((bar.sizeDelta.x) * 0.3f, 0);
		// Matches the scroll content width to the bar so the scroll range covers exactly that bar.
		iconsContent.sizeDelta = new Vector2(bar.sizeDelta.x, iconsContent.sizeDelta.y);
		iconsContent.anchoredPosition = Vector2.zero;
		bar.DOKill();
		bar.DOAnchorPosX(0, 1.0f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() =>
		{
			scrollBar.inertia = true;
		});
		if (bar == colorIcons)
		{
			// Colliders under the eye shadow, including placed diamonds, are off while the colour
			// bar is shown and back on for the other bars.
			foreach (var col in eyeShadowContainer.GetComponentsInChildren<Collider2D>(true))
			{
				col.enabled = false;
			}
			if (!m_guided)
			{
				m_guided = true;
				m_finger = FingerTips.Create(eyeLash.transform);
				if (m_finger != null)
				{
					// A one-time hint swipes left to right, 0.5 units above the container's
					// centre.
					m_finger.showTips(eyeShadowContainer.transform.position + Vector3.up * 0.5f + Vector3.left,
					  eyeShadowContainer.transform.position + Vector3.up * 0.5f + Vector3.right
					  , 0.85f);
				}
			}
		}
		else
		{
			foreach (var col in eyeShadowContainer.GetComponentsInChildren<Collider2D>(true))
			{
				col.enabled = true;
			}
		}
	}

	// 删除第二个Bar的内容
	void ClearSecondBarContent()
	{
		if (iconsContent.childCount > 0)
		{
			// Moves the current bar back under the view and parks it 2000 units up, rather than
			// destroying it, so ShowToolBar can reuse it.
			RectTransform child = iconsContent.GetChild(0) as RectTransform;
			child.SetParent(transform);
			child.anchoredPosition = Vector2.up * 2000;
		}
	}

	void ChangeLipstickColor(CollisionClickTool tool, Collider2D col)
	{
		// toolIndex -1 selects multicolour lines; any other index picks a solid colour from the
		// table.
		if (tool.toolIndex == -1)
		{
			eyeShadowPaint.paintType = RenderTexturePainter.PaintType.DrawColorfulLine;
		}
		else
		{
			eyeShadowPaint.paintType = RenderTexturePainter.PaintType.DrawLine;
			eyeShadowPaint.penColor = m_listickColors[tool.toolIndex];
		}
		PlayClickSound();
	}

	void AddSticker(CollisionClickTool tool, Collider2D col)
	{
		PlayClickSound();
		// For example, toolIndex 2 loads "Sticker_2.png".
		StartCoroutine(LoadSpriteAndReplace(m_stickerToolPath + tool.toolIndex + ".png", sticker));
	}

	void Adddiamond(CollisionClickTool tool, Collider2D col)
	{
		var container = eyeShadowContainer.Find("Diamonds");
		// At most 10 diamonds can be placed; past that, a paste only plays the sound.
		if (container.childCount < 10)
		{
			var img = tool.tool_default_Image;
			var diamond = new GameObject(img.sprite.name);
			diamond.transform.parent = container;
			// childCount already includes the new diamond, so the first one gets z = -0.01 and the
			// third z = -0.03, which puts newer diamonds in front.
			diamond.transform.localPosition = new Vector3(0, 0.6f, -0.01f * (container.childCount));
			diamond.transform.localScale = Vector3.one;
			var spr = diamond.AddComponent<SpriteRenderer>();
			spr.sprite = img.sprite;
			spr.sortingLayerName = "UI";
			spr.sortingOrder = 4;
			var boxCol = diamond.AddComponent<BoxCollider2D>();
			boxCol.isTrigger = true;
			var drager = diamond.AddComponent<SpriteDrag>();
			drager.dragCheckUGUI = false;
			drager.dragOffsetZ = -0.1f;
			drager.isDragOriginPoint = true;
			drager.OnEndDragAction += (obj) =>
			{
				obj.transform.localScale = Vector3.one;
				// A diamond released where no UI-layer collider lies under its position is shrunk
				// to zero over 0.5 s and removed.
				if (Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI")) == null || Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI")).Length == 0)
				{
					var temp = obj.transform;
					Destroy(obj);
					temp.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
					{
						Destroy(temp.gameObject);
					});
				}
			};
			drager.OnDragAction += (obj) =>
			{
				// While dragged outside the UI-layer colliders, it pulses by adding
				// sin(frameCount) × 0.1 to its scale each frame. Over them, its scale snaps back
				// to 1.
				if (Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI")) == null || Physics2D.OverlapPointAll(obj.transform.position, 1 << LayerMask.NameToLayer("UI")).Length == 0)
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
		colorIcons.gameObject.SetActive(true);
		stickerIcons.gameObject.SetActive(true);
		// Colours return to the first toggle; stickers end with no toggle on.
		colorIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
		colorIcons.GetChild(0).GetComponent<Toggle>().isOn = true;
		stickerIcons.GetComponent<ToggleGroup>().SetAllTogglesOff();
		// Bars not currently shown are re-parked, because reactivation may have exposed them.
		if (colorIcons.parent != iconsContent)
		{
			colorIcons.anchoredPosition = Vector2.up * 2000;
		}
		if (stickerIcons.parent != iconsContent)
		{
			stickerIcons.anchoredPosition = Vector2.up * 2000;
		}
		if (diamondIcons.parent != iconsContent)
		{
			diamondIcons.anchoredPosition = Vector2.up * 2000;
		}
		eyeShadowPaint.ResetCanvas();
		eyeShadowLight.material.SetTexture("_MaskTex", eyeShadowPaint.renderTexture);
		sticker.sprite = null;
		var diamonds = eyeShadowContainer.Find("Diamonds");
		var dCount = diamonds.childCount;
		if (dCount > 0)
		{
			// Destroys every placed diamond, iterating from the last child down.
			for (int i = dCount - 1; i > -1; i--)
			{
				Destroy(diamonds.GetChild(i).gameObject);
			}
		}
	}

	void PlayClickSound()
	{
		// Plays on call counts 0, 3, 6 and so on, that is, on every third paste starting with the
		// first, choosing one of four clips at random.
		if (m_ClickSound % 3 == 0)
		{
			var clips = new string[] { "UI/great", "UI/perfect", "UI/good_job", "Lv4/sparkling" };
			AudioManager.Instance.PlaySoundEffect(clips[Random.Range(0, clips.Length)]);
		}
		m_ClickSound++;
	}
}
