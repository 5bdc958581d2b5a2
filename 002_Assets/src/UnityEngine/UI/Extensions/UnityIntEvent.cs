using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Unity int event.
    /// </summary>
    public class UnityIntEvent : UnityEvent<int> { }
}
