/// <summary>
/// Weapon button states 0 to 3; the final member, 4, marks the end of the range.
/// </summary>
internal enum E_WEAPON_BUTTON_STATE
{
	E_WEAPON_BUTTON_ON_IDLE = 0,
	E_WEAPON_BUTTON_ON_PRESS,
	E_WEAPON_BUTTON_ON_DISABLED,
	E_WEAPON_BUTTON_PLACEHOLDER,
	E_WEAPON_BUTTON_STATES_END,
}
