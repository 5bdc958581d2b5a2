-- Attribute definitions shared by every IP (defineAttribute, LuaAttributeDefinitionLoader).
-- Keys must be unique: a duplicate stops the file.

-- Primary attributes (percentile values, IpConfiguration PrimaryAttributes)
defineAttribute{ Key="ATHL", Name="Athleticism", Description="Strength and agility", FullDescription="How strong, quick and fit you are. Used in fights and physical checks.", ValueType="Number", IsSelectable=true }
defineAttribute{ Key="INT", Name="Intelligence", Description="Wits and learning", FullDescription="How quickly you reason and how much you know of forbidden lore.", ValueType="Number", IsSelectable=true }
defineAttribute{ Key="APP", Name="Appearance", Description="Charm and presence", FullDescription="How others see you; helps when talking your way out of trouble.", ValueType="Number", IsSelectable=true }
defineAttribute{ Key="CON", Name="Constitution", Description="Toughness", FullDescription="How much punishment your body can take.", ValueType="Number", IsSelectable=true }

-- Condition
defineAttribute{ Key="HEALTH", Name="Health", Description="Hit points", FullDescription="When your health reaches zero you die.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="SANITY", Name="Sanity", Description="Mental stability", FullDescription="What you have seen wears at your mind. At zero you are lost to madness.", ValueType="Number", IsSelectable=false }

-- Derived and progression
defineAttribute{ Key="ADDS", Name="Adds", Description="Combat bonus", FullDescription="Bonus from attributes above the adds threshold and from equipment.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="LVL", Name="Level", Description="Character level", FullDescription="Rises with adventure points.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="LVLPTS", Name="Level Points", Description="Points to spend", FullDescription="Points gained on levelling up, spent on attributes.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="AP", Name="Adventure Points", Description="Experience", FullDescription="Earned by surviving checks and fights.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="GOLD", Name="Dollars", Description="Money", FullDescription="The value of the coin you carry.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="HITS", Name="Armour", Description="Damage absorbed", FullDescription="Damage your worn armour absorbs.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="DICE", Name="Attack Dice", Description="Weapon dice", FullDescription="Dice your equipped weapons roll.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="DAMAGEVALUEMIN", Name="Minimum Damage", Description="Least damage dealt", FullDescription="The least damage you deal with a winning blow.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="DAMAGEVALUEMAX", Name="Maximum Damage", Description="Damage limit", FullDescription="Damage you deal stays below this value.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="REROLL", Name="Rerolls", Description="Second chances", FullDescription="Saving roll rerolls allowed.", ValueType="Number", IsSelectable=false }

-- Inventory
defineAttribute{ Key="INVBASESIZE", Name="Base Inventory", Description="Base slots", FullDescription="Inventory slots without a backpack.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="INVMAXSIZE", Name="Inventory Size", Description="Total slots", FullDescription="Inventory slots including equipped containers.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="INVCURRSIZE", Name="Inventory Used", Description="Used slots", FullDescription="Inventory slots in use.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="INVSLOTS", Name="Extra Slots", Description="Slots added", FullDescription="Slots this item adds while equipped.", ValueType="Number", IsSelectable=false }

-- Item attributes
defineAttribute{ Key="QTY", Name="Quantity", Description="How many", FullDescription="Number of items in the stack.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="GPV", Name="Value", Description="Value in dollars", FullDescription="Value of one item in dollars.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="STACKSIZE", Name="Stack Size", Description="Items per stack", FullDescription="How many of this item fit in one slot.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="EQUIP", Name="Equipable", Description="Can be equipped", FullDescription="This item can be equipped.", ValueType="Flag", IsSelectable=false }
defineAttribute{ Key="EQUIPD", Name="Equipped", Description="Is equipped", FullDescription="This item is equipped.", ValueType="Flag", IsSelectable=false }
defineAttribute{ Key="WEPN", Name="Weapon", Description="Is a weapon", FullDescription="This item is a weapon.", ValueType="Flag", IsSelectable=false }
defineAttribute{ Key="COIN", Name="Coin", Description="Is money", FullDescription="This item is money.", ValueType="Flag", IsSelectable=false }
defineAttribute{ Key="TREAS", Name="Treasure", Description="Is treasure", FullDescription="This item is treasure to be sold.", ValueType="Flag", IsSelectable=false }
defineAttribute{ Key="ARMR", Name="Armour Piece", Description="Is armour", FullDescription="This item is worn as armour.", ValueType="Flag", IsSelectable=false }
defineAttribute{ Key="WTORSO", Name="Torso", Description="Worn on the torso", FullDescription="This item is worn on the torso.", ValueType="Flag", IsSelectable=false }

-- Monster attributes
defineAttribute{ Key="HP", Name="Hit Points", Description="Monster health", FullDescription="The monster dies at zero.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="SKILL", Name="Skill", Description="Monster fighting skill", FullDescription="Added to the monster's combat roll.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="DMIN", Name="Minimum Damage", Description="Least damage dealt", FullDescription="The least damage the monster deals.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="DMAX", Name="Maximum Damage", Description="Damage limit", FullDescription="Monster damage stays below this value.", ValueType="Number", IsSelectable=false }
defineAttribute{ Key="MR", Name="Monster Rating", Description="Monster strength", FullDescription="Monster health under the standard combat rules.", ValueType="Number", IsSelectable=false }
