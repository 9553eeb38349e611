/// <summary>
/// Four touch region states numbered 1 to 4; zero is not a named state.
/// </summary>
internal enum E_TOUCHREGION_EVENT_STATES
{
	E_TOUCHREGION_IDLE = 1,
	E_TOUCHREGION_PRESSED = 2,
	E_TOUCHREGION_HOLD = 3,
	E_TOUCHREGION_RELEASED = 4
}
