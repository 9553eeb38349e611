/// <summary>
/// One row of an online leaderboard: the player's name and score.
/// </summary>
public class OnlineLeadboardItem
{
	public string msLeadboardPlayerName;
	public long miLeadboardPlayerScore;

	public OnlineLeadboardItem(string _name, long _score)
	{
		msLeadboardPlayerName = _name;
		miLeadboardPlayerScore = _score;
	}
}
