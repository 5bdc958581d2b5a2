/*
 * Colors a difficulty text from the bound status: 'NORMAL' green, 'MEDIUM' yellow, 'HARD' red, and
 * any other value leaves the color unchanged. The setter stores the status and colors at once.
 * When the text carries a ResourceBinding, Update reapplies the same color every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class SavingThrowDifficultyColorSelector : MonoBehaviour
{
	public Text CurrentDifficultyStatus;
	private string m_status = string.Empty;
	
	public string SavingThrowDifficultyStatus
	{
		get { return string.Empty; }
		set { m_status = value; SetColor(value); }
	}
	
	void OnEnable()
	{
		foreach (DataBinding.BindingBehaviour b in CurrentDifficultyStatus.GetComponents<DataBinding.BindingBehaviour>())
		{
			b.Binding.Update(true);
		}
	}
	
	void SetColor(string data)
	{
		if (data == "NORMAL")
		{
			CurrentDifficultyStatus.color = Color.green;
		}
		else if (data == "MEDIUM")
		{
			CurrentDifficultyStatus.color = Color.yellow;
		}
		else if (data == "HARD")
		{
			CurrentDifficultyStatus.color = Color.red;
		}
	}
	
	void Update()
	{
		ResourceBinding resourceBinding = CurrentDifficultyStatus.GetComponent<ResourceBinding>();
		// Without a ResourceBinding the color from SetColor stands and Update does nothing.
		if (resourceBinding == null) { return; }
		if (m_status == "NORMAL")
		{
			if (resourceBinding != null)
			{
				CurrentDifficultyStatus.color = Color.green;
			}
		}
		else if (m_status == "MEDIUM")
		{
			if (resourceBinding != null)
			{
				CurrentDifficultyStatus.color = Color.yellow;
			}
		}
		else if (m_status == "HARD")
		{
			if (resourceBinding != null)
			{
				CurrentDifficultyStatus.color = Color.red;
			}
		}
	}
}
