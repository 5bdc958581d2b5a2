using UnityEngine;

namespace SimpleBind.DataBinding
{
    /// <summary>
    /// The component that carries one binding on a view object.
    /// </summary>
    public class BindingBehaviour : MonoBehaviour
    {
        public Binding Binding { get; set; }
    }
}
