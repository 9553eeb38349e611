/*
 * Controls the player's gnome: touch dragging inside a screen rectangle, automatic firing from a
 * small pool of projectiles while touching, scoring of hits, and a death and respawn cycle. Start
 * loads prefabs and subscribes to events, then InitGnomeLogic builds the movement rectangles,
 * registers UpdateMovement as the touch callback and fills the projectile pool. Each touch
 * callback rewrites shared flags such as isShooting and mGnomeMovementAllowed, and moves the
 * gnome. Each frame, Update reads those flags to fire or recycle projectiles, tilt the gnome on
 * air levels and count down mGnomeDieTimer. die starts that timer, and when it expires Update
 * respawns the gnome and raises ComeBackToLife.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class GnomeController : MonoBehaviour
{
    /// <summary>
    /// Raised by die after a life is actually lost, with the gnome's GameObject as sender.
    /// </summary>
    public event System.EventHandler GnomeDied;
    /// <summary>
    /// Raised from Update when the respawn countdown reaches zero.
    /// </summary>
    public event System.EventHandler ComeBackToLife;
    
	private GameObject ProjectilePrefab;
	private GameObject mProjectileInstance;
    public Quaternion mGnomeRotationQuaternion;
	private GameObject NotificationIconPrefab;
	private GameObject notificationIcon;
    public GameObject mPlayerDiePrefab;
    private bool disabled = false;
    private AnimComp mAnimCompObject;

    /// <summary>
    /// A value above zero means a respawn countdown is running; IsDead reports true while it does.
    /// </summary>
    private float mGnomeDieTimer;
	private GameObject hud;	

    /// <summary>
    /// Update destroys and removes entries whose bShouldBeDestroyed flag is set.
    /// </summary>
    public ArrayList mArrayOfProjectiles = new ArrayList();

	//Gnome moving related
	public Vector2 mGnomeDragIconPosition;  //Is Drawn as a hud Sprite
	private TouchRegion mTouchRegion; //for fetching when touching
	private Rect mPlayerMovementRect;
    /// <summary>
    /// Screen rectangle the finger must be inside to grab the gnome; its size comes from the two
    /// properties below and its position is re-centred on the icon or the finger.
    /// </summary>
    private Rect mAllowedDraggableRegionForGnome;
    public float mProperty_DraggableRegionWidth;	//Region precentage definitions
    public float mProperty_DraggableRegionHeight;
    private Rect mPlayerMovemenRectFor_GroundAndUnderGroundLevels;
    private Rect mPlayerMovemenRectFor_AerialLevels;

    private int mPlayerTouchRegionID;
	private bool mGnomeMovementAllowed;
    /// <summary>
    /// Set by OnWaveStarted and cleared by OnWaveEnded; only the dragging touch state checks it
    /// before allowing shots.
    /// </summary>
    public bool InTheGame = false;  //Make sure we stop shooting if we lost :D outside waves..
    public bool mDoAllowFiringArrowsNow = false;		//Is the 'Next' Button touching allowed now
    private HUDElement mrefPlayerTouchHud;
    private GameObject mrefBlobShadowObject;

    // ============ PROJECTILE LOGIC ==============

    private List<ProjectileController> activeProjectiles = new List<ProjectileController>();
    private List<ProjectileController> inactiveProjectiles = new List<ProjectileController>();
    /// <summary>
    /// Pool size: InitGnomeLogic creates exactly this many gnome projectiles.
    /// </summary>
    private static int MAX_PROJECTILE_COUNT = 3;
    /// <summary>
    /// Can be raised or lowered by SetMaxCountProjectiles, but a shot also needs an inactive
    /// controller, so no more than the pooled three can be in flight.
    /// </summary>
    private int mCurrentMaxProjectilesCount = GnomeController.MAX_PROJECTILE_COUNT;
    private List<ProjectileController> externalProjectiles = new List<ProjectileController>();
    private bool projectilesEnabled = true;
    private float shootingInterval = 0.2f;
    public bool isShooting = false;
    private bool lastIsShooting = false;
    private bool lastIsGnomeMoving = false;
    /// <summary>
    /// -1 marks that no shot has been timed yet; updateProjectiles uses it to delay the very first
    /// shot.
    /// </summary>
    private float lastShot = -1f;
    private bool isGnomeMoving = false;
    /// <summary>
    /// Set per touch callback and exposed through isDraggableIconSelected.
    /// </summary>
    private bool aDraggableIconMovementAllowed = false;
    private Vector3 lastGnomePos = Vector3.zero;


    public int mPlayerLifeCount = 1;

    public void SetMaxCountProjectiles(int maxCount)
    {
        mCurrentMaxProjectilesCount = maxCount;
    }
    
    public void RestoreDefaultMaxCountProjectiles()
    {
        mCurrentMaxProjectilesCount = MAX_PROJECTILE_COUNT;
    }
    /// <summary>
    /// Refreshed every frame in Update from the gnome's world position.
    /// </summary>
    public Vector2Int gnomeGridPos = new Vector2Int();
    /// <summary>
    /// Computed while dragging from the change in (x - z); Update uses it to roll the gnome on air
    /// levels.
    /// </summary>
    private BehaviorStructs.MoveDir movingDir = BehaviorStructs.MoveDir.NONE;
    /// <summary>
    /// Euler angles applied to every projectile that updateProjectiles fires.
    /// </summary>
    public static Vector3 projRot = new Vector3(330f, 227f, 0f);

	#region Unity world interface
	//--------------- WORLD RELATED -----------
	void Awake()
	{
		// This component has no OnGUI drawing, so Unity's GUI layout pass is turned off.
		base.useGUILayout = false;
	}

	/// <summary>
	/// Order matters: mrefPlayerTouchHud and ProjectilePrefab must be set before InitGnomeLogic,
	/// which instantiates the prefab and calls InitDragIconAndDraggableRegionPosition, and that
	/// method uses the HUD without a null check.
	/// </summary>
	void Start()
	{
        // initiate a subscription of events...
        ComeBackToLife += new System.EventHandler(MoveControl.OnGnomeComeBackToLife);
        ComeBackToLife += new System.EventHandler(GameLogic.sGameLogic.OnGnomeComeBackToLife);
        GnomeDied += new System.EventHandler(GameLogic.sGameLogic.OnGnomeDied);

		if (NotificationIconPrefab == null)
		{
            NotificationIconPrefab = Resources.Load("Prefabs/NotificationIcon", typeof(GameObject)) as GameObject;
		}
		// The HUD is found by object name; the same object is looked up again lazily in
		// AddDirectoryScoreToPlayer.
		GameObject goHudParent = GameObject.Find("HUDElements");
		if (goHudParent != null)
		{
			mrefPlayerTouchHud = goHudParent.GetComponent<HUDElement>();
		}

        if (ProjectilePrefab == null)
        {
            ProjectilePrefab = Resources.Load("Prefabs/Projectile", typeof(GameObject)) as GameObject;
        }

		InitGnomeLogic();
	}
	/// <summary>
	/// Creates the icon lazily as a child of the gnome on first call, then only changes its type
	/// and visibility. The scale works out to (0.7, 0.455, 0.455) after the 0.7 multiplier.
	/// </summary>
	private void showNotificationIcon(bool visible, NotificationIcon.IconType itype)
	{
		if (notificationIcon == null && NotificationIconPrefab != null)
		{
            notificationIcon = UnityEngine.Object.Instantiate(NotificationIconPrefab, transform.position, transform.rotation) as GameObject;
			notificationIcon.transform.parent = transform;
			notificationIcon.transform.localScale = new Vector3(1.0f, .65f, .65f);
			notificationIcon.transform.localScale *= 0.7f;
            notificationIcon.transform.localPosition = new Vector3(-0.21f, 0.65f, 0.0f);
		}

		if (notificationIcon)
		{
			notificationIcon.GetComponent<NotificationIcon>().setIconType(itype);
            notificationIcon.renderer.enabled = visible;
		}
	}


	#region Gnome related
	/// <summary>
	/// Sets up one level's worth of state: movement rectangles, the touch region, the projectile
	/// pool, the texture or animation, the drag region size and the start position.
	/// </summary>
	void InitGnomeLogic()
	{
		mDoAllowFiringArrowsNow = false;
        PhoenixStoned = false;
        mGnomeMovementAllowed = false;
		mGnomeDragIconPosition = Vector2.zero;
		mPlayerTouchRegionID = 1000;

        // Heights are fractions of a 1024-unit-tall, 768-unit-wide layout and are scaled back by
        // 1024 below.
        float kRelativeYHeight_UnderGround = 340.0f/1024.0f;
        float kRelativeYHeight_AboveGround = 70.0f / 1024.0f;
        float kRelativeYHeight_HeightForAerial = 70.0f / 1024.0f;

        if (PlatformUtility.IsIphoneAspectRatio())
        {
            // Adjust for iphone
            kRelativeYHeight_AboveGround = (CommonData.kRELATIVE_DRAG_ICON_POSITION_FOR_IPHONE - 45.0f) / 1024.0f;
            kRelativeYHeight_HeightForAerial = (CommonData.kRELATIVE_DRAG_ICON_POSITION_FOR_IPHONE - 45.0f) / 1024.0f;
        }


        // Ground example without the iPhone adjustment: y = 1024 - (340 + 70) = 614 and height =
        // 340, so the band spans 614..954 in layout units. The aerial rect spans 0..954.
        mPlayerMovemenRectFor_GroundAndUnderGroundLevels = new Rect(0.0f, 1024.0f - (kRelativeYHeight_UnderGround + kRelativeYHeight_AboveGround) * 1024, 768, kRelativeYHeight_UnderGround * 1024);
        mPlayerMovemenRectFor_AerialLevels = new Rect(0, 0, 768, 1024 - (kRelativeYHeight_HeightForAerial) * 1024);
		
		
		// The touch region gets the unconverted layout rect, while mPlayerMovementRect holds the
		// PlatformUtility-converted copy that UpdateMovement tests touches against.
		mTouchRegion = new TouchRegion();		

        if (GameLogic.IsAirLevel)
        {
            SetPlayerMovementRect(mPlayerMovemenRectFor_AerialLevels);
        }
        else
        {
            SetPlayerMovementRect(mPlayerMovemenRectFor_GroundAndUnderGroundLevels);
        }
		
		mTouchRegion.InitTouchRegion(null, null, null, 
                                     GameLogic.IsAirLevel?mPlayerMovemenRectFor_AerialLevels : mPlayerMovemenRectFor_GroundAndUnderGroundLevels, 
                                     (int)TouchRegion.ETouchStates.STATE_IDLE, 
                                     UpdateMovement, mPlayerTouchRegionID);
		
		
		mGnomeRotationQuaternion = transform.rotation;
        
        mProjectileInstance = (GameObject)UnityEngine.Object.Instantiate(ProjectilePrefab);
        mProjectileInstance.transform.position = GetGnomePosition();
        // Starts at 1 because mProjectileInstance, created above, is the third pool member and is
        // configured after the loop; all three start disabled in inactiveProjectiles.
        for (int i = 1; i < MAX_PROJECTILE_COUNT; i++)
        {
            GameObject goProjectile = (GameObject)GameObject.Instantiate(ProjectilePrefab);
            goProjectile.transform.position = GetGnomePosition();
            ProjectileController projController = goProjectile.GetComponent<ProjectileController>() as ProjectileController;
            projController.mProjectileOwnerObject = this.gameObject;
            projController.isGnomeProjectile = true;
            projController.isAutomaticFire = false;
            projController.setup();
            goProjectile.renderer.enabled = true;
            projController.SetEnabled(false);
            inactiveProjectiles.Add(projController);
        }
        ProjectileController controller = (ProjectileController)mProjectileInstance.GetComponent("ProjectileController");
        controller.mProjectileOwnerObject = this.gameObject;
        controller.isGnomeProjectile = true;
        controller.isAutomaticFire = false;
        controller.setup();
        controller.SetEnabled(false);
        inactiveProjectiles.Add(controller);

		// Shares the gnome object with other systems through static fields, so the last gnome to
		// initialise wins.
		MoveControl.player = this.gameObject;
        BugsBehavior.player = this.gameObject;
		
		// Air levels swap the shared material's texture per character ID, choosing a
		// high-resolution path on fast devices. Ground levels use the animated material from
		// SetupAnimation instead.
		if(GameLogic.IsAirLevel) {
			int gnomeCharacterId = GameLogic.sGameLogic.GenericUserProfile.iGnomeCharacterID;
            string textureName = string.Format("Textures/gnome/flying_gnome{0}", gnomeCharacterId);
            if (PlatformUtility.IsHighPerformanceDevice())
            {
                textureName = string.Format("2XTextures/gnome/flying_gnome{0}", gnomeCharacterId);
                base.renderer.sharedMaterial.mainTexture = PlatformUtility.HiresResourceLoadForPlatform(textureName) as Texture2D;
            }
            else
            {
                base.renderer.sharedMaterial.mainTexture = Resources.Load(textureName) as Texture2D;
            }
        }
        else
        {
            SetupAnimation();
        }
		
		// Dragging icon related
        mAllowedDraggableRegionForGnome.width = PlatformUtility.WidthOnScreen(mProperty_DraggableRegionWidth);
        mAllowedDraggableRegionForGnome.height = PlatformUtility.HeightOnScreen(mProperty_DraggableRegionHeight);
		// Reset position
		ReSetGnomePosition();

		// Takes the first child whose name is BLOB in any letter case as the shadow. It is
		// destroyed on air levels after ReSetGnomePosition has already hidden its mesh.
		for(int i=0; i<transform.childCount; i++)
		{
			GameObject aChildObject = transform.GetChild(i).gameObject;
            if (aChildObject.name.ToUpper() == "BLOB")
			{
				mrefBlobShadowObject = aChildObject;
				break;
			}
		}

        if (GameLogic.IsAirLevel)
        {
            Destroy(mrefBlobShadowObject);
            mrefBlobShadowObject = null;
        }
	}

    /// <summary>
    /// Places the gnome on a fixed grid cell, (15,14) in the air or (15,11) on the ground, disables
    /// active projectiles and snaps the drag icon back under the gnome.
    /// </summary>
    public void ReSetGnomePosition()
    {
        if (GameLogic.IsAirLevel)
        {
            SetGnomePosition(BehaviorStructs.getGridPoint(15, 14));
            // Hide blob if we are in the sky either way if we wanted to
            for (int i=0; i<transform.childCount; i++)
            {
                GameObject aChildObject = transform.GetChild(i).gameObject;

                if (aChildObject.name.ToUpper() == "BLOB")
                {
                    MeshRenderer aBlobMesh = aChildObject.GetComponent<MeshRenderer>();
                    if (aBlobMesh != null)
                    {
                        aBlobMesh.active = false;
                    }
                }
            }
        }
        else
        {
            SetGnomePosition(BehaviorStructs.getGridPoint(15, 11));
        }
        DestroyProjectile();
        InitDragIconAndDraggableRegionPosition();
    }

	/// <summary>
	/// Icon y sits kRELATIVE_DRAG_ICON_POSITION below the gnome's bottom-up screen y. The region is
	/// centred on the icon horizontally and centred vertically on the icon y flipped against
	/// HeightOnScreen(1024). Example with a scaled height of 1024, icon y 300 and region height
	/// 100: flipped 724, so region y is 674.
	/// </summary>
	private void InitDragIconAndDraggableRegionPosition()
	{
		Vector3 playerScreen3dPos = UnityEngine.Camera.mainCamera.WorldToScreenPoint(GetGnomePosition());
		mGnomeDragIconPosition.x = playerScreen3dPos.x;
		mGnomeDragIconPosition.y = playerScreen3dPos.y - PlatformUtility.HeightOnScreen(CommonData.kRELATIVE_DRAG_ICON_POSITION);
		mAllowedDraggableRegionForGnome.x = mGnomeDragIconPosition.x - ( mAllowedDraggableRegionForGnome.width / 2.0f );
        float invertedHeight = PlatformUtility.HeightOnScreen(1024.0f) - mGnomeDragIconPosition.y;
        mAllowedDraggableRegionForGnome.y =invertedHeight - (mAllowedDraggableRegionForGnome.height / 2.0f);

        mrefPlayerTouchHud.SetEnablePlayerTouchZonePos(true);
        mrefPlayerTouchHud.UpdatePlayerTouchZonePos();
	}

    /// <summary>
    /// Converts a 768x1024 layout rect into the platform's screen rect.
    /// </summary>
    private void SetPlayerMovementRect(Rect aRect)
    {
        mPlayerMovementRect = PlatformUtility.GetPlatformRect(aRect);
    }

    /**
     * ----- PROJECTILE RELATED -----
     */

    public void addExternalProjectile(ProjectileController proj)
    {
        // Ignores duplicates, so each external projectile is driven once per frame.
        if (!externalProjectiles.Contains(proj))
        {
            externalProjectiles.Add(proj);
        }
    }

    public void removeExternalProjectile(ProjectileController proj)
    {
        externalProjectiles.Remove(proj);
    }

    /// <summary>
    /// Takes effect on the next updateProjectiles call, which forces isShooting to false.
    /// </summary>
    public void stopShootingProjectiles()
    {
        projectilesEnabled = false;
    }

    public void resumeShootingProjectiles()
    {
        projectilesEnabled = true;
    }

    /// <summary>
    /// Called every frame from Update. It drives external projectiles, returns finished pooled
    /// projectiles to the inactive list, then fires at most one pooled projectile when the interval
    /// has passed.
    /// </summary>
    private void updateProjectiles()
    {
        isShooting = (isShooting) && projectilesEnabled;

        // While shooting, any disabled external projectile is respawned at the gnome; when not
        // shooting, enabled ones are told the player stopped.
        for (int i = 0; i < externalProjectiles.Count; i++)
        {
            if (isShooting)
            {
                if (!externalProjectiles[i].mEnabled)
                {
                    ProjectileController projCtrl = externalProjectiles[i];
                    projCtrl.gameObject.transform.position = GetGnomePosition();
                    projCtrl.gameObject.GetComponent<ProjectileController>().SetEnabled(true);
                }
            }
            else if (externalProjectiles[i].mEnabled)
            {
                ProjectileController projCtrl = externalProjectiles[i];
                projCtrl.onPlayerStoppedShooting();
            }
        }

        if (!isShooting)
        {
            lastIsShooting = isShooting;
        }

        // Moves finished projectiles back to the pool; the i-- keeps the index on the element that
        // slid into the removed slot.
        for (int i = 0; i < activeProjectiles.Count; i++)
        {
            if (!activeProjectiles[i].mEnabled)
            {
                ProjectileController proj = activeProjectiles[i];
                activeProjectiles.RemoveAt(i);
                inactiveProjectiles.Add(proj);
                i--;
            }
        }

        if (!isShooting || activeProjectiles.Count >= mCurrentMaxProjectilesCount)
        {
            return;
        }

        // The delay grows with projectiles in flight: 0.1, 0.275, then 0.475 times
        // FireTimeMultiplier. With a multiplier of 1 and one projectile out, the next shot needs
        // more than 0.275 s since lastShot.
        if (activeProjectiles.Count == 0)
        {
            shootingInterval = 0.1f * ProjectileController.FireTimeMultiplier;
        }
        else if (activeProjectiles.Count == 1)
        {
            shootingInterval = 0.275f * ProjectileController.FireTimeMultiplier;
        }
        else
        {
            shootingInterval = 0.475f * ProjectileController.FireTimeMultiplier;
        }

        lastIsGnomeMoving = isGnomeMoving;

        if (Time.time - lastShot > shootingInterval && inactiveProjectiles.Count > 0)
        {
            // On the very first eligible frame, Time.time - (-1) always exceeds the interval, so
            // this only stamps the time and the first shot waits one full interval.
            if (lastShot == -1f)
            {
                lastShot = Time.time;
                return;
            }

            lastIsShooting = isShooting;

            // Takes the front of the pool and launches it just off the gnome's position, rotated
            // by projRot.
            ProjectileController projCtrl = inactiveProjectiles[0];
            inactiveProjectiles.Remove(projCtrl);

            lastShot = Time.time;
            projCtrl.transform.position = GetGnomePosition() + new Vector3(0.1f, 0.0f, 0.1f);
            projCtrl.transform.rotation = Quaternion.Euler(GnomeController.projRot);

            projCtrl.SetEnabled(true);
            activeProjectiles.Add(projCtrl);
        }
    }

	//----------------  The Target touch logic 
	void UpdateMovement(int aTouchState, int aButtonID, Vector2 aTouchPosition)
	{
        // Reset Gnome moving; we should not be shooting and not moving by default? should be explicitly allowed...
        isShooting = false;
        // Each touch callback starts from not shooting and not moving; only the CONT and DRAGGING
        // states set shooting again, and any other state leaves it off.
        isGnomeMoving = false;
		Vector3 newGnomePos3d = gameObject.transform.position;
        
        aDraggableIconMovementAllowed = false;
        
        // Set only on touch end, so the icon and drag region snap back under the gnome after this
        // callback has finished moving it.
        bool resetDragIconPosition = false;

        // A dead or disabled gnome neither moves nor fires, and the flags above stay cleared.
        if (IsDead() || disabled)
        {
            mDoAllowFiringArrowsNow = false;
            return;
        }

        if (CommonData.mGamePaused)
        {
            return;
        }

		switch(aTouchState)
		{
            // A continuing touch grabs the gnome only if it lies in both the movement rect and the
            // draggable region; a touch in the movement rect but outside the region releases the
            // gnome.
            case (int)TouchRegion.ETouchStates.STATE_TOUCH_CONT:
                if (mPlayerMovementRect.Contains(aTouchPosition) )		//We are in the game and the touch is moving in the correct region...	
				{
                    if (mAllowedDraggableRegionForGnome.Contains(aTouchPosition))
                    {
                        mGnomeMovementAllowed = true;
                        aDraggableIconMovementAllowed = true;
                        isShooting = (true) && (!IsDead());
                        mDoAllowFiringArrowsNow = (true) && (! IsDead());      //We can switch weapon...
                        gameObject.GetComponent<AnimComp>().StartAnim(true);
                        mrefPlayerTouchHud.StartPlayerTouch();
                    }
                    else
                    {
                        aDraggableIconMovementAllowed = false;
                        mGnomeMovementAllowed = false;
                    }
                }
				break;
			// Dragging keeps firing but does not set mGnomeMovementAllowed, so the gnome moves
			// only if the grab was made in the CONT state.
			case (int)TouchRegion.ETouchStates.STATE_TOUCH_DRAGGING:
                isShooting = (!IsDead()) && (InTheGame);       //We can shoot if did not start on the move button
                aDraggableIconMovementAllowed = true;
                mDoAllowFiringArrowsNow = (!IsDead()) && (InTheGame);    //We can switch weapon...
                break;

			// Releasing drops the grab and stops firing. On ground levels the walk animation stops
			// facing down.
			case (int)TouchRegion.ETouchStates.STATE_TOUCH_END:

                aDraggableIconMovementAllowed = false;
				mGnomeMovementAllowed = false;
				resetDragIconPosition = true;
                mrefPlayerTouchHud.EndPlayerTouch();
                mDoAllowFiringArrowsNow = false;
                if (!GameLogic.IsAirLevel)
                {
                    gameObject.GetComponent<AnimComp>().StopAnim((int)AnimComp.DIRECTION.DOWN);
                }

                break;
		}
		
		// The target is the touch point shifted by the drag-icon offset so the gnome sits away
		// from the finger, then mapped into the world.
		if (mGnomeMovementAllowed == true)
        {
            Vector2 movingPos = new Vector2();
            movingPos.x = aTouchPosition.x;
            movingPos.y = aTouchPosition.y - PlatformUtility.HeightOnScreen(CommonData.kRELATIVE_DRAG_ICON_POSITION);
            newGnomePos3d = CommonData.Find3DWorldPositionFrom2DScreenPosition(movingPos);
		}

       if (aDraggableIconMovementAllowed)
       {
           // We do not want to drag Gnome to above "Game" Area....We are restricted by the Touch region
           // However We are separated from Touch region to seperate the Draggable area, hence a need to limit it again...
            // Here we are useing draggable regions...
           Vector2 drag_icon_final_pos = Vector2.zero;
           drag_icon_final_pos.x = aTouchPosition.x;

           if (mGnomeMovementAllowed)
           {
               // Only y is clamped, by half the region height inside the movement rect. Example:
               // rect y 614 and region height 100 pin touches at or above 664 to y 664 minus the
               // icon offset.
               if (aTouchPosition.y <= (mPlayerMovementRect.y + (mAllowedDraggableRegionForGnome.height / 2.0f)))
               {
                   drag_icon_final_pos.y = (mPlayerMovementRect.y + (mAllowedDraggableRegionForGnome.height / 2.0f)) - PlatformUtility.HeightOnScreen(CommonData.kRELATIVE_DRAG_ICON_POSITION);
                   newGnomePos3d = CommonData.Find3DWorldPositionFrom2DScreenPosition(drag_icon_final_pos);
               }
               // Same clamp at the far edge: with rect height 340, touches at y 904 or more are
               // pinned to 904 minus the icon offset.
               if (aTouchPosition.y >= (mPlayerMovementRect.y + (mPlayerMovementRect.height) - (mAllowedDraggableRegionForGnome.height / 2.0f)))
               {
                   drag_icon_final_pos.y = (mPlayerMovementRect.y + (mPlayerMovementRect.height) - (mAllowedDraggableRegionForGnome.height / 2.0f)) - PlatformUtility.HeightOnScreen(CommonData.kRELATIVE_DRAG_ICON_POSITION);
                   newGnomePos3d = CommonData.Find3DWorldPositionFrom2DScreenPosition(drag_icon_final_pos);
               }
           }
           
           // A zero change since the previous drag target counts as not moving.
           isGnomeMoving = (newGnomePos3d - lastGnomePos).sqrMagnitude > 0f;
           lastGnomePos = newGnomePos3d;

           Vector2Int g = BehaviorStructs.pointToIndexInt(newGnomePos3d);
           // The gnome moves only onto a grid block whose stored position is non-zero; otherwise
           // it stays put, but the drag region still follows the finger.
           if (Environment.getBlock(g.x, g.y).pos != Vector3.zero)
           {
               // Compares (x - z) of the current and target positions. Example: current (1,0,0)
               // and target (0,0,0) give 1 > 0, so RIGHT; equal values give NONE.
               if (transform.position.x - transform.position.z > newGnomePos3d.x - newGnomePos3d.z)
               { movingDir = BehaviorStructs.MoveDir.RIGHT; }
               else if (transform.position.z - transform.position.x > newGnomePos3d.z - newGnomePos3d.x)
               { movingDir = BehaviorStructs.MoveDir.LEFT;  }
               else { movingDir = BehaviorStructs.MoveDir.NONE; }

               SetGnomePosition(newGnomePos3d);
           }

           if (mGnomeMovementAllowed)
           {
               // The region is re-centred on the finger each drag step, so the finger stays inside
               // it and keeps the grab.
               mAllowedDraggableRegionForGnome.x = aTouchPosition.x - ( mAllowedDraggableRegionForGnome.width / 2.0f );
               mAllowedDraggableRegionForGnome.y = aTouchPosition.y - ( mAllowedDraggableRegionForGnome.height / 2.0f );
               mGnomeDragIconPosition.x = aTouchPosition.x;
               mGnomeDragIconPosition.y = aTouchPosition.y - PlatformUtility.HeightOnScreen(CommonData.kRELATIVE_DRAG_ICON_POSITION);
               
               mGnomeDragIconPosition.y = PlatformUtility.HeightOnScreen(1024.0f) - aTouchPosition.y;
           }

           mrefPlayerTouchHud.UpdatePlayerTouchZonePos();
		}

		
		if (resetDragIconPosition)
		{
			InitDragIconAndDraggableRegionPosition();
		}
    }

	public bool isDraggableIconSelected()
	{
		return aDraggableIconMovementAllowed;
	}

	public void SetGnomePosition(Vector3 aPosition3D)
	{
        transform.position = aPosition3D;
	}
	
	public Vector3 GetGnomePosition()
	{
        return transform.position;
	}
	
	public void setDisable(bool bDisabled)
	{
		disabled = bDisabled;
	}
    #endregion

	/// <summary>
	/// Buckets a screen y into bands 0 to 3 using three boundaries scaled by HeightOnScreen; y
	/// exactly on a boundary falls into the higher band.
	/// </summary>
	private int getZoneId(Vector3 screenpos)
	{
        if (screenpos.y < PlatformUtility.HeightOnScreen(CommonData.kPlayerZoneBoundary)) {return 0;}
        if (screenpos.y < PlatformUtility.HeightOnScreen(CommonData.kNearThirdBoundary)) { return 1; }
        if (screenpos.y < PlatformUtility.HeightOnScreen(CommonData.kMiddleThirdBoundary)) { return 2; }
        else { return 3; }
  }

	/// <summary>
	/// On ground levels the score band is the target's own band. On air levels it is the band
	/// distance from the gnome, so a gnome in band 2 hitting a target in band 1 gives 1.
	/// </summary>
	private int scoreField(Vector3 pos)
	{
        if (GameLogic.IsAirLevel)
        {
            Vector3 playerScreen3dPos = UnityEngine.Camera.mainCamera.WorldToScreenPoint(GetGnomePosition());
            int playerZoneId = getZoneId(playerScreen3dPos);
            
            // the difference between player
            return Mathf.Abs(playerZoneId - getZoneId(pos));

        }
        else
        {
            return getZoneId(pos);            
        }
	}
	
    /// <summary>
    /// Adds the score without any band lookup and shows it as floating text at the world position's
    /// screen point when the HUD exists.
    /// </summary>
    public void AddDirectoryScoreToPlayer(Vector3 pos, int score)
    {
		GameLogic.sGameLogic.AddScore(score);

        if (hud == null)
        {
            hud = GameObject.Find("HUDElements");
        }
		if(hud!=null)
		{
			HUDElement hudScript = hud.GetComponent<HUDElement>();
            hudScript.AddScoreText(UnityEngine.Camera.mainCamera.WorldToScreenPoint(pos), score);
		}
    }
	

    /// <summary>
    /// The score depends on the target type and on the band index from scoreField. The XP
    /// multiplier triples experience, so 10 XP becomes 30.
    /// </summary>
    public void AddScoreToPlayer(int targetType, Vector3 pos)
    {
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, string.Format("(ScreenHeight: {0}) KPlayerZone: {1}, KNearThirdZone: {2}, kMiddleTHirdZone: {3}",
																		  1024.0f, CommonData.kPlayerZoneBoundary, CommonData.kNearThirdBoundary, CommonData.kMiddleThirdBoundary));
        Vector3 screenpos = UnityEngine.Camera.mainCamera.WorldToScreenPoint(pos);

        int score = CommonData.getScoreByTypeAndIndex(targetType,  scoreField(screenpos));
        int gainedEXPPoints = CommonData.getEXPPointByType(targetType);
        if (AutoSaveManager.Instance.IsXPMultiplierActive())
        {
            gainedEXPPoints *= 3;
        }
        GameLogic.sGameLogic.AddEXPPoint(gainedEXPPoints);
		// AddDirectoryScoreToPlayer adds the score and shows the floating text.
		AddDirectoryScoreToPlayer(pos, score);
    }

    public void OnWaveEnded(object sender, System.EventArgs e)
    {
        //Bonus points
        AddDirectoryScoreToPlayer(GetGnomePosition(), 2500);
		// Clearing this stops firing in the dragging touch state until the next wave starts.
		InTheGame = false;
    }

    public void OnWaveStarted(object sender, System.EventArgs e)
    {
        InTheGame = true;
    }

    #region Animation
    /// <summary>
    /// Character IDs 1 to 5 map to animation indices 0 to 4, and any other ID maps to 0. Example:
    /// ID 3 gives 2 and ID 7 gives 0.
    /// </summary>
    public void SetupAnimation()
    {
        mAnimCompObject = GetComponent<AnimComp>();
        int iNumAnimsInTexture = GameLogic.sGameLogic.GenericUserProfile.iGnomeCharacterID;
        if (iNumAnimsInTexture <= 5 && iNumAnimsInTexture >= 1)
        { 
            iNumAnimsInTexture--; 
        }
        else
        { 
            iNumAnimsInTexture = 0; 
        }

        if (mAnimCompObject)
        {
			Material animMat = mAnimCompObject.ApplyNewAnimation(iNumAnimsInTexture);
            if (animMat)
            {
				GameLogic.sGameLogic.RefineHighresTextures(ref animMat);
                GetComponent<MeshRenderer>().sharedMaterial = animMat;
            }
            mAnimCompObject.StopAnim((int)AnimComp.DIRECTION.DOWN);
        }
    }
    #endregion

    public GameObject GetProjectileInstance(){ return mProjectileInstance; }
	public void SetUseDragging(bool dragging_) { /*WE are Always using dragging :D */ }
    
	/// <summary>
	/// Work order: grid position, respawn countdown, air-level tilt, projectile firing and
	/// recycling, the stressed icon, then removal of flagged projectiles.
	/// </summary>
	void Update()
	{
        gnomeGridPos = BehaviorStructs.pointToIndexInt(transform.position);

		if (mGnomeDieTimer > 0.0f)
		{
			mGnomeDieTimer -= Time.deltaTime;
			// die sets the timer to 7 s, so respawn happens on the first frame at least seven
			// seconds later; the Phoenix flag is cleared before ComeBackToLife listeners run.
			if(mGnomeDieTimer <= 0.0f)
			{
				ReSpawnGnomeAtCurrentLocation();
                PhoenixStoned = false;
                if (ComeBackToLife != null)
                    ComeBackToLife(this.gameObject, new System.EventArgs());
			}
		}

        // monsters go left and right in the air, balance out gnome when moving.
        if (GameLogic.IsAirLevel)
        {
            // On air levels the gnome rolls to z = -10 when moving right or +10 when moving left,
            // but only while shooting; otherwise it faces level.
            Vector3 lookDir = new Vector3(330f, 225f, 0f);
            if (isShooting)
            { 
                if(movingDir == BehaviorStructs.MoveDir.RIGHT)
                {
                    lookDir.z = -10f;
                }
                else if(movingDir == BehaviorStructs.MoveDir.LEFT)
                {
                    lookDir.z = 10f;
                }
            }
            transform.rotation = Quaternion.Euler(lookDir);
        }

        updateProjectiles();
		updateExclamationMark();

        for (int i = 0; i < mArrayOfProjectiles.Count; ++i)
        {
            ProjectileController aProjectileController = mArrayOfProjectiles[i] as ProjectileController;
            if (aProjectileController.bShouldBeDestroyed)
            {
                mArrayOfProjectiles.RemoveAt(i);
                GameObject.Destroy(aProjectileController.gameObject);
            }
        }
	}

	/// <summary>
	/// The stressed icon is visible exactly while setDisable(true) is in effect.
	/// </summary>
	private void updateExclamationMark()
    {
		showNotificationIcon(disabled, NotificationIcon.IconType.STRESSED);
    }

	
	/// <summary>
	/// Copies the animation material's texture offset and scale onto the gnome's material while its
	/// mesh is visible.
	/// </summary>
	private void UpdateAnimation()
	{
		if (mAnimCompObject && (gameObject.GetComponent<MeshRenderer>().enabled))
		{
			GetComponent<Renderer>().sharedMaterial.mainTextureOffset = mAnimCompObject.GetCurrentAnimMat().mainTextureOffset;
			GetComponent<Renderer>().sharedMaterial.mainTextureScale = mAnimCompObject.GetCurrentAnimMat().mainTextureScale;
		}
	}

    /// <summary>
    /// A gnome counts as dead during the respawn countdown or once no lives are left.
    /// </summary>
    public bool IsDead()
    {
        return ((mGnomeDieTimer > 0.0f) || (mPlayerLifeCount <= 0));
    }

    public void resetDieTimer()
    {
        mGnomeDieTimer = 0.0f;
    }

    /// <summary>
    /// Restores what die hid: it recreates the main projectile if it was destroyed, re-shows every
    /// projectile-tagged renderer, the shadow and the gnome, then moves to the level's start block.
    /// </summary>
    private void ResetPlayerPositionToStartpoint()
    {
        if (mProjectileInstance == null)
        {
            mProjectileInstance = (GameObject)UnityEngine.Object.Instantiate(ProjectilePrefab);
            mProjectileInstance.transform.position = GetGnomePosition();
            ProjectileController controller = (ProjectileController)mProjectileInstance.GetComponent("ProjectileController");
            controller.mProjectileOwnerObject = this.gameObject;

            GameObject[] projs = GameObject.FindGameObjectsWithTag("projectile");
            foreach (GameObject proj in projs)
            {
                if (proj.renderer.enabled == false)
                {
                    proj.renderer.enabled = true;
                }
            }

            if (mProjectileInstance.renderer.enabled == false)
            {
                mProjectileInstance.renderer.enabled = true;
            }
        }

        if (!GameLogic.IsAirLevel && mrefBlobShadowObject != null)
        {
            mrefBlobShadowObject.active = true;
        }


        if (this.renderer.enabled == false)
        {
            this.renderer.enabled = true;
        }

        Vector2Int gridForPlayerToStandsOn = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment).gridForPlayerToStandsOn;
        Vector3 startPoint = Environment.getBlock(gridForPlayerToStandsOn.x, gridForPlayerToStandsOn.y).pos;

        SetGnomePosition(startPoint);
        InitDragIconAndDraggableRegionPosition();
    }

    /// <summary>
    /// Performs the same restoration as ResetPlayerPositionToStartpoint but places the gnome on the
    /// fixed grid cell used by ReSetGnomePosition.
    /// </summary>
    private void ReSpawnGnomeAtCurrentLocation()
    { 
        if (GameLogic.IsAirLevel)
        {
            SetGnomePosition(BehaviorStructs.getGridPoint(15, 14));
        }
        else
        {
            SetGnomePosition(BehaviorStructs.getGridPoint(15, 11));
        }

        if (mProjectileInstance == null)
        {
            mProjectileInstance = (GameObject)UnityEngine.Object.Instantiate(ProjectilePrefab);
            mProjectileInstance.transform.position = GetGnomePosition();
            ProjectileController controller = (ProjectileController)mProjectileInstance.GetComponent("ProjectileController");
            controller.mProjectileOwnerObject = this.gameObject;

            GameObject[] projs = GameObject.FindGameObjectsWithTag("projectile");
            foreach (GameObject proj in projs)
            {
                if (proj.renderer.enabled == false)
                {
                    proj.renderer.enabled = true;
                }
            }

            if (mProjectileInstance.renderer.enabled == false)
            {
                mProjectileInstance.renderer.enabled = true;
            }
        }

        if (!GameLogic.IsAirLevel && mrefBlobShadowObject != null)
        {
            mrefBlobShadowObject.active = true;
        }

        if (this.renderer.enabled == false)
        {
            this.renderer.enabled = true;
        }

        InitDragIconAndDraggableRegionPosition();
    }

    /// <summary>
    /// While true, die returns early; the setter keeps the weapon icons in step.
    /// </summary>
    private bool _mbPhoenixStoned = false;
    public bool PhoenixStoned
    {
        get
        {
            return _mbPhoenixStoned;
        }
        set
        {
            _mbPhoenixStoned = value;

            // Needs a WeaponsManager on the main camera; without one only the flag changes.
            WeaponsManager weaponManager = Camera.mainCamera.GetComponent<WeaponsManager>();
            if (weaponManager != null)
            {
                if (_mbPhoenixStoned == true)
                {
                    weaponManager.DisableAllIcons();
                }
                else
                {
                    weaponManager.EnableAllWeaponInInventory();
                }
            }
        }
    }
    
    /// <summary>
    /// Guards come first: forced invulnerability, god mode, a finished game, or an active Phoenix
    /// state make the call do nothing.
    /// </summary>
    public void die()
    {
        if (CommonData.sForceNotDie || CommonData.mIsGodMode || GameLogic.sGameLogic.isGameEnded())
        {
            DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "I cant Die you puny Mortal insect!! Muhahahhaha!!");
            return;
        }

        if (PhoenixStoned)
        {
            return;
        }

		// This runs before the resurrection check, so the touch zone marker is hidden in both
		// branches until InitDragIconAndDraggableRegionPosition re-enables it.
		mrefPlayerTouchHud.SetEnablePlayerTouchZonePos(false);

        WeaponsManager aWeaponManager = Camera.mainCamera.GetComponent<WeaponsManager>();
        bool bResurrected = aWeaponManager.ResurrectGnomeUsingPhoenixStone();
        // A consumed Phoenix stone costs no life and starts no timer; it stops firing and disables
        // weapon icons through PhoenixStoned.
        if (bResurrected)
        {
            DebugLogger.DEBUG_INFO("Do not Kill Gnome as he was Resurrected by Phoenix Stone");
            isShooting = false;
            PhoenixStoned = true;
        }
        else
        {
            // A timer effectively at zero means the gnome is alive; repeated calls during the
            // countdown are ignored, so one death costs one life.
            if (mGnomeDieTimer < 1e-06f)
            {
                if (mPlayerLifeCount > 0)
                {
                    AudioManager.Instance.PlayEffect("bug_mushroom_drop");
                    GameObject[] projs = GameObject.FindGameObjectsWithTag("projectile");
                    foreach (GameObject proj in projs)
                    {
                        proj.renderer.enabled = false;
                    }

                    mProjectileInstance.renderer.enabled = false;
                    this.renderer.enabled = false;

                    if (!GameLogic.IsAirLevel && mrefBlobShadowObject!=null)
                    {
                        mrefBlobShadowObject.active = false;
                    }

                    DestroyProjectile();			

                    //Start show Lost Life HUD Here
                    mPlayerLifeCount--;

                    // The particle settings are written to the prefab before instantiating, so the
                    // spawned copy uses them.
                    if (mPlayerDiePrefab != null)
                    {
                        mPlayerDiePrefab.particleEmitter.minSize = 2;
                        mPlayerDiePrefab.particleEmitter.maxSize = 4;
                        mPlayerDiePrefab.particleEmitter.minEnergy = 1;
                        mPlayerDiePrefab.particleEmitter.maxEnergy = 2;
                        mPlayerDiePrefab.particleEmitter.emitterVelocityScale = .0001f;
                        UnityEngine.Object.Instantiate(mPlayerDiePrefab, GetGnomePosition(), Quaternion.identity);
                    }
                    mGnomeDieTimer = 7.0f;
                    // The popup is centred horizontally at one third of the 768x1024 layout
                    // height, (384, 341.33), and shown for 4 seconds.
                    Vector2 coords = new Vector2(768.0f / 2, 1024.0f / 3);
                    string sText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LOST_LIFE);
                    HUDElement.StartNewPopupDialog(coords, sText, 4.0f);

                    int level = GameLogic.CurrentLevel;
                    int env = GameLogic.CurrentEnvironment;
                    string name = LevelMetaData.getEnvironment(level, env).environmentFormalName;

                    float timeSurvived = Time.time - GameLogic.sGameLogic.mfStartTime;
                    int coinsEarned = GameLogic.sGameLogic.GetCoinsEarned();
                    int totalCoins = AutoSaveManager.Instance.getTotalCoin();
                    int currentXP = GameLogic.sGameLogic.GetCurrentEXPPoint();
                    int currentLevel = AutoSaveManager.Instance.GetCurrentXPLevel();
                    FlurryManager.SendPlayerDeathStatistics(name, CommonData.skEndLevelStatistics.mBugKilledPlayer.ToString(), timeSurvived, coinsEarned, totalCoins, currentXP, currentLevel);
                    FlurryManager.SendWeaponsUsageData(name);

                    if (GnomeDied != null)
                        GnomeDied(this.gameObject, new System.EventArgs());
                }
                else
                {
                    // With no lives left no countdown starts, and IsDead stays true through the
                    // life count.
                    mGnomeDieTimer = 0.0f;
                }
            }
        }
    }
	
	/// <summary>
	/// Resetting to the touch-start state drops any grab in progress so a later open starts
	/// cleanly.
	/// </summary>
	public void CloseTouchZone()
	{
		mTouchRegion.Disable();
        mTouchRegion.SetState((int)TouchRegion.ETouchStates.STATE_TOUCH_START);
	}

	public bool isTouchZoneEnabled()
	{
		return mTouchRegion.IsEnabled();
	}

	/// <summary>
	/// Also snaps the drag icon and region back under the gnome.
	/// </summary>
	public void OpenTouchZone()
	{
		mTouchRegion.Enable();
        mTouchRegion.SetState((int)TouchRegion.ETouchStates.STATE_TOUCH_START);
		InitDragIconAndDraggableRegionPosition();
	}
    /// <summary>
    /// Stops firing when the app is paused; the next touch callback decides again on resume.
    /// </summary>
    private void OnApplicationPause(bool bPaused)
    {
        if(bPaused)
        {
            isShooting = false;
        }
    }

    /// <summary>
    /// Only disables active projectiles; updateProjectiles returns them to the inactive list once
    /// their mEnabled reads false.
    /// </summary>
    public void DestroyProjectile()
    {
        for(int i=0; i<activeProjectiles.Count; i++)
        {
            activeProjectiles[i].SetEnabled(false);
        }
    }

    /// <summary>
    /// The two static flags apply to every ProjectileController. The particle and sound switch is
    /// done for the gnome's own pool in both lists, while external projectiles are left unchanged.
    /// </summary>
    public void StartVolatilePowerSupplyEffect()
    {
        ProjectileController.mDontSpawnMushroomOnKillEnabledState = true;
        ProjectileController.mOneShotKillEnabledState = true;

        foreach (ProjectileController projectileController in activeProjectiles)
        {
            projectileController.InitOrSwitchParticleEffect();
            projectileController.SetCurrentProjectileSound("VolatilePowerSupply_Fire");
        }

        for (int i = 0; i < inactiveProjectiles.Count; ++i)
        {
            ProjectileController projectileController = inactiveProjectiles[i];
            projectileController.InitOrSwitchParticleEffect();
            projectileController.SetCurrentProjectileSound("VolatilePowerSupply_Fire");
        }

    }

    /// <summary>
    /// Mirrors StartVolatilePowerSupplyEffect, clearing both static flags and restoring the normal
    /// fire sound on both pool lists.
    /// </summary>
    public void StopVolatilePowerSupplyEffect()
    {
        ProjectileController.mDontSpawnMushroomOnKillEnabledState = false;
        ProjectileController.mOneShotKillEnabledState = false;

        foreach (ProjectileController projectileController in activeProjectiles)
        {
            projectileController.InitOrSwitchParticleEffect();
            projectileController.SetCurrentProjectileSound("Arrow_Fire_12");
        }

        for (int i = 0; i < inactiveProjectiles.Count; ++i)
        {
            ProjectileController projectileController = inactiveProjectiles[i];
            projectileController.InitOrSwitchParticleEffect();
            projectileController.SetCurrentProjectileSound("Arrow_Fire_12");

        }

    }
    #endregion
}
