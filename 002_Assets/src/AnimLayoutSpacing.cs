/*
 * Animates a vertical layout group's top padding from a start value to a goal with a damped
 * spring, after a delay during which the listed objects stay hidden. Each enable restarts the
 * motion. ForceImmediate jumps straight to the goal, shows the objects and switches the component
 * off so FixedUpdate stops running.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimLayoutSpacing : MonoBehaviour {

    public GameObject[] hideObjsDuringDelay;
    private bool hiddenObjsRevealed;


	public float startPaddingTop = 524f;
	public float goalPaddingTop = 150f;

	public float delayAnim = 1;

	public float spring = 5f;
	public float damp = 15f;

    private VerticalLayoutGroup layout;

	private float momentum = 0;
	private float t = 0;
    
    float curPaddingTop;

	void Awake () {
        layout = GetComponent<VerticalLayoutGroup>();

        if (hideObjsDuringDelay.Length > 0)
        {
            foreach (var go in hideObjsDuringDelay)
            {
                go.SetActive(false);
            }
        }
    }

    void OnEnable()
    {
        // Each enable restarts from the start padding, at rest, with the delay timer at zero and
        // the listed objects hidden again.
        layout.padding.top = Mathf.RoundToInt(startPaddingTop);
        curPaddingTop = startPaddingTop;
        t = 0;
        momentum = 0;
        hiddenObjsRevealed = false;
        foreach (var go in hideObjsDuringDelay)
        {
            go.SetActive(false);
        }
    }

    public void ForceImmediate()
    {
        layout.enabled = false;
        layout.padding.top = Mathf.RoundToInt(goalPaddingTop);
        layout.enabled = true;
        if (hideObjsDuringDelay.Length > 0)
        {
            foreach (var go in hideObjsDuringDelay)
            {
                go.SetActive(true);
            }
        }

        enabled = false;
    }

	void FixedUpdate () {

        // Inside FixedUpdate, Time.deltaTime gives the fixed timestep, so the delay still counts
        // in seconds.
        t += Time.deltaTime;
		if(t < delayAnim)
		{
			return;
		}

        if (!hiddenObjsRevealed)
        {
            foreach (var go in hideObjsDuringDelay)
            {
                go.SetActive(true);
            }
            hiddenObjsRevealed = true;
        }

        float diff = goalPaddingTop - curPaddingTop;

		// Spring step with the defaults 5 and 15 and a 0.02 s step: the first move from 524 toward
		// 150 adds -374 × 0.02 × 5 = -37.4 to momentum, keeps 1 − 0.3 = 0.7 of it, and shifts the
		// padding by about -26.2.
		momentum += diff * Time.deltaTime * spring;
		momentum *= (1 - (damp *Time.deltaTime));
		
		curPaddingTop += momentum;
		
		// As in ForceImmediate, the layout is switched off and on around the write; padding is an
		// integer, so the float position is rounded.
		layout.enabled = false;
		layout.padding.top = Mathf.RoundToInt(curPaddingTop);
		layout.enabled = true;
    }
}
