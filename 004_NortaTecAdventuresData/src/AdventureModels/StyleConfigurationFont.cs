/*
 * Pairs a style name with a FontName string.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class StyleConfigurationFont
	{
		public string Name { get; set; }
		public string FontName { get; set; }
	}
}
