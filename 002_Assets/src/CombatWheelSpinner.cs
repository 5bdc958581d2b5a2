/*
 * Rotates this transform about z at actualRotationSpeed degrees per second, and iTween eases that
 * speed toward whatever RotationSpeed is set to. With StopOnOrNearTarget set, each frame checks
 * whether the angle is within TargetMargin of TargetRotation. If it is, the speed is eased to zero
 * and DialStopped is raised once; clearing StopOnOrNearTarget rearms the event. Destroying the
 * object dispatches the Spinner_End sound signal.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NortaTec.Adventures;
using NortaTec.Adventures.Data;

public class CombatWheelSpinner : MonoBehaviour
{
    public const int
        SLOW_SPEED = 10,
        FAST_SPEED = 500;

	public const float
		TARGET_MARGIN = .01f,       
        SPIN_DELAY = 3.5f,
        WINNER_TEXT_DELAY = .5f,
		SLOW_TEXT_FADE_IN = -1.5f,
		FAST_TEXT_FADE_IN = -.25f,
        SLOW_TEXT_FADE_OUT = .75f,
        WHEEL_PAUSE_DELAY = .25f,
        FAST_TEXT_FADE_OUT = .5f;

    private const float SPIN_UP_TIME = 2f;
    private const float SPIN_DOWN_TIME = .5f;

	public float TargetRotation;
	public float TargetMargin = 3.6f;

	public bool Clockwise = true;

	int _rotationSpeed = SLOW_SPEED;
	public int RotationSpeed
	{
		get { return _rotationSpeed; }
		// A speed-up eases over SPIN_UP_TIME (2 s) and anything else over SPIN_DOWN_TIME (0.5 s),
		// judged against the current eased speed rather than the previously requested one.
		set
		{
			_rotationSpeed = value;
			if(_rotationSpeed > actualRotationSpeed)
			{
				SpinUpWheel(_rotationSpeed, SPIN_UP_TIME);
			} else
			{
				SpinUpWheel(_rotationSpeed, SPIN_DOWN_TIME);
			}
		} 
	}
	public bool StopOnOrNearTarget = false;

    public UnityEvent DialStopped = new UnityEvent();

    bool eventHasFired = false;
	int actualRotationSpeed = SLOW_SPEED;

	// Update is called once per frame
	void Update ()
	{
		// if rotation has not been stopped
		if(actualRotationSpeed != 0)
		{
			// if StopOnOrNearTarget is true and if dial rotates on or near target set rotationSpeed = 0 to stop it
			if(StopOnOrNearTarget == true)
			{
				if(DialOnOrNearTarget())
				{
					// if fast spin ongoing slow down to stop
					SpinUpWheel(0, SPIN_DOWN_TIME);
				}
			}
			else
			{
				if(eventHasFired)
				{
					eventHasFired = false;
				}
			}
			// rotate dial
			int rotationDir = (Clockwise) ? -1 : 1;
			// Example: at 500 degrees per second and a 0.02 s frame the dial turns 10 degrees,
			// which is more than the 7.2-degree window of the default 3.6 margin.
			float rotation = Time.deltaTime * actualRotationSpeed * rotationDir;
			transform.Rotate(0, 0, rotation);
		}
	}

	// stop when on or near target margins
	bool DialOnOrNearTarget()
	{
		// eulerAngles.z lies in [0, 360) and the window does not wrap, so a TargetRotation of 0
		// matches only 0 to 3.6 degrees.
		bool targetReached = (transform.eulerAngles.z >=  TargetRotation - TargetMargin && transform.eulerAngles.z <=  TargetRotation +  TargetMargin);
		if(targetReached)
		{
			if(StopOnOrNearTarget && (!eventHasFired))
			{
				eventHasFired = true;
				DialStopped.Invoke();
			}
		}

		return targetReached;
	}

	void SpinUpWheel(int targetRotationSpeed, float accelDuration)
	{
		iTween.ValueTo( gameObject, iTween.Hash("from", actualRotationSpeed, "to", targetRotationSpeed, "time", accelDuration, "onupdatetarget", gameObject, "onupdate", "SpinUpUpdate", "oncompletetarget", gameObject, "oncomplete", "SpinUpComplete") );
	}

	public void SpinUpUpdate(int newValue)
	{
		actualRotationSpeed = newValue;
    }

	public void SpinUpComplete()
	{
		Debug.Log("SpinUpWheel completed");
	}

    public void OnDestroy()
    {
        NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Spinner_End");
    }
}
