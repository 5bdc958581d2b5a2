/*
 * Shows an adventure details panel, registers it as the static instance and tells LobbyNav that
 * details are showing. It picks its entrance from LobbyNav's last slide direction. A slide from
 * either side snaps the layout padding and slides the pivot in from that side, while a direction
 * of zero plays the padding spring. Disabling or destroying the panel clears LobbyNav's flag.
 */
using UnityEngine;

namespace BRIVETEC
{
    public class AdventureDetails : MonoBehaviour
    {
        public static AdventureDetails instance;

        public PivotAnim pivotAnim;
        public AnimLayoutSpacing animLayoutSpacing;

        private bool m_mouseIsHoveringDetails;
        
        public bool MouseIsHoveringDetails
        {
            get { return m_mouseIsHoveringDetails; }
            set { m_mouseIsHoveringDetails = value; }
        }
        
        void Awake ()
        {
            instance = this;
        }

        void Start ()
        {
            // The object is switched off first, which runs OnDisable. After that the flag is set
            // and MakeVisible turns the object back on.
            gameObject.SetActive(false);

            LobbyNav.instance.SetShowingDetails(true);

            MakeVisible();
        }

        private void OnDisable()
        {
            if (LobbyNav.instance.showingDetails)
            {
                LobbyNav.instance.SetShowingDetails(false);
            }
        }

        void OnDestroy ()
        {
            if (LobbyNav.instance.showingDetails)
            {
                LobbyNav.instance.SetShowingDetails(false);
            }
            else
            {
                // The slide direction is reset to zero only when details were already not showing.
                LobbyNav.instance.lastSlideDir = 0;
            }
        }

        void MakeVisible ()
        {
            gameObject.SetActive(true);

            if (LobbyNav.instance.lastSlideDir > 0)
            {
                animLayoutSpacing.ForceImmediate();
                pivotAnim.Reconfig (new Vector2(-100, 0), Vector2.zero);
            }
            else if (LobbyNav.instance.lastSlideDir < 0)
            {
                animLayoutSpacing.ForceImmediate();
                pivotAnim.Reconfig (new Vector2(100, 0), Vector2.zero);
            }
            else
            {
                animLayoutSpacing.enabled = true;
            }
        }

        public void CloseDetails()
        {
            gameObject.SetActive(false);
        }
    }
}
