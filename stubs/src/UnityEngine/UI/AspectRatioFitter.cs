// Stand-in for UnityEngine.UI.AspectRatioFitter: the ratio is a plain value.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
