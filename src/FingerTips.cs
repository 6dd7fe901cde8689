using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hint hand: moves from one point to another (or along a path) or pulses at a point. With a
/// repeat count it destroys itself after the last repeat; without one it loops until destroyed.
/// </summary>
public class FingerTips : MonoBehaviour
{
    private const string PrefabPath = "FingerTips";

    public static FingerTips Create(Transform parent = null)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(PrefabPath));
        if (parent != null)
            go.transform.SetParent(parent, false);
        FingerTips tips = go.GetComponent<FingerTips>();
        if (tips == null)
            tips = go.AddComponent<FingerTips>();
        return tips;
    }

    public void showTips(Vector3 from, Vector3 to, float time = 1f, int times = -1)
    {
        transform.DOKill();
        transform.position = from;
        play(transform.DOMove(to, time).SetLoops(times, LoopType.Restart), times);
    }

    public void showTips(Vector3[] path, float time, int times)
    {
        transform.DOKill();
        transform.position = path[0];
        play(transform.DOPath(path, time, PathType.Linear, PathMode.Full3D, 10).SetLoops(times, LoopType.Restart), times);
    }

    public void showScale(Vector3 pos, Vector3 from, Vector3 to, float time, int times = -1)
    {
        transform.DOKill();
        transform.position = pos;
        transform.localScale = from;
        play(transform.DOScale(to, time).SetLoops(times > 0 ? times * 2 : -1, LoopType.Yoyo), times);
    }

    void play(Tween tween, int times)
    {
        if (times > 0)
            tween.OnComplete(() => Destroy(gameObject));
    }

    void OnDestroy()
    {
        transform.DOKill();
    }
}
