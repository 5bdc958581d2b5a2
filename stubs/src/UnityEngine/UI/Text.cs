// Stand-in for UnityEngine.UI.Text: the shown string, a plain value.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; }
    }
}
