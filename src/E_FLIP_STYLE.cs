/// <summary>
/// Horizontal and vertical flip values are 1 and 2; zero names no style.
/// </summary>
public enum E_FLIP_STYLE
{
	E_HORIZONTAL_FLIP =	0x1,
	E_VERTICAL_FLIP   =	0x2,
}
