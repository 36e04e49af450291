/// <summary>
/// The place an item popup opens from; the lobby's equip slots use LobbyEquipHero.
/// </summary>
public enum ItemPopupType
{
	Info,
	Inventory,
	EquipHero,
	EquipInventory,
	EquipInfo,
	LobbyEquipHero,
	Sell,
	Enhance,
	Combine,
	Evolve,
}
