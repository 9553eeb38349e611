/// <summary>
/// Four profile kinds numbered 0 to 3 in declared order.
/// </summary>
public enum E_Profile_Type
{
	E_Profile_Type_FACEBOOK,
	E_Profile_Type_TWITTER,
	E_Profile_Type_OPENFEINT,
	E_Profile_Type_GAMECENTER,
}
