using UnityEngine;

/// <summary>
/// Bug that drops straight down the field from the top row, now and then leaving a mushroom in a
/// free cell it passes, and leaves the field at the bottom. FleaSpawnStrategy sends it again when
/// the player field runs short of mushrooms. MoleCricketSpawnStrategy holds the mole cricket
/// through this component too, so the bug type follows the level kind: a mole cricket on
/// underground levels, a flea everywhere else.
/// </summary>
public class Flea : BugsBehavior
{
	private const int kStartRow = 48;
	/// <summary>
	/// The bug leaves the field once it reaches this row.
	/// </summary>
	private const int kLastRow = 1;
	/// <summary>
	/// Chance in percent of a mushroom drop for each cell entered.
	/// </summary>
	private const int kMushroomDropPercent = 25;

	void Start()
	{
		base.Start();
		groundMovingBug = false;
		bAnimating = true;
		SetupAnimation();
		fClampingThreshold = 30.0f;
	}

	protected override void reset()
	{
		base.reset();
		meBugType = GameLogic.IsUndergroundLevel ? E_BUG_TYPE.BUG_MOLECRICKET : E_BUG_TYPE.BUG_FLEA;

		initialPosition();

		movingDir = BehaviorStructs.MoveDir.DOWN;
		lastDir = BehaviorStructs.MoveDir.DOWN;

		transform.position = getGridPoint(startBlock.x, startBlock.y);
		Vector3 currPos = transform.position;
		currPos.y = fBugHeight;
		transform.position = currPos;

		BehaviorStructs.Crumb crumb = new BehaviorStructs.Crumb();
		crumb.pos = transform.position;
		crumb.movingDir = movingDir;
		goalCrumb = crumb;
		// The first goal is the spawn cell itself, so updateGoals starts the drop at once.
		setBugGoal(goalCrumb.pos);

		bSTOP = false;
		waypointHit = true;
		wayPointList.Clear();
	}

	void initialPosition()
	{
		// Any visible column, 6 to 26, on the top row.
		startBlock.x = CommonData.MOST_LEFT_COLUMN_ON_SCREEN + BugsBehavior.random.Next(CommonData.MOST_RIGHT_COLUMN_ON_SCREEN - CommonData.MOST_LEFT_COLUMN_ON_SCREEN + 1);
		startBlock.y = kStartRow;
	}

	protected override void updateGoals(int x, int y)
	{
		if (y <= kLastRow)
		{
			destroyBug();
			return;
		}

		// Mushrooms and tiles do not stop the drop.
		movingDir = BehaviorStructs.MoveDir.DOWN;
		enqueueCrumbs(BehaviorStructs.MoveDir.DOWN, BehaviorStructs.MoveDir.DOWN);
	}

	protected override void onGridCellChanged(int oldX, int oldY, int newX, int newY)
	{
		base.onGridCellChanged(oldX, oldY, newX, newY);

		if (BugsBehavior.random.Next(100) < kMushroomDropPercent && !BehaviorStructs.isOccupied(newX, newY, BehaviorStructs.MoveDir.NONE, true))
		{
			if (MushroomBehavior.dropMushroom(newX, newY, CommonData.GetQuaternionRotationFacingTowardsCamera()) != null)
			{
				AudioManager.Instance.PlayEffect("BugsMushroomDrop");
			}
		}
	}
}
