/*
 * A named font style that combines font data with a color string.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class StyleConfigurationFontStyle
	{
		public string Name { get; set; }
		public StyleConfigurationFontData FontData { get; set; }
		public string Color { get; set; }
	}
}
