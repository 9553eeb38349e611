/// <summary>
/// Animation style values, each a distinct single bit, so several styles can be combined with
/// bitwise OR.
/// </summary>
public enum E_ANIMATION_STYLES
{
	E_SLIDE_USING_DIRECTION_VECTOR	= 0x00000002,
	E_SCALE_FROM_BIG_TO_SMALL		= 0x00000004,
	E_SCALE_FROM_SMALL_TO_BIG		= 0x00000008,
	E_FADE_IN						= 0x00000010,
	E_FADE_OUT						= 0x00000020,
	E_APPEAR_INSTANTLY				= 0x00000040,
	E_DISAPPEAR_INSTANTLY			= 0x00000080,
}
