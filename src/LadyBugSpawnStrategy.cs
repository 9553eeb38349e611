using UnityEngine;
using System;

/// <summary>
/// 
/// The LadyBugSpawnStrategy class spawns the ladybugs of the level's ladybug section.
/// 
/// Each entry spawns one ladybug, once per level, as soon as the running wave has lasted the entry's
/// spawn time in seconds. The ladybug carries the entry's reward type and count, and a sequence id
/// under which its weapon reward is listed for the session. An entry of the one-time spawn style
/// spawns only while no one-time ladybug has spawned on the level yet.
/// Slots the level file leaves empty are all zero and spawn nothing.
/// 
/// </summary>
public class LadyBugSpawnStrategy : BaseStrategy
{
	private const int kiOneTimeSpawnStyle = 1;

	private LadyBugSpawnData[] maSpawnData;
	private bool[] mabSpawned;

	/// <summary>
	/// Set by OnWaveStarted; negative until a wave has started.
	/// </summary>
	private static float sfWaveStartTime = -1.0f;

	public LadyBugSpawnStrategy( LadyBugSpawnData[] _spawnData ) {
		BugType = E_BUG_TYPE.BUG_LADYBUG;
		// Ladybug id is 64; alive counts are looked up by it.
		statistics.iInsectId = 64;
		originStatistics.iInsectId = 64;
		maSpawnData = _spawnData;
		mabSpawned = new bool[_spawnData.Length];
	}

	public static void OnWaveStarted(System.Object sender, EventArgs e)
	{
		sfWaveStartTime = Time.time;
	}

	public override GameObject GetBugPrefab() { return Camera.mainCamera.GetComponent<GameLogic>().LadyBug; }

	public override void updateStrategy()
	{
		if (sfWaveStartTime < 0)
		{
			return;
		}
		float lfWaveTime = Time.time - sfWaveStartTime;

		for (int i = 0; i < maSpawnData.Length; i++)
		{
			LadyBugSpawnData lData = maSpawnData[i];
			if (mabSpawned[i] || lData.mSpawnTime > lfWaveTime)
			{
				continue;
			}
			if (lData.mSpawnTime == 0 && lData.mSpawnStyle == 0 && lData.mRewardCount == 0 && lData.mRewardType == 0)
			{
				continue; // empty slot
			}
			mabSpawned[i] = true;

			bool lbOneTime = (lData.mSpawnStyle == kiOneTimeSpawnStyle);
			if (lbOneTime && AutoSaveManager.Instance.oneTimeLadybugSpawned(GameLogic.CurrentLevel))
			{
				continue;
			}

			GameObject lLadyBugObject = spawnBug(false);
			LadyBug lLadyBug = lLadyBugObject.GetComponent<LadyBug>();
			lLadyBug.mRewardType = (E_LADYBUG_REWARDS_TYPES)lData.mRewardType;
			lLadyBug.amount = lData.mRewardCount;
			lLadyBug.oneTimeReward = lbOneTime;
			lLadyBug.mRewardSeqId = GameLogic.ladybugSeqID++;
		}
	}
}
