/*
 * Tool panel parked 200 local units to the left. popTools slides it to local x 0 after a 1 s delay
 * with a back ease. hideTools slides it back to -200 and destroys the loaded tool, and
 * loadSecondTools instantiates a tool prefab from Resources as its child.
 */
using UnityEngine;
using DG.Tweening;

public class SecondTools : MonoBehaviour {
    public event System.Action OnPopTools;
    public event System.Action OnHideTools;

	// Use this for initialization
	void Start () {
		// The offset is added to the scene position, while popTools always targets local x 0.
		transform.localPosition += new Vector3(-200, 0, 0);
	}
    public void popTools()
    {
        transform.DOLocalMoveX(0, 1).SetEase(Ease.OutBack).SetDelay(1).OnComplete(delegate () {
            if (OnPopTools != null)
            {
                OnPopTools();
            }
        });
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1 , 0.5f);
    }
	public void hideTools(float delay = 0)
	{
		transform.DOLocalMoveX(-200, 1).SetDelay(delay).OnComplete(delegate () {
			if (transform.childCount > 0) {
				// Only the first child is destroyed, which is the tool that loadSecondTools
				// attaches.
				DestroyImmediate (transform.GetChild (0).gameObject);
			}
            if (OnHideTools != null)
            {
                OnHideTools();
            }
        });
		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1 , delay);
	}

	public Transform loadSecondTools(string url)
	{
		Transform rsrc = Resources.Load<Transform> (url);
		Transform toolRes = (Transform) Object.Instantiate (rsrc);
		// Passing false keeps the prefab's local position, rotation and scale relative to this
		// panel.
		toolRes.SetParent(this.transform,false);
		return toolRes;
	}

}
