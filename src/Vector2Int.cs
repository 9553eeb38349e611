/// <summary>
/// Integer grid index: x is the column, y the row.
/// </summary>
public struct Vector2Int
{
	public int x;
	public int y;

	public Vector2Int(int _x, int _y)
	{
		x = _x;
		y = _y;
	}
}
