/*
 * Base event arguments holding the event type they were raised for.
 */
using System;



public class BaseEventArgs : EventArgs
{
	public E_EVENT_TYPES mtype;


	public BaseEventArgs(E_EVENT_TYPES _type)
	{
		mtype = _type;
	}

}//end BaseEventArgs
