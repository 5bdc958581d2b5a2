/*
 * Keeps a RectTransform inside the screen's safe area. ConfineUsingAnchors, run on both Awake and
 * Start, turns the safe-area rectangle into normalized anchors, while ConfineUsingPosition sets
 * position and size in the parent's units instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfineToSafeArea : MonoBehaviour
{
	private void Start()
	{
		ConfineUsingAnchors();
	}

	private void Awake()
	{
		ConfineUsingAnchors();
	}

	public void ConfineUsingAnchors()
	{
		Rect safeArea = Screen.safeArea;
		RectTransform rectTransform = base.transform as RectTransform;
		// Example: on a 1080-wide screen whose safe area starts at x=54, anchorMin.x becomes 0.05.
		float x = safeArea.position.x / Screen.width;
		float y = safeArea.position.y / Screen.height;
		rectTransform.anchorMin = new Vector2(x, y);
		float maxX = safeArea.xMax / Screen.width;
		float maxY = safeArea.yMax / Screen.height;
		rectTransform.anchorMax = new Vector2(maxX, maxY);
	}

	public void ConfineUsingPosition()
	{
		Rect safeArea = Screen.safeArea;
		RectTransform rectTransform = base.transform as RectTransform;
		RectTransform parentRectTransform = base.transform.parent as RectTransform;
		float x = safeArea.position.x * parentRectTransform.rect.width / Screen.width;
		float y = safeArea.position.y * parentRectTransform.rect.height / Screen.height;
		rectTransform.anchoredPosition = new Vector2(x, y);
		float sizeDeltaX = safeArea.width * parentRectTransform.rect.height / Screen.height - parentRectTransform.rect.width;
		float sizeDeltaY = safeArea.height * parentRectTransform.rect.width / Screen.width - parentRectTransform.rect.height;
		rectTransform.sizeDelta = new Vector2(sizeDeltaX, sizeDeltaY);
	}
}
