using UnityEngine;

/// <summary>
/// A helper class to test how you can spawn new dice.
/// It checks if you hit a certain key on your keyboard and doesn't do more for more demonstrative purposes.
/// </summary>
public class TestDiceSpawner : MonoBehaviour
{
	public DiceMaster.Spawner spawner;


	#region LIFECYCLE

	//////////////////////////////////////////////////////////////////////////////////////////////////////

	private void Update()
	{
		// GetKeyDown is true only in the frame the key goes down, so holding S spawns just once.
		if(Input.GetKeyDown(KeyCode.S))
		{
			spawner.Trigger();
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////
	#endregion

}
