public enum E_SPECIAL_ITEM
{
	/// <summary>
	/// Slots of WeaponInfo.childWeapon; E_SPECIAL_ITEM_NUM is their count.
	/// </summary>
	E_SPECIAL_GRENADE_RS,
	E_SPECIAL_ITEM_NUM,
}
