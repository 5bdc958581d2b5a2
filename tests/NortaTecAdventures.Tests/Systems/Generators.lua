-- An item generator for the rules tests: jewels whose rolled gem is not in the Jewels set.
adventure{ Id="generators", Name="Generators", Tags={} }

item{ Name="Jewels", Items={} }
rollStringLookup{ Name="Jewel_Red_Dice", Values={ [1]="Gems", [2]="Gems", [3]="Gems", [4]="Gems", [5]="Gems", [6]="Gems" } }
rollStringLookup{ Name="Gems", Values={ [1]="Ruby", [2]="Ruby", [3]="Ruby", [4]="Ruby", [5]="Ruby", [6]="Ruby" } }
itemGenerator{ Name="Jewels", DefaultEventGroup="Main", EventGroups={ Main={ Events={
	setTag{ Id=1, Target="generator", Key="TreasureType", Value="Jewels", NextEventId=2 },
	modifyAttribute{ Id=2, Target="generator", Attribute="JewelCount", Amount=1, Mode="Set", IsPermanent=false, NextEventId=3 },
	completeEventGroup{ Id=3 },
} } } }

