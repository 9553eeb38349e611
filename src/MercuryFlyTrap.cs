/*
 * Stationary weapon that, once per damage interval, eats at most one bug or centipede segment
 * inside a sphere around its position, then awards score and makes an achievement attempt for it.
 * OnInit finds the head, arm and base ring children, blocks its grid cells against centipede
 * movement and starts the head animation. Update drives the damage timer, the arm swing and the
 * reset of the chomping speed. A successful eat in ApplyDamage calls InitInsectEatingAnimation,
 * which sets a flag that Update follows into UpdateInsectEatingAnimation every frame until the arm
 * swings out and back. The end of that swing starts a timed change of chomping speed.
 * DestroyObjects frees only the grid cells this weapon marked itself.
 */
using UnityEngine;
using System.Collections;

public class MercuryFlyTrap : BaseWeapon
{
    /// <summary>
    /// Measures the time since the last eat check. Update resets it after every ApplyDamage call,
    /// so the checks are spaced by mTimeIntervalBetweenApplyDamage.
    /// </summary>
    private TimerUtility mDamageTimer;
    /// <summary>
    /// Base reach of the eat check. ApplyDamage and OnDrawGizmos both multiply it by
    /// mActionRadiusFactor.
    /// </summary>
    public float mSphericalRadius;

    /// <summary>
    /// Alpha written into the base ring's shared material during OnInit.
    /// </summary>
    public float mAlphaValue;

    /// <summary>
    /// Seconds between ApplyDamage calls. Update compares the damage timer against it with a strict
    /// greater-than.
    /// </summary>
    private float mTimeIntervalBetweenApplyDamage;

    protected AnimComp mAnimationComponent;

    /// <summary>
    /// Last value passed to the head animation's SetAnimSpeed: 0.01 after a swing ends, and 0.09
    /// otherwise.
    /// </summary>
    protected float mChompingAnimationSpeed;

    private GameObject mFlyTrapHeadGameObject;
    private GameObject mFlyTrapArmGameObject;

    private GameObject mFlyTrapBaseRingGameObject;
    /// <summary>
    /// Arm angle in degrees around local Z. 180 is the rest pose, and a swing travels below 90
    /// (left) or above 270 (right) before coming back to 180.
    /// </summary>
    private float mRotationAngleForArm;
    private Vector3 mZAxisVector;
    /// <summary>
    /// Set by InitInsectEatingAnimation and cleared by UpdateInsectEatingAnimation once the arm is
    /// back. While it is true, Update advances the swing each frame.
    /// </summary>
    private bool mTriggerInsectEatingAnimation;
    /// <summary>
    /// Set when a swing ends. Update restores the slow chomping speed two seconds later and clears
    /// it.
    /// </summary>
    private bool mTriggerChompingSpeedChange;
    private E_DIRECTION mTriggerArmDirection;
    /// <summary>
    /// Either +1 or -1. It multiplies mRotationSpeed so the arm angle rises or falls, and it flips
    /// at the far end of the swing.
    /// </summary>
    private int mDirectionSignValue;
    /// <summary>
    /// Degrees per second of arm swing, scaled by Time.deltaTime.
    /// </summary>
    private float mRotationSpeed;
    private TimerUtility mChompingSpeedTimer;

	/// <summary>
	/// Bug types the trap may eat. ApplyDamage uses it only to check membership, because its outer
	/// loop over colliders decides which matching bug is taken.
	/// </summary>
	private ArrayList mArrayOfBugKillingPriorities;

    /// <summary>
    /// Grid cells that were empty before this weapon marked them, so ReleaseCenipedeBlockArea
    /// removes only those.
    /// </summary>
    private ArrayList mArrayOfSavedEnvironmentObjects;
	/// <summary>
	/// Grid cell of the weapon's position. The blocked area starts here and extends by increasing
	/// column and row.
	/// </summary>
	private GridPoint2D mGridStartPoint_Center;


	// Use this for initialization
	protected virtual void Start()
    {
        // Derives the interval from mActionRate, so a rate of 2 gives 0.5 seconds. OnInit also
        // assigns 1.0 to the same field.
        mTimeIntervalBetweenApplyDamage = (1.0f / mActionRate);
	}


    protected override void OnInit(Vector3 aStartPosition3D)
    {
        DebugLogger.DEBUG_INFO("Start Function of Mercury Fly Trap-----------------------");

        mLife = 15.0f;


        mDamageTimer = new TimerUtility();
        mDamageTimer.StartTimer();

        // Fixed one-second interval between eat checks, independent of mActionRate.
        mTimeIntervalBetweenApplyDamage = 1.0f;

        mPosition3D = transform.position;

        // FindChild returns null for a missing child, and .gameObject then throws, so these three
        // child names must exist in the prefab.
        mFlyTrapHeadGameObject = transform.FindChild("FlyTrap_Head").gameObject;
        mFlyTrapArmGameObject = transform.FindChild("FlyTrap_Arm").gameObject;
        mFlyTrapBaseRingGameObject = transform.FindChild("FlyTrap_BaseRing").gameObject;
        // refine the texture only for high performance devices.
        if (PlatformUtility.IsHighPerformanceDevice())
        {
            GameLogic.RefineSinglePrefabTexture(mFlyTrapBaseRingGameObject);
        }

        // sharedMaterial is the material asset itself, so the alpha applies to every renderer that
        // shares it.
        Color lColor = mFlyTrapBaseRingGameObject.renderer.sharedMaterial.color;
        lColor.a = mAlphaValue;
        mFlyTrapBaseRingGameObject.renderer.sharedMaterial.color = lColor;

        Vector3 lOrientationDirection = Camera.mainCamera.transform.forward.normalized;
      
        // Pushes the ring 1.4 units along the camera's forward direction.
        Vector3 lNewPositionOfBaseRing = mFlyTrapBaseRingGameObject.transform.position + lOrientationDirection * 1.4f;

        mFlyTrapBaseRingGameObject.transform.position = lNewPositionOfBaseRing;
        

        // Rest pose for the arm. SetupAnimation applies it through RotateArm.
        mRotationAngleForArm = 180.0f;

        mZAxisVector = new Vector3(0, 0, 1);

        mTriggerInsectEatingAnimation = false;

        mRotationSpeed = 700;

        mTriggerChompingSpeedChange = false;

        mChompingSpeedTimer = new TimerUtility();

        // The order of these entries does not change which bug is eaten; the collider loop in
        // ApplyDamage decides that.
        mArrayOfBugKillingPriorities = new ArrayList();

        mArrayOfBugKillingPriorities.Add(T_BUGS.BASIC);
        mArrayOfBugKillingPriorities.Add(T_BUGS.FAST);
        mArrayOfBugKillingPriorities.Add(T_BUGS.MERCURY);
        mArrayOfBugKillingPriorities.Add(T_BUGS.BABY);
        mArrayOfBugKillingPriorities.Add(T_BUGS.ATTACK_MOUTH);
        mArrayOfBugKillingPriorities.Add(T_BUGS.SPIT_MOUTH);
        mArrayOfBugKillingPriorities.Add(T_BUGS.ASSISTANT_CARRIER);
        mArrayOfBugKillingPriorities.Add(T_BUGS.MOUTH_ATTACHED_TO_TIMEOUT_BUG);
        mArrayOfBugKillingPriorities.Add(T_BUGS.BUG_TIMEOUT);
        mArrayOfBugKillingPriorities.Add(T_BUGS.SHOT_CARRIER);

        SetupAnimation();

        // One row by two columns: the weapon's own cell and the cell to its right.
        int lBlockRows = 1;
        int lBlockColumns = 2;

        mArrayOfSavedEnvironmentObjects = new ArrayList();
        Vector2Int lBlockPoint = BehaviorStructs.pointToIndexInt(mPosition3D);

        mGridStartPoint_Center.mColumn = lBlockPoint.x;
        mGridStartPoint_Center.mRow = lBlockPoint.y;

        PutMovementBlockerOnTurretArea(lBlockRows, lBlockColumns);

    }

    /// <summary>
    /// Loads animation 0 on the head's AnimComp and uses its material if one is returned. It then
    /// sets the slow speed, starts playback and puts the arm and head in the rest pose.
    /// </summary>
    private void SetupAnimation()
    {
        mAnimationComponent = mFlyTrapHeadGameObject.GetComponent<AnimComp>();
        Material lMaterial = mAnimationComponent.ApplyNewAnimation(0);

        if (lMaterial)
        {
            MeshRenderer lRendererComponent = mFlyTrapHeadGameObject.GetComponent<MeshRenderer>();
            lRendererComponent.sharedMaterial = lMaterial;
        }

        SetSlowChompingSpeed();

        mAnimationComponent.StartAnim(true);

        RotateArm(mRotationAngleForArm);


    }

    /// <summary>
    /// Marks aGridRows by aGridColumns cells starting at mGridStartPoint_Center and growing by
    /// +column and +row. With the 1x2 call from OnInit and a center of (8,4), it marks (8,4) and
    /// (9,4).
    /// </summary>
    private void PutMovementBlockerOnTurretArea(int aGridRows, int aGridColumns)
    {
        GridPoint2D lCurentObjectPosition2D;
        for (int iRow = 0; iRow < aGridRows; iRow++)
        {
            for (int iColumns = 0; iColumns < aGridColumns; iColumns++)
            {
                lCurentObjectPosition2D.mColumn = mGridStartPoint_Center.mColumn + iColumns;
                lCurentObjectPosition2D.mRow = mGridStartPoint_Center.mRow + iRow;
                AddCentipedeBlockArea(lCurentObjectPosition2D);

            }
        }
    }

    /// <summary>
    /// Records the cell only when it was empty, then marks it in every case. A cell that already
    /// held an object is therefore blocked but never deleted by this weapon later.
    /// </summary>
    private void AddCentipedeBlockArea(GridPoint2D aCurentObjectPosition2D)
    {
        bool lHasObject = Environment.hasObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow);
        if (!lHasObject)
        {
            mArrayOfSavedEnvironmentObjects.Add(aCurentObjectPosition2D);
        }
        Environment.addObject(aCurentObjectPosition2D.mColumn, aCurentObjectPosition2D.mRow, false);

    }

    /// <summary>
    /// Deletes just the recorded cells, passing the same false flag that was used when adding them.
    /// </summary>
    private void ReleaseCenipedeBlockArea()
    {
        bool lIsMesh = false;
        for (int i = 0; i < mArrayOfSavedEnvironmentObjects.Count; i++)
        {
            GridPoint2D lCurentObjectPosition2D = (GridPoint2D)mArrayOfSavedEnvironmentObjects[i];
            Environment.DeleteObject(lCurentObjectPosition2D.mColumn, lCurentObjectPosition2D.mRow, lIsMesh);
        }
    }

    /// <summary>
    /// Starts the timer that Update reads to switch back to the slow speed after two seconds. A
    /// later swing ending before then restarts the timer.
    /// </summary>
    private void SetFastChompingSpeed()
    {
        mChompingAnimationSpeed = 0.01f;
        mAnimationComponent.SetAnimSpeed(mChompingAnimationSpeed);
        mChompingSpeedTimer.StartTimer();
    }

    private void SetSlowChompingSpeed()
    {
        mChompingAnimationSpeed = 0.09f;
        mAnimationComponent.SetAnimSpeed(mChompingAnimationSpeed);
    }


    /// <summary>
    /// Releases the grid cells before clearing the list, because clearing first would leave them
    /// blocked.
    /// </summary>
    public override void DestroyObjects()
    {
        mArrayOfBugKillingPriorities.Clear();
        mChompingSpeedTimer = null;

        ReleaseCenipedeBlockArea();
        mArrayOfSavedEnvironmentObjects.Clear();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // The comparison is strict. With a 1.0 interval, an eat check runs on the first frame
        // after more than one second has passed, and the reset starts the next interval from that
        // frame.
        if (mDamageTimer.GetElapsedTimeFromStart() > mTimeIntervalBetweenApplyDamage)
        {
            ApplyDamage();
            mDamageTimer.ResetTimer();
        }

        if (mTriggerInsectEatingAnimation)
        {
            UpdateInsectEatingAnimation();
        }

        // Runs only after a swing has finished; 2 is seconds since SetFastChompingSpeed started
        // the timer.
        if (mTriggerChompingSpeedChange && (mChompingSpeedTimer.GetElapsedTimeFromStart() > 2))
        {
            SetSlowChompingSpeed();
            mTriggerChompingSpeedChange = false;
        }

        // Spins the base ring about its local Z by SpeedScaleFactor degrees each frame, so the
        // spin rate follows the frame rate.
        mFlyTrapBaseRingGameObject.transform.Rotate(0,0,1 * GameLogic.SpeedScaleFactor);
        
    }


	/// <summary>
	/// Eats at most one target per call: a listed bug first, and a centipede segment only if no bug
	/// was eaten.
	/// </summary>
	private void ApplyDamage()
    {
        // Uses the same radius that OnDrawGizmos draws.
        Collider[] lHitColliders = Physics.OverlapSphere(mPosition3D, mSphericalRadius * mActionRadiusFactor);

        ArrayList lGameObjectsArrayList = new ArrayList();

        bool lHasHitBugs = false;

        foreach (Collider lCollider in lHitColliders)
        {
            if (lCollider != null && (lCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_ENEMY]))
            {
                lGameObjectsArrayList.Add(lCollider.gameObject);
            }
        }

        // Collider order decides the target: the first enemy whose type is in the list is eaten,
        // and both loops end.
        for (int iGameObjectCount = 0; iGameObjectCount < lGameObjectsArrayList.Count; iGameObjectCount++)
        {
            GameObject lGameObject = lGameObjectsArrayList[iGameObjectCount] as GameObject;
            BugsBehavior lBugsBehavior = lGameObject.GetComponent<BugsBehavior>();
            T_BUGS lBugType = (T_BUGS)lBugsBehavior.BugType;

            for (int iArrayCount = 0; iArrayCount < mArrayOfBugKillingPriorities.Count; iArrayCount++)
            {
                T_BUGS lCurrentBugType = (T_BUGS)mArrayOfBugKillingPriorities[iArrayCount];
                if (lBugType == lCurrentBugType)
                {
                    InitInsectEatingAnimation(lGameObject);
                    AchievementManager.tryAchievementMasterOfDelegation(1);

                    // Captured before killBug so the score is added at the bug's position from
                    // before the kill.
                    Vector3 lGameObjectPosition = lGameObject.transform.position;
                    BugsBehavior.killBug(lGameObject, false);
                    GameLogic.sGnomeController.AddScoreToPlayer((int)lBugType, lGameObjectPosition);
                    lHasHitBugs = true;
                    break;
                }
            }
            if (lHasHitBugs)
            {
                break;
            }
        }

        // Centipede fallback: only the first centipede-tagged collider is considered, whatever
        // kind of segment it is.
        if (!lHasHitBugs)
        {
            foreach (Collider lCollider in lHitColliders)
            {
                if (lCollider != null && (lCollider.tag == CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_CENTIPEDE]))
                {
                    // The achievement attempt happens for that collider even when it has no
                    // MoveControl or matches no segment kind.
                    AchievementManager.tryAchievementMasterOfDelegation(1);
                    MoveControl lMoveControl = lCollider.gameObject.GetComponent<MoveControl>();
                    if (lMoveControl != null)
                    {
                        if (lMoveControl.isHead())
                        {
                            Vector3 lGameObjectPosition = lCollider.gameObject.transform.position;
                            InitInsectEatingAnimation(lCollider.gameObject);
                            MoveControl.killCentipedeSegment(lCollider.gameObject, false);
                            GameLogic.sGnomeController.AddScoreToPlayer((int)T_BUGS.CENTIPEDE_HEAD, lGameObjectPosition);
                            break;
                        }
                        else if (lMoveControl.isBody())
                        {
                            Vector3 lGameObjectPosition = lCollider.gameObject.transform.position;
                            InitInsectEatingAnimation(lCollider.gameObject);
                            MoveControl.killCentipedeSegment(lCollider.gameObject, false);
                            GameLogic.sGnomeController.AddScoreToPlayer((int)T_BUGS.CENTIPEDE_BODY, lGameObjectPosition);
                            break;
                        }
                        else if (lMoveControl.isTail())
                        {
                            // Tail segments score as CENTIPEDE_BODY, the same as body segments.
                            Vector3 lGameObjectPosition = lCollider.gameObject.transform.position;
                            InitInsectEatingAnimation(lCollider.gameObject);
                            MoveControl.killCentipedeSegment(lCollider.gameObject, false);
                            GameLogic.sGnomeController.AddScoreToPlayer((int)T_BUGS.CENTIPEDE_BODY, lGameObjectPosition);
                            break;
                        }
                    }
                    // Ends the search after the first centipede collider even if nothing was
                    // killed.
                    break;
                }
            }
        }

    }


    /// <summary>
    /// Chooses the swing side from screen x. A target right of the trap swings the arm right, with
    /// the angle rising toward 270. Otherwise the arm swings left, with the angle falling toward
    /// 90, and equal x counts as left. The angle is reset to 180 so that a swing interrupted by a
    /// new eat restarts from rest.
    /// </summary>
    private void InitInsectEatingAnimation(GameObject aCollidedObject)
    {
        Vector3 worldPos = aCollidedObject.transform.position;
        Vector3 viewportPos = Camera.mainCamera.WorldToScreenPoint(worldPos);
        Vector3 lMyViewPortPos = Camera.mainCamera.WorldToScreenPoint(mPosition3D);

        if (viewportPos.x > lMyViewPortPos.x)
        {
            mTriggerArmDirection = E_DIRECTION.E_DIRECTION_RIGHT;
            mDirectionSignValue = 1;
        }
        else
        {
            mTriggerArmDirection = E_DIRECTION.E_DIRECTION_LEFT;
            mDirectionSignValue = -1;
        }


        mRotationAngleForArm = 180.0f;


        mTriggerInsectEatingAnimation = true;
		
		AudioManager.Instance.PlayEffect("MercuryFlyTrapSound_Jawsnap");
    }

    private void UpdateInsectEatingAnimation()
    {

        // At 700 degrees per second and 60 frames per second, each step is about 11.7 degrees. A
        // 90-degree swing out and back therefore takes roughly a quarter of a second.
        mRotationAngleForArm += mDirectionSignValue * mRotationSpeed * Time.deltaTime;

        // A left swing falls below 90, turns, and ends once it rises past 180. The right branch
        // mirrors this around 270. On ending, the angle snaps back to exactly 180 before
        // RotateArm.
        if (mTriggerArmDirection == E_DIRECTION.E_DIRECTION_LEFT)
        {
            if (mRotationAngleForArm < 90)
            {
                mDirectionSignValue = 1;
            }
            if (mRotationAngleForArm > 180)
            {
                mTriggerInsectEatingAnimation = false;

                mTriggerChompingSpeedChange = true;
                SetFastChompingSpeed();
                mRotationAngleForArm = 180f;
            }
        }
        else
        {
            if (mRotationAngleForArm > 270)
            {
                mDirectionSignValue = -1;
            }
            if (mRotationAngleForArm < 180)
            {
                mTriggerInsectEatingAnimation = false;

                mTriggerChompingSpeedChange = true;
                SetFastChompingSpeed();
                mRotationAngleForArm = 180f;
            }
        }




        RotateArm(mRotationAngleForArm);
    }

    /// <summary>
    /// Sets the arm's roll to the angle. It places the head 0.2 units from the arm's local position
    /// along direction (90 - angle) in the local XY plane, and 0.01 ahead in Z.
    /// </summary>
    private void RotateArm(float aRotationAngleForArm)
    {
        mFlyTrapArmGameObject.transform.localRotation = Quaternion.Euler(0, 180, aRotationAngleForArm);

        float lDistance = 0.2f;
        Vector3 lLocalPositionOfArm = mFlyTrapArmGameObject.transform.localPosition;

        Vector3 lChompingPosition;
        // At rest (180) the head offset is (0, -0.2). At 90 it is (0.2, 0), and at 270 it is
        // (-0.2, 0).
        lChompingPosition.x = lLocalPositionOfArm.x + lDistance * Mathf.Cos(Mathf.Deg2Rad * (90 - aRotationAngleForArm));
        lChompingPosition.y = lLocalPositionOfArm.y + lDistance * Mathf.Sin(Mathf.Deg2Rad * (90 - aRotationAngleForArm));
        lChompingPosition.z = lLocalPositionOfArm.z + 0.01f;

        mFlyTrapHeadGameObject.transform.localPosition = lChompingPosition;
        // Head roll is 180 minus the arm angle, so it is 0 at rest and turns opposite to the arm.
        mFlyTrapHeadGameObject.transform.localRotation = Quaternion.Euler(0, 180, 180 - aRotationAngleForArm);
    }

    /// <summary>
    /// Editor view of the eat radius, centered on mPosition3D rather than the current transform.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(mPosition3D, mSphericalRadius * mActionRadiusFactor);
    }
}
