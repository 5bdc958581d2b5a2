// Stand-in for UnityEngine.AnimationCurve: a plain linear curve from (0, 0) to (1, 1).
namespace UnityEngine
{
    public class AnimationCurve
    {
        public float Evaluate(float time)
        {
            return Mathf.Clamp01(time);
        }
    }
}
