// Stand-in for UnityEngine.UI.Graphic: a drawn UI element; colour and material are plain values.
// Like Unity's, it brings a CanvasRenderer with it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        private Material m_material;

        public Color color { get; set; } = Color.white;

        public Material material
        {
            get { return m_material ?? (m_material = new Material()); }
            set { m_material = value; }
        }
    }
}
