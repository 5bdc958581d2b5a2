bard{ Name="Old Tom", Description="Tells it as he heard it", ImagePath="", DisplayIndex=1 }
bardRoom{ Id="hall", EventGroups={ Room={ Events={
	bardText{ Id=1, Text="They searched the hall and heard <<sound>>.", Replacements={ sound={ "a drowned bell" } }, NextEventId=2147483647 },
} } } }
bardRoom{ Id="exit", EventGroups={ Room={ Events={
	bardText{ Id=1, Text="At dawn they walked away.", NextEventId=2147483647 },
} } } }
