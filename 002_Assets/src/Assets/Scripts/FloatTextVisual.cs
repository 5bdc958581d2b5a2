/*
 * Listens for float-value signals and plays floating text only for changes to the attribute named
 * by attributeKey. It subscribes in Start and unsubscribes in OnDestroy.
 */
using Assets.Scripts.BaseClass;
using Assets.Signals;
using SimpleBind.DataBinding;
using UnityEngine;

namespace Assets.Scripts
{
    public class FloatTextVisual : FloatTextVisualBase
    {
        public string attributeKey;

        private void Start()
        {
            ViewSignals.FloatValueText.AddListener(AttributeUpdated);
        }

        private void OnDestroy()
        {
            ViewSignals.FloatValueText.RemoveListener(AttributeUpdated);
        }

        private void AttributeUpdated(string key, float change)
        {
            // just float text the change if key and change are valid values 
            if (attributeKey == key && change != 0)
            {
                FloatText(change);
            }
        }
    }
}
