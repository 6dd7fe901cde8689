/*
 * Holds the patient-side presentation of the ward level: the painted plaster on the leg, the
 * flower arrangement, the milkshake glass and the closing story animation. One end-of-frame after
 * Start, reset hides the plaster, the flower and the milkshake. When pop-up views close or
 * succeed, WardRoomController calls SetPlaster, SetFlower and DrinkMilkshake. These copy colors,
 * sprites and painter textures from the view onto this object's renderers. PlayStory runs a timed
 * animation sequence that StopStory can cut short.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WardRoomNpc : MonoBehaviour
{
    [Header("Plaster")]
    public Transform plasterContainer;
    public SpriteRenderer oriPlaster;
    public RenderTexturePainter plasterPaint;
    public SpriteRenderer plasterLightMask;
    public SpriteRenderer plasterSticker;
    public SpriteRenderer plaster;
    public SpriteRenderer plasterShadow;
    public Transform plasterDimaondContainer;

    [Header("Flower")]
    public Transform flowerContainer;
    public RenderTexturePainter flowerPaint;
    public SpriteRenderer flowerLightMask;
    public SpriteRenderer decoration;
    public SpriteRenderer mainFlower;
    public SpriteRenderer minorFlower;

    [Header("Milkshake")]
    public Transform milkshakeContainer;
    public Spine.Unity.SkeletonAnimation glass;

    [Header("Story")]
    public GameObject NpcInWard;
    public UIEffect hallScene;
    public Animator girl1InWard;
    public Spine.Unity.SkeletonAnimation girl2InWard;
    public Spine.Unity.SkeletonAnimation manInWard;
    public Spine.Unity.SkeletonAnimation girl2InHall;
    public Spine.Unity.SkeletonAnimation manInHall;

    /// <summary>
    /// Clone of the plaster view's diamonds. The previous clone is destroyed on each DoSetPlaster.
    /// </summary>
    private Transform m_plasterdiamonds;

    /// <summary>
    /// Raised when the glass animation in DrinkMilkshake completes.
    /// </summary>
    public event System.Action MilkshakeSuccess;

    void Start()
    {
        StartCoroutine(reset());
    }

    Coroutine storyCoroutine;
    public event System.Action StoryComplete;

    public IEnumerator reset()
    {
        // Initialization waits until the end of the first frame before hiding anything.
        yield return new WaitForEndOfFrame();

        InitPlaster();
        InitFlower();
        InitMilkshake();
    }

    #region Plaster 石膏
    void InitPlaster()
    {
        oriPlaster.gameObject.SetActive(true);
        // The unpainted plaster stays active but fully transparent (alpha 0).
        oriPlaster.color = new Color(1, 1, 1, 0);

        plasterContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null view gives a blank white plaster with no sticker and no diamonds.
    /// </summary>
    public void SetPlaster(PlasterView view)
    {
        oriPlaster.gameObject.SetActive(false);
        plasterContainer.gameObject.SetActive(true);

        StartCoroutine(DoSetPlaster(view));
    }

    IEnumerator DoSetPlaster(PlasterView view)
    {
        yield return new WaitForEndOfFrame();

        // The painter is initialized only once; later calls reuse it.
        if (!plasterPaint.isInited)
        {
            plasterPaint.Init();
        }

        // mask
        if (view == null)
        {
            plasterPaint.ResetCanvas();
            plasterLightMask.material.SetTexture("_MaskTex", plasterPaint.renderTexture);
        }
        else
        {
            // The painter takes the view's canvas texture and source texture. The light mask
            // samples the view's own render texture, so the mask shows what was painted in the
            // view.
            plasterPaint.canvasMat.mainTexture = view.painter.canvasMat.mainTexture;
            plasterPaint.canvasMat.SetFloat("_BlendSrc", 1);
            plasterPaint.sourceTexture = view.painter.sourceTexture;

            plasterLightMask.material.SetTexture("_MaskTex", view.painter.renderTexture);
        }

        // plaster and plasterShadow
        if (view != null)
        {
            plaster.color = view.plaster.color;
            plasterShadow.color = view.plasterShadow.color;
        }
        else
        {
            plaster.color = Color.white;
            plasterShadow.color = Color.white;
        }
        

        // sticker
        if (view != null)
        {
            plasterSticker.sprite = view.sticker.sprite;
        }
        else
        {
            plasterSticker.sprite = null;
        }

        // diamond
        if (m_plasterdiamonds != null)
        {
            // The old clone is removed first, so repeated calls never stack diamonds.
            DestroyImmediate(m_plasterdiamonds.gameObject);
            m_plasterdiamonds = null;
        }
        if (view != null)
        {
            // Expects a child named "Diamonds" under the view's plasterContainer. Sorting layer,
            // order and the removal of Collider2D and SpriteDrag are applied to the view's own
            // sprites before cloning, so the clone inherits them.
            Transform oriDiamonds = view.plasterContainer.Find("Diamonds");
            SpriteRenderer[] sps = oriDiamonds.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in sps)
            {
                item.sortingLayerName = "Prop";
                item.sortingOrder = 4;
                DestroyImmediate(item.GetComponent<Collider2D>());
                DestroyImmediate(item.GetComponent<SpriteDrag>());
            }
            m_plasterdiamonds = Instantiate<Transform>(oriDiamonds);
            // Placed under plasterDimaondContainer with unit scale, zero position and zero
            // rotation.
            m_plasterdiamonds.parent = plasterDimaondContainer;
            m_plasterdiamonds.localScale = Vector3.one;
            m_plasterdiamonds.localPosition = Vector3.zero;
            m_plasterdiamonds.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
    #endregion

    #region Flower 
    void InitFlower()
    {
        SetFlower(null);
    }

    /// <summary>
    /// A null view only hides the container; a non-null view shows it and copies the view's
    /// painting and sprites after an end-of-frame wait.
    /// </summary>
    public void SetFlower(FlowerView view)
    {
        if (view == null)
        {
            flowerContainer.gameObject.SetActive(false);
        }
        else
        {
            flowerContainer.gameObject.SetActive(true);

            StartCoroutine(DoSetFlower(view));
        }
    }

    IEnumerator DoSetFlower(FlowerView view)
    {
        yield return new WaitForEndOfFrame();

        if (!flowerPaint.isInited)
        {
            flowerPaint.Init();
        }

        // mask
        if (view == null)
        {
            flowerPaint.ResetCanvas();
            flowerLightMask.material.SetTexture("_MaskTex", flowerPaint.renderTexture);
        }
        else
        {
            // Same texture hand-off as DoSetPlaster, using the flower view's painter.
            flowerPaint.canvasMat.mainTexture = view.painter.canvasMat.mainTexture;
            flowerPaint.canvasMat.SetFloat("_BlendSrc", 1);
            flowerPaint.sourceTexture = view.painter.sourceTexture;

            flowerLightMask.material.SetTexture("_MaskTex", view.painter.renderTexture);
        }

        if (view != null)
        {
            mainFlower.sprite = view.mainFlower.sprite;
            minorFlower.sprite = view.minorFlower.sprite;
            decoration.sprite = view.decoration.sprite;
        }
        else
        {
            mainFlower.sprite = null;
            minorFlower.sprite = null;
            decoration.sprite = null;
        }
    }
    #endregion

    #region Milkshake 奶昔
    void InitMilkshake()
    {
        milkshakeContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the glass animation at quarter speed, so a 1 s clip takes 4 s. On completion it raises
    /// MilkshakeSuccess and then hides the glass.
    /// </summary>
    public void DrinkMilkshake()
    {
        milkshakeContainer.gameObject.SetActive(true);

        glass.state.TimeScale = 0.25f;
        glass.state.SetAnimation(0, "jianshui", false).Complete += (trackEntry) =>
        {
            if (MilkshakeSuccess != null)
            {
                MilkshakeSuccess();
            }

            milkshakeContainer.gameObject.SetActive(false);
        };
    }
    #endregion

    #region Story
    /// <summary>
    /// Setting every speed and timeScale back to 1 undoes an earlier StopStory. Each call adds
    /// another OnShowEnd handler that hides the ward NPCs.
    /// </summary>
    public void PlayStory()
    {
        storyCoroutine = StartCoroutine(DoPlayStory());

        girl1InWard.speed = 1;

        girl2InWard.timeScale = 1;
        girl2InHall.timeScale = 1;

        manInWard.timeScale = 1;
        manInHall.timeScale = 1;

        hallScene.OnShowEnd += () =>
        {
            NpcInWard.SetActive(false);
        };
    }

    /// <summary>
    /// Stops all of this object's coroutines, freezes every story character by zeroing its speed or
    /// timeScale, and kills tweens on the hall scene's transform.
    /// </summary>
    public void StopStory()
    {
        StopCoroutine(storyCoroutine);

        StopAllCoroutines();

        girl1InWard.speed = 0;

        girl2InWard.timeScale = 0;
        girl2InHall.timeScale = 0;

        manInWard.timeScale = 0;
        manInHall.timeScale = 0;

        hallScene.transform.DOKill();
    }

    /// <summary>
    /// Timeline: 8 s of girl2 talking, 5 s of the man talking, the hall appears, then 0.5 s, 9 s
    /// and 5.5 s of hall dialogue. The hall then disappears, followed by 1 s, then 16.5 s of girl1
    /// talking. StoryComplete fires after 45.5 s in total.
    /// </summary>
    IEnumerator DoPlayStory()
    {
        girl2InWard.state.SetAnimation(0, "girl2_talk", false);
        yield return new WaitForSeconds(8);

        girl2InWard.state.SetAnimation(0, "girl2_standby", true);
        manInWard.state.SetAnimation(0, "man_talk", false);
        yield return new WaitForSeconds(5);

        hallScene.show();
        yield return new WaitForSeconds(0.5f);

        girl2InHall.state.SetAnimation(0, "talk", false);
        yield return new WaitForSeconds(9);

        girl2InHall.state.SetAnimation(0, "standby", true);
        manInHall.state.SetAnimation(0, "talk1", false);
        yield return new WaitForSeconds(5.5f);

        // The hall characters are frozen before the hall scene hides.
        girl2InHall.timeScale = 0;
        manInHall.timeScale = 0;

        hallScene.disAppear();
        yield return new WaitForSeconds(1f);

        girl1InWard.SetTrigger("Talk");
        yield return new WaitForSeconds(16.5f);

        if (StoryComplete != null)
        {
            StoryComplete();
        }
    }

    #endregion
}
