/*
 * Spawns a card from the photoCard prefab under the root Canvas and flies it between two points.
 * showCard stores the card index, places the card and tweens it; when the tween completes,
 * OnShowEnd fires and the card destroys itself. Start swaps in the sprite for the stored index.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PhotoCard : MonoBehaviour
{
    public event Action OnShowEnd;

    private int m_cardIndex = 0;

    public static PhotoCard createCard()
    {
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("photoCard"));
        obj.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        return obj.transform.GetComponent<PhotoCard>();
    }

    // Use this for initialization
    void Start()
    {
        // Unity calls Start after Instantiate returns, so if showCard is called in the same frame
        // as createCard, the index is already set here. Index 0 keeps the prefab's sprite, and
        // index 2 loads "photoCard2" at its native size.
        if (m_cardIndex != 0)
        {
            var spriteId = "photoCard" + m_cardIndex;
            var image = this.transform.GetComponent<Image>();
            image.sprite = SpriteLoader.LoadSprite(spriteId);
            image.SetNativeSize();
        }
    }

    public void showCard(int cardIndex, Vector3 startPos, Vector3 toPos, float time)
    {
        m_cardIndex = cardIndex;

        transform.position = startPos;
        // OnShowEnd is raised before Destroy, so handlers still see the card's GameObject.
        transform.DOMove(toPos, time).OnComplete(delegate ()
        {
            if (this.OnShowEnd != null)
            {
                this.OnShowEnd();
            }
            Destroy(this.gameObject);
        });
    }
}
