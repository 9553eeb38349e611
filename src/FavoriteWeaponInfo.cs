/// <summary>
/// A weapon as the save keeps it, for an owned weapon or a slot: weaponId is -1 for none.
/// </summary>
public struct FavoriteWeaponInfo
{
	public int weaponId;
	public int numberOfAmmo;
	public int mUpgradeLevel;

	public FavoriteWeaponInfo(int aWeaponId, int aNumberOfAmmo, int aUpgradeLevel)
	{
		weaponId = aWeaponId;
		numberOfAmmo = aNumberOfAmmo;
		mUpgradeLevel = aUpgradeLevel;
	}
}
