/*
 * Plain value struct of ladybug spawn settings; the reward type is stored as a raw int.
 */
using UnityEngine;

public struct LadyBugSpawnData
{
	public int mSpawnTime;
	public int mSpawnStyle;
	public int mRewardType;
	public int mRewardCount;
}
