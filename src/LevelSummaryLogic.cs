/*
 * Drives the end-of-level summary screen through a sequence of states held by the shared
 * StateManager: wait for the fade, show unlocked items, show achievements, then show the score
 * (with fireworks after a win) or the credits after the last level. Update advances the state
 * timer and runs ProcessLevelSummaryStates, which moves between states. OnGUI runs
 * RenderLevelSummaryStates, which draws whatever layer belongs to the current state. Screens such
 * as the end-of-level layer, the unlock popup, the store and the warning dialog are created on
 * demand and report back through events. Each handler wired here is unhooked and each owned object
 * released in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public partial class LevelSummaryLogic : MonoBehaviour
{
    /// <summary>
    /// Layout offsets for HUD text in GUI pixels; kScoreTextOffX also sets where the row of stars
    /// under the score begins.
    /// </summary>
    private const float kLiveTextOffX = 80;
    private const float kLiveTextOffY = 35;
    private const float kScoreTextOffX = 180;
    private const float kCentiglyphTextOffX = 350;
    private const float kGnomerosTextOffY = 70; // put under the Centiglyphes texture
    /// <summary>
    /// Firework pacing: one spawn every kNotEveryFrame (0.5 s), a burst ends after
    /// kDelayAfterSpawnNumber (5) spawns, then kHugeDelay (2 s) passes before the next burst, and
    /// after kiTotalFirework (3) bursts, 15 spawns in all, spawning stops.
    /// </summary>
    private const int kiTotalFirework = 3;
    private const float kDelayAfterSpawnNumber = 5f;
    private const float kHugeDelay = 2f;
    private const float kNotEveryFrame = 0.5f;
    // Ref
    private StateManager mUIStatemanager;

    // Player Data
    private UserProfile mUserProfile = new UserProfile();

    // Background texture
    private Texture2D maLevelBackground = null;

    // Facebook / Twitter Icons
    private Texture2D aFacebookButtonTexture = null;
    private Texture2D aTwitterButtonTexture = null;
    private Texture2D maBackGroundLayout = null;

    // Main Menu Background Texture
    private Texture2D aTextureMainMenu = null;
    private Texture2D aTextureStoreScreenBG = null;

    // Store reference
    private GnomeInventoryEditor lGnomeInventoryEditor = null;

    private GameObject mrefFireworkEffectPrefab = null;
    private Texture2D aFireworkTexture = null;

  

    /// <summary>
    /// Area handed to every popup layer in RenderLayers; it covers the whole 768x1024 GUI space
    /// this class lays out in.
    /// </summary>
    private Rect mRect;

    // HUD
    public Texture2D gnomerosTexture = null ;
    /// <summary>
    /// Three small star slots under the score, filled in Start.
    /// </summary>
    private Rect[] starRectUnderScore;
    public Texture2D beamSplitterReward;
    public Texture2D wellOiledLoaderReward;
    private Texture2D centiglyphsTexture = null;

    public GameObject player = null;

    public GUISkin onScreenHUD = null;

    public Texture2D mPlayerIconImage = null;
    public Rect mPlayerIconImageRect;

    // Warning dialog
    private WarningDialog lWarningDialog = null;
    // HUD 
    private Rect HUDRegion;

    // Pause button
    private Rect pauseButtonPosition;
    private Rect restartButtonPosition;

    // Reset Button in Pause Menu
    private Rect PauseRestartButtonPosition;
    private Rect PauseResumeButtonPosition;
    private Rect PauseResetLevelButtonPosition;


    private float imagebuttonSize = 96.0f;
    private float buttonSize = 96;
    private float buttonGap = 80;

    private float buttonFromTop = 8.0f;  // From Top of The Screen


    private ILevelEndedScreen lLevelEndedLayer;


    // Status bar settings
    private float kStarSizeSmall = 20.0f;
    /// <summary>
    /// Set only in Start and only when the level was won; UpdateFirework does nothing while it is
    /// false.
    /// </summary>
    private bool mbShowFirework = false;

    /// <summary>
    /// Size of the end-of-level panel; OnBeforeStateChange centres it in the 768x1024 GUI space.
    /// </summary>
    private Vector2 kEndingScreenSize = new Vector2(700.0f, 800.0f);

    // render firework into texture
    private RenderTexture fullScreenRenderToTexture;
    private Rect fullscreenRect;
    private Rect CentiglyphTextureOnScreenPos = new Rect(300, 25, 32, 32);
    /// <summary>
    /// Static so other classes can read these textures without a reference to this component;
    /// OnDestroy sets them back to null because statics outlive the instance.
    /// </summary>
    public static Texture2D aRestartButtonTexture = null;

    // Star Texture
    public static Texture2D aStarFilled = null;
    public static Texture2D aStarHollow = null;

    // Gnomeros
    public static Rect GnomerosTextureOnScreenPos = new Rect(300, 60, 32, 32);

    // Temp vector2 to pass around in GUI function
    private Vector2 v2TempVector2;



    private GUIStyle mScoreTextStyleRef = null;


    // Camera for firework
    private Camera mrefRenderFireworkCamera = null;



    /// <summary>
    /// Pending unlocks, consumed from index 0 by OnNextUnlockClicked; the list object is reused
    /// across calls to OnUnlockCanStart.
    /// </summary>
    private List<AutoSaveManager.UpgradeRequest> mListOfUnlockedItems = null;
    /// <summary>
    /// Non-null only while unlocks are being shown; ProcessLevelSummaryStates uses a null value as
    /// the cue to start the unlock flow.
    /// </summary>
    UnlockedItemPopupDialog lUnlockedItemPopupDialog = null;


    /// <summary>
    /// UILayer popups drawn each OnGUI and processed each Update; Update drops any whose Duration
    /// has reached zero.
    /// </summary>
    ArrayList maPopupDialogs;

    string tPausedText;
    string tPauseText;
    string tRetryText;
    string tResumeText;
    string tLevelSelectText;

    /// <summary>
    /// miFireworkCounter counts spawns in the current burst, miFireworkCounterTotal counts finished
    /// bursts.
    /// </summary>
    int miFireworkCounterTotal = 0;
    int miFireworkCounter = 0;
    Quaternion mRotation;
    /// <summary>
    /// Both countdowns start at zero, so the first firework spawns on the first eligible frame of
    /// the score state.
    /// </summary>
    float mfDuration = 0.0f;
    float mfHugeDelayDuration = 0.0f;

    // Achievement rectangle
    public Rect rAchievementRect;

    private void Awake()
    {
        // Turns off Unity's GUILayout pass, so OnGUI runs fewer times per frame; drawing here
        // relies on explicit Rects only.
        useGUILayout = false;
    }

	#region Tutorial
    //Accessor
	#endregion
    public UserProfile GenericUserProfile
    {
        get { return mUserProfile; }
        set { mUserProfile = value; }
    }
    /// <summary>
    /// Loads every texture and string the summary needs, builds the layout rects, reads the saved
    /// profile and starts the state machine in kSTST_WaitFadein_LoadGame.
    /// </summary>
    void Start()
    {
        fullscreenRect = new Rect(0, 0, 768, 1024);
        
        mUIStatemanager = StateManager.GetInstance();
        // These subscriptions are removed in OnDestroy; the state manager is a shared instance, so
        // leaving them would keep this component reachable after it is gone.
        mUIStatemanager.HandleBeforeStateChange += new System.EventHandler(OnBeforeStateChange);
        mUIStatemanager.HandleStateChanged += new System.EventHandler(OnStateChanged);

        // Setting observer
        TouchEventManager.GetInstance().RemoveAllObserver();

        // Setup our HUD Region
        if (PlatformUtility.IsSmallScreen())
        {
            // Larger buttons on small screens, which shifts every X position computed below.
            buttonSize = 104.0f;
            imagebuttonSize = 104.0f;
        }

        // With 96-pixel buttons and an 80-pixel gap: 768 - 96 - 80 = 592 for the restart X and 592
        // - 96 - 80 = 416 for the pause X; with 104-pixel buttons the restart X becomes 584.
        float restartButtonPositionStartX = 768 - imagebuttonSize - buttonGap;
        float pauseButtonPositionStartX = restartButtonPositionStartX - buttonSize - buttonGap;

        fullscreenRect = new Rect(0, 0, 768, 1024);
        HUDRegion = new Rect(0.0f, 0.0f, 768.0f, 1024.0f);
        pauseButtonPosition = new Rect(restartButtonPositionStartX, buttonFromTop + (buttonSize - imagebuttonSize) / 2, imagebuttonSize, imagebuttonSize);

        // Star Icons
        aStarFilled = PlatformUtility.ResourceLoadForPlatform("FE/Star_Filled") as Texture2D;
        aStarHollow = PlatformUtility.ResourceLoadForPlatform("FE/Star_Hollow") as Texture2D;

        // Pause Icons
        aRestartButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/Icon-restart") as Texture2D;
        mPlayerIconImage = PlatformUtility.ResourceLoadForPlatform("HUD/Icon-life") as Texture2D;
        mPlayerIconImageRect = new Rect(0, 0, 99, 115);

        // Level Icons
		gnomerosTexture = PlatformUtility.ResourceLoadForPlatform("HUD/gnomeros") as Texture2D;
		wellOiledLoaderReward = PlatformUtility.ResourceLoadForPlatform("HUD/well_oiled_loader_icon_on_idle") as Texture2D;
		beamSplitterReward = PlatformUtility.ResourceLoadForPlatform("HUD/beam_splitter_icon_on_idle") as Texture2D;
        // Centiglyphs
        centiglyphsTexture = PlatformUtility.ResourceLoadForPlatform("HUD/centiglyphs") as Texture2D;

        // Main Menu Background Texture
        aTextureMainMenu = PlatformUtility.ResourceLoadForPlatform("FE/MM-BG") as Texture2D;
        aTextureStoreScreenBG = PlatformUtility.ResourceLoadForPlatform("FE/store_bg") as Texture2D;

        // Load Background
        maBackGroundLayout = new Texture2D(1, 1);
        maBackGroundLayout.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f, 0.8f));
        maBackGroundLayout.Apply();

        // The environment scene name for the level just played, used as the prefix of its
        // background texture name.
        String lLevelTexture = LevelMetaData.getEnvironmentScenename(0, CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);
        // High-performance devices load the double-resolution background through PlatformUtility,
        // others the plain one through Resources.Load.
        if (PlatformUtility.IsHighPerformanceDevice())
        {
            maLevelBackground = PlatformUtility.HiresResourceLoadForPlatform("2XTextures/" + lLevelTexture + "_BG_ALL") as Texture2D;
        }
        else
        {
            maLevelBackground = Resources.Load("Textures/" + lLevelTexture + "_BG_ALL") as Texture2D;
        }
        // Star Rect under Score
        starRectUnderScore = new Rect[3];

        float lStarX = kScoreTextOffX;
        float lStarY = 75;

        // Stars sit at Y 75 and X = 180 + i * 21, giving 180, 201 and 222, each 20 pixels square
        // with a 1-pixel gap.
        for (int i = 0; i < 3; i++)
        {
            starRectUnderScore[i].x = lStarX + (i * (kStarSizeSmall + 1.0f));
            starRectUnderScore[i].y = lStarY;
            starRectUnderScore[i].width = kStarSizeSmall;
            starRectUnderScore[i].height = kStarSizeSmall;
        }

        // mRect
        mRect = new Rect(0.0f, 0.0f, 768.0f, 1024.0f);

        // Setup popup dialog
        maPopupDialogs = new ArrayList();

        // set string array
        tPauseText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAUSE);
        tPausedText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAUSED);
        tRetryText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RETRY);
        tResumeText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RESUME);
        tLevelSelectText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVELSELECT);


        // Copies the saved profile into mUserProfile by reference.
        AutoSaveManager.Instance.getUserProfile(ref mUserProfile);

        // Entry state; ProcessLevelSummaryStates leaves it once the fade object is gone.
        mUIStatemanager.SetNextState(EndLevelStates.kSTST_WaitFadein_LoadGame);

        GameObject skybox = GameObject.Find("Skybox");

        // Uses the captured in-game background when one exists on a capable device, otherwise the
        // level background; sharedMaterial changes the material asset, so every renderer sharing
        // it shows the new texture.
        if (PlatformUtility.IsHighPerformanceDevice() && CommonData.sGameRenderBackground != null)
        {
            skybox.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = CommonData.sGameRenderBackground;
        }
        else
        {
            skybox.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = maLevelBackground;
        }


        float lfScore = LevelMetaData.GetHighestScoreForTheLevel(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);

        // Only a won game gets fireworks, and the prefab is loaded only in that case.
        if (CommonData.skEndLevelStatistics.mbIsWonGame)
        {
            mbShowFirework = true;
            mrefFireworkEffectPrefab = Resources.Load("Prefabs/Firework") as GameObject;
        }
    }

    /// <summary>
    /// Unity's immediate-mode GUI callback; it sets the front-end skin before any drawing.
    /// </summary>
    public void OnGUI()
    {
        GUI.skin = PlatformUtility.GetFESkin();

        // Draw order sets stacking: the state's own screen first, then popup layers, then the
        // warning dialog, so later items appear on top.
        RenderLevelSummaryStates();
        RenderLayers();

        // The warning dialog is drawn last so it covers everything else while open.
        if (lWarningDialog != null)
        {
            lWarningDialog.OnDraw(fullscreenRect, v2TempVector2);
        }

    }

    private void RenderLayers()
    {
        // Draws each queued popup over the full screen area.
        foreach (UILayer lLayer in maPopupDialogs)
        {
            lLayer.OnDraw(mRect, new Vector2());
        }
    }

    /// <summary>
    /// Draws the layer that belongs to the current summary state; Show_Store and Last_Level_Beat
    /// skip the HUD so their screen is drawn on its own.
    /// </summary>
    private void RenderLevelSummaryStates()
    {
        int liState = mUIStatemanager.GetCurrentState();

        // Nothing is drawn during the first 0.2 s of a state; the same guard in
        // ProcessLevelSummaryStates keeps drawing and processing in step.
        if (mUIStatemanager.mfStateTimer < 0.2f)
            return;

        switch (liState)
        {
            case EndLevelStates.kSTST_Shown_Achievement:
                RenderHUDElement();

                AchievementManager.Instance.DrawAchievementPopup();
                break;

            // show new weapons
            case EndLevelStates.kSTST_Unlock_New_Weapon:
                RenderHUDElement();

                if (lUnlockedItemPopupDialog != null)
                {
                    lUnlockedItemPopupDialog.OnDraw(HUDRegion, v2TempVector2);
                }
                break;

            // show store
            case EndLevelStates.kSTST_Show_Store:
                if (lGnomeInventoryEditor != null)
                {
                    lGnomeInventoryEditor.GUI_DrawScreen(v2TempVector2);
                }

                break;

            // Render Level summary
            case EndLevelStates.kSTST_Show_Score:
            // Both score states draw the HUD, the end-of-level panel, any open unlock popup and
            // then the firework render texture, which is painted last over all of them.
            case EndLevelStates.kSTST_Show_Firework:
                RenderHUDElement();
                lLevelEndedLayer.OnDraw(HUDRegion, v2TempVector2);
                if (lUnlockedItemPopupDialog != null)
                {
                    lUnlockedItemPopupDialog.OnDraw(HUDRegion, v2TempVector2);
                }
                if (fullScreenRenderToTexture != null)
                {

                    PlatformUtility.GUI_DrawTexture(new Rect(0, 0, 768, 1024), fullScreenRenderToTexture);
                }
                break;

            // Credits use the parameterless OnDraw and are the only state here that null-checks
            // lLevelEndedLayer before drawing it.
            case EndLevelStates.kSTST_Last_Level_Beat:
                if (lLevelEndedLayer != null)
                {
                    lLevelEndedLayer.OnDraw();
                }
                if (lUnlockedItemPopupDialog != null)
                {
                    lUnlockedItemPopupDialog.OnDraw(HUDRegion, v2TempVector2);
                }
                break;

            default:
                RenderHUDElement();
                break;
        }

    }

    /// <summary>
    /// Disabling the camera stops Unity rendering it on its own; Render then draws it once by hand,
    /// and clearing RenderTexture.active afterwards sends later drawing back to the screen.
    /// </summary>
    private void RenderFireworkCamera()
    {
        mrefRenderFireworkCamera.enabled = false;

        mrefRenderFireworkCamera.Render();

       
        RenderTexture.active = null;

    }


    /// <summary>
    /// Unity passes true when the app is paused and false on resume; only resuming broadcasts an
    /// event.
    /// </summary>
    private void OnApplicationPause(bool bPaused)
    {
        DebugLogger.DEBUG_INFO("Game paused : " + bPaused);

        if (bPaused == false)
            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.GAME_RESUMED_EVENT);
    }


    #region Tutorial
    // State manager detect something changed
    #endregion
    public void OnBeforeStateChange(System.Object sender, System.EventArgs e)
    {
        // When the before-change event fires while the current state reads
        // kSTST_Unlock_New_Weapon, the firework camera is made and the end-of-level panel is built
        // and hooked for its credits and next-level events.
        int liState = mUIStatemanager.GetCurrentState();
        switch (liState)
        {
            case EndLevelStates.kSTST_Unlock_New_Weapon:
                CreateFireworkCamera();
				// Centred panel: X = (768 - 700) / 2 = 34, Y = (1024 - 800) / 2 = 112, size
				// 700x800.
				lLevelEndedLayer = new EndOfLevelScreen(new Rect(
					(768 - kEndingScreenSize.x) / 2.0f, 
					(1024 - kEndingScreenSize.y) / 2.0f, 
					kEndingScreenSize.x, kEndingScreenSize.y), this);
                ((EndOfLevelScreen)lLevelEndedLayer).GoToEndGameCreditScreen += new System.EventHandler(OnGoToEndOfGame);
                ((EndOfLevelScreen)lLevelEndedLayer).GoNextLevel += new System.EventHandler(OnGoToNextLevel);
                break;
        }
    }


    /// <summary>
    /// Starts the unlock flow: resets game logic, asks the save manager for the upgrades the
    /// player's total experience has earned, opens the popup when there are any, then shows the
    /// first one or moves on.
    /// </summary>
    public void OnUnlockCanStart(System.Object sender, System.EventArgs e)
    {
        if (GameLogic.sGameLogic != null)
        {
            GameLogic.ResetGameLogic();
        }
        if (mListOfUnlockedItems == null)
        {
            mListOfUnlockedItems = new List<AutoSaveManager.UpgradeRequest>();

        }

        int liTotalExp = AutoSaveManager.Instance.getTotalExp();
        // The list is filled by reference; a true result marks the profile as having new items
        // even when the list comes back empty.
        if (AutoSaveManager.Instance.CreateListOfUpgradeRequests(liTotalExp, ref mListOfUnlockedItems) == true)
        {
            if (mListOfUnlockedItems.Count > 0)
            {
                // The popup is made once and the end panel disabled so input goes only to the
                // popup.
                if (lUnlockedItemPopupDialog == null)
                {
                    lUnlockedItemPopupDialog = new UnlockedItemPopupDialog();
                    lUnlockedItemPopupDialog.NextUnlockClicked += new System.EventHandler(OnNextUnlockClicked);
                    this.setLocalScreenEnabled(false);
                }
            }

            AutoSaveManager.Instance.GotNewItems = true;
        }

        // Always ends here: with an empty list this goes straight to the achievement state without
        // ever opening a popup.
        OnNextUnlockClicked(null, new System.EventArgs());
    }

    /// <summary>
    /// Applies and shows the next pending upgrade, or closes the popup and moves to achievements
    /// when none remain; the popup calls it again on each click.
    /// </summary>
    public void OnNextUnlockClicked(System.Object sender, System.EventArgs e)
    {
        if (mListOfUnlockedItems.Count > 0)
        {

            // Just check the request items
            AutoSaveManager.UpgradeRequest lRequest = mListOfUnlockedItems[0];

            // The upgrade is written to the profile before it is shown and before it leaves the
            // list, so each request is applied exactly once.
            AutoSaveManager.Instance.UpgradeProfileBaseOnTheRequest(lRequest);

            lUnlockedItemPopupDialog.SetNextUnlockedItem(lRequest);

            mListOfUnlockedItems.RemoveAt(0);

			// [Testflight] - QA#14990 - Status - Ready
			EnvironmentInfo muslimEnvironment = LevelMetaData.getEnvironment(CommonData.skEndLevelStatistics.miCurrentLevel,
				CommonData.skEndLevelStatistics.miCurrentEnvId);

			// [Testflight] - QA#14990
			FlurryManager.SendXPLevelUp(muslimEnvironment.environmentFormalName,
				lRequest.xpLevel,
				CommonData.skEndLevelStatistics.miLastWave,
				DateTime.Now);

        }
        else
        {
            // Closing order: destroy the popup, clear the reference, re-enable the end panel, then
            // change state.
            if (lUnlockedItemPopupDialog != null)
            {
                lUnlockedItemPopupDialog.OnDestroy();
                lUnlockedItemPopupDialog = null;
                this.setLocalScreenEnabled(true);
            }

            mUIStatemanager.SetNextState(EndLevelStates.kSTST_Shown_Achievement);
        }
    }

    #region Tutorial
    // State of game change
	// Summary, State of Game Level Summary Logic
    #endregion
    public void OnGoToEndOfGame(System.Object sender, System.EventArgs e)
    {
        // Raised by the end-of-level panel; OnStateChanged then builds the credits screen.
        mUIStatemanager.SetNextState(EndLevelStates.kSTST_Last_Level_Beat);
    }

    #region Tutorial
	// State of game change
	// Summary, to change the state of the game for the level 
    #endregion
    public void OnStateChanged(System.Object sender, System.EventArgs e)
    {
        // Only the credits state does work on entry; the other listed states need nothing here.
        int liState = mUIStatemanager.GetCurrentState();

        switch (liState)
        {
            case EndLevelStates.kSTST_Shown_Achievement:
                break;
            case EndLevelStates.kSTST_Unlock_New_Weapon:
                break;
            // To toggle on the store
            case EndLevelStates.kSTST_Show_Store:
                break;

            case EndLevelStates.kSTST_Show_Score:
                break;

            case EndLevelStates.kSTST_Show_Firework:
                break;

            case EndLevelStates.kSTST_Last_Level_Beat:
                // The end-of-level panel reference is replaced with the credits screen, whose
                // close event leaves the summary.
                lLevelEndedLayer = new CreditsScreenController();
                ((CreditsScreenController)lLevelEndedLayer).ScreenClose += new System.EventHandler(OnScreenClose);
                break;
            default:
                break;
        }


    }

	#region Tutorial
	// Summary, on screen close
	#endregion
    public void OnScreenClose(System.Object sender, System.EventArgs e)
    {

        // un Hook Close control event
        ((CreditsScreenController)lLevelEndedLayer).ScreenClose -= new System.EventHandler(OnScreenClose);


        // Destroy it
        lLevelEndedLayer.OnDestroy();
        lLevelEndedLayer = null;

        // Fades out over 2 seconds with the main-menu background, passing 1 and -1 ids rather than
        // the 0 and next-level ids used by the next-level paths.
        LevelLoadFade.FadeAndLoadLevel(1, -1, -1, LevelLoadFade.mainMenuBg, 2f);
    }



    #region Tutorial
    // Destroy
	// Summary, to destroy the data of the Level Summary 
    #endregion
    void OnDestroy()
    {
        // Releases all objects and handlers this component set up, so nothing keeps calling into
        // it after the scene unloads.
        if (lLevelEndedLayer != null)
        {
            // Removing with a new EventHandler works because C# delegates compare equal by target
            // and method.
            if (lLevelEndedLayer is EndOfLevelScreen)
            {
                ((EndOfLevelScreen)lLevelEndedLayer).GoNextLevel -= new System.EventHandler(OnGoToNextLevel);
            }

            if (lLevelEndedLayer.GetType() == typeof(CreditsScreenController))
            {
                ((CreditsScreenController)lLevelEndedLayer).ScreenClose -= new System.EventHandler(OnScreenClose);
            }

            lLevelEndedLayer.OnDestroy();
            lLevelEndedLayer = null;
        }

        if (lUnlockedItemPopupDialog != null)
        {
            lUnlockedItemPopupDialog.OnDestroy();
            lUnlockedItemPopupDialog = null;
        }


        // The target texture and active render texture are cleared before the camera is destroyed
        // so nothing still points at the texture destroyed next.
        if (mrefRenderFireworkCamera != null)
        {
            mrefRenderFireworkCamera.targetTexture = null;
            RenderTexture.active = null;
            DestroyObject(mrefRenderFireworkCamera);
            mrefRenderFireworkCamera = null;
        }


        if (fullScreenRenderToTexture != null)
        {
            DestroyObject(fullScreenRenderToTexture);
            fullScreenRenderToTexture = null;
        }

        if (maBackGroundLayout != null)
        {
            DestroyObject(maBackGroundLayout);
        }

        // The captured in-game background is shared through CommonData; it is destroyed and
        // cleared here so the next summary does not reuse a stale one.
        if (CommonData.sGameRenderBackground != null)
        {
            DestroyObject(CommonData.sGameRenderBackground);
            CommonData.sGameRenderBackground = null;
        }

        // Matches the subscriptions made in Start.
        mUIStatemanager.HandleBeforeStateChange -= new System.EventHandler(OnBeforeStateChange);
        mUIStatemanager.HandleStateChanged -= new System.EventHandler(OnStateChanged);

        TouchEventManager.GetInstance().RemoveAllObserver();

        // Static textures are cleared because they would otherwise outlive this instance.
        aStarFilled = null;
        aStarHollow = null;

        aFacebookButtonTexture = null;
        aTwitterButtonTexture = null;
        aRestartButtonTexture = null;

        maLevelBackground = null;
        aTextureMainMenu = null;
        aTextureStoreScreenBG = null;

        mPlayerIconImage = null;
    }


    #region Tutorial
    // On store screen close
	// Summery, Store screen status. 
    #endregion
    private void OnStoreScreenClose(System.Object sender, System.EventArgs e)
    {
        // un Hook Close control event
        lGnomeInventoryEditor.StoreClosed -= new System.EventHandler(OnStoreScreenClose);

        // Destroy it
        lGnomeInventoryEditor.OnDestroy();
        // Clearing the reference matters because both state loops touch the store only while it is
        // non-null; the state then returns to whatever state was active before kSTST_Show_Store.
        lGnomeInventoryEditor = null;

        // Update new state
        mUIStatemanager.SetNextState(mUIStatemanager.GetPreviousState());
    
    }

    #region Tutorial
    // On Store Button Pressed
	// Summary, On store button pressed
    #endregion
    public void OnStoreButtonPressed(System.Object sender, System.EventArgs e)
    {



        // Builds a fresh store each time, hooks its close event, enables it and switches to the
        // store state, which hands drawing and processing to it.
        lGnomeInventoryEditor = new GnomeInventoryEditor();
        lGnomeInventoryEditor.StoreClosed += new System.EventHandler(this.OnStoreScreenClose);

        lGnomeInventoryEditor.Enable();

        mUIStatemanager.SetNextState(EndLevelStates.kSTST_Show_Store);
    }

    #region Tutorial
    // Show Warning Message
	// Summary, Pass the Title of the Level, and the content of the Level to the Warning Manager
    #endregion
    public void ShowWarningMessage(String title, String content)
    {
        // Destroy the warning dialog if it is create before
        if (lWarningDialog != null)
        {
            // Only one warning dialog exists at a time; an earlier one is destroyed before the new
            // one is made.
            lWarningDialog.OnDestroy();
            lWarningDialog = null;
            setLocalScreenEnabled(true);
        }

        // The dialog's button uses the localized continue string and also shows a cancel button.
        lWarningDialog = new WarningDialog(title, content, ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CONTINUE));
        lWarningDialog.CancelWarningDialog += new System.EventHandler(OnWarningCancelOperation);
        lWarningDialog.OKOperation += new System.EventHandler(OnWarningOKOperation);
        lWarningDialog.HasCancelButton = true;

        // The end panel stays disabled until cancel re-enables it.
        setLocalScreenEnabled(false);
    }

    #region Tutorial
    // Next level, Go to next level
	// Summary, Go to next level 
    #endregion
    private void OnGoToNextLevel(System.Object sender, System.EventArgs e)
    {
        // Records the next-level click with the save manager, looks up the following environment
        // and level, and fades into it.
        int liNextEnvironmentId = -1;
        int liNextLevelId = -1;

        AutoSaveManager.Instance.OnNextLevelClicked();
        // The lookup result is not checked here, so if there is no next level both ids stay at -1
        // when passed to the loader.
        LevelMetaData.getNextEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment, ref liNextEnvironmentId, ref liNextLevelId);

        LevelLoadFade.FadeAndLoadLevel(0, liNextEnvironmentId, liNextLevelId, LevelLoadFade.loadingBg, 2f);
    }

    #region Tutorial
    // For close the dialog
	// Summary, to close the Warning Dialog 
    #endregion
    private void CloseWarningDialog()
    {
        if (lWarningDialog == null)
            return;

        lWarningDialog.CancelWarningDialog -= new System.EventHandler(OnWarningCancelOperation);
        lWarningDialog.OKOperation -= new System.EventHandler(OnWarningOKOperation);
        lWarningDialog.OnDestroy();
        lWarningDialog = null;
    }

    #region Tutorial
    // Warning of OK operation
    #endregion
    private void OnWarningOKOperation(System.Object sender, System.EventArgs e)
    {

        // OK on the warning dialog: plays the button sound, unlocks the next level if one exists,
        // then fades into it.
        int liNextEnvironmentId = -1;
        int liNextLevelId = -1;


        AudioManager.Instance.PlayEffect("ButtonOK");


        // Unlock runs only when a next level was found; otherwise the ids stay -1.
        if (LevelMetaData.getNextEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment, ref liNextEnvironmentId, ref liNextLevelId))
        {
            // only unlock this level if there is next level
            AutoSaveManager.Instance.unlockLevel(liNextEnvironmentId, liNextLevelId, true);
        }

        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Button Clicked");

        // Find the scene of the game
        LevelLoadFade.FadeAndLoadLevel(0, liNextEnvironmentId, liNextLevelId, LevelLoadFade.loadingBg, 2f);
    }

    #region Tutorial
    // On Warning Cancel Operation
	// Summary, cancel of the operation
    #endregion
    private void OnWarningCancelOperation(System.Object sender, System.EventArgs e)
    {

        // Cancel re-enables the end panel, then unhooks and destroys the dialog.
        setLocalScreenEnabled(true);
        CloseWarningDialog();
    }

    #region Tutorial
    // Set Local Screen enable
	// Summary, enable or disable the level ended screen
    #endregion
    private void setLocalScreenEnabled(bool bEnable)
    {
        // Enables or disables the current end-of-level layer; with no layer this does nothing.
        if (bEnable)
        {
            if (lLevelEndedLayer != null)
            {
                lLevelEndedLayer.Enable();
            }

        }
        else
        {
            if (lLevelEndedLayer != null)
            {
                lLevelEndedLayer.Disable();
            }

        }
    }
    #region Tutorial
    public void setIngameHUDEnabled(bool bEnabled)
    {
        // Toggles the first child named background, matched case-insensitively, with all its
        // descendants, then the WeaponsManager on the main camera.
        for (int childCount = 0; childCount < this.gameObject.transform.childCount; childCount++)
        {
            GameObject child = this.gameObject.transform.GetChild(childCount).gameObject;

            if (child.name.ToUpper().CompareTo("BACKGROUND") == 0)
            {
                child.SetActiveRecursively(bEnabled);
                break;
            }
        }

        // Camera.mainCamera is the camera tagged MainCamera; it must carry a WeaponsManager.
        Camera lMainCam = Camera.mainCamera;
        lMainCam.gameObject.GetComponent<WeaponsManager>().enabled = bEnabled;

    }
    #endregion


    #region Tutorial
    // Save Player Preferences
	// Saving some default values for the first-time user
    #endregion
    public void SavePlayerPreferences()
    {

        // Copies six tuning values from the gnome's OnScreenController into PlayerPrefs, then
        // marks the first load as done.
        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "--------------------------SAVE SLIDER VALUES NOW!!-----------------------------");
        GameObject gnomegameObject = GameLogic.Gnome;
        // With no gnome object nothing is saved.
        if (gnomegameObject == null)
           return;

        OnScreenController onScreenController = gnomegameObject.GetComponent("OnScreenController") as OnScreenController;
        
        PlayerPrefs.SetFloat("KSTR_CENTIPEDE_SPEED", onScreenController.mSliderCentipedeSpeed);
        PlayerPrefs.SetFloat("KSTR_BULLET_SPEED", onScreenController.mSliderBulletSpeed);
        PlayerPrefs.SetFloat("KSTR_CAMERA_DISTANCE", onScreenController.mSliderCameraDistance);

        PlayerPrefs.SetFloat("KSTR_GNOME_SIZE", onScreenController.mGnomeSize);
        PlayerPrefs.SetFloat("KSTR_CENTIPEDE_SIZE", onScreenController.mCentipedeSize);
        PlayerPrefs.SetFloat("KSTR_MUSHROOM_SIZE", onScreenController.mMushroomSize);

        // GetInt returns 0 for a missing key, so the flag is set to 1 on the first save and left
        // alone after that.
        int liFirstLoad = PlayerPrefs.GetInt("KSTR_FIRST_TIME_LOAD");
        if (liFirstLoad == 0)
        {
            PlayerPrefs.SetInt("KSTR_FIRST_TIME_LOAD", 1);
        }
    }


    private void Update()
    {
        // Per-frame order: advance the state timer, pump touches, run the state machine, age
        // popups, then pace fireworks.
        int liState = mUIStatemanager.GetCurrentState();

        // This timer drives the 0.2 s guard at the start of each state in both the draw and
        // process paths.
        mUIStatemanager.mfStateTimer += Time.deltaTime;

        TouchEventManager.GetInstance().Update();

        ProcessLevelSummaryStates();

        ArrayList lDialogsToRemove = new ArrayList();


        foreach (UILayer lLayer in maPopupDialogs)
        {
            lLayer.OnProcess();
            // Every queued popup must be a PopupDialog_Old, since its Duration is read through
            // this cast.
            if (((PopupDialog_Old)lLayer).Duration <= 0.0f)
            {
                lDialogsToRemove.Add(lLayer);
            }
        }


        // Expired popups are removed after the loop because changing an ArrayList during foreach
        // throws an InvalidOperationException.
        foreach (UILayer lLayer in lDialogsToRemove)
        {
            maPopupDialogs.Remove(lLayer);
        }

        
        UpdateFirework();
        lDialogsToRemove.Clear();
        lDialogsToRemove = null;

    }


    private void OnPostRender()
    {
        // Unity calls OnPostRender only when this component is on a camera, after that camera
        // renders.
        if (mrefRenderFireworkCamera != null)
        {
            RenderFireworkCamera();
        }
    }

    private void UpdateFirework()
    {
        // Spawns fireworks in timed bursts during the score state of a won game, then tears down
        // the firework camera and texture once the bursts are done.
        if (!mbShowFirework)
            return;

        // After the last burst, the camera and texture stay until no object named Firework
        // remains, so the spawned effects can finish.
        if (miFireworkCounterTotal >= kiTotalFirework)
        {
            // Destroy Camera
            if (mrefRenderFireworkCamera != null)
            {
                GameObject firework = GameObject.Find("Firework");

                if (firework == null)
                {
                    // Destroy Camera
                    DestroyObject(mrefRenderFireworkCamera.gameObject);
                    mrefRenderFireworkCamera = null;
                    DestroyObject(fullScreenRenderToTexture);
                    fullScreenRenderToTexture = null;
                }
            }
            return;
        }

        // render fireworks when at score state
        if (mUIStatemanager.GetCurrentState() == EndLevelStates.kSTST_Show_Score)
        {
            // After a win, both countdowns run every frame; a spawn needs both at or below zero.
            if (CommonData.skEndLevelStatistics.mbIsWonGame)
            {
                mfDuration -= Time.deltaTime;

                mfHugeDelayDuration -= Time.deltaTime;

                if (mfHugeDelayDuration <= 0.0f && mfDuration <= 0.0f)
                {
                    // If finish last the firework
                    if (mrefFireworkEffectPrefab != null)
                    {
                        // Spawn X is random in [-6, 3.5), Z is an integer in [-6, 6), Y is 0.
                        GameObject prefab = Instantiate(mrefFireworkEffectPrefab, new Vector3(UnityEngine.Random.Range(-6f, 3.5f), 0, UnityEngine.Random.Range(-6, 6)), Quaternion.identity) as GameObject;

                        prefab.name = "Firework";

                        // Play firework effect

                        AudioManager.Instance.PlayEffect("LevelEnd_Fireworks");

                        // The burst counter rises only when the prefab loaded, so without the
                        // prefab no burst ever finishes.
                        miFireworkCounter++;
                    }

                    // Example: spawns at 0, 0.5, 1.0, 1.5 and 2.0 s make a burst of five, then the
                    // 2 s delay holds the next spawn until about 4.0 s.
                    mfDuration = kNotEveryFrame;

                    // If we have completed our number
                    if (miFireworkCounter >= kDelayAfterSpawnNumber)
                    {
                        mfHugeDelayDuration = kHugeDelay;
                        miFireworkCounter = 0;
                        miFireworkCounterTotal++;
                    }
                }
            }
        }
    }
	#region Tutorial
    // State Process
	#endregion
    void ProcessLevelSummaryStates()
    {
        // Moves the state machine on; every state does nothing during its first 0.2 s.
        int liState = mUIStatemanager.GetCurrentState();

        if (mUIStatemanager.mfStateTimer < 0.2f)
            return;

        switch (liState)
        {
            case EndLevelStates.kSTST_WaitFadein_LoadGame:
                // Waits until the fade object no longer exists, then starts the unlock flow.
                GameObject obj = GameObject.Find("Fade");

                // obj is null if the fade object is already destroyed
                if (obj == null)  
                {
                    mUIStatemanager.SetNextState(EndLevelStates.kSTST_Unlock_New_Weapon);
                }

                break;
            // AchievementState
            case EndLevelStates.kSTST_Shown_Achievement:
                // Stays in this state while the achievement queue still has popups; when it
                // reports empty, the score is shown.
                if (AchievementManager.Instance.UpdateAchievementPopupQueue() == false)
                {
                    mUIStatemanager.SetNextState(EndLevelStates.kSTST_Show_Score);
                }
                break;
            // If we show the unlocked items
            case EndLevelStates.kSTST_Unlock_New_Weapon:

                // While the unlock popup exists it is processed; when it does not,
                // OnUnlockCanStart builds it or skips straight to achievements.
                if (lUnlockedItemPopupDialog != null)
                {
                    lUnlockedItemPopupDialog.OnProcess();
                }
                else
                {
                   OnUnlockCanStart(null, new System.EventArgs());
                }
                break;
            // If in the store screen
            case EndLevelStates.kSTST_Show_Store:

                if (lGnomeInventoryEditor != null)
                {
                    lGnomeInventoryEditor.OnProcess();
                }
                break;

            case EndLevelStates.kSTST_Show_Score:
            case EndLevelStates.kSTST_Show_Firework:
                // Score and firework states share the end panel's processing; the fireworks
                // themselves are paced in UpdateFirework.
                if (lLevelEndedLayer != null)
                {
                    lLevelEndedLayer.OnProcess();
                }
                break;
            case EndLevelStates.kSTST_Last_Level_Beat:
                if (lLevelEndedLayer != null)
                {
                    lLevelEndedLayer.OnProcess();
                }
                break;
            default:
                break;
        }
    }

    #region Tutorial
	// Summary, Add the Popup Dialogue 
    #endregion
    public void AddPopupDialog(UILayer _dialog)
    {
        // Queued popups are drawn by RenderLayers and processed in Update until their Duration
        // reaches zero, so each must be a PopupDialog_Old.
        maPopupDialogs.Add(_dialog);
    }

    #region Tutorial
	// Summary, Remove the Popup Dialogue 
    #endregion
    public void RemoveDialog(UILayer _dialog)
    {
        // Removing a dialog that is not queued leaves the list unchanged.
        maPopupDialogs.Remove(_dialog);
    }
}
