/*
 * Colors an attribute value text by the sign of a bound delta. Above zero, below zero and zero
 * each pick a resource name when the text has a ResourceBinding, or else green, red or white.
 * OnEnable forces the text's bindings to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class AttributeDeltaColorSelector : MonoBehaviour
{
	public Text CurrentAttributeValue;
	
	public int Delta
	{
		get { return 0; }
		set { SetColor(value); }
	}
	
	void OnEnable()
	{
		foreach (DataBinding.BindingBehaviour b in CurrentAttributeValue.GetComponents<DataBinding.BindingBehaviour>())
		{
			b.Binding.Update(true);
		}
	}

	void SetColor(int delta)
	{
		ResourceBinding resourceBinding = CurrentAttributeValue.GetComponent<ResourceBinding>();
		// When a ResourceBinding is present it takes precedence and the text color is left
		// untouched.
		if (delta > 0)
		{
			if (resourceBinding != null)
			{
				resourceBinding.ChangeResourceName("in_adventure_character_attr_value_up");
			}
			else
			{
				CurrentAttributeValue.color = Color.green;
			}
		}
		else if (delta < 0)
		{
			if (resourceBinding != null)
			{
				resourceBinding.ChangeResourceName("in_adventure_character_attr_value_down");
			}
			else
			{
				CurrentAttributeValue.color = Color.red;
			}
		}
		else
		{
			if (resourceBinding != null)
			{
				resourceBinding.ChangeResourceName("in_adventure_character_attr_value");
			}
			else
			{
				CurrentAttributeValue.color = Color.white;
			}
		}
	}
}
