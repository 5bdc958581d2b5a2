// Stand-in for UnityEngine.UI.ScrollRect: scroll settings and position, plain values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public float verticalNormalizedPosition { get; set; }
    }
}
