/*
 * Lazily created singleton that keeps the list of open popup transforms and raises OnAdded or
 * OnRemoved when addView or removeView changes it. addView accepts duplicates, and removeAll
 * empties the list without raising OnRemoved.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpManager {

	private static PopUpManager m_instance = null;
	public static PopUpManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new PopUpManager ();
			}
			return m_instance;
		}
	}

	public event System.Action<Transform> OnRemoved;
	public event System.Action<Transform> OnAdded;

	private PopUpManager()
	{
		
	}

	private List<Transform> viewList = new  List<Transform>();

	public void removeAll()
	{
		this.viewList.Clear ();
	}

	public void removeView(Transform view)
	{
		// Only the first match is removed, and the loop breaks straight after the Remove, so the
		// list is not enumerated again after it changes.
		foreach(Transform node in this.viewList)
		{
			if(node == view)
			{
				this.viewList.Remove (view);
				if (OnRemoved != null) {
					OnRemoved (view);
				}
				break;
			}
		}
	}

	public void addView(Transform view)
	{
		this.viewList.Add(view);
		if (OnAdded != null) {
			OnAdded (view);
		}
	}

	public int getViewCount()
	{
		return this.viewList.Count;
	}
}
