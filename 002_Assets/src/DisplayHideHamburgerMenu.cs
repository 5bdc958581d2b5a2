/*
 * Slides a content panel aside to reveal a hamburger menu by easing the panel's anchors, and
 * slides it back on the next toggle. ToggleVisibility only sets a goal and clears reachedGoal, and
 * only while the provided HamburgerMenuViewModel is enabled; Update then moves the anchors toward
 * that goal.
 */
using UnityEngine;
using NortaTec.Core.Services;

public class DisplayHideHamburgerMenu : MonoBehaviour
{

    public GameObject mainContent;
    public float slideSpeed = 8f;
    public bool currentlyVisible;

    private RectTransform mainRect;
    private RectTransform hamRect;
    private bool reachedGoal = true;
    private Vector2 anchorGoalMin;
    private Vector2 anchorGoalMax;
    private Vector2 MainContentBaseAnchorMin;
    private Vector2 MainContentBaseAnchorMax;

    private void Awake()
    {
        mainRect = mainContent.transform as RectTransform;

        hamRect = transform as RectTransform;

        MainContentBaseAnchorMin = mainRect.anchorMin;
        MainContentBaseAnchorMax = mainRect.anchorMax;
    }

    public void ToggleVisibility()
    {
        if (Provider.Get<HamburgerMenuViewModel>().isEnabled)
        {
            if (currentlyVisible)
            {
                reachedGoal = false;
                anchorGoalMin = MainContentBaseAnchorMin;
                anchorGoalMax = MainContentBaseAnchorMax;
            }
            else if (hamRect != null)
            {
                reachedGoal = false;
                // The anchors at opening time become the return goal. Example: base min (0,0), max
                // (1,1) and hamRect.anchorMin.x 0.25 give goals (-0.25,0) and (0.75,1), shifting
                // the panel left by a quarter at the same width.
                MainContentBaseAnchorMin = mainRect.anchorMin;
                MainContentBaseAnchorMax = mainRect.anchorMax;
                anchorGoalMin = new Vector2(-(hamRect.anchorMin.x) - MainContentBaseAnchorMin.x, MainContentBaseAnchorMin.y);
                anchorGoalMax = new Vector2((MainContentBaseAnchorMax.x - hamRect.anchorMin.x - (2f * (MainContentBaseAnchorMin.x))), MainContentBaseAnchorMax.y);
            }
            // When hidden with no RectTransform on this object, no slide starts but the flag still
            // flips.
            currentlyVisible = !currentlyVisible;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (!reachedGoal)
        {
            if ((mainRect.anchorMin - anchorGoalMin).sqrMagnitude > .00001f || (mainRect.anchorMax - anchorGoalMax).sqrMagnitude > .00001f)
            {
                // Each frame covers deltaTime times slideSpeed of the remaining gap, about 13% at
                // 60 fps with speed 8, until both anchors are within a squared distance of 0.00001
                // and snap.
                mainRect.anchorMin = Vector2.Lerp(mainRect.anchorMin, anchorGoalMin, Time.deltaTime * slideSpeed);
                mainRect.anchorMax = Vector2.Lerp(mainRect.anchorMax, anchorGoalMax, Time.deltaTime * slideSpeed);
            }
            else
            {
                mainRect.anchorMin = anchorGoalMin;
                mainRect.anchorMax = anchorGoalMax;
                reachedGoal = true;
            }
        }
    }

}
