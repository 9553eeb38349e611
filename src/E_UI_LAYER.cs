public enum E_UI_LAYER
{
	/// <summary>
	/// Touch layer ids (Widget.mLayerID) of the store. MID sits with the shop layers (1), under
	/// the store items (2); TOP is the popup layer (5), above every store layer.
	/// </summary>
	E_UI_LAYER_MID = 1,
	E_UI_LAYER_TOP = 5,
}
