/*
 * Eases a RectTransform's top-right offset toward a goal each physics step by the spring fraction,
 * and pauses while the left mouse button is held. A spring of 1 jumps straight to the goal.
 */
using UnityEngine;

public class RectSpring : MonoBehaviour {

    private RectTransform rt;

	[SerializeField] private float spring = 1f;
	[SerializeField] private Vector2 goalPos = Vector2.zero;
    [SerializeField] private bool disableOnMouseDown = true;

	
	void Start()
	{
        rt = transform as RectTransform;
	}

	
	void FixedUpdate()
	{
        if(Input.GetMouseButton(0) && disableOnMouseDown)
        {
            return;
        }

        if (rt.offsetMax != goalPos)
        {
            rt.offsetMax = Vector2.Lerp( rt.offsetMax, goalPos, spring);
        }
	}
}
