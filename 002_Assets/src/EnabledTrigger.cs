/*
 * Puts several components under one flag: setting Enabled toggles each of them, and reading it is
 * true only when all are active and enabled, which includes the case of an empty array.
 */
using NortaTec.Core.ErrorHandling;
using SimpleBind.DataBinding;
using System.Linq;
using UnityEngine;

public class EnabledTrigger : MonoBehaviour
{
	public MonoBehaviour[] ComponentsToEnable;

	public bool Enabled
	{
		get
		{
			return ComponentsToEnable.All((MonoBehaviour t) => t.isActiveAndEnabled);
		}
		set
		{
			foreach (MonoBehaviour monoBehaviour in ComponentsToEnable)
			{
				monoBehaviour.enabled = value;
			}
		}
	}
}
