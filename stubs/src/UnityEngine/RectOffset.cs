// Stand-in for UnityEngine.RectOffset: layout padding, plain values.
namespace UnityEngine
{
    public class RectOffset
    {
        public int top { get; set; }
    }
}
