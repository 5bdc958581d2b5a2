using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
//PURPOSE:
//This allows an image to be scrolled into view (a point within the bounds of a parent rectTransform) on game pad movements.


//HOW TO USE:
//1. attach this script to the object that holds the ScrollRect.
//2. Set currentIndex to the index of the content child that should be kept in view.

//NOTE: Currently, this script expects your anchors are set to top left. Adjustments have to be made if its another formation.
//This script also assumes the UI elements in the scroll window are decreasing in order. Changes are needed if UI elements are increasing
[RequireComponent(typeof(ScrollRect))]
public class ScrollSelectedContainerIntoView : MonoBehaviour {

    /// <summary>
    /// Inside is kept apart from the edge flags, so All covers only the four edges and masking with
    /// it drops Inside.
    /// </summary>
    [Flags]
    public enum Location {
        Inside = 1, Top = 2, Bottom = 4, Right = 8, Left = 16, All = Top | Bottom | Right | Left
    }



    //Need a references to the rectTransform and scrollrect to scroll into view
    public ScrollRect scrollRect;
    // The speed at which the height bar moves.
    public float scrollSpeed = 10f;
    //a way to track if the scrolling thing can be changed
    //by lobbyStatus script (changing lobby options to embedded lobby and vice versa)
    public bool canCurrentlyTryToScroll = true;
    //A bool to check if we wish to keep the index's UI image container in the middle of the rectTransform instead of just in frame
    public bool keepSelectedContainerInMiddle;
    //Instead of returning to default position every single time we navigate away from the
    //list, we only return the first time we do OnDisable.
    public bool resetPositionOnceOnDisable;
    //info gotten from scrollrect;
    [SerializeField]
    bool verticalScrollingOn;
    [SerializeField]
    bool horizontalScrollingOn;
    [SerializeField]
    private RectTransform m_RectTransform;
    [SerializeField]
    private RectTransform m_ContentRectTransform;
    [SerializeField]
    private GameObject m_currentSelection;


    [SerializeField]
    private float newNormalizedX;
    [SerializeField]
    private float newNormalizedY;
    [SerializeField]
    private Transform lastSelectedContainer;
    [SerializeField]
    private bool lastSelectionWasOutsideScrollRect;
    //info calculated about x-axis
    private float ContentWidthDifference;
    private float LeftmostOfTargetInTermsOfListBox;
    private float ContentPanelNeededX;
    private float ContentPanelClampedX;
    private float NormalizedContentPanelNeededX;
    private float clampBound;

    //info calculated about y
    private float ContentHeightDifference;
    private float TopOfTargetInTermsOfListBox;
    private float ContentPanelNeededY;
    private float ContentPanelClampedY;
    private float NormalizedContentPanelNeededY;
    public int currentIndex = 0; // This is their index in the VerticalHeight that you can scroll through.
    [SerializeField]
    Transform lastTime_parent;
    [SerializeField]
    Transform lastTime_previousParent;
    [SerializeField]
    float currentTime;
    [SerializeField]
    bool currentlyScrolling;
    [SerializeField]
    bool tempAbleToScroll;
    /// <summary>
    /// This does the same upward walk as Update and needs m_currentSelection, which Update assigns
    /// only once the content has a child.
    /// </summary>
    public GameObject CurrentContainer {
        get {
            GameObject result;
            GameObject go = EventSystem.current.currentSelectedGameObject;
            Transform parent = m_currentSelection.transform.parent;
            Transform parentlastTime = m_currentSelection.transform;
            while (parent != m_ContentRectTransform && parent != null) {
                parentlastTime = parent;
                parent = parent.parent;
            }
            result = parentlastTime.gameObject;
            return result;
        }
    }

    void Start() {
        scrollRect = GetComponent<ScrollRect>();
        m_RectTransform = scrollRect.GetComponent<RectTransform>();
        m_ContentRectTransform = scrollRect.content;
        verticalScrollingOn = scrollRect.vertical;
        horizontalScrollingOn = scrollRect.horizontal;

    }
    
    /// <summary>
    /// This runs only while the content has children and the left mouse button is up, so a pointer
    /// drag is not fought. currentIndex must be from 0 to childCount - 1 or GetChild throws.
    /// </summary>
    void Update() {
        if (m_ContentRectTransform.transform.childCount > 0 && !Input.GetMouseButton(0)) {

            verticalScrollingOn = scrollRect.vertical;
            horizontalScrollingOn = scrollRect.horizontal;


            //Revised: takes into account index 
            m_currentSelection = m_ContentRectTransform.transform.GetChild(currentIndex).gameObject;

            // The walk stops at the ancestor that is a direct child of the content. If the content
            // is never reached, parent ends up null and nothing scrolls.
            Transform parent = m_currentSelection.transform.parent;
            Transform parentlastTime = m_currentSelection.transform;
            while (parent != m_ContentRectTransform && parent != null) {
                parentlastTime = parent;
                parent = parent.parent;
            }

            // While an animation runs, keep heading for the last target instead of dropping it
            // when the walk misses the content.
            if (currentlyScrolling && parent != this.m_ContentRectTransform) {
                parentlastTime = this.lastTime_previousParent;
                parent = this.lastTime_parent;
            }

            if (parent != null && parentlastTime != null && parentlastTime != this.m_ContentRectTransform) {

                if (canCurrentlyTryToScroll || tempAbleToScroll) {
                    Location loc = RectTransformIsInsideScrollRect((parentlastTime as RectTransform));
                    // Mid-scroll, a newly selected container that is already visible does not
                    // retarget the animation, which keeps moving to the previous container.
                    // Otherwise the new container becomes the remembered target.
                    if (currentlyScrolling && parentlastTime != this.lastSelectedContainer && (loc & Location.Inside) == Location.Inside && !keepSelectedContainerInMiddle) {
                        parentlastTime = lastTime_previousParent;
                        parent = lastTime_parent;
                        loc = RectTransformIsInsideScrollRect((parentlastTime as RectTransform));
                    } else {
                        lastTime_previousParent = parentlastTime;
                        lastTime_parent = parent;
                    }
                    // Centring scrolls every frame. Otherwise a scroll happens only when the
                    // container is not fully inside.
                    if (keepSelectedContainerInMiddle || (!keepSelectedContainerInMiddle && (loc & Location.Inside) != Location.Inside)) {
                        #region scrolling
                        ContentWidthDifference = m_ContentRectTransform.rect.width - m_RectTransform.rect.width;
                        ContentHeightDifference = m_ContentRectTransform.rect.height - m_RectTransform.rect.height;

                        // When the content is no bigger than the viewport on a scrolling axis,
                        // there is nothing to scroll.
                        if ((ContentWidthDifference <= 0 && horizontalScrollingOn) || (ContentHeightDifference <= 0 && verticalScrollingOn)) {
                            return;
                        }

                        // This is the fraction of the remaining distance covered this frame,
                        // capped at 1 so a long frame snaps instead of overshooting. At
                        // scrollSpeed 10 and 0.016 s it is 0.16.
                        float lerpSpeedToUse = Mathf.Clamp(scrollSpeed * Time.deltaTime, 0f, 1f);
                        float currentNeeded = scrollSpeed / 10;

                        //if need to scroll x
                        newNormalizedX = horizontalScrollingOn ? ScrollIntoViewX(parentlastTime as RectTransform, loc) : 0;
                        //if need to scroll y
                        newNormalizedY = verticalScrollingOn ? ScrollIntoViewY(parentlastTime as RectTransform, loc) : 0;


                        scrollRect.content.anchoredPosition = GetNewPos(new Vector2(newNormalizedX, newNormalizedY), lerpSpeedToUse);



                        lastSelectedContainer = parentlastTime;
                        #endregion
                    } else {
                        // The container is already in view, so reset the timer and withdraw the
                        // one-off permission to scroll.
                        currentTime = 0;
                        tempAbleToScroll = false;
                    }
                }
            }
        }
    }


    /// <summary>
    /// This also clears the lobby navigator's takeover flag, so BRIVETEC.LobbyNav.instance must exist
    /// whenever this runs, including from OnDisable.
    /// </summary>
    public void StopScrolling() {
        BRIVETEC.LobbyNav.instance.AllowScrollSelectedToTakeOver = false;
        currentlyScrolling = false;
    }

    // Use this to set position back to top, whether its vertical or horizontal.
    public void ResetPosition() {

        // Make sure that there is a scroll rect assigned.
        if (scrollRect != null) {
            // Forgetting the target keeps Update from resuming an old scroll after the jump to the
            // top.
            lastTime_parent = null;
            lastTime_previousParent = null;
            StopScrolling();
            // A normalized vertical position of 1 is the top of the content.
            scrollRect.verticalNormalizedPosition = 1;
        }
    }

    //reset position during OnDisable
    public void SetToResetPositionOnDisable() {
        resetPositionOnceOnDisable = true;
    }
    /// <summary>
    /// A reset request applies only to the next disable, because re-enabling clears it.
    /// </summary>
    private void OnEnable() {
        resetPositionOnceOnDisable = false;
    }
    void OnDisable() {
        if (resetPositionOnceOnDisable) {
            scrollRect.verticalNormalizedPosition = 1;
            lastTime_parent = null;
            lastTime_previousParent = null;
        }
        //otherwise jump straight to the position being scrolled to
        else if (currentlyScrolling && lastTime_parent != null && lastTime_previousParent != null && lastTime_previousParent != m_ContentRectTransform) {
            // Jump straight to the pending target without lerping, so re-enabling does not resume
            // a half-finished animation. This reuses the size differences from the last Update.
            Location loc = RectTransformIsInsideScrollRect(lastTime_previousParent as RectTransform);
            newNormalizedX = horizontalScrollingOn ? ScrollIntoViewX(lastTime_previousParent as RectTransform, loc) : 0;
            newNormalizedY = verticalScrollingOn ? ScrollIntoViewY(lastTime_previousParent as RectTransform, loc) : 0;

            scrollRect.content.anchoredPosition = new Vector2(newNormalizedX, newNormalizedY);

            lastTime_parent = null;
            lastTime_previousParent = null;
        }
        StopScrolling();
    }
    /// <summary>
    /// Moves the content part of the way to targetPos and records whether scrolling continues. For
    /// example, y 100 heading for 200 at speed 0.16 gives 116.
    /// </summary>
    public Vector2 GetNewPos(Vector2 targetPos, float speed) {

        Vector2 tempPos = Vector2.Lerp(scrollRect.content.anchoredPosition, targetPos, speed);


        // Snaps to the target and stops once it is reached or either axis is less than 1 unit
        // away.
        if (tempPos == targetPos || ((Math.Abs(targetPos.x - tempPos.x) < 1 && targetPos.x - tempPos.x != 0) || (Math.Abs(targetPos.y - tempPos.y) < 1 && targetPos.y - tempPos.y != 0))) {
            StopScrolling();
            return targetPos;
        }
        currentlyScrolling = true;
        return tempPos;
    }
    private float ScrollIntoViewX(RectTransform target, Location targetLoc) {
        // When the content is narrower than the viewport, offset it so the target sits at the left
        // edge, with no clamping.
        if (ContentWidthDifference < 0) {
            return -target.localPosition.x;
        }
        if (keepSelectedContainerInMiddle) {
            // This is the left edge that centres the target. A viewport of 800 and a target of 200
            // give 300.
            LeftmostOfTargetInTermsOfListBox = (m_RectTransform.rect.width - target.rect.width) / 2;
        } else if ((targetLoc & Location.Left) == Location.Left) {
            LeftmostOfTargetInTermsOfListBox = 0;
        } else if ((targetLoc & Location.Right) == Location.Right) {
            LeftmostOfTargetInTermsOfListBox = m_RectTransform.rect.width - target.rect.width;
        } else {

        }
        // With no Left or Right flag and no centring, the left edge from the previous call is
        // reused.
        ContentPanelNeededX = LeftmostOfTargetInTermsOfListBox - target.localPosition.x;
        // Content x runs from minus the width difference up to 0. Content 1200 wide in an 800
        // viewport allows -400 to 0.
        ContentPanelClampedX = Mathf.Clamp(ContentPanelNeededX, -ContentWidthDifference, 0);
        return ContentPanelClampedX;
    }

    private float ScrollIntoViewY(RectTransform target, Location targetLoc) {
        // When the content is shorter than the viewport, offset it so the target sits at the top,
        // with no clamping.
        if (ContentHeightDifference < 0) {
            return -target.localPosition.y;
        }
        if (keepSelectedContainerInMiddle) {
            // This is the top edge, measured up from the viewport bottom, that centres the target.
            // A viewport of 600 and a target of 100 give 350.
            TopOfTargetInTermsOfListBox = (m_RectTransform.rect.height + target.rect.height) / 2;

        } else if ((targetLoc & Location.Top) == Location.Top) {
            TopOfTargetInTermsOfListBox = m_RectTransform.rect.height;//This is the tip of the listBox above the windowTop on the Y axis. The Bottom is at y=0.
        } else if ((targetLoc & Location.Bottom) == Location.Bottom) {
            TopOfTargetInTermsOfListBox = target.rect.height;
        } else {

        }

        // This is the content y that puts the target's top at that height. A target at y -700, 100
        // tall, bottom-aligned in a 600 viewport gives 100 - (-700 + 600) = 200. With no Top or
        // Bottom flag, the previous top value is reused.
        ContentPanelNeededY = TopOfTargetInTermsOfListBox - (target.localPosition.y + m_RectTransform.rect.height);
        // Children sit at decreasing y, so the content moves up (positive y) to scroll down, up to
        // the height difference.
        ContentPanelClampedY = Mathf.Clamp(ContentPanelNeededY, 0, ContentHeightDifference);
        return ContentPanelClampedY;
    }




    // checks where an arbitrary RectTransform lies relative to the scrollrects rect window / its viewport rect
    public Location RectTransformIsInsideScrollRect(RectTransform transformToCheck) {

        //These two values set themselves to true unless they fail the rect tests. If they fail the test, they become false and bias the result.
        bool widthsAreGood = true;
        bool heightsAreGood = true;

        // The result is Inside, one edge flag, or 0 when no axis scrolls or no edge test matches.
        // The child's position is moved into viewport space by adding the content's scroll offset.
        Location result = 0;

        //start calculating the cooridantes of the top left corner of a container in terms of its parents coordinate system
        //Geometrically, this is its transform position.
        Vector2 TransformLocationRelativeToContainer = new Vector2(transformToCheck.localPosition.x + m_ContentRectTransform.anchoredPosition.x,
                                                                    transformToCheck.localPosition.y + m_ContentRectTransform.anchoredPosition.y);

        //The width and height of the container we want to check to see if in container
        float height = transformToCheck.rect.height;
        float width = transformToCheck.rect.width;

        // Vertical scrolling takes precedence, and the horizontal tests run only when vertical is
        // off.
        if (verticalScrollingOn) {
            //first test: top left corner of the virtual rectangle
            //second test: the point some height below it
            //if both basic cooridante tests fail: but we are at the beginning or end of the container, it still counts as inside
            if (!(m_RectTransform.rect.Contains(new Vector2(TransformLocationRelativeToContainer.x, -TransformLocationRelativeToContainer.y)) &&
                    m_RectTransform.rect.Contains(new Vector2(TransformLocationRelativeToContainer.x, -TransformLocationRelativeToContainer.y + height))) &&
                    TransformLocationRelativeToContainer.y != m_RectTransform.rect.y
                    && (TransformLocationRelativeToContainer.y - height == -m_RectTransform.rect.height) != true) {
                // A container lying exactly on the top edge, or with its bottom exactly at the
                // viewport bottom, still counts as inside.
                widthsAreGood = false;
            }

            //Sometimes the container will "look" like its outside when it is in fact full available. E.x. bottom of container is at y=0.
            if (!widthsAreGood) {
                //the bottom cooridnate of our container is below the bottom of the list
                if ((TransformLocationRelativeToContainer.y - height) <= -m_RectTransform.rect.height) {
                    // Bottom is tested before Top, so a container crossing both edges reports
                    // Bottom.
                    result |= Location.Bottom;
                } else if (TransformLocationRelativeToContainer.y >= m_RectTransform.rect.y) {
                    result |= Location.Top;
                } else {
                }
            } else {
                result |= Location.Inside;
            }
        }

        else if (horizontalScrollingOn) {
            //tests the left and right corners of the virtual rectangle for being inside
            if (!(m_RectTransform.rect.Contains(new Vector2(TransformLocationRelativeToContainer.x, -TransformLocationRelativeToContainer.y)) &&
                    m_RectTransform.rect.Contains(new Vector2(TransformLocationRelativeToContainer.x + width, -TransformLocationRelativeToContainer.y))) &&
                    TransformLocationRelativeToContainer.x != m_RectTransform.rect.x &&
                    (TransformLocationRelativeToContainer.x + width) != m_RectTransform.rect.width
                    ) {
                heightsAreGood = false;
            }

            //sometimes the container will "look" like its outside when it is in fact full available. Right side of container is at max x.
            if (!heightsAreGood) {
                // Left is tested before Right.
                if (TransformLocationRelativeToContainer.x < m_RectTransform.rect.x) {
                    result |= Location.Left;
                } else if (TransformLocationRelativeToContainer.x + width > m_RectTransform.rect.width) {
                    result |= Location.Right;
                }
                result &= Location.All;
            } else {
                result |= Location.Inside;
            }
        }
        return result;
    }
}
