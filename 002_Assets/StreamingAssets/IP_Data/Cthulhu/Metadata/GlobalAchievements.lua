-- Achievements per adventure of the IP (LuaGlobalAchievementsLoader.LoadGlobalAchievement):
-- the achievements written before a globalAchievement call belong to that adventure.
eventAchievement{ GroupId="innsmouth", GroupName="Shadow over the Harbour", Key="INNSMOUTH_DEEP_ONE", Name="Deep One Slayer", Description="Defeat the Deep One in the warehouse.", Image="ip:Icon.png", UnlockedDescription="The thing from the water will not rise again." }
attributeAchievement{ GroupId="innsmouth", GroupName="Shadow over the Harbour", Key="INNSMOUTH_KILLS", Name="Harbour Cleaner", Description="Defeat a creature of the deep.", Image="ip:Icon.png", UnlockedDescription="The docks are a little safer.", Target="User", Attribute="KillCount.DeepOne", Amount=1 }
globalAchievement{ adventureId="innsmouth", adventureName="Shadow over the Harbour", adventureImagePath="ip:Cover.png" }

eventAchievement{ GroupId="miskatonic", GroupName="The Restricted Stacks", Key="MISKATONIC_WHISPERS", Name="Keeper of Secrets", Description="Leave the vault alive.", Image="ip:Icon.png", UnlockedDescription="You heard the whispers and kept your mind." }
itemAchievement{ GroupId="miskatonic", GroupName="The Restricted Stacks", Key="MISKATONIC_TOME", Name="Book Thief", Description="Carry the old tome.", Image="ip:Icon.png", UnlockedDescription="The librarian will not be pleased.", Criteria={ tagCriteria{ Tag="Restricted", Value="yes" }, attributeCriteria{ Attribute="TREAS", Value=1, Compare="GreaterOrEqualTo" } } }
globalAchievement{ adventureId="miskatonic", adventureName="The Restricted Stacks", adventureImagePath="ip:Cover.png" }
