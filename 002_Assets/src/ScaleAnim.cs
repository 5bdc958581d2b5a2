/*
 * Scales a RectTransform linearly from startScale to endScale over duration seconds, then sets the
 * end scale exactly and disables itself. reconfig restarts the run with new scales, enables it
 * again and logs them.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour {

	[SerializeField] private Vector3 startScale = Vector3.zero;
	[SerializeField] private Vector3 endScale = Vector3.one;
	[SerializeField] private float duration = 3f;
	
	private float t = 0;
	private float momentum = 0;
	
	private RectTransform tf;
		
	void Awake()
	{
		tf = GetComponent<RectTransform>();
		
		tf.localScale = startScale;
		
		init();
	}
	
	public void reconfig(Vector3 startScale, Vector3 endScale)
	{
		init();
		enabled = true;

		this.startScale = startScale;
		this.endScale = endScale;

		tf.localScale = startScale;

		print($"reconfig: {startScale} : {endScale}");
	}

	private void init ()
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
		if(t > duration) 
		{
			tf.localScale = endScale;
			enabled = false;

			return;
		}

		// At 1 s of the default 3 s, scaling from zero to one gives one third on each axis.
		tf.localScale = Vector3.Lerp(startScale, endScale, t / duration);
	}
}
