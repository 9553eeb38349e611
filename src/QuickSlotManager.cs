/// <summary>
/// Keeps the weapon id of the active quick slot; -1 while none is active.
/// </summary>
public class QuickSlotManager
{
	public static int sActiveWeaponId = -1;
}
