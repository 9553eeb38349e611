/*
 * Plain value struct gathering a finished level's scores, bonuses, timings, outcome flags and
 * per-bug kill counts.
 */
using System.Collections.Generic;

public struct EndLevelStatistics
{
	public int miCurrentLevel;
	public int miCurrentEnvId;
	public int miLastWave;
	public int miLivesCount;
	public int miGameScore;
	public int miLevelScore;
	public int miEXPPoint;
	public float mfMAXSurvivalMultiplier;
	public float mfStartTime;
	public float mfEndTime;
	
	public int miStartXPLevel;
	public int miQuickFinishedBonus;
	public int miLifeBonus;
	
	public int miEarnedGnomero;
	public int miEarnedCentiglyph;
	
	public bool mbIsLostGame;
	public bool mbIsWonGame;
	public bool mbEverPassAWaveInThisGame;
	
	public int miNumberOfStars;
	
	public E_BUG_TYPE mBugKilledPlayer;
	
	public float mfInsectSpeedMultiplier;
	
	/// <summary>
	/// Both dictionaries are references, so copying the struct shares them, and a default struct
	/// leaves both null.
	/// </summary>
	public Dictionary<E_BUG_TYPE, int> killedBugs;		// BugType , Killed Count
	
	public Dictionary<string, string> achievements;	// achievementKey, achievementBasedValue
}
