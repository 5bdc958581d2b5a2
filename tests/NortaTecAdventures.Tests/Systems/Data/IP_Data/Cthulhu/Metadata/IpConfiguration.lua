ipconfiguration{
	IpId="Cthulhu",
	Name="Call of the Deep",
	AdventureAttributeGroups={
		PrimaryAttributes={ "ATHL", "INT", "CON" },
		AddsAttributes={ "ATHL" },
		DifficultyAttributes={ "ATHL", "INT" },
		DeathCheckAttributes={ "HEALTH", "SANITY" },
		MonsterDeathCheckAttributes={ "HP" },
	},
	LevelToAPTable={ [1]=0, [2]=500, [3]=1200 },
	AddsOverValue=50,
	CombatProcessors={
		[1]="CthulhuStandardRoundAttackProcessor",
		[2]="CthulhuCombatDamageRoundProcessor",
		[3]="CthulhuApplyDamageRoundProcessor",
		[4]="PlayMonsterDefeatSoundsRoundProcessor",
		[5]="CthulhuCombatCompleteCheckRoundProcessor",
	},
	DifficultyValues={ NORMAL=100, HARD=140 },
	CombatValues={ Player="ATHL", Monster="SKILL" },
	DefaultCharacterIds={ "0b6f3c1e-6d0a-4f4e-9f51-2a7c9e1d5b30" },
	RequiredSoundBanks={},
}
