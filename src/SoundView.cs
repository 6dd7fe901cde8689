/*
 * Base view whose Start calls Init and then shows the ViewEffect on the same object, if there is
 * one. When a PreLoadResourcesManager component is present, both steps wait for the preload on
 * PreLoadResourcesManager.Instance. Subclasses override Init for their setup.
 */
using UnityEngine;

public class SoundView : MonoBehaviour
{
    protected ViewEffect viewEffect;
    protected virtual void Start()
    {
        viewEffect = this.GetComponent<ViewEffect>();

		// Checks for the component on this object but calls StartPreLoad on
		// PreLoadResourcesManager.Instance, not on that component.
		if (GetComponent<PreLoadResourcesManager> () != null) {
			PreLoadResourcesManager.Instance.StartPreLoad (()=>{
				Init();
				if (viewEffect != null)
				{
					viewEffect.show ();
				}
			});
		} else {
			Init();
			if (viewEffect != null)
			{
				viewEffect.show ();
			}
		}


    }

    protected virtual void Init()
    {

    }
    /// <summary>
    /// Uses the same paths as SoundConfig.Sound_Pop_Up_Open and Sound_Pop_Up_Close.
    /// </summary>
    protected void playOpenSound()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
    }
    protected void playCloseSound()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
    }
}
