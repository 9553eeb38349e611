public enum E_WEAPON_LEVEL_ORDERED
{
	/// <summary>
	/// Number of upgrade levels a gadget's statistics are kept for (CommonData.kWeaponHighestLevel).
	/// </summary>
	E_LEVEL_COUNT = CommonData.kWeaponHighestLevel,
}
