/// <summary>
/// Debug levels numbered 0 to 5 in declared order, from info up to panic.
/// </summary>
public enum E_DEBUG_LEVEL
{
	E_DEBUG_INFO		= 0,
	E_DEBUG_NORMAL,
	E_DEBUG_WARNING,
	E_DEBUG_ERROR,
	E_DEBUG_CRITICAL,
	E_DEBUG_PANIC,
}
