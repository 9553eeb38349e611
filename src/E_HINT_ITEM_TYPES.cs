/// <summary>
/// Six hint item kinds numbered 0 to 5 in declared order.
/// </summary>
public enum E_HINT_ITEM_TYPES
{
	E_HINT_ITEM_EQUIP1 = 0,
	E_HINT_ITEM_EQUIP2,
	E_HINT_ITEM_EQUIP3,
	E_HINT_ITEM_STORE1,
	E_HINT_ITEM_STORE2,
	E_HINT_ITEM_LADYBUG,
}
