using UnityEngine;

/// <summary>
/// 
/// The AssassinBugSpawnStrategy class spawns assassin bugs based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive assassin bugs is smaller than the maximum amount, an assassin bug is spawned.
/// 
/// </summary>
public class AssassinBugSpawnStrategy : BaseStrategy
{
	public AssassinBugSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_ASSASSIN_BUG;
		// Assassin bug id is 54; alive counts are looked up by it.
		statistics.iInsectId = 54;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		// Percent input is stored as a fraction, e.g. 40 gives 0.40, a 40 second base wait.
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 54;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().AssissanBugPrefab; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();
	}
}
