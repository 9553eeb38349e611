/*
 * Moves an earwig across the grid toward the far half, pausing one second at each unpoisoned
 * mushroom ahead and then poisoning it. reset picks a random start block and direction.
 * updateGoals runs each grid step and queues two crumbs: sideways, upward while fleeing a
 * sunflower, or none while the poisonMushrooms wait sets bSTOP. startWaitTime is shared by
 * poisonMushrooms, updateMaterial and the decoy handler.
 */
using System.Xml.Serialization;
using UnityEngine;

public class Earwig : BugsBehavior
{
    Vector3 origShadowPos;
    Vector3 p;
    Vector3 shp;

    /// <summary>
    /// -1 means no sunflower retreat; otherwise the number of upward rounds already queued.
    /// </summary>
    int fearBackoff = -1;
    float l = 0.001f;
    /// <summary>
    /// -1 means no poison wait; otherwise the Time.time when the pause at a mushroom ends.
    /// </summary>
    float startWaitTime = -1f;

    float lastCollideTime = -1f;

    // Use this for initialization
    void Start()
    {
        base.Start();
        groundMovingBug = true;
        this.bAnimating = true;
        SetupAnimation();
        this.animSpt.SetAnimSpeed(0.005f);
        this.fClampingThreshold = 45;

        if (shadow != null)
        {
            origShadowPos = shadow.transform.localPosition;
        }
    }

    protected override void reset()
    {
        base.reset();
        meBugType = E_BUG_TYPE.BUG_EARWIG;

        initialPosition();

        // The start column is 6 or 26, so the bug heads toward the opposite half.
        bStartOnLeft = (startBlock.x <= 15);

        if (bStartOnLeft)
            movingDir = BehaviorStructs.MoveDir.RIGHT;
        else
            movingDir = BehaviorStructs.MoveDir.LEFT;

        transform.position = BehaviorStructs.getBlock(startBlock.x, startBlock.y).pos;
        Vector3 v3Pos = transform.position;
        v3Pos.y = fBugHeight;
        transform.position = v3Pos;
        // The first goal is the bug's own position, so with waypointHit set and the list cleared,
        // planning starts fresh from here.
        BehaviorStructs.Crumb crumb = new BehaviorStructs.Crumb();
        crumb.pos = this.transform.position;
        crumb.movingDir = movingDir;
        goalCrumb = crumb;
		setBugGoal (goalCrumb.pos);
		waypointHit = true;
		wayPointList.Clear ();
        fearBackoff = -1;

        startWaitTime = -1f;
    }

    void initialPosition()
    {
        bool found = false;
        Vector2Int pos = startBlock;
        iPlayerUpperBound = 20;
        while (found == false)
        {
            pos.y = iPlayerUpperBound + random.Next(48 - iPlayerUpperBound);
            // Rows fall in 20–47; random.Next(3) % 2 maps 0,1,2 to 0,1,0, so column 6 comes up two
            // times in three and column 26 one in three. Drawing repeats until isGap reports
            // false.
            pos.x = 6 + ((random.Next(3) % 2) * 20);
            if (BehaviorStructs.isGap(pos.x, pos.y, BehaviorStructs.MoveDir.NONE) == false)
                found = true;
        }
        startBlock = pos;
    }

    public bool checkBounds(int x, int y)
    {
        // True when the column is off screen or the block is a hole, ignoring mushrooms.
        if (x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN || BehaviorStructs.isHoleIgnoreMushrooms(x, y, movingDir))
            return true;

        if (x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN || BehaviorStructs.isHoleIgnoreMushrooms(x, y, movingDir))
            return true;

        return false;
    }

    protected override void onAttractedToLadyBugDecoy()
    {
        base.onAttractedToLadyBugDecoy();
        // Cancelling the poison wait lets the decoy pull the bug away mid-pause.
        startWaitTime = -1f;
        animSpt.StartAnim(true);
        bSTOP = false;
    }

    protected override void updateMaterial()
    {
        // The bob amplitude is steady while pausing and random while walking.
        if (startWaitTime > 0f)
            l = 0.002f;
        else
            l = Random.Range(0f, 0.003f);

        p = transform.position;
        p.y += l * Mathf.Sin(30.0f * Time.time);
        transform.position = p;

        if (shadowEnabled)
        {
            shadow.transform.localPosition = origShadowPos;
        }

        if (animSpt == null || !bAnimating)
            return;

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

    bool poisonMushrooms(int x, int y)
    {
        // While the pause runs, keep returning true so updateGoals holds the bug stopped.
        if (startWaitTime != -1f && startWaitTime > Time.time)
        {
            return true;
        }

        if (movingDir == BehaviorStructs.MoveDir.RIGHT)
        {
            if (Environment.hasMushroom(x + 1, y) == true && Environment.hasPoisonedMushroom(x + 1, y) == false)
            {
                // Once the pause has elapsed, poison the mushroom and return false so movement
                // resumes.
                if (startWaitTime > 0f)
                {
                    if (Environment.labelPoisonedMushroom(x + 1, y))
                    {
                        AudioManager.Instance.PlayEffect("BugsPoisoningAction");
                        bInvisible = true;
                    }
                    startWaitTime = -1f;
                    animSpt.StartAnim(true);
                }
                else
                {
                    animSpt.StartAnim(false);
                    // E.g. a mushroom seen at t=10 gives 11; calls before 11 return true, and the
                    // first call at or after 11 poisons it.
                    startWaitTime = Time.time + 1f;
                    return true;
                }
            }
        }
        else if (movingDir == BehaviorStructs.MoveDir.LEFT)
        {
            if (Environment.hasMushroom(x - 1, y) == true && Environment.hasPoisonedMushroom(x - 1, y) == false)
            {
                if (startWaitTime > 0f)
                {
                    if (Environment.labelPoisonedMushroom(x - 1, y))
                    {
                        AudioManager.Instance.PlayEffect("BugsPoisoningAction");
                        bInvisible = true;
                    }
                    startWaitTime = -1f;
                    animSpt.StartAnim(true);
                }
                else
                {
                    animSpt.StartAnim(false);
                    startWaitTime = Time.time + 1f;
                    return true;
                }
            }
        }

        return false;
    }

    void setVisibility(bool visible)
    {
    }

    protected override void updateGoals(int x, int y)
    {
        // destroyBug does not end this method; the update continues.
        if (checkBounds(x, y))
        {
            destroyBug();
        }

        setVisibility(true);

        if (IsSunflowerFearEffectEnabled == true || fearBackoff > -1)
        {
            // From -1, reaching 8 allows nine rounds of two UP crumbs (18 steps), unless a gap
            // above or row 48 ends the retreat sooner. The bug then turns toward the opposite
            // half.
            if (BehaviorStructs.isGap(x, y, BehaviorStructs.MoveDir.UP) || y >= 48 || fearBackoff >= 8)
            {
                fearBackoff = -1;
                IsSunflowerFearEffectEnabled = false;
                if (x > 15)
                    movingDir = BehaviorStructs.MoveDir.LEFT;
                else
                    movingDir = BehaviorStructs.MoveDir.RIGHT;
            }
            else
            {
                ++fearBackoff;
                BehaviorStructs.MoveDir[] moveStack = { BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP };
                enqueueCrumbs(moveStack);
            }

            return;
        }
        else if (poisonMushrooms(x, y) == true)
        {
            this.bSTOP = true;
            return;
        }

        this.bSTOP = false;

        BehaviorStructs.MoveDir[] moveStack2 = { movingDir, movingDir };
        enqueueCrumbs(moveStack2);
    }

    protected override void onBugCollision(BugsBehavior bug)
    {
        // Only sideways movers not under decoy or fear reverse. Beetles are ignored, and a 0.5 s
        // gap debounces repeated contacts.
        if (!attractedToLadyBugDecoy && !IsSunflowerFearEffectEnabled
            && Time.time - lastCollideTime >= 0.5f
            && bug.BugType != E_BUG_TYPE.BUG_BEETLE
            && movingDir != BehaviorStructs.MoveDir.DOWN
            && movingDir != BehaviorStructs.MoveDir.UP)
        {
            lastCollideTime = Time.time;
            waypointHit = true;
            // Clearing waypoints makes the reversed direction take effect at once.
            wayPointList.Clear();
            movingDir = BehaviorStructs.oppositeDir(movingDir);
            base.onBugCollision(bug);
        }
    }
}
