// The order follows InitField's drop item prefab list.
public enum DropItemType
{
	Gold,
	Gem01,
	Gem02,
	ItemBox,
}
