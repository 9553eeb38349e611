using UnityEngine;

using MoveDir = BehaviorStructs.MoveDir;

/// <summary>
/// Aerial bug that comes in on the top row and darts down the field in short hops, straight down,
/// diagonally or sideways, hovering on the spot for a moment between hops. It turns back from the
/// side columns and leaves the field at the bottom row. A sunflower scares it a few steps back up.
/// FlySpawnStrategy sends the next one while fewer than the level's count are alive.
/// </summary>
public class Fly : BugsBehavior
{
	private const int kStartRow = 48;
	/// <summary>
	/// The fly leaves the field once it reaches this row.
	/// </summary>
	private const int kLastRow = 1;
	/// <summary>
	/// Chance in percent of a hover before each hop.
	/// </summary>
	private const int kHoverPercent = 30;
	/// <summary>
	/// Hop directions to draw from: the diagonals come up twice as often as the rest.
	/// </summary>
	private static readonly MoveDir[] kHops = { MoveDir.DOWN, MoveDir.L_DOWN, MoveDir.R_DOWN, MoveDir.L_DOWN, MoveDir.R_DOWN, MoveDir.LEFT, MoveDir.RIGHT };

	/// <summary>
	/// End of the current hover; -1 while darting.
	/// </summary>
	private float hoverEndTime = -1f;
	private int frameNum = 0;
	private MoveDir lastMoveDir = MoveDir.NONE;

	void Start()
	{
		continuedSound = "FlyBuzz_LP";
		base.Start();
		groundMovingBug = false;
		bAnimating = true;
		SetupAnimation();
		fClampingThreshold = 30.0f;
	}

	protected override void reset()
	{
		base.reset();
		meBugType = E_BUG_TYPE.BUG_FLY;

		// Any visible column, 6 to 26, on the top row.
		startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN + BugsBehavior.random.Next(CommonData.MOST_RIGHT_COLUMN_ON_SCREEN - CommonData.MOST_LEFT_COLUMN_ON_SCREEN + 1);
		startBlock.y = kStartRow;
		movingDir = MoveDir.DOWN;
		lastDir = MoveDir.DOWN;

		// Flies at the botfly's height, the height of the gnome's shots.
		fBugHeight = 0.5f;
		transform.position = getGridPoint(startBlock.x, startBlock.y);
		Vector3 currPos = transform.position;
		currPos.y = fBugHeight;
		transform.position = currPos;

		BehaviorStructs.Crumb crumb = new BehaviorStructs.Crumb();
		crumb.pos = transform.position;
		crumb.movingDir = movingDir;
		goalCrumb = crumb;
		// The first goal is the spawn cell itself, so updateGoals plans the first hop at once.
		setBugGoal(goalCrumb.pos);

		hoverEndTime = -1f;
		bSTOP = false;
		waypointHit = true;
		wayPointList.Clear();
	}

	protected override void updateGoals(int x, int y)
	{
		if (IsSunflowerFearEffectEnabled)
		{
			IsSunflowerFearEffectEnabled = false;
			hoverEndTime = -1f;
			movingDir = MoveDir.UP;
			enqueueCrumbs(MoveDir.UP, MoveDir.UP, MoveDir.UP, MoveDir.UP);
			return;
		}

		if (y <= kLastRow)
		{
			destroyBug();
			return;
		}

		// A hover keeps the fly on its goal until the time is up; the next hop follows it.
		if (hoverEndTime > 0.0f)
		{
			if (Time.time < hoverEndTime)
			{
				return;
			}
			hoverEndTime = -1f;
		}
		else if (BugsBehavior.random.Next(100) < kHoverPercent)
		{
			hoverEndTime = Time.time + 0.3f + BugsBehavior.random.Next(50) / 100.0f;
			return;
		}

		// A hop of 2 to 4 steps, turned back from the side columns (a step moves half a column
		// sideways).
		MoveDir hop = kHops[BugsBehavior.random.Next(kHops.Length)];
		if (BehaviorStructs.leftDir(hop) && x - 2 < CommonData.MOST_LEFT_COLUMN_ON_SCREEN)
		{
			hop = hop == MoveDir.LEFT ? MoveDir.RIGHT : MoveDir.R_DOWN;
		}
		else if (BehaviorStructs.rightDir(hop) && x + 2 > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN)
		{
			hop = hop == MoveDir.RIGHT ? MoveDir.LEFT : MoveDir.L_DOWN;
		}

		movingDir = hop;
		MoveDir[] steps = new MoveDir[2 + BugsBehavior.random.Next(3)];
		for (int i = 0; i < steps.Length; i++)
		{
			steps[i] = hop;
		}
		enqueueCrumbs(steps);
	}

	protected override void updateMaterial()
	{
		if (animSpt == null || !bAnimating)
		{
			return;
		}
		// frameNum cycles 0 to 5, shown as wing frame frameNum/3, so each of 2 frames lasts 3
		// updates.
		frameNum = (frameNum + 1) % 6;
		myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(frameNum / 3);

		// Straight up or down keeps the last facing; negative x mirrors the sprite to face left.
		if (lastMoveDir != movingDir && (BehaviorStructs.leftDir(movingDir) || BehaviorStructs.rightDir(movingDir)))
		{
			lastMoveDir = movingDir;
			if (BehaviorStructs.rightDir(movingDir))
			{
				uv[1].x = 1.0f;
				uv[3].x = 1.0f;
			}
			else
			{
				uv[1].x = -1.0f;
				uv[3].x = -1.0f;
			}
			myMeshFilter.mesh.uv = uv;
		}
	}

	protected override void positionUpdated()
	{
		base.positionUpdated();

		// A hovering fly buzzes on the spot; the hash code keeps flies out of step.
		if (!CommonData.OptimizeEnemies && hoverEndTime > 0.0f && !attractedToLadyBugDecoy)
		{
			Vector3 pos = transform.position;
			pos.x += Mathf.Cos(20.0f * Time.time + GetHashCode()) * 0.02f;
			pos.z += Mathf.Sin(20.0f * Time.time + GetHashCode()) * 0.02f;
			transform.position = pos;
		}
	}
}
