-- Colours and fonts of the IP (styleconfiguration, LuaStyleConfigurationLoader).
styleconfiguration{
	DefaultColor="Ink",
	DefaultFont="Body",
	Colors={
		{ Name="Ink", Color="#1B1B1BFF" },
		{ Name="Parchment", Color="#E8DCC0FF" },
		{ Name="DeepGreen", Color="#1F4D3AFF" },
	},
	ColorBlocks={
		{ Name="Button", NormalColor="#1F4D3AFF", HighlightedColor="#2E6B52FF", PressedColor="#163828FF", DisabledColor="#7F7F7FFF", ColorMultiplier=1, FadeDuration=0.1 },
	},
	Fonts={
		{ Name="Body", FontName="Serif" },
		{ Name="Title", FontName="SerifBold" },
	},
	FontStyles={
		{ Name="Body", Color="Ink", FontData={ FontName="Serif", FontStyle=0, FontSize=24, LineSpacing=1, RichText=true, Alignment=0, AlignByGeometry=false, HorizontalOverflow=0, VerticalOverflow=0, BestFit=false, MinSize=10, MaxSize=40 } },
		{ Name="Title", Color="DeepGreen", FontData={ FontName="SerifBold", FontStyle=1, FontSize=36, LineSpacing=1, RichText=true, Alignment=4, AlignByGeometry=false, HorizontalOverflow=0, VerticalOverflow=0, BestFit=false, MinSize=10, MaxSize=60 } },
	},
}
