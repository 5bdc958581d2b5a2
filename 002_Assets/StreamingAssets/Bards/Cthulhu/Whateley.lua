-- Bard script for the Cthulhu sample adventures (LuaBardScriptLoader), read from the adventures'
-- BardsFolderPath. One bardRoom per adventure room, matched by room Id when the log leaves it.
-- Criteria calls are taken by the next query{}; every path ends on 2147483647.
-- Text: {player:Name} is an expression, <<key>> picks one of Replacements[key] at random.

bard{ Name="Old Whateley", Description="A drunk who swears he saw it all.", ImagePath="ip:Icon.png", DisplayIndex=0 }

bardRoom{ Id="harbour", EventGroups={ Room={ Events={
	randomChoice{ Id=1, EventIds={ 2, 3 } },
	bardText{ Id=2, Text="{player:Name} walked the <<mood>> docks of Innsmouth.", Replacements={ mood={ "fog-bound", "rotting", "silent" } }, NextEventId=2147483647 },
	bardText{ Id=3, Text="The fishermen watched {player:Name} with their unblinking eyes.", Replacements={}, NextEventId=2147483647 },
} } } }

bardRoom{ Id="warehouse", EventGroups={ Room={ Events={
	query{ Id=1, Target="player", Attribute="HEALTH", Criteria={ rangeResult{ Min=1, Max=5, NextEventId=2 }, greaterThanResult{ Value=5, NextEventId=3 } }, DefaultNextEventId=4 },
	bardText{ Id=2, Text="{player:Name} crawled out of the warehouse, bleeding.", Replacements={}, NextEventId=2147483647 },
	bardText{ Id=3, Text="{player:Name} left the warehouse without a scratch.", Replacements={}, NextEventId=2147483647 },
	bardText{ Id=4, Text="Nobody saw {player:Name} leave the warehouse.", Replacements={}, NextEventId=2147483647 },
} } } }

bardRoom{ Id="chapel", EventGroups={ Room={ Events={
	query{ Id=1, Target="player", Attribute="SANITY", Criteria={ lessThanResult{ Value=40, NextEventId=2 } }, DefaultNextEventId=3 },
	bardText{ Id=2, Text="What {player:Name} read in the chapel still haunts <<them>>.", Replacements={ them={ "their dreams", "their every night" } }, NextEventId=2147483647 },
	bardText{ Id=3, Text="{player:Name} read the inscription and laughed it off.", Replacements={}, NextEventId=2147483647 },
} } } }

bardRoom{ Id="library", EventGroups={ Room={ Events={
	query{ Id=1, Target="room", Attribute="WHISPER", Criteria={ singleResult{ Value=1, NextEventId=2 } }, DefaultNextEventId=3 },
	bardText{ Id=2, Text="The whispers spoke the name of {player:Name}.", Replacements={}, NextEventId=2147483647 },
	bardText{ Id=3, Text="{player:Name} searched the reading room.", Replacements={}, NextEventId=2147483647 },
} } } }

bardRoom{ Id="vault", EventGroups={ Room={ Events={
	queryItem{ Id=1, Target="player", ItemName="Old Tome", SuccessEventId=2, FailEventId=3 },
	bardText{ Id=2, Text="{player:Name} fled the vault clutching the forbidden tome.", Replacements={}, NextEventId=2147483647 },
	bardText{ Id=3, Text="{player:Name} left the vault empty-handed, and alive.", Replacements={}, NextEventId=2147483647 },
} } } }
