// Stand-in for UnityEngine.KeyCode: the keys the scripts ask about.
namespace UnityEngine
{
    public enum KeyCode
    {
        S = 115
    }
}
