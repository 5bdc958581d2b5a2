using UnityEngine;

namespace SimpleBind.DataBinding
{
    /// <summary>
    /// Holds the view model that the bindings below this object read from.
    /// </summary>
    public class BindingContext : MonoBehaviour
    {
        public object Value { get; set; }
    }
}
