/*
 * A popup in which the eyelash tool is applied over an eye that shows the eye shadow paint,
 * sticker and diamonds carried by an EyeShadowMsg. show(startPos, esm) opens the popup and, after
 * the frame ends, wires the handlers and applies the style. Once the show animation ends, the tool
 * slides in, a finger hint appears, and the tool's finish is listened for. Finishing hides the
 * popup after 2 s and raises EyeLashFinished. Closing before that raises EyeLashUnfinished
 * instead. Either way the popup destroys itself when its close animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EyeLashView : PopView
{
    #region Public Property
    [Header("Button")]
    public GameObject btnClose;
    [Header("Contariner")]
    public Transform eyeShadowContainer;
    public RenderTexturePainter eyeShadowPaint;
    public SpriteRenderer eyeShadowLight;
    public SpriteRenderer sticker;
    [Header("Tool")]
    public Transform toolContainer;
    public PermEyelashesTool tool;
    [Header("Other")]
    public Transform lashCanvas;
    #endregion

    #region Public Event
    public event System.Action EyeLashFinished;
    public event System.Action EyeLashUnfinished;
    #endregion

    #region Private Member
    /// <summary>
    /// The finger hint; null when none is shown.
    /// </summary>
    private FingerTips m_finger;
    /// <summary>
    /// Set by Finish, so Close no longer reports an unfinished result.
    /// </summary>
    private bool m_isFinished;
    #endregion

    #region Private Property
    /// <summary>
    /// The diamonds clone made by the last SetEyeStyle call, kept so that a later call can replace
    /// it.
    /// </summary>
    private Transform m_eyeShowDiamonds;
    #endregion
    protected override void Start()
    {
        base.Start();
        // Parks the tool 5 units past the screen's middle-right edge and 1 unit below the content,
        // hidden. hide sends it back to this same spot.
        toolContainer.transform.position = new Vector3(Native2dScreenUtil.GetScreenMiddleRight().x + 5, content.position.y - 1);
        toolContainer.gameObject.SetActive(false);
    }

    public void show(Vector3 startPos, BedRoomNPC.EyeShadowMsg esm)
    {
        show(startPos);
        StartCoroutine(DelayInit(esm));
    }

    IEnumerator DelayInit(BedRoomNPC.EyeShadowMsg esm)
    {
        // The handlers are attached only after the current frame ends. The OnShowEnd handler added
        // here runs when the show animation finishes.
        yield return new WaitForEndOfFrame();
        OnShowEnd += () =>
        {
            toolContainer.gameObject.SetActive(true);
            // The tool slides to local (100, -250) over 1 s. Only after that does the hint appear,
            // pointing from 2 units below the paint area up to it.
            toolContainer.DOLocalMove(new Vector3(100, -250), 1f).SetEase(Ease.InBack).OnComplete(() =>
            {
                m_finger = FingerTips.Create(lashCanvas);
                if (m_finger != null)
                {
                    m_finger.showTips(eyeShadowPaint.transform.position + Vector3.down * 2, eyeShadowPaint.transform.position);
                }
            });
            // The tool's finish is only observed once the show animation has ended, because the
            // subscription is made inside that handler.
            this.tool.OnFinished += (tool) =>
            {
                StartCoroutine(Finish());
            };
        };

        EventTriggerListener.Get(btnClose).OnDown += (go, eventData) =>
        {
            Close();
        };

        // The style is applied right after the frame ends, without waiting for the show animation.
        SetEyeStyle(esm);
    }

    IEnumerator Finish()
    {
        // Set first, so that pressing close during the 2 s wait takes the early path in Close.
        m_isFinished = true;
        // The handler runs when the close animation ends: it reports success, then destroys the
        // whole popup.
        OnCloseEnd += () =>
            {
                if (EyeLashFinished != null)
                {
                    EyeLashFinished();
                }
                Destroy(gameObject);
            };
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
        // Leaves 2 s for the finished result to be seen before the popup closes itself.
        yield return new WaitForSeconds(2);
        hide();
    }
    void Close()
    {
        // Once the lashes are done, closing only hides the popup early and Finish's handler
        // raises EyeLashFinished.
        if (m_isFinished)
        {
            hide();
            return;
        }
        // Removes the hint before the close animation starts.
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
        OnCloseEnd += () =>
        {
            if (EyeLashUnfinished != null)
            {
                EyeLashUnfinished();
            }
            Destroy(gameObject);
        };
        if (m_finger != null)
        {
            Destroy(m_finger.gameObject);
            m_finger = null;
        }
        hide();
    }

    /// <summary>
    /// Kills any running tool tween, such as the slide-in, so it cannot fight the slide back
    /// offscreen over tweenTime. Then base.hide closes the popup.
    /// </summary>
    public override void hide()
    {
        toolContainer.DOKill();
        toolContainer.DOMove(new Vector3(Native2dScreenUtil.GetScreenMiddleRight().x + 5, content.position.y - 1), tweenTime);
        base.hide();
    }

    void SetEyeStyle(BedRoomNPC.EyeShadowMsg esm)
    {
        // The painter is initialised lazily, on first use.
        if (!eyeShadowPaint.isInited)
        {
            eyeShadowPaint.Init();
        }
        // With no message or no paint, the canvas is cleared and its own render texture becomes
        // the light's mask.
        if (esm == null || esm.paint == null)
        {
            eyeShadowPaint.ResetCanvas();
            eyeShadowLight.material.SetTexture("_MaskTex", eyeShadowPaint.renderTexture);
        }
        else
        {
            // Otherwise the message painter's canvas texture and source texture are copied over,
            // and its render texture is used directly as the mask.
            eyeShadowPaint.canvasMat.mainTexture = esm.paint.canvasMat.mainTexture;
            eyeShadowPaint.canvasMat.SetFloat("_BlendSrc", 1f);
            eyeShadowPaint.sourceTexture = esm.paint.sourceTexture;
            eyeShadowLight.material.SetTexture("_MaskTex", esm.paint.renderTexture);
        }

        if (esm != null)
        {
            // Requires esm.sticker to be set whenever esm is non-null.
            sticker.enabled = true;
            sticker.sprite = esm.sticker.sprite;
        }
        else
        {
            sticker.enabled = false;
            sticker.sprite = null;
        }

        if (m_eyeShowDiamonds != null)
        {
            // Removes the previous clone right away so that repeated calls don't stack diamonds.
            DestroyImmediate(m_eyeShowDiamonds.gameObject);
            m_eyeShowDiamonds = null;
        }

        if (esm != null && esm.diamonds != null)
        {
            var diamonds = esm.diamonds;
            // The clone sits at the container's origin with unit scale. Its sprites go onto the UI
            // sorting layer at order 4, the same values EyeStyleView gives its diamonds.
            m_eyeShowDiamonds = Instantiate<Transform>(diamonds);
            m_eyeShowDiamonds.parent = eyeShadowContainer;
            m_eyeShowDiamonds.localScale = Vector3.one;
            m_eyeShowDiamonds.localPosition = Vector3.zero;

            var sprites = m_eyeShowDiamonds.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in sprites)
            {
                sr.sortingLayerName = "UI";
                sr.sortingOrder = 4;
            }
        }
    }
}
