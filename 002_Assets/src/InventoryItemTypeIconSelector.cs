/*
 * Picks an inventory item icon from a bound type code: 'WEPN' weapon, 'ARMR' armor, and any other
 * code, null included, the treasure icon.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class InventoryItemTypeIconSelector : MonoBehaviour
{
	public Image InventoryItemImage;
	public Sprite WeaponIcon;
	public Sprite ArmorIcon;
	public Sprite TreasureIcon;

	public string SelectedIcon
	{
		get {return string.Empty; }
		set
		{
			if (value == "WEPN")
			{
				InventoryItemImage.sprite = WeaponIcon;
			}
			else if (value == "ARMR")
			{
				InventoryItemImage.sprite = ArmorIcon;
			}
			else
			{
				InventoryItemImage.sprite = TreasureIcon;
			}
		}
	}
}
