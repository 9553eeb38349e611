using UnityEngine;

/// <summary>
/// 
/// The BotflyLarvaSpawnStrategy class spawns botfly larvae based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive larvae is smaller than the maximum amount, a larva is spawned.
/// 
/// </summary>
public class BotflyLarvaSpawnStrategy : BaseStrategy
{
	public BotflyLarvaSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_BOTFLY_LARVA;
		// Larva id is 57; alive counts are looked up by it.
		statistics.iInsectId = 57;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		// Percent input is stored as a fraction, e.g. 10 gives 0.10, so the 5 second floor
		// applies.
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 57;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().BotflyLarva; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();
	}
}
