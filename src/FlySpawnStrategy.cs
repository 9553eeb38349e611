using UnityEngine;

/// <summary>
/// 
/// The FlySpawnStrategy class spawns flies based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive flies is smaller than the maximum amount, a fly is spawned.
/// 
/// </summary>
public class FlySpawnStrategy : BaseStrategy
{
	public FlySpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_FLY;
		// Fly id is 62; alive counts are looked up by it.
		statistics.iInsectId = 62;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 62;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().Fly; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();
	}
}
