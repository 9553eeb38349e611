/*
 * Runs a grid-walking bug that starts sealed in a bubble, patrols along rows, and turns or drops
 * down when its way is blocked. Weapon and projectile hits add to nShots, and each hit makes the
 * bubble wobble for a short time. Once the fifth hit's wobble ends, releaseLadybug hides the
 * bubble and sets isReleased. From then on the bug chases the gnome at eight times its speed, and
 * touching the gnome grants the reward and kills the bug. reset puts back the bubble pose that
 * Start cached, so any pose restored before Start runs is zero.
 */
using System;
using UnityEngine;

public class LadyBug : BugsBehavior
{
    /// <summary>
    /// The direction updateMaterial last applied; starting at NONE makes the first call with any
    /// other direction switch the animation.
    /// </summary>
    BehaviorStructs.MoveDir lastMoveDir = BehaviorStructs.MoveDir.NONE;

    /// <summary>
    /// Reward granted by rewardPlayer; E_REWARD_RANDOM is replaced there by a concrete type before
    /// anything is granted.
    /// </summary>
    public E_LADYBUG_REWARDS_TYPES mRewardType;
    [HideInInspector]
    public int mRewardSeqId;
    /// <summary>
    /// Number of lives or amount of money for those rewards; set to 10 whenever the reward is
    /// resolved from random.
    /// </summary>
    public int amount;
    /// <summary>
    /// When set, collecting the reward records the current level through
    /// setOneTimeLadybugSpawnedLevel.
    /// </summary>
    public bool oneTimeReward;
    private GameObject bubble;
    private GameObject bubbleShadow;
    /// <summary>
    /// Hits taken so far; 5 or more means the bubble is broken. Zeroed in reset.
    /// </summary>
    private int nShots;
    /// <summary>
    /// Set by releaseLadybug; switches goals to the gnome, ignores further hits, enables the reward
    /// on contact and multiplies speed by 8.
    /// </summary>
    private bool isReleased;
    /// <summary>
    /// Grid cells entered since reset; once above 60, a blocked step destroys the bug instead of
    /// turning it.
    /// </summary>
    private int tilesTraversed;
    /// <summary>
    /// Keeps positionUpdated shaking the bubble until the duration measured from startedTime has
    /// passed.
    /// </summary>
    private bool breakingAnimStarted;
    /// <summary>
    /// Rest pose of the bubble captured in Start; reset restores it and the wobble is computed from
    /// it.
    /// </summary>
    private Vector3 bubblePos;
    private Vector3 bubbleScale;
    /// <summary>
    /// Time.time of the most recent accepted hit.
    /// </summary>
    private float startedTime;


    // Use this for initialization
    private void Start()
    {
        base.Start();

        bAnimating = true;
        SetupAnimation();

		fClampingThreshold = 50;
        fAnimationSpeed = .033f; 
        groundMovingBug = false;
        // Bubble and shadow children are optional; if either is missing its field stays null and
        // each later use checks it first.
        Transform t = this.transform.FindChild("bubble");
        if(t!=null && t.gameObject != null)
        {
            bubble = t.gameObject;
            bubblePos = bubble.transform.localPosition;
            bubbleScale = bubble.transform.localScale;
        }
        t = this.transform.FindChild("shadow");
        if(t!=null && t.gameObject != null)
        {
            bubbleShadow = t.gameObject;
        }
    }

    /// <summary>
    /// Places the bug at a fresh random start cell and makes its goal its own position, so it stays
    /// put until updateGoals queues steps. It also clears waypoints and restores the bubble, hit
    /// count, traversal count and wobble flag, so the bug starts trapped again.
    /// </summary>
    protected override void reset()
    {
        base.reset();
        meBugType = E_BUG_TYPE.BUG_LADYBUG;

        initialPosition();

        // The grid point gives x and z; y is then replaced with the fixed bug height.
        transform.position = getGridPoint(startBlock.x, startBlock.y);
        Vector3 newPos = transform.position;
        newPos.y = fBugHeight;
        transform.position = newPos;

        BehaviorStructs.Crumb crumb = new BehaviorStructs.Crumb();
        crumb.pos = this.transform.position;
        goalCrumb = crumb;
        setBugGoal(goalCrumb.pos);

        bSTOP = false;
        waypointHit = true;
        this.wayPointList.Clear();

        isReleased = false;
        // updateGoals steps along movingDir, so a fresh bug first walks right.
        movingDir = BehaviorStructs.MoveDir.RIGHT;

        if(bubble != null)
        {
            bubble.renderer.enabled = true;
            bubble.transform.localPosition = bubblePos;
            bubble.transform.localScale = bubbleScale;
        }
        if(bubbleShadow != null)
        {
            bubbleShadow.renderer.enabled = true;
        }
        tilesTraversed = 0;
        nShots = 0;
        breakingAnimStarted = false;
    }

    /// <summary>
    /// Picks a column from 10 to 19 (Next(10) yields 0..9) and scans down from row 48 to the first
    /// free cell. Example: if rows 48 and 47 of column 14 are occupied, the start is (14, 46). If
    /// every row down to 3 is occupied, the scan stops at row 2.
    /// </summary>
    private void initialPosition()
    {
        startBlock.y = 48;
        startBlock.x = 10 + BugsBehavior.random.Next(10);
        startBlock.y = 48;

        while (startBlock.y > 2)
        {
            if (!BehaviorStructs.hasObject(startBlock.x, startBlock.y, BehaviorStructs.MoveDir.NONE))
                break;

            startBlock.y--;
        }
    }

    /// <summary>
    /// True when the column lies outside the on-screen range or the row is 2 or lower; updateGoals
    /// destroys the bug in that case.
    /// </summary>
    private bool checkBounds(int xx, int yy)
    {
        if (xx > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN ||
            xx < CommonData.MOST_LEFT_COLUMN_ON_SCREEN ||
            yy <= 2)
            return true;

        return false;
    }

    protected override void onGridCellChanged(int oldX, int oldY, int newX, int newY)
    {
        // Counted before base handling, so every cell change counts toward the 60-cell limit.
        tilesTraversed++;
        base.onGridCellChanged(oldX, oldY, newX, newY);
    }

    protected override void updateGoals(int x, int y)
    {
        // Broken but the final wobble not yet finished: the bug holds its current position until
        // positionUpdated releases it.
        if (nShots >= 5 && isReleased ==false)
        {
            goalCrumb.pos = transform.position;
            setBugGoal(goalCrumb.pos);
            return;
        }

        if(isReleased)
        {
            waypointHit = true;
            goalCrumb.pos = GameLogic.sGnomeController.transform.position;
            setBugGoal(goalCrumb.pos);
            
            return;
        }

        // Checked before the turn logic, so a bug that leaves the screen or reaches row 2 is
        // removed at once.
        if (checkBounds(x, y))
        {
            destroyBug();
            return;
        }

        // Edge columns count as blocked here (<= and >=), while checkBounds only fires strictly
        // beyond them, so at an edge column the bug turns back instead of being removed.
        if (x <= CommonData.MOST_LEFT_COLUMN_ON_SCREEN ||
            x >= CommonData.MOST_RIGHT_COLUMN_ON_SCREEN ||
            BehaviorStructs.hasObject(x, y, movingDir))
        {
            if (tilesTraversed > 60)
            {
                destroyBug();
                return;
            }


            // Every turn reverses the horizontal direction.
            BehaviorStructs.MoveDir dir = BehaviorStructs.oppositeDir(movingDir);


            // Something lies below the current cell: try two diagonal-down steps toward the new
            // direction and then two sideways steps. If that diagonal is also occupied, take just
            // two sideways steps.
            if (BehaviorStructs.hasObject(x, y, BehaviorStructs.MoveDir.DOWN))
            {
                if (dir == BehaviorStructs.MoveDir.LEFT)
                {
                    if (BehaviorStructs.hasObject(x, y, BehaviorStructs.MoveDir.L_DOWN) == false)
                        enqueueCrumbs(
                            BehaviorStructs.MoveDir.L_DOWN,
                            BehaviorStructs.MoveDir.L_DOWN,
                            dir,
                            dir);
                    else
                        enqueueCrumbs(
                            dir,
                            dir);
                }
                else
                {
                    if (BehaviorStructs.hasObject(x, y, BehaviorStructs.MoveDir.R_DOWN) == false)
                        enqueueCrumbs(
                            BehaviorStructs.MoveDir.R_DOWN,
                            BehaviorStructs.MoveDir.R_DOWN,
                            dir,
                            dir);
                    else
                        enqueueCrumbs(
                            dir,
                            dir);
                }
            }
            else if (BehaviorStructs.hasObject(x, y - 1, BehaviorStructs.MoveDir.DOWN))
            {
                enqueueCrumbs(
                    BehaviorStructs.MoveDir.DOWN,
                    BehaviorStructs.MoveDir.DOWN,
                    dir,
                    dir);
            }
            else
            {
                // Nothing found below either: drop four steps before the two sideways steps.
                enqueueCrumbs(
                    BehaviorStructs.MoveDir.DOWN,
                    BehaviorStructs.MoveDir.DOWN,
                    BehaviorStructs.MoveDir.DOWN,
                    BehaviorStructs.MoveDir.DOWN,
                    dir,
                    dir);
            }
        }
        else
        {
            // Path clear: queue two more steps in the current direction.
            enqueueCrumbs(
                movingDir,
                movingDir);
        }
    }

    protected override float getSpeed()
    {
        // Example: a base speed of 2 becomes 16 once the bubble is broken.
        return base.getSpeed() * (isReleased ? 8f : 1f);
    }

    /// <summary>
    /// Only acts when the direction changes. It uses animation 0 for DOWN and 1 otherwise, and
    /// mirrors the sprite by setting the u of uv[1] and uv[3] to 1 or -1 instead of using mbFlipX.
    /// Directions that are neither left nor right keep the previous uv values.
    /// </summary>
    protected override void updateMaterial()
    {
        if (lastMoveDir != movingDir)
        {
            lastMoveDir = movingDir;

            if (movingDir == BehaviorStructs.MoveDir.DOWN)
                myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(0);
            else
                myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(1);

            animSpt.mbFlipX = false;

            if (BehaviorStructs.rightDir(movingDir))
            {
                uv[1].x = 1.0f;
                uv[3].x = 1.0f;
            }
            else if (BehaviorStructs.leftDir(movingDir))
            {
                uv[1].x = -1.0f;
                uv[3].x = -1.0f;
            }
              

            myMeshFilter.mesh.uv = uv;
        }
    }

    private void directRewardGnomeExtraLife(int amount)
    {
        GameLogic.sGnomeController.mPlayerLifeCount += amount;
        AudioManager.Instance.PlayEffect("PhoenixStone_Rebirth");
    }

    /// <summary>
    /// Event handler form: reads the amount from the sender when it is a
    /// LadyBugRewardAnimationWidget; for any other sender only the sound plays.
    /// </summary>
    public static void RewardGnomeExtraLife(object gameobj, EventArgs args)
    {
        LadyBugRewardAnimationWidget rewardWidget = gameobj as LadyBugRewardAnimationWidget;

        if (rewardWidget != null)
        {
            GameLogic.sGnomeController.mPlayerLifeCount += rewardWidget.amount;
        }

        AudioManager.Instance.PlayEffect("PhoenixStone_Rebirth");
    }

    private void directRewardGnomeros(int amount)
    {
        GameLogic.sGameLogic.EarnedMoney(amount, 0);
        AudioManager.Instance.PlayEffect("ScoreCoin");
    }

    /// <summary>
    /// Same pattern as RewardGnomeExtraLife, but it pays money instead of lives.
    /// </summary>
    public static void RewardGnomeros(object gameobj, EventArgs args)
    {
        LadyBugRewardAnimationWidget rewardWidget = gameobj as LadyBugRewardAnimationWidget;

        if (rewardWidget != null)
        {
            GameLogic.sGameLogic.EarnedMoney(rewardWidget.amount, 0);
        }

        AudioManager.Instance.PlayEffect("ScoreCoin");
    }

    private void directRewardWeapon(E_LADYBUG_REWARDS_TYPES ladybugRewardType)
    {
        // The cast keeps the numeric value, so weapon reward types must share their values with
        // E_WEAPON_TYPE_ORDERED.
        E_WEAPON_TYPE_ORDERED rewardWeaponType = (E_WEAPON_TYPE_ORDERED)ladybugRewardType;

        AutoSaveManager.Instance.AddAmmoForWeapon((int)rewardWeaponType, 1);
        WeaponsManager w = Camera.mainCamera.GetComponent<WeaponsManager>();
        w.RefreshWeaponsCount((int)rewardWeaponType, true);

        AchievementManager.Instance.GetNewRewards(mRewardSeqId, (int)rewardWeaponType);

        // The hint is shown once: the flag is reset before the hint is displayed.
        if (AutoSaveManager.Instance.isFirstTimeKillALadyBug())
        {
            AutoSaveManager.Instance.ResetFirstTimeKillALadyBug();
            HUDController.showLadybugHint();
        }

        AudioManager.Instance.PlayEffect("Gadget_DropIntoInventory");
    }

    /// <summary>
    /// Event handler form of the weapon reward; unlike directRewardWeapon, it skips the achievement
    /// report and the first-kill hint.
    /// </summary>
    public static void RewardWeapon(object gameobj, EventArgs args)
    {
        LadyBugRewardAnimationWidget rewardWidget = gameobj as LadyBugRewardAnimationWidget;

        E_WEAPON_TYPE_ORDERED rewardWeaponType = (E_WEAPON_TYPE_ORDERED)rewardWidget.rewardType;
        AutoSaveManager.Instance.AddAmmoForWeapon((int)rewardWeaponType, 1);

        WeaponsManager w = Camera.mainCamera.GetComponent<WeaponsManager>();
        w.RefreshWeaponsCount((int)rewardWeaponType);

        AudioManager.Instance.PlayEffect("Gadget_DropIntoInventory");
    }

    private void rewardPlayer()
    {
        //because animator has no knowledge of Random rewards, is is controller here, never pass reward type Random to animator
        if (mRewardType == E_LADYBUG_REWARDS_TYPES.E_REWARD_RANDOM)
        {
            E_LADYBUG_REWARDS_TYPES[] types = 
            { 
                E_LADYBUG_REWARDS_TYPES.E_REWARD_MINIME, //0
                E_LADYBUG_REWARDS_TYPES.E_REWARD_CLOCKNOTWORK, //1
                E_LADYBUG_REWARDS_TYPES.E_REWARD_MERCURYFLY, //2
                E_LADYBUG_REWARDS_TYPES.E_REWARD_DECOY, //3
                E_LADYBUG_REWARDS_TYPES.E_REWARD_OILED, //4
                E_LADYBUG_REWARDS_TYPES.E_REWARD_VOLATILE, //5
                E_LADYBUG_REWARDS_TYPES.E_REWARD_BEAMSPLITTER, //6
                E_LADYBUG_REWARDS_TYPES.E_REWARD_GNOMEROS, //7
				E_LADYBUG_REWARDS_TYPES.E_REWARD_LIVES //8
            };

            amount = 10;

            // The integer overload of Random.Range excludes its upper bound, so indices 0..8 cover
            // all nine entries.
            mRewardType = types[UnityEngine.Random.Range(0, types.Length)];
            // A weapon pick that IsWeaponUnlocked reports as unlocked is swapped for 10 gnomeros;
            // lives and gnomeros picks are kept as they are.
            if (mRewardType != E_LADYBUG_REWARDS_TYPES.E_REWARD_GNOMEROS &&
                mRewardType != E_LADYBUG_REWARDS_TYPES.E_REWARD_LIVES &&
            AutoSaveManager.Instance.IsWeaponUnlocked((int)mRewardType))
            {
                mRewardType = E_LADYBUG_REWARDS_TYPES.E_REWARD_GNOMEROS;
                amount = 10;
            }
        }

        if (mRewardType == E_LADYBUG_REWARDS_TYPES.E_REWARD_LIVES)
        {
            directRewardGnomeExtraLife(amount);
        }
        else if (mRewardType == E_LADYBUG_REWARDS_TYPES.E_REWARD_GNOMEROS)
        {
            directRewardGnomeros(amount);
        }
        else
        {
            directRewardWeapon(mRewardType);
        }
    }

    /// <summary>
    /// Before release, contact with the player does nothing here. After release, the reward is
    /// granted before the bug is killed.
    /// </summary>
    protected override void onCollisionWithPlayer(GnomeController gc)
    {
        if (isReleased)
        {
            rewardPlayer();
            if (oneTimeReward)
                AutoSaveManager.Instance.setOneTimeLadybugSpawnedLevel(GameLogic.CurrentLevel);

            BugsBehavior.killBug(this.gameObject, false, false);
        }
    }

    protected override void onCollisionWithProjectile(ProjectileController pc)
    {
        if (isReleased)
            return;

        // Treat any projectile hit as an attack for one unit
        onCollisionWithWeapons(1);
        // After counting the hit, the projectile is sent back through its own initialPosition.
        pc.initialPosition();
    }

    /// <summary>
    /// Public entry so other objects can forward a projectile hit to the protected handler.
    /// </summary>
    public void collidedWithProjectile(ProjectileController pc)
    {
        onCollisionWithProjectile(pc);
    }

    public void onCollisionWithWeapons(int hitcount)
    {
        if (isReleased)
            return;

        // Hits after the fifth are ignored, but one call can overshoot: with nShots at 4, a
        // hitcount of 3 gives 7, which still counts as broken.
        if (nShots >= 5)
            return;

        nShots += hitcount;
        createExplosion(transform.position);

        // Pins the goal to the current position so the bug stops while the final wobble plays.
        if (nShots >= 5)
        {
            goalCrumb.pos = transform.position;
            setBugGoal(goalCrumb.pos);
            waypointHit = true;
        }

        breakingAnimStarted = true;
        // Each accepted hit restarts the wobble timer.
        startedTime = Time.time;
    }

    protected override void positionUpdated()
    {
        base.positionUpdated();

        // The gnome moves, so the goal is refreshed on every position update while released.
        if (isReleased)
        {
            //refresh target
            goalCrumb.pos = GameLogic.sGnomeController.transform.position;
            setBugGoal(goalCrumb.pos);
        }


        if (breakingAnimStarted)
        {
            if (bubble)
            {
                Vector3 nPos = bubblePos;
                // Range(0,1)*0.05 - 0.05 puts the x and y offsets within [-0.05, 0]; only z comes
                // from the rest pose.
                nPos.x = -0.05f + (UnityEngine.Random.Range(0.0f,1.0f))*0.05f;
                nPos.y = -0.05f + (UnityEngine.Random.Range(0.0f,1.0f))*0.05f;
                bubble.transform.localPosition = nPos;

                Vector3 scale = bubbleScale;
                // Only one axis is scaled per update, by a factor between 0.8 and 1.2.
                if(UnityEngine.Random.Range(0.0f,1.0f) < 0.5f)
                {
                    scale.x *= 1.2f - UnityEngine.Random.Range(0.0f,0.4f);
                }
                else
                {
                    scale.y *= 1.2f - UnityEngine.Random.Range(0.0f,0.4f);
                }
                bubble.transform.localScale = scale;
            }
        
            // A wobble lasts 0.4 s for a hit below five and 1 s for the breaking hit.
            float duration = 1f * (nShots < 5 ?0.4f:1f);

            if(Time.time - startedTime > duration)
            {

                breakingAnimStarted = false;
                if (nShots >= 5)
                {
                    releaseLadybug();
                }
            }

        }
    }

    /// <summary>
    /// Hides the bubble, and its shadow only if the bubble exists. It drops any queued waypoints,
    /// faces down and targets the gnome; updateGoals and positionUpdated keep that target current
    /// from then on.
    /// </summary>
    private void releaseLadybug()
    {
        breakingAnimStarted = false;
        bSTOP = false;
        createExplosion(transform.position);

        isReleased = true;
        if(bubble!=null)
        {
            bubble.renderer.enabled = false;
            if(bubbleShadow!=null)
            {
                bubbleShadow.renderer.enabled = false;
            }
        }

        this.wayPointList.Clear();

        movingDir = BehaviorStructs.MoveDir.DOWN;
        goalCrumb.pos = GameLogic.sGnomeController.transform.position;
        setBugGoal(goalCrumb.pos);
    }
}
