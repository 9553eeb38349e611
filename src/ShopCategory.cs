/*
 * A lazily created singleton that caches four localised shop category names. It maps category IDs
 * to those names, and weapon or extra-store item IDs to categories.
 */
using UnityEngine;

public class ShopCategory
{
	private string STR_CATEGORY_1;
	private string STR_CATEGORY_2;
	private string STR_CATEGORY_3;
	private string STR_CATEGORY_4;

	/// <summary>
	/// Private, so the only instance comes from I, and the four strings are read once, on that
	/// first access.
	/// </summary>
	private ShopCategory ()
	{
		STR_CATEGORY_1 = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_CATEGORY_1);
		STR_CATEGORY_2 = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_CATEGORY_2);
		STR_CATEGORY_3 = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_CATEGORY_3);
		STR_CATEGORY_4 = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_CATEGORY_4);
	}

	private static ShopCategory _instance = null;
	public static ShopCategory I {
		get {
			if (_instance == null) {
				_instance = new ShopCategory ();
			}
			return _instance;
		}
	}

	public string GetName (E_SHOP_CATEGORIES categoryid)
	{
		switch (categoryid) {
		case E_SHOP_CATEGORIES.E_SHOP_UPGRADES:
			return STR_CATEGORY_1;
		case E_SHOP_CATEGORIES.E_SHOP_GADGETS:
			return STR_CATEGORY_2;
		case E_SHOP_CATEGORIES.E_SHOP_SPECIAL_ITEMS:
			return STR_CATEGORY_3;
		case E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES:
			return STR_CATEGORY_4;
		}
		// Categories without a cached string, such as E_SHOP_NOTDEFINED, return "Undefined "
		// followed by the enum's name.
		return "Undefined "+categoryid;
	}

	/// <summary>
	/// Six weapon IDs map to upgrades and fifteen to gadgets. Any other weapon falls to
	/// E_SHOP_NOTDEFINED, which GetName turns into an Undefined label.
	/// </summary>
	public E_SHOP_CATEGORIES GetCategory (E_WEAPON_TYPES weaponid)
	{
		switch (weaponid) {
		case E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER:
		case E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY:
		case E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER:
		case E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS:
		case E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER:
		case E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE:
			return E_SHOP_CATEGORIES.E_SHOP_UPGRADES;

		case E_WEAPON_TYPES.E_WEAPON_NORMAL:
		case E_WEAPON_TYPES.E_WEAPON_SEEDSAC:
		case E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER:
		case E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON:
		case E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH:
		case E_WEAPON_TYPES.E_WEAPON_SNOW_PP:
		case E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET:
		case E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK:
		case E_WEAPON_TYPES.E_WEAPON_MAXI_ME:
		case E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP:
		case E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY:
		case E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN:

		case E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB:
		case E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER:
		case E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE:
			return E_SHOP_CATEGORIES.E_SHOP_GADGETS;
		default:
			return E_SHOP_CATEGORIES.E_SHOP_NOTDEFINED;
				
		}
	}

	/// <summary>
	/// Every extra store item lands in E_SHOP_FIRST_CATEGORIES, whatever the argument.
	/// </summary>
	public E_SHOP_CATEGORIES GetCategory (E_EXTRA_STORE_ITEMS_TYPE itemid)
	{
		E_EXTRA_STORE_ITEMS_TYPE itid = itemid;

		return E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES;
	}

}
