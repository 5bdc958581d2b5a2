defineAttribute{ Key="ATHL", Name="Athleticism", ValueType="Number", IsSelectable=true }
defineAttribute{ Key="INT", Name="Intelligence", ValueType="Number", IsSelectable=true }
defineAttribute{ Key="CON", Name="Constitution", ValueType="Number", IsSelectable=true }
defineAttribute{ Key="HEALTH", Name="Health", ValueType="Number" }
defineAttribute{ Key="SANITY", Name="Sanity", ValueType="Number" }
defineAttribute{ Key="ADDS", Name="Adds", ValueType="Number" }
defineAttribute{ Key="LVL", Name="Level", ValueType="Number" }
defineAttribute{ Key="LVLPTS", Name="Level Points", ValueType="Number" }
defineAttribute{ Key="AP", Name="Adventure Points", ValueType="Number" }
defineAttribute{ Key="GOLD", Name="Dollars", ValueType="Number" }
defineAttribute{ Key="DAMAGEVALUEMIN", Name="Minimum Damage", ValueType="Number" }
defineAttribute{ Key="DAMAGEVALUEMAX", Name="Maximum Damage", ValueType="Number" }
defineAttribute{ Key="INVBASESIZE", Name="Base Inventory", ValueType="Number" }
defineAttribute{ Key="QTY", Name="Quantity", ValueType="Number" }
defineAttribute{ Key="GPV", Name="Value", ValueType="Number" }
defineAttribute{ Key="COIN", Name="Coin", ValueType="Flag" }
defineAttribute{ Key="TREAS", Name="Treasure", ValueType="Flag" }
defineAttribute{ Key="HP", Name="Hit Points", ValueType="Number" }
defineAttribute{ Key="SKILL", Name="Skill", ValueType="Number" }
defineAttribute{ Key="DMIN", Name="Minimum Damage", ValueType="Number" }
defineAttribute{ Key="DMAX", Name="Maximum Damage", ValueType="Number" }
defineAttribute{ Key="CLUES", Name="Clues", ValueType="Number" }
