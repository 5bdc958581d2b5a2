using UnityEngine;

/// <summary>
/// Shows an unlocked achievement's clue image; an empty path clears it.
/// </summary>
public class AchievementUnlocked : MonoBehaviour
{
	public string ClueImagePath { get; set; }
}
