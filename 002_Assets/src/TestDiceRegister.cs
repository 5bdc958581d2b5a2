using UnityEngine;

/// <summary>
/// A helper class to test how you can register to dice shown events.
/// It does not do a lot and is more illustrative.
/// </summary>
public class TestDiceRegister : MonoBehaviour
{
	public DiceMaster.Dice[] dice;
	private int total;


	#region LIFECYCLE

	//////////////////////////////////////////////////////////////////////////////////////////////////////

	private void Start()
	{
		// Listeners are added once in Start, so dice put into the array later are not registered.
		foreach(var d in dice)
		{
			d.onShowNumber.AddListener(RegisterNumber);
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////
	#endregion


	#region PUBLIC API

	/// <summary>
	/// Registers the number.
	/// </summary>
	public void RegisterNumber(int number)
	{
		Debug.Log("Got " + number);
		// total adds up every roll of every registered die and is never reset.
		total += number;
		Debug.Log("Total: " + total);
	}

	#endregion
}
