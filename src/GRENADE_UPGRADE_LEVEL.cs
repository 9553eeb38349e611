public enum GRENADE_UPGRADE_LEVEL
{
	/// <summary>
	/// From this upgrade level on, the grenade launcher throws the grenade of religious
	/// significance (GrenadeRS) instead of the grenade bomb: the top level.
	/// </summary>
	E_GRENADE_TO_RELIGIOUS = CommonData.kWeaponHighestLevel,
}
