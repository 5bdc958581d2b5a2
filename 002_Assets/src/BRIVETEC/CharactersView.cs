/*
 * While the characters view exists and is enabled, LobbyNav sees it as a showing details panel. On
 * Start it stretches its parent RectTransform to fill the parent's anchors.
 */
using RectTransform = UnityEngine.RectTransform;
using Vector2 = UnityEngine.Vector2;

namespace BRIVETEC
{
    public class CharactersView : UnityEngine.MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);

            LobbyNav.instance.SetShowingDetails(true);
            makeVisible();
        }

        private void OnDisable()
        {
            if (LobbyNav.instance.showingDetails)
            {
                LobbyNav.instance.SetShowingDetails(false);
            }
        }

        void OnDestroy()
        {
            if (LobbyNav.instance.showingDetails)
            {
                LobbyNav.instance.SetShowingDetails(false);
            }
        }

        void makeVisible()
        {
            (transform.parent as RectTransform).offsetMin = Vector2.zero;
            (transform.parent as RectTransform).offsetMax = Vector2.zero;
            gameObject.SetActive(true);
        }
    }
}
