/*
 * Pairs a style name with a color string.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class StyleConfigurationColor
	{
		public string Name { get; set; }
		public string Color { get; set; }
	}
}
