// Stand-in for UnityEngine.CanvasRenderer: holds the alpha a UI element would be drawn with.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private float m_alpha = 1f;

        public float GetAlpha()
        {
            return m_alpha;
        }

        public void SetAlpha(float alpha)
        {
            m_alpha = alpha;
        }
    }
}
