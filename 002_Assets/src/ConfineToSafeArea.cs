using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits this RectTransform to the device safe area, as fractions of the screen.
/// </summary>
public class ConfineToSafeArea : MonoBehaviour
{
	private void Start()
	{
		ConfineUsingAnchors();
	}

	/// <summary>
	/// Awake and Start both apply it; the call repeats with the same result.
	/// </summary>
	private void Awake()
	{
		ConfineUsingAnchors();
	}

	public void ConfineUsingAnchors()
	{
		Rect safeArea = Screen.safeArea;
		RectTransform rectTransform = base.transform as RectTransform;
		RectTransform rectTransform2 = base.transform.parent as RectTransform;
		// E.g. safe area x 132 on a 2436-wide screen gives anchor 0.054.
		float x = safeArea.position.x / (float)Screen.width;
		float y = safeArea.position.y / (float)Screen.height;
		rectTransform.anchorMin = new Vector2(x, y);
		float x2 = safeArea.xMax / (float)Screen.width;
		float y2 = safeArea.yMax / (float)Screen.height;
		rectTransform.anchorMax = new Vector2(x2, y2);
	}

	/// <summary>
	/// Converts screen pixels into the parent's rect units instead of using anchors.
	/// </summary>
	public void ConfineUsingPosition()
	{
		Rect safeArea = Screen.safeArea;
		RectTransform rectTransform = base.transform as RectTransform;
		RectTransform rectTransform2 = base.transform.parent as RectTransform;
		float x = safeArea.position.x * rectTransform2.rect.width / (float)Screen.width;
		float y = safeArea.position.y * rectTransform2.rect.height / (float)Screen.height;
		rectTransform.anchoredPosition = new Vector2(x, y);
		float x2 = safeArea.width * rectTransform2.rect.height / (float)Screen.height - rectTransform2.rect.width;
		float y2 = safeArea.height * rectTransform2.rect.width / (float)Screen.width - rectTransform2.rect.height;
		rectTransform.sizeDelta = new Vector2(x2, y2);
	}
}
