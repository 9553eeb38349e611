using UnityEngine;

/// <summary>
/// 
/// The BeeSpawnStrategy class spawns bees based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive bees is smaller than the maximum amount, a bee is spawned.
/// 
/// </summary>
public class BeeSpawnStrategy : BaseStrategy
{
	public BeeSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_BEE;
		// Bee id is 61; alive counts are looked up by it.
		statistics.iInsectId = 61;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		// Percent input is stored as a fraction, e.g. 20 gives 0.20, a 20 second base wait.
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 61;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().Bee; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();
	}
}
