using UnityEngine;

/// <summary>
/// 
/// The SpiderSpawnStrategy class spawns spiders based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive spiders is smaller than the maximum amount, a spider is spawned.
/// Shortly before a spawn, a warning sound is played.
/// 
/// </summary>
public class SpiderSpawnStrategy : BaseStrategy
{
	public SpiderSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_TYPE_START;
		// Spider id is 51; both copies must keep it, since resetStrategy does not restore
		// iInsectId.
		statistics.iInsectId = 51;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		// Percent input is stored as a fraction, e.g. 30 gives 0.30, which updateBasicStrategy
		// turns into a 30 second wait.
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 51;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().Spider; }
	
	public override void updateStrategy()
	{
		float time = updateBasicStrategy();
		// Below one second means a spawn is about to happen.
		if( time < 1.0f ) {
			PlaySpiderEnterWarningSound();
		}
	}

	public static void PlaySpiderEnterWarningSound( )
	{
		AudioManager.Instance.PlayEffect( "Spider", false );
	}
}
