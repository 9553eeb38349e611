/*
 * Owns the in-game overlay UI: a list of short-lived popups that Update advances and drops once
 * their Duration runs out and OnGUI draws each frame, plus one static info-layer slot shared by
 * the pause menu, ladybug hint and insect panel. Opening any of those layers destroys the one
 * already in the slot and unhooks its close handlers first. Closing a layer through EndInfoLayer
 * resumes the game at speed 1. The store panel and the unlocked-item dialog also pause the game
 * while open. The static render-to-texture helpers must run in order:
 * InitialRenderToTargetForWholeScreen builds the camera and texture that
 * CreateRenderToTargetForWholeScreen then uses and releases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HUDController : MonoBehaviour {
	private const float kLiveTextOffX = 80f;					// not in use right now
	private const float kLiveTextOffY = 35f;					// not in use right now
	private const float kScoreTextOffX = 180f;					// not in use right now
	private const float kCentiglyphTextOffX = 350f;				// not in use right now
	private const float kGnomerosTextOffY = 70f;

	/// <summary>
	/// Popups added through AddPopupDialog; Update casts every entry to PopupDialog_Old, so only
	/// that type or its subclasses may be added.
	/// </summary>
	private ArrayList maPopupDialogs;

	public Texture2D gnomerosTexture;
	public Texture2D beamSplitterReward;
	public Texture2D wellOiledLoaderReward;
	public Texture2D mPlayerIconImage;
	public Rect mPlayerIconImageRect;
	private Rect fullscreenRect;
	
	/// <summary>
	/// Layout sizes in the fixed 768x1024 HUD space; Start raises both button sizes to 104 on small
	/// screens.
	/// </summary>
	float imagebuttonSize = 96;
	float  buttonSize = 96;
	float buttonGap = 80;
	float buttonGapY = 80;
	float buttonFromTop = 8;

	float gameStateTextOffsetY = 80;

	Vector2 kEndingScreenSize = new Vector2(700, 680);

	private WarningDialog lWarningDialog;
	
	private Rect CentiglyphTextureOnScreenPos = new Rect(300, 25, 32, 32);
	private Rect mRect;
	
	private Rect HUDRegion;
	private Rect restartButtonPosition;
	private Rect PauseRestartButtonPosition;
	private Rect pauseButtonPosition;
	private Rect PauseResumeButtonPosition;
	private Rect PauseResetLevelButtonPosition;
	
	public static int guiDepth = 2;
	
	private Vector2 notUsedVector2 = new Vector2();
	private Vector2 v2TempVector2 = new Vector2();
	
	private string tPausedText;
	private string tPauseText;
	private string tRetryText;
	private string tResumeText;
	private string tLevelSelectText;
	
	/// <summary>
	/// Static slot shared by the pause menu, ladybug hint and insect info layers, so at most one of
	/// them exists at a time.
	/// </summary>
	public static IUIInfoLayer lPauseMenuLayer = null;
	
	/// <summary>
	/// Set by InitialRenderToTargetForWholeScreen and destroyed and cleared by
	/// CreateRenderToTargetForWholeScreen.
	/// </summary>
	private static Camera renderCamera = null;
	private GnomeInventoryEditor lGnomeInventoryEditor = null;
	
	public static bool mbNeedHideRetryButton = false;

	private GUIStyle  mScoreTextStyleRef;
	
	void Start()
	{
		if (PlatformUtility.IsSmallScreen())
		{
			this.buttonSize = 104;
			this.imagebuttonSize = 104;
		}
		
		// Places the pause button one gap in from the right edge: 768 - 96 - 80 = 592, or 768 -
		// 104 - 80 = 584 on small screens.
		float pauseOnePosition = 768 - this.imagebuttonSize - this.buttonGap;
		
		this.fullscreenRect = new Rect(0, 0, 768, 1024);
		this.HUDRegion = new Rect(0, 0, 768, 1024);

		// The y offset is 8 plus half the difference between button and image size, which is 0
		// while the two sizes match.
		this.pauseButtonPosition = new Rect(pauseOnePosition, buttonFromTop + (buttonSize - imagebuttonSize) /2, imagebuttonSize, imagebuttonSize);
		
		this.mPlayerIconImageRect = new Rect(0, 0, 99, 115);
		
		wellOiledLoaderReward = PlatformUtility.ResourceLoadForPlatform("HUD/well_oiled_loader_icon_on_idle") as Texture2D;
		beamSplitterReward = PlatformUtility.ResourceLoadForPlatform("HUD/beam_splitter_icon_on_idle") as Texture2D;
		this.mRect = new Rect(0, 0, 768, 1024);
		
		// The popup list is created only here, so AddPopupDialog works only after Start has run.
		this.maPopupDialogs = new ArrayList();
		
		
		this.tPauseText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAUSE);
		this.tPausedText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAUSED);
		this.tRetryText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RETRY);
		this.tResumeText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RESUME);
		this.tLevelSelectText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVELSELECT);
	}
	
	void Awake()
	{
		// Turns off the GUILayout pass for OnGUI, so the drawing here uses fixed rects only.
		useGUILayout = false;
	}

	/// <summary>
	/// Closes the warning dialog, destroys every popup and starts a new empty list, then turns the
	/// HUD background and weapons back on.
	/// </summary>
	public void restartLevel()
    {
        this.CloseWarningDialog();

        foreach (UILayer lElement in maPopupDialogs)
        {
            lElement.OnDestroy();
        }

        maPopupDialogs = new ArrayList();

        setIngameHUDEnabled(true);
    }
	
	/// <summary>
	/// The store's StoreClosed handler is removed before the editor is destroyed so OnStoreClosed
	/// cannot run on a cleared field.
	/// </summary>
	void OnDestroy()
	{
		mPlayerIconImage = null;
		gnomerosTexture = null;

		if ( lGnomeInventoryEditor != null)
		{
			lGnomeInventoryEditor.StoreClosed -= OnStoreClosed;
			lGnomeInventoryEditor.OnDestroy();
			lGnomeInventoryEditor = null;
		}

		if (lUnlockedItemPopupDialog != null)
		{
			lUnlockedItemPopupDialog.OnDestroy();
			lUnlockedItemPopupDialog = null;
		}
	}

	
	public void OnLevelEnded( object sender , System.EventArgs e)
	{
		
	}
	
	/// <summary>
	/// Any dialog already open is destroyed before the new one replaces it. OK loads the next
	/// environment, and Cancel just closes the dialog.
	/// </summary>
	public void ShowWarningMessage(string title, string content)
	{
		if( lWarningDialog != null)
		{
			lWarningDialog.OnDestroy();
			lWarningDialog =null;
			setLocalScreenEnabled(true);
		}
		
		lWarningDialog = new WarningDialog(title, content, ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CONTINUE));
		lWarningDialog.CancelWarningDialog += new System.EventHandler(this.OnWarningCancelOperation);
		lWarningDialog.OKOperation += new System.EventHandler(this.OnWarningOKOperation);
		lWarningDialog.HasCancelButton = true;
		setLocalScreenEnabled(false);
		
	}
	
	void CloseWarningDialog()
	{
		if( lWarningDialog == null)
		{
			return;
		}
		
		// Removing a new delegate works because C# delegate equality compares the target and
		// method, not the instance.
		lWarningDialog.CancelWarningDialog -= new System.EventHandler(this.OnWarningCancelOperation);
		lWarningDialog.OKOperation -= new System.EventHandler(this.OnWarningOKOperation);
		lWarningDialog.OnDestroy();
		lWarningDialog = null;
	}
	
	private void OnWarningOKOperation( object sender , System.EventArgs e)
	{
        // Both ids start at -1; the load below uses whatever the lookup left in them.
        int lLevelId = -1;
		int lEnvId = -1;
		AudioManager.Instance.PlayEffect("ButtonOK");

		// The next level is unlocked only when getNextEnvironment reports one.
		if (LevelMetaData.getNextEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment, ref lLevelId, ref lEnvId))
		{
			AutoSaveManager.Instance.unlockLevel(lLevelId, lEnvId, true);
		}
		
        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Button Clicked");
		LevelLoadFade.FadeAndLoadLevel(0, lLevelId, lEnvId, LevelLoadFade.loadingBg, 2);
	}
	
	private void OnWarningCancelOperation( object sender , System.EventArgs e)
	{
		setLocalScreenEnabled(true);
		CloseWarningDialog();
	}
	
	private void setLocalScreenEnabled(bool bEnable)
	{
	}
	
	
	/// <summary>
	/// Toggles the first child whose upper-cased name equals "BACKGROUND", with all its children,
	/// then enables or disables the WeaponsManager on the main camera.
	/// </summary>
	public void setIngameHUDEnabled(bool bEnabled)
	{
		for (int i=0; i<gameObject.transform.childCount; i++)
		{
			GameObject obj = gameObject.transform.GetChild(i).gameObject;
			if (obj.name.ToUpper().CompareTo("BACKGROUND")==0)
			{
				obj.SetActiveRecursively(bEnabled);
				break;
			}
		}

		Camera lMainCamera = Camera.mainCamera;
		lMainCamera.gameObject.GetComponent<WeaponsManager>().enabled = bEnabled;
	}
	
	/// <summary>
	/// Used by info layers tied to a notification: runs the normal close, then disposes the
	/// notification's current hint.
	/// </summary>
	private static void OnNotificationHintMenuClose(object sender, System.EventArgs e)
	{
        OnHintMenuClose(sender, e);
        NotificationPanelManager.Instance.DisposeCurrentHint();
	}

    /// <summary>
    /// Both handlers are removed because the layer may have been hooked with either one.
    /// </summary>
    private static void OnHintMenuClose(object sender, System.EventArgs e)
    {
        // delete the info screen
        if (HUDController.lPauseMenuLayer != null)
        {
            HUDController.lPauseMenuLayer.EndInfoLayer -= OnNotificationHintMenuClose;
            HUDController.lPauseMenuLayer.EndInfoLayer -= OnHintMenuClose;
            HUDController.lPauseMenuLayer.OnDestroy();
            HUDController.lPauseMenuLayer = null;
        }

        GameLogic.resumeGame();
        GameLogic.SpeedScaleFactor = 1.0f;
    }
	
	/// <summary>
	/// Only on high-performance devices: frees the old background, clones the main camera's
	/// projection and placement into a disabled camera, and allocates a half-resolution texture (a
	/// 768x1024 screen gives 384x512).
	/// </summary>
	public static void InitialRenderToTargetForWholeScreen()
	{
		if (!PlatformUtility.IsHighPerformanceDevice())
		{
			return;
		}
		
		if (CommonData.sGameRenderBackground != null)
		{
			Object.Destroy(CommonData.sGameRenderBackground);
			CommonData.sGameRenderBackground = null;
		}

		// create a temporary camera to render background
		HUDController.renderCamera = new GameObject("RenderCamera", typeof (Camera)).camera;
		renderCamera.name = "RenderCamera";
		renderCamera.clearFlags = CameraClearFlags.SolidColor;
		renderCamera.backgroundColor = Camera.mainCamera.backgroundColor; //changes the background colour
		renderCamera.orthographic = true;
		renderCamera.orthographicSize = Camera.mainCamera.orthographicSize; //sets the zone 	
		renderCamera.depth = Camera.mainCamera.depth;
		renderCamera.nearClipPlane = Camera.mainCamera.nearClipPlane;
		renderCamera.farClipPlane = Camera.mainCamera.farClipPlane;
		renderCamera.transform.position = Camera.mainCamera.transform.position;
		renderCamera.transform.rotation = Camera.mainCamera.transform.rotation;
		renderCamera.cullingMask = Camera.mainCamera.cullingMask;
		
		renderCamera.name = "Render Camera";
		renderCamera.tag = string.Empty;
		// A disabled camera renders only on the explicit Render call in
		// CreateRenderToTargetForWholeScreen.
		renderCamera.enabled = false;
		
		CommonData.sGameRenderBackground = new Texture2D((int)(Screen.width/2f), (int)(Screen.height/2f)); // half resolution
	}

	public static void ClearRenderToTarget()
	{
		if (CommonData.sGameRenderBackground != null)
		{
			Object.Destroy(CommonData.sGameRenderBackground);
			CommonData.sGameRenderBackground = null;
		}
	}

	
	/// <summary>
	/// Needs InitialRenderToTargetForWholeScreen first. It renders one frame into a temporary
	/// RenderTexture sized like the background, copies it into sGameRenderBackground and destroys
	/// the camera, so each capture needs a fresh Initial call.
	/// </summary>
	public static void CreateRenderToTargetForWholeScreen()
	{
		if (!PlatformUtility.IsHighPerformanceDevice())
		{
			return;
		}
		
		RenderTexture tempRT = new RenderTexture(CommonData.sGameRenderBackground.width, CommonData.sGameRenderBackground.height, 0); // zero bit depth
		renderCamera.targetTexture = tempRT;
		// ReadPixels reads from RenderTexture.active, so the target must be active before the
		// copy.
		RenderTexture.active = tempRT;
		renderCamera.Render();

		CommonData.sGameRenderBackground.ReadPixels(new Rect(0, 0, CommonData.sGameRenderBackground.width, CommonData.sGameRenderBackground.height), 0, 0);
		// Apply(false) uploads the pixels without building mipmaps.
		CommonData.sGameRenderBackground.Apply(false);
		
		
		RenderTexture.active = null;
		renderCamera.targetTexture = null;
		tempRT.Release();
		Object.Destroy(tempRT);
		// destroy the temporary camera
		Object.Destroy(renderCamera);
		renderCamera = null;
	}
	
	
	/// <summary>
	/// Speed is zeroed even when a layer is already open; then no second pause menu is created.
	/// </summary>
	public static void pauseGame()
	{
		GameLogic.SpeedScaleFactor = 0.0f;

		if (lPauseMenuLayer != null)
		{
			return;
		}
		
		lPauseMenuLayer = new PauseMenuLayer(getPauseButtonRect());
		lPauseMenuLayer.EndInfoLayer += OnHintMenuClose;
		GameLogic.pauseGame();
	}
	
	public static void showLadybugHint()
	{
		// Zeroes the speed, replaces any open info layer with a ladybug hint and pauses.
		GameLogic.SpeedScaleFactor = 0.0f;
		
		
		if (lPauseMenuLayer != null)
		{
			lPauseMenuLayer.EndInfoLayer -= OnNotificationHintMenuClose;
			lPauseMenuLayer.EndInfoLayer -= OnHintMenuClose;
			lPauseMenuLayer.OnDestroy();
			lPauseMenuLayer = null;
		}
		
		lPauseMenuLayer = new LadybugHintLayer("Freed ladybug",new int[]{5});
		
		lPauseMenuLayer.EndInfoLayer += OnHintMenuClose;
		GameLogic.pauseGame();
	}
	
	public static void showInsectHint(E_BUG_TYPE _type)
	{
        NotificationPanelManager.Instance.showHint((int)_type);
	}
	
	/// <summary>
	/// Shows each insect's info panel only once: the shown flag is saved before the layer opens.
	/// E_LOADING_COUNT is treated as no matching item.
	/// </summary>
	public static void ShowInsectPanel(E_BUG_TYPE _type)
	{
		E_LOADING_ITEM_DATA eItem = CommonData.GetLoadingItemFromBugType(_type);
		
		if (eItem == E_LOADING_ITEM_DATA.E_LOADING_COUNT)
		{
			return;
		}
		
		if (AutoSaveManager.Instance.getBugInfoShown(eItem))
		{
			return;
		}
		
		AutoSaveManager.Instance.setBugInfoShown(eItem); 
		
		GameLogic.RefreshProfileNeeded();
		
		if (lPauseMenuLayer != null)
		{
			lPauseMenuLayer.EndInfoLayer -= OnNotificationHintMenuClose;
			lPauseMenuLayer.EndInfoLayer -= OnHintMenuClose;
			lPauseMenuLayer.OnDestroy();
			lPauseMenuLayer = null;
		}
		
		lPauseMenuLayer = new InsectInfoLayer(eItem);			  
		
		// The notification variant of the close handler also disposes the current notification
		// hint.
		lPauseMenuLayer.EndInfoLayer += OnNotificationHintMenuClose;
		
		GameLogic.SpeedScaleFactor = 0.0f;
		GameLogic.pauseGame();
	}


    public static void showUpdradeHint(int currentTotalExp)
    {
        NotificationPanelManager.Instance.showHint(0, currentTotalExp);


        // make XP-bar pulse for a while
        if (GameLogic.HUDElementObject != null)
            GameLogic.HUDElementObject.GetComponent<HUDElement>().StartXPUpgradeEffect();
    }
	
	/// <summary>
	/// Runs the unlock queue and, once it is empty, closes the current hint layer through
	/// OnNotificationHintMenuClose.
	/// </summary>
	public static void showUpdradeHintPanel(int currentTotalExp)
	{
        OnUnlockCanStart(currentTotalExp, OnNotificationHintMenuClose);
	}
	

	/// <summary>
	/// The game resumes only if no info layer is open, so a pause menu under the store keeps the
	/// game paused.
	/// </summary>
	private void OnStoreClosed(object sender, System.EventArgs e)
	{
		lGnomeInventoryEditor.StoreClosed -= OnStoreClosed;
		lGnomeInventoryEditor.OnDestroy();
		lGnomeInventoryEditor = null;
		
		if (HUDController.lPauseMenuLayer == null)
		{
			GameLogic.SpeedScaleFactor = 1.0f;
			GameLogic.resumeGame();
		}
		
		
		//resolve hand rendering issue
		GameLogic.RefreshProfileNeeded();
        WeaponsManager lWeaponsManager = Camera.mainCamera.GetComponent<WeaponsManager>();
        if (lWeaponsManager != null)
        {
            lWeaponsManager.RefreshAllSlot();
            lWeaponsManager.RefreshWeaponsCount(-1);
        }
	}
	
	/// <summary>
	/// Ignored while a store is already open or a "Fade" object exists. Otherwise it pauses, saves
	/// the profile and opens the store on the given weapon slot.
	/// </summary>
	public void showStorePanel(int iWeaponId)
	{
		if (null != lGnomeInventoryEditor)
		{
			return;
		}
		
		GameObject lFade = GameObject.Find("Fade");
		if (lFade != null)
		{
			return;
		}
		
		
		int lWeaponSelected = iWeaponId;
		
		
		
		// make sure the game is paused
		GameLogic.SpeedScaleFactor = 0.0f;
		GameLogic.pauseGame();
		
		GameLogic.SaveProfile();
		
		if (lGnomeInventoryEditor == null)
		{
			lGnomeInventoryEditor = new GnomeInventoryEditor(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);
			lGnomeInventoryEditor.setInitialSlotItem(lWeaponSelected);
			lGnomeInventoryEditor.SetHideCloseButton(true);
			lGnomeInventoryEditor.StoreClosed += OnStoreClosed;
			
		}
	}


	/// <summary>
	/// Falls back to an all-zero rect when GameLogic.HUD has no HUDController.
	/// </summary>
	public static  Rect getPauseButtonRect()
	{
		HUDController lHUDController = GameLogic.HUD.GetComponent<HUDController>();
		
		if (lHUDController != null)
		{
			return lHUDController.pauseButtonPosition;
		}
			
			return new Rect(0.0f,0.0f,0.0f,0.0f);
	}
	
	void RenderIngameHUD()
	{
	}

	/// <summary>
	/// Copies the gnome's OnScreenController slider and size values into PlayerPrefs. Returns early
	/// when there is no gnome.
	/// </summary>
	public void SavePlayerPreferences()
	{
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "--------------------------SAVE SLIDER VALUES NOW!!-----------------------------");
		
		GameObject lGnome = GameLogic.Gnome;
		if (lGnome == null)
		{
			return;
		}
		
		OnScreenController lOSController = lGnome.GetComponent("OnScreenController") as OnScreenController;
		
		PlayerPrefs.SetFloat("KSTR_CENTIPEDE_SPEED", 	lOSController.mSliderCentipedeSpeed);
		PlayerPrefs.SetFloat("KSTR_BULLET_SPEED", 		lOSController.mSliderBulletSpeed);
		PlayerPrefs.SetFloat("KSTR_CAMERA_DISTANCE", 	lOSController.mSliderCameraDistance);
		
		PlayerPrefs.SetFloat("KSTR_GNOME_SIZE", 		lOSController.mGnomeSize);
		PlayerPrefs.SetFloat("KSTR_CENTIPEDE_SIZE", 	lOSController.mCentipedeSize);
		PlayerPrefs.SetFloat("KSTR_MUSHROOM_SIZE", 		lOSController.mMushroomSize );
		
		
		// GetInt returns 0 for a missing key, so the first save sets the flag to 1.
		int iFirstTimeLoad = PlayerPrefs.GetInt("KSTR_FIRST_TIME_LOAD");
		if (iFirstTimeLoad==0)
		{
			PlayerPrefs.SetInt("KSTR_FIRST_TIME_LOAD", 1);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Expired popups are collected first because removing from an ArrayList inside its foreach
		// throws.
		ArrayList maPopupDialogsNeedDeleted = new ArrayList();
		foreach (UILayer lElement in this.maPopupDialogs)
		{
			lElement.OnProcess();
			PopupDialog_Old pd = (PopupDialog_Old)lElement;
			if (pd.Duration <= 0)
			{
				maPopupDialogsNeedDeleted.Add(lElement);
			}
		}

		foreach (UILayer lElement in maPopupDialogsNeedDeleted)
		{
			maPopupDialogs.Remove(lElement);
		}
		
		maPopupDialogsNeedDeleted.Clear();
		maPopupDialogsNeedDeleted = null;
		
		
		// The open info layer, the store and the unlock dialog each advance once per frame.
		if (lPauseMenuLayer != null)
		{
			lPauseMenuLayer.OnProcess();
		}
		
		if (lGnomeInventoryEditor != null)
		{
			lGnomeInventoryEditor.OnProcess();
		}

		if (lUnlockedItemPopupDialog != null)
		{
			lUnlockedItemPopupDialog.OnProcess();
		}
	}
	
	public void OnGUI()
	{
		GUI.skin = PlatformUtility.GetHUDSkin();
		
		RenderIngameHUD();

		// Draw order sets stacking: popups first, then the info layer, the store and the unlock
		// dialog on top.
		foreach (UILayer lElement in this.maPopupDialogs)
		{
			lElement.OnDraw(this.mRect, default(Vector2));
		}
		
		if (lPauseMenuLayer != null)
		{
			// The info layer is hidden while the store is open and in its normal state.
			if (lGnomeInventoryEditor == null || !lGnomeInventoryEditor.IsInNormalState())
			{
				lPauseMenuLayer.OnDraw(fullscreenRect, v2TempVector2);
			}
		}
		
		if (lGnomeInventoryEditor != null)
		{
			GUI.skin = PlatformUtility.GetFESkin();
			
			lGnomeInventoryEditor.GUI_DrawScreen(notUsedVector2);
		}
		
		
		if (lUnlockedItemPopupDialog != null)
		{
			lUnlockedItemPopupDialog.OnDraw(fullscreenRect, v2TempVector2);
		}
		
		// The Android back key pauses only when not already paused, the speed is exactly 1 and no
		// "Fade" object exists.
		if (!CommonData.mGamePaused && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			if ( GameLogic.SpeedScaleFactor == 1.0f)
			{
				GameObject lFade = GameObject.Find("Fade");
				if (lFade == null)
				{
					AudioManager.Instance.PlayEffect("ButtonSelect");
					HUDController.pauseGame();
				}
			}
		}
	}
	
	public void AddPopupDialog(UILayer _dialog)
	{
		this.maPopupDialogs.Add(_dialog);
	}
	
	public void RemoveDialog(UILayer _dialog)
	{
		this.maPopupDialogs.Remove(_dialog);
	}
    
    /// <summary>
    /// Pending unlocks, shown front to back by OnNextUnlockClicked.
    /// </summary>
    static List<AutoSaveManager.UpgradeRequest> mListOfUnlockedItems;
    static UnlockedItemPopupDialog lUnlockedItemPopupDialog;
    /// <summary>
    /// Handler run once the unlock queue is empty.
    /// </summary>
    static System.EventHandler mhEventHandler;
    /// <summary>
    /// Fills the queue from the total XP. If it has items, it zeroes the speed, creates the dialog
    /// once and pauses, then shows the first item. With no items, the direct call below at once
    /// resumes the game at speed 1 and runs the handler.
    /// </summary>
    static void OnUnlockCanStart(int currentTotalExp, System.EventHandler _handle)
    {
        if (mListOfUnlockedItems == null)
            mListOfUnlockedItems = new List<AutoSaveManager.UpgradeRequest>();

        mhEventHandler = _handle;

        if (AutoSaveManager.Instance.CreateListOfUpgradeRequests(currentTotalExp, ref mListOfUnlockedItems) &&
            mListOfUnlockedItems.Count > 0)
        {
            // let 's show the dialog which show what we have unlocked here.
            GameLogic.SpeedScaleFactor = 0.0f;

            if (lUnlockedItemPopupDialog == null)
            {
                lUnlockedItemPopupDialog = new UnlockedItemPopupDialog();
                lUnlockedItemPopupDialog.NextUnlockClicked += new System.EventHandler(OnNextUnlockClicked);
            }
            GameLogic.pauseGame();
        }

        // This will show unlocked item after each level.
        OnNextUnlockClicked(null, new System.EventArgs());
    }

    /// <summary>
    /// Each click applies the first request to the profile, shows it, drops it and logs the XP
    /// level-up. The click after the last item destroys the dialog, resumes at speed 1 and runs
    /// mhEventHandler.
    /// </summary>
    static void OnNextUnlockClicked(object sender, System.EventArgs e)
    {

        if (mListOfUnlockedItems.Count > 0)
        {
            AutoSaveManager.UpgradeRequest ur = mListOfUnlockedItems[0];

            AutoSaveManager.Instance.UpgradeProfileBaseOnTheRequest(ur);

            lUnlockedItemPopupDialog.SetNextUnlockedItem(ur);

            mListOfUnlockedItems.RemoveAt(0);

            // add log trace xp level up to flurry:
            EnvironmentInfo envInfo = LevelMetaData.getEnvironment(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);
            FlurryManager.SendXPLevelUp(envInfo.environmentFormalName,
                                        ur.xpLevel,
                                        CommonData.skEndLevelStatistics.miLastWave,
                                        System.DateTime.Now);
        }
        else
        {
            if (lUnlockedItemPopupDialog != null)
            {
                lUnlockedItemPopupDialog.OnDestroy();
                lUnlockedItemPopupDialog = null;
            }

            GameLogic.resumeGame();
            GameLogic.SpeedScaleFactor = 1.0f;

            if (mhEventHandler != null)
                mhEventHandler(null, new System.EventArgs());
        }
    }
}
