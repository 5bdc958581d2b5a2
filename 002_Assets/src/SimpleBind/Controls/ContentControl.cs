using UnityEngine;

namespace SimpleBind.Controls
{
    /// <summary>
    /// Shows the view for its content; with IsContentShownAsSibling the shown object is placed
    /// beside this one instead of under it.
    /// </summary>
    public class ContentControl : MonoBehaviour
    {
        public bool IsContentShownAsSibling;

        public GameObject CurrentGameObject { get; set; }
    }
}
