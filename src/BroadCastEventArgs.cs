/// <summary>
/// Event arguments carrying only the event type, as built by InvokeBroadCastEvent.
/// </summary>
public class BroadCastEventArgs : BaseEventArgs
{

	public BroadCastEventArgs(E_EVENT_TYPES _type) : base(_type)
	{

	}

}//end BroadCastEventArgs
