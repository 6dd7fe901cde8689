/*
 * Plays the closing cutscene as one timed coroutine. Start hides the background and door, places
 * controller1 and girl1 off screen, freezes the three Spine characters, and caches their mesh
 * renderers. DoPlayStory fades the scene in and slides the characters in, then plays each talk
 * clip followed by a fixed wait. It shifts focus by swapping _BlurAmount between the background,
 * door and character materials, then freezes the characters and raises Complete. StopStory relies
 * on PlayStory having set m_Story.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class MovieTheaterStory : MonoBehaviour
{
    public SpriteRenderer bg;
    public SpriteRenderer door;
    public SkeletonAnimation man;
    public SkeletonAnimation girl1;
    public SkeletonAnimation girl2;
    public Transform controller1;


    #region 清除模糊

    private MeshRenderer m_Mesh_Man;

    private MeshRenderer m_Mesh_Girl1;
    private MeshRenderer m_Mesh_Girl2;

    public event Action Complete;

    void Start()
    {
        bg.color = new Color(1, 1, 1, 0);
        door.color = new Color(1, 1, 1, 0);
        // controller1 starts 3 units left of the screen's middle-left point and girl1 3 units
        // right of the middle-right point, each keeping its own z.
        controller1.position =new Vector3( Native2dScreenUtil.GetScreenMiddleLeft().x,Native2dScreenUtil.GetScreenMiddleLeft().y,controller1.position.z) + Vector3.left* 3f;
        girl1.transform.position =new Vector3( Native2dScreenUtil.GetScreenMiddleRight().x,Native2dScreenUtil.GetScreenMiddleRight().y,girl1.transform.position.z) + Vector3.right * 3f;
        // A time scale of 0 holds all three Spine animations still until DoPlayStory sets it to 1.
        man.state.TimeScale = 0;
        girl1.state.TimeScale = 0;
        girl2.state.TimeScale = 0;
        m_Mesh_Man = man.transform.GetComponent<MeshRenderer>();
        m_Mesh_Girl1 = girl1.transform.GetComponent<MeshRenderer>();
        m_Mesh_Girl2 = girl2.transform.GetComponent<MeshRenderer>();

    }

    #endregion



    Coroutine m_Story;
    public void PlayStory()
    {
        m_Story = StartCoroutine(DoPlayStory());
    }

    IEnumerator DoPlayStory()
    {
        man.state.TimeScale = 1;
        girl1.state.TimeScale = 1;
        girl2.state.TimeScale = 1;
        bg.DOFade(1, 0.5f);
        // Blurring only the background while girl1 is unblurred leaves her in focus during her
        // opening lines.
        bg.material.SetFloat("_BlurAmount", 0.002f);
        yield return door.DOFade(1, 0.5f).WaitForCompletion();
        yield return girl1.transform.DOLocalMove(Vector3.zero, 0.5f).WaitForCompletion();
        girl1.state.SetAnimation(0, "talk_haley_8", false);
        yield return new WaitForSeconds(5.5f);
        girl1.state.SetAnimation(0, "standby", true);
        yield return new WaitForSeconds(2f);
        girl1.state.SetAnimation(0, "talk_haley_9", false);
        yield return new WaitForSeconds(2.5f);
        girl1.state.SetAnimation(0, "standby", true);

        // The blur swaps: girl1 and the door blur and the background sharpens as the root shifts
        // toward the other pair.
        m_Mesh_Girl1.material.SetFloat("_BlurAmount", 0.002f);
        door.material.SetFloat("_BlurAmount", 0.002f);
        bg.material.SetFloat("_BlurAmount", 0);

        // Moving the whole story root 1.75 along local x, then sliding controller1 to its local
        // origin, brings the second group into view.
        yield return transform.DOLocalMoveX(1.75f, 0.5f).WaitForCompletion();
        yield return controller1.DOLocalMove(Vector3.zero, 0.5f).WaitForCompletion();


        yield return new WaitForSeconds(0.5f);
        girl2.state.SetAnimation(0, "talk_evelyn_5", false);
        yield return new WaitForSeconds(3.5f);
        girl2.state.SetAnimation(0, "standby", true);

        yield return new WaitForSeconds(0.5f);
        man.state.SetAnimation(0, "talk_", false);
        yield return new WaitForSeconds(3.5f);
        man.state.SetAnimation(0, "standby", true);

        yield return new WaitForSeconds(1f);
        girl2.state.SetAnimation(0, "talk_evelyn_6", false);
        yield return new WaitForSeconds(5.5f);
        girl2.state.SetAnimation(0, "standby", true);

        // The root returns to x 0 after a 0.5 s delay, turning back to girl1.
        yield return transform.DOLocalMoveX(0f, 0.5f).SetDelay(0.5f).WaitForCompletion();

        // The blur swaps back: man, girl2 and background blur while girl1 and the door sharpen.
        m_Mesh_Man.material.SetFloat("_BlurAmount", 0.002f);
        m_Mesh_Girl2.material.SetFloat("_BlurAmount", 0.002f);
        m_Mesh_Girl1.material.SetFloat("_BlurAmount", 0);
        door.material.SetFloat("_BlurAmount", 0);
        bg.material.SetFloat("_BlurAmount", 0.002f);

        yield return new WaitForSeconds(0.5f);
        girl1.state.SetAnimation(0, "talk_amazing_haley_10_2", false);
        // The final line is given 9.6 s before all characters are frozen.
        yield return new WaitForSeconds(9.6f);
        man.state.TimeScale = 0;
        girl1.state.TimeScale = 0;
        girl2.state.TimeScale = 0;
        Complete?.Invoke();
        // Clearing the event after invoking it means each subscriber runs at most once.
        Complete = null;
    }

    public void StopStory()
    {
        // Freezes all three characters just as the end of DoPlayStory does, but without raising
        // Complete.
        StopCoroutine(m_Story);
        man.state.TimeScale = 0;
        girl1.state.TimeScale = 0;
        girl2.state.TimeScale = 0;
    }
}
