using UnityEngine;

namespace BRIVETEC
{
    /// <summary>
    /// Whether the lobby shows a zoomed-in cover; shared through the static instance.
    /// </summary>
    public class AdventureZoomToggle : MonoBehaviour
    {
        public static AdventureZoomToggle instance;

        public bool IsZoomedIn;

        void Awake()
        {
            instance = this;
        }
    }
}
