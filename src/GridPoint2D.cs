/// <summary>
/// A cell of the level grid. A value type: callers set the fields of a GridPoint2D field in place,
/// and box copies into ArrayLists.
/// </summary>
public struct GridPoint2D
{
	public int mColumn;
	public int mRow;

	public GridPoint2D(int aColumn, int aRow)
	{
		mColumn = aColumn;
		mRow = aRow;
	}
}
