/*
 * Keeps one hint marker per key as a child of a single Indicators object, which Instance creates
 * on first use. showIndicator replaces any marker already under its key, so repeated calls for one
 * key leave one marker. removeIndicator and removeIndicators destroy markers and drop their keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hint markers shown on a tool's targets, one per collider name, made on demand.
/// </summary>
public class Indicators : MonoBehaviour
{
    private const string PrefabPath = "Indicator";

    private static Indicators m_instance;

    private Dictionary<string, GameObject> m_indicators = new Dictionary<string, GameObject>();

    public static Indicators Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new GameObject("Indicators").AddComponent<Indicators>();
            return m_instance;
        }
    }

    public void showIndicator(string key, Vector3 pos)
    {
        // Clearing the key first matters: otherwise the old marker would stay in the scene with no
        // entry left to destroy it by.
        removeIndicator(key);
        GameObject indicator = Instantiate(Resources.Load<GameObject>(PrefabPath));
        indicator.transform.SetParent(transform, false);
        indicator.transform.position = pos;
        m_indicators[key] = indicator;
    }

    public void removeIndicator(string key)
    {
        GameObject indicator;
        if (m_indicators.TryGetValue(key, out indicator))
        {
            Destroy(indicator);
            m_indicators.Remove(key);
        }
    }

    public void removeIndicators()
    {
        foreach (GameObject indicator in m_indicators.Values)
        {
            Destroy(indicator);
        }
        m_indicators.Clear();
    }
}
