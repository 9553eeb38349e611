/*
 * Three ladybug reward kinds numbered 0 to 2 in declared order.
 */
using UnityEngine;

public enum LadyBugRewardType
{
	WEAPON_REWARD=0,
	EXTRA_LIFE_REWARD,
	GNOMEROS_REWARD,
}
