// Stand-in for UnityEngine.UI.Image: the shown sprite, a plain value.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
