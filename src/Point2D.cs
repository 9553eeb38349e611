/// <summary>
/// Integer grid index used by the targeting code; a value type, filled field by field.
/// </summary>
public struct Point2D
{
	public int x;
	public int y;
}
