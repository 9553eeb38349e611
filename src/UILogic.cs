/*
 * Runs the front end as one Unity MonoBehaviour, driven by an integer state held in StateManager.
 * Each frame Update lazily initialises the UI once the asset bundle is ready, pumps touches
 * through TouchEventManager into GetCurrentOp, and calls ProcessGameStates for per-state logic;
 * OnGUI calls RenderGameStates for drawing. The main menu and the level pages sit on one
 * horizontal strip 768 layout units per page: currentOffset plus dragOffset scrolls it, and
 * mfTargetOffset, nextPage and mbInTransmit drive the slide animation. OnBeforeStateChange tears
 * down per-screen layers and OnStateChanged builds them, while the social, analytics and ad
 * services are started once per process by a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

/// <summary>
/// Implements EventListener so EventsManager can call HandleEvent; in the shown code it is
/// registered only for the no-ads purchase event, and only when the app is not already ads-free.
/// </summary>
public class UILogic : MonoBehaviour, EventListener
{
    /// <summary>
    /// Describes one row of a text menu. The options screen reads msTitle, meMenuItemType and
    /// nextState to choose between a volume bar and a button that opens another state.
    /// </summary>
    private class MenuItem
    {
        public string msTitle;

        public string msDescription;

        public E_MenuItemType meMenuItemType;

        public E_UI_STATES nextState;

        public Operation mcCallback;

        /// <summary>
        /// Stores the arguments as given; no argument is checked, so a null title or callback is
        /// kept as is.
        /// </summary>
        public MenuItem(string _title, string _desc, E_MenuItemType _type, E_UI_STATES _nextState, Operation _callback)
        {
            msTitle = _title;
            msDescription = _desc;
            nextState = _nextState;
            meMenuItemType = _type;
            mcCallback = _callback;
        }
    }

    private enum E_UI_LAYER_TYPE
    {
        E_UI_LAYER_SIMPLE_INVENTORY,
        E_UI_LAYER_INVENTORY,
        E_UI_LAYER_WEAPON,
        E_UI_LAYER_STORE
    }

    private enum E_MenuItemType
    {
        E_MenuItemType_BUTTON,
        E_MenuItemType_SCROLLING_BAR
    }

    private enum E_AccountManagementMENU_ITEM
    {
        E_AccountManagementMENU_ITEM_OPEN_FEINT,
        E_AccountManagementMENU_ITEM_FACEBOOK,
        E_AccountManagementMENU_ITEM_TWITTER,
        E_AccountManagementMENU_ITEM_GAME_CENTER,
        NUM_OF_ITEMS
    }

    /// <summary>
    /// Signature of MenuItem.mcCallback; every MenuItem built in this class passes null for it.
    /// </summary>
    private delegate void Operation();

    /// <summary>
    /// Raised with a null sender by OnOpenFeintUserLoggedIn after the OpenFeint login bookkeeping
    /// has run; it is static, so subscribers outlive any single UILogic instance.
    /// </summary>
    public static event EventHandler OpenFeintUserLoggedIn;

	/// <summary>
	/// Set by the banner load and fail callbacks registered in startSocialFeatures; false until the
	/// first banner loads.
	/// </summary>
	public static bool isMopubViewAdAvailable = false;
	
	/// <summary>
	/// Starts true, so OnLevelSelected may ask for an interstitial before any interstitial load
	/// callback has run; a failed load sets it false again.
	/// </summary>
	public static bool isMopubInterstitialAdAvailable = true;

	private const float kProfileHangingRopeLeftXPerc = 0.10142857f;

    private const float kProfileHangingRopeRightXPerc = 0.88285714f;

    public const float kProfileItemButtonTextureSize = 86f;

    private Rect aContinueButtonRect;

    private Rect aStoreButtonRect;

    private Rect aLeaderBoardsButtonRect;

    private Rect aNewGameButtonRect;

    private Rect aHelpAndOptionsButtonRect;

    private Rect aAccountManagementButtonRect;

    private Rect aAboutButtonRect;

    private StateManager mUIStatemanager;

    private Texture2D aTextureCommonScreenBG;

    private Texture2D aTextureMainMenu;

    private Texture2D aTextureMainMenu_OverlayBg2;

    private Texture2D aTextureMainMenu_OverlayBg;

    private Texture2D aTextureMainMenu_Overlay;

    private Texture2D aTextureLevelSelectionScreenBG;

    private Texture2D aTextureStoreScreenBG;

    private Texture2D aTextureLeaderBoardScreenBG;

    private Texture2D aButtonGrass;

    private Texture2D aButtonUnderground;

    private Texture2D aButtonAir;

    private Texture2D aOptionOverlayBG;

    public static Texture2D aEndRopeTexture;

    private Texture2D aSmallPageArrowLeft;

    private Texture2D aSmallPageArrowRight;

    private Texture2D aStoreMinusSignTexture;

    private Texture2D aStorePlusSignTexture;

    private Texture2D aStoreMinusSignHighlightTexture;

    private Texture2D aStorePlusSignHighlightTexture;

    private Texture2D aBarSoundTexture;

    private Texture2D aPlayBtnHighlight;

    private Texture2D aLanlevexLogoOriginTexture;

    private Texture2D aProfileHangingRopeTexture;

    private Rect aHangingRopeLeftStartRect;

    private Rect aHangingRopeRightStartRect;

    private Rect aHangingRopeLeftEndRect;

    private Rect aHangingRopeRightEndRect;

    public static Texture2D aLevelBackgroundTexture;

    public static Texture2D aLevelLockedTexture;

    public static Texture2D aStarFilled;

    public static Texture2D aStarHollow;

    private Texture2D aLightOnTexture;

    private Texture2D aLightOffTexture;

    private Texture2D aTextureWeaponBG;

    private Texture2D aBoxTexture;

    public Texture2D aProfileItemPanelTexture;

    public Texture2D aProfileItemButtonTexture;

    private float aSelectedSliderValue;

    /// <summary>
    /// Overwritten in InitUILogic with PlatformUtility.GetFESkin(), so a skin assigned in the
    /// inspector does not survive initialisation.
    /// </summary>
    public GUISkin GUISkinElement;

    /// <summary>
    /// Static, so it stays true across scene reloads; InitUILogic shows the splash states only
    /// while it is still false, which means once per process.
    /// </summary>
    public static bool bSplashScreen = false;

    /// <summary>
    /// Static guard that makes Start launch startSocialFeatures only the first time any UILogic
    /// starts in the process.
    /// </summary>
    private static bool bStartScreen = false;

    private const float kSplashScreenShownTimer = 3f;

    private const float kSplashScreenStayTimer = 0.5f;

    private const float kPageTopMargin = 10f;

    private const float kPageMargin = 30f;

    public const int kAchievementDialogWidth = 512;

    public const int kAcievementDialogHeight = 640;

    private const int kLevelPerPage = 4;

    private const float kLevelPanelOverlapDistance = -40f;

    /// <summary>
    /// Reference layout space of 768 by 1024; every rect in this class is in these units and
    /// PlatformUtility converts them to the real screen.
    /// </summary>
    private Rect fullscreenRect = new Rect(0f, 0f, 768f, 1024f);

    private const float kfBackSignTextureWidth = 203f;

    private const float kfBackSignTextureHeight = 186f;

    private const float kFadingInTimer = 0.5f;

    private const float kfTextureNorretecLogoWidth = 252f;

    private const float kfTextureNorretecLogoHeight = 257f;

    private const float kfTextureLanlevexLogoWidth = 303f;

    private const float kfTextureLanlevexLogoHeight = 441f;

    private const float kProfileItemPanelTextureWidth = 700f;

    private const float kProfileItemPanelTextureHeight = 150f;

    /// <summary>
    /// Layout values for small screens, as fractions of the 768 by 1024 space; Start copies the
    /// achievement Y value into the instance fields below when PlatformUtility.IsSmallScreen is
    /// true.
    /// </summary>
    private const float kStoreButtonPosXPerc_S = 0.6901042f;

    private const float kStoreButtonPosYPerc_S = 0.7402344f;

    private const float kStoreButtonWidthPerc_S = 0.2421875f;

    private const float kStoreButtonHeightPerc_S = 0.099609375f;

    private const float kMoreGamesButtonPosXPerc_S = 0.9088542f;

    private const float kMoreGamesButtonPosYPerc_S = 0.04296875f;

    private const float kMoreGamesButtonWidthPerc_S = 0.13020833f;

    private const float kMoreGamesButtonHeightPerc_S = 0.125f;

    private const float kAchievementButtonPosXPerc_S = 0.6901042f;

    private const float kAchievementButtonPosYPerc_S = 0.4013672f;

    private const float kAchievementButtonWidthPerc_S = 0.24479167f;

    private const float kAchievementButtonHeightPerc_S = 0.087890625f;

    private const float kOptionButtonPosXPerc_S = 0.026041666f;

    private const float kOptionButtonPosYPerc_S = 0.49316406f;

    private const float kOptionButtonWidthPerc_S = 0.26822916f;

    private const float kOptionButtonHeightPerc_S = 0.068359375f;

    private const float kPlayButtonPosXPerc_S = 0.50130206f;

    private const float kPlayButtonPosYPerc_S = 0.30078125f;

    private const float kPlayButtonWidthPerc_S = 0.5546875f;

    private const float kPlayButtonHeightPerc_S = 0.22460938f;

    private const float kAccountButtonPosXPerc_S = 0f;

    private const float kAccountButtonPosYPerc_S = 0.41601562f;

    private const float kAccountButtonWidthPerc_S = 0.2799479f;

    private const float kAccountButtonHeightPerc_S = 0.068359375f;

    private const float kfRopeStartHeight = 171f;

    private const float kLightOnTextureWidth = 376f;

    private const float kLightOnTextureHeight = 106f;

    private const float kSwipeTimeThreshold = 0.25f;

    private const float kLeftMargin = 50f;

    private const float kArrowMargin = 10f;

    private const float kSoundOptionTextureFromText = 0.25f;

    /// <summary>
    /// Number of level pages. Page 0 of the strip is the main menu and pages 1..iTotalNumberOfPages
    /// hold four levels each.
    /// </summary>
    private int iTotalNumberOfPages;

    /// <summary>
    /// Centre of each level page in strip coordinates, indexed from 0 for page 1; filled in
    /// InitUILogic.
    /// </summary>
    private Vector2[] levelPageCenter;

    /// <summary>
    /// One rect per level in strip coordinates, so page k starts at x = k * 768 and scrolls into
    /// view when currentOffset is -768 * k.
    /// </summary>
    private Rect[] levelRectArray;

    private UILayer mCurrentLayer;

    /// <summary>
    /// Backing field of iCurrentPageIndex; writing it directly, as RenderCommonBackButton does,
    /// skips the scroll indicator notification.
    /// </summary>
    private int iCurrentPageIdx;

    /// <summary>
    /// Accumulates time during both splash states and is reset to 0 whenever one of them ends.
    /// </summary>
    private float fSplashScreenTimer;

    private GnomeSelectorLayer lGnomeSelectorLayer;

    private AchievementLeadboardsScreenLayer lAchievementLeadboardsScreenLayer;

    private ScrollIndicator lScrollIndicator;

    public static Font aLevelTitleFont;

    private VersionNumberLayer lVersionNumberlayer;

    private static string STR_LEADERBOARD_ACHIEVEMENTS;

    private static string STR_PROFILES;

    private static string STR_ACCOUNTS;

    private static string STR_OPTIONS;

    private static string STR_EQUIP;

    private static string STR_LEVEL_SELECT;

    private const float kMenuButtonWidth = 320f;

    private const float kSoundOptionButtonWidth = 280f;

    private const float kSoundOptionButtonGap = 20f;

    private float kStartOffsetX = 70f;

    private float kStartOffsetY = 140f;

    /// <summary>
    /// Width of one page on the strip; offDistance is an integer copy of it used by all offset
    /// arithmetic.
    /// </summary>
    private float fPageWidth = 768f;

    private float buttonHeight = 182f;

    private float menuButtonWidth = 200f;

    private float menuButtonHeight = 40f;

    private float buttonGapHeight = 42f;

    private float fTitleHeight = 120f;

    private Hashtable layers = new Hashtable();

    private IList<MenuItem> aOptionsMenuItems;

    /// <summary>
    /// Three read-only entries; OnStateChanged uses only their Count when it builds the profile
    /// panels, and chooses each panel's login handler by index rather than from the entry.
    /// </summary>
    private readonly IList<MenuItem> aAccountManagementMenuItems = new ReadOnlyCollection<MenuItem>(new MenuItem[3]
    {
        new MenuItem("OpenFeint", "-Earn 1000 Coins (the first time)", E_MenuItemType.E_MenuItemType_BUTTON, E_UI_STATES.E_STATE_LEVEL_SELECTION_SCREEN, null),
        new MenuItem("Facebook", "-Earn 1000 Coins (the first time)", E_MenuItemType.E_MenuItemType_BUTTON, E_UI_STATES.E_STATE_LEVEL_SELECTION_SCREEN, null),
        new MenuItem("Twitter", "-Earn 1000 Coins (the first time)", E_MenuItemType.E_MenuItemType_BUTTON, E_UI_STATES.E_STATE_LEVEL_SELECTION_SCREEN, null)
    });

    private GnomeInventoryEditor lGnomeInventoryEditor;

    private TouchRegion mTouchRegion;

    private int mFETouchRegionID;

    private Rect kBackbuttonBackgroundRect;

    private Rect kBackbuttonRect;

    private Texture2D aBackSignTexture;

    /// <summary>
    /// Horizontal shift of the back button; set per resolution in InitUILogic.
    /// </summary>
    private float kBackButtonOffsetX;

    /// <summary>
    /// Negative value that raises the back button rect and adds its magnitude to the rect height,
    /// so the touch area extends upward.
    /// </summary>
    private float kBackButtonOffsetY = -60f;

    private string tBackText;

    private Rect tmpRect;

    private float mfContentStartY;

    private Rect mCompanyLogoRect;

    private Rect mLanlevexLogoRect;

    private static string STR_PAGE_X_OF_Y;

    private bool mIsUIInit;

    /// <summary>
    /// Set true in Start and not read anywhere in the shown code.
    /// </summary>
    private static bool s_IsLoading;

    /// <summary>
    /// Static, so the launch analytics event is sent at most once per process even when the menu
    /// scene is loaded again.
    /// </summary>
    private static bool sFlurryMessageForLaunchSent = false;

    private Rect mrStoreTileSize;

    private Vector2 v2TempVector2 = default(Vector2);

    /// <summary>
    /// While true, RenderFadingIn draws the main menu background over everything with falling
    /// alpha; Update clears it once mfFadingInTime runs out.
    /// </summary>
    private bool mbFadingIn;

    private float mfFadingInTime;

    private Vector2 mv2EndRopeTextureSize;

    private Rect mCentipedeLogoRect;

    private Vector2 kCentipedeLogoSize = new Vector2(485f, 126f);

    private Rect mLanlevexMoregameLogoRect;

    private Vector2 kLanlevexMoreGameLogoSize = new Vector2(88f, 127f);

    private Rect mOptionOverlayRect;

    private Vector2 kNorretecLogoSize = new Vector2(252f, 257f);

    private Vector2 kLanlevexLogoSize = new Vector2(303f, 441f);

    private Vector2 kOptionBgSize = new Vector2(563f, 673f);

    /// <summary>
    /// Vertical position of each options row as a fraction of rOptionBGRect's height; for example,
    /// row 0 sits at 316 + 708 * 0.185, about 447. Start lowers the first two values on small
    /// screens.
    /// </summary>
    private float[] kOptionItemOffsetInTexture = new float[3]
    {
        0.185f,
        0.37f,
        0.7f
    };

    private ArrayList levelList;

    /// <summary>
    /// Popup layers drawn every frame and processed in Update; each is cast to PopupDialog_Old
    /// there and dropped once its Duration reaches zero.
    /// </summary>
    private ArrayList maPopupDialogs;

    private Rect rOptionBGRect;

    private bool bShowOpenFeintDashBoard;

    /// <summary>
    /// Integer page width, 768 after InitUILogic; page k rests at offset -k * offDistance.
    /// </summary>
    private int offDistance;

    /// <summary>
    /// Settled horizontal scroll of the strip: 0 shows the main menu, -768 shows level page 1 and
    /// -1536 shows page 2.
    /// </summary>
    public int currentOffset;

    /// <summary>
    /// True while the strip is animating toward mfTargetOffset; ProcessMainMenu and
    /// ProcessLevelSelectionScreen advance it every frame and clear it on arrival.
    /// </summary>
    public bool mbInTransmit;

    /// <summary>
    /// Live finger displacement in layout units, added on top of currentOffset while a drag is in
    /// progress and folded into currentOffset on release.
    /// </summary>
    private int dragOffset;

    public string transitionEffect = "ScreenQuickTransition";

    public string backgroundMusic = "centipede_front_end";

    public string button1sound = "ButtonOK";

    private Rect posNewRect = new Rect(138.24f, 225.28f, 422.40002f, 180f);

    /// <summary>
    /// Page the current or next animation settles on; it is copied into iCurrentPageIndex when
    /// currentOffset reaches mfTargetOffset.
    /// </summary>
    public int nextPage = 1;

    private WarningDialog lWarningDialog;

    private MissionUnlockInfoLayer lMissionUnlockInfoLayer;

    /// <summary>
    /// Level chosen for the next game start, -1 when none; kept while the store screen is open so
    /// OnStoreScreenClosed can still start that level.
    /// </summary>
    private int miCurrentLevelBuffer = -1;

    private int miCurrentEnvironmentBuffer = -1;

    private GUIStyle _refGameStateStyle;

    private Texture2D _backgroundTexture;

    /// <summary>
    /// Main menu button layout as fractions of 768 and 1024; these are the defaults, and Start
    /// overrides some of them per resolution class.
    /// </summary>
    private float kStoreButtonPosXPerc = 0.6901042f;

    private float kStoreButtonPosYPerc = 0.7402344f;

    private float kStoreButtonWidthPerc = 0.2421875f;

    private float kStoreButtonHeightPerc = 0.099609375f;

    private float kMoreGamesButtonPosXPerc = 0.9088542f;

    private float kMoreGamesButtonPosYPerc = 0.04296875f;

    private float kMoreGamesButtonWidthPerc = 0.13020833f;

    private float kMoreGamesButtonHeightPerc = 0.125f;

    private float kAchievementButtonPosXPerc = 0.6901042f;

    private float kAchievementButtonPosYPerc = 0.390625f;

    private float kAchievementButtonWidthPerc = 0.25390625f;

    private float kAchievementButtonHeightPerc = 0.087890625f;

    private float kOptionButtonPosXPerc = 0.026041666f;

    private float kOptionButtonPosYPerc = 0.49316406f;

    private float kOptionButtonWidthPerc = 0.26822916f;

    private float kOptionButtonHeightPerc = 0.068359375f;

    private float kPlayButtonPosXPerc = 0.50130206f;

    private float kPlayButtonPosYPerc = 0.31054688f;

    private float kPlayButtonWidthPerc = 0.5546875f;

    private float kPlayButtonHeightPerc = 0.22460938f;

    private float kAccountButtonPosXPerc = 0f;

    private float kAccountButtonPosYPerc = 0.41601562f;

    private float kAccountButtonWidthPerc = 0.2799479f;

    private float kAccountButtonHeightPerc = 0.068359375f;

    /// <summary>
    /// Dark brown text colour shared by the main menu buttons; the channels are divided by 256.
    /// </summary>
    private Color mainMenuTextColor = new Color(117f / 256f, 26f / 256f, 0f);

    private GUIStyle _mrefMainmenuButtonStyle;

    private GUIStyle _mrefBadgerStyle;

    private GUIStyle _mrefMainmenuAchievementButtonStyle;

    private Font _mrefMainmenuAchievementButtonFont;

    /// <summary>
    /// Frame count since the play button lights last toggled; mbLightOn flips when it passes
    /// miLightOnFrameCounterLimit.
    /// </summary>
    private int miLightOnFrameCounter;

    private int miLightOnFrameCounterLimit = 10;

    private bool mbLightOn;

    private int miStoreLightOnFrameCounter;

    private int miStoreLightOnFrameCounterLimit = 10;

    private bool mbStoreLightOn = true;

    private Rect aLight1TextureRect;

    private Rect aLight2TextureRect;

    /// <summary>
    /// Becomes true once the finger has moved more than 15 screen units horizontally; only then
    /// does a release count as a swipe.
    /// </summary>
    private bool mbIsDragging;

    /// <summary>
    /// Target strip offset of the slide animation, always a whole multiple of -offDistance when set
    /// by the code here.
    /// </summary>
    public int mfTargetOffset;

    /// <summary>
    /// Touch position in screen units when the gesture began; shifted when a drag interrupts an
    /// animation so the drag continues from where the strip was.
    /// </summary>
    private Vector2 tpStart = default(Vector2);

    private Vector2 tpCurrent = default(Vector2);

    /// <summary>
    /// Time.time at touch start; a release within 0.25 seconds counts as a quick swipe in
    /// OnTouchRelease.
    /// </summary>
    private float tpStartTime;

    public float RealOffset;

    private GUIStyle _mrefGameStateTextStyle;

    private Font _mrefGameStateTextFont;

    private GUIStyle _mrefBluePageNumberStyle;

    private Color aSoundBarColor = new Color(167f / 255f, 66f / 255f, 15f / 255f);

    private Vector2 m2SoundBarTextureSize = new Vector2(328f, 18f);

    private GUIStyle _mrefSoundButtonStyle;

    private float mfOptionTitleStartY;

    private Rect tmpRect2;

    private Vector2 m2MainMenuOverlayTextureSize;

    private GUIStyle _mrefSoundOptionStyle;

    private GUIStyle _mrefButtonStyle;

    private GUIStyle _mrefMenuTitleStyle;

    private Rect mrAchievementTopRect;

    /// <summary>
    /// Copy of the StateManager state, refreshed at the start of every Update after initialisation.
    /// </summary>
    public E_UI_STATES CurrentState;

    /// <summary>
    /// While true, ProcessLevelSelectionScreen skips paging and the double-tap check; entering
    /// state 4 or 16 clears it.
    /// </summary>
    private bool mbInPopupInventory;

    /// <summary>
    /// Profile panels, created on entering state 11 and destroyed and cleared when leaving it.
    /// </summary>
    private ArrayList profileLayers = new ArrayList();

    public static bool bUserLoggedIn = false;

    /// <summary>
    /// Last touch position seen by GetCurrentOp, used by OnApplicationPause to finish a drag that
    /// was interrupted by the app pausing.
    /// </summary>
    private Vector2 v2TouchReleasePosition = default(Vector2);

    private static float mfSoundVolume = 1f;

    /// <summary>
    /// Size of the volume minus and plus buttons on the options screen: 64 on small screens,
    /// otherwise 50.
    /// </summary>
    private static float kStorePlusMinusSignSize
    {
        get
        {
            if (PlatformUtility.IsSmallScreen())
            {
                return 64f;
            }
            return 50f;
        }
    }

    /// <summary>
    /// Current page of the strip (0 is the main menu). The setter also tells the scroll indicator,
    /// if one exists, using a 1-based page number.
    /// </summary>
    public int iCurrentPageIndex
    {
        get
        {
            return iCurrentPageIdx;
        }
        set
        {
            iCurrentPageIdx = value;
            if (lScrollIndicator != null)
            {
                lScrollIndicator.OnPageChanges(null, new PageChangeEventArgs(iCurrentPageIdx + 1));
            }
        }
    }

    /// <summary>
    /// Sets the screen orientation before anything draws and turns off GUILayout, since all drawing
    /// here uses explicit rects.
    /// </summary>
    private void Awake()
    {
        PlatformUtility.SetScreenOrientation();
        base.useGUILayout = false;
    }

		/// <summary>
		/// Banner ad callbacks registered in startSocialFeatures; they only log and record
		/// availability in the static flag.
		/// </summary>
		private static void adViewDidFailToLoadAdEvent()
		{
			DebugLogger.DEBUG_INFO("Centipede -- adViewDidFailToLoadAdEvent");
			isMopubViewAdAvailable = false; 
		}
		
		private static void adViewDidLoadAdEvent()
		{
			DebugLogger.DEBUG_INFO("Centipede -- adViewDidLoadAdEvent");
			isMopubViewAdAvailable = true; 
		}
		
		/// <summary>
		/// Interstitial ad callbacks; OnLevelSelected reads the flag they maintain before showing
		/// an interstitial.
		/// </summary>
		private static void interstitialDidLoadAdEvent()
		{
			DebugLogger.DEBUG_INFO("Centipede -- interstitialDidLoadAdEvent");
			isMopubInterstitialAdAvailable = true;
		}
		
		private static void interstitialDidFailToLoadAdEvent()
		{
			DebugLogger.DEBUG_INFO("Centipede -- interstitialDidFailToLoadAdEvent");
			isMopubInterstitialAdAvailable = false;
		}
		
		
		/// <summary>
		/// Brings up the social, analytics and ad services one after another, yielding a frame
		/// between steps so the setup is spread over several frames. Start runs it once per
		/// process.
		/// </summary>
		private IEnumerator startSocialFeatures()
        {
        	// Waits two frames before the first service is created.
        	yield return null;
			yield return null;
			//Open Feint
			GameObject opgo = new GameObject("OpenFeint");
            opgo.AddComponent<OpenFeint>();
            OpenFeint.OnUserLoggedIn  += new OpenFeint.UserLogInEventHandler(OnOpenFeintUserLoggedIn);
            OpenFeint.OnUserLoggedOut += new OpenFeint.UserLogInEventHandler(OnOpenFeintUserLoggedOut);
            OpenFeint.InitOpenFeint();

            yield return null;
			
			// The Facebook manager's login and logout events are hooked before init for the same
			// reason.
			GameObject go = new GameObject("FacebookManager");
            go.AddComponent<FacebookManager>();
			FacebookManager.loginSucceededEvent += OnFacebookUserLoggedIn;	
            FacebookManager.loggedOutEvent += OnFacebookUserLoggedOut;
			//Init facebook
			FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
			
			
			yield return null;
			
			//twitter
			GameObject tgo = new GameObject("TwitterAndroidManager");
			tgo.AddComponent<TwitterAndroidManager>();
			TwitterAndroidManager.loginDidSucceedEvent += OnTwitterUserLoggedIn;
			
			TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
			
			
			yield return null;
			//Flurry
            GameObject fo = new GameObject("FlurryManager");
            fo.AddComponent<FlurryManager>();
			FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY");
			
			yield return null;
			
			// Ads are set up only when the save data says the app is not ads-free; HandleEvent
			// tears the banner down again when the no-ads purchase event arrives.
			if(!AutoSaveManager.Instance.isAppAdsFree())
			{
		       	//MoPub
				Vector2 bannerSize = PlatformUtility.GetAdsBannerSize();
				
				float width           = bannerSize.x;

		        float height          = bannerSize.y;
				
				float heightPlus      = height + 10;

		        float density         = MoPubAndroid.getScreenDensity();

		        // Centres the banner horizontally in real screen pixels; for example, a 320-wide
		        // banner on an 800-pixel screen gives x = 240.
		        int x                 = (int)((PlatformUtility.GetRealScreenWidth()-width)/2f);

		        // Puts the banner at the bottom by subtracting its height scaled by the screen
		        // density from the real screen height.
		        int y                 = (int)((PlatformUtility.GetRealScreenHeight() - height*density ));
				
				GameObject gomopub  = new GameObject("MoPubAndroidManager");
				gomopub.AddComponent<MoPubAndroidManager>(); 
				
				// Availability callbacks are attached before the banner and interstitial are
				// requested, so the first load result updates the static flags.
				MoPubAndroidManager.onAdLoadedEvent += adViewDidLoadAdEvent;
				MoPubAndroidManager.onAdFailedEvent += adViewDidFailToLoadAdEvent;
				
				MoPubAndroidManager.onInterstitialLoadedEvent += interstitialDidLoadAdEvent;
				MoPubAndroidManager.onInterstitialFailedEvent += interstitialDidFailToLoadAdEvent;
				
				
				MoPubAndroid.createBanner(CommonData.GetAndroidBannerAdsId(), x, y);
				
				MoPubAndroid.requestInterstitalAd(CommonData.GetAndroidInterstitialAdsId());
			}
		}
			
		
        /// <summary>
        /// Adjusts layout values by resolution class, starts the one-time services, and puts
        /// StateManager into state 0 while the asset bundle loads. The full UI setup is deferred to
        /// InitUILogic, which Update calls once the bundle is available.
        /// </summary>
        private void Start()
        {
        	// Only the achievement button's Y position differs between very high, normal and other
        	// resolutions; small screens get the full _S layout set.
        	if(PlatformUtility.IsVeryHighResolution())
        	{
        		kAchievementButtonPosYPerc = 0.40625f;
        	}
        	else if (PlatformUtility.IsSmallScreen())
            {
                kStoreButtonPosXPerc = 0.6901042f;
                kStoreButtonPosYPerc = 0.7402344f;
                kStoreButtonWidthPerc = 0.2421875f;
                kStoreButtonHeightPerc = 0.099609375f;
                kMoreGamesButtonPosXPerc = 0.9088542f;
                kMoreGamesButtonPosYPerc = 0.04296875f;
                kMoreGamesButtonWidthPerc = 0.13020833f;
                kMoreGamesButtonHeightPerc = 0.125f;
                kAchievementButtonPosXPerc = 0.6901042f;
                kAchievementButtonPosYPerc = kAchievementButtonPosYPerc_S;
                kAchievementButtonWidthPerc = 0.24479167f;
                kAchievementButtonHeightPerc = 0.087890625f;
                kOptionButtonPosXPerc = 0.026041666f;
                kOptionButtonPosYPerc = 0.49316406f;
                kOptionButtonWidthPerc = 0.26822916f;
                kOptionButtonHeightPerc = 0.068359375f;
                kPlayButtonPosXPerc = 0.50130206f;
                kPlayButtonPosYPerc = 0.30078125f;
                kPlayButtonWidthPerc = 0.5546875f;
                kPlayButtonHeightPerc = 0.22460938f;
                kAccountButtonPosXPerc = 0f;
                kAccountButtonPosYPerc = 0.41601562f;
                kAccountButtonWidthPerc = 0.2799479f;
                kAccountButtonHeightPerc = 0.068359375f;
                // On small screens the first two options rows move up within the options
                // background.
                kOptionItemOffsetInTexture[0] = 0.16f;
                kOptionItemOffsetInTexture[1] = 0.33f;
            }
            else if(!PlatformUtility.IsHighResolution())
            {
        		kAchievementButtonPosYPerc = 0.40039062f;
        	}
            // Forces Update to run InitUILogic on its first frame after the asset bundle is ready.
            mIsUIInit = false;
            s_IsLoading = true;
			
			// Allocates 1024 byte arrays of 128 bytes each (about 128 KB) and then drops the only
			// reference to them, so they become garbage straight away.
			object[] arg1 = new object[1024];
			int k = 0;
			for(k=0;k<1024;k++)
			{
				arg1[k]=(object)new byte[128];
			}
			arg1 = null;
			
			// bStartScreen is static, so scene reloads do not start a second set of services.
			if (!bStartScreen)
            {
				
            	StartCoroutine(startSocialFeatures());
				
                bStartScreen = true;
            }
            mUIStatemanager = StateManager.GetInstance();
            // State 0 renders nothing but the empty asset-bundle screen, and OnGUI skips the popup
            // layers while in it.
            mUIStatemanager.SetNextState(0);
            // When assets come from a bundle, loading starts here and Update returns early every
            // frame until AssetBundleLoader reports it loaded.
            if(CommonData.kbUsingAssetsBundle && !AssetBundleLoader.IsLoaded())
		    {
				StartCoroutine(AssetBundleLoader.Instance.LoadUIAssetBundleCoroutine());
			}
		}

        /// <summary>
        /// One-time setup called from Update: loads textures and strings, builds the level page
        /// items, computes the fixed layout rects, registers with StateManager and
        /// TouchEventManager, and picks the first visible state (splash, a level page, or the main
        /// menu).
        /// </summary>
        protected void InitUILogic()
        {
			
			// Requests a banner again at position 0, 0 whenever the app is not ads-free.
			if(!AutoSaveManager.Instance.isAppAdsFree())
			{
	        	MoPubAndroid.createBanner(CommonData.GetAndroidBannerAdsId(), 0, 0);
			}
			
						
			STR_PAGE_X_OF_Y = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAGE_X_OF_Y);
            // Options menu rows: the first is a volume bar, the second a button whose nextState
            // opens the about screen through UILayerFactory.
            aOptionsMenuItems = new ReadOnlyCollection<MenuItem>(new MenuItem[2]
            {
                new MenuItem(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_OPTION_SOUND), string.Empty, E_MenuItemType.E_MenuItemType_SCROLLING_BAR, E_UI_STATES.E_STATE_LEVEL_SELECTION_SCREEN, null),
                new MenuItem(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_OPTION_ABOUT), string.Empty, E_MenuItemType.E_MenuItemType_BUTTON, E_UI_STATES.E_STATE_ABOUT_SCREEN, null)
            });
			
			// The listener is added only when the app is not ads-free; OnDestroy removes it under
			// the same condition.
			if(!AutoSaveManager.Instance.isAppAdsFree())
			{
				EventsManager.Instance.AddListener(this, E_EVENT_TYPES.NO_ADS_BOUGHT_EVENT);
			}

            // The Y offset set here is kept; the X offset is overwritten again a few lines further
            // down.
            if (PlatformUtility.IsSmallScreen())
            {
                kBackButtonOffsetX = 50f;
                kBackButtonOffsetY = -50f;
            }

            offDistance = (int)fPageWidth;
            fullscreenRect = new Rect(0f, 0f, fPageWidth, 1024f);
            GUISkinElement = PlatformUtility.GetFESkin();
            maPopupDialogs = new ArrayList();
            // These subscriptions drive per-screen setup and teardown and are removed in
            // OnDestroy.
            mUIStatemanager.HandleBeforeStateChange += OnBeforeStateChange;
            mUIStatemanager.HandleStateChanged += OnStateChanged;
            float num = fTitleHeight;
            int num2 = 1;
            int levelCount = LevelMetaData.getLevelCount();
            // Rounds up to whole pages of four levels; for example, 10 levels give 14 / 4 = 3
            // pages and 8 levels give 2.
            iTotalNumberOfPages = ((levelCount % 4 == 0) ? (levelCount / 4) : ((levelCount + 4) / 4));
            levelList = new ArrayList();
            levelPageCenter = new Vector2[iTotalNumberOfPages];
            levelRectArray = new Rect[LevelMetaData.getLevelCount()];
            aTextureMainMenu = (PlatformUtility.ResourceLoadForPlatform("FE/MM-BG") as Texture2D);
            aTextureMainMenu_OverlayBg2 = (PlatformUtility.ResourceLoadForPlatform("FE/MM-Foreground3") as Texture2D);
            aTextureMainMenu_OverlayBg = (PlatformUtility.ResourceLoadForPlatform("FE/MM-Foreground2") as Texture2D);
            aTextureMainMenu_Overlay = (PlatformUtility.ResourceLoadForPlatform("FE/MM-Foreground1") as Texture2D);
            m2MainMenuOverlayTextureSize = new Vector2(768f, 884f);
            aTextureLevelSelectionScreenBG = (PlatformUtility.ResourceLoadForPlatform("UI_Images/game_menu") as Texture2D);
            aTextureStoreScreenBG = (PlatformUtility.ResourceLoadForPlatform("FE/store_bg") as Texture2D);
            aTextureLeaderBoardScreenBG = (PlatformUtility.ResourceLoadForPlatform("FE/leadboard_bg") as Texture2D);
            aLightOnTexture = (PlatformUtility.ResourceLoadForPlatform("FE/lights1") as Texture2D);
            aLightOffTexture = (PlatformUtility.ResourceLoadForPlatform("FE/lights2") as Texture2D);
            aLevelBackgroundTexture = (PlatformUtility.ResourceLoadForPlatform("FE/LevelPanel") as Texture2D);
            aLevelLockedTexture = (Resources.Load ("sharedmodel/hires_coin") as Texture2D);
			aTextureWeaponBG = (PlatformUtility.ResourceLoadForPlatform("HUD/Textures/Controls-BG") as Texture2D);
            aStarFilled = (PlatformUtility.ResourceLoadForPlatform("FE/Star_Filled") as Texture2D);
            aStarHollow = (PlatformUtility.ResourceLoadForPlatform("FE/Star_Hollow") as Texture2D);
            aLevelTitleFont = (PlatformUtility.ResourceLoadForPlatform("Font/SAF-48") as Font);
            aOptionOverlayBG = (PlatformUtility.ResourceLoadForPlatform("FE/options_bg") as Texture2D);
            aEndRopeTexture = (PlatformUtility.ResourceLoadForPlatform("FE/endrope") as Texture2D);
            aSmallPageArrowLeft = (PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_left") as Texture2D);
            aSmallPageArrowRight = (PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_right") as Texture2D);
            aStoreMinusSignTexture = (PlatformUtility.ResourceLoadForPlatform("FE/Btn_minus") as Texture2D);
            aStorePlusSignTexture = (PlatformUtility.ResourceLoadForPlatform("FE/Btn_plus") as Texture2D);
            aStoreMinusSignHighlightTexture = (PlatformUtility.ResourceLoadForPlatform("FE/Btn_minushighlight") as Texture2D);
            aStorePlusSignHighlightTexture = (PlatformUtility.ResourceLoadForPlatform("FE/Btn_plushighlight") as Texture2D);
            aBarSoundTexture = (PlatformUtility.ResourceLoadForPlatform("FE/bar_sound") as Texture2D);
            aPlayBtnHighlight = (PlatformUtility.ResourceLoadForPlatform("FE/btn_playhighlight") as Texture2D);
            aProfileItemPanelTexture = (PlatformUtility.ResourceLoadForPlatform("FE/levelend_bg") as Texture2D);
            aProfileItemButtonTexture = (PlatformUtility.ResourceLoadForPlatform("FE/btn_buy") as Texture2D);
            aProfileHangingRopeTexture = (PlatformUtility.ResourceLoadForPlatform("FE/ropestart") as Texture2D);
            mv2EndRopeTextureSize = ResourceManager.Instance.GetTextureSize("FE/endrope");
            aLanlevexLogoOriginTexture = (PlatformUtility.ResourceLoadForPlatform("AppImage/PH-A1") as Texture2D);
            LevelItemLayer levelItemLayer = null;
            // num3 is the index of the first level on the page being built and num2 the page
            // number, starting at 1 because page 0 is the main menu.
            int num3 = 0;
			while (num3 < LevelMetaData.getLevelCount())
            {
                // Page centres sit at x = num2 * 768 + 384, so page 1's centre is at 1152 on the
                // strip.
                levelPageCenter[num2 - 1] = new Vector2((float)num2 * fPageWidth + fPageWidth / 2f, fTitleHeight);
                for (int i = 0; i < 4 && num3 + i < LevelMetaData.getLevelCount(); i++)
                {
                    // Each row is one page wide; its y is the title height plus 25.6, plus i rows
                    // of 182 and a screen-scaled gap, minus 40, so row 0 of every page starts at
                    // 105.6.
                    levelRectArray[num3 + i] = new Rect((float)num2 * fPageWidth, num + 25.6f + (float)i * (buttonHeight + PlatformUtility.HeightOnScreen(10)) + -40f, fPageWidth, buttonHeight);
                    // Each level item reports taps to OnLevelSelected, which applies all the
                    // selection rules.
                    LevelItemLayer lLevelItemLayer = new LevelItemLayer(levelRectArray[num3 + i], num3 + i, OnLevelSelected);
                    levelList.Add(lLevelItemLayer);
                    levelItemLayer = lLevelItemLayer;
                }

                // Marks the last item built on each page; on a partial final page that is the last
                // level, not the fourth slot.
                if (levelItemLayer != null)
                {
                    levelItemLayer.isLastItem = true;
                }

                num3 += 4;
                num2++;
            }
            AchievementManager.Instance.nullOp();
            TouchEventManager.GetInstance();
            // The gnome selector works with 0-based indices while the save stores a 1-based
            // character ID; OnGameStarting adds the 1 back when saving.
            if (CommonData.kbShowGnomeSelection)
            {
                lGnomeSelectorLayer = new GnomeSelectorLayer(new Rect(498f, 40f, 240f, 128f), AutoSaveManager.Instance.GetGnomeCharacterID() - 1);
            }
            STR_LEADERBOARD_ACHIEVEMENTS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEADERBOARD_ACHIEVEMENTS);
            STR_PROFILES = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PROFILES);
            STR_ACCOUNTS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_ACCOUNTS);
            STR_OPTIONS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_HELP_OPTIONS);
            STR_EQUIP = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_STORE);
            STR_LEVEL_SELECT = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVELSELECT);
            lVersionNumberlayer = new VersionNumberLayer(GetVersionNumber());
            AutoSaveManager.Instance.initWithAllLevelData();
            AchievementManager.Instance.ResetAchievementForSession();
            // One full-screen touch region with ID 0 sends every touch on the menu to
            // GetCurrentOp; it is enabled and disabled as screens change.
            mFETouchRegionID = 0;
            mTouchRegion = new TouchRegion();
            mTouchRegion.InitTouchRegion(null, null, null, fullscreenRect, 0, GetCurrentOp, mFETouchRegionID);
            // A 1x1 dark translucent texture made at runtime; OnDestroy destroys it explicitly
            // because runtime textures are not freed with the scene.
            if (aBoxTexture == null)
            {
                aBoxTexture = new Texture2D(1, 1);
                aBoxTexture.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f, 0.8f));
                aBoxTexture.Apply();
            }
            // Falls back to the shorter back sign when the tall one does not load.
            aBackSignTexture = (PlatformUtility.ResourceLoadForPlatform("FE/sign_back_tall") as Texture2D);
            if (aBackSignTexture == null)
            {
                aBackSignTexture = (PlatformUtility.ResourceLoadForPlatform("FE/sign_back") as Texture2D);
            }
            tBackText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BACK);
            // Back sign height in layout units. On normal screens the background rect starts at
            // 1024 - 186 + 10 = 848, and the button starts at 788 with height 246 before the
            // 10-unit lift below.
            float height = 186f;
            if (PlatformUtility.IsSmallScreen())
            {
                kBackButtonOffsetX = 60f;
            }
            else if (PlatformUtility.IsVeryHighResolution())
            {
                kBackButtonOffsetX = -40f;
            }
            else
            {
                kBackButtonOffsetX = PlatformUtility.InterpolateByResolution(800, 0, 1280, -30);
            }
            kBackbuttonBackgroundRect = new Rect(0f, 1024f - height + 10f, 203f, height);
            kBackbuttonRect = new Rect(kBackButtonOffsetX, 1024f - height + kBackButtonOffsetY + 10f, 203f, height - kBackButtonOffsetY);
            // On small screens the button moves up by 75 and the background moves up by 60 while
            // growing by 60, so the background still reaches the same bottom edge.
            if (PlatformUtility.IsSmallScreen())
            {
                kBackbuttonRect.y -= 75f;
                kBackbuttonBackgroundRect.y -= 60f;
                kBackbuttonBackgroundRect.height += 60f;
            }
            else
            {
                kBackbuttonRect.y -= 10f;
            }
            TouchEventManager.GetInstance().AddObserver(mTouchRegion);
            Rect originAtlasTextureTypedRectById = ResourceManager.Instance.GetOriginAtlasTextureTypedRectById(E_ATLAS_TYPES.E_ATLAS_FE, 4);
			
            Rect originAtlasTextureTypedRectById2 = ResourceManager.Instance.GetOriginAtlasTextureTypedRectById(E_ATLAS_TYPES.E_ATLAS_FE, 3);
            // Gap above the 884-high overlay (140 units); the logo is centred horizontally at x =
            // (768 - 485) / 2 = 141.5 and at y = 70 - 31.5 = 38.5.
            float num4 = 1024f - m2MainMenuOverlayTextureSize.y;
            mCentipedeLogoRect = new Rect((768f - kCentipedeLogoSize.x) / 2f, num4 / 2f - kCentipedeLogoSize.y / 4f, kCentipedeLogoSize.x, kCentipedeLogoSize.y);
            mLanlevexMoregameLogoRect = new Rect(768f - kLanlevexMoreGameLogoSize.x * 1.5f, 0f, kLanlevexMoreGameLogoSize.x, kLanlevexMoreGameLogoSize.y);
            float num5 = -30f;
            // Centres the 563-wide options background and shifts it left by 30, giving x = 72.5
            // and y = 1024 - 673 = 351.
            mOptionOverlayRect = new Rect((768f - kOptionBgSize.x) / 2f + num5, 1024f - kOptionBgSize.y, kOptionBgSize.x, kOptionBgSize.y);
            mbFadingIn = false;
            // The first UILogic of the process shows the splash states; later ones return straight
            // to the menu or to a level page.
            if (!bSplashScreen)
            {
                // Narrows both splash logos by the platform aspect factor. This changes the size
                // fields themselves, which is harmless only because this branch runs once per
                // process.
                kNorretecLogoSize.x/= (PlatformUtility.REF_Scr_WIDTH_ASPECTRATIO_Factor);
                mCompanyLogoRect = new Rect((768f - kNorretecLogoSize.x) / 2f, (1024f - kNorretecLogoSize.y) / 2f, kNorretecLogoSize.x, kNorretecLogoSize.y);
                kLanlevexLogoSize.x /= (PlatformUtility.REF_Scr_WIDTH_ASPECTRATIO_Factor);
                mLanlevexLogoRect = new Rect((768f - kLanlevexLogoSize.x) / 2f, (1024f - kLanlevexLogoSize.y) / 2f, kLanlevexLogoSize.x, kLanlevexLogoSize.y);
                mUIStatemanager.SetNextState(2);
                bSplashScreen = true;
            }
            else if (GameLogic.mbMenuState >= 0)
            {
                iCurrentPageIndex = GameLogic.mbMenuState;
                iCurrentPageIndex /= 4;
                iCurrentPageIndex++;
                currentOffset = iCurrentPageIndex * -(int)fPageWidth;
                mbFadingIn = true;
                mfFadingInTime = 0.5f;
                mUIStatemanager.SetNextState(16);
            }
            else
            {
                mbFadingIn = true;
                mfFadingInTime = 0.5f;
                iCurrentPageIndex = 0;
                mUIStatemanager.SetNextState(4);
            }
            // Content on sub screens starts below the height of the end rope texture.
            Vector2 textureSize = ResourceManager.Instance.GetTextureSize("FE/endrope");
            mfContentStartY = textureSize.y;
            mfOptionTitleStartY = 204.8f;
            aHangingRopeLeftStartRect = new Rect(96f, 0f, 35f, 171f);
            aHangingRopeRightStartRect = new Rect(649f, 0f, 35f, 171f);
            rOptionBGRect = new Rect(110.5f, 316f, 547f, 708f);
            mrAchievementTopRect = new Rect(0f, 0f, 768f, 308f);
            mrStoreTileSize = ResourceManager.Instance.GetOriginAtlasTextureTypedRectById(E_ATLAS_TYPES.E_ATLAS_FE, 15);
            LeadboardsLayer.ClearBufferredLeadboardState();
        }

        /// <summary>
        /// Per-frame logic. Until initialisation finishes it only waits for the asset bundle and
        /// then calls InitUILogic; after that it runs the fade timer, routes touches, processes the
        /// current state, ages popup dialogs and advances the state timer.
        /// </summary>
        private void Update()
        {
        	if(CommonData.kbUsingAssetsBundle && !AssetBundleLoader.IsLoaded())
		    {
		    	return;
		    }
            if (!mIsUIInit)
            {
                InitUILogic();
                mIsUIInit = true;
            }
            else
            {
                // The fade countdown and everything after it in this frame are skipped while a
                // GameObject named Fade exists, so the menu does not react during a scene fade.
                if (mbFadingIn)
                {
                    GameObject gameObject = GameObject.Find("Fade");
                    if (gameObject != null)
                    {
                        return;
                    }
                    mfFadingInTime -= Time.deltaTime;
                    if (mfFadingInTime < 0f)
                    {
                        mbFadingIn = false;
                    }
                }
                CurrentState = (E_UI_STATES)mUIStatemanager.GetCurrentState();
                // Touches are dispatched into GetCurrentOp before ProcessGameStates, so this
                // frame's animation step already sees this frame's drag changes.
                TouchEventManager.GetInstance().Update();
                ProcessGameStates();
                // Expired dialogs are collected first and removed afterwards, because removing
                // from an ArrayList while enumerating it throws.
                ArrayList arrayList = new ArrayList();
                foreach (UILayer maPopupDialog in maPopupDialogs)
                {
                    maPopupDialog.OnProcess();
                    if (((PopupDialog_Old)maPopupDialog).Duration <= 0f)
                    {
                        arrayList.Add(maPopupDialog);
                    }
                }

                foreach (UILayer item in arrayList)
                {
                    maPopupDialogs.Remove(item);
                }
                // ProcessGameStates ignores the state until this timer reaches 0.2 seconds.
                mUIStatemanager.mfStateTimer += Time.deltaTime;
                AchievementManager.Instance.UpdateAchievementPopupQueue();
            }
        }

        

        /// <summary>
        /// Draws the current state's screen, then, outside state 0, the overlay layers, the cheat
        /// menu and any achievement popup, so these appear on top.
        /// </summary>
        public void OnGUI()
        {

            GUI.skin = PlatformUtility.GetFESkin();
            RenderGameStates();
            if (mUIStatemanager.GetCurrentState() != 0)
            {
            RenderLayers();
            if (CheatMenu.bShowCheat)
            {
                CheatMenu.Instance.OnDraw(fullscreenRect, default(Vector2));
            }
            AchievementManager.Instance.DrawAchievementPopup();
			}
        }

        /// <summary>
        /// Draw order is version number, popups, warning dialog and then mission unlock info, so
        /// later layers cover earlier ones.
        /// </summary>
        private void RenderLayers()
        {
            if (lVersionNumberlayer != null)
            {
                lVersionNumberlayer.OnDraw(new Rect(0f, 0f, 20f, 20f), default(Vector2));
            }

            foreach (UILayer maPopupDialog in maPopupDialogs)
            {
                maPopupDialog.OnDraw(fullscreenRect, default(Vector2));
            }
            if (lWarningDialog != null)
            {
                lWarningDialog.OnDraw(fullscreenRect, default(Vector2));
            }
            if (lMissionUnlockInfoLayer != null)
            {
                lMissionUnlockInfoLayer.OnDraw();
            }
        }

        /// <summary>
        /// Unsubscribes before destroying so the dialog cannot call back into a cleared reference.
        /// </summary>
        private void CloseWarningDialog()
        {
            if (lWarningDialog != null)
            {
                lWarningDialog.OKOperation -= OnWarningCancelOperation;
                lWarningDialog.OnDestroy();
                lWarningDialog = null;
            }
        }

        /// <summary>
        /// Pixels to move the strip this frame: 30 * 768 divided by the remaining distance, at
        /// least 8. For example, 768 remaining gives 30, and 100 remaining gives 230, which the
        /// caller caps so the strip lands exactly on the target.
        /// </summary>
        private int getOffsetForFrame()
        {
            int num = (int)(30f * (float)offDistance / Mathf.Abs((float)mfTargetOffset - currentOffset));
            if (num < 8)
            {
                num = 8;
            }
            return num;
        }

        /// <summary>
        /// Every level item is drawn at its strip position shifted by currentOffset + dragOffset;
        /// items scrolled off screen are still drawn.
        /// </summary>
        private void RenderLevelItems()
        {
            int num = iCurrentPageIndex;
            v2TempVector2.x = currentOffset + dragOffset;
            v2TempVector2.y = 0f;
            foreach (LevelItemLayer item in levelList)
            {
                item.OnDraw(fullscreenRect, v2TempVector2);
            }
        }

        /// <summary>
        /// Starts the buffered level only when both level and environment are set and the strip is
        /// not moving; dragOffset passes when it is zero or negative.
        /// </summary>
        private void OnWarningOKOperation(object sender, EventArgs e)
        {
            if (miCurrentLevelBuffer != -1 && miCurrentEnvironmentBuffer != -1)
            {
                mUIStatemanager.SetNextState(18);
                if (!mbInTransmit && (float)dragOffset <= 1E-05f)
                {
                    GoToTheLevel(miCurrentLevelBuffer, miCurrentEnvironmentBuffer);
                }
            }
        }

        private void OnWarningCancelOperation(object sender, EventArgs e)
        {
            setLocalScreenEnabled(true);
            CloseWarningDialog();
        }

        /// <summary>
        /// Turns the menu's touch region, the gnome selector and every level item on or off
        /// together, for example while a modal dialog is open.
        /// </summary>
        private void setLocalScreenEnabled(bool bEnabled)
        {
            if (bEnabled)
            {
                mTouchRegion.Enable();
                if (lGnomeSelectorLayer != null)
                {
                    lGnomeSelectorLayer.Enable();
                }
                for (int i = 0; i < levelList.Count; i++)
                {
                    UILayer ly = (UILayer)levelList[i];
                    ly.Enable();
                }
            }
            else
            {
                mTouchRegion.Disable();
                if (lGnomeSelectorLayer != null)
                {
                    lGnomeSelectorLayer.Disable();
                }
                for (int j = 0; j < levelList.Count; j++)
                {
                    UILayer ly2 = (UILayer)levelList[j];
                    ly2.Disable();
                }
            }
        }

        /// <summary>
        /// Handlers for the mission unlock dialog; each unsubscribes the cancel handler, destroys
        /// the dialog and re-enables the level page, and they differ only in the follow-up action.
        /// </summary>
        public void OnCancellingUnlockMissions(object sender, EventArgs args)
        {
            lMissionUnlockInfoLayer.CancelInfoDialog -= OnCancellingUnlockMissions;
            lMissionUnlockInfoLayer.OnDestroy();
            lMissionUnlockInfoLayer = null;
            setLocalScreenEnabled(true);
        }

        public void OnMissionUnlocked(object sender, EventArgs args)
        {
            lMissionUnlockInfoLayer.CancelInfoDialog -= OnCancellingUnlockMissions;
            lMissionUnlockInfoLayer.OnDestroy();
            lMissionUnlockInfoLayer = null;
            setLocalScreenEnabled(true);
            // After a purchase, every level item is told to refresh its locked state.
            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.LEVEL_ITEM_NEED_UPDATE_EVENT);
        }

        public void OnNeedGotoStore(object sender, EventArgs e)
        {
            lMissionUnlockInfoLayer.CancelInfoDialog -= OnCancellingUnlockMissions;
            lMissionUnlockInfoLayer.OnDestroy();
            lMissionUnlockInfoLayer = null;
            setLocalScreenEnabled(true);
            // Opens the store (state 6); the level buffers are left unchanged.
            mUIStatemanager.SetNextState(6);
            AudioManager.Instance.PlayEffect("ButtonSelect");
        }

        /// <summary>
        /// Handles a tap on a level item. It is ignored during a scene fade, outside state 16,
        /// while the strip moves or is dragged, or while input is disabled. A locked level opens
        /// the unlock dialog, an unavailable gnome shows a warning, and otherwise the level is
        /// buffered and either the store or the game start follows.
        /// </summary>
        public void OnLevelSelected(object sender, EventArgs e)
        {
            GameObject gameObject = GameObject.Find("Fade");
            if (gameObject != null)
            {
                return;
            }
            DebugLogger.DEBUG_INFO("Level is not switching...");
            EnvironmentTouchEventArgs environmentTouchEventArgs = e as EnvironmentTouchEventArgs;
            if (mUIStatemanager.GetCurrentState() != 16)
            {
                return;
            }
            if (mbInTransmit || dragOffset != 0)
            {
                return;
            }
            if (!mTouchRegion.IsEnabled())
            {
                return;
            }

            if (!AutoSaveManager.Instance.isLevelUnlocked(environmentTouchEventArgs.miSelectedLevel, environmentTouchEventArgs.miSelectedEnv))
            {
                lMissionUnlockInfoLayer = new MissionUnlockInfoLayer(environmentTouchEventArgs.miSelectedLevel, environmentTouchEventArgs.miSelectedEnv);
                lMissionUnlockInfoLayer.WeaponBuyEvent += OnMissionUnlocked;
                lMissionUnlockInfoLayer.CancelInfoDialog += OnCancellingUnlockMissions;
                lMissionUnlockInfoLayer.GotoStoreEvent += OnNeedGotoStore;
                setLocalScreenEnabled(false);
            }
            else
            {
                // Selector indices above 2 count as not yet available; the warning's OK button
                // only closes the dialog.
                if (lGnomeSelectorLayer != null && lGnomeSelectorLayer.GetCurrentCharacterIdx() > 2)
                {
                    lWarningDialog = new WarningDialog("Invalid Gnome", "You have chosen a Gnome which is not available yet, please go back and choose a different one");
                    lWarningDialog.OKOperation += OnWarningCancelOperation;
                    setLocalScreenEnabled(false);
                    return;
                }
                
                 // Shows an interstitial only when one has loaded and the app is not ads-free; the
                 // level is buffered below either way.
                 if (isMopubInterstitialAdAvailable && !AutoSaveManager.Instance.isAppAdsFree())
                {
                    MoPubAndroid.showInterstitalAd();
                }
                miCurrentLevelBuffer = environmentTouchEventArgs.miSelectedLevel;
                miCurrentEnvironmentBuffer = environmentTouchEventArgs.miSelectedEnv;
                int num = 0;
                // With any upgradable weapons, the store opens first and the game starts from
                // OnStoreScreenClosed; otherwise the game starts now.
                num = AutoSaveManager.Instance.GetUpgradableActivatingWeaponCount() + AutoSaveManager.Instance.GetUpgradableDraggingWeaponCount();
                if (num > 0)
                {
                    mUIStatemanager.SetNextState(6);
                    AudioManager.Instance.PlayEffect("ButtonSelect");
                }
                else
                {
                    OnGameStarting();
                }
            }
        }

        /// <summary>
        /// Removes any Fade object, saves the chosen gnome, switches to state 18 and, when the
        /// strip is still, loads the buffered level. If LevelMetaData rejects the buffered pair, it
        /// sets mbInTransmit instead of loading.
        /// </summary>
        private void OnGameStarting()
        {
            GameObject gameObject = GameObject.Find("Fade");
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
            if (lGnomeSelectorLayer != null)
            {
                UserProfile UserDataInOut = new UserProfile();
                AutoSaveManager.Instance.getUserProfile(ref UserDataInOut);
                // Converts the selector's 0-based index back to the 1-based ID stored in the
                // profile.
                UserDataInOut.iGnomeCharacterID = lGnomeSelectorLayer.GetCurrentCharacterIdx() + 1;
                AutoSaveManager.Instance.saveUserProfile(ref UserDataInOut);
            }
            mUIStatemanager.SetNextState(18);
            if (!mbInTransmit && (float)dragOffset <= 1E-05f)
            {
                if (!LevelMetaData.isValidEnvironment(miCurrentLevelBuffer, miCurrentEnvironmentBuffer))
                {
                    mbInTransmit = true;
                }
                else
                {
                    GoToTheLevel(miCurrentLevelBuffer, miCurrentEnvironmentBuffer);
                }
            }
        }

        /// <summary>
        /// Starts the fade into the game scene and removes all touch observers so no further input
        /// reaches the menu.
        /// </summary>
        private void GoToTheLevel(int _level, int _env)
        {
            AudioManager.Instance.PlayEffect("ButtonSelect");
            DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Button Clicked");
            LevelLoadFade.FadeAndLoadLevel(0, _level, _env, LevelLoadFade.loadingBg, 2f);
            TouchEventManager.GetInstance().RemoveAllObserver();
        }

        /// <summary>
        /// Draws the background, then the logos and overlays shifted left with the strip (never
        /// right), then level page 1 when the strip is moving or has been dragged left, and finally
        /// the main menu buttons and the fade-in.
        /// </summary>
        private void RenderMainMenu()
        {
            PlatformUtility.GUI_DrawTexture(new Rect(0f, 0f, fPageWidth, 1024f), (Texture)aTextureMainMenu);
            if (currentOffset + dragOffset != 0 && currentOffset + dragOffset != mfTargetOffset)
            {
                DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "MainMenu Rendering: " + (currentOffset + dragOffset) + " Targetis: " + mfTargetOffset);
            }
            float num = 1024f - m2MainMenuOverlayTextureSize.y;

			// The shift is min(currentOffset + dragOffset, 0), so dragging right past the main
			// menu does not move its art.
			PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, new Rect(mCentipedeLogoRect.x + ((currentOffset + dragOffset) > 0 ? 0 : (currentOffset + dragOffset)), mCentipedeLogoRect.y, mCentipedeLogoRect.width, mCentipedeLogoRect.height), 4);
			PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, new Rect(mLanlevexMoregameLogoRect.x + ((currentOffset + dragOffset) > 0 ? 0 : (currentOffset + dragOffset)), mLanlevexMoregameLogoRect.y, mLanlevexMoregameLogoRect.width, mLanlevexMoregameLogoRect.height), 3);
			PlatformUtility.GUI_DrawTexture(new Rect(((currentOffset + dragOffset) > 0 ? 0 : (currentOffset + dragOffset)), 1024f -  m2MainMenuOverlayTextureSize.y, fPageWidth,  m2MainMenuOverlayTextureSize.y), (Texture)aTextureMainMenu_OverlayBg, new Rect(0f, 0f, 1f, 0.9f));
            PlatformUtility.GUI_DrawTexture(new Rect(((currentOffset + dragOffset) > 0 ? 0 : (currentOffset + dragOffset)), 1024f -  m2MainMenuOverlayTextureSize.y, fPageWidth,  m2MainMenuOverlayTextureSize.y), (Texture)aTextureMainMenu_Overlay);
            // Level page 1 starts one page width to the right of the main menu, so it is drawn at
            // strip offset + 768.
            if (mbInTransmit || (float)currentOffset + dragOffset < 0f)
            {
                PlatformUtility.GUI_DrawTexture(new Rect((float)((int)((float)currentOffset + dragOffset) + offDistance), 1024f - m2MainMenuOverlayTextureSize.y,fPageWidth,m2MainMenuOverlayTextureSize.y), (Texture)aTextureMainMenu_OverlayBg2, new Rect(0f, 0f, 1f, 0.9f));
                RenderLevelItems();
                RenderLevelSelectTitle(new Vector2((float)((int)((float)currentOffset + dragOffset) + offDistance), 0f));
                if (lGnomeSelectorLayer != null)
                {
                    lGnomeSelectorLayer.GUI_DrawScreen(new Vector2((float)((int)((float)currentOffset + dragOffset) + offDistance), 0f));
                }
            }
            RenderMainMenuItems();
            RenderFadingIn();
        }

        /// <summary>
        /// Lazily built styles. They copy entries from GUI.skin, so the first use must happen
        /// inside OnGUI; afterwards the cached instance is reused every frame.
        /// </summary>
        private GUIStyle mrefGameStateStyle
        {
            get
            {
                if (_refGameStateStyle == null)
                {
                    _refGameStateStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
                    _refGameStateStyle.font = PlatformUtility.LoadFont(10, 16, 40);
                }
                return _refGameStateStyle;
            }
        }

        private Texture2D backgroundTexture
        {
            get
            {
                if (_backgroundTexture == null)
                {
                    _backgroundTexture = (PlatformUtility.ResourceLoadForPlatform("FE/popup_bg") as Texture2D);
                }
                return _backgroundTexture;
            }
        }

        /// <summary>
        /// Alpha goes from 1 to 0 as mfFadingInTime falls from 0.5; for example, 0.25 seconds left
        /// gives alpha 0.5. GUI.color is restored afterwards so later drawing is not tinted.
        /// </summary>
        private void RenderFadingIn()
        {
            if (mbFadingIn)
            {
                float a = Mathf.Lerp(0f, 1f, mfFadingInTime / 0.5f);
                Color color = GUI.color;
                GUI.color = new Color(color.r, color.g, color.b, a);
                PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(0f, 0f, fPageWidth, 1024f), (Texture)aTextureMainMenu);
                GUI.color = color;
            }
        }

        /// <summary>
        /// Shared by several main menu buttons; RenderMainMenuItems changes its backgrounds and
        /// text colour between buttons, and those changes persist into the next frame.
        /// </summary>
        private GUIStyle mrefMainmenuButtonStyle
        {
            get
            {
                if (_mrefMainmenuButtonStyle == null)
                {
                    _mrefMainmenuButtonStyle = new GUIStyle(GUI.skin.FindStyle("Button"));
                    _mrefMainmenuButtonStyle.active.textColor = new Color(1f, 0f, 0f);
                    _mrefMainmenuButtonStyle.active.background = CommonData.get1x1TextureNoAlpha();
                    _mrefMainmenuButtonStyle.normal.textColor = mainMenuTextColor;
                    _mrefMainmenuButtonStyle.normal.background = CommonData.get1x1TextureNoAlpha();
                    _mrefMainmenuButtonStyle.font = PlatformUtility.LoadFont(10, 20, 48);
                    _mrefMainmenuButtonStyle.alignment = TextAnchor.LowerCenter;
                }
                return _mrefMainmenuButtonStyle;
            }
        }

        private GUIStyle mrefBadgerStyle
        {
            get
            {
                if (_mrefBadgerStyle == null)
                {
                    _mrefBadgerStyle = new GUIStyle(GUI.skin.FindStyle("Button"));
                    _mrefBadgerStyle.font = PlatformUtility.LoadFont(8, 12, 30);
                    _mrefBadgerStyle.alignment = TextAnchor.LowerCenter;
                }
                return _mrefBadgerStyle;
            }
        }

        private GUIStyle mrefMainmenuAchievementButtonStyle
        {
            get
            {
                if (_mrefMainmenuAchievementButtonFont == null)
                {
                    _mrefMainmenuAchievementButtonFont = PlatformUtility.LoadFont(10, 16, 40);
                }
                if (_mrefMainmenuAchievementButtonStyle == null)
                {
                    _mrefMainmenuAchievementButtonStyle = new GUIStyle(GUI.skin.FindStyle("Button"));
                    _mrefMainmenuAchievementButtonStyle.active.textColor = new Color(1f, 0f, 0f);
                    _mrefMainmenuAchievementButtonStyle.active.background = CommonData.get1x1TextureNoAlpha();
                    _mrefMainmenuAchievementButtonStyle.normal.textColor = mainMenuTextColor;
                    _mrefMainmenuAchievementButtonStyle.normal.background = CommonData.get1x1TextureNoAlpha();
                    _mrefMainmenuAchievementButtonStyle.font = _mrefMainmenuAchievementButtonFont;
                }
                return _mrefMainmenuAchievementButtonStyle;
            }
        }

        /// <summary>
        /// Draws and handles the main menu buttons. All of them slide left with the strip, and most
        /// act only in state 4. Some are rotated around their centres, and each rotation is undone
        /// before the next button.
        /// </summary>
        private void RenderMainMenuItems()
        {
            // Extra downward offset applied to the achievement, profile, options and store
            // buttons.
            float num = 20f;
            float num2 = currentOffset + dragOffset;
            if (num2 > 0f)
            {
                num2 = 0f;
            }
            // Positioned by its centre point; for example, x = 768 * 0.9088542 - 50 = 648 with
            // width 100, and y = 44 - 64 = -20, so it extends slightly above the top.
            Rect rect = new Rect(768f * kMoreGamesButtonPosXPerc + num2 - 768f * kMoreGamesButtonWidthPerc / 2f, 1024f * kMoreGamesButtonPosYPerc - 1024f * kMoreGamesButtonHeightPerc / 2f, 768f * kMoreGamesButtonWidthPerc, 1024f * kMoreGamesButtonHeightPerc);
            if (PlatformUtility.GUI_Button(rect, string.Empty, mrefMainmenuButtonStyle) && mUIStatemanager.GetCurrentState() == 4)
            {
				Application.OpenURL("market://search?q=pub%3ALanlevex%2C+Inc."); 
                AudioManager.Instance.PlayEffect("ButtonSelect");
            }
            // Unlike the centred buttons, this rect is anchored at its top-left corner.
            rect = new Rect(768f * kAchievementButtonPosXPerc + num2, 1024f * kAchievementButtonPosYPerc + num, 768f * kAchievementButtonWidthPerc, 1024f * kAchievementButtonHeightPerc);

            if (PlatformUtility.IsVeryHighResolution())
            {
                rect.x -= 20f;
                rect.width += 40f;
            }
            else if (PlatformUtility.IsHighResolution())
            {
                rect.y += 17f;
            }
            if (PlatformUtility.IS540X960Device())
            {
                rect.width += 16f;
            }
            // The rotation pivot is converted with SetPlatformOnScreenVector so it matches the
            // coordinates GUIUtility.RotateAroundPivot works in.
            Vector2 v2RotateCenter = new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
            PlatformUtility.SetPlatformOnScreenVector(ref v2RotateCenter);

			mrefMainmenuButtonStyle.normal.textColor = mainMenuTextColor;
                    
            // Tilts everything drawn until the matching -10 rotation, so the achievement button
            // appears at 10 degrees.
            GUIUtility.RotateAroundPivot(10f,  v2RotateCenter);

            // While the cheat menu is open, the buttons are drawn as labels so they cannot be
            // pressed.
            if (!CheatMenu.bShowCheat)
            {
                if (PlatformUtility.GUI_Button(rect,  STR_LEADERBOARD_ACHIEVEMENTS, mrefMainmenuAchievementButtonStyle) && mUIStatemanager.GetCurrentState() == 4)
                {
                    mUIStatemanager.SetNextState(5);
                    AudioManager.Instance.PlayEffect("ButtonSelect");
                }
            }
            else
            {
                PlatformUtility.GUI_Label(rect,  STR_LEADERBOARD_ACHIEVEMENTS, mrefMainmenuAchievementButtonStyle);
            }
            GUIUtility.RotateAroundPivot(-10f,  v2RotateCenter);
            // Centred play button; for example, x = 385 - 213 = 172, width 426, y = 318 - 115 =
            // 203, height 230.
            rect = new Rect(768f * kPlayButtonPosXPerc + num2 - 768f * kPlayButtonWidthPerc / 2f, 1024f * kPlayButtonPosYPerc - 1024f * kPlayButtonHeightPerc / 2f, 768f * kPlayButtonWidthPerc, 1024f * kPlayButtonHeightPerc);
            // The play button shows the highlight texture while pressed; the style is reset after
            // the lights are drawn.
            mrefMainmenuButtonStyle.active.background = aPlayBtnHighlight;
            if (!CheatMenu.bShowCheat)
            {
                if (PlatformUtility.GUI_Button(rect, string.Empty, mrefMainmenuButtonStyle) && mUIStatemanager.GetCurrentState() == 4 && !mbInTransmit)
                {
                    // On the very first play, level 0 environment 0 is buffered and the store
                    // opens; the early return skips the rest of the menu for this frame.
                    if (AutoSaveManager.Instance.isFirstTimeEnterAnyLevel())
                    {
                        miCurrentLevelBuffer = 0;
                        miCurrentEnvironmentBuffer = 0;
                        mUIStatemanager.SetNextState(6);
                        AudioManager.Instance.PlayEffect("ButtonSelect");
                        return;
                    }
                    else
                    {
                        // Otherwise the strip starts sliding from 0 to -768, and ProcessMainMenu
                        // switches to state 16 on arrival.
                        dragOffset = 0;
                        AudioManager.Instance.PlayEffect(button1sound);
                        mbInTransmit = true;
                        currentOffset = 0;
                        nextPage = 1;
                        mfTargetOffset = -offDistance;
                        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "TransitNeeded: target is: " + mfTargetOffset);
                    }
                }
            }
            else
            {
                PlatformUtility.GUI_Label(rect, string.Empty, mrefMainmenuButtonStyle);
            }
            // Two light strips above and below the play button show opposite textures and swap
            // when the counter runs out.
            aLight1TextureRect = new Rect(rect.x + 30f, PlatformUtility.IsSmallScreen() ? rect.y - 10f : rect.y - 20f, 376f, 106f);
            aLight2TextureRect = new Rect(rect.x + 30f, rect.y + rect.height - 106f + 10f, 376f, 106f);
            PlatformUtility.GUI_DrawTexture(aLight1TextureRect, mbLightOn ? aLightOffTexture : aLightOnTexture);
            PlatformUtility.GUI_DrawTexture(aLight2TextureRect, (!mbLightOn) ? aLightOffTexture : aLightOnTexture);
            miLightOnFrameCounter++;
            if (miLightOnFrameCounter > miLightOnFrameCounterLimit)
            {
                mbLightOn = !mbLightOn;
                miLightOnFrameCounter = 0;
                // Random.Range with integers excludes the maximum, so the next toggle comes after
                // 9 to 40 frames.
                miLightOnFrameCounterLimit = UnityEngine.Random.Range(8, 40);
            }
            // Clears the play button backgrounds from the shared style before it is reused for the
            // profile, options and store buttons.
            mrefMainmenuButtonStyle.normal.background = null;
            mrefMainmenuButtonStyle.active.background = ResourceManager.Instance.OnePixelTextureBlank;
            rect = new Rect(768f * kAccountButtonPosXPerc + num2, 1024f * kAccountButtonPosYPerc + num, 768f * kAccountButtonWidthPerc, 1024f * kAccountButtonHeightPerc);
            Vector2 v2RotateCenter2 = new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
            PlatformUtility.SetPlatformOnScreenVector(ref v2RotateCenter2);
            GUIUtility.RotateAroundPivot(-13.5f, v2RotateCenter2);
            mrefMainmenuButtonStyle.normal.textColor = mainMenuTextColor;
            if (!CheatMenu.bShowCheat)
            {
                if (PlatformUtility.GUI_Button(rect, STR_PROFILES, mrefMainmenuButtonStyle) && mUIStatemanager.GetCurrentState() == 4)
                {
                    mUIStatemanager.SetNextState(11);
                    AudioManager.Instance.PlayEffect("ButtonSelect");
                }
            }
            else
            {
            	// While cheats are shown, this label uses the accounts string, whereas the active
            	// button shows the profiles string.
            	PlatformUtility.GUI_Label(rect, STR_ACCOUNTS, mrefMainmenuButtonStyle);
            }
            GUIUtility.RotateAroundPivot(13.5f, v2RotateCenter2);

            rect = new Rect(768f * kOptionButtonPosXPerc + num2, 1024f * kOptionButtonPosYPerc + num, 768f * kOptionButtonWidthPerc, 1024f * kOptionButtonHeightPerc);
            Vector2 v2RotateCenter3 = new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
            PlatformUtility.SetPlatformOnScreenVector(ref v2RotateCenter3);
            GUIUtility.RotateAroundPivot(-13.5f, v2RotateCenter3);
            mrefMainmenuButtonStyle.normal.textColor = mainMenuTextColor;
            if (!CheatMenu.bShowCheat)
            {
                // The options button works in any state, unlike the other main menu buttons, which
                // require state 4.
                if (PlatformUtility.GUI_Button(rect, STR_OPTIONS, mrefMainmenuButtonStyle))
                {
                    mUIStatemanager.SetNextState(10);
                    AudioManager.Instance.PlayEffect("ButtonSelect");
                }
            }
            else
            {
            	PlatformUtility.GUI_Label(rect, STR_OPTIONS, mrefMainmenuButtonStyle);
            }
            GUIUtility.RotateAroundPivot(13.5f, v2RotateCenter3);
            rect = new Rect(768f * kStoreButtonPosXPerc + num2, 1024f * kStoreButtonPosYPerc + num, 768f * kStoreButtonWidthPerc, 1024f * kStoreButtonHeightPerc);
            mrefMainmenuButtonStyle.normal.textColor = UnityEngine.Color.white;
            if (!CheatMenu.bShowCheat)
            {
                if (PlatformUtility.GUI_Button(rect, STR_EQUIP, mrefMainmenuButtonStyle) && mUIStatemanager.GetCurrentState() == 4)
                {
                    mUIStatemanager.SetNextState(6);
                    AudioManager.Instance.PlayEffect("ButtonSelect");
                }
            }
            else
            {
                PlatformUtility.GUI_Label(rect, STR_EQUIP, mrefMainmenuButtonStyle);
            }
            aLight1TextureRect = new Rect(rect.x - 30f, rect.y, 225.6f, 63.6f);
            PlatformUtility.GUI_DrawTexture(aLight1TextureRect, mbStoreLightOn ? aLightOffTexture : aLightOnTexture);
            miStoreLightOnFrameCounter++;
            if (miStoreLightOnFrameCounter > miStoreLightOnFrameCounterLimit)
            {
                mbStoreLightOn = !mbStoreLightOn;
                miStoreLightOnFrameCounter = 0;
                miStoreLightOnFrameCounterLimit = UnityEngine.Random.Range(8, 40);
            }

			
            // Pulses the new-items badge: num3 follows a sine of about one cycle per second, the
            // scale runs between 0.8 and 1.0, and the red overlay's alpha is (sin + 1) / 2.
            Color color = GUI.color;
            float num3 = (float)Math.Sin((double)(Time.realtimeSinceStartup * 6.28f));
            float num4 = num3 * 0.1f + 0.9f;
            Vector2 v2Center = new Vector2(rect.xMin + 70f, (rect.yMin + rect.yMax) * 0.5f - 10f);
            Vector2 v2Scale = new Vector2(rect.width * num4, rect.height * num4);
            Rect position = new Rect(v2Center.x - v2Scale.x * 0.5f, v2Center.y - v2Scale.y * 0.5f, v2Scale.x, v2Scale.y);
            if (AutoSaveManager.Instance.GotNewItems)
            {
                Color white = UnityEngine.Color.white;
                PlatformUtility.GUI_Label(position, ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NEW_ITEM), mrefBadgerStyle);
                white = UnityEngine.Color.red;
                white.a = (num3 + 1f) / 2f;
                GUI.color = white;
                PlatformUtility.GUI_Label(position, ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NEW_ITEM), mrefBadgerStyle);
                GUI.color = color;
            }
        }

        /// <summary>
        /// Draws the level page view: main menu art while any of it is still within two pages, the
        /// page overlay one page to the right, the level items and, when present, the scroll
        /// indicator. The main menu buttons are added only while on or near the main menu, and the
        /// back button once the strip is at or beyond page 1.
        /// </summary>
        private void RenderLevelSelectionScreen()
        {
            if (currentOffset + dragOffset != 0 && currentOffset + dragOffset != mfTargetOffset)
            {
                DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "CurrentOffset: " + (currentOffset + dragOffset) + " TargetOffset: " + mfTargetOffset);
            }
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu, ScaleMode.StretchToFill);
            // The main menu art is drawn only while currentOffset + dragOffset is above -1536.
            if (currentOffset + dragOffset + offDistance * 2 > 0)
            {
                tmpRect.x = currentOffset + dragOffset;
                tmpRect.y = 1024f - m2MainMenuOverlayTextureSize.y;
                tmpRect.width = fPageWidth;
                tmpRect.height = m2MainMenuOverlayTextureSize.y;
				PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, new Rect(mCentipedeLogoRect.x + ((currentOffset + dragOffset) > 0 ? 0 : (currentOffset + dragOffset)), mCentipedeLogoRect.y, mCentipedeLogoRect.width, mCentipedeLogoRect.height), 4);
				PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, new Rect(mLanlevexMoregameLogoRect.x + ((currentOffset + dragOffset) > 0 ? 0 : (currentOffset + dragOffset)), mLanlevexMoregameLogoRect.y, mLanlevexMoregameLogoRect.width, mLanlevexMoregameLogoRect.height), 3);
				PlatformUtility.GUI_DrawTexture(tmpRect, (Texture)aTextureMainMenu_OverlayBg, new Rect(0f, 0f, 1f, 0.9f));
                PlatformUtility.GUI_DrawTexture(tmpRect, (Texture)aTextureMainMenu_Overlay);
            }
            PlatformUtility.GUI_DrawTexture(new Rect((float)((int)((float)currentOffset + dragOffset) + offDistance), 1024f - m2MainMenuOverlayTextureSize.y,fPageWidth,m2MainMenuOverlayTextureSize.y), (Texture)aTextureMainMenu_OverlayBg2, new Rect(0f, 0f, 1f, 0.9f));
            RenderLevelItems();
            v2TempVector2.x = (v2TempVector2.y = 0f);
            if (lScrollIndicator != null)
            {
                lScrollIndicator.OnDraw(fullscreenRect, v2TempVector2);
            }
            // Keeps the title and gnome selector attached to page 1 and draws the main menu
            // buttons while the strip is still between page 1 and the menu; further right, the
            // title and selector stay fixed at the screen origin.
            if (mUIStatemanager.GetCurrentState() == 4 || (iCurrentPageIdx == 1 && (float)currentOffset + dragOffset > (float)(-offDistance)))
            {
                v2TempVector2.x = (float)currentOffset + dragOffset + offDistance;
                v2TempVector2.y = 0f;
                if (lGnomeSelectorLayer != null)
                {
                    lGnomeSelectorLayer.GUI_DrawScreen(v2TempVector2);
                }
                RenderLevelSelectTitle(v2TempVector2);
                RenderMainMenuItems();
            }
            else
            {
                if (lGnomeSelectorLayer != null)
                {
                    lGnomeSelectorLayer.GUI_DrawScreen(v2TempVector2);
                }
                RenderLevelSelectTitle(v2TempVector2);
            }
            // The back button appears once the strip reaches page 1's offset of -768 or beyond.
            if ((float)currentOffset + dragOffset <= (float)(-offDistance))
            {
                RenderCommonBackButton(4);
            }
            RenderFadingIn();
        }

        private GUIStyle refGameStateTextStyle
        {
            get
            {
                if (null == _mrefGameStateTextFont)
                {
                    _mrefGameStateTextFont = PlatformUtility.LoadFont(16, 40, 48);
                }
                if (_mrefGameStateTextStyle == null)
                {
                    _mrefGameStateTextStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
                    _mrefGameStateTextStyle.alignment = TextAnchor.MiddleCenter;
                    _mrefGameStateTextStyle.wordWrap = false;
                    _mrefGameStateTextStyle.font = _mrefGameStateTextFont;
                }
                return _mrefGameStateTextStyle;
            }
        }

        private GUIStyle refBluePageNumberStyle
        {
            get
            {
                if (_mrefBluePageNumberStyle == null)
                {
                    _mrefBluePageNumberStyle = new GUIStyle(GUI.skin.GetStyle("LevelNameTitle"));
                    _mrefBluePageNumberStyle.font = PlatformUtility.LoadFont(10, 16, 40);
                    _mrefBluePageNumberStyle.normal.textColor = Color.blue;
                    _mrefBluePageNumberStyle.alignment = TextAnchor.MiddleLeft;
                }
                return _mrefBluePageNumberStyle;
            }
        }

        /// <summary>
        /// Draws the title twice, grey and then white shifted 2 units up-left, to give a drop
        /// shadow.
        /// </summary>
        private void RenderLevelSelectTitle(Vector2 v2Offset)
        {
            tmpRect.x = 50f + v2Offset.x;
            tmpRect.y = 0f;
            tmpRect.width = 384f;
            tmpRect.height = fTitleHeight;
            refGameStateTextStyle.normal.textColor = Color.gray;
            PlatformUtility.GUI_Label(tmpRect, STR_LEVEL_SELECT, refGameStateTextStyle);
            tmpRect.x -= 2f;
            tmpRect.y -= 2f;
            refGameStateTextStyle.normal.textColor = Color.white;
            PlatformUtility.GUI_Label(tmpRect, STR_LEVEL_SELECT, refGameStateTextStyle);
        }

        private void RenderInventoryScreen()
        {
        }

        private void RenderAssetsBundleLoading()
        {
        }

        private void RenderCompanyLogo()
        {
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, mCompanyLogoRect, 6);
        }

        private void RenderLanlevexLogo()
        {
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, mLanlevexLogoRect, 5);
        }

        private void RenderLanlevexLoginScreen()
        {
        }

        private void RenderLeaderBoardScreen()
        {
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureLeaderBoardScreenBG, ScaleMode.ScaleToFit);
        }

        private GUIStyle mrefSoundButtonStyle
        {
            get
            {
                if (_mrefSoundButtonStyle == null)
                {
                    _mrefSoundButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
                    _mrefSoundButtonStyle.font = PlatformUtility.LoadFont(10, 16, 40);
                }
                return _mrefSoundButtonStyle;
            }
        }

        /// <summary>
        /// Options screen. Rows are placed at fixed fractions of the options background, and their
        /// height is three quarters of a band computed from the space left below the title and
        /// above the back button.
        /// </summary>
        private void RenderHelpAndOptionsScreen()
        {
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu);
            PlatformUtility.GUI_DrawTexture(new Rect(0f, 1024f - m2MainMenuOverlayTextureSize.y, fPageWidth, m2MainMenuOverlayTextureSize.y),(Texture)aTextureMainMenu_OverlayBg2, new Rect(0f, 0f, 1f, 0.9f));
            PlatformUtility.GUI_DrawTexture(mOptionOverlayRect, (Texture)aOptionOverlayBG);
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, mCentipedeLogoRect, 4);
            float num = mfOptionTitleStartY;
            num += RenderCommonTitle(mfOptionTitleStartY, ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_HELP_OPTIONS));
            // For example, with a 40-high title: 1024 - 244.8 - 246 = 533.2 free, two thirds is
            // 355.5, split into 3 bands of 118.5, so each row is about 89 high.
            float num2 = 1024f - num - kBackbuttonRect.height;
            float num3 = num2 * 2f / 3f;
            float num4 = num3 / (float)(aOptionsMenuItems.Count + 1);
            num += num2 / 6f;
            num += num4 / 2f;
            for (int i = 0; i < aOptionsMenuItems.Count; i++)
            {
                MenuItem menuItem = aOptionsMenuItems[i];
                Rect rect = new Rect(224f, rOptionBGRect.y + rOptionBGRect.height * kOptionItemOffsetInTexture[i], 320f, num4 * 3f / 4f);
                switch (menuItem.meMenuItemType)
                {
                    case E_MenuItemType.E_MenuItemType_BUTTON:
                        if (PlatformUtility.IsSmallScreen())
                        {
                            rect.yMin += 60f;
                        }
                        if (PlatformUtility.GUI_Button(rect, menuItem.msTitle, mrefButtonStyle))
                        {
                            // Builds the layer for the target state before switching, so
                            // RenderCurrentScreen has a layer to draw when that state is 12, 13 or
                            // 14.
                            mCurrentLayer = UILayerFactory.Instance.CreateInstance(menuItem.nextState);
                            mUIStatemanager.SetNextState((int)menuItem.nextState);
                            AudioManager.Instance.PlayEffect("ButtonSelect");
                        }
                        break;
                    case E_MenuItemType.E_MenuItemType_SCROLLING_BAR:
                        {
                            tmpRect = rect;
                            if (PlatformUtility.IsSmallScreen())
                            {
                                tmpRect.yMin += 25f;
                            }
                            PlatformUtility.GUI_Label(tmpRect, menuItem.msTitle, mrefSoundOptionStyle);
                            if (!PlatformUtility.IsSmallScreen())
                            {
                                rect.yMin -= m2SoundBarTextureSize.y * 0.5f;
                            }
                            // Reads the current volume once; each button then steps it by 0.1 and
                            // clamps it to 0..1, writing back only when the value changed.
                            float num5 = AudioManager.Instance.SystemSoundVolume;
                            // The minus button sits just left of the bar: 244 - 50 - 20 = 174 on
                            // normal screens.
                            tmpRect.x = 244f - kStorePlusMinusSignSize - 20f;
                            tmpRect.y = rect.y + num4 * 0.25f;
                            tmpRect.width = kStorePlusMinusSignSize;
                            tmpRect.height = kStorePlusMinusSignSize;
                            mrefSoundButtonStyle.normal.background = aStoreMinusSignTexture;
                            mrefSoundButtonStyle.hover.background = aStoreMinusSignHighlightTexture;
                            mrefSoundButtonStyle.active.background = aStoreMinusSignHighlightTexture;
                            if (PlatformUtility.GUI_Button(tmpRect, string.Empty, mrefSoundButtonStyle))
                            {
                                if (num5 > 0f)
                                {
                                    num5 -= 0.1f;
                                }
                                if (num5 < 0f)
                                {
                                    num5 = 0f;
                                }
                                if (AudioManager.Instance.SystemSoundVolume != num5)
                                {
                                    AudioManager.Instance.SystemSoundVolume = num5;
                                }
                                AudioManager.Instance.PlayEffect("ButtonSelect");
                            }
                            tmpRect.x = 244f;
                            tmpRect.y = tmpRect.y + kStorePlusMinusSignSize / 2f - m2SoundBarTextureSize.y / 2f;
                            tmpRect.width = 280f;
                            tmpRect.height = m2SoundBarTextureSize.y;
                            PlatformUtility.GUI_DrawTexture(tmpRect, (Texture)aBarSoundTexture);
                            Color color = GUI.color;
                            GUI.color = aSoundBarColor;
                            // The filled part is the bar texture tinted and cut to 280 * volume;
                            // for example, volume 0.5 gives 140 units.
                            tmpRect.width = 280f * AudioManager.Instance.SystemSoundVolume;
                            PlatformUtility.GUI_NonGraphicalDrawTexture(tmpRect, (Texture)aBarSoundTexture);
                            GUI.color = color;
                            tmpRect.x = 544f;
                            tmpRect.y = rect.y + num4 * 0.25f;
                            tmpRect.width = kStorePlusMinusSignSize;
                            tmpRect.height = kStorePlusMinusSignSize;
                            mrefSoundButtonStyle.normal.background = aStorePlusSignTexture;
                            mrefSoundButtonStyle.hover.background = aStorePlusSignHighlightTexture;
                            mrefSoundButtonStyle.active.background = aStorePlusSignHighlightTexture;
                            if (PlatformUtility.GUI_Button(tmpRect, string.Empty, mrefSoundButtonStyle))
                            {
                                if (num5 < 1f)
                                {
                                    num5 += 0.1f;
                                }
                                if (num5 > 1f)
                                {
                                    num5 = 1f;
                                }
                                if (AudioManager.Instance.SystemSoundVolume != num5)
                                {
                                    AudioManager.Instance.SystemSoundVolume = num5;
                                }
                                AudioManager.Instance.PlayEffect("ButtonSelect");
                            }
                            break;
                        }
                }
                num += num4;
            }
            RenderCommonBackButton(4);
        }

        /// <summary>
        /// Profiles screen: draws the rope segments, the profile panels built in OnStateChanged,
        /// and the rope ends placed below the last panel.
        /// </summary>
        private void RenderAccountManagementScreen()
        {
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu);
            PlatformUtility.GUI_DrawTexture(new Rect(0f, 1024f - m2MainMenuOverlayTextureSize.y, fPageWidth, m2MainMenuOverlayTextureSize.y), (Texture)aTextureMainMenu_OverlayBg2, new Rect(0f, 0f, 1f, 0.9f));
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, mCentipedeLogoRect, 4);
            float num = mfOptionTitleStartY;
            num += RenderCommonTitle(mfOptionTitleStartY, "Profile");
            float num2 = 1024f - num - kBackbuttonRect.height;
            float num3 = num2 * 2f / 3f;
            float num4 = num3 / (float)(aOptionsMenuItems.Count + 1);
            num += num2 / 6f;
            num += num4 / 2f;
            // The start rope rects are changed temporarily to draw two 171-high segments stacked,
            // then their y and height are restored so the next frame starts from the same values.
            float height = aHangingRopeLeftStartRect.height;
            float y = aHangingRopeLeftStartRect.y;
            float height2 = 171f;
            aHangingRopeRightStartRect.height = height2;
            aHangingRopeLeftStartRect.height = height2;
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, aHangingRopeLeftStartRect, 7);
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, aHangingRopeRightStartRect, 7);
            aHangingRopeRightStartRect.y += 171f;
            aHangingRopeLeftStartRect.y = aHangingRopeRightStartRect.y;
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, aHangingRopeLeftStartRect, 7);
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, aHangingRopeRightStartRect, 7);
            height2 = y;
            aHangingRopeRightStartRect.y = height2;
            aHangingRopeLeftStartRect.y = height2;
            height2 = height;
            aHangingRopeRightStartRect.height = height2;
            aHangingRopeLeftStartRect.height = height2;
            foreach (UILayer profileLayer in profileLayers)
            {
                profileLayer.OnDraw(fullscreenRect, v2TempVector2);
            }

            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, aHangingRopeLeftEndRect, 0);
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, aHangingRopeRightEndRect, 0);
            RenderCommonBackButton(4);
        }

        private GUIStyle mrefSoundOptionStyle
        {
            get
            {
                if (_mrefSoundOptionStyle == null)
                {
                    _mrefSoundOptionStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
                    _mrefSoundOptionStyle.font = PlatformUtility.LoadFont(12, 30, 40);
                    _mrefSoundOptionStyle.normal.textColor = new UnityEngine.Color(117f / 255f, 26f / 255f, 0f);
                    _mrefSoundOptionStyle.alignment = TextAnchor.UpperCenter;
                }
                return _mrefSoundOptionStyle;
            }
        }

        private GUIStyle mrefButtonStyle
        {
            get
            {
                if (_mrefButtonStyle == null)
                {
                    _mrefButtonStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
                    _mrefButtonStyle.font = PlatformUtility.LoadFont(12, 30, 40);
                    _mrefButtonStyle.normal.background = CommonData.get1x1TextureNoAlpha();
                    _mrefButtonStyle.normal.textColor = new UnityEngine.Color(117f / 255f, 26f / 255f, 0f);
                    _mrefButtonStyle.active.background = CommonData.get1x1TextureNoAlpha();
                    _mrefButtonStyle.active.textColor = Color.red;
                    _mrefButtonStyle.alignment = TextAnchor.MiddleCenter;
                }
                return _mrefButtonStyle;
            }
        }

        private GUIStyle mrefMenuTitleStyle
        {
            get
            {
                if (_mrefMenuTitleStyle == null)
                {
                    _mrefMenuTitleStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
                    _mrefMenuTitleStyle.font = PlatformUtility.LoadFont(20, 30, 40);
                }
                return _mrefMenuTitleStyle;
            }
        }

        /// <summary>
        /// Draws a screen title with a 1-unit grey shadow across the full page width and returns
        /// its height in layout units, which callers add to their running y.
        /// </summary>
        private float RenderCommonTitle(float startY, string lsScreenTitle)
        {
        	 Vector2 minTitleSize = mrefMenuTitleStyle.CalcSize(new GUIContent(lsScreenTitle));

           	// CalcSize measures in screen units; the size is converted back to layout units before
           	// it is used in the layout.
           	PlatformUtility.GetOriginScreenVector(ref minTitleSize);
            tmpRect.x = -1f;
            tmpRect.y = startY - 1f;
            tmpRect.width = fPageWidth;
            tmpRect.height = minTitleSize.y;
            mrefMenuTitleStyle.normal.textColor = Color.gray;
            PlatformUtility.GUI_Label(tmpRect, lsScreenTitle, mrefMenuTitleStyle);
            tmpRect.x += 1f;
            tmpRect.y += 1f;
            mrefMenuTitleStyle.normal.textColor = Color.white;
            PlatformUtility.GUI_Label(tmpRect, lsScreenTitle, mrefMenuTitleStyle);
            return minTitleSize.y;
        }

        /// <summary>
        /// The store draws the background except while its editor pops out to the game. During the
        /// editor's transition it also draws whichever screen lies underneath (level page or main
        /// menu, chosen by currentOffset) with menu touches disabled.
        /// </summary>
        private void RenderStoreScreen()
        {
            if (lGnomeInventoryEditor == null || !lGnomeInventoryEditor.IsInPopingOutToGameState())
            {
                PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu);
            }
            if (lGnomeInventoryEditor != null)
            {
                if (!lGnomeInventoryEditor.IsInNormalState() && !lGnomeInventoryEditor.IsInPopingOutToGameState())
                {
                    if (currentOffset != 0)
                    {
                        mTouchRegion.Disable();
                    	RenderLevelSelectionScreen();
                    }
                    else
                    {
                    	mTouchRegion.Disable();
                       	RenderMainMenu();
                    }
                }
                v2TempVector2.x = (v2TempVector2.y = 0f);
                lGnomeInventoryEditor.GUI_DrawScreen(v2TempVector2);
            }
        }

        /// <summary>
        /// Draws the back sign and its button, which also responds to the Android Escape key.
        /// States 10 to 14 destroy any sub-screen layer; state 16 resets the whole strip to the
        /// main menu unless a dialog is open; every case then moves to nextState.
        /// </summary>
        private void RenderCommonBackButton(int nextState)
        {
            PlatformUtility.GUI_DrawTexture(kBackbuttonBackgroundRect, (Texture)aBackSignTexture);
            // While the store editor is not in its normal state, only the sign is drawn and the
            // button is inactive.
            if (lGnomeInventoryEditor != null && !lGnomeInventoryEditor.IsInNormalState())
            {
                return;
            }
            // A new style is built on every call, each frame the back button is shown.
            GUIStyle gUIStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemTitle"));
            gUIStyle.font = PlatformUtility.LoadFont(10, 20, 40);
            Vector2 v2RotateCenter = new Vector2(kBackbuttonRect.x + kBackbuttonRect.width / 2f, kBackbuttonRect.y + kBackbuttonRect.height / 2f);
            // Rotated by -3.5 degrees around the button centre; the matching rotation at the end
            // of the method restores GUI.matrix on every path.
            GUIUtility.RotateAroundPivot(-3.5f, v2RotateCenter);
            gUIStyle.normal.textColor = new UnityEngine.Color(117f / 255f, 26f / 255f, 0f);
            gUIStyle.normal.background = CommonData.get1x1TextureNoAlpha();
            gUIStyle.active.textColor = new Color(1f, 0f, 0f);
            gUIStyle.active.background = CommonData.get1x1TextureNoAlpha();
            if (PlatformUtility.IsSmallScreen())
            {
                gUIStyle.contentOffset = new Vector2(0f, 12f);
            }
            GUI.depth = 0;
            if (PlatformUtility.GUI_Button(kBackbuttonRect, tBackText, gUIStyle) || ((Application.platform == RuntimePlatform.Android) && Input.GetKeyUp(KeyCode.Escape)))
            {
                AudioManager.Instance.PlayEffect("ButtonSelect");
                switch (mUIStatemanager.GetCurrentState())
                {
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        if (mCurrentLayer != null)
                        {
                            mCurrentLayer.OnDestroy();
                            mCurrentLayer = null;
                        }
                        mUIStatemanager.SetNextState(nextState);
                        break;
                    // From a level page, the strip jumps straight back to offset 0 and page 0
                    // without animating, and touches stay disabled until state 4 enables them
                    // again.
                    case 16:
                        {
                            if (lWarningDialog != null)
                            {
                                break;
                            }
                            if (lMissionUnlockInfoLayer != null)
                            {
                                break;
                            }
                            AudioManager.Instance.PlayEffect(button1sound);
                            mbInTransmit = false;
                            currentOffset = 0;
                            nextPage = 0;
                            dragOffset = 0;
                            mfTargetOffset = 0;
                            iCurrentPageIdx = 0;
                            mbIsDragging = false;
                            mTouchRegion.Disable();
                            DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "TransitNeeded: target is: " + mfTargetOffset);
                            mUIStatemanager.SetNextState(nextState);
                            break;
                        }
                    default:
                        mUIStatemanager.SetNextState(nextState);
                        break;
                }
            }
            GUIUtility.RotateAroundPivot(3.5f, v2RotateCenter);
        }

        /// <summary>
        /// Renders a sub screen (states 12 to 14) by handing mCurrentLayer the area between the
        /// title and the back button; the back button returns to the options screen. mCurrentLayer
        /// must be a CommonFEUILayer.
        /// </summary>
        private void RenderCurrentScreen()
        {
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu);
            PlatformUtility.GUI_DrawTexture(new Rect(0f, 1024f - m2MainMenuOverlayTextureSize.y, fPageWidth, m2MainMenuOverlayTextureSize.y),(Texture)aTextureMainMenu_OverlayBg2, new Rect(0f, 0f, 1f, 0.9f));
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, mCentipedeLogoRect, 4);
            float num = mfOptionTitleStartY;
            num += RenderCommonTitle(mfOptionTitleStartY, ((CommonFEUILayer)mCurrentLayer).GetTitle());
            float num2 = 1024f - num - kBackbuttonRect.height;
            float height = num2;
            float num3 = height / (float)(aOptionsMenuItems.Count + 1);
            mCurrentLayer.OnDraw(new Rect(0f, num, fPageWidth, height), default(Vector2));
            RenderCommonBackButton(10);
        }

        private void RenderCreditScreen()
        {
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu);
            float num = mfContentStartY;
            num += RenderCommonTitle(mfContentStartY, "Credits");
            RenderCommonBackButton(10);
        }

        private void RenderAchievementScreen()
        {
			
            PlatformUtility.GUI_DrawTexture(fullscreenRect, (Texture)aTextureMainMenu, ScaleMode.StretchToFill);

            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, mrAchievementTopRect, 1);

            // Tiles 63-high rows from y = 308 down the page; with 1024 high that is 12 rows, the
            // last one starting at 1001.
            for (float num = mrAchievementTopRect.height; num < 1024f; num += 63f)
            {
                PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, new UnityEngine.Rect(0f, num, fPageWidth, 63f), 15);
            }
            lAchievementLeadboardsScreenLayer.GUI_DrawScreen(default(UnityEngine.Vector2));

        }

        private void RenderLoadingScreen()
        {
        }

        /// <summary>
        /// Per-frame logic for the current state, held off until 0.2 seconds after a state change;
        /// states with nothing to do fall through the switch.
        /// </summary>
        private void ProcessGameStates()
        {
            int currentState = mUIStatemanager.GetCurrentState();
            if (mUIStatemanager.mfStateTimer < 0.2f)
            {
                return;
            }
            switch (currentState)
            {
                case 1:
                    ProcessCompanyLogo();
                    break;
                case 2:
                    ProcessLanlevexLogo();
                    break;
                case 3:
                    break;
                case 4:
                    ProcessMainMenu();
                    break;
                case 16:
                    ProcessLevelSelectionScreen();
                    break;
                case 8:
                    ProcessLeaderBoardScreen();
                    break;
                case 10:
                    ProcessHelpAndOptionsScreen();
                    break;
                case 11:
                    ProcessAccountManagementScreen();
                    break;
                case 5:
                    ProcessAchievementScreen();
                    break;
                case 6:
                    ProcessStoreScreen();
                    break;
                case 7:
                    ProcessInventoryScreen();
                    break;
                case 12:
                case 13:
                case 14:
                    ProcessCurrentScreen();
                    break;
                case 18:
                    break;
            }
        }

        /// <summary>
        /// Chooses what OnGUI draws for each state; states without a case draw nothing.
        /// </summary>
        private void RenderGameStates()
        {
            int currentState = mUIStatemanager.GetCurrentState();
            switch (currentState)
            {
                case 0:
                    RenderAssetsBundleLoading();
                    break;
                case 1:
                    RenderCompanyLogo();
                    break;
                case 2:
                    RenderLanlevexLogo();
                    break;
                case 3:
                    RenderLanlevexLoginScreen();
                    break;
                case 4:
                    RenderMainMenu();
                    break;
                case 16:
                    RenderLevelSelectionScreen();
                    break;
                case 8:
                    RenderLeaderBoardScreen();
                    break;
                case 10:
                    RenderHelpAndOptionsScreen();
                    break;
                case 11:
                    RenderAccountManagementScreen();
                    break;
                case 6:
                    RenderStoreScreen();
                    break;
                case 5:
                    {
                        // Creates the achievement layer if none exists, so drawing never reaches a
                        // null layer even before OnStateChanged has built one.
                        if (lAchievementLeadboardsScreenLayer == null)
                        {
                            lAchievementLeadboardsScreenLayer = new AchievementLeadboardsScreenLayer();
                            lAchievementLeadboardsScreenLayer.EndDialog += OnMainMenuSubScreenClose;
                        }
                        RenderAchievementScreen();
                        break;
                    }
                case 7:
                    RenderInventoryScreen();
                    break;
                case 12:
                case 13:
                case 14:
                    RenderCurrentScreen();
                    break;
                case 18:
                    break;
            }
        }

        /// <summary>
        /// Ends the logo after 3 seconds, or after 0.5 seconds on a single touch or a mouse press,
        /// then goes to the main menu (state 4).
        /// </summary>
        private void ProcessCompanyLogo()
        {
            fSplashScreenTimer += Time.deltaTime;
            if (fSplashScreenTimer > 3f || (fSplashScreenTimer > 0.5f && (Input.touchCount == 1 || Input.GetMouseButtonDown(0))))
            {
                fSplashScreenTimer = 0f;
                mUIStatemanager.SetNextState(4);
            }
        }

        /// <summary>
        /// First splash state; on exit it initialises the save data, resets paging to the main menu
        /// and moves to the other logo state (1).
        /// </summary>
        private void ProcessLanlevexLogo()
        {
            fSplashScreenTimer += Time.deltaTime;
            if (fSplashScreenTimer > 3f || (fSplashScreenTimer > 0.5f && (Input.touchCount == 1 || Input.GetMouseButtonDown(0))))
            {
                AutoSaveManager.Instance.Init();
                iCurrentPageIndex = 0;
                fSplashScreenTimer = 0f;
                mfTargetOffset = 0;
                mUIStatemanager.SetNextState(1);
            }
        }

        /// <summary>
        /// Advances the slide animation by getOffsetForFrame pixels and snaps to the target when
        /// closer than one step; on arrival at a page above 0 it switches to the level page state.
        /// On Android, Escape quits the app.
        /// </summary>
        private void ProcessMainMenu()
        {
        	int num = getOffsetForFrame();
            if (mbInTransmit)
            {
                if ((float)mfTargetOffset < (float)currentOffset)
                {
                    if ((float)currentOffset - mfTargetOffset > (float)num)
                    {
                        currentOffset -= num;
                    }
                    else
                    {
                        currentOffset = mfTargetOffset;
                    }
                }
                else if (mfTargetOffset - currentOffset > num)
                {
                    currentOffset += num;
                }
                else
                {
                    currentOffset = mfTargetOffset;
                }
                if ((float)currentOffset == (float)mfTargetOffset)
                {
                    iCurrentPageIndex = nextPage;
                    mbInTransmit = false;
                    if (iCurrentPageIndex > 0)
                    {
                        mUIStatemanager.SetNextState(16);
                    }
                }
            }
            if ((Application.platform == RuntimePlatform.Android) && Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Same slide stepping as the main menu, except that arrival also re-enables touches and
        /// the gnome selector, and arriving at page 0 returns to the main menu. Skipped while an
        /// inventory popup is flagged.
        /// </summary>
        private void ProcessLevelSelectionScreen()
        {
            if (!mbInPopupInventory)
            {
                int getOffsetForFrame = this.getOffsetForFrame();
                if (this.mbInTransmit)
                {
                    if (((float)this.mfTargetOffset) < ((float)this.currentOffset))
                    {
                        if ((((float)this.currentOffset) - ((float)this.mfTargetOffset)) > getOffsetForFrame)
                        {
                            this.currentOffset -= getOffsetForFrame;
                        }
                        else
                        {
                            this.currentOffset = this.mfTargetOffset;
                        }
                    }
                    else if ((((float)this.mfTargetOffset) - ((float)this.currentOffset)) > getOffsetForFrame)
                    {
                        this.currentOffset += getOffsetForFrame;
                    }
                    else
                    {
                        this.currentOffset = this.mfTargetOffset;
                    }
                    if (((float)this.mfTargetOffset) == ((float)this.currentOffset))
                    {
                        this.iCurrentPageIndex = this.nextPage;
                        this.currentOffset = this.mfTargetOffset;
                        this.mbInTransmit = false;
                        if (this.lGnomeSelectorLayer != null)
                        {
                            this.lGnomeSelectorLayer.Enable();
                        }
                        this.mTouchRegion.Enable();
                        if (this.iCurrentPageIndex <= 0)
                        {
                            this.mUIStatemanager.SetNextState(4);
                        }
                    }
                    
                }
				
				// A double tap in raw screen pixels with x above 668 and y below 100 unlocks every
				// level; Touch.position starts at the bottom-left, so this area is near the
				// bottom-right corner.
				if (UnityEngine.Input.touchCount >= 1) 
		    	{
			        UnityEngine.Touch theTouch = UnityEngine.Input.GetTouch(0);
			        if (theTouch.tapCount == 2) 
			        {
			          if (theTouch.position.x > 668f) 
			          {
			            if (theTouch.position.y < 100) 
			            {
			              // right corner - unlock all mode
			              AutoSaveManager.Instance.unlockAllLevels();
			            }					
			          }
			        }
		
				}
            }
            if (lGnomeSelectorLayer != null)
            {
                lGnomeSelectorLayer.OnProcess();
            }
        }

        /// <summary>
        /// If the store was closed to start a game and a level is buffered, the game starts;
        /// otherwise the buffer is cleared and the view returns to wherever the strip is, a level
        /// page when currentOffset is not 0.
        /// </summary>
        public void OnStoreScreenClosed(object sender, EventArgs e)
        {
            StoreCloseEventArgs storeCloseEventArgs = (StoreCloseEventArgs)e;
            if (storeCloseEventArgs.StartGame && miCurrentLevelBuffer >= 0 && miCurrentEnvironmentBuffer >= 0)
            {
                OnGameStarting();
            }
            else
            {
                miCurrentLevelBuffer = (miCurrentEnvironmentBuffer = -1);
                if (currentOffset != 0)
                {
                    mUIStatemanager.SetNextState(16);
                }
                else
                {
                    mUIStatemanager.SetNextState(4);
                }
            }
        }

        public void OnInventoryOpen(object sender, EventArgs e)
        {
        }

        public void OnInventoryClose(object sender, EventArgs e)
        {
        }

        private void ProcessLoadingScreen()
        {
        }

        private void ProcessLeaderBoardScreen()
        {
        }

        private void ProcessHelpAndOptionsScreen()
        {
        }

        private void ProcessAccountManagementScreen()
        {
        }

        /// <summary>
        /// Forwards per-frame processing to the sub screen layer opened from the options menu, if
        /// one exists.
        /// </summary>
        private void ProcessCurrentScreen()
        {
            if (mCurrentLayer != null)
            {
                mCurrentLayer.OnProcess();
            }
        }

        private void ProcessAchievementScreen()
        {
            lAchievementLeadboardsScreenLayer.OnProcess();
        }

        private void ProcessInventoryScreen()
        {
        }

        private void ProcessStoreScreen()
        {
            if (lGnomeInventoryEditor != null)
            {
                lGnomeInventoryEditor.OnProcess();
            }
        }

        /// <summary>
        /// Runs before StateManager leaves the current state: destroys the achievement layer, the
        /// store editor or the profile panels, or disables the level page input, depending on the
        /// state being left, then snaps the strip to a whole page.
        /// </summary>
        public void OnBeforeStateChange(object sender, EventArgs e)
        {
            int currentState = mUIStatemanager.GetCurrentState();
            switch (currentState)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 16:
                    break;
                case 5:
                    // Assumes the layer exists when leaving state 5; RenderGameStates or
                    // OnStateChanged creates it.
                    lAchievementLeadboardsScreenLayer.EndDialog -= OnMainMenuSubScreenClose;
                    lAchievementLeadboardsScreenLayer.Destroy();
                    lAchievementLeadboardsScreenLayer = null;
                    break;
                case 8:
                    break;
                case 10:
                    setLocalScreenEnabled(false);
                    break;
                case 6:
                    lGnomeInventoryEditor.StoreClosed -= OnStoreScreenClosed;
                    lGnomeInventoryEditor.OnDestroy();
                    lGnomeInventoryEditor = null;
                    break;
                case 11:
                    foreach (UILayer profileLayer in profileLayers)
                    {
                        profileLayer.OnDestroy();
                    }
                    profileLayers.Clear();
                    break;
                case 12:
                case 13:
                case 14:
                    break;
                case 18:
                    break;
            }
            // If the visible offset is not a whole page (for example -900 % 768 = -132), the strip
            // jumps to nextPage's offset and any drag or animation is dropped.
            if ((currentOffset + dragOffset) % offDistance != 0)
            {
                currentOffset = nextPage * -offDistance;
                dragOffset = 0;
                mbInTransmit = false;
            }
        }

        /// <summary>
        /// Runs after the state has changed: plays the transition sound, sets up the screen being
        /// entered, and disables menu touches when leaving the main menu or the level pages for any
        /// other state.
        /// </summary>
        public void OnStateChanged(object sender, EventArgs e)
        {
            int num = mUIStatemanager.GetCurrentState();

            switch (num)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    AudioManager.Instance.PlayMusic(backgroundMusic);
                    // On entering the main menu with OpenFeint online, achievements are synced
                    // once if not yet synced and the user is marked as logged in.
                    if (OpenFeint.isOnline)
				    {
				      if (!AutoSaveManager.Instance.isSyncedWithSocialServer())
				      {
				        AutoSaveManager.Instance.SyncAchievementWithSocialServer();
				      }
				      
				      bUserLoggedIn = true;
				    }
                    
                    // The install event is sent once ever, as recorded in the save data; the
                    // launch event is sent once per process.
                    if (!sFlurryMessageForLaunchSent)
				    {
				      if (!AutoSaveManager.Instance.isFlurryInstallMessageSent())
				      {
				        FlurryManager.SendInstall(DateTime.Now);
				        AutoSaveManager.Instance.FlurryInstallMessageSent();
				      }
				      
				      FlurryManager.SendLaunch(DateTime.Now);
				      sFlurryMessageForLaunchSent = true;
				    }
                    
                    mTouchRegion.Enable();
                    mbInPopupInventory = false;
                    if (lGnomeSelectorLayer != null)
                    {
                        lGnomeSelectorLayer.Disable();
                    }
                    break;
                case 16:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    AudioManager.Instance.PlayMusic(backgroundMusic);
                    mTouchRegion.Enable();
                    mbInPopupInventory = false;
                    if (lGnomeSelectorLayer != null)
                    {
                        lGnomeSelectorLayer.Enable();
                    }
                    foreach (LevelItemLayer level in levelList)
                    {
                    	level.Enable();
                    }
                    break;
                case 8:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    break;
                case 10:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    break;
                case 6:
                    // The store editor receives the buffered level, which is -1 when the store was
                    // opened from the main menu.
                    lGnomeInventoryEditor = new GnomeInventoryEditor(miCurrentLevelBuffer, miCurrentEnvironmentBuffer);
                    lGnomeInventoryEditor.StoreClosed += OnStoreScreenClosed;
                    break;
                // Builds one profile panel per entry, 148 units apart (150 high with 2 units of
                // overlap) starting at y 300, so three panels start at 300, 448 and 596 and the
                // rope ends go at 744.
                case 11:
                    {
                        AudioManager.Instance.PlayEffect(transitionEffect);
                        float num2 = 300f;
                        float profileItemPanelTextureHeight = kProfileItemPanelTextureHeight;
                        for (int i = 0; i < aAccountManagementMenuItems.Count; i++)
                        {
                            MenuItem menuItem = aAccountManagementMenuItems[i];
                            Rect rectInRealScreenSize = new Rect(34f, num2, 700f, profileItemPanelTextureHeight);
                            EventHandler eventHandler = null;
                            // The handler is chosen by index: panel 0 is Facebook, 1 is Twitter
                            // and 2 is OpenFeint, independent of the order of the menu item
                            // entries.
                            switch (i)
                            {
                                case 0:
                                    eventHandler = OnFacebookLogin;
                                    break;
                                case 1:
                                    eventHandler = OnTwitterLogin;
                                    break;
                                case 2:
                                    eventHandler = OnOpenFeintLogin;
                                    break;
                            }
                            ProfileItemLayer item = new ProfileItemLayer((E_Profile_Type)i, rectInRealScreenSize, eventHandler, this);
                            if (i == 2)
                            {
                                 item.description = string.Empty;
                            }
                            profileLayers.Add(item);
                            num2 += profileItemPanelTextureHeight - 2f;
                        }
                        aHangingRopeLeftEndRect = new UnityEngine.Rect(aHangingRopeLeftStartRect.x, num2, mv2EndRopeTextureSize.x, mv2EndRopeTextureSize.y);
            			aHangingRopeRightEndRect = new UnityEngine.Rect(aHangingRopeRightStartRect.x, num2, mv2EndRopeTextureSize.x, mv2EndRopeTextureSize.y);
                        break;
                    }
                case 12:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    break;
                case 7:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    if (lGnomeSelectorLayer != null)
                    {
                        lGnomeSelectorLayer.Disable();
                    }
                    break;
                case 5:
                    AudioManager.Instance.PlayEffect(transitionEffect);
                    lAchievementLeadboardsScreenLayer = new AchievementLeadboardsScreenLayer();
                    lAchievementLeadboardsScreenLayer.EndDialog += OnMainMenuSubScreenClose;
                    break;
                case 18:
                    break;
            }
            // Touch input for the strip is kept only while moving between the main menu (4) and
            // the level pages (16).
            int previousState = mUIStatemanager.GetPreviousState();
            if (previousState == 4 || previousState == 16)
            {
                if (num != 4 && num != 16)
                {
                    mTouchRegion.Disable();
                }
            }
        }

        /// <summary>
        /// Toggles the Facebook session: logs in when no valid session exists, otherwise logs out.
        /// </summary>
        public void OnFacebookLogin(object sender, EventArgs e)
		{
			DebugLogger.DEBUG_INFO("OnFacebookLogin");
		   	{
		   		if(!FacebookAndroid.isSessionValid())
				{
					FacebookAndroid.login();
				}
				else
				{
					FacebookAndroid.logout();
				}
		   	}
		}
		
		/// <summary>
		/// Called by the Facebook manager after a successful login; records it in the save data.
		/// </summary>
		private static void OnFacebookUserLoggedIn()
		{
			AutoSaveManager.Instance.loginFacebook();
		}
		
		/// <summary>
		/// On facebook user logged in.
		/// </summary>
		/// <param name='userNameStrings'>
		/// User name strings.
		/// </param>
		/// <param name='_object'>
		/// Object.
		/// </param>
		private static void OnFacebookUserLoggedInNameCheckingFinished(string userNameStrings, object _object)
		{
			DebugLogger.DEBUG_INFO("On OnFacebookUserLoggedInNameCheckingFinished: " + userNameStrings + " and object: " + _object.ToString());
		}
		
		/// <summary>
		/// On facebook user logged out.
		/// </summary>
		private static void OnFacebookUserLoggedOut()
		{
		}
		
		/// <summary>
		/// Toggles Twitter in the same way: shows the login dialog when logged out, otherwise logs
		/// out.
		/// </summary>
		public void OnTwitterLogin(object sender, EventArgs e)
		{
			DebugLogger.DEBUG_INFO("OnTwitterLogin");
		   	{
		   		if(!TwitterAndroid.isLoggedIn())
		   		{
		   			TwitterAndroid.showLoginDialog();
		   		}
		   		else
		   		{
		   			TwitterAndroid.logout();
		   		}
		   	}
		}
		
		/// <summary>
		/// The error message argument is not inspected; any call is recorded as a Twitter login.
		/// </summary>
		private static void OnTwitterUserLoggedIn(string _sErrorMessage)
		{
			AutoSaveManager.Instance.loginTwitter();
		}
		
		private static void OnTwitterUserLoggedOut()
		{
		}
		
		/// <summary>
		/// The OpenFeint panel only opens the OpenFeint dashboard; login state changes arrive
		/// through the static OpenFeint handlers.
		/// </summary>
		public void OnOpenFeintLogin(object sender, EventArgs e)
		{
			DebugLogger.DEBUG_INFO("OnOpenFeintLogin");
		    DebugLogger.DEBUG_INFO("(Iphone)Opening openfeint dashboard...");
		    OpenFeint.LaunchDashboard();
		}
		
		public static Boolean isUserLoggedInToOpenFeint()
		{
			return OpenFeint.isUserLoggedInToOpenFeint();
		}
		
		public static void StartLoggoinInToOpenFeint()
		{
		}
		
		/// <summary>
		/// Message sent when the user succeeds logging in
		/// </summary>
		/// <param name="userId"></param>
		private static void OnOpenFeintUserLoggedIn(string userId)
        {
			// Marks the user as logged in, drops cached leaderboard data so it is fetched again,
			// uploads achievements, records the login and then notifies subscribers of
			// OpenFeintUserLoggedIn.
			bUserLoggedIn = true;
			
			LeadboardsLayer.ClearBufferredLeadboardState();
			AutoSaveManager.Instance.uploadAchievementsToSocialServer();
			AutoSaveManager.Instance.loginOpenFeint();
			
			if (OpenFeintUserLoggedIn != null)
            {
                OpenFeintUserLoggedIn(null, new EventArgs());
            }
        }
        
		/// <summary>
		/// Message sent when the user logs out
		/// </summary>
		/// <param name="userId"></param>
        private static void OnOpenFeintUserLoggedOut(string userId)
        {
			LeadboardsLayer.ClearBufferredLeadboardState();
			bUserLoggedIn = false;
        }
        
        public static void OnGameCenterLogin(object sender, EventArgs e)
		{
		}
        
        /// <summary>
        /// Tells every level item to unlock all of its environments.
        /// </summary>
        public void OnUnlockAllLevel()
        {
            for (int i = 0; i < levelList.Count; i++)
            {
                LevelItemLayer level = (LevelItemLayer)levelList[i];
                level.unlockAllEnvs();
            }
        }
        
		/// <summary>
		/// Called by EventsManager for the no-ads purchase event: removes the banner and stops
		/// listening, so the handler runs at most once per registration.
		/// </summary>
		public void HandleEvent(EventArgs arg)
		{
			GameObject gomopub  = GameObject.Find("MoPubManager");
			
			if(gomopub != null)
			{
				Destroy(gomopub);
			}
			
			MoPubAndroid.hideBanner(true);
			MoPubAndroid.destroyBanner();
			
			EventsManager.Instance.RemoveListener(this);
		}
        
        /// <summary>
        /// Unsubscribes from StateManager and EventsManager, destroys the owned layers and the
        /// runtime box texture, drops the references to textures, styles and strings, and asks
        /// Unity and the GC to free unused assets. The EventsManager removal uses the same ads-free
        /// check as the registration.
        /// </summary>
        public void OnDestroy()
        {
            mUIStatemanager.HandleBeforeStateChange -= OnBeforeStateChange;
            mUIStatemanager.HandleStateChanged -= OnStateChanged;
            if(!AutoSaveManager.Instance.isAppAdsFree())
			{
				EventsManager.Instance.RemoveListener(this);
			}
            if (lScrollIndicator != null)
            {
                lScrollIndicator.OnDestroy();
                lScrollIndicator = null;
            }
            CloseWarningDialog();
            lVersionNumberlayer = null;
            PlatformUtility.ReleaseTextureFromAtlas(E_ATLAS_TYPES.E_ATLAS_FE);
            aTextureCommonScreenBG = null;
            aTextureMainMenu = null;
            aTextureMainMenu_OverlayBg2 = null;
            aTextureMainMenu_OverlayBg = null;
            aTextureMainMenu_Overlay = null;
            aTextureLevelSelectionScreenBG = null;
            aTextureStoreScreenBG = null;
            aTextureLeaderBoardScreenBG = null;
            aLevelBackgroundTexture = null;
            aLevelLockedTexture = null;
            aLightOnTexture = null;
            aLightOffTexture = null;
            aLanlevexLogoOriginTexture = null;
            aButtonGrass = null;
            aButtonUnderground = null;
            aButtonAir = null;
            aStarFilled = null;
            aStarHollow = null;
            aBackSignTexture = null;
            aOptionOverlayBG = null;
            aEndRopeTexture = null;
            aSmallPageArrowLeft = null;
            aSmallPageArrowRight = null;
            aStoreMinusSignTexture = null;
            aStorePlusSignTexture = null;
            aStoreMinusSignHighlightTexture = null;
            aStorePlusSignHighlightTexture = null;
            aBarSoundTexture = null;
            aPlayBtnHighlight = null;
            _mrefSoundOptionStyle = null;
            _mrefButtonStyle = null;
            _mrefMenuTitleStyle = null;
            _mrefMainmenuButtonStyle = null;
            aProfileItemPanelTexture = null;
            aProfileItemButtonTexture = null;
            aProfileHangingRopeTexture = null;
            if (aBoxTexture != null)
            {
                UnityEngine.Object.Destroy(aBoxTexture);
            }
            maPopupDialogs = null;
            aTextureWeaponBG = null;
            aLevelTitleFont = null;
            aBoxTexture = null;
            GUISkinElement = null;
            layers = null;
            // Assumes InitUILogic has run; levelList is created there.
            foreach (UILayer item in levelList)
            {
                item.OnDestroy();
            }
            if (lGnomeSelectorLayer != null)
            {
                lGnomeSelectorLayer.OnDestroy();
            }
            levelList = null;
            lGnomeSelectorLayer = null;
            STR_LEADERBOARD_ACHIEVEMENTS = null;
            STR_PROFILES = null;
            STR_ACCOUNTS = null;
            STR_OPTIONS = null;
            STR_EQUIP = null;
            STR_LEVEL_SELECT = null;
            // ClearUnusedAssets and Resources.UnloadUnusedAssets run after the references are
            // dropped, so those assets are free to be unloaded.
            ResourceManager.Instance.ClearUnusedAssets();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// Closes a main menu sub screen, such as the achievement layer's end dialog, by returning
        /// to state 4.
        /// </summary>
        public void OnMainMenuSubScreenClose(object sender, EventArgs e)
        {
            mUIStatemanager.SetNextState(4);
        }

        public void OnSubScreenClose(object sender, EventArgs e)
        {
            mUIStatemanager.SetNextState(16);
        }

        /// <summary>
        /// Reads the first line of a Resources text asset named version; without one it tries to
        /// read the file directly under Application.dataPath/Resources. If both fail, the result
        /// stays Unknown.
        /// </summary>
        private string GetVersionNumber()
        {
            string path = "version.txt";
            string text = "Unknown";
            TextAsset textAsset = Resources.Load("version") as TextAsset;
            if (textAsset == null)
            {
                try
                {
                    using (FileStream baseStream = new FileStream(Application.dataPath + "/Resources/" + path, FileMode.Open, FileAccess.Read))
                    {
                        StreamReader streamReader = new StreamReader(baseStream);
                        text = streamReader.ReadLine();
                        DebugLogger.DEBUG_INFO("Read from version.txt file: " + text);
                        streamReader = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                using (StringReader stringReader = new StringReader(textAsset.text))
                {
                    text = stringReader.ReadLine();
                }
            }
            return text;
        }

        /// <summary>
        /// Chooses nextPage from how far the finger moved past _fDistance. Moving left by more than
        /// the distance goes forward one page while below the last page; moving right by more goes
        /// back one page while above page 0; shorter moves keep the current page. For example, on
        /// page 1 with a 384 threshold, a 400-unit leftward move picks page 2.
        /// </summary>
        private void UpdatePage(Vector2 _tpCurrent, float _fDistance)
        {
            if (_tpCurrent.x < tpStart.x)
            {
                if (iCurrentPageIndex < iTotalNumberOfPages && tpStart.x > _tpCurrent.x + _fDistance)
                {
                    nextPage = iCurrentPageIndex + 1;
                }
                if (iCurrentPageIndex < iTotalNumberOfPages && tpStart.x <= _tpCurrent.x + _fDistance)
                {
                    nextPage = iCurrentPageIndex;
                }
                return;
            }
            if (iCurrentPageIndex > 0 && _tpCurrent.x > tpStart.x + _fDistance)
            {
                nextPage = iCurrentPageIndex - 1;
            }
            else if (iCurrentPageIndex > 0 && _tpCurrent.x < tpStart.x + _fDistance)
            {
                nextPage = iCurrentPageIndex;
            }
        }

        /// <summary>
        /// Touch callback from the full-screen region, ignored while the cheat menu shows, while
        /// the region is disabled, and during both splash states. State 2 starts a gesture, state 3
        /// drags the strip once the finger has moved more than 15 units, and state 4 ends a drag.
        /// </summary>
        private void GetCurrentOp(int aTouchState, int aButtonID, Vector2 _tpCurrent)
        {
            if (!CheatMenu.bShowCheat && mTouchRegion.IsEnabled() &&
                mUIStatemanager.GetCurrentState() != 2 &&
                mUIStatemanager.GetCurrentState() != 1)
            {
                this.v2TouchReleasePosition = _tpCurrent;
                switch (aTouchState)
                {
                    case 2:
                        this.tpStart = _tpCurrent;
                        this.mbIsDragging = false;
                        this.tpStartTime = Time.time;
                        if (this.mbInTransmit)
                        {
                            // A touch during an animation freezes the strip: the part already
                            // travelled beyond the current page becomes dragOffset. For example,
                            // page 1 at -900 gives dragOffset -132 and currentOffset -768, and
                            // tpStart is shifted so the drag continues smoothly.
                            this.dragOffset = this.currentOffset - ((int)(((float)this.iCurrentPageIndex) * -((float)this.offDistance)));
                            this.currentOffset = ((int)(((float)this.iCurrentPageIndex) * -((float)this.offDistance)));
                            this.nextPage = this.iCurrentPageIndex;
                            this.mbInTransmit = false;
                            this.tpStart -= new Vector2((float)PlatformUtility.WidthOnScreen((float)this.dragOffset), 0f);
                        }
                        break;

                    case 3:
                        if (Math.Abs((double)(this.tpStart.x - _tpCurrent.x)) > 15.0)
                        {
                            this.mbIsDragging = true;
                            // While dragging, the page is chosen with a half-page (384) threshold;
                            // a quick release re-checks it with a tenth of a page.
                            this.UpdatePage(_tpCurrent, PlatformUtility.WidthOnScreen(384f));
                            this.dragOffset = (int)PlatformUtility.OriginWidthOnScreen(_tpCurrent.x - this.tpStart.x);
                        }
                        break;

                    case 4:
                        if (!this.mbIsDragging)
                        {
                            break;
                        }
                        this.OnTouchRelease(_tpCurrent);
                        break;
                }
            }
        }

        /// <summary>
        /// Converts a finished drag into an animation toward nextPage. A release within 0.25
        /// seconds uses the shorter threshold and doubles a short drag that changes page, and the
        /// total is clamped so the strip cannot go more than one page past the last level page.
        /// </summary>
        private void OnTouchRelease(Vector2 _tpCurrent)
        {
            if (this.mbIsDragging)
            {
                bool flag = false;
                this.mbIsDragging = false;
                this.dragOffset = (int)PlatformUtility.OriginWidthOnScreen((float)(_tpCurrent.x - this.tpStart.x));
                float num = Time.time - this.tpStartTime;
                flag = (Time.time - this.tpStartTime) < 0.25f;
                if (flag)
                {
                    this.UpdatePage(_tpCurrent, PlatformUtility.WidthOnScreen(76.8f));
                    if ((this.nextPage != this.iCurrentPageIndex) && (Mathf.Abs((float)this.dragOffset) < 230.40001f))
                    {
                        // For example, a 200-unit quick swipe that changes page becomes 400 units,
                        // so the animation starts closer to the new page.
                        this.dragOffset *= 2;
                    }
                }
                // With 3 pages the strip offset cannot go below (3 + 1) * -768 = -3072.
                if ((this.dragOffset + this.currentOffset) < ((this.iTotalNumberOfPages + 1) * -this.offDistance))
                {
                    this.dragOffset = ((this.iTotalNumberOfPages + 1) * -this.offDistance) - this.currentOffset;
                }
                // A normal release inside the valid page range, or any quick swipe, starts the
                // animation; the finished drag is folded into currentOffset and the stored release
                // position is cleared.
                if (flag || ((this.nextPage >= 0) && (this.nextPage <= this.iTotalNumberOfPages)))
                {
                    this.currentOffset += this.dragOffset;
                    this.dragOffset = 0;
                    this.mfTargetOffset = this.nextPage * -this.offDistance;
                    this.mbInTransmit = true;
                    this.v2TouchReleasePosition = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// On resume, any drag cut short by the pause is finished using the last recorded touch
        /// position, then the resume event is broadcast.
        /// </summary>
        private void OnApplicationPause(bool bPaused)
        {
            DebugLogger.DEBUG_INFO("Game paused : " + bPaused);
            if (!bPaused)
            {
                OnTouchRelease(v2TouchReleasePosition);
                EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.GAME_RESUMED_EVENT);
            }
        }

        /// <summary>
        /// Dialogs added here are drawn every frame and removed automatically by Update once their
        /// Duration reaches zero; RemoveDialog takes one out earlier.
        /// </summary>
        public void AddPopupDialog(UILayer _dialog)
        {
            maPopupDialogs.Add(_dialog);
        }

        public void RemoveDialog(UILayer _dialog)
        {
            maPopupDialogs.Remove(_dialog);
        }
}
