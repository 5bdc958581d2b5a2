// Stand-in for UnityEngine.UI.Selectable: an interactive UI element; plain values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; }
    }
}
