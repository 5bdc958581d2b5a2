/*
 * Scrolls a RectTransform's pivot along dir at speed per second. With loopX set, the pivot snaps
 * back to where it started once its x shift goes past loopXLength.
 */
using UnityEngine;

public class SpriteAnim : MonoBehaviour {

	[SerializeField] private Vector2 dir;
	[SerializeField] private float speed = 1f;

	[SerializeField] private bool loopX = true;
	[SerializeField] private float loopXLength = 1f;
	
	private RectTransform rt;
	private Vector2 origPivot;

	void Start () {
		rt = GetComponent<RectTransform>();
		origPivot = rt.pivot;
	}
	
	void Update () {
		rt.pivot += dir * Time.deltaTime * speed;

		if(loopX)
		{
			if(Mathf.Abs(rt.pivot.x - origPivot.x) > loopXLength)
			{
				rt.pivot = origPivot;
			}
		}
	}
}
