public enum E_STORE_ITEM_TYPE
{
	/// <summary>
	/// Regular weapons or app-store items; the count stays last.
	/// </summary>
	E_STORE_ITEM_REGULAR_WEAPON		= 0,
	E_STORE_ITEM_APPSTORE_ITEM		= 1,
	E_STORE_ITEM_TYPE_COUNT			= 2,
	/// <summary>
	/// A small item, which can be dragged from the store onto a slot. The store builds none.
	/// </summary>
	ITEM_SMALL_ITEM,
}
