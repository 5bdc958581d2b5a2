/*
 * Swaps a button's icon for the bound action name: 'Equip', 'Unequip', 'Sell' and 'Drop' each pick
 * their sprite, and any other value, null included, shows EmptyIcon.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class InventoryItemButtonIconSelector : MonoBehaviour
{
	public Image InventoryItemButtonImage;
	public Sprite EquipIcon;
	public Sprite UnequipIcon;
	public Sprite SellIcon;
	public Sprite DropIcon;
	public Sprite EmptyIcon;

	public string SelectedIcon
	{
		// The getter always returns an empty string; only the setter has an effect.
		get {return string.Empty; }
		set
		{
			if (value == "Equip")
			{
				InventoryItemButtonImage.sprite = EquipIcon;
			}
			else if (value == "Unequip")
			{
				InventoryItemButtonImage.sprite = UnequipIcon;
			}
			else if (value == "Sell")
			{
				InventoryItemButtonImage.sprite  = SellIcon;
			}
			else if (value == "Drop")
			{
				InventoryItemButtonImage.sprite  = DropIcon;
			}
			else
			{
				InventoryItemButtonImage.sprite = EmptyIcon;
			}
		}
	}
}
