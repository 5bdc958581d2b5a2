/*
 * UI style settings: a default color name and font name, plus lists of colors, color blocks, fonts
 * and font styles, each entry carrying a Name.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class StyleConfiguration
	{
		public string DefaultColor { get; set; }
		public string DefaultFont { get; set; }
		public List<StyleConfigurationColor> Colors { get; set; }
		public List<StyleConfigurationColorBlock> ColorBlocks { get; set; }

		public List<StyleConfigurationFont> Fonts { get; set; }
		public List<StyleConfigurationFontStyle> FontStyles { get; set; }

	}
}
