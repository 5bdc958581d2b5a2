// Stand-in for UnityEngine.UI.MaskableGraphic.
namespace UnityEngine.UI
{
    public class MaskableGraphic : Graphic
    {
    }
}
