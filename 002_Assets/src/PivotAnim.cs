/*
 * Moves a RectTransform's pivot from a start value to an end value along an animation curve over
 * duration seconds. At the end it pins the end pivot and disables itself. Reconfig restarts the
 * run with new pivots and enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PivotAnim : MonoBehaviour {

	[SerializeField] private Vector2 startPivot = Vector2.zero;
	[SerializeField] private Vector2 endPivot = Vector2.zero;
	
	
	[SerializeField] private AnimationCurve animCurve;
	[SerializeField] private float duration = 3f;
	
	private float t = 0;
	private float momentum = 0;
	
	private RectTransform tf;

	void Awake()
	{
		tf = transform as RectTransform;

		tf.pivot = startPivot;

		Init();
	}
	
	public void Reconfig(Vector2 startPivot, Vector2 endPivot)
	{
		Init();
		enabled = true;

		this.startPivot = startPivot;
		this.endPivot = endPivot;

		tf.pivot = startPivot;
	}

	private void Init ()
	{
		momentum = 0;
		t = 0;
	}

	void Update()
	{
		if( !isActiveAndEnabled )
		{
			return;
		}

		t += Time.deltaTime;
		if( t > duration ) 
		{
			tf.pivot = endPivot;
			enabled = false;

			return;
		}

		// The curve is sampled at t / duration, which runs from 0 to 1, so at 1.5 s of 3 s it is
		// read at 0.5.
		tf.pivot = Vector2.Lerp(startPivot, endPivot, animCurve.Evaluate(t / duration));
	}
}
