// Stand-in for UnityEngine.EventSystems.EventSystem: the UI input hub. An enabled EventSystem is
// EventSystem.current (null when the scene has none); headless, nothing gets selected.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}
