/*
 * A named set of colors for the normal, highlighted, pressed and disabled states, plus a color
 * multiplier and a fade duration.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class StyleConfigurationColorBlock
	{
		public string Name { get; set; }
		public string NormalColor { get; set; }
		public string HighlightedColor { get; set; }
		public string PressedColor { get; set; }
		public string DisabledColor { get; set; }
		public float ColorMultiplier { get; set; }
		public float FadeDuration { get; set; }
	}
}
