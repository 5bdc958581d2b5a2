-- Default character (character, LuaCharacterLoader); the file is named after its Guid.
-- Nested values are plain tables: only character{} is defined in this file.
character{
	Guid="6f1c2a9e-3b7d-4e51-9a0c-1d2e3f405161",
	Name="Jack Marlow",
	Description="A private detective from Arkham.",
	FullDescription="Jack took one case too many about missing fishermen.",
	ImagePath="ip:Portrait_1.png",
	Gender={ Name="Male", ImagePath="ip:Icon.png" },
	Race={
		Name="Arkhamite", PluralName="Arkhamites", Demonym="Arkhamite",
		Description="Born in the witch-haunted town of Arkham.",
		FullDescription="Arkhamites are used to strange things and keep a level head.",
		ImagePath="ip:Icon.png",
		Attributes={}, Modifiers={ INT={ { TargetKey="INT", BaseKey="INT", Amount=5, Mode="Additive" } } }, Tags={},
	},
	Type={
		Name="Detective", PluralName="Detectives",
		Description="A hard-boiled investigator.",
		FullDescription="Revolver",
		ImagePath="ip:Icon.png",
		Attributes={}, Modifiers={},
		Tags={ HITSTRINGS="You shoot {{enemyName}};You pistol-whip {{enemyName}};Your bullet grazes {{enemyName}}" },
	},
	CreationDate="2020-01-01T00:00:00.0000000Z",
	LastModifiedDate="2020-01-01T00:00:00.0000000Z",
	InProgressAdventureStoreId="",
	Attributes={
		ATHL={Value=60}, INT={Value=55}, APP={Value=45}, CON={Value=55},
		HEALTH={Value=12}, SANITY={Value=50},
		DAMAGEVALUEMIN={Value=2}, DAMAGEVALUEMAX={Value=6},
		AP={Value=0}, LVL={Value=1}, GOLD={Value=10}, INVBASESIZE={Value=30},
	},
	Items={
		{ Name="Revolver", Description="A .38 revolver.", ImagePath="ip:Item.png", Attributes={ QTY={Value=1}, GPV={Value=25}, EQUIP={Value=1}, EQUIPD={Value=1}, WEPN={Value=1}, DICE={Value=1} } },
		{ Name="Matches", Description="A box of matches.", ImagePath="ip:Item.png", Attributes={ QTY={Value=3}, GPV={Value=0.1}, STACKSIZE={Value=10} } },
		{ Name="Dollars", Description="Dollar bills.", ImagePath="ip:Item.png", Attributes={ QTY={Value=10}, GPV={Value=1}, COIN={Value=1} } },
	},
	Tags={},
	Vault={ Items={} },
}
