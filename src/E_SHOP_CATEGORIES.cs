/// <summary>
/// Shop categories run 0 to 3, with -1 for none and E_SHOP_MAX, 4, as their count.
/// </summary>
public enum E_SHOP_CATEGORIES
{
	E_SHOP_NOTDEFINED = -1,
	E_SHOP_FIRST_CATEGORIES = 0,
	E_SHOP_MONEY = E_SHOP_FIRST_CATEGORIES,
	E_SHOP_UPGRADES,
	E_SHOP_GADGETS,
	E_SHOP_SPECIAL_ITEMS,
	E_SHOP_MAX,
}
