/*
 * Raises Fired once the elapsed time passes time seconds, then stops unless repeat is set. With
 * repeat, the count restarts from zero after each firing, and any time past the limit is dropped.
 */
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    public float time;
    public bool repeat;

    public float elapsedTime;

    public UnityEvent Fired = new UnityEvent();

    private bool m_hasFired;

    private void Start()
    {
        elapsedTime = 0;
    }

	private void Update ()
    {
        if (repeat || m_hasFired == false)
	    {
	        elapsedTime += Time.deltaTime;

	        if (elapsedTime > time)
	        {
	            OnFired();
	            m_hasFired = true;
	            elapsedTime = 0;
	        }
	    }
	}

    private void OnFired()
    {
        Fired.Invoke();
    }
}
