/*
 * Zooms a RectTransform's uniform scale from startScale toward endScale with a damped spring each
 * physics step. It also eases the bottom-left offset toward a zoomed-in or zoomed-out position,
 * depending on whether the scale grows or shrinks. After timeout seconds it pins the end scale and
 * offset and disables itself; reconfig restarts the run.
 */
using UnityEngine;

public class ZoomAnim : MonoBehaviour {

	public float startScale = 0.35f;
	public float endScale = 1f;

	public float spring = 5f;
	public float damp = 15f;

	public Vector2 offsetPosZoomedIn = Vector2.zero;
	public Vector2 offsetPosZoomedOut = Vector2.zero;
	public float offsetPosSpeed = 1f;
	
	[SerializeField] private float timeout = 3f;
	
	private float t = 0;
	private float momentum = 0;
	
	private RectTransform tf;
	private bool active = true;
		
	void Awake()
	{
		tf = GetComponent<RectTransform>();
		
		tf.localScale =  Vector3.one * startScale;
		
		init();
	}
	
	public void reconfig(float startScale, float endScale)
	{
		init();
		enabled = true;

		this.startScale = startScale;
		this.endScale = endScale;

		tf.localScale = Vector3.one * startScale;

		print( "reconfig: " + startScale + ":"  +endScale);
	}

	private void init ()
	{
		momentum = 0;
		t = 0;
		active = true;
	}

	void FixedUpdate()
	{
		if( !isActiveAndEnabled )
		{
			return;
		}

		t += Time.deltaTime;
        if( t > timeout ) 
		{
			active = false;
			tf.localScale = Vector3.one * endScale;

            if (endScale > startScale && offsetPosZoomedIn != Vector2.zero)
            {
                tf.offsetMin = offsetPosZoomedIn;
            }
            else if (endScale < startScale && offsetPosZoomedOut != Vector2.zero)
            {
                tf.offsetMin = offsetPosZoomedOut;
            }

            enabled = false;
			return;
		}

        // A zero vector stands for no offset in that direction, and this easing runs only when the
        // zoomed-in offset is set.
        if (offsetPosZoomedIn != Vector2.zero)
        {
            if (endScale > startScale)
            {
                tf.offsetMin = Vector2.Lerp(tf.offsetMin, offsetPosZoomedIn, Time.deltaTime * offsetPosSpeed);
            }
            else if (endScale < startScale)
            {
                tf.offsetMin = Vector2.Lerp(tf.offsetMin, offsetPosZoomedOut, Time.deltaTime * offsetPosSpeed);
            }
        }

        float diff = endScale - tf.localScale.x;
		
		momentum += diff * Time.deltaTime * spring;
		
		// this is dependent on fps:
		float mult = 1 - damp * Time.deltaTime;
		// The clamp keeps the decay factor between 0.1 and 1. With damp 15, a 0.02 s step gives
		// 0.7, while a step of 0.06 s or longer would reach zero or below and is held at 0.1.
		momentum *= Mathf.Clamp(mult, 0.1f, 1f);
		
		tf.localScale += Vector3.one * momentum;

    }
}
