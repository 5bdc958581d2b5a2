-- Sample adventure "miskatonic" (LuaAdventureLoader). The file name, Id and store item id are the same.
-- Roll tables written after the last itemGenerator{} (here: all) become the adventure's lookup tables.

adventure{
	Id="miskatonic",
	IpId="Cthulhu",
	Name="The Restricted Stacks",
	Description="A forbidden book waits in the library of Miskatonic University.",
	CoverImage="ip:Cover.png",
	TitleImage="ip:Cover.png",
	TopNote="A short investigation",
	AdditionalDescription="Take the tome, listen to the whispers and survive the vault.",
	AdditionalHeader="About",
	AdditionalInfo="Sample adventure",
	Author="NortaTec",
	BardsFolderPath="Bards/Cthulhu",
	SoundStateKey="",
	AdditionalSoundBanks={},
	DisplayIndex=1,
	IsLocked=false,
	Tags={ StartRoomId="library", DefaultDeadRoomId="death", NotFoundRoomId="death", CheaterRoomId="death" },
	Achievements={
		eventAchievement{ GroupId="miskatonic", GroupName="The Restricted Stacks", Key="MISKATONIC_WHISPERS", Name="Keeper of Secrets", Description="Leave the vault alive.", Image="ip:Icon.png", UnlockedDescription="You heard the whispers and kept your mind." },
	},
}

-- The wandering horror of the vault lives in the global object (MonsterExp "global.Shoggoth Spawn").
global{
	Attributes={},
	Tags={},
	Items={
		monster{
			Name="Shoggoth Spawn",
			PluralName="Shoggoth Spawn",
			Description="A heaving mass of eyes and mouths.",
			ImagePath="ip:Monster.png",
			Attributes={ HP={Value=14}, MR={Value=14}, SKILL={Value=55}, DMIN={Value=2}, DMAX={Value=6}, QTY={Value=1} },
			Tags={ WEAPON="Pseudopods", HITSTRINGS="The spawn engulfs you;A mouth bites you;A pseudopod lashes you", MonsterType="Shoggoth" },
			DefeatSoundKey="Monster_Defeat",
			RoundModifiers={},
			Items={ { Name="Rewards", Attributes={ AP={Value=250} } } },
		},
	},
}

rollStringLookup{
	Name="Whispers",
	Description="What the whispers say",
	Config={ NumberOfDie=1, DieType="D6", RollType="Standard" },
	Values={ [1]="Your name", [2]="The date of your death", [3]="A hymn", [4]="A hymn", [5]="Nothing", [6]="Nothing" },
}
rollLookupTable{
	Name="WhisperToll",
	Description="Sanity lost to the whispers",
	Config={ NumberOfDie=1, DieType="D6", RollType="Standard" },
	Values={ [1]=10, [2]=5, [3]=0, [4]=0, [5]=0, [6]=0 },
}

-- The library: take the tome, gather the loose pages (one slot each, more than an investigator has
-- room for), listen to the whispers (event group "Whispers") or go down.
item{ Name="Old Tome", PluralName="Old Tomes", Description="A book bound in something like leather.", ImagePath="ip:Item.png", Attributes={ QTY={Value=1}, GPV={Value=15}, TREAS={Value=1} }, Tags={ Restricted="yes" } }
item{ Name="Loose Page", PluralName="Loose Pages", Description="A page torn from a forbidden book.", ImagePath="ip:Item.png", Attributes={ QTY={Value=30}, GPV={Value=0} } }
room{
	Id="library",
	Name="The Reading Room",
	Description="Green lamps light the empty reading room.",
	FullDescription="A book lies open on the librarian's desk. Somewhere, something whispers.",
	ImagePath="ip:Room.png",
	VisitedDescription="The lamps flicker.",
	VisitedImagePath="ip:Room.png",
	SoundKey="", SoundFxKey="", SoundAmbientKey="",
	RoomTypeId=0,
	DisplayIndex=0,
	Attributes={},
	Tags={},
	EventGroups={
		Room={ Events={
			displayGroup{ Id=1, Name="What do you do?", DisplayIds={ 2, 9, 3, 4 } },
			choice{ Id=2, Name="Take the old tome", NextEventId=5 },
			diceRoll{ Id=3, Name="Listen to the whispers", Description="Roll a die.", Target="room", Attribute="WHISPER", RollConfiguration={ NumberOfDie=1, DieType="D6", RollType="Standard" }, Criteria={ lessThanOrEqualResult{ Value=2, NextEventId=8 } }, NextEventId=1 },
			gotoRoom{ Id=4, Name="Descend to the vault", RoomId="vault" },
			aquireItem{ Id=5, From="room", Target="player", ItemName="Old Tome", Copy=false, Quantity=0, NextEventId=6 },
			queryItem{ Id=6, Target="player", ItemName="Old Tome", ItemAttribute="TREAS", SuccessEventId=7, FailEventId=1 },
			setTag{ Id=7, Target="player", Key="HasTome", Value="yes", NextEventId=1 },
			executeEventGroup{ Id=8, Target="room", EventGroupId="Whispers", NextEventId=1 },
			choice{ Id=9, Name="Gather the loose pages", NextEventId=10 },
			aquireItem{ Id=10, From="room", Target="player", ItemName="Loose Page", Copy=false, Quantity=0, NextEventId=1 },
		} },
		Whispers={ Events={
			setTagFromLookup{ Id=1, Target="room", Key="Whisper", Lookup="Whispers", LookupKeyTarget="room", LookupKeyAttribute="WHISPER", LookupKey=1, NextEventId=2 },
			setTagFromLookup{ Id=2, Target="player", Key="WhisperToll", Lookup="WhisperToll", LookupKeyTarget="room", LookupKeyAttribute="WHISPER", LookupKey=1, NextEventId=3 },
			modifyAttribute{ Id=3, Target="player", Attribute="SANITY", Amount=5, Mode="Subtract", IsPermanent=false, NextEventId=4 },
			completeEventGroup{ Id=4 },
		} },
	},
}

-- The vault: something wanders here. Afterwards sell the treasure, burn a match, and leave.
room{
	Id="vault",
	Name="The Vault",
	Description="Shelves of chained books vanish into the dark.",
	FullDescription="Something large moves between the shelves.",
	ImagePath="ip:Room.png",
	VisitedDescription="The vault is still.",
	VisitedImagePath="ip:Room.png",
	SoundKey="", SoundFxKey="", SoundAmbientKey="",
	RoomTypeId=0,
	DisplayIndex=1,
	Attributes={},
	Tags={},
	EventGroups={ Room={ Events={
		wanderingMonster{ Id=1, Name="Search the vault", Description="Something is coming.", MonsterExp="global.Shoggoth Spawn", MonsterCount=1, SuccessEventId=2, FailEventId=9, FoundEventId=2, NotFoundEventId=2 },
		queryAchievement{ Id=2, Achievement="MISKATONIC_WHISPERS", Criteria={ achievementResult{ Value="MISKATONIC_WHISPERS", NextEventId=3 } }, DefaultNextEventId=4 },
		modifyAttribute{ Id=3, Target="player", Attribute="AP", Amount=100, Mode="Add", IsPermanent=true, NextEventId=4 },
		unaquireItem{ Id=4, TargetExp="player", ItemsExp="Matches", Mode="Quantity", Action="Discard", Quantity=1, ResultTargetExp="room", ResultAttribute="MATCHESUSED", NextEventId=5 },
		cashOutItems{ Id=5, OnlyTreasure=true, NextEventId=6 },
		achievement{ Id=6, Key="MISKATONIC_WHISPERS", NextEventId=7 },
		completeAdventure{ Id=7, Status="Success" },
		completeAdventure{ Id=9, Status="Party_Wiped" },
	} } },
}

room{
	Id="death",
	Name="The End",
	Description="The whispers take you.",
	FullDescription="Your story ends here.",
	ImagePath="ip:Room.png",
	SoundKey="", SoundFxKey="", SoundAmbientKey="",
	Attributes={ IGNOREDEAD={Value=1} },
	Tags={},
	EventGroups={ Room={ Events={
		choice{ Id=1, Name="Your story ends here", NextEventId=2 },
		completeAdventure{ Id=2, Status="Player_Died" },
	} } },
}
