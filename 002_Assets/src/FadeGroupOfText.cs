/*
 * Setting ShouldBeFaded recolors every Text in TextObjects to fadedColor or unfadedColor at once;
 * the getter only returns the last value set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FadeGroupOfText : MonoBehaviour {
	public List<Text> TextObjects;

	bool m_shouldbeFaded;
	public bool ShouldBeFaded
	{
		get
		{
			return m_shouldbeFaded;
		}
		set
		{
			m_shouldbeFaded = value;

			if (value)
			{
				foreach(Text t in TextObjects)
				{
					t.color = fadedColor;
				}
			}else
			{
				foreach(Text t in TextObjects)
				{
					t.color = unfadedColor;
				}
			}
		}
	}
	public Color unfadedColor;
	public Color fadedColor;
}
