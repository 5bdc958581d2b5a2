// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer: keeps the whole body in memory.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
