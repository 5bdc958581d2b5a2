-- The lobby merchant (merchant, LuaLoadItem<Merchant>). Items are plain tables: no event groups.
merchant{
	Id="arkham_general_store",
	Name="Arkham General Store",
	Description="Lamps, rope and the odd revolver, no questions asked.",
	ImagePath="ip:Icon.png",
	BuyEquipmentForPercent=0.5,
	BuyTreasureForPercent=1,
	ItemsToSell={
		{ Name="Lantern", PluralName="Lanterns", Description="A brass oil lantern.", ImagePath="ip:Item.png", Attributes={ QTY={Value=1}, GPV={Value=5}, EQUIP={Value=1} } },
		{ Name="Revolver", PluralName="Revolvers", Description="A .38 revolver.", ImagePath="ip:Item.png", Attributes={ QTY={Value=1}, GPV={Value=25}, EQUIP={Value=1}, WEPN={Value=1}, DICE={Value=1} } },
		{ Name="Bandages", PluralName="Bandages", Description="Clean linen bandages.", ImagePath="ip:Item.png", Attributes={ QTY={Value=3}, GPV={Value=1}, STACKSIZE={Value=10} } },
	},
}
