public enum E_WIDGET_TOUCH_EVENT_ACTION
{
	/// <summary>
	/// How a HUD weapon item reacts to a touch (CWeaponItem.mWidgetTouchBehaviour): DRAG (1) is the
	/// drag-and-drop gadget, RELSEASE the tap-and-release boost.
	/// </summary>
	E_ONLYTOUCH_FETCHPOSITION,
	E_WIDGETEVENT_DRAG,
	E_WIDGETEVENT_RELSEASE,
}
