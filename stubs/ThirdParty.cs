// Stand-ins for asset-store code the scripts use: DOTween's DOMove (moves the transform over its
// duration, frame by frame), BitBenderGames' MobileTouchCamera (checkCamFollow), Spine's
// SkeletonAnimation (AnimationName) and ScrollSnapRect (startingPage). Only those members.
using UnityEngine;

namespace DG.Tweening
{
    public class Tween { }
    public class Tweener : Tween { }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            StandIn.Engine.AddTween(target, endValue, duration);
            return new Tweener();
        }
    }
}

namespace BitBenderGames
{
    public class MobileTouchCamera : MonoBehaviour
    {
        public static bool checkCamFollow;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName = "";
    }
}

public class ScrollSnapRect : MonoBehaviour
{
    public int startingPage;
}
