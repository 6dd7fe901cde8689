/*
 * Timed cutscene run as one coroutine. A wall slides aside, the main camera pans between x -2 and
 * 0, and Spine characters play named animations for fixed waits. A blur value on two material sets
 * is switched with each pan. At the end the three skeletons are frozen by a zero time scale and
 * Complete is raised, while Stop freezes them the same way and ends the coroutine without raising
 * Complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class DiningRoomStory : MonoBehaviour
{
    public SkeletonAnimation girl1;
    public SkeletonAnimation girl2;
    public SkeletonAnimation man;

    public Transform wall;

    public Material[] indoorMat;
    public Material[] outdoorMat;

    public event System.Action Complete;

    private Coroutine m_Ani;

    private void Start()
    {
        SetMatsBlur(indoorMat, 0);
        SetMatsBlur(outdoorMat, 0);
    }

    public void Play()
    {
        m_Ani = StartCoroutine(DoPlay());
    }

    public void Stop()
    {
        girl1.state.TimeScale = 0f;
        girl2.state.TimeScale = 0f;
        man.state.TimeScale = 0f;
        StopCoroutine(m_Ani);
    }

    private IEnumerator DoPlay()
    {
        SetMatsBlur(indoorMat, 0.002f);
        // Awaited time is 0.5 s here, 0.5 s for each of the two later camera pans and 5 + 7.5 + 3
        // + 2 + 9.8 = 27.3 s of waits, about 28.8 s in all.
        yield return wall.DOLocalMoveX(-4, 0.5f)
                         .OnStart(() =>
                         {
                             // The camera pan starts together with the wall tween, so both run
                             // over the same 0.5 s.
                             Camera.main.transform.DOMoveX(-2, 0.5f);
                         })
                         .WaitForCompletion();

        girl1.state.SetAnimation(0, "amazing", false);
        yield return new WaitForSeconds(5f);
        girl1.state.SetAnimation(0, "standby", true);
        
        SetMatsBlur(outdoorMat, 0.002f);
        // From here on, exactly one material set is blurred at a time, and it swaps with each
        // camera pan.
        SetMatsBlur(indoorMat, 0);

        yield return Camera.main.transform.DOMoveX(0, 0.5f).WaitForCompletion();

        girl2.state.SetAnimation(0, "talk_1", false);
        yield return new WaitForSeconds(7.5f);
        girl2.state.SetAnimation(0, "standby", true);

        man.state.SetAnimation(0, "think", false);
        yield return new WaitForSeconds(3f);
        girl2.state.SetAnimation(0, "talk_2", false);
        man.state.SetAnimation(0, "standby", true);
        yield return new WaitForSeconds(2f);
        girl2.state.SetAnimation(0, "standby", true);

        SetMatsBlur(outdoorMat, 0);
        SetMatsBlur(indoorMat, 0.002f);
        yield return Camera.main.transform.DOMoveX(-2, 0.5f).WaitForCompletion();

        girl1.state.SetAnimation(0, "talk", false);
        yield return new WaitForSeconds(9.8f);

        SetMatsBlur(indoorMat, 0);
        girl1.state.TimeScale = 0f;
        girl2.state.TimeScale = 0f;
        man.state.TimeScale = 0f;

        //播放完成后的分支

        if (Complete != null)
            Complete();
    }

    private void SetMatsBlur(Material[] arr,float blur)
    {
        if (arr == null)
            return;
        for (int i = 0; i < arr.Length; ++i)
        {
            // The value is written to the Material objects themselves, so every renderer using
            // them sees it; Start resets both sets to 0 for that reason.
            arr[i].SetFloat("_BlurAmount", blur);
        }
    }
}
