/// <summary>
/// Widget kinds 0 to 3; the final member equals their count, four.
/// </summary>
public enum E_UIKITWIDGET_TYPES
{
	E_UIKITWIDGET_TEXT			= 0,
	E_UIKITWIDGET_IMAGE			= 1,
	E_UIKITWIDGET_POPUPDIALOG	= 2,
	E_UIKITWIDGET_GNOMERO		= 3,
	NUMBER_OF_UIKITWIDGET_TYPE
}
