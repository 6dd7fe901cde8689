using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The scene's preloader. The scenes hold their resources already, so a preload completes on the
/// next frame and then calls back. When the scene holds no preloader, Instance makes one.
/// </summary>
public class PreLoadResourcesManager : MonoBehaviour
{
    private static PreLoadResourcesManager m_instance;

    public static PreLoadResourcesManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("PreLoadResourcesManager").AddComponent<PreLoadResourcesManager>();
            }
            return m_instance;
        }
    }

    private int m_loadingCount = 0;

    /// <summary>
    /// True when no preload is running.
    /// </summary>
    public bool isAllready
    {
        get { return m_loadingCount == 0; }
    }

    /// <summary>
    /// Raised when the last running preload completes, then cleared.
    /// </summary>
    public event Action CallBack;

    void Awake()
    {
        m_instance = this;
    }

    public void StartPreLoad(Action callBack)
    {
        m_loadingCount++;
        StartCoroutine(preLoad(callBack));
    }

    IEnumerator preLoad(Action callBack)
    {
        yield return null;
        m_loadingCount--;
        callBack();
        if (m_loadingCount == 0 && CallBack != null)
        {
            Action handlers = CallBack;
            CallBack = null;
            handlers();
        }
    }
}
