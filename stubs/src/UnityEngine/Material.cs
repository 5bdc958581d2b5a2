// Stand-in for UnityEngine.Material: keeps the shader values set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }
    }
}
