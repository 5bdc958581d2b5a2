-- A short adventure whose rooms between them reach every adventure event type.
adventure{
	Id="systems_tour", IpId="Cthulhu", Name="Systems Tour", Description="A night in the old Marsh house",
	BardsFolderPath="Bards/systems_tour", AdditionalSoundBanks={},
	Tags={ StartRoomId="hall", DefaultDeadRoomId="grave" },
}

global{
	Name="global",
	Items={
		monster{ Name="Deep One", Attributes={ HP={Value=4}, SKILL={Value=10}, DMIN={Value=1}, DMAX={Value=3}, QTY={Value=1} },
			Tags={ WEAPON="claws", HITSTRINGS="It rakes you" } },
	},
}

item{ Name="Diary", Attributes={ QTY={Value=1} } }
item{ Name="Coins", Attributes={ QTY={Value=10}, GPV={Value=1}, COIN={Value=1} } }
item{ Name="Idol", Attributes={ QTY={Value=1}, GPV={Value=3}, TREAS={Value=1} } }
room{
	Id="hall", Name="Hall", Description="A dusty hall",
	EventGroups={
		Room={ Events={
			displayGroup{ Id=1, DisplayIds={2,3,4,5,6} },
			choice{ Id=2, Name="Search the hall", NextEventId=10 },
			gotoRoom{ Id=3, Name="Go down to the cellar", RoomId="cellar" },
			gotoRoom{ Id=4, Name="Open the vault", RoomId="vault" },
			savingRoll{ Id=5, Name="Climb the broken stair", Attribute="ATHL", Difficulty="NORMAL", Level=2,
				SuccessEventId=1, FailEventId=1, RollConfiguration={ NumberOfDie=1, DieType="Percentile", RollType="Standard" } },
			gotoRoom{ Id=6, Name="Leave the house", RoomId="exit" },
			modifyAttribute{ Id=10, Target="player", Attribute="CLUES", Amount=1, Mode="Add", NextEventId=11 },
			setTag{ Id=11, Target="player", Key="Mood", Value="Curious", NextEventId=12 },
			setTagFromLookup{ Id=12, Target="room", Key="Omen", Lookup="Omens", LookupKey=2, NextEventId=13 },
			query{ Id=13, Target="player", Attribute="CLUES", Criteria={ rangeResult{ Min=1, Max=99, NextEventId=14 } }, DefaultNextEventId=99 },
			aquireItem{ Id=14, From="room", Target="player", ItemName="Diary", Quantity=0, NextEventId=15 },
			queryItem{ Id=15, Target="player", ItemName="Diary", SuccessEventId=16, FailEventId=99 },
			achievement{ Id=16, Key="FoundTheDiary", NextEventId=17 },
			queryAchievement{ Id=17, Achievement="FoundTheDiary", Criteria={ achievementResult{ Value=1, NextEventId=18 } }, DefaultNextEventId=18 },
			aquireItem{ Id=18, From="room", Target="player", ItemName="Coins", Quantity=0, NextEventId=19 },
			queryCoinValueEvent{ Id=19, TargetExp="player", Criteria=greaterThanOrEqualResult{ Value=10, NextEventId=20 }, DefaultNextEventId=99 },
			divideGold{ Id=20, Amount=1, NextEventId=21 },
			aquireItem{ Id=21, From="room", Target="player", ItemName="Idol", Quantity=0, NextEventId=22 },
			cashOutItems{ Id=22, OnlyTreasure=true, NextEventId=23 },
			unaquireItem{ Id=23, TargetExp="player", ItemsExp="Diary", Mode="Quantity", Action="DropInRoom", Quantity=1, NextEventId=24 },
			diceRoll{ Id=24, InputRequired=false, Target="player", Attribute="LASTROLL", RollConfiguration={ NumberOfDie=2, DieType="D6", RollType="Standard" },
				Criteria={ rangeResult{ Min=2, Max=12, NextEventId=25 } }, NextEventId=99 },
			deadCheck{ Id=25, Target="player", AliveEventId=26, DeadEventId=99 },
			executeEventGroup{ Id=26, Target="room", EventGroupId="Whispers", NextEventId=27 },
			wanderingMonster{ Id=27, InputRequired=false, MonsterExp="global.Nobody", MonsterCount=1,
				SuccessEventId=99, FailEventId=99, FoundEventId=99, NotFoundEventId=1 },
			completeAdventure{ Id=99, Status="Player_Died" },
		} },
		Whispers={ Events={
			modifyAttribute{ Id=1, Target="player", Attribute="SANITY", Amount=-1, Mode="Add", NextEventId=2 },
			completeEventGroup{ Id=2 },
		} },
	},
}

room{
	Id="cellar", Name="Cellar", Description="Something moves in the dark",
	Items={
		monster{ Name="Ghoul", Attributes={ HP={Value=6}, SKILL={Value=10}, DMIN={Value=3}, DMAX={Value=5}, QTY={Value=1} },
			Tags={ WEAPON="claws", HITSTRINGS="It bites you" }, Items={ { Name="Rewards", Attributes={ AP={Value=25} } } } },
	},
	EventGroups={
		Room={ Events={
			combat{ Id=1, Name="Fight the ghoul", SuccessEventId=2, FailEventId=5 },
			wanderingMonster{ Id=2, Name="Something else stirs", MonsterExp="global.Deep One", MonsterCount=1,
				SuccessEventId=3, FailEventId=5, FoundEventId=3, NotFoundEventId=3 },
			gotoRoom{ Id=3, Name="Back upstairs", RoomId="hall" },
			deadCheck{ Id=5, Target="player", AliveEventId=3, DeadEventId=6 },
			completeAdventure{ Id=6, Status="Player_Died" },
		} },
	},
}

item{ Name="Silver Locket", Attributes={ QTY={Value=1}, GPV={Value=5}, TREAS={Value=1} } }
itemGenerator{
	Name="Chest", NothingText="The chest is empty", SingleItemListHeader="You find", MultipleItemListHeader="You find",
	ContinueText="Take it", DefaultEventGroup="Main",
	EventGroups={ Main={ Events={
		aquireItem{ Id=1, From="generator", Target="generated", ItemName="Silver Locket", Copy=true, Quantity=1, NextEventId=2 },
		completeEventGroup{ Id=2 },
	} } },
}

itemGenerator{
	Name="Purse", NothingText="Nothing", SingleItemListHeader="You find", MultipleItemListHeader="You find",
	ContinueText="Take it", DefaultEventGroup="Main",
	EventGroups={ Main={ Events={
		diceRoll{ Id=1, InputRequired=false, Target="generator", Attribute="CoinCount",
			RollConfiguration={ NumberOfDie=2, DieType="D6", RollType="Standard" }, Criteria={}, NextEventId=2 },
		setTag{ Id=2, Target="generator", Key="TreasureType", Value="Gold", NextEventId=3 },
		completeEventGroup{ Id=3 },
	} } },
}

room{
	Id="vault", Name="Vault", Description="An iron-bound chest",
	EventGroups={
		Room={ Events={
			generateItems{ Id=1, Generator="Chest", Target="player", Description="The chest creaks open", NextEventId=2 },
			gotoRoom{ Id=2, Name="Back to the hall", RoomId="hall" },
		} },
	},
}

room{
	Id="exit", Name="Front Door", Description="The night air",
	EventGroups={
		Room={ Events={
			displayGroup{ Id=1, DisplayIds={2,3,4} },
			completeAdventure{ Id=2, Name="Walk away", Status="Success" },
			completeAdventure{ Id=3, Name="Walk into the sea", Status="Player_Died" },
			completeAdventure{ Id=4, Name="Lead everyone into the sea", Status="Party_Wiped" },
		} },
	},
}

room{
	Id="grave", Name="Grave", Description="Your story ends here", Attributes={ IGNOREDEAD={Value=1} },
	EventGroups={
		Room={ Events={
			completeAdventure{ Id=1, Status="Player_Died" },
		} },
	},
}

rollStringLookup{ Name="Omens", Config={ NumberOfDie=1, DieType="D6", RollType="Standard" }, Values={ [1]="a raven", [2]="a drowned bell" } }
