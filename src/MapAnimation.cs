/*
 * Drives a Spine skeleton on the map. It loops the default animation, plays the click animation
 * once when the object's collider receives a mouse click, and goes back to the looping default
 * whenever an animation completes. isClick blocks further clicks until the click animation
 * completes.
 */
using UnityEngine;
using Spine.Unity;

public class MapAnimation : MonoBehaviour
{
    //播放的叫声动画名称
    public string defaultAnimation = "default";
    //点击播放的动画名称
    public string clickAnimation = "click";
    //开关本动画的点击功能
    public bool clickEnable = true;
    private bool isClick = false;

    private SkeletonAnimation skeletonAnimation;

    // Use this for initialization
    void Start()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();

        //动画结束后播放叫声动画
        skeletonAnimation.state.Complete += (Spine.TrackEntry trackEntry) =>
        {
            // The click animation is not looped, so its Complete clears isClick. A looping default
            // also raises Complete at the end of each cycle and is simply restarted.
            if (trackEntry.Animation.name.Equals(clickAnimation))
            {
                playAnimation(defaultAnimation, true);
                isClick = false;
            }
            else
            {
                playAnimation(defaultAnimation, true);
            }
        };

        playAnimation(defaultAnimation, true);
    }

    void OnMouseDown()
    {
        if (clickEnable && !isClick)
        {
            isClick = true;
            playAnimation(clickAnimation, false);
        }
    }

    private void playAnimation(string animationName, bool loop)
    {
        // Clearing first means the new animation starts on track 0 with no previous entry to blend
        // from.
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.SetAnimation(0, animationName, loop);
    }
}
