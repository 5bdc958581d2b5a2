using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// While Activate is set, counts up each frame and raises Fired once elapsedTime exceeds time; with
/// repeat set it fires every period, otherwise only once until reset.
/// </summary>
public class CombatTimer : MonoBehaviour
{

	public float time;
	public bool repeat;
	public float elapsedTime;
	private bool m_hasFired =false;
	private bool m_isActivated =false;

	public bool Activate
	{
		get { return m_isActivated; }
		set {
			m_isActivated = value;
			if (m_isActivated)
			{
				ResetTimer();
			}
		}
	}

	public UnityEvent Fired = new UnityEvent();

	// Use this for initialization
	void Start()
	{
		elapsedTime = 0;
	}

	// Update is called once per frame
	void Update()
	{
		// Counts only while activated. Once fired without repeat, elapsedTime stops advancing until
		// ResetTimer clears m_hasFired.
		if (m_isActivated && (repeat || !m_hasFired))
		{

			elapsedTime += Time.deltaTime;
			if (elapsedTime > time)
			{
				OnFired();
				m_hasFired = true;
				// Restarting from zero drops the overshoot, so repeated periods drift slightly
				// longer than time.
				elapsedTime = 0;
			}
		}
	}
	public void ResetTimer()
	{
		elapsedTime = 0;
		m_hasFired = false;
	}
	private void OnFired()
	{
		Fired.Invoke();
	}
}
