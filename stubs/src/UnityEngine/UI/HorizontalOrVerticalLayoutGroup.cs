// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup.
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's abstract class, this stub is concrete and has no spacing or child settings.
    /// </summary>
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
