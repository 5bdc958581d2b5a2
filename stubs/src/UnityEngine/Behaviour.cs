// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null)
                {
                    PlayerLoop.Refresh(behaviour);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && !IsNull(this) && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }
}
