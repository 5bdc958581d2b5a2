-- Kindreds (characterRace). Modifiers are applied when the kindred is chosen; they also give a
-- new character its starting HEALTH and SANITY (nothing else sets them).
characterRace{
	Name="Arkhamite",
	PluralName="Arkhamites",
	Demonym="Arkhamite",
	Description="Born in the witch-haunted town of Arkham.",
	FullDescription="Arkhamites are used to strange things and keep a level head.",
	ImagePath="ip:Icon.png",
	Attributes={},
	Modifiers={ HEALTH={ { TargetKey="HEALTH", BaseKey="HEALTH", Amount=12, Mode="Absolute" } }, SANITY={ { TargetKey="SANITY", BaseKey="SANITY", Amount=50, Mode="Absolute" } }, INT={ { TargetKey="INT", BaseKey="INT", Amount=5, Mode="Additive" } } },
	Tags={},
}
characterRace{
	Name="Innsmouther",
	PluralName="Innsmouthers",
	Demonym="Innsmouther",
	Description="Raised in the decaying port of Innsmouth.",
	FullDescription="Innsmouthers swim well and never feel the cold.",
	ImagePath="ip:Icon.png",
	Attributes={},
	Modifiers={ HEALTH={ { TargetKey="HEALTH", BaseKey="HEALTH", Amount=12, Mode="Absolute" } }, SANITY={ { TargetKey="SANITY", BaseKey="SANITY", Amount=50, Mode="Absolute" } }, CON={ { TargetKey="CON", BaseKey="CON", Amount=5, Mode="Additive" } }, APP={ { TargetKey="APP", BaseKey="APP", Amount=-5, Mode="Additive" } } },
	Tags={},
}
