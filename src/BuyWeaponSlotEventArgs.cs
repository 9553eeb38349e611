/// <summary>
/// Broadcast event arguments that also carry a slot id, which is -1 by default.
/// </summary>
public class BuyWeaponSlotEventArgs : BroadCastEventArgs
{
	public int miSlotid = -1;

	public BuyWeaponSlotEventArgs(E_EVENT_TYPES _type, int _slot) : base(_type) 
	{
		miSlotid = _slot;
	}

}//end BuyWeaponSlotEventArgs
