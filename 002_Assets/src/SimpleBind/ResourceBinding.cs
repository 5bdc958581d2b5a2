using UnityEngine;

/// <summary>
/// Styles its object by a named resource; changing the name switches the style.
/// </summary>
public class ResourceBinding : MonoBehaviour
{
	public string ResourceName;

	public void ChangeResourceName(string resourceName)
	{
		ResourceName = resourceName;
	}
}
