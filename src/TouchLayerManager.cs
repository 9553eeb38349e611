/// <summary>
/// Names for the touch layer ids (Widget.mLayerID) of the inventory layers.
/// </summary>
public class TouchLayerManager
{
	public enum TouchLayerType
	{
		TopLayer,
		CenterScreenMenu,
	}
}
