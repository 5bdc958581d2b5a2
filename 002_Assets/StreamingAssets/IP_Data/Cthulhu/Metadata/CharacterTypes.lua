-- Character types (characterType). FullDescription is the player's weapon text in combat;
-- Tags.HITSTRINGS (";"-separated, {{enemyName}} is replaced) is required for combat.
characterType{
	Name="Detective",
	PluralName="Detectives",
	Description="A hard-boiled investigator.",
	FullDescription="Revolver",
	ImagePath="ip:Icon.png",
	Attributes={},
	Modifiers={},
	Tags={ HITSTRINGS="You shoot {{enemyName}};You pistol-whip {{enemyName}};Your bullet grazes {{enemyName}}" },
}
characterType{
	Name="Professor",
	PluralName="Professors",
	Description="A scholar of the Miskatonic University.",
	FullDescription="Walking Cane",
	ImagePath="ip:Icon.png",
	Attributes={},
	Modifiers={},
	Tags={ HITSTRINGS="You strike {{enemyName}} with your cane;You read a banishing verse at {{enemyName}};You shove {{enemyName}} aside" },
}
