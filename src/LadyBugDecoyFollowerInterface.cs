using System.Linq;
using UnityEngine;

/// <summary>
/// Implemented by insects that can be lured by the ladybug decoy.
/// </summary>
public interface LadyBugDecoyFollowerInterface
{
	/**
	 * notify when the follower is attracted to the LadyBugDecoy
	 **/
	void onAttractedToLadyBugDecoyInterface();
	
	/**
	 * notify when the follower is detached from the LadyBugDecoy
	 **/
	void onDetachedFromLadyBugDecoyInterface();
	
	/**
	 * return the row, column position of the follower's goal
	 **/
	Vector2Int getFollowerGoal();
	
	/**
	 * get the movingDir of the follower in the interface
	 **/
	BehaviorStructs.MoveDir getMovingDirection();
	
	/// <summary>
	/// World position of the follower, as opposed to the grid goal.
	/// </summary>
	Vector3 followerPosition();
	
	
};
