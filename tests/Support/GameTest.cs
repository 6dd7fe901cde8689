using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine world and save, and what the scenes and prefabs would hold,
/// built through the game's own classes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.Reset();
        UnlockManager.instance.loadData();
        RegisterCommonPrefabs();
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>A new object under parent (or at the root), at a local position.</summary>
    protected static GameObject Node(string name, Transform parent = null, Vector3 localPosition = default)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Adds T to go and fills each unset public field of an object, transform, UI or sprite type
    /// with a child named after the field, as a prefab would. Build under an inactive root so that
    /// Awake runs only once the fields are set.
    /// </summary>
    protected static T Fill<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (f.GetValue(c) != null || f.IsInitOnly)
            {
                continue;
            }
            if (t == typeof(GameObject))
            {
                f.SetValue(c, Node(f.Name, go.transform));
            }
            else if (t == typeof(Transform) || t == typeof(RectTransform))
            {
                f.SetValue(c, Node(f.Name, go.transform).transform);
            }
            else if (t == typeof(CanvasGroup))
            {
                f.SetValue(c, go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>());
            }
            else if (t == typeof(Image) || t == typeof(Text) || t == typeof(Button) || t == typeof(SpriteRenderer))
            {
                f.SetValue(c, Node(f.Name, go.transform).AddComponent(t));
            }
        }
        return c;
    }

    /// <summary>A prefab at a Resources path: an object named after it holding T, filled.</summary>
    protected static void Prefab<T>(string path, Action<T> more = null) where T : Component
    {
        EngineHost.RegisterPrefab(path, () =>
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            T c = Fill<T>(go);
            if (more != null)
            {
                more(c);
            }
            return go;
        });
    }

    /// <summary>The two canvases that every scene holds: "TopCanvas" and "Level/CanvasUI".</summary>
    protected static void Canvases()
    {
        Node("TopCanvas");
        Node("CanvasUI", Node("Level").transform);
    }

    protected static void RegisterCommonPrefabs()
    {
        Prefab<SceneLoading>("SceneLoading");
        Prefab<TalkUIController>("TalkUI", c =>
        {
            foreach (RectTransform part in new[] { c.leftName, c.rightName, c.leftAvatar, c.rightAvatar })
            {
                part.gameObject.AddComponent<Image>();
            }
        });
        Prefab<SceneLockedController>("SceneLocked", c => c.btnLock.gameObject.AddComponent<Button>());
        Popup<MiniShopController>("MiniShopPopUp");
        Popup<ShopController>("ShopPopUp");
        Popup<RateUS>("list_rateUS_Auto");
        Popup<RateUS>("list_rateUS_Click");
        Prefab<RewardAds>("RewardAds");
    }

    /// <summary>
    /// A pop-up prefab: its ViewEffect comes first, so that it has placed itself (its Start) before
    /// the view's Start shows it.
    /// </summary>
    protected static void Popup<T>(string path) where T : Component
    {
        EngineHost.RegisterPrefab(path, () =>
        {
            GameObject go = new GameObject(path);
            go.AddComponent<ViewEffect>();
            Fill<T>(go);
            return go;
        });
    }

    protected static PointerEventData Pointer(Vector3 world)
    {
        return new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(world) };
    }

    /// <summary>A press on a button that answers on pointer down, then one frame.</summary>
    protected static void Press(GameObject go)
    {
        ExecuteEvents.Execute(go, Pointer(go.transform.position), ExecuteEvents.pointerDownHandler);
        EngineHost.Step();
    }

    /// <summary>A full click (down, up, click), then one frame.</summary>
    protected static void Click(GameObject go)
    {
        PointerEventData p = Pointer(go.transform.position);
        ExecuteEvents.Execute(go, p, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(go, p, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, p, ExecuteEvents.pointerClickHandler);
        EngineHost.Step();
    }

    /// <summary>
    /// Drags a tool from where it stands through each world point in turn, in small moves with a
    /// frame after each, then lets it go.
    /// </summary>
    protected static void Drag(GameObject tool, params Vector3[] path)
    {
        Vector3 at = tool.transform.position;
        ExecuteEvents.Execute(tool, Pointer(at), ExecuteEvents.beginDragHandler);
        EngineHost.Step();
        foreach (Vector3 to in path)
        {
            for (int i = 1; i <= 5; i++)
            {
                ExecuteEvents.Execute(tool, Pointer(Vector3.Lerp(at, to, i / 5f)), ExecuteEvents.dragHandler);
                EngineHost.Step();
            }
            at = to;
        }
        ExecuteEvents.Execute(tool, Pointer(at), ExecuteEvents.endDragHandler);
        EngineHost.Step();
    }
}
