/*
 * Drives the theater NPCs for the level controller: glasses that stay transparent until worn, a
 * sleeping man with a looping snore, Animator triggers for smiles and hearts, and horn particles.
 * WakeSleepyMan stops the snore and starts a 12-second coroutine that puts the man back to sleep.
 * sleepyMusicID and sleepCoroutine hold the state that StopAni and WakeSleepyMan use to cancel the
 * snore and that timer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class MovieTheaterNpc : MonoBehaviour
{
    [Header("Animator")]
    public Animator aniMan;
    public Animator aniGirl2;
    public SkeletonAnimation aniSleepyMan;
    public SkeletonAnimation aniHeart;
    public SkeletonAnimation aniHearts;

    [Header("Prop")]
    public SpriteRenderer glassesOfMan;
    public SpriteRenderer glassesOfGirl2;
    public ParticleSystem[] hornParticles;

    /// <summary>
    /// The running re-sleep timer, kept so it can be stopped or restarted.
    /// </summary>
    Coroutine sleepCoroutine;
    /// <summary>
    /// ID of the current snoring loop; empty until Start begins it.
    /// </summary>
    string sleepyMusicID = string.Empty;
    // Start is called before the first frame update
    void Start()
    {
        // Both glasses start fully transparent, and WearGlasses fades them in.
        glassesOfMan.color = new Color(1f, 1f, 1f, 0f);
        glassesOfGirl2.color = new Color(1f, 1f, 1f, 0f);
        aniSleepyMan.state.SetAnimation(0,"sleepping",true);
        aniHearts.gameObject.SetActive(false);
        sleepyMusicID = AudioManager.Instance.PlayMusic("Lv5/snoring");
    }

    public void StopAni()
    {
        // Stops both the snore and any pending re-sleep, so neither continues during the story.
        if(!string.IsNullOrEmpty(sleepyMusicID))
            AudioManager.Instance.StopMusicByGUID(sleepyMusicID);
        if(sleepCoroutine!=null)
            StopCoroutine(sleepCoroutine);
    }
    public void SetAniSmail()
    {
        aniMan.SetTrigger("Smile");
        aniGirl2.SetTrigger("Smile");
    }

    public void WakeSleepyMan()
    {
        aniSleepyMan.state.SetAnimation(0,"standby",true);
        if(!string.IsNullOrEmpty(sleepyMusicID))
            AudioManager.Instance.StopMusicByGUID(sleepyMusicID);
        if(sleepCoroutine!=null)
            StopCoroutine(sleepCoroutine);
        // Restarting the coroutine resets the 12 s timer, so another horn use before it expires
        // pushes the return to sleep back.
        sleepCoroutine = StartCoroutine(ManSleep());
        
    }
    IEnumerator ManSleep()
    {
        yield return new WaitForSeconds(12f);
        aniSleepyMan.state.SetAnimation(0,"sleepping",true);
        // The new ID replaces the old one, so later stops target this loop.
        sleepyMusicID = AudioManager.Instance.PlayMusic("Lv5/snoring");
    }
    
    public void SetAniHeart()
    {
        aniMan.SetTrigger("Heart");
        aniGirl2.SetTrigger("Heart");
        aniHeart.gameObject.SetActive(true);
        // Clearing tracks lets a repeated call replay from the start; each Complete callback hides
        // its object again after the single non-looping play.
        aniHeart.state.ClearTracks();
        aniHeart.state.SetAnimation(0,"animation",false).Complete += (trackEntry) =>
        {
            aniHeart.gameObject.SetActive(false);
        };
        aniHearts.gameObject.SetActive(true);
        aniHearts.state.ClearTracks();
        aniHearts.state.SetAnimation(0,"animation",false).Complete += (trackEntry) =>
        {
            aniHearts.gameObject.SetActive(false);
        };

    }

    /// <summary>
    /// Identifies the target by comparing the collider's SpriteRenderer with the two glasses
    /// renderers; returns null when it matches neither.
    /// </summary>
    public string CheckNpc(Collider2D col)
    {
        var spriteRenderer = col.GetComponent<SpriteRenderer>();
        if (spriteRenderer == glassesOfMan)
        {
            return "Man";
        }
        if (spriteRenderer == glassesOfGirl2)
        {
            return "Girl2";
        }

        return null;
    }
    /// <summary>
    /// Uses the same matching as CheckNpc but also fades the matched glasses in over 0.3 s; with no
    /// match nothing changes and null is returned.
    /// </summary>
    public string WearGlasses(Collider2D col)
    {
        var spriteRenderer = col.GetComponent<SpriteRenderer>();
        if (spriteRenderer == glassesOfMan)
        {
            spriteRenderer.DOFade(1f, 0.3f);
            return "Man";
        }
        if (spriteRenderer == glassesOfGirl2)
        {
            spriteRenderer.DOFade(1f, 0.3f);
            return "Girl2";
        }

        return null;
    }

    public void PlayHornParticles()
    {
        for (int i = 0; i < hornParticles.Length; i++)
        {
            hornParticles[i].Play();
        }
    }
}
