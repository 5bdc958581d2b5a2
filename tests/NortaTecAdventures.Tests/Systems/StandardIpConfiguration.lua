-- An IP on the standard combat rules (monster rating, armour hits, spite damage).
ipconfiguration{
	IpId="Standard",
	Name="Standard Rules",
	AdventureAttributeGroups={
		PrimaryAttributes={ "ATHL", "INT", "CON" },
		AddsAttributes={ "ATHL" },
		DifficultyAttributes={ "ATHL", "INT" },
		DeathCheckAttributes={ "CON" },
		MonsterDeathCheckAttributes={ "MR" },
	},
	LevelToAPTable={ [1]=0, [2]=500 },
	AddsOverValue=12,
	CombatProcessors={
		[1]="StandardRoundAttackProcessor",
		[2]="CombatDamageRoundProcessor",
		[3]="SpiteDamageRoundProcessor",
		[4]="ApplyDamageRoundProcessor",
		[5]="PlayMonsterDefeatSoundsRoundProcessor",
		[6]="CombatCompleteCheckRoundProcessor",
	},
	DifficultyValues={ NORMAL=20 },
	CombatValues={ Player="ADDS", Monster="MR" },
	DefaultCharacterIds={},
	RequiredSoundBanks={},
}
