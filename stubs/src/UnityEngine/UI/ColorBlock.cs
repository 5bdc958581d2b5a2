// Stand-in for UnityEngine.UI.ColorBlock: a Selectable's tints.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }
    }
}
