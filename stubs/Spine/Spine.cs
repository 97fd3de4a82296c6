// Stand-in for the Spine runtime for Unity (Spine, Spine.Unity): the state keeps the name of the animation set; nothing is drawn.
namespace Spine
{
    public class AnimationState
    {
        public string Animation { get; private set; }

        public void SetAnimation(int trackIndex, string animationName, bool loop) => Animation = animationName;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public AnimationState state { get; } = new AnimationState();
    }
}
