-- Default character (character, LuaCharacterLoader); the file is named after its Guid.
-- Nested values are plain tables: only character{} is defined in this file.
character{
	Guid="8a2b3c4d-5e6f-4a7b-8c9d-0e1f2a3b4c5d",
	Name="Eleanor Pike",
	Description="A professor of antiquities from Innsmouth.",
	FullDescription="Eleanor left Innsmouth young and has studied its legends ever since.",
	ImagePath="ip:Portrait_2.png",
	Gender={ Name="Female", ImagePath="ip:Icon.png" },
	Race={
		Name="Innsmouther", PluralName="Innsmouthers", Demonym="Innsmouther",
		Description="Raised in the decaying port of Innsmouth.",
		FullDescription="Innsmouthers swim well and never feel the cold.",
		ImagePath="ip:Icon.png",
		Attributes={}, Modifiers={ CON={ { TargetKey="CON", BaseKey="CON", Amount=5, Mode="Additive" } }, APP={ { TargetKey="APP", BaseKey="APP", Amount=-5, Mode="Additive" } } }, Tags={},
	},
	Type={
		Name="Professor", PluralName="Professors",
		Description="A scholar of the Miskatonic University.",
		FullDescription="Walking Cane",
		ImagePath="ip:Icon.png",
		Attributes={}, Modifiers={},
		Tags={ HITSTRINGS="You strike {{enemyName}} with your cane;You read a banishing verse at {{enemyName}};You shove {{enemyName}} aside" },
	},
	CreationDate="2020-01-01T00:00:00.0000000Z",
	LastModifiedDate="2020-01-01T00:00:00.0000000Z",
	InProgressAdventureStoreId="",
	Attributes={
		ATHL={Value=45}, INT={Value=70}, APP={Value=50}, CON={Value=60},
		HEALTH={Value=10}, SANITY={Value=65},
		DAMAGEVALUEMIN={Value=1}, DAMAGEVALUEMAX={Value=4},
		AP={Value=0}, LVL={Value=1}, GOLD={Value=5}, INVBASESIZE={Value=30},
	},
	Items={
		{ Name="Walking Cane", Description="A heavy blackthorn cane.", ImagePath="ip:Item.png", Attributes={ QTY={Value=1}, GPV={Value=3}, EQUIP={Value=1}, EQUIPD={Value=1}, WEPN={Value=1}, DICE={Value=1} } },
		{ Name="Matches", Description="A box of matches.", ImagePath="ip:Item.png", Attributes={ QTY={Value=3}, GPV={Value=0.1}, STACKSIZE={Value=10} } },
		{ Name="Dollars", Description="Dollar bills.", ImagePath="ip:Item.png", Attributes={ QTY={Value=5}, GPV={Value=1}, COIN={Value=1} } },
	},
	Tags={},
	Vault={ Items={} },
}
