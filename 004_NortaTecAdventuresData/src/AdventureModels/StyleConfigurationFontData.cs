/*
 * Font settings stored as plain values. FontStyle, Alignment and both overflow modes are ints
 * rather than enums, so their meaning rests with the code that reads them.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class StyleConfigurationFontData
	{
		public string FontName { get; set; }
		public int FontStyle { get; set; }
		public int FontSize { get; set; }
		public float LineSpacing { get; set; }
		public bool RichText { get; set; }
		public int Alignment { get; set; }
		public bool AlignByGeometry { get; set; }
		public int HorizontalOverflow { get; set; }
		public int VerticalOverflow { get; set; }
		public bool BestFit { get; set; }
		public int MinSize { get; set; }
		public int MaxSize { get; set; }
	}
}
