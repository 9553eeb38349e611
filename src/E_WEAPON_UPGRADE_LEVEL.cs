public enum E_WEAPON_UPGRADE_LEVEL
{
	/// <summary>
	/// The lowest and highest upgrade levels of an owned weapon.
	/// </summary>
	E_WEAPON_LEVEL_1 = 1,
	E_WEAPON_LEVEL_FIVE = CommonData.kWeaponHighestLevel,
}
