using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A helper class to illustrate how you can show a result to the user.
/// </summary>
public class ResultUI : MonoBehaviour
{
	public Text textUI;


	#region LIFECYCLE
	//////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// When the script is loaded, we want to reset the text UI.
	/// </summary>
	public void Awake()
	{
		// A missing reference is logged instead of thrown, so the scene keeps running; otherwise
		// the text is cleared so nothing shows before the first roll.
		if(textUI == null)
		{
			Debug.LogError("Please assign the textUI property of ResultUI");
			return;
		}

		textUI.text = string.Empty;
	}



	//////////////////////////////////////////////////////////////////////////////////////////////////////
	#endregion


	#region PUBLIC API

	/// <summary>
	/// Shows the result.
	/// </summary>
	public void HandleResult(int v)
	{
		if(textUI == null)
		{
			Debug.LogError("Please assign the textUI property of ResultUI");
			return;
		}

		// The value is shown as given, with no range check.
		textUI.text = "You rolled a " + v + "!";
	}

	#endregion
}
