/*
 * Forwards a mouse click on this object's collider to uiController.replay.
 */
using UnityEngine;

public class Replay :  MonoBehaviour {
    public UIController uiController;

	void Start()
	{}
	void Update()
	{}

	void OnMouseDown()
	{
		uiController.replay ();
	}
}
