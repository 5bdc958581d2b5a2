// Stand-in for UnityEngine.UI.RawImage: the shown texture, a plain value.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
