/*
 * Gives pointer feedback by tweening the object's scale. A press grows it to baseScale times 1 +
 * scale (1.1 by default) over during seconds, and a release returns it to baseScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float scale = 0.1f;
    public float during = 0.15f;
    public Vector3 baseScale = Vector3.one;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if(enabled)
            transform.DOScale(baseScale * (1 + scale), during);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (enabled)
            transform.DOScale(baseScale, during);
    }

}
