/*
 * Shared timed-spawn logic: subclasses fill statistics and originStatistics and name a prefab, and
 * updateBasicStrategy, called repeatedly, measures time from the static waveStartTime that the
 * wave handlers set for all strategies at once, so nothing spawns between waves. It releases the
 * start batch first, then single spawns on a countdown capped by the alive count, and
 * resetStrategy restores the configured values.
 */
using UnityEngine;
using System;

public abstract class BaseStrategy : IInsectSpawningStrategy
{
	/// <summary>
	/// Configured values, copied back into statistics by resetStrategy.
	/// </summary>
	public InsectSpawningStatistics originStatistics;
	public InsectSpawningStatistics statistics;	// Insect statistics throughout the environment.
	private E_BUG_TYPE type;
	protected float interval;
    private float timeToSpawnDecision = -1;
	private float t;

	public abstract GameObject GetBugPrefab();

	public virtual E_BUG_TYPE BugType
	{
		get { return type; }
		set { type = value; }
	}

	public BaseStrategy() { interval = 0.0f; }
	
	public virtual void resetStrategy()
	{
        statistics.fSpawnPercentage = originStatistics.fSpawnPercentage;
        statistics.iMaxCount = originStatistics.iMaxCount;
        statistics.iStartCount = originStatistics.iStartCount;
        // Folds spawns into kills before zeroing them, so getBugKilled still counts earlier runs.
        statistics.iBugKilled += statistics.iBugSpawned;
        statistics.iBugSpawned = 0;
        statistics.iExpForKilling = originStatistics.iExpForKilling;
        statistics.fDropPercentage = originStatistics.fDropPercentage;
        interval = 0.0f;
        waveStartTime = -1.0f;
        timeToSpawnDecision = -1;
	}

    /// <summary>
    /// One static clock serves every strategy; a negative value means no wave is running.
    /// </summary>
    private static float waveStartTime = 0;
    public static void OnNewWaveStarted(System.Object sender, EventArgs e)
    {
        waveStartTime = Time.time;
    }
    public static void OnWaveEnded(System.Object sender, EventArgs e)
    {
        waveStartTime = -1.0f;
    }

    public virtual int getBugKilled()
    {
        int aliveBugs = BugsBehavior.getNumberOfAliveBugs((E_BUG_TYPE)originStatistics.iInsectId);
        // Kills are derived: e.g. 2 carried over, 5 spawned and 3 alive gives 4 killed.
        return statistics.iBugKilled + statistics.iBugSpawned - aliveBugs;
    }

    public virtual E_BUG_TYPE getBugType()
    {
        return ((E_BUG_TYPE)statistics.iInsectId);
    }

    public virtual GameObject spawnBug(bool initialSpawn)
	{
		GameObject bugPrefab = GetBugPrefab();
        GameObject spawnedBug = GameLogic.InternalInstantiate(bugPrefab, getBugType());

		statistics.iBugSpawned++;
		HUDController.showInsectHint(this.BugType);
		return spawnedBug;
	}

    /// <summary>
    /// Returns seconds until the next timed spawn, or 1.0 when none is pending; SpiderSpawnStrategy
    /// plays its warning when this drops below 1.
    /// </summary>
    public float updateBasicStrategy()
    {
        if(waveStartTime < 0)
        {
            return 1.0f;
        }
        if(statistics.fSpawnPercentage != 0 && timeToSpawnDecision == -1)
        {
            // The wait shrinks per wave and is floored at 5 s: spawn 30% and inc 5% give 30 - 2*5
            // = 20 s in wave 3, while wave 7 gives 0, raised to 5.
            float timeToWait = 100.0f * statistics.fSpawnPercentage - (GameLogic.sGameLogic.CurrentWave_ID - 1) * 100.0f * statistics.fIncPercentage;
            if (timeToWait < 5)
            {
                timeToWait = 5;
            }
            timeToSpawnDecision = (Time.time - waveStartTime) + timeToWait;
        }
        // The start batch goes out once per reset; setting iBugSpawned to iStartCount keeps it
        // from repeating.
        if(statistics.iBugSpawned == 0 && statistics.iStartCount != 0)
        {
            GenericEffectRoutines.Instance.spawnInsectsWithDelay( GetBugPrefab(), getBugType(),
            statistics.iStartCount,
            1.0f, UnityEngine.Random.Range( 0.0f, 1.0f ) );
            statistics.iBugSpawned = statistics.iStartCount;
        } else if (statistics.fSpawnPercentage != 0 && timeToSpawnDecision < (Time.time - waveStartTime)) {
            if (BugsBehavior.getNumberOfAliveBugs((E_BUG_TYPE)originStatistics.iInsectId) < statistics.iMaxCount) {
                spawnBug(false);
            }
            float timeToWait = 100.0f * statistics.fSpawnPercentage - (GameLogic.sGameLogic.CurrentWave_ID - 1) * 100.0f * statistics.fIncPercentage;
            if (timeToWait < 5)
            {
                timeToWait = 5;
            }
            timeToSpawnDecision = (Time.time - waveStartTime) + timeToWait;
            timeToSpawnDecision = Mathf.Max(timeToSpawnDecision, (Time.time - waveStartTime) + CommonData.MINIMUM_INSECT_SPAWN_TIME);
        } else if( statistics.fSpawnPercentage != 0 && timeToSpawnDecision > (Time.time - waveStartTime) ) {
            return timeToSpawnDecision - (Time.time - waveStartTime);
        }
        return 1.0f;
    }

	public virtual void updateStrategy() { 
	}

	public void initializeBugPool() // For centipedes
	{
		if( BugType == E_BUG_TYPE.BUG_CENTIPEDE )
		{
		}
	}

	public virtual void initStrategy() { }

    public void checkAndSpawn()
	{
		updateStrategy();
	}
}
