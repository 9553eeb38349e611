using UnityEngine;

/// <summary>
/// 
/// The DragonFlySpawnStrategy class spawns dragonflies based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive dragonflies is smaller than the maximum amount, a dragonfly is spawned.
/// 
/// </summary>
public class DragonFlySpawnStrategy : BaseStrategy
{
	public DragonFlySpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_DRAGONFLY;
		// Dragonfly id is 63; alive counts are looked up by it.
		statistics.iInsectId = 63;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		// Percent input is stored as a fraction, e.g. 45 gives 0.45, a 45 second base wait.
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 63;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().DragonFly; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();
	}
}
