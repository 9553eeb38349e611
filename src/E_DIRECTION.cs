/// <summary>
/// Four directions numbered 1 to 4; zero is not a named direction.
/// </summary>
public enum E_DIRECTION
{
	E_DIRECTION_LEFT = 0x1,
	E_DIRECTION_RIGHT = 0x2,
	E_DIRECTION_UP = 0x3,
	E_DIRECTION_DOWN = 0x4
}
