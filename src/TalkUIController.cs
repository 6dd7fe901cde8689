/*
 * Singleton dialogue box showing one line at a time on the left or right side, animated with
 * DOTween and optionally voiced. m_currPersion records which side is laid out. Changing side, or
 * coming from None, runs Reset and replays the entry animation, while another line on the same
 * side only swaps the text. Hide animates everything out and disables the component so OnClickNext
 * ignores presses. OnClickNext then destroys the box and fires the one-shot onNext handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class TalkUIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnClickNext. Create reuses it while it is set.
    /// </summary>
    public static TalkUIController instance;

    [Header("LeftBox")]
    public Text leftText;
    public RectTransform leftBox;
    public RectTransform rightName;
    public RectTransform leftAvatar;

    [Header("RightBox")]
    public Text rightText;
    public RectTransform rightBox;
    public RectTransform leftName;
    public RectTransform rightAvatar;

    [Header("Button")]
    public RectTransform btnNext;

    public event System.Action onNext;

    /// <summary>
    /// The side currently laid out. None makes the next ShowLeft or ShowRight reset everything and
    /// play the entry.
    /// </summary>
    Person m_currPersion;
    /// <summary>
    /// The last requested voice path, used by StopSound. Reset leaves it unchanged.
    /// </summary>
    string m_currentSound;

    /// <summary>
    /// Resting X scale of btnNext, read before any tween runs. ShowNextBtn uses it as the base of
    /// its pulse.
    /// </summary>
    float m_btnNextSc;

    enum Person
    {
        None,
        Left,
        Right
    }

    void Awake()
    {
        // Awake runs during Instantiate for an active prefab, so a new box is registered before
        // Create returns.
        instance = this;
        m_btnNextSc = btnNext.localScale.x;
        Reset();

    }

    /// <summary>
    /// Returns the registered box if one exists. Otherwise it instantiates the TalkUI prefab under
    /// Level/CanvasUI with its local layout kept and lifts it to anchored y 215.
    /// </summary>
    public static TalkUIController Create()
    {
        if (instance != null) return instance;
        GameObject go = (GameObject)Instantiate(Resources.Load("TalkUI"));
        go.transform.SetParent(GameObject.Find("Level/CanvasUI").transform, false);
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.up * 215;
        return go.GetComponent<TalkUIController>();
    }

    /// <summary>
    /// Kills all tweens first, so a pending Hide OnComplete cannot deactivate an element shown
    /// again. It also re-enables the component after Hide.
    /// </summary>
    public void Reset()
    {
        enabled = true;
        leftBox.DOKill();
        rightName.DOKill();
        leftAvatar.DOKill();
        rightBox.DOKill();
        leftName.DOKill();
        rightAvatar.DOKill();
        btnNext.DOKill();
        leftBox.gameObject.SetActive(false);
        rightName.gameObject.SetActive(false);
        leftAvatar.gameObject.SetActive(false);
        rightBox.gameObject.SetActive(false);
        leftName.gameObject.SetActive(false);
        rightAvatar.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);
        m_currPersion = Person.None;
    }

    public void StopSound()
    {
        if (!string.IsNullOrEmpty(m_currentSound))
            AudioManager.Instance.StopMusicByPath(m_currentSound);
    }

    /// <summary>
    /// The left box is paired with rightName and leftAvatar. On a side change, the box starts at
    /// scale 0, the name at x 600 and the avatar at x -480. The box then grows to 1 over 0.5 s, and
    /// after 0.5 s the name slides to x 180 and the avatar to x -180 over 0.3 s. A null sprite
    /// keeps the current image.
    /// </summary>
    public void ShowLeft(string info, string soundUrl = null, Sprite avatar = null, Sprite name = null , bool showSvatar = true)
    {
        m_currentSound = soundUrl;
        if (m_currPersion != Person.Left) Reset();
        leftBox.gameObject.SetActive(true);
        if (m_currPersion != Person.Left) leftBox.localScale = Vector3.zero;
        if (name != null) rightName.GetComponent<Image>().sprite = name;
        rightName.gameObject.SetActive(true);
        if (m_currPersion != Person.Left) rightName.anchoredPosition = new Vector2(600, rightName.anchoredPosition.y);
        // With showSvatar false the avatar is not activated, but one left visible by an earlier
        // left line stays.
        if (showSvatar)
        {
            if (avatar != null) leftAvatar.GetComponent<Image>().sprite = avatar;
            leftAvatar.gameObject.SetActive(true);
            if (m_currPersion != Person.Left) leftAvatar.anchoredPosition = new Vector2(-480, leftAvatar.anchoredPosition.y);
        }

        // The pop sound plays only on a side change, not for every line.
        if (m_currPersion != Person.Left) AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1,0);
        leftText.text = info;
        // Killing first means a quick second line continues from the current scale or position
        // toward the same targets.
        leftBox.DOKill();
        leftBox.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        rightName.DOKill();
        rightName.DOAnchorPosX(180, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
        if (showSvatar)
        {
            leftAvatar.DOKill();
            leftAvatar.DOAnchorPosX(-180, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
        }

        // m_currentSound was updated at the top even when this path is empty.
        if (!string.IsNullOrEmpty(soundUrl)) AudioManager.Instance.PlayMusic(soundUrl,1,false,false);
        m_currPersion = Person.Left;
    }

    /// <summary>
    /// Mirrors ShowLeft using rightBox, leftName and rightAvatar with the same coordinates, and the
    /// sound path has no default here.
    /// </summary>
    public void ShowRight(string infoUrl, string soundUrl, Sprite avatar = null , Sprite name = null,bool showSvatar = true)
    {
        m_currentSound = soundUrl;
        if (m_currPersion != Person.Right) Reset();
        rightBox.gameObject.SetActive(true);
        if (m_currPersion != Person.Right) rightBox.localScale = Vector3.zero;
        if (name != null) leftName.GetComponent<Image>().sprite = name;
        leftName.gameObject.SetActive(true);
        if (m_currPersion != Person.Right) leftName.anchoredPosition = new Vector2(600, leftName.anchoredPosition.y);
        if (showSvatar)
        {
            if (avatar != null) rightAvatar.GetComponent<Image>().sprite = avatar;
            rightAvatar.gameObject.SetActive(true);
            if (m_currPersion != Person.Right) rightAvatar.anchoredPosition = new Vector2(-480, rightAvatar.anchoredPosition.y);
        }

        if (m_currPersion != Person.Right) AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        rightText.text = infoUrl;
        rightBox.DOKill();
        rightBox.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        leftName.DOKill();
        leftName.DOAnchorPosX(180, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
        if (showSvatar)
        {
            rightAvatar.DOKill();
            rightAvatar.DOAnchorPosX(-180, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
        }

        if (!string.IsNullOrEmpty(soundUrl)) AudioManager.Instance.PlayMusic(soundUrl,1,false,false);
        m_currPersion = Person.Right;
    }

    /// <summary>
    /// Plays a voice line without any box. It leaves m_currentSound unchanged, so StopSound still
    /// targets the earlier clip.
    /// </summary>
    public void ShowNone(string soundUrl)
    {
        if (!string.IsNullOrEmpty(soundUrl)) AudioManager.Instance.PlayMusic(soundUrl,1,false,false);

        m_currPersion = Person.None;
    }

    /// <summary>
    /// Grows btnNext from 0 to its cached scale over 0.5 s, then pulses it endlessly between that
    /// scale and 1.2 times it. For example, a cached 0.8 pulses between 0.8 and 0.96, taking 1 s
    /// each way. The pulse stops only when btnNext's tweens are killed, as in Reset or OnClickNext.
    /// </summary>
    public void ShowNextBtn()
    {
        btnNext.gameObject.SetActive(true);
        btnNext.localScale = Vector3.zero;
        btnNext.DOScale(m_btnNextSc, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
            btnNext.DOScale(m_btnNextSc * 1.2f, 1).SetLoops(-1, LoopType.Yoyo);
        });
    }

    /// <summary>
    /// Ends the talk at once without firing onNext.
    /// </summary>
    public  void SkipTalk ()
    {
        StopSound();
        StopAllCoroutines();
        Destroy(gameObject);
    }

    /// <summary>
    /// Names slide to x 600 and avatars to x 580 over 0.3 s, then deactivate. Each box scales to 0
    /// over 0.5 s with a close sound but stays active.
    /// </summary>
    public void Hide()
    {
        enabled = false;
        if (rightName.gameObject.activeSelf)
        {
            rightName.DOKill();
            rightName.DOAnchorPosX(600, 0.3f).SetEase(Ease.InBack).OnComplete(() => rightName.gameObject.SetActive(false));
        }
        if (leftName.gameObject.activeSelf)
        {
            leftName.DOKill();
            leftName.DOAnchorPosX(600, 0.3f).SetEase(Ease.InBack).OnComplete(() => leftName.gameObject.SetActive(false));
        }
        if (rightAvatar.gameObject.activeSelf)
        {
            rightAvatar.DOKill();
            rightAvatar.DOAnchorPosX(580, 0.3f).SetEase(Ease.InBack).OnComplete(() => rightAvatar.gameObject.SetActive(false));
        }
        if (leftAvatar.gameObject.activeSelf)
        {
            leftAvatar.DOKill();
            leftAvatar.DOAnchorPosX(580, 0.3f).SetEase(Ease.InBack).OnComplete(() => leftAvatar.gameObject.SetActive(false));
        }

        if (leftBox.gameObject.activeSelf)
        {
            leftBox.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1,0);
            leftBox.DOScale(0, 0.5f).SetEase(Ease.InBack);
        }
        if (rightBox.gameObject.activeSelf)
        {
            rightBox.DOKill();
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1,0);
            rightBox.DOScale(0, 0.5f).SetEase(Ease.InBack);
        }

        m_currPersion = Person.None;
    }

    public void OnClickNext()
    {
        if (!enabled) return;
        AudioManager.Instance.PlaySoundEffect("UI/button", 1, 0);
        btnNext.DOKill();
        btnNext.gameObject.SetActive(false);
        // Handlers run once and are then dropped. Instance is cleared first, so a handler's Create
        // builds a fresh box.
        System.Action next = onNext;
        onNext = null;
        instance = null;
        Destroy(gameObject);
        if (next != null) next();
    }

    /// <summary>
    /// Loads an image from streaming assets plus url. On success it clamps the texture, puts a
    /// centred sprite at 100 pixels per unit on sr at native size, names the texture after url and
    /// passes it to callBack. On error callBack receives null. The request is disposed afterwards
    /// in both cases.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image sr,System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                // When sr is null, the texture still reaches callBack.
                if (sr)
                {
                    sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),Vector2.one *0.5f,100);
                    sr.SetNativeSize();
                }
                texture.name = url;
                if (callBack != null) callBack(texture);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }

        www.Dispose();
    }

}
