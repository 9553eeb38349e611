using UnityEngine;
using System;

/// <summary>
/// 
/// The FleaSpawnStrategy class keeps one flea in the environment.
/// 
/// Every two seconds it checks whether the player field holds fewer mushrooms than 6 + wave id.
/// If so, the flea is spawned, or reactivated if it already exists.
/// No fleas are spawned in underground or air levels.
/// 
/// </summary>
public class FleaSpawnStrategy : BaseStrategy
{
	public FleaSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_FLEA;
		statistics.iInsectId = 52;
		statistics.iMaxCount = _maxCount;
		statistics.iStartCount = _startCount;
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 52;
		originStatistics.iMaxCount = _maxCount;
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	// Keep one flea in each environment
	static Flea _flea = null;
	public static void nullifyFlea() { _flea = null; }
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().Flea; }
	
	public override void updateStrategy()
	{
		spawnBug(false);
	}
	
	private float lastDecisionTime = -1;
	public override GameObject spawnBug( bool initialSpawn )
	{
		if( GameLogic.IsUndergroundLevel || GameLogic.IsAirLevel )
		{
			return null;
		}
		
		GameObject flea = null;
		interval = 10.0f;
				
		int randValue = UnityEngine.Random.Range(0, 99);
		// Checks at most once every 2 seconds, and never when iMaxCount is zero or less.
		if( statistics.iMaxCount > 0 && Time.time - lastDecisionTime > 2.0f )
		{
			lastDecisionTime = Time.time;
			// Threshold grows with the wave, e.g. wave 4 needs fewer than 10 mushrooms.
			if ( Environment.getPlayerFieldMushs() < 6 + GameLogic.sGameLogic.CurrentWave_ID ) 
			{
                if (_flea == null)
                {
                    GameObject bugPrefab = GetBugPrefab();
                    flea = GameLogic.InternalInstantiate(bugPrefab, getBugType());
                    
                    if (flea != null)
                    {
                        _flea = flea.GetComponent<Flea>();
                    }
                    interval = 1.0f;
                    statistics.iBugSpawned++;
                    HUDController.showInsectHint(this.BugType);
                }
                else if (!_flea.gameObject.active)
                {
                    _flea.gameObject.SetActiveRecursively(true);
                }
			}
		}
		return flea;
	}
}
