// Stand-in for spine-unity: the SkeletonAnimation component, which runs its AnimationState each frame.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // Neither type is serializable, so Instantiate leaves a clone its own fresh state.
        public Spine.AnimationState state = new Spine.AnimationState();
        public float timeScale = 1f;

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
