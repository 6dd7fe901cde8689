using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A clear full-screen layer over the top canvas that takes every touch while a store request
/// runs.
/// </summary>
public static class BlockLayer
{
    private static GameObject m_layer;

    public static void Show()
    {
        if (m_layer != null)
        {
            return;
        }
        m_layer = new GameObject("BlockLayer");
        GameObject topCanvas = GameObject.Find("TopCanvas");
        if (topCanvas != null)
        {
            m_layer.transform.SetParent(topCanvas.transform, false);
        }
        m_layer.transform.SetAsLastSibling();
        Image image = m_layer.AddComponent<Image>();
        image.color = new Color(0, 0, 0, 0);
        m_layer.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    public static void Remove(float delay)
    {
        if (m_layer != null)
        {
            Object.Destroy(m_layer, delay);
            m_layer = null;
        }
    }
}
