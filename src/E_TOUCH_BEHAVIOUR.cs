/// <summary>
/// Three touch behaviours numbered 1 to 3; zero names no behaviour.
/// </summary>
public enum E_TOUCH_BEHAVIOUR
{
	E_SELECT_DRAG_RELEASE = 1,
	E_SELECT_AND_REPOSTIION = 2,
	E_SELECT_AND_RELEASE = 3
}
