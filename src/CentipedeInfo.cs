/*
 * Declares a centipede event delegate and a plain value struct grouping centipede spawn settings.
 */
using UnityEngine;

public delegate void CentipedeEventHandler(object sender, BugEventArgs arg);

public struct CentipedeInfo
{
	public int iSegments;
	public Vector2Int iSpawnPoint;
	public int iDelayInMilliseconds;
	public float fInitialSpeed;
	public float fSpeedIncrementalBetweenWaves;
}
