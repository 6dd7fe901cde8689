/*
 * Holds the face renderers of the makeup NPC and applies styles chosen in the popups and tool
 * bars. Start waits until the end of the first frame, then clears eyelash, eyeshadow and mouth;
 * blusher is not cleared. SetEyeStyle and SetMouth copy a popup painter's textures, its sticker
 * sprite and a clone of its Diamonds child, and null clears all of them. Eyelash and blusher
 * styles are PNGs loaded by index from streaming assets through LoadSpriteAndReplace. eyeShadowMsg
 * passes the right eye's state and the eyelash index to popups.
 */
using System;
using System.Collections;
using UnityEngine;

public class BedRoomNPC : MonoBehaviour
{
    [Header("Animation")]
    public Animator npcAni;

    [Header("EyeShadow")]
    public Transform leftEyeShadowContainer;
    public Transform rightEyeShadowContainer;
    public RenderTexturePainter leftEyeShadowPaint;
    public RenderTexturePainter rightEyeShadowPaint;
    public SpriteRenderer leftEyeShadowLight;
    public SpriteRenderer rightEyeShadowLight;

    public SpriteRenderer leftEyeShadowSticker;
    public SpriteRenderer rightEyeShadowSticker;

    [Header("Blusher")]
    public SpriteRenderer blusherContainer;

    [Header("Mouth")]
    public Transform mouthContainer;
    public RenderTexturePainter lisptickPaint;
    public SpriteRenderer mouthLight;
    public SpriteRenderer sticker;

    [Header("EyeLash")]
    public GameObject eyeLashSlot;
    public GameObject eyeLashSlot1;
    public GameObject eyeLashSlot2;
    public SpriteRenderer eyeLash;

    private Transform m_leftEyeShowdiamonds;
    private Transform m_rightEyeShowdiamonds;

    private Transform m_mouthdiamonds;

    /// <summary>
    /// A new message is built on each get, from the right eye only; both eyes get identical styles,
    /// so one side is enough.
    /// </summary>
    public EyeShadowMsg eyeShadowMsg
    {
        get
        {
            return new EyeShadowMsg
            {
                paint = rightEyeShadowPaint,
                sticker = rightEyeShadowSticker,
                diamonds = m_rightEyeShowdiamonds,
                eyelashIndex = m_eyeLashIndex
            };
        }
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(reset());
    }

    /// <summary>
    /// Waiting for the end of the frame delays setup until the frame has rendered; the method is
    /// public, so it can be run again.
    /// </summary>
    public IEnumerator reset()
    {
        yield return new WaitForEndOfFrame();
        InitEyeLash();
        InitEyeShadows();
        InitMouth();
    }

    void BlinkControl(bool closeEyes)
    {
        // Closing the eyes hides only the eyelash sprite.
        eyeLash.enabled = !closeEyes;
    }

    public void SetColliderEnable(bool enabled)
    {
        // GetComponentsInChildren without includeInactive also returns this object's own colliders
        // but skips inactive children.
        var cols = transform.GetComponentsInChildren<Collider2D>();
        if (cols != null)
        {
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i].enabled = enabled;
            }
        }
    }

    #region hair

    public void ChangeHairType()
    {
        npcAni.SetTrigger("ChangeHair");
    }

    #endregion

    #region Eyelash

    const string m_eyeLashPath = "Level4/Prop/EyeLashes/eyelash_";
    void InitEyeLash()
    {
        // An index of -1 means no eyelash.
        SetEyeLash(-1);
    }

    public void SetPreEyeLash()
    {
        eyeLashSlot.SetActive(true);
        eyeLashSlot1.SetActive(false);
        eyeLashSlot2.SetActive(false);
    }

    /// <summary>
    /// Holds 0 until reset runs InitEyeLash, which sets it to -1.
    /// </summary>
    int m_eyeLashIndex = 0;
    /// <summary>
    /// With -1 the sprite is cleared, the base slot is hidden and the two other slots are shown.
    /// Any other index hides the base slot and loads a file, for example index 3 loads
    /// Level4/Prop/EyeLashes/eyelash_3.png; slots 1 and 2 are left unchanged.
    /// </summary>
    public void SetEyeLash(int index)
    {
        m_eyeLashIndex = index;
        if (index == -1)
        {
            eyeLash.sprite = null;

            eyeLashSlot.SetActive(false);
            eyeLashSlot1.SetActive(true);
            eyeLashSlot2.SetActive(true);
        }
        else
        {
            eyeLashSlot.SetActive(false);
            var url = m_eyeLashPath + index + ".png";
            StartCoroutine(LoadSpriteAndReplace(url , eyeLash));
        }
    }

    #endregion

    #region eyeShadow

    void InitEyeShadows()
    {
        SetEyeStyle(null);
    }

    const string m_blusherPath = "Level4/Prop/Blusher_Face/blusher_face_";
    const string m_stickerPath = "Level4/Prop/LipGlossBilibili/mousebilibili_";
    const string m_diamondPath = "Level4/Prop/LipGlossdiamond/tiezhi_";
    public void SetEyeStyle(EyeStyleView esv)
    {
        // Each painter calls Init only when it is not yet initialised.
        if (!leftEyeShadowPaint.isInited)
        {
            leftEyeShadowPaint.Init();
        }
        if (!rightEyeShadowPaint.isInited)
        {
            rightEyeShadowPaint.Init();
        }

        // Both eyes take their main and source textures and their light mask from the single
        // painter of the popup view, so left and right always match.
        if (esv == null)
        {
            leftEyeShadowPaint.ResetCanvas();
            leftEyeShadowLight.material.SetTexture("_MaskTex", leftEyeShadowPaint.renderTexture);

            rightEyeShadowPaint.ResetCanvas();
            rightEyeShadowLight.material.SetTexture("_MaskTex", rightEyeShadowPaint.renderTexture);
        }
        else
        {
            leftEyeShadowPaint.canvasMat.mainTexture = esv.eyeShadowPaint.canvasMat.mainTexture;
            leftEyeShadowPaint.canvasMat.SetFloat("_BlendSrc", 1);
            leftEyeShadowPaint.sourceTexture = esv.eyeShadowPaint.sourceTexture;
            leftEyeShadowLight.material.SetTexture("_MaskTex", esv.eyeShadowPaint.renderTexture);

            rightEyeShadowPaint.canvasMat.mainTexture = esv.eyeShadowPaint.canvasMat.mainTexture;
            rightEyeShadowPaint.canvasMat.SetFloat("_BlendSrc", 1);
            rightEyeShadowPaint.sourceTexture = esv.eyeShadowPaint.sourceTexture;
            rightEyeShadowLight.material.SetTexture("_MaskTex", esv.eyeShadowPaint.renderTexture);
        }

        if (esv != null)
        {
            leftEyeShadowSticker.sprite = esv.sticker.sprite;
            rightEyeShadowSticker.sprite = esv.sticker.sprite;
        }
        else
        {
            leftEyeShadowSticker.sprite = null;
            rightEyeShadowSticker.sprite = null;
        }

        // Previous diamond clones are destroyed right away, so repeated calls never stack clones.
        if (m_leftEyeShowdiamonds != null)
        {
            DestroyImmediate(m_leftEyeShowdiamonds.gameObject);
            m_leftEyeShowdiamonds = null;
        }

        if (m_rightEyeShowdiamonds != null)
        {
            DestroyImmediate(m_rightEyeShowdiamonds.gameObject);
            m_rightEyeShowdiamonds = null;
        }

        if (esv != null)
        {
            var holder = esv.eyeShadowContainer.Find("Diamonds");
            // The clone is re-parented through the parent property, which keeps world position, so
            // scale and local position are reset after it.
            m_rightEyeShowdiamonds = Instantiate<Transform>(holder);
            m_rightEyeShowdiamonds.parent = rightEyeShadowContainer;
            m_rightEyeShowdiamonds.localScale = Vector3.one;
            m_rightEyeShowdiamonds.localPosition = Vector3.zero;

            // Each sprite is moved to the Prop layer at order 4, and its collider and SpriteDrag
            // are removed, so the copied diamonds on the face cannot be clicked or dragged.
            var srs = m_rightEyeShowdiamonds.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in srs)
            {
                sr.sortingLayerName = "Prop";
                sr.sortingOrder = 4;
                DestroyImmediate(sr.GetComponent<Collider2D>());
                DestroyImmediate(sr.GetComponent<SpriteDrag>());
            }

            // The left set is cloned from the already stripped right clone, so it inherits the
            // sorting and the removed components.
            m_leftEyeShowdiamonds = Instantiate<Transform>(m_rightEyeShowdiamonds);
            m_leftEyeShowdiamonds.parent = leftEyeShadowContainer;
            m_leftEyeShowdiamonds.localScale = Vector3.one;
            m_leftEyeShowdiamonds.localPosition = Vector3.zero;
        }
    }
    #endregion
    #region blusher

    void InitBlusher()
    {

        // Index 0 selects blusher_face_0.png; reset does not call this method.
        SetBlusher(0);
    }

    public void SetBlusher(int index)
    {
        // For example, index 2 loads Level4/Prop/Blusher_Face/blusher_face_2.png.
        var url = m_blusherPath + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(url , blusherContainer));
    }

    #endregion

    #region mouth
    
    void InitMouth()
    {
        SetMouth(null);
    }

    /// <summary>
    /// Follows the same pattern as SetEyeStyle for the single mouth: the painter is initialised
    /// once, a null view resets the canvas, the sticker is copied and the diamonds are cloned
    /// again.
    /// </summary>
    public void SetMouth(LipGlossView lgv)
    {
        if (!lisptickPaint.isInited)
        {
            lisptickPaint.Init();
        }

        if (lgv == null)
        {
            lisptickPaint.ResetCanvas();
            mouthLight.material.SetTexture("_MaskTex", lisptickPaint.renderTexture);
        }
        else
        {
            lisptickPaint.canvasMat.mainTexture = lgv.lisptickPaint.canvasMat.mainTexture;
            lisptickPaint.canvasMat.SetFloat("_BlendSrc", 1);
            lisptickPaint.sourceTexture = lgv.lisptickPaint.sourceTexture;
            mouthLight.material.SetTexture("_MaskTex", lgv.lisptickPaint.renderTexture);
        }

        if (lgv != null)
        {
            sticker.sprite = lgv.sticker.sprite;
        }
        else
        {
            sticker.sprite = null;
        }

        if (m_mouthdiamonds != null)
        {
            DestroyImmediate(m_mouthdiamonds.gameObject);
            m_mouthdiamonds = null;
        }
        if (lgv != null)
        {
            var holder = lgv.mouthContainer.Find("Diamonds");

            m_mouthdiamonds = Instantiate<Transform>(holder);
            m_mouthdiamonds.parent = mouthContainer;
            m_mouthdiamonds.localScale = Vector3.one;
            m_mouthdiamonds.localPosition = Vector3.zero;

            // As for the eye shadow, the collider and drag removal is applied to the clone, so the
            // panel's own diamonds keep them.
            var srs = m_mouthdiamonds.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sr in srs)
            {
                sr.sortingLayerName = "Prop";
                sr.sortingOrder = 4;
                DestroyImmediate(sr.GetComponent<Collider2D>());
                DestroyImmediate(sr.GetComponent<SpriteDrag>());
            }
        }
    }
    #endregion

    /// <summary>
    /// Loads an image from the streaming assets path with WWW, replaces the renderer's sprite and
    /// passes the texture to the callback, or null on error.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (sr)
            {
                // An unpacked sprite with a texture, as this method creates, is destroyed together
                // with its texture so repeated loads do not pile up; packed sprites are only
                // dropped from the renderer.
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }

            // Success means an empty error. The new sprite covers the whole texture, has a centred
            // pivot and 100 pixels per unit, and the texture is named after its URL.
            if (string.IsNullOrEmpty(www.error) || www.error.Length == 0)
            {

                var tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
               
                if (sr)
                {
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100f, 0u, SpriteMeshType.FullRect);
                }

                tex.name = url;

                if (callBack != null)
                {
                    callBack(tex);
                }

                
            }
            else
            {
                // On error the renderer stays without a sprite, and the callback receives null.
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }

        www.Dispose();
    }

    /// <summary>
    /// Plain data passed to popups: the right eye's painter, sticker, diamond clone and eyelash
    /// index.
    /// </summary>
    public class EyeShadowMsg
    {
        public RenderTexturePainter paint;
        public SpriteRenderer sticker;
        public Transform diamonds;
        public int eyelashIndex;
    }
}
