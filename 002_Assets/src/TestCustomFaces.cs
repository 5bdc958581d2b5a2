using UnityEngine;

/// <summary>
/// A helper class to test how you can customize shown faces.
/// It does not do a lot and is more illustrative.
/// </summary>
public class TestCustomFaces : MonoBehaviour
{
	public DiceMaster.Dice targetDice;


	#region LIFECYCLE

	//////////////////////////////////////////////////////////////////////////////////////////////////////

	private void Start()
	{
		targetDice.onShowNumber.AddListener(HandleShownFace);
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////
	#endregion


	#region PUBLIC API

	/// <summary>
	/// Triggers any animations if applicable.
	/// </summary>
	public void HandleShownFace(int number)
	{
		// Face numbers start at 1 but dynamicFaceGos is indexed from 0, so face 1 uses element 0.
		// Faces without a PipAnimation are skipped.
		var pipAmimator = targetDice.dynamicFaceGos[number - 1].GetComponent<PipAnimation>();
		if(pipAmimator != null)
			pipAmimator.Trigger();
	}

	#endregion
}
