-- Sample adventure "innsmouth" (LuaAdventureLoader). The file name, Id and store item id are the same.
-- item{}/dMonster{} calls belong to the next room{} or itemGenerator{}; roll tables written before an
-- itemGenerator{} belong to it. Every room starts with an input event with Id 1.

adventure{
	Id="innsmouth",
	IpId="Cthulhu",
	Name="Shadow over the Harbour",
	Description="Something stirs in the warehouses of Innsmouth.",
	CoverImage="ip:Cover.png",
	TitleImage="ip:Cover.png",
	TopNote="A short investigation",
	AdditionalDescription="Search the docks, sneak into the warehouse and read what is written in the chapel.",
	AdditionalHeader="About",
	AdditionalInfo="Sample adventure",
	Author="NortaTec",
	BardsFolderPath="Bards/Cthulhu",
	SoundStateKey="",
	AdditionalSoundBanks={},
	DisplayIndex=0,
	IsLocked=false,
	Tags={ StartRoomId="harbour", DefaultDeadRoomId="death", NotFoundRoomId="death", CheaterRoomId="death" },
	Achievements={
		eventAchievement{ GroupId="innsmouth", GroupName="Shadow over the Harbour", Key="INNSMOUTH_DEEP_ONE", Name="Deep One Slayer", Description="Defeat the Deep One in the warehouse.", Image="ip:Icon.png", UnlockedDescription="The thing from the water will not rise again." },
	},
}

global{
	Name="global",
	Attributes={ DOOM={Value=0} },
	Tags={},
}

-- The docks: loose matches and a few dollars lie about.
item{ Name="Matches", PluralName="Matches", Description="A box of matches.", ImagePath="ip:Item.png", Attributes={ QTY={Value=2}, GPV={Value=0.1}, STACKSIZE={Value=10} } }
item{ Name="Dollars", PluralName="Dollars", Description="Crumpled dollar bills.", ImagePath="ip:Item.png", Attributes={ QTY={Value=6}, GPV={Value=1}, COIN={Value=1} } }
room{
	Id="harbour",
	Name="The Harbour",
	Description="Fog rolls over the rotting piers of Innsmouth.",
	FullDescription="Fishing boats rock against the piers. Nobody is about, yet you feel watched.",
	ImagePath="ip:Room.png",
	VisitedDescription="The fog is thicker now.",
	VisitedImagePath="ip:Room.png",
	SoundKey="", SoundFxKey="", SoundAmbientKey="",
	RoomTypeId=0,
	DisplayIndex=0,
	Attributes={},
	Tags={},
	EventGroups={ Room={ Events={
		displayGroup{ Id=1, Name="What do you do?", DisplayIds={ 2, 3 } },
		choice{ Id=2, Name="Search the docks", NextEventId=4 },
		gotoRoom{ Id=3, Name="Enter the warehouse", RoomId="warehouse" },
		aquireItem{ Id=4, From="room", Target="player", ItemName="Matches", Copy=false, Quantity=0, NextEventId=5 },
		aquireItem{ Id=5, From="room", Target="player", ItemName="Dollars", Copy=false, Quantity=0, NextEventId=6 },
		setTag{ Id=6, Target="player", Key="SearchedDocks", Value="yes", NextEventId=7 },
		modifyAttribute{ Id=7, Target="global", Attribute="DOOM", Amount=1, Mode="Add", IsPermanent=false, NextEventId=8 },
		gotoRoom{ Id=8, Name="Enter the warehouse", RoomId="warehouse" },
	} } },
}

-- Crate contents (item generator "Crates"): a d6 picks the item by name.
item{ Name="Bandages", PluralName="Bandages", Description="Clean linen bandages.", ImagePath="ip:Item.png", Attributes={ QTY={Value=2}, GPV={Value=1}, STACKSIZE={Value=10} } }
item{ Name="Dollars", PluralName="Dollars", Description="A roll of dollar bills.", ImagePath="ip:Item.png", Attributes={ QTY={Value=5}, GPV={Value=1}, COIN={Value=1} } }
item{ Name="Brass Idol", PluralName="Brass Idols", Description="A squat idol of a thing with tentacles.", ImagePath="ip:Item.png", Attributes={ QTY={Value=1}, GPV={Value=20}, TREAS={Value=1} } }
rollStringLookup{
	Name="CrateContents",
	Description="What a crate holds",
	Config={ NumberOfDie=1, DieType="D6", RollType="Standard" },
	Values={ [1]="Bandages", [2]="Bandages", [3]="Dollars", [4]="Dollars", [5]="Brass Idol", [6]="Brass Idol" },
}
itemGenerator{
	Name="Crates",
	NothingText="The crate is empty.",
	SingleItemListHeader="Inside the crate you find...",
	MultipleItemListHeader="Inside the crate you find...",
	ContinueText="Take it",
	PlayGeneratedItemSound=false,
	DefaultEventGroup="Main",
	EventGroups={ Main={ Events={
		diceRoll{ Id=1, Name="Search the crate", Description="Roll to see what the crate holds.", Target="generator", Attribute="CrateRoll", RollConfiguration={ NumberOfDie=1, DieType="D6", RollType="Standard" }, Criteria={}, NextEventId=2 },
		setTagFromLookup{ Id=2, Target="generator", Key="ItemName", Lookup="CrateContents", LookupKeyTarget="generator", LookupKeyAttribute="CrateRoll", LookupKey=1, NextEventId=3 },
		aquireItem{ Id=3, From="generator", Target="generated", ItemNameTarget="generator", ItemNameKey="ItemName", Copy=true, Quantity=0, NextEventId=4 },
		completeEventGroup{ Id=4 },
	} } },
}

-- The warehouse: sneak past (saving roll) and loot a crate, or fight the Deep One.
dMonster{
	Name="Deep One",
	PluralName="Deep Ones",
	Description="A scaled, gilled thing that walks like a man.",
	ImagePath="ip:Monster.png",
	Attributes={ HP={Value=8}, MR={Value=8}, SKILL={Value=40}, DMIN={Value=1}, DMAX={Value=4}, QTY={Value=1} },
	Tags={ WEAPON="Claws", HITSTRINGS="The Deep One claws you;The Deep One bites you;The Deep One slams into you", MonsterType="DeepOne" },
	DefeatSoundKey="Monster_Defeat",
	RoundModifiers={ [1]={ Attributes={ SKILL={Value=45} } } },
	Items={ { Name="Rewards", Attributes={ AP={Value=100} } } },
}
room{
	Id="warehouse",
	Name="The Warehouse",
	Description="Crates stamped with strange sigils fill the dark warehouse.",
	FullDescription="A hunched figure guards the crates, breathing wetly.",
	ImagePath="ip:Room.png",
	VisitedDescription="The warehouse is silent.",
	VisitedImagePath="ip:Room.png",
	SoundKey="", SoundFxKey="", SoundAmbientKey="",
	RoomTypeId=0,
	DisplayIndex=1,
	Attributes={ REEID={Value=6} },
	Tags={},
	EventGroups={ Room={ Events={
		savingRoll{ Id=1, Name="Sneak past the guard", Description="Stay in the shadows.", Attribute="ATHL", Difficulty="NORMAL", Level=1, SuccessEventId=2, FailEventId=3, ResultTarget="room", ResultAttribute="SNEAKROLL", RollConfiguration={ NumberOfDie=1, DieType="Percentile", RollType="Skill" } },
		generateItems{ Id=2, Generator="Crates", GeneratorEventGroup="Main", Description="You prise open a crate.", AllowMagical=false, Target="player", NextEventId=5 },
		combat{ Id=3, Name="Fight the Deep One", Description="It has seen you!", MonsterCount=1, SuccessEventId=4, FailEventId=9 },
		achievement{ Id=4, Key="INNSMOUTH_DEEP_ONE", NextEventId=2 },
		deadCheck{ Id=5, Target="player", AliveEventId=6, DeadEventId=10 },
		gotoRoom{ Id=6, Name="Climb the hill to the chapel", RoomId="chapel" },
		completeAdventure{ Id=9, Status="Party_Wiped" },
		completeAdventure{ Id=10, Status="Player_Died" },
	} } },
}

-- The chapel: an intelligence query, a sanity loss, sharing the money and the way home.
room{
	Id="chapel",
	Name="The Chapel of Dagon",
	Description="An old chapel, its cross replaced by a carved fish.",
	FullDescription="An inscription runs around the altar in a language you almost know.",
	ImagePath="ip:Room.png",
	VisitedDescription="The candles have burnt low.",
	VisitedImagePath="ip:Room.png",
	SoundKey="", SoundFxKey="", SoundAmbientKey="",
	RoomTypeId=0,
	DisplayIndex=2,
	Attributes={},
	Tags={},
	EventGroups={ Room={ Events={
		displayGroup{ Id=1, Name="What do you do?", DisplayIds={ 2, 3 } },
		choice{ Id=2, Name="Read the inscription", NextEventId=4 },
		choice{ Id=3, Name="Hire a boat and leave town", NextEventId=8 },
		query{ Id=4, Target="player", Attribute="INT", Criteria={ greaterThanOrEqualResult{ Value=60, NextEventId=5 }, lessThanResult{ Value=60, NextEventId=6 } }, DefaultNextEventId=6 },
		modifyAttribute{ Id=5, Target="player", Attribute="AP", Amount=50, Mode="Add", IsPermanent=true, NextEventId=1 },
		modifyAttribute{ Id=6, Target="player", Attribute="SANITY", Amount=10, Mode="Subtract", IsPermanent=false, NextEventId=7 },
		deadCheck{ Id=7, Target="player", AliveEventId=1, DeadEventId=11 },
		queryCoinValueEvent{ Id=8, TargetExp="player", Criteria=greaterThanResult{ Value=0, NextEventId=9 }, DefaultNextEventId=10 },
		divideGold{ Id=9, Amount=1, NextEventId=10 },
		completeAdventure{ Id=10, Status="Success" },
		completeAdventure{ Id=11, Status="Player_Died" },
	} } },
}

-- Where a dead investigator ends up (DefaultDeadRoomId); IGNOREDEAD lets the dead enter.
room{
	Id="death",
	Name="The End",
	Description="The darkness takes you.",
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
