/*
 * Sets the spinning wheel's center sprite from the bound skill name: Health, Intelligence, Sanity,
 * Athleticism or Appearance.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class SkillCheckIconSelector : MonoBehaviour
{
	public Image SpiningWheelCenterImage;
	public Sprite HealthIcon;
	public Sprite IntelligenceIcon;
	public Sprite Sanitycon;
	public Sprite StrenghtIcon;
	public Sprite VanityIcon;

	public string SelectedIcon
	{
		get {return string.Empty; }
		set
		{
			// An unmatched name leaves the current sprite in place, unlike the inventory
			// selectors, which fall back to a default.
			if (value == "Health")
			{
				SpiningWheelCenterImage.sprite = HealthIcon;
			}
			else if (value == "Intelligence")
			{
				SpiningWheelCenterImage.sprite = IntelligenceIcon;
			}
			else if (value == "Sanity")
			{
				SpiningWheelCenterImage.sprite  = Sanitycon;
			}
			else if (value == "Athleticism")
			{
				SpiningWheelCenterImage.sprite  = StrenghtIcon;
			}
			else if (value == "Appearance")
			{
				SpiningWheelCenterImage.sprite  = VanityIcon;
			}
		}
	}

}
