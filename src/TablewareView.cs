/*
 * Two-stage popup. First the player picks one of several tableware options, and the pick blocks
 * further picks, fades the other options away and starts loading sprites for the chosen set. Once
 * the pick animation ends and curTip leaves 0, the puzzle stage shows pieces that scatter from
 * their shadows to start points and then become draggable. Each fixed piece raises a counter shown
 * as n / 8, and at eight the popup closes and OnSuccess reports the chosen index after the close
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TablewareView : PopView
{
    public GameObject btnClose;

    [Header("--------Tip1--------")]
    public Transform chooseContainer;
    public List<CollisionClickTool> chooseBtns;

    [Header("--------Tip2--------")]
    public Text compress;
    public Transform tableContainer;
    public Transform toolContainer;

    [Header("pieces")]
    public List<RectTransform> piecePoints;
    public List<FixPiece> pieces;
    public List<Image> pieceShadows;

    /// <summary>
    /// Completion is checked against this constant, not against the list sizes.
    /// </summary>
    private const int PIECE_COUNT = 8;

    private int m_finishPiece;
    private int curTip = 0;

    private const string TableWareBasePath = "Level2/UI/TablewareView/";
    /// <summary>
    /// Holds the picked option's toolIndex and stays -1 until a pick.
    /// </summary>
    private int shooseIndex = -1;

    public event Action<int> OnSuccess;
    protected override void Start()
    {
        base.Start();
        tableContainer.gameObject.SetActive(false);
        toolContainer.gameObject.SetActive(false);
        chooseContainer.gameObject.SetActive(true);
        OnShowEnd += InitTip1;
    }

    private void InitTip1()
    {
        EventTriggerListener.Get(btnClose).OnDown += (GameObject go, UnityEngine.EventSystems.PointerEventData eventData) =>
        {
            ClosePopup();
        };
        curTip = 0;
        chooseContainer.gameObject.SetActive(true);
        for (int i = 0; i < chooseBtns.Count;++i)
        {
            chooseBtns[i].OnPastered += OnPastered;
            chooseBtns[i].lockTool(MiniShopController.ShopType.Tools, new Vector2(105f, -105f), 0.5f);
        }
    }

    private void OnPastered(CollisionClickTool tool, Collider2D col)
    {
        for (int i = 0; i < chooseBtns.Count; ++i)
        {
            // Unsubscribing from every button means only the first pick counts.
            chooseBtns[i].OnPastered -= OnPastered;
        }
        Tip1Finish(tool.toolIndex);
        // Sprite loading runs alongside the pick animation.
        StartCoroutine(PreLoadTip2(tool.toolIndex));
    }

    private void Tip1Finish(int chooseIndex)
    {
        shooseIndex = chooseIndex;
        foreach(var btn in chooseBtns)
        {
            if (chooseIndex == btn.toolIndex)
            {
                btn.tool_default_Image.DOFade(0f, 1f);
                btn.transform.DOLocalMove(new Vector3(0, 110, 0), 1).OnComplete(()=> {
                    chooseContainer.gameObject.SetActive(false);
                    // Raising curTip here is what releases the wait in PreLoadTip2.
                    curTip++;
                });
            }
            else
            {
                var images = btn.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    image.DOFade(0f,0.5f);
                }
            }
        }
    }

    private IEnumerator PreLoadTip2(int index)
    {
        for(int i = 0;i < pieces.Count && i < pieceShadows.Count; ++i)
        {
            // Example: index 2 and i 0 load tableware_2/tableware_2_0.png under TableWareBasePath.
            // Each load finishes before the shadow copies the sprite.
            yield return StartCoroutine(LoadSpriteAndReplace($"{TableWareBasePath}tableware_{index}/" +
                                 $"tableware_{index}_{i}.png", 
                                 pieces[i].tool_default_Image));
            pieceShadows[i].sprite = pieces[i].tool_default_Image.sprite;
        }

        // Stage two waits until the chosen button's 1 s move has finished.
        while (curTip == 0)
            yield return null;
        tableContainer.gameObject.SetActive(true);
        toolContainer.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        InitTip2();
    }

    private void InitTip2()
    {
        m_finishPiece = 0;
        for (int i = 0; i < pieces.Count && 
                        i < piecePoints.Count &&
                        i < pieceShadows.Count;++i)
        {
            // Pieces start hidden and locked on top of their shadows, and the shadows are fully
            // opaque.
            pieces[i].transform.position = pieceShadows[i].transform.position;
            pieces[i].gameObject.SetActive(false);
            pieces[i].drag.enabled = false;
            pieces[i].enabled = false;
            pieces[i].OnFixed += OnItemHover;

            pieceShadows[i].color = Color.white;
        }

        StartCoroutine(PlayMoveToStratSlotAnim());
    }

    private IEnumerator PlayMoveToStratSlotAnim()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < pieceShadows.Count; ++i)
            pieceShadows[i].color = new Color(1, 1, 1, 0.5f);
        for (int i = 0; i < pieces.Count && i < piecePoints.Count; ++i)
        {
            pieces[i].gameObject.SetActive(true);
            pieces[i].transform.DOLocalMove(piecePoints[i].localPosition, 0.5f);
        }
        AudioManager.Instance.PlaySoundEffect("UI/cracking");
        yield return new WaitForSeconds(0.5f);
        // Dragging is turned on only after the 0.5 s scatter tween ends.
        for (int i = 0; i < pieces.Count; ++i)
        {
            pieces[i].enabled = true;
            pieces[i].drag.enabled = true;
        }
    }

    private void OnItemHover(CollisionTriggerTool tool)
    {
        AddProgress(tool.collidersContainer.transform.position);
        tool.SetDragEnable(false);
        tool.enabled = false;
        StartCoroutine(PlayPlaceItemSuccessAnim(tool));
        AudioManager.Instance.PlaySoundEffect("UI/Click");
    }

    public void AddProgress(Vector3 pos)
    {
        m_finishPiece++;
        // Example: the third fixed piece shows "3 / 8".
        compress.text = m_finishPiece + " / " + PIECE_COUNT;
        var particle = GameObject.Instantiate((GameObject)Resources.Load("1toolstar"), GameObject.Find("Level/CanvasUI").transform);

        particle.transform.position = pos;
    }

    public IEnumerator PlayPlaceItemSuccessAnim(CollisionTriggerTool tool)
    {
        // The target's image turns opaque white, and the dragged piece is hidden in its place.
        tool.collidersContainer.GetComponent<Image>().color = Color.white;
        tool.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        if (m_finishPiece >= PIECE_COUNT)
        {
            // Subscribing to OnCloseEnd makes OnSuccess fire only after the close animation, and
            // only on this path; the close button closes without it.
            OnCloseEnd += () =>
            {
                if (OnSuccess != null)
                    OnSuccess(shooseIndex);
            };
            ClosePopup();
        }
    }

    public void ClosePopup()
    {
        // DOTween.KillAll stops every running tween, not only this view's, and StopAllCoroutines
        // ends this component's coroutines before hide runs.
        DOTween.KillAll();
        StopAllCoroutines();
        hide();
    }
}
