/// <summary>
/// Coin prices of the weapons in the store. Created on first access to Instance. Every method takes
/// a weapon id (an E_WEAPON_TYPES value) and reads the row of kWeaponCosts at the weapon's ordered
/// index.
/// </summary>
public class WeaponCostData
{
	private const int kUNLOCK_COST = 0;
	/// <summary>
	/// Five use costs follow, for upgrade levels 1 to 5.
	/// </summary>
	private const int kUSE_COST_LEVEL_1 = 1;
	/// <summary>
	/// Four upgrade costs follow, for going from level 1 to 2 up to level 4 to 5.
	/// </summary>
	private const int kUPGRADE_COST_LEVEL_1 = 6;

	// One row per E_WEAPON_TYPE_ORDERED entry, in coins:
	// unlock, use at level 1..5, upgrade from level 1..4
	private static int[][] kWeaponCosts = {
		new int[] {1000,  150, 300, 450, 600, 750,   500, 1000, 1500, 2000}, // Mini Me turret
		new int[] {   0,   25,  50,  75, 100, 125,   250,  500,  750, 1000}, // Seed sac
		new int[] { 800,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // GM sunflower
		new int[] { 800,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // GM snapdragon
		new int[] { 600,   75, 150, 225, 300, 375,   300,  600,  900, 1200}, // GM bramble patch
		new int[] { 800,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // Snow plant
		new int[] {1200,  150, 300, 450, 600, 750,   500, 1000, 1500, 2000}, // Gnome beam turret
		new int[] { 500,   75, 150, 225, 300, 375,   300,  600,  900, 1200}, // Clock not work
		new int[] {1500,  200, 400, 600, 800, 1000,  600, 1200, 1800, 2400}, // Maxi Me
		new int[] { 400,   75, 150, 225, 300, 375,   300,  600,  900, 1200}, // Mercury fly trap
		new int[] { 600,   75, 150, 225, 300, 375,   300,  600,  900, 1200}, // Ladybug decoy
		new int[] {1000,  150, 300, 450, 600, 750,   500, 1000, 1500, 2000}, // Mushroom man
		new int[] { 800,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // Well oiled loader
		new int[] { 500,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // Volatile power supply
		new int[] { 600,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // Beam splitter
		new int[] { 600,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // Rubber bullets
		new int[] { 800,  150, 300, 450, 600, 750,   500, 1000, 1500, 2000}, // Fire spewer
		new int[] { 250,   50, 100, 150, 200, 250,   250,  500,  750, 1000}, // Grenade bomb
		new int[] { 600,  100, 200, 300, 400, 500,   400,  800, 1200, 1600}, // Fire tosser
		new int[] {1500,  200, 400, 600, 800, 1000,  600, 1200, 1800, 2400}, // DDT air strike
		new int[] {1000,  150, 300, 450, 600, 750,   500, 1000, 1500, 2000}, // Phoenix stone
	};

	private static WeaponCostData _instance = null;
	public static WeaponCostData Instance {
		get {
			if (_instance == null) {
				_instance = new WeaponCostData ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Maps an E_WEAPON_TYPES value to its E_WEAPON_TYPE_ORDERED index, or -1 for an unknown type.
	/// </summary>
	public static int FindWeaponIndexFrom (int weaponType)
	{
		switch (weaponType) {
		case (int)E_WEAPON_TYPES.E_WEAPON_NORMAL:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MINIME_TURRET;
		case (int)E_WEAPON_TYPES.E_WEAPON_SEEDSAC:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_SEEDSAC;
		case (int)E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_SUNFLOWER;
		case (int)E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_SNAPDRAGON;
		case (int)E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_BRAMBLEPATCH;
		case (int)E_WEAPON_TYPES.E_WEAPON_SNOW_PP:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_SNOW_PP;
		case (int)E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GNOMEBEAM_TURRET;
		case (int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_CLOCK_NOT_WORK;
		case (int)E_WEAPON_TYPES.E_WEAPON_MAXI_ME:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MAXI_ME;
		case (int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MERCURY_FLYTRAP;
		case (int)E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_LADYBUG_DECOY;
		case (int)E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MUSHROOM_MAN;
		case (int)E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_WELL_OILED_LOADER;
		case (int)E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_VOLATILE_POWER_SUPPLY;
		case (int)E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_BEAM_SPLITTER;
		case (int)E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_RUBBER_BULLETS;
		case (int)E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_FIRE_SPEWER;
		case (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GRENADE_BOMB;
		case (int)E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_DDT_AIRSTRIKE;
		case (int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_PHEONIX_STONE;
		case (int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER:
			return (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_FIRE_TOSSER;
		}
		return -1;
	}

	public int GetWeaponUnlockCost (int weaponId)
	{
		return kWeaponCosts[FindWeaponIndexFrom (weaponId)][kUNLOCK_COST];
	}

	/// <summary>
	/// Price of one ammo purchase: the use cost, which the ammo panel shows per ammo;
	/// BuyWeaponWithId multiplies it by the count bought.
	/// </summary>
	public int GetWeaponAmmoCost (int weaponId)
	{
		return GetWeaponUseCost (weaponId);
	}

	/// <summary>
	/// Price of going from upgradeLevel to the next level. Only levels 1 to 4 can be upgraded; any
	/// other level, such as a maxed weapon at 5, costs 0.
	/// </summary>
	public int GetWeaponUpgradeCost (int weaponId, int upgradeLevel)
	{
		if (upgradeLevel < 1 || upgradeLevel >= CommonData.kWeaponHighestLevel) {
			return 0;
		}
		return kWeaponCosts[FindWeaponIndexFrom (weaponId)][kUPGRADE_COST_LEVEL_1 + upgradeLevel - 1];
	}

	/// <summary>
	/// What equipping the weapon costs at its saved upgrade level (the same as
	/// GetWeaponUseCostByLevel).
	/// </summary>
	public int GetWeaponUseCost (int weaponId)
	{
		return GetWeaponUseCostByLevel (weaponId);
	}

	/// <summary>
	/// The use cost for the weapon's saved upgrade level. A locked weapon (level 0, or -1 when the
	/// save has no entry) shows its level 1 price.
	/// </summary>
	public int GetWeaponUseCostByLevel (int weaponId)
	{
		int level = AutoSaveManager.Instance.GetWeaponCurrentLevel (weaponId);
		if (level < 1) {
			level = 1;
		}
		return kWeaponCosts[FindWeaponIndexFrom (weaponId)][kUSE_COST_LEVEL_1 + level - 1];
	}
}
