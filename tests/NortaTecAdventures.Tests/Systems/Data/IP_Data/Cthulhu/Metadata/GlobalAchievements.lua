eventAchievement{ GroupId="systems_tour", GroupName="Systems Tour", Key="FoundTheDiary", Name="Diarist", Description="Find the diary", Image="", UnlockedDescription="You found the diary" }
globalAchievement{ adventureId="systems_tour", adventureName="Systems Tour", adventureImagePath="" }
