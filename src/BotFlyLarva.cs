/*
 * A ground-moving larva that moves down the grid in steps, choosing each step's direction from its
 * Type, and lines up with the player once it reaches row 3. Each goal update records the player's
 * cell, removes the larva if it is off screen, handles the sunflower fear climb, picks a
 * direction, steers around objects and queues a crumb from getMaxMove as the next waypoint.
 * updateMaterial reacts to direction changes by swapping animation, shadow and UV mirroring, and
 * pulses the scale on a timer. reset and initialPosition(x, y) set the start cell, and Start
 * captures the scale and either keeps or destroys the shadow children.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]

public class BotFlyLarva : BugsBehavior
{

    /// <summary>
    /// Selects which steering rule updateGoals applies above row 3: LS and RS drift down toward one
    /// side and turn back near the edge columns, DS mostly falls straight down, and GS steers
    /// toward the player's column.
    /// </summary>
    public enum Type
    {
        LS,
        RS,
        DS,
        GS
    }
	public Type type = Type.LS;

    /// <summary>
    /// Set by initialPosition(x, y) so that reset keeps the given start cell instead of picking a
    /// random one.
    /// </summary>
    bool initialPos;

    /// <summary>
    /// Counts fear-climb updates: -1 after reset and 0 after each finished climb, and the climb
    /// ends once it reaches 8.
    /// </summary>
    int fearBackoff = -1;
    /// <summary>
    /// Last direction other than UP seen while afraid, restored when the climb ends.
    /// </summary>
    BehaviorStructs.MoveDir fearDir;

    Vector3 initScale;

    public int eggX = 0;
    public int eggY = 0;

    /// <summary>
    /// Sub-cell index (cells split by 5) written by getDivergenceDir and read from the other larvae
    /// in the same call, so a larva's value is as fresh as its own last call.
    /// </summary>
    public Vector2Int subIdx = new Vector2Int();

    private GameObject shadowVer;
    private GameObject shadowHoriz;
    private GameObject shadowDiag;

    private bool lastVer = false; 
    private bool lastHoriz = false;
    private bool lastDiag = false;

    /// <summary>
    /// True when the matching shadow child was found in Start.
    /// </summary>
    private bool hasVer = false;
    private bool hasHoriz = false;
    private bool hasDiag = false;

    /// <summary>
    /// Current pulse factor applied to one axis of initScale; reset sets it back to 1.
    /// </summary>
    private float scaleF = 1f;
    /// <summary>
    /// Per-larva speed multiplier, set in Start to between 1.01 and 1.4 and compounded by
    /// increaseSpeed; reset leaves it unchanged.
    /// </summary>
    private float privateSpdFac = 1f;

    /// <summary>
    /// Direction the diagonal shadow was last posed for; NONE forces the pose to be reapplied on
    /// the next diagonal move.
    /// </summary>
    BehaviorStructs.MoveDir lastShadowDir = BehaviorStructs.MoveDir.NONE;

    /// <summary>
    /// Local rotation and position of the diagonal shadow for right-going and left-going diagonals;
    /// the quaternions are built once from these angles and shared by every larva.
    /// </summary>
    static Vector3 diagRightShadowRot = new Vector3(311.1f, 325.4f, 215.4f);
    static Vector3 diagLeftShadowRot = new Vector3(292.1f, 343f, 140.5f);
    static Quaternion diagRightShadowRotQuat = Quaternion.Euler(BotFlyLarva.diagRightShadowRot);
    static Quaternion diagLeftShadowRotQuat = Quaternion.Euler(BotFlyLarva.diagLeftShadowRot);

    static Vector3 diagRightShadowPos = new Vector3(-0.023f, -0.164f, -7.05f);
    static Vector3 diagLeftShadowPos = new Vector3(0.018f, -0.183f, -8.005f);

    /// <summary>
    /// -1 means no phase yet; updateMaterial replaces it with a random value from 0 to 1.5 on its
    /// first call, so larvae do not pulse in step.
    /// </summary>
    float sinOffset = -1f;
    /// <summary>
    /// Base and sine-driven parts of the pulse factor: 0.75 and 0.25 for sideways moves, 0.85 and
    /// 0.15 for diagonal and vertical ones.
    /// </summary>
    float staticScalePortion = 0.75f;
    float dynamicScalePortion = 0.25f;

    /// <summary>
    /// Time of the last scale change; the pulse is recomputed at most every 0.3 seconds.
    /// </summary>
    float lastScaleAnimationTime = 0f;

    // The gridded position of the player
    Vector2Int playerGridCell = new Vector2Int();

    /// <summary>
    /// Direction the material and UVs were last set for; it starts at NONE so the first
    /// updateMaterial call applies them.
    /// </summary>
    BehaviorStructs.MoveDir lastMovingDir = BehaviorStructs.MoveDir.NONE;

    private BehaviorStructs.MoveDir returnToBottomDir;

    // Use this for initialization
    void Start ()
    {
        // The bug type is set before base.Start runs, and reset sets it again after base.reset.
        meBugType = E_BUG_TYPE.BUG_BOTFLY_LARVA;
        base.Start();

        groundMovingBug = true;

        bAnimating = true;
        SetupAnimation();

        // reset positions the larva and seeds its first goal crumb; the clamping threshold set
        // after it stays at 25 for hit tests.
        reset();
        fClampingThreshold = 25f;

        // The float overload of Random.Range is inclusive, giving 1.01 to 1.4, so each larva moves
        // at a slightly different speed.
        privateSpdFac = 1 + UnityEngine.Random.Range(0.01f, 0.4f);

        // Captured once; every pulse in updateMaterial scales from this value, so pulses never
        // compound.
        initScale = transform.localScale;

        // With enemy optimization on, the shadow children are destroyed and updateShadow returns
        // early, so the empty shadow fields are not read.
        if (!CommonData.OptimizeEnemies)
        {
            Transform shadowTrans = this.transform.FindChild("shadow_ver");
            if (shadowTrans != null && shadowTrans.gameObject != null)
            {
                this.shadowVer = shadowTrans.gameObject;
                this.hasVer = true;
            }

            shadowTrans = this.transform.FindChild("shadow_hor");
            if (shadowTrans != null && shadowTrans.gameObject != null)
            {
                this.shadowHoriz = shadowTrans.gameObject;
                this.hasHoriz = true;
            }
            shadowTrans = this.transform.FindChild("shadow_diag");
            if (shadowTrans != null && shadowTrans.gameObject != null)
            {
                this.shadowDiag = shadowTrans.gameObject;
                this.hasDiag = true;
            }
        }
        else
        {
            Transform shadowTrans = this.transform.FindChild("shadow_ver");
            if (shadowTrans != null && shadowTrans.gameObject != null)
            {
                GameObject.Destroy(shadowTrans.gameObject);
            }
            shadowTrans = this.transform.FindChild("shadow_hor");
            if (shadowTrans != null && shadowTrans.gameObject != null)
            {
                GameObject.Destroy(shadowTrans.gameObject);
            }
            shadowTrans = this.transform.FindChild("shadow_diag");
            if (shadowTrans != null && shadowTrans.gameObject != null)
            {
                GameObject.Destroy(shadowTrans.gameObject);
            }
        }
    }

    /// <summary>
    /// Multiplies the base speed by this larva's random factor, unless it is drawn to a ladybug
    /// decoy, and by 1.3 while moving down. Example: base 2, factor 1.2, moving DOWN gives 2 × 1.2
    /// × 1.3 = 3.12; the same larva drawn to a decoy gets 2 × 1.3 = 2.6.
    /// </summary>
    protected override float getSpeed()
    {
        return base.getSpeed()
                    * (attractedToLadyBugDecoy ? 1.0f : privateSpdFac)
                    * (movingDir == BehaviorStructs.MoveDir.DOWN ? 1.3f : 1f);
    }

    public void setSiblings(List<BotFlyLarva> bll)
    {
    }


    /// <summary>
    /// Returns the larva to its start state: it picks a random start cell unless one was given,
    /// drops queued waypoints, snaps its height to fBugHeight, faces down with a fixed rotation and
    /// sets the goal crumb at its current position.
    /// </summary>
    protected override void reset()
    {

		chargingPlayer = false;

        base.reset();
        meBugType = E_BUG_TYPE.BUG_BOTFLY_LARVA;
        if (!initialPos)
        {
            initialPosition();
        }
        resetGoal();

        Vector3 pos = transform.position;
        pos.y = fBugHeight;
        transform.position = pos;

        movingDir = BehaviorStructs.MoveDir.DOWN;
        transform.rotation = Quaternion.Euler(new Vector3(330, 230, 0));
        waypointHit = true;
        BehaviorStructs.Crumb newCrumb = new BehaviorStructs.Crumb();
        newCrumb.pos = transform.position;
        newCrumb.movingDir = movingDir;
        goalCrumb = newCrumb;
        setBugGoal(goalCrumb.pos);

        wayPointList.Clear();

        // Starting at -1 lets the first fear climb after a reset run one update longer than later
        // climbs, which restart from 0.
        fearBackoff = -1;

        scaleF = 1f;

		chargingPlayer = false;

        subIdx = new Vector2Int();

        lastVer = false;
        lastHoriz = false;
        lastDiag = false;

        lastShadowDir = BehaviorStructs.MoveDir.NONE;
    }

    /// <summary>
    /// Sets an explicit start cell; initialPos must be set before reset runs, so reset does not
    /// replace the cell with a random one.
    /// </summary>
    public void initialPosition(int x, int y)
    {
        startBlock.x = x;
        startBlock.y = y;
        initialPos = true;
        this.reset();
    }

    /// <summary>
    /// Random start cell: random.Next(100) below 33 puts the larva on row 49 at x = 6 +
    /// random.Next(20); otherwise it starts on row 20 + random.Next(20) at an edge column, so
    /// random.Next(2) = 1 gives x = 26.
    /// </summary>
    void initialPosition()
    {
        if (random.Next(100) < 33)
        {
            startBlock.y = 49;
            startBlock.x = 6 + random.Next(20);
        }
        else
        {
            startBlock.y = 20 + random.Next(20);
            startBlock.x = 6 + 20 * random.Next(2);
        }
    }


    /// <summary>
    /// True when the cell is off the playfield, either outside the on-screen columns or below row
    /// 2; updateGoals destroys the larva in that case.
    /// </summary>
    public bool checkBounds(int x, int y)
    {
        if (x < CommonData.MOST_LEFT_COLUMN_ON_SCREEN || x > CommonData.MOST_RIGHT_COLUMN_ON_SCREEN || y < 2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the requested shadow renderers, writing enabled only when the value differs. For the
    /// diagonal shadow it also poses the child for a right-going or left-going diagonal, but only
    /// when movingDir changed since the last pose.
    /// </summary>
    private void updateShadow(bool ver, bool horiz, bool diag)
    {
        if (CommonData.OptimizeEnemies)
            return;

        if (hasVer && ver != shadowVer.renderer.enabled)
        {
            shadowVer.renderer.enabled = ver;
            lastVer = ver;
        }
        if (shadowHoriz.renderer.enabled != horiz)
        {
            shadowHoriz.renderer.enabled = horiz;
            lastHoriz = horiz;
        }
        if (diag != shadowDiag.renderer.enabled)
        {
            shadowDiag.renderer.enabled = diag;
            lastDiag = diag;
        }

        if (diag)
        {
            if (lastShadowDir != movingDir)
            {
                if (BehaviorStructs.rightDir(movingDir))
                {
                    this.shadowDiag.transform.localRotation = BotFlyLarva.diagRightShadowRotQuat;
                    this.shadowDiag.transform.localPosition = BotFlyLarva.diagRightShadowPos;
                }
                else
                {
                    this.shadowDiag.transform.localRotation = BotFlyLarva.diagLeftShadowRotQuat;
                    this.shadowDiag.transform.localPosition = BotFlyLarva.diagLeftShadowPos;
                }

                lastShadowDir = movingDir;
            }
        }
        else
        {
            // Clearing the pose marker makes the next diagonal move reapply the rotation and
            // position.
            lastShadowDir = BehaviorStructs.MoveDir.NONE;
        }

    }


    /// <summary>
    /// Animation, shadow and UV work happens only when movingDir changes, while the scale pulse
    /// runs on a 0.3 second timer.
    /// </summary>
    protected override void updateMaterial()
    {

        if(lastMovingDir != movingDir)
        {
            lastMovingDir = movingDir;
            // Sideways moves use animation 0 with a stronger pulse, diagonals use 1 and vertical
            // moves use 2.
            if (movingDir == BehaviorStructs.MoveDir.LEFT || movingDir == BehaviorStructs.MoveDir.RIGHT)
            {
                myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(0);
                this.staticScalePortion = 0.75f;
                this.dynamicScalePortion = 0.25f;
                this.updateShadow(false, true, false);
            }
            if (movingDir == BehaviorStructs.MoveDir.L_DOWN || movingDir == BehaviorStructs.MoveDir.R_DOWN || movingDir == BehaviorStructs.MoveDir.L_UP || movingDir == BehaviorStructs.MoveDir.R_UP)
            {
                this.updateShadow(false, false, true);
                myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(1);
                this.staticScalePortion = 0.85f;
                this.dynamicScalePortion = 0.15f;
            }
            if (movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.UP)
            {
                this.updateShadow(true, false, false);
                myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(2);
                this.staticScalePortion = 0.85f;
                this.dynamicScalePortion = 0.15f;
            }

            // The UVs mirror the sprite: x = 1 faces right and x = -1 faces left; UP also flips y
            // to -1, turning the sprite upside down, while DOWN keeps y at 1 with x mirrored.
            if (BehaviorStructs.rightDir(movingDir))
            {
                uv[2].y = 1f;
                uv[3].y = 1f;
                uv[1].x = 1f;
                uv[3].x = 1f;
            }
            else if (BehaviorStructs.leftDir(movingDir))
            {
                uv[2].y = 1f;
                uv[3].y = 1f;
                uv[1].x = -1f;
                uv[3].x = -1f;
            }
            else if (movingDir == BehaviorStructs.MoveDir.UP)
            {//flying up!!!
                uv[1].x = -1f;
                uv[3].x = -1f;
                uv[2].y = -1f;
                uv[3].y = -1f;
            }
            else if (movingDir == BehaviorStructs.MoveDir.DOWN) {
                uv[1].x = -1f;
                uv[3].x = -1f;
                uv[2].y = 1f;
                uv[3].y = 1f;
            }

            // Assigning the array back to mesh.uv is what makes the UV changes take effect.
            myMeshFilter.mesh.uv = uv;
		}

        if (sinOffset == -1f)
        {
            sinOffset = UnityEngine.Random.Range(0f, 1.5f);
        }
        bool horiz = false;
        // For UP and DOWN the pulse stretches the y axis and pins x to 0.25; other directions
        // pulse x and keep y.
        if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.DOWN)
        {
            horiz = true;
        }
        if (Time.time - this.lastScaleAnimationTime > 0.3f)
        {
            Vector3 tmpScale = this.initScale;
            // Example: with sin at 1 and getSpeed equal to fSpeed, a sideways larva gets 0.75 +
            // 0.25 = 1.0, and at sin -1 it gets 0.5. A vertical larva at 1.3 times fSpeed swings
            // by 0.15 × 1.3 = 0.195 around 0.85.
            this.scaleF = this.staticScalePortion + this.dynamicScalePortion * Mathf.Sin(Time.time * 10f + sinOffset * 10f) * getSpeed() / this.fSpeed;

            if (horiz)
            {
                tmpScale.y = tmpScale.y * this.scaleF;
                tmpScale.x = 0.25f;
            }
            else
            {
                tmpScale.x = tmpScale.x * this.scaleF;
            }
            this.transform.localScale = tmpScale;
            
            lastScaleAnimationTime = Time.time;
        }
    }
	/// <summary>
	/// Drops queued waypoints and sets waypointHit, the same pair reset uses.
	/// </summary>
	public void resetGoal()
    {
        waypointHit = true;
        wayPointList.Clear();
    }

    /// <summary>
    /// Hit test in screen space. While moving UP or DOWN the x tolerance is a quarter of the
    /// threshold, so 25 / 4 = 6.25 across and 25 along y; other directions use 25 on both axes.
    /// </summary>
    protected override bool isBugHit(Vector3 bugPosOnScr, Vector3 projPosOnScr)
    {
        if (movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.UP)
        {
            return Math.Abs(projPosOnScr.x - bugPosOnScr.x) < fClampingThreshold / 4f && Math.Abs(projPosOnScr.y - bugPosOnScr.y) < fClampingThreshold;
        }
        else if (movingDir == BehaviorStructs.MoveDir.DOWN || movingDir == BehaviorStructs.MoveDir.UP)
        {
            return Math.Abs(projPosOnScr.x - bugPosOnScr.x) < fClampingThreshold / 2f && Math.Abs(projPosOnScr.y - bugPosOnScr.y) < fClampingThreshold;
        }
        else
        {
            return Math.Abs(projPosOnScr.x - bugPosOnScr.x) < fClampingThreshold && Math.Abs(projPosOnScr.y - bugPosOnScr.y) < fClampingThreshold;
        }
    }

    /// <summary>
    /// Set when a charge at the player starts on row 3. The next goal update clears it and the
    /// waypoints instead of steering, so a charge lasts one goal.
    /// </summary>
    private bool chargingPlayer = false;

    /// <summary>
    /// Chooses the next step from grid cell (x, y). The order matters: bounds first, then the fear
    /// climb, then ending a charge, then direction by row or Type, then object avoidance and the
    /// step length.
    /// </summary>
    protected override void updateGoals(int x, int y)
    {
        // The player's cell is read first, so getCollisionAvoidingDir, called later in this
        // update, uses the same cell.
        this.playerGridCell = gnomeController.gnomeGridPos;

        if (checkBounds(x, y))
        {
            destroyBug();
            return;
        }

        // Fear climb: two UP crumbs are queued per update until there is a gap upward, the larva
        // reaches row 48 or higher, or fearBackoff reaches 8, and then the last non-UP direction
        // resumes. Starting from -1 that is up to nine climbs; starting from 0 it is eight.
        if (IsSunflowerFearEffectEnabled)
        {
            if (movingDir != BehaviorStructs.MoveDir.UP)
            {
                fearDir = movingDir;
            }
            if (BehaviorStructs.isGap(x, y, BehaviorStructs.MoveDir.UP) || (y >= 48) || fearBackoff >= 8)
            {
                fearBackoff = 0;
                IsSunflowerFearEffectEnabled = false;
                movingDir = fearDir;
            }
            else
            {
                fearBackoff++;
                enqueueCrumbs(new BehaviorStructs.MoveDir[] { BehaviorStructs.MoveDir.UP, BehaviorStructs.MoveDir.UP });
            }
            return;
        }

        // rnd is drawn once per update and shared by the LS, RS and DS tables; LS and RS draw a
        // second number for their edge check.
        float rnd = UnityEngine.Random.Range(0f, 1f);

        var gridDiffX = this.playerGridCell.x - x;
        var gridDiffY = this.playerGridCell.y - y;
		if (this.chargingPlayer)
		{
			this.chargingPlayer = false;
			this.waypointHit = true;
			this.wayPointList.Clear();
			return;
		}

        // Row 3 is the approach row: the larva steps one cell sideways toward the player's column,
        // and once in that column it aims straight at the player's cell moving UP.
        if (y == 3)
        {
            if (gridDiffX == 0)
            {
                this.chargingPlayer = true;
                this.goalCrumb.pos = BehaviorStructs.getGridPoint(this.playerGridCell.x, this.playerGridCell.y);
                this.setBugGoal(this.goalCrumb.pos);
                this.goalCrumb.movingDir = BehaviorStructs.MoveDir.UP;
                movingDir = BehaviorStructs.MoveDir.UP;
                return;
            }
            else if (gridDiffX < 0)
            {
                movingDir = BehaviorStructs.MoveDir.LEFT;
            }
            else if (gridDiffX > 0)
            {
                movingDir = BehaviorStructs.MoveDir.RIGHT;
            }
        }
        else if (type == Type.LS || type == Type.RS)
        {
            // LS: at x above 7 and on a 90% draw, LEFT 20%, L_DOWN 65% (55% plus the last 10%) and
            // DOWN 15%; otherwise R_DOWN, which moves it away from the left side. RS mirrors this
            // with x below 25.
            if (type == Type.LS)
            {
                if (x > 7 && UnityEngine.Random.Range(0f, 1f) >= 0.1f)
                {
                    if (rnd < 0.2f)
                        movingDir = BehaviorStructs.MoveDir.LEFT;
                    else if (rnd < 0.75f)
                        movingDir = BehaviorStructs.MoveDir.L_DOWN;
                    else if (rnd < 0.9f)
                        movingDir = BehaviorStructs.MoveDir.DOWN;
                    else
                        movingDir = BehaviorStructs.MoveDir.L_DOWN;
                }
                else
                    movingDir = BehaviorStructs.MoveDir.R_DOWN;
            }
            else if (type == Type.RS)
            {
                if (x < 25 && UnityEngine.Random.Range(0f, 1f) >= 0.1f)
                {
                    if (rnd < 0.2f)
                        movingDir = BehaviorStructs.MoveDir.RIGHT;
                    else if (rnd < 0.75f)
                        movingDir = BehaviorStructs.MoveDir.R_DOWN;
                    else if (rnd < 0.9f)
                        movingDir = BehaviorStructs.MoveDir.DOWN;
                    else
                        movingDir = BehaviorStructs.MoveDir.R_DOWN;
                }
                else
                    movingDir = BehaviorStructs.MoveDir.L_DOWN;
            }
        }
        else if (type == Type.DS)
        {
            // DS: DOWN 50%, L_DOWN and R_DOWN 15% each, LEFT and RIGHT 10% each.
            if (rnd < 0.1f)
                movingDir = BehaviorStructs.MoveDir.LEFT;
            else if (rnd < 0.2f)
                movingDir = BehaviorStructs.MoveDir.RIGHT;
            else if (rnd < 0.35f)
                movingDir = BehaviorStructs.MoveDir.L_DOWN;
            else if (rnd < 0.5f)
                movingDir = BehaviorStructs.MoveDir.R_DOWN;
            else if (rnd < 0.95f)
                movingDir = BehaviorStructs.MoveDir.DOWN;
            else
                movingDir = BehaviorStructs.MoveDir.DOWN;
        }
        else if( type == Type.GS)
        {
            // GS: diagonally down toward the player's column. In that column it goes UP when the
            // player's row is higher (y grows upward, as getMaxMove's yInc shows), else DOWN.
            if (gridDiffX < 0)
                movingDir = BehaviorStructs.MoveDir.L_DOWN;
            else if (gridDiffX > 0)
                movingDir = BehaviorStructs.MoveDir.R_DOWN;
            else if (gridDiffY > 0)
                movingDir = BehaviorStructs.MoveDir.UP;
            else
                movingDir = BehaviorStructs.MoveDir.DOWN;
        }

        // An object in the chosen direction from the current cell makes the larva change direction
        // at once and queue two crumbs in the new direction.
        if (BehaviorStructs.hasObject(x, y, movingDir))
        {
            movingDir = getCollisionAvoidingDir(movingDir);
            enqueueCrumbs(new BehaviorStructs.MoveDir[] { movingDir, movingDir });
            return;
        }

        // Step length is three cells, two for vertical moves and one on row 3, so the larva
        // rechecks the player's column every cell.
        int maxDist = 3;
        if (movingDir == BehaviorStructs.MoveDir.UP || movingDir == BehaviorStructs.MoveDir.DOWN)
            maxDist = 2;
        if (y == 3)
            maxDist = 1;
        int distMoved = getMaxMove(ref goalCrumb, x, y, movingDir, maxDist);

        // With no room to move, the larva changes direction and queues four crumbs; otherwise the
        // crumb filled by getMaxMove becomes the next waypoint.
        if (distMoved <= 0)
        {
            movingDir = getCollisionAvoidingDir(movingDir);
            enqueueCrumbs(new BehaviorStructs.MoveDir[] { movingDir, movingDir, movingDir, movingDir });
        }
        else
        {
            wayPointList.Enqueue(goalCrumb);
        }
    }

    /// <summary>
    /// Walks from (bX, bY) up to max cells, stopping at the first cell with an object toward dir,
    /// and writes the end cell into c, which is passed by ref so goalCrumb updates even when zero
    /// cells are moved. The step vector comes from the movingDir field, which updateGoals also
    /// passes as dir. Example: at (10, 20) moving L_DOWN with max 3 and an object seen from (9,
    /// 19), the walk steps once and returns 1 with c.pos at (9, 19).
    /// </summary>
    private int getMaxMove(ref BehaviorStructs.Crumb c, int bX, int bY, BehaviorStructs.MoveDir dir, int max)
    {
        c.x = bX;
        c.y = bY;
        c.lastDir = movingDir;
        c.movingDir = dir;
        int xInc = 0, yInc = 0;
        if (BehaviorStructs.rightDir(movingDir))
            xInc = 1;
        else if (BehaviorStructs.leftDir(movingDir))
            xInc = -1;
        if (BehaviorStructs.downDir(movingDir))
            yInc = -1;
        else if (BehaviorStructs.upDir(movingDir))
            yInc = 1;
        int newX = bX, newY = bY;
        int i = 0;
        for (; i < max; ++i)
        {
            if (BehaviorStructs.hasObject(newX, newY, dir))
                break;
            newX += xInc;
            newY += yInc;
        }
        c.pos = BehaviorStructs.getGridPoint(newX, newY);
        return i;
    }

    /// <summary>
    /// Counts other larvae in larvaGroup whose sub-cell lies ahead of this one along dir within
    /// cellDist sub-cells. Straight moves need the same row or column, and diagonals need the
    /// forward quadrant and a Manhattan distance under cellDist. Any larva ahead makes it change
    /// direction through getCollisionAvoidingDir, but 70% of the time the count is dropped and dir
    /// is kept.
    /// </summary>
    private BehaviorStructs.MoveDir getDivergenceDir(BehaviorStructs.MoveDir dir, List<BotFlyLarva> larvaGroup, int cellDist)
    {
        var denom = 5;
        int numLarvaUpstream = 0;
        // Storing this larva's own sub-index here is what the other larvae read in their calls.
        var mySubIdx = BehaviorStructs.pointToSubIndexInt(transform.position, denom);
        this.subIdx = mySubIdx;
        var mySubX = mySubIdx.x;
        var mySubY = mySubIdx.y;
        foreach(BotFlyLarva aLarva in larvaGroup)
        {
            if (aLarva == this)
                continue;
            var upSubIdx = aLarva.subIdx;
            var upX = upSubIdx.x;
            var upY = upSubIdx.y;
            if (dir == BehaviorStructs.MoveDir.RIGHT)
            {
                if (mySubY == upY && (upX - mySubX) < cellDist && (upX - mySubX) >= 0)
                {
                    ++numLarvaUpstream;
                }
            }
            else if (dir == BehaviorStructs.MoveDir.R_DOWN)
            {
                if((upX - mySubX) >= 0 && (mySubY - upY) >= 0 && Math.Abs(upX - mySubX) + Math.Abs(upY - mySubY) < cellDist)
                {
                    ++numLarvaUpstream;
                }
            }
            else if (dir == BehaviorStructs.MoveDir.DOWN)
            {
                if(mySubX == upX && (mySubY - upY) < cellDist && (mySubY - upY) >= 0)
                {
                    ++numLarvaUpstream;
                }
            }
            else if (dir == BehaviorStructs.MoveDir.L_DOWN)
            {
                if ((mySubX - upX) >= 0 && (mySubY - upY) >= 0 && Mathf.Abs(upX - mySubX) + Mathf.Abs(upY - mySubY) < cellDist)
                {
                    ++numLarvaUpstream;
                }
            }
            else if (dir == BehaviorStructs.MoveDir.LEFT)
            {
                if (mySubY == upY && (mySubX - upX) < cellDist && (mySubX - upX) >= 0)
                {
                    ++numLarvaUpstream;
                }
            }
            else if (dir == BehaviorStructs.MoveDir.R_UP)
            {
                if ((upX - mySubX) >= 0 && (upY - mySubY) >= 0 && Mathf.Abs(upX - mySubX) + Mathf.Abs(upY - mySubY) < cellDist)
                {
                    ++numLarvaUpstream;
                }
            }
            else if (dir == BehaviorStructs.MoveDir.L_UP)
            {
                if ((mySubX - upX) >= 0 && (upY - mySubY) >= 0 && Math.Abs(upX - mySubX) + Math.Abs(upY - mySubY) < cellDist)
                {
                    ++numLarvaUpstream;
                }
            }
            else
            {
                if (mySubX == upX && (upY - mySubY) < cellDist && (upY - mySubY) >= 0)
                {
                    ++numLarvaUpstream;
                }
            }
        }
        // Example: two larvae ahead and a draw of 0.8 change the direction; a draw of 0.5 keeps
        // dir even with larvae ahead.
        numLarvaUpstream = (UnityEngine.Random.Range(0f, 1f) < 0.7f) ? 0 : numLarvaUpstream;
        if (numLarvaUpstream > 0)
        {
            return getCollisionAvoidingDir(dir);
        }
        return dir;
    }

    /// <summary>
    /// Moving onto row 3 or below from another row drops the queued crumbs, so the row-3 logic in
    /// updateGoals takes over at once instead of the old path finishing.
    /// </summary>
    protected override void onGridCellChanged(int oldX, int oldY, int newX, int newY)
    {
        base.onGridCellChanged(oldX, oldY, newX, newY);
        if (newY <= 3 && oldY != newY)
        {
            wayPointList.Clear();
            waypointHit = true;
        }
    }

    public override void die(bool playerKilled)
    {
        base.die(playerKilled);
    }

    /// <summary>
    /// The factor compounds, so two calls make it 1.44 times what it was. reset does not undo it,
    /// and getSpeed ignores it near a decoy.
    /// </summary>
    public void increaseSpeed()
    {
        privateSpdFac = privateSpdFac * 1.2f;
    }

    /// <summary>
    /// Fixed escape direction for each move: RIGHT goes to L_DOWN, R_DOWN and R_UP go to LEFT,
    /// L_DOWN and L_UP go to RIGHT, and LEFT goes to R_DOWN. DOWN and any other direction go
    /// sideways toward the player, LEFT when the player's x is at or left of the larva's. Example:
    /// player at x 10 and larva at 14 give 10 − 14 = −4, so LEFT.
    /// </summary>
    public BehaviorStructs.MoveDir getCollisionAvoidingDir(BehaviorStructs.MoveDir dir)
    {
        if (dir == BehaviorStructs.MoveDir.RIGHT)
            return BehaviorStructs.MoveDir.L_DOWN;
        else if (dir == BehaviorStructs.MoveDir.R_DOWN)
            return BehaviorStructs.MoveDir.LEFT;
        else if (dir == BehaviorStructs.MoveDir.DOWN)
            return (playerGridCell.x - bugX) <= 0 ? BehaviorStructs.MoveDir.LEFT : BehaviorStructs.MoveDir.RIGHT;
        else if (dir == BehaviorStructs.MoveDir.L_DOWN)
            return BehaviorStructs.MoveDir.RIGHT;
        else if (dir == BehaviorStructs.MoveDir.LEFT)
            return BehaviorStructs.MoveDir.R_DOWN;
        else if (dir == BehaviorStructs.MoveDir.R_UP)
            return BehaviorStructs.MoveDir.LEFT;
        else if (dir == BehaviorStructs.MoveDir.L_UP)
            return BehaviorStructs.MoveDir.RIGHT;
        else
            return (playerGridCell.x - bugX) <= 0 ? BehaviorStructs.MoveDir.LEFT : BehaviorStructs.MoveDir.RIGHT;

    }

}
