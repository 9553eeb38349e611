using UnityEngine;

/// <summary>
/// 
/// The BeetleSpawnStrategy class spawns beetles based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive beetles is smaller than the maximum amount, a beetle is spawned.
/// 
/// </summary>
public class BeetleSpawnStrategy : BaseStrategy
{
	public BeetleSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_BEETLE;
		// Beetle id is 53; getNumberOfAliveBugs is looked up by it.
		statistics.iInsectId = 53;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		// Percent input is stored as a fraction, e.g. 25 gives 0.25, a 25 second base wait.
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 53;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().Beetle; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();
	}
}
