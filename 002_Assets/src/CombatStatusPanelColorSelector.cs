/*
 * Tints a combat status text by the bound round result: 'WON' light blue, 'LOST' red, anything
 * else white, always keeping the text's current alpha. OnEnable refreshes the text's bindings
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class CombatStatusPanelColorSelector : MonoBehaviour
{
	public Text CurrentCombatStatus;
	private string m_status = string.Empty;
	
	public string CombatRoundStatus
	{
		get { return string.Empty; }
		set { m_status = value; SetColor(value); }
	}

	void OnEnable()
	{
		foreach (DataBinding.BindingBehaviour b in CurrentCombatStatus.GetComponents<DataBinding.BindingBehaviour>())
		{
			b.Binding.Update(true);
		}
	}

	void SetColor(string data)
	{
		float currentAlpha = CurrentCombatStatus.color.a;
		if (data == "WON")
		{
			// Light blue is (0.4, 0.4, 1.0); with the text at alpha 0.5 it becomes (0.4, 0.4, 1.0,
			// 0.5).
			CurrentCombatStatus.color = AdjustColorForAlpha(new Color(0.4f, 0.4f, 1.0f), currentAlpha);
		}
		else if (data == "LOST")
		{
			CurrentCombatStatus.color = AdjustColorForAlpha(Color.red, currentAlpha);
		}
		else
		{
			CurrentCombatStatus.color = AdjustColorForAlpha(Color.white, currentAlpha);
		}
	}
	
	private Color AdjustColorForAlpha(Color color, float currentAlpha)
	{
		// Keeps the text's current alpha, so only the hue changes.
		return new Color(color.r, color.g, color.b, currentAlpha);
	}
}
