/// <summary>
/// What the achievements screen and the popup show for one achievement: its localised name and
/// description, and the points it is worth.
/// </summary>
public class achievementInfo
{
	public string achievementName;
	public string achievementDesp;
	public int achievementPoint;
	
	public achievementInfo(string _name, string _desp, int _point)
	{
		achievementName = _name;
		achievementDesp = _desp;
		achievementPoint = _point;
	}
}
