/*
 * Drives a flying dragonfly that zigzags up and down the grid, hovers, and dives at the player and
 * at nearby flying insects, pausing after each strike. positionUpdated runs each update: it
 * applies timed direction flips, lets waitAndReturnToSinMove end a pause, then either leaves
 * steering to a goal (goalDirected) or chooses between hovering and a sine-wave sweep. updateGoals
 * finishes a strike in progress (killing the prey or ending a player dive) and starts a timed
 * wait, and the decoy callbacks suspend and restore the same flags. updateMaterial turns the
 * shared flags toLeft, verticalDir and insectTargetUp into sprite flipping, body tilt and shadow
 * placement.
 */
using UnityEngine;

public class DragonFly : BugsBehavior
{
  /// <summary>
  /// Centre line of the sine sweep: the rendered position is this plus the sideways offset, and
  /// only this value advances along verticalDir.
  /// </summary>
  private Vector3 bugPos;
  private bool hasShadow = true;
  /// <summary>
  /// -1 never equals a computed tilt (40, -40 or 0), so the first updateMaterial call always
  /// applies rotation and shadow offset.
  /// </summary>
  private float lastRotationZ = -1f;
  /// <summary>
  /// Static, so every dragonfly shares the values captured by the latest Start.
  /// </summary>
  private static Quaternion shadowRotation;
  private static Vector3 toCameraShift;
  /// <summary>
  /// Set when the current prey lies further along x + z than the bug; it tilts the body as upward
  /// flight does.
  /// </summary>
  private bool insectTargetUp;

  private int frameNum;
  private int lastFrame;
  private bool lastToLeft;
  private bool playerAttack;
  /// <summary>
  /// Time a post-strike pause ends; any value not above 0 means no pause is running.
  /// </summary>
  private float waitEndTime = -1f;
  private BehaviorStructs.MoveDir verticalDir = BehaviorStructs.MoveDir.DOWN;
  /// <summary>
  /// Random phase in radians for the hover wobble; -1 until a sine flight picks one.
  /// </summary>
  private float offsetPart = -1f;
  private bool toLeft;
  /// <summary>
  /// Time the current sine sweep started, so its phase begins at zero; -1 means not started.
  /// </summary>
  private float initialTime = -1f;
  /// <summary>
  /// While not -1, the time a sunflower-fear reversal of verticalDir is undone; it also blocks new
  /// hover or sweep decisions.
  /// </summary>
  private float dirChangeTime = -1f;
  private float horizRange = 1.3f;
  private bool hover;
  private Vector3 hoverPos;
  /// <summary>
  /// Time before which positionUpdated keeps the current hover or sweep choice.
  /// </summary>
  private float decisionTime;
  /// <summary>
  /// True while a goal (player, prey, return point or decoy) steers the bug; positionUpdated then
  /// skips its own movement.
  /// </summary>
  private bool goalDirected;
  /// <summary>
  /// Makes the hover branch of positionUpdated run once per hover spell; only the sine branch
  /// clears it.
  /// </summary>
  private bool attacked;
  private float lastAttack = -1f;
  private GameObject targetInsect;
  private bool eatingInsect;
  /// <summary>
  /// Shadow offsets matching the three tilts chosen in updateMaterial.
  /// </summary>
  private static Vector3 shadowPosUpLeft = new(-0.64f, -0.678f, -88.5f);
  private static Vector3 shadowPosUpRight = new(0.579f, -0.788f, -84.5f);
  private static Vector3 shadowPosDown = new(0.172f, -1.011f, -98.18f);

  private void Start()
  {
    continuedSound = "DragonflyBuzz_LP";
    meBugType = E_BUG_TYPE.BUG_DRAGONFLY;
    base.Start();
    bAnimating = true;
    fAnimationSpeed = .01f;
    SetupAnimation();
    // Unit vector from grid point (15,25) toward the camera; getGridPoint and pointToIndexInt
    // shift by half of it so the bug renders in front of ground objects. Set before reset, which
    // places the bug with it.
    toCameraShift =
      (Camera.mainCamera.transform.position - BehaviorStructs.getGridPoint(
        15,
        25)).normalized;
    reset();
    fClampingThreshold = 40f;
    groundMovingBug = false;
    // Without a shadow object updateMaterial skips shadow placement; otherwise its starting
    // rotation is kept so it can be restored whenever the body tilts.
    if (shadow == null)
    {
      hasShadow = false;
    }
    else
    {
      shadowRotation = shadow.transform.rotation;
    }
  }

  protected override void reset()
  {
    base.reset();
    meBugType = E_BUG_TYPE.BUG_DRAGONFLY;
    // Starts at block (15, 48), the top row checkBounds allows, placed through the camera-shifted
    // getGridPoint; that height becomes fBugHeight.
    initialPosition();
    transform.position = getGridPoint(startBlock.x, startBlock.y);
    var startPosition = transform.position;
    fBugHeight = startPosition.y;
    transform.position = startPosition;
    bugPos = startPosition;
    var crumb = new BehaviorStructs.Crumb
    {
      pos = transform.position, movingDir = movingDir
    };
    goalCrumb = crumb;
    setBugGoal(goalCrumb.pos);
    waypointHit = true;
    wayPointList.Clear();
    playerAttack = false;
    hover = false;
    eatingInsect = false;
    // Sweeps down first, and clearing initialTime and offsetPart makes the next sine flight
    // restart at phase zero with a new wobble phase.
    verticalDir = BehaviorStructs.MoveDir.DOWN;
    toLeft = false;
    offsetPart = -1;
    decisionTime = 0;
    goalDirected = false;
    initialTime = -1;
    dirChangeTime = -1;
    horizRange = 1.3f;
  }

  private void initialPosition()
  {
    startBlock.y = 48;
    startBlock.x = 15;
  }

  /// <summary>
  /// Bounces the vertical sweep between grid rows 4 and 48: at or below 4 it heads UP, at or above
  /// 48 DOWN, and rows between keep the current direction. It only changes state and returns false
  /// for every input.
  /// </summary>
  public bool checkBounds(int x, int y)
  {
    if (y <= 4)
    {
      verticalDir = BehaviorStructs.MoveDir.UP;
    }
    else if (y >= 48)
    {
      verticalDir = BehaviorStructs.MoveDir.DOWN;
    }

    return false;
  }

  protected override void updateMaterial()
  {
    if (animSpt == null || !bAnimating)
    {
      return;
    }

    // frameNum cycles 0 to 5 and integer division by 3 gives frame 0 for 0-2 and 1 for 3-5, so the
    // material swaps every third call, and only when the frame changes.
    frameNum = (frameNum + 1) % 6;
    int newFrame = Mathf.FloorToInt(frameNum / 3);
    if (lastFrame != newFrame)
    {
      lastFrame = newFrame;
      myMeshRenderer.sharedMaterial = animSpt.ApplyNewAnimation(newFrame);
    }

    bool forced = false;
    // A negative x on uv entries 1 and 3 mirrors the sprite; the mesh uv is rewritten only when
    // toLeft changes (forced).
    if (lastToLeft != toLeft)
    {
      forced = true;
      lastToLeft = toLeft;
      if (toLeft)
      {
        uv[1].x = -1f;
        uv[3].x = -1f;
      }
      else
      {
        uv[1].x = 1f;
        uv[3].x = 1f;
      }
    }

    // Under a decoy, facing follows movingDir instead of toLeft.
    if (attractedToLadyBugDecoy)
    {
      if (BehaviorStructs.rightDir(movingDir))
      {
        uv[1].x = 1f;
        uv[3].x = 1f;
      }
      else
      {
        uv[1].x = -1f;
        uv[3].x = -1f;
      }
    }

    if (forced)
    {
      myMeshFilter.mesh.uv = uv;
    }

    Vector3 eulerAngles = transform.rotation.eulerAngles;
    Vector3 newShadowPos;
    // Both halves of the test reduce to flying up or prey above, so toLeft only picks the tilt
    // sign: 40 degrees when facing left, -40 right, and level with shadowPosDown otherwise.
    if ((toLeft && (verticalDir == BehaviorStructs.MoveDir.UP || insectTargetUp)) ||
        (!toLeft && (verticalDir == BehaviorStructs.MoveDir.UP || insectTargetUp)))
    {
      eulerAngles.z = toLeft ? 40f : -40f;
      newShadowPos = toLeft ? shadowPosUpLeft : shadowPosUpRight;
    }
    else
    {
      eulerAngles.z = 0;
      newShadowPos = shadowPosDown;
    }

    // Transform and shadow are touched only when the tilt changes; the shadow's world rotation is
    // reset to the Start value so it does not tilt with the body.
    if (lastRotationZ != eulerAngles.z)
    {
      lastRotationZ = eulerAngles.z;
      transform.rotation = Quaternion.Euler(eulerAngles);
      if (hasShadow)
      {
        shadow.transform.localPosition = newShadowPos;
        shadow.transform.rotation = shadowRotation;
      }
    }
  }

  protected override void onAttractedToLadyBugDecoy()
  {
    base.onAttractedToLadyBugDecoy();
    eatingInsect = false;
    // Releases the current prey so it can move again and other dragonflies may target it: a flying
    // bug loses its targetOfDragonFly mark, a centipede is un-stopped.
    if (targetInsect)
    {
      var bugBehavior = targetInsect.gameObject.GetComponent<BugsBehavior>();
      var moveControl = targetInsect.gameObject.GetComponent<MoveControl>();
      if (bugBehavior != null)
      {
        bugBehavior.targetOfDragonFly = false;
      }
      else if (moveControl != null)
      {
        moveControl.mIsCentipedeStopped = false;
      }
    }

    // goalDirected makes positionUpdated skip its own movement while the decoy holds the bug;
    // clearing waitEndTime keeps a pending pause from taking control back.
    playerAttack = false;
    goalDirected = true;
    waitEndTime = -1;
  }

  protected override void onDetachedFromLadyBugDecoy()
  {
    base.onDetachedFromLadyBugDecoy();
    // Hovers at the release point and, as after a strike, starts the 3 second attack cooldown and
    // a 2 second pause before the sweep resumes.
    hoverPos = transform.position;
    eatingInsect = false;
    lastAttack = Time.time;
    insectTargetUp = false;
    waitEndTime = Time.time + 2f;
  }

  protected override void updateGoals(int x, int y)
  {
    // Bounds are checked from the bug's own position rather than from the x and y arguments.
    Vector2Int nPos = pointToIndexInt(transform.position);
    checkBounds(nPos.x, nPos.y);
    // A prey dive is complete: burst at the prey (or here if it is gone), kill it as a bug or a
    // centipede segment, then start the attack cooldown and a 2 second pause.
    if (eatingInsect)
    {
      AudioManager.Instance.PlayEffect("EatingCrunch");
      hoverPos = transform.position;
      eatingInsect = false;
      lastAttack = Time.time;
      if (targetInsect)
      {
        createExplosion(targetInsect.transform.position);
      }
      else
      {
        createExplosion(hoverPos);
      }

      if (targetInsect != null)
      {
        if (targetInsect.GetComponent<BugsBehavior>() != null)
        {
          killBug(targetInsect, false, true);
        }
        else
        {
          MoveControl.killCentipedeSegment(targetInsect, false, false);
        }
      }

      insectTargetUp = false;
      waitEndTime = Time.time + 2f;
    }

    // A player dive ends with a 3 second pause instead.
    if (playerAttack)
    {
      playerAttack = false;
      waitEndTime = Time.time + 3f;
    }

    // Steering returns to positionUpdated, where waitAndReturnToSinMove runs the pause.
    goalDirected = false;
  }

  /// <summary>
  /// Moves grid points half a unit toward the camera; pointToIndexInt subtracts the same shift
  /// first, so a point produced here maps back to its own cell.
  /// </summary>
  protected override Vector3 getGridPoint(int x, int y)
  {
    Vector3 v = BehaviorStructs.getGridPoint(x, y);
    v += toCameraShift * 0.5f;
    return v;
  }

  protected override Vector2Int pointToIndexInt(Vector3 v)
  {
    v -= toCameraShift * 0.5f;
    return BehaviorStructs.pointToIndexInt(v);
  }

  /// <summary>
  /// While a pause lasts, decisions are pushed 2 seconds ahead and the bug hovers. When it ends,
  /// the bug is sent to the point on the x = z diagonal with the same x + z (x 2, z 4 gives goal x
  /// and z 3); it faces right if its x - z is below the goal's 0, and bugPos is moved there at the
  /// current height so the sweep resumes from that point.
  /// </summary>
  private void waitAndReturnToSinMove()
  {
    Vector3 position = transform.position;
    if (waitEndTime > 0)
    {
      if (Time.time > waitEndTime)
      {
        waitEndTime = -1;
        initialTime = -1;
        goalCrumb.pos.x = (position.x + position.z) * 0.5f;
        goalCrumb.pos.z = goalCrumb.pos.x;
        setBugGoal(goalCrumb.pos);

        if (position.x - position.z < goalCrumb.pos.x - goalCrumb.pos.z)
        {
          toLeft = false;
        }
        else
        {
          toLeft = true;
        }

        goalDirected = true;
        waypointHit = false;
        hover = true;
        // A decision is due as soon as the goal releases control, and because hover is true that
        // decision switches to the sine sweep.
        decisionTime = Time.time - 1f;
        bugPos = goalCrumb.pos;
        bugPos.y = position.y;
      }
      else
      {
        decisionTime = Time.time + 2f;
        hover = true;
        goalDirected = false;
      }
    }
  }

  protected override void positionUpdated()
  {
    // Undoes a sunflower-fear reversal one second after it began.
    if (dirChangeTime != -1f && dirChangeTime < Time.time)
    {
      verticalDir = BehaviorStructs.oppositeDir(verticalDir);
      dirChangeTime = -1f;
    }

    if (IsSunflowerFearEffectEnabled)
    {
      IsSunflowerFearEffectEnabled = false;
      verticalDir = BehaviorStructs.oppositeDir(verticalDir);
      dirChangeTime = Time.time + 1f;
    }

    waitAndReturnToSinMove();

    if (goalDirected)
    {
      return;
    }

    waypointHit = true;
    // Decisions wait for decisionTime and for no pending fear reversal.
    if (decisionTime < Time.time && dirChangeTime < 0)
    {
      // A player dive needs the player within 15 grid blocks (squared lengths compared), 3 seconds
      // since the last attack, the bug hovering and a 20% roll; getSpeed then triples speed until
      // updateGoals ends the dive.
      if (player != null)
      {
        var playerPos = player.transform.position;
        if ((playerPos - transform.position).sqrMagnitude <
            Mathf.Pow(Environment.gridBlkSize * 15f, 2)
            && Time.time - lastAttack > 3f
            && hover && Random.Range(0f, 1f) < 0.2f)
        {
          goalCrumb.pos = playerPos;
          setBugGoal(goalCrumb.pos);
          goalDirected = true;
          playerAttack = true;
          waypointHit = false;
          return;
        }
      }

      // From the sweep, 80% of decisions start a 1 to 2 second hover at the current spot; a
      // hovering bug always goes back to sweeping, as does the other 20%, for 2 seconds.
      if (!hover && Random.Range(0f, 1f) < 0.8f)
      {
        hover = true;
        hoverPos = transform.position;
        decisionTime = Time.time + Random.Range(1f, 2f);
      }
      else
      {
        hover = false;
        decisionTime = Time.time + 2f;
      }
    }

    if (!hover)
    {
      attacked = false;
      if (initialTime == -1f)
      {
        initialTime = Time.time;
      }

      if (offsetPart == -1f)
      {
        offsetPart = (Mathf.PI / 180f) * Random.Range(0, 360);
      }

      // The sideways offset swings along nDir[1] with amplitude horizRange at 3 radians per
      // second; toLeft follows the sign of its rate, the cosine.
      var sin = Mathf.Sin(3f * Time.time - 3f * initialTime);
      var nPos = (horizRange * sin) * BehaviorStructs.nDir[1];
      if (Mathf.Cos(3f * Time.time - 3f * initialTime) < 0f)
      {
        toLeft = true;
      }
      else
      {
        toLeft = false;
      }

      // Forward speed along verticalDir scales with the offset's length, so the bug stalls at the
      // middle of each swing (sin 0) and moves fastest at its ends, tracing a zigzag.
      bugPos += (1f * Mathf.Abs(nPos.magnitude / 1f) *
                 BehaviorStructs.nDir[(int)verticalDir].normalized * getSpeed() *
                 Time.deltaTime);

      Vector3 tempPos = bugPos;
      tempPos += nPos;
      transform.position = tempPos;
    }
    else if (bugY < 47 && !attacked)
    {
      // Tries to strike prey first; otherwise places the bug on a wobble around hoverPos, a 0.05
      // circle in x and z at 8 rad/s and a 0.1 bob in y at 5 rad/s, with the goal following it.
      if (!attackNearbyFlyingInsect())
      {
        Vector3 tempPos;
        tempPos = new Vector3();
        tempPos.x += Mathf.Cos(8f * Time.time + offsetPart) * 0.05f;
        tempPos.z += Mathf.Sin(8f * Time.time + offsetPart) * 0.05f;
        tempPos.y += Mathf.Sin(5f * Time.time + offsetPart) * 0.1f;
        transform.position = hoverPos + tempPos;
        goalCrumb.pos = transform.position;
        setBugGoal(goalCrumb.pos);
      }

      attacked = true;
    }
  }

  /// <summary>
  /// Starts a dive at the first suitable prey within 10 grid blocks and returns true if it did; it
  /// does nothing while eating or within 3 seconds of the last attack.
  /// </summary>
  private bool attackNearbyFlyingInsect()
  {
    if (eatingInsect || Time.time - lastAttack < 3f)
    {
      return false;
    }

    Vector3 myPos = transform.position;
    Collider[] groundBugColliders = Physics.OverlapSphere(myPos, Environment.gridBlkSize * 10f);
    foreach (Collider collider in groundBugColliders)
    {
      GameObject targetGO = collider.gameObject;
      if (targetGO)
      {
        var flyingBug = targetGO.GetComponent<BugsBehavior>();
        MoveControl centipedeBug = null;

        if (flyingBug == null)
        {
          centipedeBug = targetGO.GetComponent<MoveControl>();
        }

        if (flyingBug != null)
        {
          // Flying prey must not be a ground mover, another dragonfly, or already claimed;
          // claiming it keeps other dragonflies from picking it.
          if (!flyingBug.groundMovingBug &&
              flyingBug.BugType != E_BUG_TYPE.BUG_DRAGONFLY &&
              !flyingBug.targetOfDragonFly)
          {
            flyingBug.targetOfDragonFly = true;
            targetInsect = flyingBug.gameObject;
            var targetPos = targetInsect.transform.position;
            goalDirected = true;
            goalCrumb.pos = targetPos;
            setBugGoal(goalCrumb.pos);
            eatingInsect = true;
            waypointHit = false;

            // Prey further along x + z counts as above and tilts the body; the x - z comparison
            // sets facing.
            if ((myPos.x + myPos.z) < (targetPos.x + targetPos.z))
            {
              insectTargetUp = true;
            }
            else
            {
              insectTargetUp = false;
            }

            if ((myPos.x - myPos.z) < (targetPos.x - targetPos.z))
            {
              toLeft = false;
            }
            else
            {
              toLeft = true;
            }

            return true;
          }
        }
        else if (centipedeBug != null && centipedeBug.isHead() &&
                 centipedeBug.follower == null)
        {
          targetInsect = centipedeBug.gameObject;
          Vector3 targetPos = targetInsect.transform.position;
          goalDirected = true;
          goalCrumb.pos = targetPos;
          setBugGoal(goalCrumb.pos);
          eatingInsect = true;
          waypointHit = false;

          if ((myPos.x + myPos.z) < (targetPos.x + targetPos.z))
          {
            insectTargetUp = true;
          }
          else
          {
            insectTargetUp = false;
          }

          if ((myPos.x - myPos.z) < (targetPos.x - targetPos.z))
          {
            toLeft = false;
          }
          else
          {
            toLeft = true;
          }

          return true;
        }
      }
    }

    return false;
  }

  protected override float getSpeed()
  {
    // Player dives triple speed and prey dives multiply it by 10; both together give 30 times.
    return base.getSpeed() * (playerAttack ? 3 : 1) * (eatingInsect ? 10 : 1);
  }
}
