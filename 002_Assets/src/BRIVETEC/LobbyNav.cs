using UnityEngine;

namespace BRIVETEC
{
    /// <summary>
    /// Lobby navigation state shared by the lobby's panels through the static instance; the last
    /// one awakened wins.
    /// </summary>
    public class LobbyNav : MonoBehaviour
    {
        public static LobbyNav instance;

        public RectTransform contentRectTransform;

        public bool showingDetails;

        /// <summary>
        /// Direction of the last slide: positive, negative, or 0 for none.
        /// </summary>
        public int lastSlideDir;

        public bool AllowScrollSelectedToTakeOver;

        void Awake()
        {
            instance = this;
        }

        public void SetShowingDetails(bool showing)
        {
            showingDetails = showing;
        }
    }
}
