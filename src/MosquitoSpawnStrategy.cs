using UnityEngine;

/// <summary>
/// 
/// The MosquitoSpawnStrategy class spawns mosquitoes based on the spawn percentage, inc percentage and maximum ammount.
/// 
/// The spawn percentage, reduced by the inc percentage for each wave, gives the time to wait for the next spawn.
/// When the time is up and the number of alive mosquitoes is smaller than the maximum amount, mosquito(s) are spawned.
/// 
/// If an air level is loaded, it will spawn four mosquitoes once a time.
/// 
/// </summary>
public class MosquitoSpawnStrategy : BaseStrategy
{
	public MosquitoSpawnStrategy( int _maxCount,
			int _startCount,
			float _spawnPercent,
			float _incPercent,
			int _expForKilling,
			float _dropPercentage ) {
		BugType = E_BUG_TYPE.BUG_MOSQUITO;
		statistics.iInsectId = 55;
		// Both copies are scaled so resetStrategy keeps the air level cap.
		statistics.iMaxCount = _maxCount * (GameLogic.IsAirLevel ? 4 : 1);
		statistics.iStartCount = _startCount;
		statistics.fSpawnPercentage = _spawnPercent / 100.0f;
		statistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iInsectId = 55;
		originStatistics.iMaxCount = _maxCount * (GameLogic.IsAirLevel ? 4 : 1);
		originStatistics.iStartCount = _startCount;
		originStatistics.fSpawnPercentage = _spawnPercent / 100.0f;
		originStatistics.fIncPercentage = _incPercent / 100.0f;
		originStatistics.iExpForKilling = _expForKilling;
		originStatistics.fDropPercentage = _dropPercentage;
	}
	
	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().Mosquito; }
	
	public override void updateStrategy()
	{
		updateBasicStrategy();

	}

	public override GameObject spawnBug(bool initialSpawn)
	{
		GameObject bugPrefab = GetBugPrefab();
        GameObject spawnedBug = GameLogic.InternalInstantiate(bugPrefab, getBugType());

		if( GameLogic.IsAirLevel ) {
			int spawnNumber = 3;
			// Extra count is cut to stay within the cap, e.g. cap 8 with 7 alive gives 3 - 2 = 1;
			// it is not clamped at zero.
			int thisBugs = BugsBehavior.getNumberOfAliveBugs(BugType) + 3;
			if(thisBugs > statistics.iMaxCount)
			{
				spawnNumber -= (thisBugs - statistics.iMaxCount);
			}
			GenericEffectRoutines.Instance.spawnInsectsWithDelay( bugPrefab, getBugType(), spawnNumber, 0.4f, 0.0f );
		}

		// Counts one spawn however many mosquitoes were actually added.
		statistics.iBugSpawned++;
		HUDController.showInsectHint(this.BugType);
		return spawnedBug;
	}
}
