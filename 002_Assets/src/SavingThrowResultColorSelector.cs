/*
 * Colors a saving roll result text: 'SUCCESS' green, 'FAILURE' red, anything else white. The
 * setter colors at once and remembers the status, and while the text has a ResourceBinding, Update
 * repaints that color every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBinding = SimpleBind.DataBinding;

public class SavingThrowResultColorSelector : MonoBehaviour
{
	public Text CurrentSaveStatus;
	private string m_status = string.Empty;
	
	public string SavingRollStatus
	{
		get { return string.Empty; }
		set { m_status = value; SetColor(value); }
	}
	
	void OnEnable()
	{
		foreach (DataBinding.BindingBehaviour b in CurrentSaveStatus.GetComponents<DataBinding.BindingBehaviour>())
		{
			b.Binding.Update(true);
		}
	}
	
	void SetColor(string data)
	{
		if (data == "SUCCESS")
		{
			CurrentSaveStatus.color = Color.green;
		}
		else if (data == "FAILURE")
		{
			CurrentSaveStatus.color = Color.red;
		}
		else
		{
			CurrentSaveStatus.color = Color.white;
		}
	}
	
	void Update()
	{
		ResourceBinding resourceBinding = CurrentSaveStatus.GetComponent<ResourceBinding>();
		// Without a ResourceBinding, the color set by the setter stays and nothing runs per frame.
		if (resourceBinding == null) { return; }
		if (m_status == "SUCCESS")
		{
			if (resourceBinding != null)
			{
				CurrentSaveStatus.color = Color.green;
			}
		}
		else if (m_status == "FAILURE")
		{
			if (resourceBinding != null)
			{
				CurrentSaveStatus.color = Color.red;
			}
		}
		else
		{
			if (resourceBinding != null)
			{
				CurrentSaveStatus.color = Color.white;
			}
		}
	}
}
