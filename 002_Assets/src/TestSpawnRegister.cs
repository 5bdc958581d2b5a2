using UnityEngine;

/// <summary>
/// A helper class to test how you can access and use spawned dice.
/// It does not do a lot and is more illustrative.
/// </summary>
public class TestSpawnRegister : MonoBehaviour 
{
	private DiceMaster.Spawner spawner;


	#region LIFECYCLE

	//////////////////////////////////////////////////////////////////////////////////////////////////////

	private void Start()
	{
		// The Spawner must be on the same GameObject. Without it GetComponent returns null and the
		// next line throws.
		spawner = GetComponent<DiceMaster.Spawner>();
		spawner.onSpawnDice.AddListener(OnNewDiceSpawned);
	}

	private void OnNewDiceSpawned(DiceMaster.Dice dice)
	{
		// Each die spawned after Start gets its own listener.
		dice.onShowNumber.AddListener(RegisterNumber);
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
	}

	#endregion
}
