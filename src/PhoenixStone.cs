/*
 * Gives the gnome a limited number of resurrections, shown as a stone that flies into place and a
 * burst effect that clears the area around the gnome. OnInit reads the use count for the upgrade
 * level, parks the stone at a fixed screen point converted into world space, spawns the effect and
 * starts a half-second move-and-grow animation from the given start position. The public
 * RessurrectNow hides the gnome and its touch zone, fires the effect and kills everything nearby.
 * Update then keeps clearing the area and counts mLife down before showing the gnome again.
 * DestroyObjects stops the effect and clears the gnome's PhoenixStoned flag.
 */
using UnityEngine;
using System;

public class PhoenixStone : BaseWeapon 
{
    private Vector3 mPhoenixStoneEffectPosition;
        
    // Animation variables
    public GameObject mPhoenixAnimation_Prefab;
    private GameObject mPhoenixAnimationInstance;
    
    private float mWeaponEffectStartTime;
    private float mRadiusOfEffect;
    private bool mCheckAnimationLife;
    public Vector3 mMinimumScale;
    public Vector3 mMaximumScale;
    private float mAnimationLife;
    public float mMaxAnimationTime;
    private bool mPlayAnimation;

    private int mMaxUsageCount;
    /// <summary>
    /// Uses per upgrade level: levels 0 to 2 allow one, level 3 two and level 4 three; a level
    /// above 4 throws IndexOutOfRangeException on lookup.
    /// </summary>
    public static int[] sUsageCountArray = new int[] {1, 1, 1, 2, 3};

    protected override void OnInit(Vector3 aStartPosition)
    {
        mMaxUsageCount = sUsageCountArray[mUpgradeLevel];
        mCheckAnimationLife = false;
        
        DebugLogger.DEBUG_INFO("Start Function of PhoenixStone ----------------------");
        mLife = 5.0f;
        // Kill radius scales with the weapon's radius factor; a factor of 1.5 gives 1.5 units.
        mRadiusOfEffect = 1.0f * mActionRadiusFactor;
        Vector2 lScreenPos = new Vector2(130.0f, 45.0f);
        Vector3 lWorldPos  = CommonData.Find3DWorldPositionFrom2DScreenPosition(lScreenPos);
        mPosition3D = lWorldPos;           
        transform.position = mPosition3D;
        Quaternion rotationQuaternion = Quaternion.identity;     
        
        
        //Play Animation
        mPhoenixAnimationInstance = Instantiate(mPhoenixAnimation_Prefab, mPosition3D, rotationQuaternion) as GameObject;
        
        ActivatePhoenixStone();
        
        float lTimeToReachDestination = 0.5f;
        Vector3 lStartPosition = aStartPosition;
        Vector3 lDestinationPosition = mPosition3D;
        mPlayAnimation = true;
                
        // Animates the stone itself from aStartPosition to the parked position, and from
        // mMinimumScale to mMaximumScale, over 0.5 s; Update advances it until PlayAnimation
        // returns false.
        InitAnimation(this.gameObject, lStartPosition, lDestinationPosition, mMinimumScale, mMaximumScale, lTimeToReachDestination);  
       
    }

    public void ActivatePhoenixStone()
    {
        transform.localScale = mMinimumScale;
        AudioManager.Instance.PlayEffect("PhoenixStone_LP");
    }

    public void ShowDialog() 
    {
    }
    
    /// <summary>
    /// Kills every tagged entity overlapping a sphere around mPhoenixStoneEffectPosition and scores
    /// each one. Tag index 2 scores 21 and is killed with mushroom spawning on, whatever the
    /// argument. Tag index 0 scores its BugType value and is killed even without a BugsBehavior.
    /// Tag index 4 scores 27 for a head and 28 for a body or tail, and it is the only branch that
    /// passes aDoSpawnMushrooms on.
    /// </summary>
    private void KillBugsInResurrectionArea(bool aDoSpawnMushrooms) 
    {
        Collider[] lColliders = Physics.OverlapSphere(mPhoenixStoneEffectPosition, mRadiusOfEffect); 
        foreach (Collider lCol in lColliders) 
        {            
            if (null != lCol) 
            {
                if (lCol.tag == CommonData.ENTITY_TAGS[2])
                {
                    Vector3 mushroomPosition = lCol.gameObject.transform.position;
                    GameLogic.sGnomeController.AddScoreToPlayer(21, mushroomPosition);
                    MushroomBehavior.killMushroom(lCol.gameObject, true);
                    
                }
                else if(lCol.tag == CommonData.ENTITY_TAGS[0])
                {
                    Vector3 lInsectPosition = lCol.gameObject.transform.position;
                    E_BUG_TYPE lAddScoreToGnomeWithThisType = E_BUG_TYPE.BUG_NOTDEFINED;
                    
                    BugsBehavior lBugsBehaviorScript = (BugsBehavior)(lCol.gameObject.GetComponent<BugsBehavior>());
                    
                    if (null != lBugsBehaviorScript) 
                    {
                        lAddScoreToGnomeWithThisType = lBugsBehaviorScript.BugType;    
                        if (lAddScoreToGnomeWithThisType == E_BUG_TYPE.BUG_CENTIPEDE) 
                        {
                            lAddScoreToGnomeWithThisType = E_BUG_TYPE.BUG_CENTIPEDE;
                        }
                        
                        // The enum value itself is passed as the score, cast to int.
                        GameLogic.sGnomeController.AddScoreToPlayer((int) lAddScoreToGnomeWithThisType, lInsectPosition);
                    }

                    BugsBehavior.killBug(lCol.gameObject, false);
                }
                else if(lCol.tag == CommonData.ENTITY_TAGS[4])
                {
                    Vector3 lInsectPosition = lCol.gameObject.transform.position;
                    
                    MoveControl lMoveControlScript = (MoveControl) (lCol.gameObject.GetComponent<MoveControl>());

                    if (null != lMoveControlScript) 
                    {
                        if (lMoveControlScript.isHead()) 
                        {
                            GameLogic.sGnomeController.AddScoreToPlayer(27, lInsectPosition);
                        }
                        else if (lMoveControlScript.isBody()) 
                        {
                            GameLogic.sGnomeController.AddScoreToPlayer(28, lInsectPosition);
                        }
                        else if (lMoveControlScript.isTail()) 
		                {
                            GameLogic.sGnomeController.AddScoreToPlayer(28, lInsectPosition);
                        }
                    }
                    
                    MoveControl.killCentipedeSegment(lCol.gameObject, aDoSpawnMushrooms);
                }
            }
        }  
    }

    /// <summary>
    /// Each call spends one use; the count is lowered but not checked in this method.
    /// </summary>
    public void RessurrectNow() 
    {
        mMaxUsageCount--;
        bool lDoSpawnMushrooms = false;

        GameLogic.Gnome.gameObject.SetActiveRecursively(false);
        GameLogic.sGnomeController.CloseTouchZone();
        mPhoenixStoneEffectPosition = GameLogic.Gnome.transform.position;
        // The effect is pinned to the gnome's position at a fixed height of 0.3.
        mPhoenixStoneEffectPosition.y = 0.3f;
        
        mPhoenixAnimationInstance.transform.position = mPhoenixStoneEffectPosition;
        
        PhoenixStoneEffect lPhoenixStoneEffect = mPhoenixAnimationInstance.GetComponent<PhoenixStoneEffect>();
        lPhoenixStoneEffect.StartEffect();
        
        KillBugsInResurrectionArea(lDoSpawnMushrooms);
        
        // Resets the countdown to 7 s; Update counts it down and shows the gnome again once it
        // drops below zero.
        mLife = 7.0f;
        
        // mCheckAnimationLife is cleared only in OnInit, so the popup appears on the first
        // resurrection only, and from then on Update runs the area kill every frame.
        if (!mCheckAnimationLife)
        {
            mCheckAnimationLife = true;
            Vector2 lScreenPos = new Vector2(384.0f, 341.33334f);
            HUDElement.StartNewPopupDialog(lScreenPos, "RESURRECTED!");
        }
        AudioManager.Instance.PlayEffect("PhoenixStone_Rebirth");
    }
       
    public override void DestroyObjects()
    {
        if (mPhoenixAnimationInstance != null)
        {
            PhoenixStoneEffect lPhoenixSeffect = mPhoenixAnimationInstance.GetComponent<PhoenixStoneEffect>();
            lPhoenixSeffect.StopEffect();
            // Disable reborn
            GameLogic.sGnomeController.PhoenixStoned = false;
            
            GameObject.Destroy(mPhoenixAnimationInstance);
        }
    }
    
    /// <summary>
    /// The area kill runs before mPhoenixStoneEffectPosition is refreshed, so it uses the previous
    /// frame's gnome position. That refresh keeps the gnome's own y, not the 0.3 set at
    /// resurrection.
    /// </summary>
    protected override void Update()
    {
        if (mCheckAnimationLife)
        {
            KillBugsInResurrectionArea(false);
            
            // Plain frame time, with no GameLogic.SpeedScaleFactor scaling.
            mLife = mLife - Time.deltaTime;
            if (mLife < 0.0f)
            {
                mLife = 0.0f;
                
                GameLogic.Gnome.gameObject.SetActiveRecursively(true);
                GameLogic.sGnomeController.OpenTouchZone();
            }
        }
                
        mPhoenixStoneEffectPosition = GameLogic.Gnome.transform.position;
        
        if (mPlayAnimation)
        {
            mPlayAnimation = PlayAnimation(Time.deltaTime);
        }
                
    }
    
    /// <summary>
    /// State for the single position-and-scale tween set up by InitAnimation and advanced by
    /// PlayAnimation.
    /// </summary>
    float mOriginalAnimationLife;
    float mCurrentAnimationLife;
    GameObject mTargetGameObject;
    
    Vector3 mStartPosition;
    Vector3 mCurrentPosition;
    Vector3 mDestinationPosition;
    
    Vector3 mStartScale;
    Vector3 mCurrentScale;
    Vector3 mEndScale;
    
    /// <summary>
    /// Stores the tween's end points and duration and snaps the target to the start position and
    /// scale at once.
    /// </summary>
    void InitAnimation(GameObject aTargetGameObject, Vector3 aStartPosition, Vector3 aDestinationPosition, Vector3 aStartScale, Vector3 aEndScale, float aTimeToReachDestination)
    {
        mOriginalAnimationLife = aTimeToReachDestination;
        mCurrentAnimationLife = aTimeToReachDestination;
        
        mTargetGameObject = aTargetGameObject;
        
        mStartPosition = aStartPosition;
        mCurrentPosition = aStartPosition;
        mDestinationPosition = aDestinationPosition;
        
        mStartScale = aStartScale;
        mEndScale = aEndScale;
        
        mTargetGameObject.transform.position = mStartPosition;
        mTargetGameObject.transform.localScale = mStartScale;
    }
    
    /// <summary>
    /// Linear tween: progress is 100 minus the remaining life in percent, and position and scale
    /// move that share of the way along their start-to-end vectors. With 0.5 s and a 0.1 s frame,
    /// life drops to 0.4, 80 percent remains, so progress is 20 percent. The final call clamps life
    /// to 0, puts the target exactly at the end and returns false. If start and end are equal, the
    /// normalized direction is zero and the target stays where it is.
    /// </summary>
    bool PlayAnimation(float aTimeDelta)
    {
        bool lInAnimation = true;

        mCurrentAnimationLife = mCurrentAnimationLife - aTimeDelta;

        // Original Life : 100 (Percent)
        // Current Life  : ? (Percent)
        //
        // Current Life = Current Life * 100 / Original Life

        if (mCurrentAnimationLife <= 0.0f)
        {
            mCurrentAnimationLife = 0.0f;
            lInAnimation = false;
        }

        float currentLife = mCurrentAnimationLife * 100.0f / mOriginalAnimationLife;

        // AnimationProgress = 100 - Current Life (Percent)
        currentLife = 100.0f - currentLife;

        // Position Animation
        // -----------------------------------------------------

        Vector3 lAnimationPosDir = (mDestinationPosition - mStartPosition).normalized;
        float lAnimationPosMagnitude = (mDestinationPosition - mStartPosition).magnitude;

        //Position Calculation
        float currentPositionMagnitude = (currentLife * lAnimationPosMagnitude) / 100.0f;
        Vector3 lCurrentPositionVector = lAnimationPosDir * currentPositionMagnitude;

        // Animated Position = Animation Progress * Animation Direction (A.D) * Animation Magnitude (A.M)
        mCurrentPosition = mStartPosition + lCurrentPositionVector;


        // Scale Animation
        // -----------------------------------------------------

        Vector3 lAnimationScaleDir = (mEndScale - mStartScale).normalized;
        float lAnimationScaleMagnitude = (mEndScale - mStartScale).magnitude;

         //Scale Calculaiton
        float currentSclMagnitude = (currentLife * lAnimationScaleMagnitude) / 100.0f;
        Vector3 lCurrentScaleVector = lAnimationScaleDir * currentSclMagnitude;



        // Animated Scale = Animation Progress * Animation Direction (A.D) * Animation Magnitude (A.M)
        mCurrentScale = mStartScale + lCurrentScaleVector;

        

        mTargetGameObject.transform.position = mCurrentPosition;
        mTargetGameObject.transform.localScale = mCurrentScale;

        return lInAnimation;
    }
}
