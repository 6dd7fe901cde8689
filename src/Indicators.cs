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
        removeIndicator(key);
        GameObject prefab = Resources.Load<GameObject>(PrefabPath);
        GameObject indicator = prefab != null ? Instantiate(prefab) : new GameObject(PrefabPath);
        indicator.transform.SetParent(transform, false);
        indicator.transform.position = pos;
        m_indicators[key] = indicator;
    }

    public void removeIndicator(string key)
    {
        GameObject indicator;
        if (m_indicators.TryGetValue(key, out indicator))
        {
            if (indicator != null)
                Destroy(indicator);
            m_indicators.Remove(key);
        }
    }

    public void removeIndicators()
    {
        foreach (GameObject indicator in m_indicators.Values)
        {
            if (indicator != null)
                Destroy(indicator);
        }
        m_indicators.Clear();
    }
}
