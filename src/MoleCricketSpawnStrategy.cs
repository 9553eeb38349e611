using UnityEngine;
using System;

/// <summary>
/// 
/// The MoleCricketSpawnStrategy class keeps one mole cricket in underground levels.
/// 
/// Every two seconds it checks whether the player field holds fewer mushrooms than 5 + wave id.
/// If so, the mole cricket is spawned, or reactivated if it already exists.
/// 
/// </summary>
public class MoleCricketSpawnStrategy : BaseStrategy
{
	private float lastDecisionTime = -1;

	public MoleCricketSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_MOLECRICKET;
		statistics.iInsectId = 59;
		statistics.iMaxCount = 1;	// Only one mole cricket
		statistics.iStartCount = _startCount;
		// Spawn share is fixed at 1.0; the given spawn percent is ignored.
		statistics.fSpawnPercentage = 1.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 59;
		originStatistics.iMaxCount = 1;	// Only one mole cricket
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = 1.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	/// <summary>
	/// The mole cricket is held through its Flea component; nullifyMoleCricket clears it for a
	/// fresh instance.
	/// </summary>
	static Flea _molecricket = null;
	public static void nullifyMoleCricket() { _molecricket = null; }
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().MoleCricket; }
	
	public override void updateStrategy()
	{
		spawnBug(false);
	}
	
	public override GameObject spawnBug( bool initialSpawn )
	{
		// Mole crickets appear only in underground levels.
		if( !GameLogic.IsUndergroundLevel )
		{
			return null;
		}
		
		GameObject moleCricket = null;
		// Checks at most once every 2 seconds.
		if( Time.time - lastDecisionTime > 2.0f )
		{
			lastDecisionTime = Time.time;
			if ( Environment.getPlayerFieldMushs() < 6 + GameLogic.sGameLogic.CurrentWave_ID - 1 ) 
			{
				if( _molecricket == null )
				{
					GameObject bugPrefab = GetBugPrefab();
                    moleCricket = GameLogic.InternalInstantiate(bugPrefab, getBugType());
					_molecricket = moleCricket.GetComponent<Flea>();
					HUDController.showInsectHint(this.BugType);
				}
				else if (_molecricket.gameObject != null && !_molecricket.gameObject.active)
				{
                    _molecricket.gameObject.SetActiveRecursively(true);
				}
			}
		}
		interval = 10.0f;
		// Counted on every underground update, whether or not anything spawned.
		statistics.iBugSpawned++;
		return moleCricket;
	}
}
