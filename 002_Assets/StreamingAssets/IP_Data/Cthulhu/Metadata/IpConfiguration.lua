-- Configuration of the IP "Cthulhu" (ipconfiguration, DataPersistanceSystem.LoadIpConfiguration).
ipconfiguration{
	IpId="Cthulhu",
	Name="Call of the Deep",
	AdventureAttributeGroups={
		PrimaryAttributes={ "ATHL", "INT", "APP", "CON" },
		AddsAttributes={ "ATHL", "CON" },
		DifficultyAttributes={ "ATHL", "INT", "APP" },
		DeathCheckAttributes={ "HEALTH", "SANITY" },
		MonsterDeathCheckAttributes={ "HP" },
	},
	-- level = key, AP needed = value; ascending, contiguous from 1
	LevelToAPTable={ [1]=0, [2]=500, [3]=1200, [4]=2100, [5]=3200, [6]=4500, [7]=6000, [8]=7700, [9]=9600, [10]=11700 },
	AddsOverValue=50,
	-- key = priority (processors run in ascending order)
	CombatProcessors={
		[1]="CthulhuStandardRoundAttackProcessor",
		[2]="CthulhuCombatDamageRoundProcessor",
		[3]="CthulhuApplyDamageRoundProcessor",
		[4]="PlayMonsterDefeatSoundsRoundProcessor",
		[5]="CthulhuCombatCompleteCheckRoundProcessor",
	},
	-- saving roll: roll needed = difficulty - attribute (clamped 5..95)
	DifficultyValues={ NORMAL=100, MEDIUM=120, HARD=140 },
	CombatValues={ Player="ATHL", Monster="SKILL" },
	DefaultCharacterIds={ "6f1c2a9e-3b7d-4e51-9a0c-1d2e3f405161", "8a2b3c4d-5e6f-4a7b-8c9d-0e1f2a3b4c5d" },
	RequiredSoundBanks={},
}
