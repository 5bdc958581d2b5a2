// Stand-in for UnityEngine.Events.UnityEventBase: the base of UnityEvents.
namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }
}
