-- Character creation tables (rollLookup, keyed by Name): Height in inches and Weight in pounds by 3d6.
rollLookup{
	Name="Height",
	Description="Height in inches",
	Config={ NumberOfDie=3, DieType="D6", RollType="Standard" },
	Values={ [3]=60, [4]=61, [5]=62, [6]=63, [7]=64, [8]=65, [9]=66, [10]=67, [11]=68, [12]=69, [13]=70, [14]=71, [15]=72, [16]=73, [17]=74, [18]=75 },
}
rollLookup{
	Name="Weight",
	Description="Weight in pounds",
	Config={ NumberOfDie=3, DieType="D6", RollType="Standard" },
	Values={ [3]=110, [4]=115, [5]=120, [6]=125, [7]=130, [8]=135, [9]=140, [10]=145, [11]=150, [12]=155, [13]=160, [14]=165, [15]=170, [16]=175, [17]=180, [18]=190 },
}
