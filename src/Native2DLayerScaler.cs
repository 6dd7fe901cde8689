using UnityEngine;

/// <summary>
/// Scales its 2D layer so a layer laid out for designSize pixels covers the screen when the screen
/// is wider than the design.
/// </summary>
public class Native2DLayerScaler : MonoBehaviour
{
    public Vector2 designSize = new Vector2(1024, 768);

    void Update()
    {
        float screenAspect = (float)Screen.width / Screen.height;
        float designAspect = designSize.x / designSize.y;
        transform.localScale = Vector3.one * Mathf.Max(1f, screenAspect / designAspect);
    }
}
