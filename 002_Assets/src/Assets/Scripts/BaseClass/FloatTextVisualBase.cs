using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.BaseClass
{
    /// <summary>
    /// Shows a change as signed text over a value, e.g. "+5" or "-30".
    /// </summary>
    public class FloatTextVisualBase : MonoBehaviour
    {
        public Text FloatingText;

        protected void FloatText(float change)
        {
            if (FloatingText != null)
            {
                FloatingText.text = (change > 0 ? "+" : string.Empty) + change;
                FloatingText.gameObject.SetActive(true);
            }
        }
    }
}
