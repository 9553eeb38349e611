/*
 * Runs the in-game weapon bar. It loads per-level weapon data from a binary file and builds one
 * CWeaponItem icon per weapon type. It then places the player's preferred weapons in six bar slots
 * and turns touches on those icons into weapon GameObjects on the play field. Drag weapons follow
 * the finger with a grid shadow and are placed on release over a placeable block, while release
 * weapons spawn on release near the player or gnome. Each frame Update checks every live
 * instance's life, shows it on the icon, destroys dead ones, starts their icon cool-down and
 * rebuilds the bar. Start must run first, and the fixed Add order of mWeaponItemsArray is shared
 * state that the Init methods and FindWeaponIndexFrom index into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;


/// <summary>
/// As a MonoBehaviour its Awake, Start, Update and OnDestroy are called by Unity.
/// GetWeaponScaleByLevel looks for this component on the main camera's GameObject, so the scale
/// lookup only works when the component is attached there.
/// </summary>
public class WeaponsManager : MonoBehaviour
{
	
	//------------------------------------------------------------------------
	// Allowance to give to the user after he selects a weapon (secs) before
	// reverting back to normal game speed.
	//------------------------------------------------------------------------
	private static float timeAllowanceForWeaponSelection = 2.0f;
	
	//------------------------------------------------------------------------
	// Max allowed elements to be simultaneously selected.
	//------------------------------------------------------------------------
	private const int mMaxSelectedWeaponsCount = 3;
	
	
	/// <summary>
	/// One hidden shadow object per selection slot, created in Init from mWeaponShadowPrefab with
	/// its renderer off. The drag hold handler shows and moves the one whose slot the selection
	/// manager assigns to the held weapon, the release handler hides it again, and OnDestroy
	/// destroys all of them.
	/// </summary>
	private GameObject[] mShadowGameObjectInstance;
	private const float KBackgroundTextureHeight = 200.0f;
	/// <summary>
	/// Backing fields for the lazily built mrefDisableStyle. They are static, so one style and font
	/// are shared by every instance until OnDestroy clears the style field.
	/// </summary>
	private static GUIStyle _mrefDisableStyle = null;
	private static Font _mrefDisableFont = null;
	
	/// <summary>
	/// Static on-field flags for turret kinds. The matching Init method sets a flag to true when it
	/// spawns that weapon, and DestroyAllWeaponsFromScreen sets it back to false when it destroys a
	/// live instance of it.
	/// </summary>
	public static bool mIsSnapDragonTurretOnGameField;
	public static bool mIsSunFlowerTurretOnGameField;
	public static bool mIsFireTosserBurnEffectOnGameField;
	public static bool mIsSnowPPTurretOnGameField;
	public static bool mIsGnomeBeamTurretOnGameField;
	public static bool mIsGnomeMaxiMeTurretOnGameField;
	
	private GUIStyle mHUDSkinForInfoLabels;
	private GUIStyle mHUDSkinForWeaponIconText;
	private GUIStyle mHUDSkinForWeaponIconTimerText;
	
	/// <summary>
	/// One row per weapon type, indexed by E_WEAPON_TYPE_ORDERED, each holding per-level life,
	/// scale and rate arrays plus the saved upgrade level. Start allocates the rows,
	/// LoadWeaponsData fills them, and every weapon Init receives its row by ref.
	/// </summary>
	private SWeaponsData[] mWeaponsData;
	/// <summary>
	/// Tracks which weapons are currently selected, up to mMaxSelectedWeaponsCount (3), and which
	/// shadow slot each one uses. It is built in Start with OnSloMoTimeExpired as its callback, and
	/// UpdateWeaponIcons feeds it the frame time.
	/// </summary>
	private CSelectedWeaponsManager mSelectedWeaponsManager;
	/// <summary>
	/// The icon bar rectangle (0, 904, 768, 100) in the 768 x 1024 reference layout, handed in
	/// through Init. A drag released inside it is treated as cancelled and the icon goes back.
	/// </summary>
	private Rect mParentRect;
	private GameObject mPlayerGameObject;
	/// <summary>
	/// All 21 weapon items in a fixed Add order set by CreateAndLoadWeapons. The Init methods index
	/// it by hard-coded positions, and FindWeaponIndexFrom returns positions into it, so the order
	/// must not change.
	/// </summary>
	public System.Collections.ArrayList mWeaponItemsArray;
	
	/// <summary>
	/// Prefabs assigned in the Unity Inspector, one per weapon kind. The grenade has two:
	/// mGrenadeBomb_Prefab and mGrenadeRS_Prefab, chosen by upgrade level, and both spawn into
	/// mGrenadeBombInstance.
	/// </summary>
	public GameObject mMiniMeTurret_Prefab;
	public GameObject mSeedsAC_Prefab;
	public GameObject mGMSunflower_Prefab;
	public GameObject mGMSnapDragon_Prefab;
	public GameObject mGMBramblePatch_Prefab;
	public GameObject mSnowPlant_Prefab;
	public GameObject mGnomeBeamTurret_Prefab;
	public GameObject mClockNotWork_Prefab;
	public GameObject mMaxiMe_Prefab;
	public GameObject mMercuryFlyTrap_Prefab;
	public GameObject mLadyBugDecoy_Prefab;
	public GameObject mMushroomMan_Prefab;
	public GameObject mWellOiledLoader_Prefab;
	public GameObject mVolatilePowerSupply_Prefab;
	public GameObject mBeamSplitter_Prefab;
	public GameObject mRubberBullets_Prefab;
	public GameObject mFireSpewer_Prefab;
	public GameObject mGrenadeBomb_Prefab;
	public GameObject mDDTAirstrike_Prefab;
	public GameObject mPheonixStone_Prefab;
	public GameObject mFireTosserGrenade_Prefab;
	public GameObject mGrenadeRS_Prefab;
	
	/// <summary>
	/// Live spawned weapons, at most one per kind, where null means none is on the field.
	/// UpdateWeapon and DestroyWeapon take these by ref so they can null the field after destroying
	/// the object, which stops further tracking in Update.
	/// </summary>
	private GameObject mMiniMeInstance;
	private GameObject mSeedsACInstance;
	private GameObject mGMSunflowerInstance;
	private GameObject mGMSnapDragonInstance;
	private GameObject mGMBramblePatchInstance;
	private GameObject mSnowPlantInstance;
	private GameObject mGnomeBeamTurretInstance;
	private GameObject mClockNotWorkInstance;
	private GameObject mMaxiMeInstance;
	private GameObject mMercuryFlyTrapInstance;
	private GameObject mLadyBugDecoyInstance;
	private GameObject mMushroomManInstance;
	private GameObject mWellOiledLoaderInstance;
	private GameObject mVolatilePowetSupplyInstance;
	private GameObject mBeamSplitterInstance;
	private GameObject mRubberBulletsInstance;
	private GameObject mFireSpewerInstance;
	private GameObject mGrenadeBombInstance;
	private GameObject mDDTAirstrikeInstance;
	private GameObject mPheonixStoneInstance;
	private GameObject mFireTosserGrenadeInstance;
	
	private Rect mLabelRect_TapToUpgrade;
	private string mLabelTapToUpgradeString;
	private Rect mLabelRect_DragToPlace;
	private string mLabelDragToPlaceString;
	
	/// <summary>
	/// The weapons currently shown in the bar, rebuilt from the six player preference slots by
	/// CalculateAndRefreshWeaponPositions. Enable, disable and per-frame icon updates walk this
	/// list rather than all 21 items.
	/// </summary>
	private System.Collections.ArrayList mAvailableItemsArray;
	private System.Collections.ArrayList mTouchWeaponsArray;
	private System.Collections.ArrayList mDragWeaponsArray;
	/// <summary>
	/// Bar area spanning six 100-unit icons: with x 0 and y 904 it is (0, 904, 600, 100).
	/// </summary>
	private Rect mIconBarRectArea;
	public GameObject mWeaponShadowPrefab;
	public bool mIsPhoenixStoneActive;
	/// <summary>
	/// How many times the Phoenix Stone was triggered this level. InitPheonixStone compares it to
	/// PhoenixStone.sUsageCountArray for the current tier, and ResetWeaponsForRestart sets it back
	/// to zero.
	/// </summary>
	private int mPheonixStoneUsageCount;
	private Texture2D mIconTap_Texture;
	private Texture2D mIconDrag_Texture;
	/// <summary>
	/// Screen rects of the six bar slots in 768 x 1024 reference units, set in Start. Slot i of the
	/// player's preferences is drawn at entry i.
	/// </summary>
	private Rect[] mIconBarRectArray;
	
	/// <summary>
	/// Atlas toolkits found by child name under the "UI" object in RefreshAtlasManager. Read them
	/// through the lazy properties below, which retry the search while a field is still null.
	/// </summary>
	private UIToolkit _uiImageAtlasManager;
	private UIToolkit _uiWeaponAtlasmanager;
	private UIToolkit _uiFontManager;
	
	/// <summary>
	/// Cleared in OnGnomeDied and set again in OnGnomeComeBackToLife.
	/// </summary>
	public bool mIsGnomeAlive = true;
	
	// Custom GUI style for disabled text
	public  static GUIStyle mrefDisableStyle 
	{
		// Built on first access from the "GameStateText" style of the current GUI.skin, with a
		// platform-sized font and white text. Unity only allows GUI.skin to be read inside OnGUI,
		// so the first access has to come from GUI code.
		get
		 {
			if (_mrefDisableStyle == null)
			{
				_mrefDisableStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
				_mrefDisableFont = PlatformUtility.LoadFont(28, 40, 48);
				_mrefDisableStyle.font = _mrefDisableFont;
				_mrefDisableStyle.normal.textColor = Color.white;
			}
			return _mrefDisableStyle;
		}
	}
	
	private void Awake()
	{
		// Turning off useGUILayout tells Unity to skip the GUILayout pass for this component's
		// OnGUI.
		base.useGUILayout = false;
	}
	
	private void RefreshAtlasManager()
	{
	
		// Finds the "UI" root and scans only its direct children, so deeper objects with these
		// names are not found. If the root is missing the fields stay as they were.
		GameObject UIGameobj = GameObject.Find("UI");
		if (UIGameobj == null)
			return ;
		for (int i = 0; i < UIGameobj.transform.childCount; i++)
		{
			GameObject child = UIGameobj.transform.GetChild(i).gameObject;
			// The names are tested independently, so when two children share a name, the later one
			// in child order wins.
			if (child.name == "UIPlayerIcons")
			{
				_uiImageAtlasManager = child.GetComponent<UIToolkit> ();
			}
			
			if (child.name == "UIText")
			{
				_uiFontManager = child.GetComponent<UIToolkit> ();
			}
			if (child.name == "UIWeaponPlaceHolders")
			{
				_uiWeaponAtlasmanager = child.GetComponent<UIToolkit> ();
			}
		}
		
		// Only logs when a toolkit is missing. The fields stay null, so each later property read
		// searches the hierarchy again.
		if (_uiImageAtlasManager == null || _uiFontManager == null || _uiWeaponAtlasmanager == null)
		{
			DebugLogger.DEBUG_INFO ("Initial setting is wrong");
		}
	}
	
	/// <summary>
	/// Lazy accessors: each one calls RefreshAtlasManager while its field is null, so it can still
	/// return null when the UI hierarchy lacks that child.
	/// </summary>
	public UIToolkit uiImageAtlasManager
	{
		get {
			if (_uiImageAtlasManager == null)
				RefreshAtlasManager ();
			return _uiImageAtlasManager; 
		}
	}
	public UIToolkit uiWeaponAtlasmanager {
		get{ 
			if (_uiWeaponAtlasmanager == null)
				RefreshAtlasManager ();
			return _uiWeaponAtlasmanager; 
		}
	}
	
	public UIToolkit uiFontManager 
	{
		get {
			if (_uiFontManager == null)
				RefreshAtlasManager ();
			return _uiFontManager;
		}
	}
	
	
	/// <summary>
	/// Creates the shared UIText from the font toolkit and the SAF font files on first use. Every
	/// label in this class, including the slot overlays, is added through this one instance.
	/// </summary>
	public UIText TextManager {
		get
		{
			if(_uiTextManager == null)				
			{	
				_uiTextManager = new UIText(uiFontManager, "Font/SAF", "SAF_0.png");
			}
			return _uiTextManager;
		}
	}

	private UIText _uiTextManager;
	private UITextInstance muiDragToPlaceText;
	private UITextInstance muiTapToUpgradeText;
	/// <summary>
	/// Six bar slot buttons and their optional overlay labels, filled by CreateEmptySlot. A
	/// non-null label marks a slot that still shows "Coming soon" or "Buy Slot", which is what
	/// RefreshAllSlot checks.
	/// </summary>
	private UIButton[] ahudButtons = new UIButton[6];
	private UITextInstance[] ahudUIText = new UITextInstance[6];
	/// <summary>
	/// Handler for CSelectedWeaponsManager.SloMoTimeExpired event.  Takes appropriate 
	/// actions to stop the slow motion.  Revert back to normal gameplay speed.
	/// </summary>
	private void OnSloMoTimeExpired()
	{
		// Runs when the selection manager reports the slow-motion window is over. It undoes the
		// pauseGamePlayEntities call made when a drag weapon was pressed.
		GameLogic.resumeGamePlayEntities ();
	}

	void Start()
	{
		// Start runs the whole setup in order: slot rects, collections, data rows, hint labels,
		// then Init, which loads the data and builds the icons.
		mPheonixStoneUsageCount = 0;
		
		//-------------------------------------------------------------------
		// Keep a wide open screen by hiding this icon portion.
		//-------------------------------------------------------------------
		Rect lHiddenLocation = new Rect(-200, 0, 100, 100);
		Rect lIconFirstPosition = new Rect(968, 0, 100, 100);
		
		// Bar strip in 768 x 1024 reference units, 100 high at the bottom (904 + 100 = 1004),
		// later passed to Init as the parent rect.
		Rect lIconBarRect = new Rect(0, 904, 768, 100);
		int lIconSpaceBetween = 100;
		int lIconSize = 100;
		// Six icons at 100 units each gives an area width of 600.
		mIconBarRectArea = new Rect(lIconBarRect.x, lIconBarRect.y, lIconSpaceBetween * 6, lIconSize);
		mIconBarRectArray = new Rect[6];

		// The slots form two groups of three: x = 17, 132, 246 on the left and 421, 535, 650 on
		// the right. Each is 100 x 100 at the bar's y. The gap between 346 (246 + 100) and 421
		// leaves room in the middle of the bar.
		mIconBarRectArray[0].x = 17.0f;
		mIconBarRectArray[0].y = mIconBarRectArea.y;
		mIconBarRectArray[0].width = 100;
		mIconBarRectArray[0].height = 100;
		
		mIconBarRectArray[1].x = 132.0f;
		mIconBarRectArray[1].y = mIconBarRectArea.y;
		mIconBarRectArray[1].width = 100;
		mIconBarRectArray[1].height = 100;
		
		mIconBarRectArray[2].x = 246.0f;
		mIconBarRectArray[2].y = mIconBarRectArea.y;
		mIconBarRectArray[2].width = 100;
		mIconBarRectArray[2].height = 100;

		mIconBarRectArray[3].x = 421.0f;
		mIconBarRectArray[3].y = mIconBarRectArea.y;
		mIconBarRectArray[3].width = 100;
		mIconBarRectArray[3].height = 100;
		
		mIconBarRectArray[4].x = 535.0f;
		mIconBarRectArray[4].y = mIconBarRectArea.y;
		mIconBarRectArray[4].width = 100;
		mIconBarRectArray[4].height = 100;
		
		mIconBarRectArray[5].x = 650.0f;
		mIconBarRectArray[5].y = mIconBarRectArea.y;
		mIconBarRectArray[5].width = 100;
		mIconBarRectArray[5].height = 100;


		mIsPhoenixStoneActive = false;
		// All three collections start empty. CreateAndLoadWeapons fills the item list, and
		// CalculateAndRefreshWeaponPositions fills the available list.
		mWeaponItemsArray = new System.Collections.ArrayList();
		mAvailableItemsArray = new System.Collections.ArrayList();
		// The selection cap passed here is the same count used for the shadow objects in Init, so
		// every shadow slot the manager hands out has an object.
		mSelectedWeaponsManager = new CSelectedWeaponsManager(OnSloMoTimeExpired, mMaxSelectedWeaponsCount);

		// Rows are allocated here, but Start only creates their per-level arrays; LoadWeaponsData
		// later writes every element, so it must run before any weapon Init reads a row.
		mWeaponsData = new SWeaponsData[(int)E_WEAPON_TYPES.E_WEAPON_TOTALMAX];  //21
		for (int i = 0; i < (int)E_WEAPON_TYPES.E_WEAPON_TOTALMAX; ++i)
		{
			mWeaponsData[i].mStats = new SStatistics[(int)E_WEAPON_LEVEL_ORDERED.E_LEVEL_COUNT]; //5
			mWeaponsData[i].mScale = new float[(int)E_WEAPON_LEVEL_ORDERED.E_LEVEL_COUNT];       //5
			mWeaponsData[i].mRate  = new float[(int)E_WEAPON_LEVEL_ORDERED.E_LEVEL_COUNT];       //5
		}
		
		//---------------------------------------------------------
		//Initialize Strings to be displayed onScreen
		//---------------------------------------------------------
		mLabelRect_TapToUpgrade = new Rect( 100, 878, KBackgroundTextureHeight, 50 );
		// Localised hint texts. Both labels sit at y 878, just above the bar, at x 100 and x 512.
		mLabelTapToUpgradeString = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TAP_TO_UPGRADE);
		
		mLabelRect_DragToPlace = new Rect( 512, 878, KBackgroundTextureHeight, 50 );
		mLabelDragToPlaceString = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_DRAG_TO_PLACE);
		
		//Get the player onScreen in game
		mPlayerGameObject = GameObject.FindGameObjectWithTag("Player");

		RefreshAtlasManager ();

		// The background sprite is stretched horizontally to the full reference width. For
		// example, if WidthOnScreen(768) gives 1536 and the sprite is 768 wide, scale.x becomes 2.
		UIStateSprite UIBg = UIStateSprite.create(uiImageAtlasManager, "Controls-BG.png", 0, 0);
		Vector3 uiBgScale = UIBg.scale;
		uiBgScale.x = PlatformUtility.WidthOnScreen(768)/UIBg.width;
		
		// On larger screens the existing y scale is also passed through HeightOnScreen; on small
		// screens it keeps the sprite's own scale.
		if (!PlatformUtility.IsSmallScreen())
			uiBgScale.y = PlatformUtility.HeightOnScreen(uiBgScale.y);
		UIBg.scale = uiBgScale;

		UIBg.positionFromBottomLeft (0, 0);
		
		float textScale = 0.7f;
		// Small screens move both labels 10 units lower (878 to 888) and shrink the text to 0.7 ×
		// 0.75 = 0.525.
		if(PlatformUtility.IsSmallScreen())
		{
			mLabelRect_TapToUpgrade.y += 10;
			mLabelRect_DragToPlace.y += 10;
			
			textScale = textScale * 0.75f;	
		}

		// Labels are created at the origin and then placed with fractions of the reference size.
		// The tap label's y of 878 becomes 878 / 1024 ≈ 0.857, and its x of 100 becomes 100 / 768
		// ≈ 0.130.
		muiTapToUpgradeText = TextManager.addTextInstance( mLabelTapToUpgradeString, 0f, 0f, textScale, 0, new Color(1.0f, 1.0f, 1.0f), UITextAlignMode.Left, UITextVerticalAlignMode.Middle  );
		muiTapToUpgradeText.positionFromTopLeft(mLabelRect_TapToUpgrade.y /1024.0f, mLabelRect_TapToUpgrade.x /768.0f);
		AdjustTextScale(muiTapToUpgradeText);
		
		muiDragToPlaceText = TextManager.addTextInstance( mLabelDragToPlaceString, 0, 0, textScale, 0, new Color(1.0f, 1.0f, 1.0f), UITextAlignMode.Left, UITextVerticalAlignMode.Middle  );
		muiDragToPlaceText.positionFromTopLeft(mLabelRect_DragToPlace.y /1024.0f, mLabelRect_DragToPlace.x/768.0f);
		AdjustTextScale(muiDragToPlaceText);
		
		int lActivatableWeaponCount = AutoSaveManager.Instance.GetUpgradableActivatingWeaponCount();
		int lDraggableWeaponCount = AutoSaveManager.Instance.GetUpgradableDraggingWeaponCount();
		
		// The labels must exist before this call, since it sets their hidden flags.
		CheckAndHideHintTitle();
		
		// Init uses the bar rect as its parent rect, which the drag release handler later tests to
		// detect a drop back onto the bar.
		Init(lIconBarRect);
	}
	
	private void CheckAndHideHintTitle()
	{
		// Each hint is shown only while at least one weapon of its kind (draggable or activatable)
		// is equipped in the save data.
		muiDragToPlaceText.hidden = !AutoSaveManager.Instance.IsDraggableWeaponEquipped();
		muiTapToUpgradeText.hidden = !AutoSaveManager.Instance.IsActivatableWeaponEquipped();
	}
	
	private void AdjustTextScale( UITextInstance _text )
	{
		// The label's current scale is converted to screen width units and, on small-resolution
		// iPhones, multiplied by 1.8. For example, 0.525 becomes WidthOnScreen(0.525) × 1.8.
		float additionalFontScaleForIphone = 1;
		if(PlatformUtility.IsIPhoneSmallResolution())
		{
			additionalFontScaleForIphone= 1.8f;
		}
		
		_text.textScale = (PlatformUtility.WidthOnScreen(_text.textScale) * additionalFontScaleForIphone);
	}
		
	
	/// <summary>
	/// Decides whether CreateEmptySlot greys a slot and labels it "Coming soon". With this
	/// expression it is true for indexes of 6 and above.
	/// </summary>
	private bool isComingSoonWeapon(int _idx)
	{
		return ((_idx >= 3 && _idx < 3) || _idx >= 6);		
	}
	
	
	public void RefreshAllSlot()
	{
		// Upgrade levels are re-read from the save first, so weapons placed afterwards use the
		// current level rows.
		ReloadWeaponsLevelData();
				
		for (int i = 0; i < 6; i++)
		{
			// A slot is unlocked once the save says it is bought and it still has an overlay
			// label. Its button turns white, the buy handler is removed so touching it no longer
			// opens the store, and the label is destroyed and cleared so the next call skips it.
			if (ahudUIText[i] != null && AutoSaveManager.Instance.IsSlotBought(i))
			{
				ahudButtons[i].color = Color.white;
				ahudButtons[i].onTouchUpInside -= HudButtonBoughtTouchedInside;
				ahudUIText[i].destroy();
				ahudUIText[i] = null;
			}
		}
		
		CheckAndHideHintTitle();		
	}
	
	private void CreateEmptySlot(int _idx, string _iconPrefix)
	{
		ahudUIText[_idx] = null;
			
		// Builds the slot button from an "_empty.png" sprite named by the prefix, scaled to 100 x
		// 100 reference units. The scale is applied only on screens that are not small.
		ahudButtons[_idx] = UIButton.create(uiImageAtlasManager,_iconPrefix+"_empty.png",_iconPrefix+"_empty.png", 0, 0);			
		Vector3 btnScale = ahudButtons[_idx].scale;
		btnScale.x = PlatformUtility.WidthOnScreen(100)/ahudButtons[_idx].width;
		btnScale.y = PlatformUtility.HeightOnScreen(100)/ahudButtons[_idx].height;
		if (!PlatformUtility.IsSmallScreen())
			ahudButtons[_idx].scale = btnScale;
		// Button placement uses the same fractions as the labels: slot 0 at y 904 / 1024 ≈ 0.883
		// and x 17 / 768 ≈ 0.022.
		ahudButtons[_idx].positionFromTopLeft ( mIconBarRectArray[_idx].y /1024.0f, mIconBarRectArray[_idx].x /768.0f);
		
		if (isComingSoonWeapon(_idx))
		{
			ahudButtons[_idx].color = Color.gray;
			
			ahudUIText[_idx] = TextManager.addTextInstance( "Coming\nsoon", 0f, 0f, 0.5f);
			ahudUIText[_idx].alignMode = UITextAlignMode.Center;
			ahudUIText[_idx].verticalAlignMode = UITextVerticalAlignMode.Middle;					
			// The overlay text is offset to 35% of the height and 25% of the width inside the
			// slot, so slot 0 gets y (904 + 35) / 1024 and x (17 + 25) / 768.
			ahudUIText[_idx].positionFromTopLeft((mIconBarRectArray[_idx].y + mIconBarRectArray[_idx].height*0.35f)/1024.0f, (mIconBarRectArray[_idx].x + mIconBarRectArray[_idx].width*0.25f)/768.0f );
		}
				
		// Unbought slots are greyed, labelled "Buy Slot" and wired to
		// HudButtonBoughtTouchedInside. RefreshAllSlot undoes all three once the slot is bought.
		if (!AutoSaveManager.Instance.IsSlotBought(_idx))
		{
			ahudButtons[_idx].color = Color.gray;
			
			ahudUIText[_idx] = TextManager.addTextInstance( "Buy\nSlot", 0f, 0f, 0.5f);
			ahudUIText[_idx].alignMode = UITextAlignMode.Center;
			ahudUIText[_idx].verticalAlignMode = UITextVerticalAlignMode.Middle;					
			ahudUIText[_idx].positionFromTopLeft((mIconBarRectArray[_idx].y + mIconBarRectArray[_idx].height*0.35f)/1024.0f, (mIconBarRectArray[_idx].x + mIconBarRectArray[_idx].width*0.25f)/768.0f );
			ahudButtons[_idx].onTouchUpInside += HudButtonBoughtTouchedInside;
		}
	}
	
	/// <summary>
	/// Matches by reference against the six slot buttons. It returns -1 when the button is not one
	/// of them.
	/// </summary>
	private int GetIndexForButton(UIButton _button)
	{
		for (int i = 0; i < 6; i++)
		{	
			if (_button == ahudButtons[i])
				return i;
		}
		return -1;
	}
	
	public void HudButtonBoughtTouchedInside( UIButton obj) 
	{ 		
		//---------------------------------------------------------------
		// Return if it is in mid-stage.
		//---------------------------------------------------------------
		GameObject fade = GameObject.Find("Fade");
		// A "Fade" object in the scene marks a transition, and touches are ignored until it is
		// gone.
		if (fade != null) return;
		
		// Opens the store at the touched slot's index. A button not found in ahudButtons passes
		// -1.
		HUDController hud = (HUDController) GameLogic.HUD.GetComponent<HUDController>();
		if (hud != null)
			hud.showStorePanel (GetIndexForButton (obj));
	}

	//****************************************************************************
	/** @brief Load the weapons data and create the weapon icons.
	    @param[in] aParentRect Rectangle containing all of the weapons. */
	//****************************************************************************
	public void Init(Rect aParentRect)
	{
		/*=========================================================================
		 * Set all of the GUIStyle variables to null so that the platform dependent
		 * GUIStyle objects will be regenerated.  This is particularly an issue 
		 * when the PlatformUtility platform gets changed, otherwise the GUIStyle
		 * objects are only generated one time and don't need to be reinitialized.
		 *=======================================================================*/
		mHUDSkinForWeaponIconText  = null;
		mHUDSkinForWeaponIconTimerText = null;
		mHUDSkinForInfoLabels      = null;

		// One shadow per selectable weapon, instantiated hidden, so up to three selected weapons
		// can each show their own placement shadow.
		mShadowGameObjectInstance = new GameObject[mMaxSelectedWeaponsCount];
		for (int i = 0; i < mMaxSelectedWeaponsCount; ++i)
		{
			mShadowGameObjectInstance[i] = Instantiate(mWeaponShadowPrefab) as GameObject;
			mShadowGameObjectInstance[i].renderer.enabled = false;
		}
		
		//Listen to gnome being died and coming back to life
		GameLogic.Gnome.GetComponent<GnomeController>().GnomeDied += OnGnomeDied;
		// Together with the line above, this hooks the gnome's death and revival to the icon
		// enable and disable logic. GameLogic.Gnome must already hold a GnomeController when Init
		// runs.
		GameLogic.Gnome.GetComponent<GnomeController>().ComeBackToLife +=OnGnomeComeBackToLife;

		mParentRect = aParentRect;
		
		// The data rows must be loaded before any weapon is placed, because every Init method
		// passes its row by ref to the spawned weapon.
		LoadWeaponsData();
		
		CreateAndLoadWeapons(mParentRect);
		
		//----------------------------------------------------------------
		//Listen to the current level's end event
		//----------------------------------------------------------------
		GameLogic.sGameLogic.LevelEnded += OnLevelEnded;
	}

	//****************************************************************************
	/** @brief Read all of the weapons data from the binary weapons data file
	           and store this data locally for use by the weapons. */
	//****************************************************************************
	private void LoadWeaponsData()
	{
		// Reads the "weaponsdata" file as one sequential little-endian stream, with lByteIndex
		// advanced by each Read helper. A file shorter than the layout makes a read go past the
		// array end.
		byte[] lWeaponsData = FileIOManager.LoadBinaryFile("weaponsdata");
		int lByteIndex = 0;
		// The file starts with two 16-bit values, which are consumed here so the weapon records
		// begin at byte 4.
		long VersionMajor = ReadShort (ref lWeaponsData, ref lByteIndex);
		long VersionMinor = ReadShort (ref lWeaponsData, ref lByteIndex);
		// Each weapon record is E_LEVEL_COUNT ints of life, then E_LEVEL_COUNT floats of scale,
		// then E_LEVEL_COUNT floats of rate. With 5 levels that is 5 × 4 + 5 × 4 + 5 × 4 = 60
		// bytes per weapon. Records follow the E_WEAPON_TYPE_ORDERED row order.
		for (int i = 0; i < (int)E_WEAPON_TYPES.E_WEAPON_TOTALMAX; ++i) //21
		{
			for (int j = 0; j < (int)E_WEAPON_LEVEL_ORDERED.E_LEVEL_COUNT; ++j) //5
			{
				mWeaponsData[i].mStats[j].mLife = ReadInteger(ref lWeaponsData, ref lByteIndex);
			}
			
			for (int j = 0; j < (int)E_WEAPON_LEVEL_ORDERED.E_LEVEL_COUNT; ++j) //5
			{
				mWeaponsData[i].mScale[j] = ReadFloat(ref lWeaponsData, ref lByteIndex);
			}
			
			for (int j = 0; j < (int)E_WEAPON_LEVEL_ORDERED.E_LEVEL_COUNT; ++j) //5
			{
				mWeaponsData[i].mRate[j] = ReadFloat(ref lWeaponsData, ref lByteIndex);
			}
			
			
			// The current upgrade level comes from the save, not the file, keyed by the same row
			// index i.
			mWeaponsData[i].mCurrentUpgradeLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(i);
		}
		
	}
	
	private void ReloadWeaponsLevelData()
	{
		// Re-reads only the saved upgrade levels. The per-level tables loaded from the file stay
		// unchanged.
		for (int i = 0; i < (int)E_WEAPON_TYPES.E_WEAPON_TOTALMAX; ++i) //21
		{
			mWeaponsData[i].mCurrentUpgradeLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(i);
		}
	}
	
	public static float GetWeaponScaleByLevel(E_WEAPON_TYPES _type, int _level)
	{
		// Converts the E_WEAPON_TYPES value into an ordered row index through WeaponCostData, then
		// finds the manager on the main camera. If no manager is found it logs and returns a
		// neutral scale of 1.0.
		E_WEAPON_TYPE_ORDERED _typeOrdered = (E_WEAPON_TYPE_ORDERED)WeaponCostData.FindWeaponIndexFrom((int)_type);
		WeaponsManager _wpnManager = Camera.mainCamera.gameObject.GetComponent<WeaponsManager>();
		if (_wpnManager == null)			
		{
			DebugLogger.DEBUG_INFO("No weapon Manager!!??");
			return 1.0f;
		}
		// _level is used directly as an array index, so it must be 0 to E_LEVEL_COUNT - 1. Any
		// other value throws IndexOutOfRangeException.
		return _wpnManager.mWeaponsData[(int)_typeOrdered].mScale[_level];
	}
	
	private short ReadShort(ref byte[] aWeaponsData, ref int aByteIndex)
	{
		// Little-endian: the byte at aByteIndex is the low byte. For example, bytes 0x34 then 0x12
		// give 0x1234. The index then moves 2 bytes forward.
		short lValue = (short)((aWeaponsData[aByteIndex + 1] << 8) | (aWeaponsData[aByteIndex]));
		aByteIndex = aByteIndex + 2;
		return lValue;
	}

	private int ReadInteger(ref byte[] aWeaponsData, ref int aByteIndex)
	{
		// Little-endian 32-bit assembly. For example, bytes 0x01 0x00 0x00 0x00 give 1. The index
		// moves 4 bytes forward.
		int lValue = ((aWeaponsData[aByteIndex + 3] << 24) 
			           |  (aWeaponsData[aByteIndex + 2] << 16) 
			           |  (aWeaponsData[aByteIndex + 1] <<  8)  
			           |  (aWeaponsData[aByteIndex]));
		aByteIndex = aByteIndex + 4;
		return lValue;
	}

	private float ReadFloat(ref byte[] contentblock, ref int aByteIndex)
	{
		// The four bytes are copied in file order into a union whose float overlays them. The
		// value is read in the machine's own byte order, which matches the file's little-endian
		// order on little-endian hardware. The index moves 4 bytes forward.
		LBytesToFloat temp = new LBytesToFloat();
		temp.Byte0 = contentblock[aByteIndex++];
		temp.Byte1 = contentblock[aByteIndex++];
		temp.Byte2 = contentblock[aByteIndex++];
		temp.Byte3 = contentblock[aByteIndex++];
		return temp.floatValue;
	}
	
	/// <summary>
	/// Explicit layout puts all four bytes and the float at offsets 0 to 3 of the same memory, so
	/// writing the bytes reinterprets them as a float without any arithmetic.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	struct LBytesToFloat
	{
		[FieldOffset(0)]
		public byte Byte0;
		[FieldOffset(1)]
		public byte Byte1;
		[FieldOffset(2)]
		public byte Byte2;
		[FieldOffset(3)]
		public byte Byte3;
		
		[FieldOffset(0)]
		public float floatValue;
	}	
	
	// Creates the weapon icons based on the data loaded above.
	private void CreateAndLoadWeapons(Rect aParentRect)
	{
		int lEachWidgetSpacing = 20;
		

		int lIndexCounter = 0;
		Vector2 lPosition = new Vector2(0f, 0f);
		lPosition.x = (100 * lIndexCounter) + lEachWidgetSpacing;
		lPosition.y = mParentRect.y;
		
		//---------------------------------------------------
		// First Icon
		//---------------------------------------------------
		Texture2D lEmptyStateIconForMinimeTurretWidgetTex = null;
		// All placeholder textures in this method are null. Each icon's visible image comes later
		// from the weapon atlas when CalculateAndRefreshWeaponPositions calls StartNewObject.
		Texture2D lDragCancelledIconForMinimeTurretWidgetTex = null;
		Texture2D lDragStartedIconForMinimeTurretWidgetTex = null;
		Texture2D lDraggedIconForMinimeTurretWidgetTex = null;
		
		//----------------------------------------------
		// Second Icon 2
		//----------------------------------------------
		Texture2D lEmptyStateIconForSeedsOfACWidgetTex = null;
		Texture2D lDragCancelledIconForSeedsOfACWidgetTex = null;
		Texture2D lDragStartedIconForSeedsOfACWidgetTex = null;
		Texture2D lDraggedIconForSeedsOfACWidgetTex = null;
		
		//---------------------------------------------
		// Third Icon 3
		//---------------------------------------------
		// Gnometicaly Modified Sunflower
		//---------------------------------------------
		Texture2D lEmptyStateIconForGMSunflowerWidgetTex = null;
		Texture2D lDragCancelledIconForGMSunflowerWidgetTex = null;
		Texture2D lDragStartedIconForGMSunflowerWidgetTex = null;
		Texture2D lDraggedIconForGMSunflowerWidgetTex = null;
		//---------------------------------------------
		
		//------------------------------------------------
		// Icon 4
		//------------------------------------------------
		// Gnometicaly Modified SnapDragon
		//------------------------------------------------
		Texture2D lEmptyStateIconForGMSnapDragonWidgetTex = null;
		Texture2D lDragCancelledIconForGMSnapDragonWidgetTex = null;
		Texture2D lDragStartedIconForGMSnapDragonWidgetTex = null;
		Texture2D lDraggedIconForGMSnapDragonWidgetTex = null;

		//------------------------------------------------
		// Icon 5
		//------------------------------------------------
		// Gnometicaly Modified Bramble Patch
		//------------------------------------------------
		Texture2D lEmptyStateIconForWidgetTex = null;
		Texture2D lDragCancelledIconForWidgetTex = null;
		Texture2D lDragStartedIconForWidgetTex = null;
		Texture2D lDraggedIconForWidgetTex = null;
		
		//------------------------------------------------
		// Icon 6
		//------------------------------------------------
		// Snow Plant Parasitinator
		//------------------------------------------------
		Texture2D lEmptyStateIconForSnowPlantTex = null;
		Texture2D lDragCancelledIconForSnowPlantTex = null;
		Texture2D lDragStartedIconForSnowPlantTex = null;
		Texture2D lDraggedIconForSnowPlantTex = null;
		
		
		//------------------------------------------------
		// Icon 7
		//------------------------------------------------
		// GnomeBeamTurret
		//------------------------------------------------
		Texture2D lEmptyStateIconForGnomeBeamTurrettex = null;
		Texture2D lDragCancelledIconForGnomeBeamTurrettex = null;
		Texture2D lDragStartedIconForGnomeBeamTurretTex = null;
		Texture2D lDraggedIconForGnomeBeamTurrettex = null;
		
		//------------------------------------------------
		// Icon 8
		//------------------------------------------------
		// ClockNotWork Not Response
		//------------------------------------------------
		Texture2D lEmptyStateIconForClockNotWorkTex = null;
		Texture2D lDragCancelledIconForClockNotWorkTex = null;
		Texture2D lDragStartedIconForClockNotWorkTex = null;
		Texture2D lDraggedIconForClockNotWorkTex = null;
		
		//------------------------------------------------
		// Icon 9, MachineManTurret
		//------------------------------------------------
		Texture2D lEmptyStateIconForMaxiMeTex = null;
		Texture2D lDragCancelledIconForMaxiMeTex = null;
		Texture2D lDragStartedIconForMaxiMeTex = null;
		Texture2D lDraggedIconForMaxiMeTex = null;
		
		//------------------------------------------------
		// Icon10     
		//------------------------------------------------
		// Mercury Fly Trap
		//------------------------------------------------
		Texture2D lEmptyStateIconForMercuryFlyTrapTex = null;
		Texture2D lDragCancelledIconForMercuryFlyTrapTex = null;
		Texture2D lDragStartedIconForMercuryFlyTrapTex = null;
		Texture2D lDraggedIconForMercuryFlyTrapp = null;
		
		//------------------------------------------------
		// Icon 11
		//------------------------------------------------
		// Lady Bug Decoy
		//------------------------------------------------
		Texture2D lEmptyStateIconForLadyBugDecoyTex = null;
		Texture2D lDragCancelledIconForLadyBugDecoyTex = null;
		Texture2D lDragStartedIconForLadyBugDecoyTex = null;
		Texture2D lDraggedIconForLadyBugDecoy = null;
		
		//------------------------------------------------
		// Icon 12
		//------------------------------------------------
		// MushroomMan
		//------------------------------------------------
		Texture2D lEmptyStateIconForMushroomManTex = null;
		Texture2D lDragCancelledIconForMushroomManTex = null;
		Texture2D lDragStartedIconForMushroomManTex = null;
		Texture2D lDraggedIconForMushroomMan = null;
		
		//------------------------------------------------
		// Icon 13
		//------------------------------------------------
		Texture2D lEmptyStateIconForWellOiledLoaderTex = null;
		Texture2D lDragCancelledIconForWellOiledLoaderTex = null;
		Texture2D lDragStartedIconForWellOiledLoaderTex = null;
		
		
		//------------------------------------------------
		// Icon 14
		//------------------------------------------------
		Texture2D lEmptyStateIconForVolatilePowerSupplyTex = null;
		Texture2D lDragCancelledIconForVolatilePowerSupplyTex = null;
		Texture2D lDragStartedIconForVolatilePowerSupplyTex = null;
		
		
		//------------------------------------------------
		// Icon 15
		//------------------------------------------------
		Texture2D lEmptyStateIconForBeamSplitterTex = null;
		Texture2D lDragCancelledIconForBeamSplitterTex = null;
		Texture2D lDragStartedIconForBeamSplitterTex = null;
	
		//------------------------------------------------
		// Icon 16
		//------------------------------------------------
		Texture2D lEmptyStateIconForRubberBulletsTex = null;
		Texture2D lDragCancelledIconForRubberBulletsTex = null;
		Texture2D lDragStartedIconForRubberBulletsTex = null;
	
		//------------------------------------------------
		// Icon 17
		//------------------------------------------------
		Texture2D lEmptyStateIconForFireSpewerTex = null;
		Texture2D lDragCancelledIconForFireSpewerTex = null;
		Texture2D lDragStartedIconForFireSpewerTex = null;
		Texture2D lDraggedIconForFireSpewer = null;
		
		//------------------------------------------------
		// Icon 18
		//------------------------------------------------
		Texture2D lEmptyStateIconForGrenadeBombTex = null;
		Texture2D lDragCancelledIconForGrenadeBombTex = null;
		Texture2D lDragStartedIconForGrenadeBombTex = null;
		Texture2D lDraggedIconForGrenadeBomb = null;
		
		//------------------------------------------------
		// Icon 19
		//------------------------------------------------
		Texture2D lEmptyStateIconForDDTAirstrikeTex = null;
		Texture2D lDragCancelledIconForDDTAirstrikeTex = null;
		Texture2D lDragStartedIconForDDTAirstrikeTex = null;
		Texture2D lDraggedIconForDDTAirstrike = null;
		
		//------------------------------------------------
		// Icon Phoenix Stone
		//------------------------------------------------
		Texture2D lEmptyIconForPheonixStoneTex = null;
		Texture2D lDragCancelledIconForPheonixStoneTex = null;
		Texture2D lDragStartedIconForPheonixStoneTex = null;
		Texture2D lDraggedIconForPheonixStone = null;
		
		//------------------------------------------------
		// Icon FireTosser
		//------------------------------------------------
		Texture2D lEmptyIconForFireTosserGrenadeTex = null;
		Texture2D lDragCancelledIconForFireTosserGrenadeTex = null;
		Texture2D lDragStartedIconForFireTosserGrenadeTex = null;
		Texture2D lDraggedIconForFireTosserGrenade = null;
		
		
		int lWeaponItemsArrayIdx = 0;
		CWeaponItem lMiniMeTurret;
		CWeaponItem lSeedsAC;
		CWeaponItem lGMSTurret;
		CWeaponItem lGMSnapDragon;
		CWeaponItem lGMBPTurret;
		CWeaponItem lSnowPPTurret;
		CWeaponItem lGnomeBeamTurret;
		CWeaponItem lClockNotWorkTurret;
		CWeaponItem lMaxiMeTurret;
		CWeaponItem lMercuryFlyTrap;
		CWeaponItem lLadyBugDecoyTurret;
		CWeaponItem lMushroomMan;
		CWeaponItem lWellOiledLoader;
		CWeaponItem lVolatilePowerSupply;
		CWeaponItem lBeamSplitter;
		CWeaponItem lRubberBullets;
		CWeaponItem lFireSpewer;
		CWeaponItem lGrenadeBomb;
		CWeaponItem lDDTAirstrike;
		CWeaponItem lPheonixStone;
		CWeaponItem lFireTosserGrenade;
		// Reused for every weapon below. Each getPlayerOwnedWeaponInfos call overwrites it through
		// ref.
		FavoriteWeaponInfo lWeaponInfo = new FavoriteWeaponInfo();

		// Both start rects lie outside the 768-wide reference layout: x -200 is left of the screen
		// and x 968 is right of it. Items stay hidden until CalculateAndRefreshWeaponPositions
		// gives them a bar slot.
		Rect lHiddenLocation = new Rect(-200, 0, 100, 100);
		Rect lIconFirstPosition = new Rect(968, 0, 100, 100);
		
		
		//Minime Turret - Auto Weapon
		lMiniMeTurret = new CWeaponItem(lIconFirstPosition,
		                                lEmptyStateIconForMinimeTurretWidgetTex, 
		                                lDragCancelledIconForMinimeTurretWidgetTex, 
		                                lDragStartedIconForMinimeTurretWidgetTex,
		                               (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION,
		                               TouchAndDragButtonHandler,
		                                (int)E_WEAPON_TYPES.E_WEAPON_NORMAL
		                               );
		
		// The upgrade level is applied here only for this item. RefreshWeaponsCount later sets
		// levels on whichever weapons the player puts in the bar.
		lMiniMeTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_NORMAL, ref lWeaponInfo);
		lMiniMeTurret.SetWeaponUpgradeLevel(lWeaponInfo.mUpgradeLevel);			
		lMiniMeTurret.SetPlaceHolderImage(lDraggedIconForMinimeTurretWidgetTex);
		// The item is built with the fetch-position behaviour and then switched to drag, so it
		// follows TouchAndDragButtonHandler's pressed, hold and released flow.
		lMiniMeTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		// This Add must stay first, at index 0 (E_WEAPON_MINIME_TURRET). The Init methods below fetch
		// items by fixed index.
		mWeaponItemsArray.Add(lMiniMeTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;

		//Create TOTTER (Seeds of appropriate composition) - Auto Weapon
		lSeedsAC = new CWeaponItem(lIconFirstPosition,
		                           lEmptyStateIconForSeedsOfACWidgetTex,
		                           lDragCancelledIconForSeedsOfACWidgetTex,
		                           lDragStartedIconForSeedsOfACWidgetTex,
			                           (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION,
		                           TouchAndDragButtonHandler,
		                           (int)E_WEAPON_TYPES.E_WEAPON_SEEDSAC
		                          );
		
		// SeedsAC, like the following items up to Mushroom Man, takes the drag handler and drag
		// behaviour, placing it with the shadow and grid check.
		lSeedsAC.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_SEEDSAC, ref lWeaponInfo);
		lSeedsAC.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lSeedsAC.SetPlaceHolderImage(lDraggedIconForSeedsOfACWidgetTex);

		mWeaponItemsArray.Add(lSeedsAC);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//Gnometicaly Modified Sunflowers - Auto Weapon
		lGMSTurret = new CWeaponItem(lIconFirstPosition,
		                             lEmptyStateIconForGMSunflowerWidgetTex,
		                             lDragCancelledIconForGMSunflowerWidgetTex,
		                             lDragStartedIconForGMSunflowerWidgetTex, 
		                             (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                             TouchAndDragButtonHandler,
		                             (int)E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER
		                             );
			
		lGMSTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER, ref lWeaponInfo);
		lGMSTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lGMSTurret.SetPlaceHolderImage(lDraggedIconForGMSunflowerWidgetTex);
		
		mWeaponItemsArray.Add(lGMSTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//Gnometicaly Modified SnapDragon - Auto Weapon
		lGMSnapDragon = new CWeaponItem(lIconFirstPosition,
		                                lEmptyStateIconForGMSnapDragonWidgetTex,
		                                lDragCancelledIconForGMSnapDragonWidgetTex,
		                                lDragStartedIconForGMSnapDragonWidgetTex,
		                                (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                TouchAndDragButtonHandler,
		                                (int)E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON
		                                );
		lGMSnapDragon.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON, ref lWeaponInfo);
		lGMSnapDragon.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lGMSnapDragon.SetPlaceHolderImage(lDraggedIconForGMSnapDragonWidgetTex);
		
		mWeaponItemsArray.Add(lGMSnapDragon);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//Gnometicaly Modified Bramble Patch - Auto Weapon
		lGMBPTurret = new CWeaponItem(lIconFirstPosition,
		                              lEmptyStateIconForWidgetTex,
		                              lDragCancelledIconForWidgetTex,
		                              lDragStartedIconForWidgetTex,
		                             (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                              TouchAndDragButtonHandler, 
		                              (int)E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH
		                              );
		
		lGMBPTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH, ref lWeaponInfo);
		lGMBPTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lGMBPTurret.SetPlaceHolderImage(lDraggedIconForWidgetTex);
		
		mWeaponItemsArray.Add(lGMBPTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//Gnometicaly Modified Snow Plant Parasitinator - Auto Weapon
		lSnowPPTurret = new CWeaponItem(lIconFirstPosition,
		                                lEmptyStateIconForSnowPlantTex,
		                                lDragCancelledIconForSnowPlantTex,
		                                lDragStartedIconForSnowPlantTex,
		                                (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                TouchAndDragButtonHandler,
		                                (int)E_WEAPON_TYPES.E_WEAPON_SNOW_PP
		                               );
		
		lSnowPPTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_SNOW_PP, ref lWeaponInfo);

		lSnowPPTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lSnowPPTurret.SetPlaceHolderImage(lDraggedIconForSnowPlantTex);
		
		mWeaponItemsArray.Add(lSnowPPTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//Gnometicaly Modified Gnome Beam Turret
		lGnomeBeamTurret = new CWeaponItem(lIconFirstPosition,
		                                   lEmptyStateIconForGnomeBeamTurrettex,
		                                   lDragCancelledIconForGnomeBeamTurrettex,
		                                   lDragStartedIconForGnomeBeamTurretTex,
		                                    (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                   TouchAndDragButtonHandler,
		                                   (int)E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET
		                                  );
		
		lGnomeBeamTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET, ref lWeaponInfo);
		lGnomeBeamTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lGnomeBeamTurret.SetPlaceHolderImage(lDraggedIconForGnomeBeamTurrettex);
		
		
		mWeaponItemsArray.Add(lGnomeBeamTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//ClockNot Work - Auto Weapon
		lClockNotWorkTurret = new CWeaponItem(lIconFirstPosition,
		                                      lEmptyStateIconForClockNotWorkTex,
		                                      lDragCancelledIconForClockNotWorkTex,
		                                      lDragStartedIconForClockNotWorkTex,
		                                      (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                      TouchAndDragButtonHandler, 
		                                      (int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK
		                                      );

		lClockNotWorkTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK, ref lWeaponInfo);
		lClockNotWorkTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lClockNotWorkTurret.SetPlaceHolderImage(lDraggedIconForClockNotWorkTex);

		mWeaponItemsArray.Add(lClockNotWorkTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//----------------------------------------------
		// MachineManTurret - Auto Weapon
		//----------------------------------------------
		lMaxiMeTurret = new CWeaponItem(lIconFirstPosition,
		                                lEmptyStateIconForMaxiMeTex,
		                                lDragCancelledIconForMaxiMeTex,
		                                lDragStartedIconForMaxiMeTex,
		                                (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                TouchAndDragButtonHandler, 
		                                (int)E_WEAPON_TYPES.E_WEAPON_MAXI_ME
		                                );
		
		lMaxiMeTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_MAXI_ME, ref lWeaponInfo);
		lMaxiMeTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lMaxiMeTurret.SetPlaceHolderImage(lDraggedIconForMaxiMeTex);

		mWeaponItemsArray.Add(lMaxiMeTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//-------------------------------
		// Mercury Fly Trap - Auto Weapon
		//-------------------------------
		lMercuryFlyTrap = new CWeaponItem(lIconFirstPosition,
		                                  lEmptyStateIconForMercuryFlyTrapTex,
		                                  lDragCancelledIconForMercuryFlyTrapTex,
		                                  lDragStartedIconForMercuryFlyTrapTex,
		                                  (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                  TouchAndDragButtonHandler, 
		                                  (int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP
		                                  );
		
		lMercuryFlyTrap.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP, ref lWeaponInfo);
		lMercuryFlyTrap.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lMercuryFlyTrap.SetPlaceHolderImage(lDraggedIconForMaxiMeTex);

		mWeaponItemsArray.Add(lMercuryFlyTrap);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//--------------------------------
		// Lady Bug Decoy
		//--------------------------------
		lLadyBugDecoyTurret = new CWeaponItem(lIconFirstPosition,
		                                      lEmptyStateIconForMercuryFlyTrapTex,
		                                      lDragCancelledIconForMercuryFlyTrapTex,
		                                      lDragStartedIconForMercuryFlyTrapTex,
		                                      (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                      TouchAndDragButtonHandler, 
		                                      (int)E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY
		                                      );
		
		lLadyBugDecoyTurret.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY, ref lWeaponInfo);
		lLadyBugDecoyTurret.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lLadyBugDecoyTurret.SetPlaceHolderImage(lDraggedIconForLadyBugDecoy);

		mWeaponItemsArray.Add(lLadyBugDecoyTurret);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//-------------------------------
		// Mushroom Man
		//-------------------------------
		lMushroomMan = new CWeaponItem(lIconFirstPosition,
		                               lEmptyStateIconForMushroomManTex,
		                               lDragCancelledIconForMushroomManTex,
		                               lDragStartedIconForMushroomManTex,                          
		                               (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                               TouchAndDragButtonHandler, 
		                               (int)E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN
		                               );
		
		lMushroomMan.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN, ref lWeaponInfo);
		lMushroomMan.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lMushroomMan.SetPlaceHolderImage(lDraggedIconForMushroomMan);

		mWeaponItemsArray.Add(lMushroomMan);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//-------------------------------
		// Well Oiled Loader
		//-------------------------------
		lWellOiledLoader = new CWeaponItem(lIconFirstPosition,
		                                   lEmptyStateIconForWellOiledLoaderTex,
		                                   lDragCancelledIconForWellOiledLoaderTex,
		                                   lDragStartedIconForWellOiledLoaderTex,
		                                   (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                    TouchAndReleaseButtonEventHandler,
		                                   (int)E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER
		                                   );
		
		// From here on some items use the release handler instead: a tap selects them and
		// releasing spawns them without a drag or placement check.
		lWellOiledLoader.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER, ref lWeaponInfo);
		lWellOiledLoader.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;

		mWeaponItemsArray.Add(lWellOiledLoader);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//-------------------------------
		// Volatile Power Supply
		//-------------------------------
		lVolatilePowerSupply = new CWeaponItem(lHiddenLocation,
		                                       lEmptyStateIconForVolatilePowerSupplyTex,
		                                       lDragCancelledIconForVolatilePowerSupplyTex,
		                                       lDragStartedIconForVolatilePowerSupplyTex,
		                                       (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                        TouchAndReleaseButtonEventHandler, 
		                                           (int)E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY
		                                       );
		
		// These three release items (power supply, beam splitter and rubber bullets) start at the
		// left hidden rect rather than the right one. Either way they only appear once assigned a
		// bar slot.
		lVolatilePowerSupply.SetWidgetRect(lHiddenLocation);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY, ref lWeaponInfo);
		lVolatilePowerSupply.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;

		mWeaponItemsArray.Add(lVolatilePowerSupply);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//---------------------------------
		// Beam Splitter
		//---------------------------------	  
		lBeamSplitter = new CWeaponItem(lHiddenLocation,
		                                lEmptyStateIconForBeamSplitterTex,
		                                lDragCancelledIconForBeamSplitterTex,
		                                lDragStartedIconForBeamSplitterTex,
		                                (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                TouchAndReleaseButtonEventHandler,
		                                (int)E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER
		                                );
		
		lBeamSplitter.SetWidgetRect(lHiddenLocation);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER, ref lWeaponInfo);
		lBeamSplitter.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;

		mWeaponItemsArray.Add(lBeamSplitter);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//---------------------------------
		// RubberBullets
		//---------------------------------	  
		lRubberBullets = new CWeaponItem(lHiddenLocation,
		                                 lEmptyStateIconForRubberBulletsTex,
		                                 lDragCancelledIconForRubberBulletsTex,
		                                 lDragStartedIconForRubberBulletsTex,
		                                 (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                                 TouchAndReleaseButtonEventHandler,
		                                 (int)E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS
		                                 );
		
		lRubberBullets.SetWidgetRect(lHiddenLocation);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS, ref lWeaponInfo);
		lRubberBullets.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;
		
		mWeaponItemsArray.Add(lRubberBullets);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//--------------------------
		// FireSpewer
		//--------------------------
		lFireSpewer = new CWeaponItem(lIconFirstPosition,
		                              lEmptyStateIconForFireSpewerTex,
		                              lDragCancelledIconForFireSpewerTex,
		                              lDragStartedIconForFireSpewerTex,
		                              (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                TouchAndReleaseButtonEventHandler, 
		                              (int)E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER
		                              );
		
		// Fire spewer is a release weapon; InitFireSpewer spawns it at the gnome.
		lFireSpewer.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER, ref lWeaponInfo);
		lFireSpewer.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;
		
		lFireSpewer.SetPlaceHolderImage(lDraggedIconForFireSpewer);
		
		mWeaponItemsArray.Add(lFireSpewer);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;

		//--------------------------
		// PersonalGrenadeLauncher 
		//--------------------------
		lGrenadeBomb = new CWeaponItem(lIconFirstPosition,
		                               lEmptyStateIconForGrenadeBombTex,
		                               lDragCancelledIconForGrenadeBombTex,
		                               lDragStartedIconForGrenadeBombTex,
		                               (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION , 
		                               TouchAndDragButtonHandler, 
		                               (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB
		                               );
		
		// The grenade uses the drag handler: the release point on the grid becomes its target,
		// while the throw starts at the gnome.
		lGrenadeBomb.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB, ref lWeaponInfo);
		lGrenadeBomb.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lGrenadeBomb.SetPlaceHolderImage(lDraggedIconForGrenadeBomb);

		mWeaponItemsArray.Add(lGrenadeBomb);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//----------------------------
		// FireTosserGrenade
		//----------------------------
		lFireTosserGrenade = new CWeaponItem(lIconFirstPosition,
		                                     lEmptyIconForFireTosserGrenadeTex,
		                                     lDragCancelledIconForFireTosserGrenadeTex,
		                                     lDragStartedIconForFireTosserGrenadeTex,            
		                                      (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                       TouchAndDragButtonHandler, 
		                                     (int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER
		                                     );
		
		// Added before the airstrike and Phoenix Stone, so the fire tosser sits at index 18.
		// InitFireTosserGrenade relies on that position.
		lFireTosserGrenade.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER, ref lWeaponInfo);
		lFireTosserGrenade.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_DRAG;
		lFireTosserGrenade.SetPlaceHolderImage(lDraggedIconForFireTosserGrenade);

		mWeaponItemsArray.Add(lFireTosserGrenade);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//---------------------------
		// DDTAirstrike
		//---------------------------
		lDDTAirstrike = new CWeaponItem(lIconFirstPosition,
		                                lEmptyStateIconForDDTAirstrikeTex,
		                                lDragCancelledIconForDDTAirstrikeTex,
		                                lDragStartedIconForDDTAirstrikeTex,
		                                 (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                 TouchAndReleaseButtonEventHandler, 
		                                (int)E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE
		                                );
		
		// Index 19, which InitDDTAirStrike uses to disable this icon.
		lDDTAirstrike.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE, ref lWeaponInfo);
		lDDTAirstrike.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;

		mWeaponItemsArray.Add(lDDTAirstrike);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		//---------------------------
		// PheonixStone
		//---------------------------
		lPheonixStone = new CWeaponItem(lIconFirstPosition,
		                                lEmptyIconForPheonixStoneTex,
		                                lDragCancelledIconForPheonixStoneTex,
		                                lDragStartedIconForPheonixStoneTex,           
		                                 (int)E_WIDGET_TOUCH_EVENT_ACTION.E_ONLYTOUCH_FETCHPOSITION ,
		                                 TouchAndReleaseButtonEventHandler, 
		                                (int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE
		                                );
		
		// Last item, at index 20. InitPheonixStone reaches it through its ordered enum value, so
		// that value must equal this position.
		lPheonixStone.SetWidgetRect(lIconFirstPosition);
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE, ref lWeaponInfo);
		lPheonixStone.mWidgetTouchBehaviour = (int)E_WIDGET_TOUCH_EVENT_ACTION.E_WIDGETEVENT_RELSEASE;
		
		lPheonixStone.SetPlaceHolderImage(lDraggedIconForPheonixStone);

		mWeaponItemsArray.Add(lPheonixStone);
		lWeaponItemsArrayIdx = lWeaponItemsArrayIdx + 1;
		
		
		// One-shot subscription: EventHandler_OnGameStarted enables the icons and then removes
		// itself.
		LevelLoadFade.mEventHandler_GameStarted += EventHandler_OnGameStarted;
		DisableAllIcons();
		
		// Builds the bar from the player's saved preference slots and starts each shown icon's
		// atlas object.
		CalculateAndRefreshWeaponPositions(-1);
	}
	
	private void Cheat_LoadFreeAmmos()
	{
		DebugLogger.DEBUG_INFO("CHEAT MODE: Free WEAPONS YAY!");
		CWeaponItem wpn;
		for (int i = 0; i < mWeaponItemsArray.Count; ++i)
		{
			wpn = mWeaponItemsArray[i] as CWeaponItem;
		}
	}

	public void RefreshAllWeaponForWeaponid()
	{
	}
	
	public void RefreshWeaponForWeaponid(int weaponid)
	{
		int idx = FindWeaponIndexFrom(weaponid);
		CWeaponItem lWpnItem = mWeaponItemsArray[idx] as CWeaponItem;
		FavoriteWeaponInfo lWeaponInfo = new FavoriteWeaponInfo();
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos(weaponid, ref lWeaponInfo);
	}
	
	public void RefreshWeaponsCount( int aNewAcquiredWeaponID ) {
		
		RefreshWeaponsCount(aNewAcquiredWeaponID, true);
	}
	
	/// <summary>
	/// Resets the icon objects of the current bar and re-reads the upgrade level of each preferred
	/// weapon. It then rebuilds the bar, which clears and refills mAvailableItemsArray, so the
	/// lasting effect of the loop is the new upgrade levels. Finally it enables the weapons if
	/// asked.
	/// </summary>
	public void RefreshWeaponsCount(int aNewAcquiredWeaponID, bool bNeedEnableAllWeapons)
	{
		// ResetWeaponObject runs before the list is cleared, so the old bar's icon objects are
		// released before StartNewObject creates new ones.
		foreach(CWeaponItem lItem in mAvailableItemsArray)
		{
			lItem.ResetWeaponObject();
		}
		mAvailableItemsArray.Clear();
		ArrayList lAvailableItemsForDraggingOldIndexArray = new ArrayList();
		int lPlayerPreferenceType = -1;
		int lNewWeaponArrayIndex = -1;
		bool bWeaponsDestroyed = false;
		
		CWeaponItem lTemp;
		FavoriteWeaponInfo lOutFavInfo = new FavoriteWeaponInfo();
		for (int i = 0; i < 6; ++i)
		{
			// Each of the six preference slots holds a weapon type or -1 for empty. Empty slots
			// are skipped.
			lPlayerPreferenceType = AutoSaveManager.AllPlayerPreferenceWeapons[i];
			if (lPlayerPreferenceType == -1)
				continue;
			
			lNewWeaponArrayIndex = FindWeaponIndexFrom(lPlayerPreferenceType);
			lTemp = mWeaponItemsArray[lNewWeaponArrayIndex] as CWeaponItem;
			AutoSaveManager.Instance.getPlayerOwnedWeaponInfos((int)lPlayerPreferenceType, ref lOutFavInfo);
			// The weapon data rows are not touched here; ReloadWeaponsLevelData covers those.
			lTemp.SetWeaponUpgradeLevel(lOutFavInfo.mUpgradeLevel);
			
			CWeaponItem lTempFrom = mWeaponItemsArray[i] as CWeaponItem;
			
			mAvailableItemsArray.Add(lTemp);
			lAvailableItemsForDraggingOldIndexArray.Add(lNewWeaponArrayIndex);
		}
		
		// The -1 argument is accepted but not read by the rebuild.
		CalculateAndRefreshWeaponPositions(-1);
		//---------------------------------
		// Enable all weapons in inventory
		//---------------------------------
		if (bNeedEnableAllWeapons)
			EnableAllWeaponInInventory();
	}
	
	public void EnableAllWeaponInInventory()
	{
		//Find if any fade effects are running currently
		GameObject fadeObj = GameObject.Find("Fade");
		// While a "Fade" transition exists nothing is enabled. A later call has to do it.
		if(fadeObj != null)
		{
			return ;
		}
		
		for (int i = 0; i < mAvailableItemsArray.Count; ++i)
		{
			CWeaponItem widgetItem = mAvailableItemsArray[i] as CWeaponItem;
			// Items still marked running, meaning their placed weapon is still live, stay
			// disabled.
			if(!widgetItem.IsRunning())
				widgetItem.Enable();
		}
	}
	
	/// <summary>
	/// Rebuilds the bar from scratch. Every item is first moved to the hidden rect; then, for each
	/// non-empty preference slot i, that slot's weapon moves to mIconBarRectArray[i] and is
	/// appended to mAvailableItemsArray. Finally each shown item starts its atlas icon object.
	/// </summary>
	public void CalculateAndRefreshWeaponPositions(int aNewAcquiredWeaponID)
	{
		mAvailableItemsArray.Clear();
		
		Rect lHiddenLocation = new Rect(-200, 0, 100, 100);
		Rect lIconFirstPosition = new Rect(968, 0, 100, 100);
		// Hiding all 21 first makes sure a weapon removed from the preferences leaves the bar.
		foreach(CWeaponItem lItem in mWeaponItemsArray)
		{
			lItem.SetWidgetRect(lHiddenLocation);
		}
		
		ArrayList lAvailableItemsForDraggingOldIndexArray = new ArrayList();
		int lPlayerPreferenceType = -1;
		int lNewWeaponArrayIndex = -1;
		bool bWeaponsDestroyed = false;
		
		CWeaponItem lTemp;
		for (int i = 0; i < 6; ++i)
		{
			lPlayerPreferenceType = AutoSaveManager.AllPlayerPreferenceWeapons[i];
			if (lPlayerPreferenceType == -1)
				continue;
			
			lNewWeaponArrayIndex = FindWeaponIndexFrom(lPlayerPreferenceType);
			lTemp = mWeaponItemsArray[lNewWeaponArrayIndex] as CWeaponItem;
			// Position follows the preference slot, while the list index does not. For example,
			// with slots [A, -1, B, ...], B is drawn at x 246 (slot 2) yet sits at list index 1. A
			// weapon listed in two slots is added twice and ends at the later slot's rect.
			lTemp.SetWidgetRect(mIconBarRectArray[i]);
			mAvailableItemsArray.Add(lTemp);
			lAvailableItemsForDraggingOldIndexArray.Add(lNewWeaponArrayIndex);
		}
		
		Rect lWeaponIconPositionOnScreen = new Rect(0, 0, 0, 0);
		int lWeaponTextureBorderPixels = 60;
		
		for (int i = 0; i < mAvailableItemsArray.Count; ++i)
		{
			lTemp = mAvailableItemsArray[i] as CWeaponItem;
			
			//----------------------------------------------------------------
			// Fetch Texture Name that you want to be displayed onScreen
			//----------------------------------------------------------------
			string lIconDefaultState_WeaponTextureName = CommonData.GetWeaponTextureNameForStatesInAtlas((E_WEAPON_TYPES)lTemp.mWeaponID, 0);
			string lIconDraggedState_WeaponTextureName = CommonData.GetWeaponTextureNameForStatesInAtlas((E_WEAPON_TYPES)lTemp.mWeaponID, 3);
			//----------------------------------------------------------------
			//Start existence of Icons
			//----------------------------------------------------------------
			lTemp.StartNewObject (this, lIconDefaultState_WeaponTextureName, lIconDraggedState_WeaponTextureName);
		}
	}
	
	
	
	//-----------------------------------------------------------------------
	// Handler for the end of the current level.
	//-----------------------------------------------------------------------
	public void OnLevelEnded(System.Object sender, System.EventArgs e)
	{
		// Icons are disabled first so no new weapon can be started while the live ones are
		// destroyed.
		DisableAllIcons();
		DestroyAllWeaponsFromScreen();
		// The handler removes itself, so it fires once per Init subscription.
		GameLogic.sGameLogic.LevelEnded -= OnLevelEnded;
	}
	
	/// <summary>
	/// Destroys the object behind a weapon field and nulls the field through ref. Where a
	/// BaseWeapon component is present, its DestroyObjects runs first. Returns true only when there
	/// was an object, and callers use that to clear matching on-field flags.
	/// </summary>
	bool DestroyWeapon(ref GameObject aWeapon)
	{
		if(null != aWeapon)
		{
			BaseWeapon lWeaponRef = aWeapon.GetComponent<BaseWeapon>();
			// The grenade and the fire tosser are no BaseWeapons: the grenade, as in Update, has no
			// objects of its own to release, and the fire tosser's are released by its caller.
			if (lWeaponRef != null)
				lWeaponRef.DestroyObjects();
			UnityEngine.Object.Destroy(aWeapon);
			aWeapon = null;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears every weapon field. On-field flags and mIsPhoenixStoneActive are cleared only for
	/// kinds that actually had a live instance.
	/// </summary>
	public void DestroyAllWeaponsFromScreen()
	{
		DestroyWeapon(ref mMiniMeInstance);
		DestroyWeapon(ref mSeedsACInstance);
		
		if(DestroyWeapon(ref mGMSunflowerInstance))
			mIsSunFlowerTurretOnGameField = false;
		if(DestroyWeapon(ref mGMSnapDragonInstance))
			mIsSnapDragonTurretOnGameField =false;
		DestroyWeapon(ref mGMBramblePatchInstance);
		if( DestroyWeapon(ref mSnowPlantInstance))
			mIsSnowPPTurretOnGameField = false;
		
		if( DestroyWeapon(ref mGnomeBeamTurretInstance))
			mIsGnomeBeamTurretOnGameField = false;
		
		DestroyWeapon(ref mClockNotWorkInstance);
		
		if(DestroyWeapon(ref mMaxiMeInstance))
			mIsGnomeMaxiMeTurretOnGameField = false;
		DestroyWeapon(ref mMercuryFlyTrapInstance);
		DestroyWeapon(ref mLadyBugDecoyInstance);
		DestroyWeapon(ref mMushroomManInstance); //Locust bait
		DestroyWeapon(ref mWellOiledLoaderInstance);
		DestroyWeapon(ref mVolatilePowetSupplyInstance);
		DestroyWeapon(ref mBeamSplitterInstance);
		DestroyWeapon(ref mRubberBulletsInstance);
		DestroyWeapon(ref mGrenadeBombInstance);
		DestroyWeapon(ref mFireSpewerInstance); //napalm
		DestroyWeapon(ref mDDTAirstrikeInstance);
		if(DestroyWeapon(ref mPheonixStoneInstance))
			mIsPhoenixStoneActive = false;
		
		// The fire tosser is no BaseWeapon, so its objects are released here before DestroyWeapon.
		if(mFireTosserGrenadeInstance != null)
			mFireTosserGrenadeInstance.GetComponent<FireTosser>().DestroyObjects();
		if(DestroyWeapon(ref mFireTosserGrenadeInstance))
			mIsFireTosserBurnEffectOnGameField = false;
		
	}
	
	//-------------------------------------------------------
	// The placeholder icon should be redrawn  at  its 
	// default location. This place would be in upper screen
	// out of focus.
	//-------------------------------------------------------
	private void SetPlaceHolderIconPositionToDefault(int aSelectedWeaponID)
	{
		// The argument is used as a position in mWeaponItemsArray, as returned by
		// FindWeaponIndexFrom.
		CWeaponItem lTemp = mWeaponItemsArray[aSelectedWeaponID] as CWeaponItem;
		Rect lHiddenLocation = lTemp.GetWidgetRect();
		// x -500 moves the dragged placeholder off the left edge while keeping its size, so the
		// icon looks returned to the bar.
		lHiddenLocation.x = -500;
		lHiddenLocation.y = 0;
		lTemp.SetPlaceHolderImagePosition(lHiddenLocation);
	}
	
	/// <summary>
	/// Manages one live weapon per frame. A dead instance is destroyed, its field nulled, its
	/// icon's cool-down started and aIsAnyWeaponSlotEmpty raised. A live one shows its life as the
	/// icon timer. With no instance, a cooling icon refreshes its cool-down text. The object must
	/// carry a BaseWeapon component.
	/// </summary>
	private void UpdateWeapon(ref GameObject lWeapon, E_WEAPON_TYPES weaponType, ref bool aIsAnyWeaponSlotEmpty)
	{
		if (lWeapon != null)
		{
			BaseWeapon lWeaponRef = lWeapon.GetComponent<BaseWeapon>();
			int lTempIndex = FindWeaponIndexFrom((int)weaponType);
			CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;

			// DestroyObjects runs before the GameObject is destroyed, as in DestroyWeapon.
			if (lWeaponRef.IsDead())
			{
				lWeaponRef.DestroyObjects();
				UnityEngine.Object.Destroy(lWeapon);
				lWeapon = null;
				// The one-argument overload clears the timer and starts the cool-down instead of
				// re-enabling at once.
				SetWeaponProperties(lTemp);
				aIsAnyWeaponSlotEmpty = true;
			}
			else
			{
				lTemp.SetTimerStringValue(lWeaponRef.GetLife());
			}
		}
		else
		{
			int lTempIndex = FindWeaponIndexFrom((int)weaponType);
			CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
			if( lTemp.isInCollingPeriods())
				lTemp.SetCoolDownTimerStringValue();
			
		}
	}
	
	void Update()
	{
		// While paused nothing advances: no icon updates, no selection timer and no lifetime
		// checks.
		if (CommonData.mGamePaused == true)
		{
			return;
		}
		// Icons update first, which also feeds frame time to the selection manager so the
		// slow-motion window can expire.
		UpdateWeaponIcons();
		
		//---------------------------
		// Managing Weapon Lifetimes
		//---------------------------
		bool lIsAnyWeaponSlotEmpty = false;
		
		// The generic path handles every kind whose spawned object carries a BaseWeapon. The
		// grenade, fire tosser and Phoenix Stone get their own blocks below.
		UpdateWeapon(ref mMiniMeInstance, E_WEAPON_TYPES.E_WEAPON_NORMAL, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mSeedsACInstance, E_WEAPON_TYPES.E_WEAPON_SEEDSAC, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mGMSunflowerInstance, E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mGMSnapDragonInstance, E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mGMBramblePatchInstance, E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mSnowPlantInstance, E_WEAPON_TYPES.E_WEAPON_SNOW_PP, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mGnomeBeamTurretInstance, E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mClockNotWorkInstance, E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mMaxiMeInstance, E_WEAPON_TYPES.E_WEAPON_MAXI_ME, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mMercuryFlyTrapInstance, E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mLadyBugDecoyInstance, E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mMushroomManInstance, E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mWellOiledLoaderInstance, E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mVolatilePowetSupplyInstance, E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mBeamSplitterInstance, E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mRubberBulletsInstance, E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS, ref lIsAnyWeaponSlotEmpty);
		UpdateWeapon(ref mFireSpewerInstance, E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER, ref lIsAnyWeaponSlotEmpty);
		
		if(mGrenadeBombInstance != null)
		{
			// The same level test as GenerateAndPlaceNewWeaponOnPlayArea selects the component
			// type. Below E_GRENADE_TO_RELIGIOUS the instance came from the GrenadeBomb prefab,
			// and at or above it from GrenadeRS.
			if( AutoSaveManager.Instance.GetWeaponCurrentLevel((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB) < (int)GRENADE_UPGRADE_LEVEL.E_GRENADE_TO_RELIGIOUS	)
			{
				GrenadeBomb lWeaponRef = mGrenadeBombInstance.GetComponent<GrenadeBomb>();				
				int lTempIndex = FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB);
				CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
				if (lWeaponRef.IsDead())
				{
					UnityEngine.Object.Destroy(mGrenadeBombInstance);
					mGrenadeBombInstance = null;
					SetWeaponProperties(lTemp);
					// The grenade shows no life timer while in flight. It is only removed when
					// dead, which starts the cool-down and triggers the bar rebuild.
					lIsAnyWeaponSlotEmpty = true;
				}			
			}
			else
			{
				GrenadeRS lWeaponRef = mGrenadeBombInstance.GetComponent<GrenadeRS>();				
				int lTempIndex = FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB);
				CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
				if (lWeaponRef.IsDead())
				{
					DebugLogger.DEBUG_INFO("Removing Grenade RS ----------------!");
					UnityEngine.Object.Destroy(mGrenadeBombInstance);
					mGrenadeBombInstance = null;
					SetWeaponProperties(lTemp);
					lIsAnyWeaponSlotEmpty = true;
				}	
			}
		}
		else
		{
			int lTempIndex = FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB);
			CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
			if( lTemp.isInCollingPeriods())
				lTemp.SetCoolDownTimerStringValue();
		}
		// The fire tosser is no BaseWeapon, so, like the grenade, it is asked for its own life here.
		if (mFireTosserGrenadeInstance != null)
		{
			FireTosser lFireTosser = mFireTosserGrenadeInstance.GetComponent<FireTosser>();
			CWeaponItem lTemp = mWeaponItemsArray[FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER)] as CWeaponItem;
			if (lFireTosser.IsDead())
			{
				lFireTosser.DestroyObjects();
				UnityEngine.Object.Destroy(mFireTosserGrenadeInstance);
				mFireTosserGrenadeInstance = null;
				SetWeaponProperties(lTemp);
				lIsAnyWeaponSlotEmpty = true;
			}
			else
			{
				lTemp.SetTimerStringValue(lFireTosser.GetLife());
			}
		}
		else
		{
			// With a null instance UpdateWeapon only refreshes the fire tosser's cool-down text.
			UpdateWeapon(ref mFireTosserGrenadeInstance, E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER, ref lIsAnyWeaponSlotEmpty);
		}
		UpdateWeapon(ref mDDTAirstrikeInstance, E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE, ref lIsAnyWeaponSlotEmpty);
		
		bool isCountExhausted= false;
		
		//--------------------------
		// Pheonix Stone Is Special
		//--------------------------
		if (mPheonixStoneInstance != null)
		{
			BaseWeapon lWeaponRef = mPheonixStoneInstance.GetComponent<BaseWeapon>();
			int lTempIndex = FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE);
			CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
			
			// Upgrade levels start at 1, so level 1 reads sUsageCountArray[0]. The level must be
			// at least 1 here, or the index becomes -1.
			int _tierIndex = mWeaponsData[(int)E_WEAPON_TYPE_ORDERED.E_WEAPON_PHEONIX_STONE].mCurrentUpgradeLevel - 1; 
			
			if (lWeaponRef.IsDead())
			{
				lWeaponRef.DestroyObjects();
				UnityEngine.Object.Destroy(mPheonixStoneInstance);
				mPheonixStoneInstance = null;
				// Once uses reach the tier's limit, the icon gets a zero timer and stays disabled
				// without a cool-down, so no more stones are possible until ResetWeaponsForRestart
				// clears the count.
				if(PhoenixStone.sUsageCountArray[_tierIndex] <= mPheonixStoneUsageCount)
				{
					lTemp.SetTimerStringValue(0.0f);
					lTemp.Disable();
				}
				else
				{
					SetWeaponProperties(lTemp);
				}
				lIsAnyWeaponSlotEmpty = true;
				mIsPhoenixStoneActive = false;
			}
			else
			{
				// While the stone lives, the timer shows uses left, clamped at zero. For example,
				// a limit of 3 with 1 use shows 2.
				int _leftover = PhoenixStone.sUsageCountArray[_tierIndex] - mPheonixStoneUsageCount;
				if( _leftover < 0)
					_leftover = 0;
				lTemp.SetTimerStringValue(_leftover);
				
			}
		}
		else
		{
			int lTempIndex = FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE);
			CWeaponItem lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
			if( lTemp.isInCollingPeriods())
				lTemp.SetCoolDownTimerStringValue();
		}
		
		if (lIsAnyWeaponSlotEmpty == true)
		{
			// Any weapon ending this frame rebuilds the bar so its icon objects are recreated.
			CalculateAndRefreshWeaponPositions(-1);
		}
	}
	
	/// <summary>
	/// Restart variant. Besides clearing the timer, true marks the item not running and enables it
	/// at once, skipping any cool-down.
	/// </summary>
	private void SetWeaponProperties(CWeaponItem aWeaponItem, bool bNoCooling)
	{
		aWeaponItem.SetTimerStringValue(0f);
		if (bNoCooling)
		{
			aWeaponItem.SetIsRunning(false);
			aWeaponItem.Enable();
		}
	}
	/// <summary>
	/// Normal end of a weapon: the timer is cleared and the icon starts cooling down.
	/// </summary>
	private void SetWeaponProperties(CWeaponItem aWeaponItem)
	{
		aWeaponItem.SetTimerStringValue(0f);
		aWeaponItem.StartCollingDown();
	}
	
	//-----------------------------------------------
	// Enable icons during game play
	//-----------------------------------------------
	public void EnableAllIcons()
	{
		// Only the first six bar items are considered, which covers every entry the six preference
		// slots can add.
		for (int i = 0; i < 6; ++i)
		{
			if (i < mAvailableItemsArray.Count)
			{
				CWeaponItem lCWeaponItem = mAvailableItemsArray[i] as CWeaponItem;
				// On air levels, weapons in the save's non-aerial list are flagged and kept
				// disabled, while the rest are enabled.
				if (GameLogic.IsAirLevel)
				{
					if (!AutoSaveManager.Instance.ContainedInNonAerialLevelWeapon(lCWeaponItem.mWeaponID))
					{
						lCWeaponItem.Enable();
					}
					else
					{
						lCWeaponItem.SetNonAerialLevelWeapon(true);
						lCWeaponItem.Disable();
					}
				}
				else
				{
					lCWeaponItem.Enable();
				}
			}
		}
	}
	
	//-----------------------------------------------
	// Disable Icons onPlayer death
	//-----------------------------------------------
	
	public void DisableAllIcons()
	{
		CWeaponItem lCWeaponItem;
		// Each bar item is disabled and deselected, so a selection held when the gnome dies or the
		// level ends does not carry over.
		for (int i = 0; i < 6; ++i)
		{
			if (i < mAvailableItemsArray.Count)
			{
				lCWeaponItem = mAvailableItemsArray[i] as CWeaponItem;
				lCWeaponItem.Disable();
				lCWeaponItem.SetItemSelected(false);//reset
			}
		}
	}
	
	/// <summary>
	/// Returns true whenever a stone instance exists; resurrection is only triggered when the stone
	/// is not already dead. With no instance it returns false.
	/// </summary>
	public bool ResurrectGnomeUsingPhoenixStone()
	{
		bool ret = false;
		if (mPheonixStoneInstance != null)
		{
			PhoenixStone lWeaponRef = mPheonixStoneInstance.GetComponent<PhoenixStone>();
			if(!lWeaponRef.IsDead())
			{
				lWeaponRef.RessurrectNow();
			}
			ret = true;
		}
		return ret;
		
	}
	
	
	public void OnGnomeDied(System.Object sender, System.EventArgs e)
	{
		mIsGnomeAlive = false;
		//Disable all weapons
		DisableAllIcons();
		
		// The fire spewer is told about the gnome's death directly, as it is spawned at the
		// gnome's position.
		if (mFireSpewerInstance != null)
		{
			FireSpewer lWeaponRef = mFireSpewerInstance.GetComponent<FireSpewer>();
			lWeaponRef.OnGnomeDied();
		}
		
	}
	
	/// <summary>
	/// Icons are re-enabled first and the alive flag is set afterwards. The fire spewer is then
	/// notified in the same way as on death.
	/// </summary>
	public void OnGnomeComeBackToLife(System.Object sender, System.EventArgs e)
	{
		EnableAllIcons();
		mIsGnomeAlive = true;
		if (mFireSpewerInstance != null)
		{
			FireSpewer lWeaponRef = mFireSpewerInstance.GetComponent<FireSpewer>();
			lWeaponRef.OnGnoneComeBackToLife();
		}
	}
	
	/// <summary>
	/// Converts a screen point to the centre of the grid block under it. The world point maps to
	/// integer block indices, and getGridPoint returns that block's centre, so any touch within a
	/// block lands on the same spot.
	/// </summary>
	private Vector3 SnapToGrid(Vector2 aTouchPositionOnScreen)
	{
		Vector3 lWorldPosition = CommonData.Find3DWorldPositionFrom2DScreenPosition(aTouchPositionOnScreen);
		Vector2Int lClickIndices = BehaviorStructs.pointToIndexInt(lWorldPosition);
		Vector3 lBlockCenter = BehaviorStructs.getGridPoint(lClickIndices.x, lClickIndices.y);
		return lBlockCenter;
	}
	
	/*----------------------------------------------------------------------
	 * Instantiate weapon and assign the coordinates in the world
	 * space near the player.
	 *--------------------------------------------------------------------*/
	private void GenerateAndPlaceNewWeaponOnPlayArea(Vector2 aTouchPositionOnScreen, int aSelectedWeaponID)
	{
		// The snapped position is computed for every weapon. Only the drag weapons' Init methods
		// receive it; release weapons position themselves.
		Vector3 lWeaponPositionInWorld = SnapToGrid(aTouchPositionOnScreen);
		
		E_WEAPON_TYPES _weapon = (E_WEAPON_TYPES)aSelectedWeaponID;
		DebugLogger.DEBUG_INFO("GenerateAndPlaceNewWeaponOnPlayArea: " + _weapon);
		// The value is used by the switch, cast to E_WEAPON_TYPES in the log line and removed from
		// the selection manager at the end. A value matching no case spawns nothing but is still
		// removed.
		switch (aSelectedWeaponID)
		{
		case (int) E_WEAPON_TYPES.E_WEAPON_NORMAL:
			InitMiniMeTurret (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_SEEDSAC:
			InitSeedsOfAppropriateComposition (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER:
			InitGnometicallyModifiedSunflowerSeeds (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON:
			InitGnometicallyModifiedSnapDragonSeeds (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH:
			InitGnometicallyModifiedBramblePatch (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_SNOW_PP:
			InitSnowPlantParasitinator (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET:
			InitGnomeBeamTurret (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK:
			InitClockNotWork (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_MAXI_ME:
			InitMaxiMe (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP:
			InitMercuryFlyTrap (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY:
			InitLadyBugDecoy (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN:
			InitMushroomMan (lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER:
			InitWellOiledLoader ();
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY:
			InitVolatilePowerSupply ();
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER:
			DebugLogger.DEBUG_INFO("Calling InitBeamSplitter");
			InitBeamSplitter ();
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS:
			DebugLogger.DEBUG_INFO("Calling InitBeamSplitter");
			InitRubberBullets ();
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER:
			InitFireSpewer ();
			break;		
		case (int) E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB:
			// Below E_GRENADE_TO_RELIGIOUS the personal launcher is spawned; otherwise the
			// religious grenade is. Update repeats this test to pick the component to read.
			if(AutoSaveManager.Instance.GetWeaponCurrentLevel((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB) < (int)GRENADE_UPGRADE_LEVEL.E_GRENADE_TO_RELIGIOUS)
				InitPersonalGrenadeLauncher (lWeaponPositionInWorld);            
			else
				InitGrenadeOfReligiousSignificance(lWeaponPositionInWorld);
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE:
			InitDDTAirStrike ();
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE:
			InitPheonixStone ();
			break;
		case (int) E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER:
			InitFireTosserGrenade (lWeaponPositionInWorld);
			break;
		}
		
		// Removes the selection even if the caller removes it again afterwards.
		mSelectedWeaponsManager.Remove(aSelectedWeaponID);
	}
	
	private void InitMiniMeTurret(Vector3 aWeaponPositionInWorld)
	{
		//-------------------------------------------------------------
		// Location can be determined based on drag and release gesture
		//-------------------------------------------------------------
		Quaternion lInstantiationRotation = Quaternion.Euler(30, 45, 0);
		// Several drag turrets override the snapped height with a fixed value: 0.3 here, 0.15 for
		// the clock and 0.55 and 0.35 for the fly trap and decoy.
		aWeaponPositionInWorld.y = 0.3f;
		
		// Without an existence check, calling this while a Mini Me is live replaces the field, and
		// Update and DestroyWeapon track only the newest object.
		mMiniMeInstance = Instantiate(mMiniMeTurret_Prefab, aWeaponPositionInWorld,
		                                           lInstantiationRotation) as GameObject;
		MiniMeTurret lWeaponRef = mMiniMeInstance.GetComponent<MiniMeTurret>();
		int weaponIndex = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MINIME_TURRET;
		
		// The weapon receives its data row by ref, so it reads the level tables loaded by
		// LoadWeaponsData.
		lWeaponRef.Init(ref mWeaponsData[weaponIndex]);
		
		// Index 0 matches E_WEAPON_MINIME_TURRET. Each Init method below disables its own icon by fixed
		// index, and these indices must track the Add order in CreateAndLoadWeapons.
		CWeaponItem lTemp = mWeaponItemsArray[0] as CWeaponItem;
		lTemp.Disable();
		          
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitSeedsOfAppropriateComposition(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitSeedsOfAppropriateComposition -------------------------------");
		mSeedsACInstance = Instantiate(mSeedsAC_Prefab, aWeaponPositionInWorld,
		                                            Quaternion.identity) as GameObject;
		SeedsOfAC lWeaponRef = mSeedsACInstance.GetComponent<SeedsOfAC>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_SEEDSAC;
		// The composition weapon also builds its flower grid around the placed point.
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		//Create the seeds of appropriate composition
		lWeaponRef.CreateTheGridOfFlowers(aWeaponPositionInWorld);

		CWeaponItem lTemp = mWeaponItemsArray[1] as CWeaponItem;
		lTemp.Disable();
 		AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitGnometicallyModifiedSunflowerSeeds(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("INit SunFlower -------------------------------");
		
		Quaternion lInstantiationRotation = Quaternion.Euler(30, 45, 0);
		aWeaponPositionInWorld.y = 0.3f;
		mGMSunflowerInstance = Instantiate(mGMSunflower_Prefab,
		                                                 aWeaponPositionInWorld,
		                                                 lInstantiationRotation) as GameObject;
		GMSunFlower lWeaponRef = mGMSunflowerInstance.GetComponent<GMSunFlower>();
		
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_SUNFLOWER;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);

		//Fetch Respective Icon Widget
		CWeaponItem lTemp = mWeaponItemsArray[2] as CWeaponItem;
		lTemp.Disable();
		// Like the snap dragon, snow plant, beam turret and Maxi Me below, this sets its static
		// on-field flag. DestroyAllWeaponsFromScreen clears it.
		mIsSunFlowerTurretOnGameField = true;
		
		AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitGnometicallyModifiedSnapDragonSeeds(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitClockNotWork -------------------------------");
		Quaternion lInstantiationRotation = Quaternion.Euler(30, 45, 0);
		aWeaponPositionInWorld.y = 0.3f;
		mGMSnapDragonInstance = Instantiate(mGMSnapDragon_Prefab, aWeaponPositionInWorld,
		                                                  lInstantiationRotation) as GameObject;
		GMSnapDragon lWeaponRef = mGMSnapDragonInstance.GetComponent<GMSnapDragon>();
		
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_SNAPDRAGON;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[3] as CWeaponItem;
		lTemp.Disable();
		mIsSnapDragonTurretOnGameField = true;
		
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitGnometicallyModifiedBramblePatch(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitGnometicallyModifiedBramblePatch -------------------------------");
		
		// Camera-facing rotation from CommonData, with the snapped height kept as is.
		Quaternion lInstantiationRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		
		mGMBramblePatchInstance = Instantiate(mGMBramblePatch_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		GMBramblePatch lWeaponRef = mGMBramblePatchInstance.GetComponent<GMBramblePatch>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_BRAMBLEPATCH;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		//-------------------------------------------------------------------
		// Create a default mesh instance of 3x3 of this thorny bush barrier
		//-------------------------------------------------------------------
		lWeaponRef.CreateAreaOfEffectGrid(aWeaponPositionInWorld);
		
		CWeaponItem lTemp = mWeaponItemsArray[4] as CWeaponItem;
		lTemp.Disable();
		
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitSnowPlantParasitinator(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitSnowPlantParasitinator -------------------------------");
		Quaternion lInstantiationRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mSnowPlantInstance = Instantiate(mSnowPlant_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		SnowPlantTurretController lWeaponRef = mSnowPlantInstance.GetComponent<SnowPlantTurretController>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_SNOW_PP;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[5] as CWeaponItem;
		lTemp.Disable();
		mIsSnowPPTurretOnGameField = true;
		
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitGnomeBeamTurret(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitGnomeBeamTurret -------------------------------");
		Quaternion lInstantiationRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mGnomeBeamTurretInstance = Instantiate(mGnomeBeamTurret_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		GnomeBeamTurret lWeaponRef = mGnomeBeamTurretInstance.GetComponent<GnomeBeamTurret>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GNOMEBEAM_TURRET;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[6] as CWeaponItem;
		lTemp.Disable();
		mIsGnomeBeamTurretOnGameField = true;
		
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitClockNotWork(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitClockNotWork -------------------------------");
		Quaternion lInstantiationRotation = Quaternion.Euler(30, 45, 0);
		// The clock sits lower than the other turrets and creates its area-of-effect grid at the
		// snapped point.
		aWeaponPositionInWorld.y = 0.15f;
		mClockNotWorkInstance = Instantiate(mClockNotWork_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		ClockNotWork lWeaponRef = mClockNotWorkInstance.GetComponent<ClockNotWork>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_CLOCK_NOT_WORK;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		//Create the grid
		lWeaponRef.CreateAreaOfEffectGrid(aWeaponPositionInWorld);
		
		
		CWeaponItem lTemp = mWeaponItemsArray[7] as CWeaponItem;
		lTemp.Disable();
		
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitMaxiMe(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitMaxiMe -------------------------------");
		Quaternion lInstantiationRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mMaxiMeInstance = Instantiate(mMaxiMe_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		MaxiMe lWeaponRef = mMaxiMeInstance.GetComponent<MaxiMe>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MAXI_ME;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[8] as CWeaponItem;
		lTemp.Disable();
		mIsGnomeMaxiMeTurretOnGameField = true;
		
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitMercuryFlyTrap(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitMercuryFlyTrap -------------------------------");
		Quaternion lInstantiationRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		aWeaponPositionInWorld.y = 0.55f;
		mMercuryFlyTrapInstance = Instantiate(mMercuryFlyTrap_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		MercuryFlyTrap lWeaponRef = mMercuryFlyTrapInstance.GetComponent<MercuryFlyTrap>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MERCURY_FLYTRAP;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[9] as CWeaponItem;
		lTemp.Disable();
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitLadyBugDecoy(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitLadyBugDecoy -------------------------------");
		Quaternion lInstantiationRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		aWeaponPositionInWorld.y = 0.35f;
		mLadyBugDecoyInstance = Instantiate(mLadyBugDecoy_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		LadyBugDecoy lWeaponRef = mLadyBugDecoyInstance.GetComponent<LadyBugDecoy>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_LADYBUG_DECOY;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[10] as CWeaponItem;
		lTemp.Disable();
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	private void InitMushroomMan(Vector3 aWeaponPositionInWorld)
	{
		DebugLogger.DEBUG_INFO ("InitMushroomMan -------------------------------");
		// Uses a slightly different yaw (55) from the other fixed-rotation turrets (45).
		Quaternion lInstantiationRotation = Quaternion.Euler(30, 55, 0);
		aWeaponPositionInWorld.y = 0.3f;
		mMushroomManInstance = Instantiate(mMushroomMan_Prefab, aWeaponPositionInWorld, lInstantiationRotation) as GameObject;
		MushroomMan lWeaponRef = mMushroomManInstance.GetComponent<MushroomMan>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MUSHROOM_MAN;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[11] as CWeaponItem;
		lTemp.Disable();
        AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
	}
	
	/// <summary>
	/// Public entry point that spawns the loader directly. It bypasses the selection manager and
	/// the icon touch flow.
	/// </summary>
	public void startWellOiledLoader()
	{
		InitWellOiledLoader();
	}
	
	private void InitWellOiledLoader()
	{
		DebugLogger.DEBUG_INFO ("INIT Well Oiled Loader -------------------------------");
		
		// Spawned at the prefab's own transform. Init then receives the player's position at
		// height 0.3.
		mWellOiledLoaderInstance = Instantiate(mWellOiledLoader_Prefab) as GameObject;
		WellOiledLoader lWeaponRef = mWellOiledLoaderInstance.GetComponent<WellOiledLoader>();
		
		//Get the Players position in the world
		Vector3 lPlayerPositionInWorld = mPlayerGameObject.GetComponent<Transform>().position;
		lPlayerPositionInWorld.y = 0.3f;
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_WELL_OILED_LOADER;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray], lPlayerPositionInWorld);
		
		CWeaponItem lTemp = mWeaponItemsArray[12] as CWeaponItem;
		lTemp.Disable();
		
        AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
	}
	
	private void InitVolatilePowerSupply()
	{
		DebugLogger.DEBUG_INFO ("------------------------ InitVolatilePowerSupply -------------------------------");
		
		// Spawned at the prefab's own transform with no position passed to Init.
		mVolatilePowetSupplyInstance = Instantiate(mVolatilePowerSupply_Prefab) as GameObject;
		VolatilePowerSupply lWeaponRef = mVolatilePowetSupplyInstance.GetComponent<VolatilePowerSupply>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_VOLATILE_POWER_SUPPLY;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[13] as CWeaponItem;
		lTemp.Disable();

        AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
	}
	
	/// <summary>
	/// Public entry point, as with startWellOiledLoader.
	/// </summary>
	public void startBeamSplitter()
	{
		InitBeamSplitter();
	}
	
	private void InitBeamSplitter()
	{
		DebugLogger.DEBUG_INFO ("InitBeamSplitter======================");
		
		Transform lPlayerTransform = mPlayerGameObject.GetComponent<Transform>();
		Vector3 lPlayerPosition = lPlayerTransform.position;
		Quaternion lLookAtPlayerRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		// Placed at the player's current position, facing the camera.
		mBeamSplitterInstance = Instantiate(mBeamSplitter_Prefab, lPlayerPosition, lLookAtPlayerRotation) as GameObject;
		BeamSplitter lWeaponRef = mBeamSplitterInstance.GetComponent<BeamSplitter>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_BEAM_SPLITTER;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		//Fetch Respective Icon Widget
		CWeaponItem lTemp = mWeaponItemsArray[14] as CWeaponItem;
		lTemp.Disable();
		
        AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
	}
	
	private void InitRubberBullets()
	{
		DebugLogger.DEBUG_INFO ("InitRubberBullets -------------------------------");
		
		mRubberBulletsInstance = Instantiate(mRubberBullets_Prefab) as GameObject;
		RubberBullets lWeaponRef = mRubberBulletsInstance.GetComponent<RubberBullets>();
		
		//Get the Players position in the world
		Vector3 lPlayerPositionInWorld = mPlayerGameObject.GetComponent<Transform>().position;
		lPlayerPositionInWorld.y = 0.3f;
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_RUBBER_BULLETS;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray], lPlayerPositionInWorld);
		
		// Indexes the item list with the ordered enum value, so it relies on that value matching
		// the rubber bullets' Add position (15).
		CWeaponItem lTemp = mWeaponItemsArray[lWeaponIndexInMappingArray] as CWeaponItem;
		lTemp.Disable();
		
        AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
	}
	
	private void InitFireSpewer()
	{
		// Returns early while a fire spewer is live, so only one exists at a time.
		if(mFireSpewerInstance != null)
			return ;
		
		DebugLogger.DEBUG_INFO("InitFireSpewer");
		// Spawned at the gnome rather than at the touch point.
		Vector3 lPosition = GameLogic.Gnome.transform.position;
		Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mFireSpewerInstance = Instantiate(mFireSpewer_Prefab, lPosition, lRotation) as GameObject;
		FireSpewer lWeaponRef = mFireSpewerInstance.GetComponent<FireSpewer>();
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_FIRE_SPEWER;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
        AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
		CWeaponItem lTemp = mWeaponItemsArray[16] as CWeaponItem;
		lTemp.Disable();
	}
	
	private void InitPersonalGrenadeLauncher(Vector3 aWeaponPositionInWorld)
	{
		// The personal launcher and the religious grenade share mGrenadeBombInstance, so either
		// kind blocks a second grenade until Update clears the field.
		if(mGrenadeBombInstance != null)
			return ;
		DebugLogger.DEBUG_INFO ("-------------------- InitGrenadeOfReligiousSignificance -------------------------");
		Vector3 lPosition = GameLogic.Gnome.transform.position;
		Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mGrenadeBombInstance = Instantiate(mGrenadeBomb_Prefab, lPosition, lRotation) as GameObject;
		
		GrenadeBomb lWeaponRef = mGrenadeBombInstance.GetComponent<GrenadeBomb>();
		Vector2Int WeaponIndices = BehaviorStructs.pointToIndexInt(aWeaponPositionInWorld);
		Point2D TargetedPositionIndices;
		
		TargetedPositionIndices.x = WeaponIndices.x;
		TargetedPositionIndices.y = WeaponIndices.y;
		// Launched from the gnome toward the snapped world target.
		lWeaponRef.InitGrenade(lPosition, aWeaponPositionInWorld);
		
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GRENADE_BOMB;
		AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
		CWeaponItem lTemp = mWeaponItemsArray[17] as CWeaponItem;
		lTemp.Disable();
	}
	
	private void InitDDTAirStrike()
	{
		// Returns early while an airstrike is live.
		if(mDDTAirstrikeInstance != null)
			return ;
		DebugLogger.DEBUG_INFO ("-------------------- InitDDTAirStrike -------------------------");
		mDDTAirstrikeInstance = Instantiate(mDDTAirstrike_Prefab) as GameObject;
		DDTAirStrike lWeaponRef = mDDTAirstrikeInstance.GetComponent<DDTAirStrike>();
		AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
		
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_DDT_AIRSTRIKE;
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray]);
		
		CWeaponItem lTemp = mWeaponItemsArray[19] as CWeaponItem;
		lTemp.Disable();
	}
	
	private void InitPheonixStone()
	{
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_PHEONIX_STONE;
		// The row's saved upgrade level selects the usage limit. Level 1 reads
		// sUsageCountArray[0].
		int _tierIndex = mWeaponsData[lWeaponIndexInMappingArray].mCurrentUpgradeLevel - 1; // usage count depends on the upgrade tier
		
		// Refuses to spawn while a stone is live or once this level's uses reach the tier limit.
		if (mPheonixStoneInstance != null || mPheonixStoneUsageCount >= PhoenixStone.sUsageCountArray[_tierIndex])
			return ;
		
		// The count rises before spawning, so the use counts as soon as a stone is created.
		mPheonixStoneUsageCount++;
		
		DebugLogger.DEBUG_INFO ("-------------------- InitPheonixStone -------------------------");
		Vector3 lPosition = GameLogic.Gnome.transform.position;
		Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mPheonixStoneInstance = Instantiate(mPheonixStone_Prefab, lPosition, lRotation) as GameObject;
		PhoenixStone lWeaponRef = mPheonixStoneInstance.GetComponent<PhoenixStone>();
		
		//The stone is spawned at the icon position on screen rather than at the Gnome.
		CWeaponItem lTemp = mWeaponItemsArray[lWeaponIndexInMappingArray] as CWeaponItem;
		Rect lIconWidgetPosition = lTemp.GetWidgetRect();
		// The icon's reference rect is converted to platform pixels, and its top-left corner
		// becomes the world position handed to the stone's Init.
		Rect lRelocatedIconPosition = PlatformUtility.GetPlatformRect(lIconWidgetPosition);
		Vector3 lNeededPositionForThePheonixStone = CommonData.Find3DWorldPositionFrom2DScreenPosition(new Vector2(lRelocatedIconPosition.x, lRelocatedIconPosition.y));
		
		lWeaponRef.Init(ref mWeaponsData[lWeaponIndexInMappingArray], lNeededPositionForThePheonixStone);
		
		AudioManager.Instance.PlayEffect( "Gadget_Click-To-Activate" );
		lTemp.Disable();
		// Cleared when the stone dies in Update or when DestroyAllWeaponsFromScreen removes it.
		mIsPhoenixStoneActive = true;
	}
	
	private void InitFireTosserGrenade(Vector3 aWeaponPositionInWorld)
	{
		// Returns early while a fire tosser is live. Update and DestroyAllWeaponsFromScreen
		// release its objects through FireTosser.DestroyObjects, since it is not a BaseWeapon.
		if(mFireTosserGrenadeInstance != null)
			return ;
		DebugLogger.DEBUG_INFO ("-------------------- InitFireTosserGrenade -------------------------");
		Vector3 lPosition = GameLogic.Gnome.transform.position;
		Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mFireTosserGrenadeInstance = Instantiate(mFireTosserGrenade_Prefab, lPosition, lRotation) as GameObject;
		
		FireTosser lWeaponRef = mFireTosserGrenadeInstance.GetComponent<FireTosser>();
		Vector2Int WeaponIndices = BehaviorStructs.pointToIndexInt(aWeaponPositionInWorld);
		Point2D TargetedPositionIndices;
		
		TargetedPositionIndices.x = WeaponIndices.x;
		TargetedPositionIndices.y = WeaponIndices.y;
		lWeaponRef.InitGrenade(lPosition, aWeaponPositionInWorld);
		
		
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_FIRE_TOSSER;
		
		AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
		CWeaponItem lTemp = mWeaponItemsArray[18] as CWeaponItem;
		lTemp.Disable();
		mIsFireTosserBurnEffectOnGameField = true;
	}
	
	private void InitGrenadeOfReligiousSignificance(Vector3 aWeaponPositionInWorld)
	{
		// Shares the live-grenade check and item index 17 with the personal launcher.
		if(mGrenadeBombInstance != null)
			return ;
		DebugLogger.DEBUG_INFO ("-------------------- InitGrenadeOfReligiousSignificance -------------------------");
		Vector3 lPosition = GameLogic.Gnome.transform.position;
		Quaternion lRotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
		mGrenadeBombInstance = Instantiate(mGrenadeRS_Prefab, lPosition, lRotation) as GameObject;
		
		GrenadeRS lWeaponRef = mGrenadeBombInstance.GetComponent<GrenadeRS>();
		Vector2Int WeaponIndices = BehaviorStructs.pointToIndexInt(aWeaponPositionInWorld);
		Point2D TargetedPositionIndices;
		
		TargetedPositionIndices.x = WeaponIndices.x;
		TargetedPositionIndices.y = WeaponIndices.y;
		lWeaponRef.InitGrenade(lPosition, aWeaponPositionInWorld);
		
		
		int lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GRENADE_BOMB;
		
		AudioManager.Instance.PlayEffect( "Gadget_Drag-Drop-To-Activate" );
		CWeaponItem lTemp = mWeaponItemsArray[17] as CWeaponItem;
		lTemp.Disable();
	}
	
	/*-------------------------
	 * Get index at which icon has been placed in arraylist;
	 * based on arraylist results will be overwritten in
	 * certain functions
	 *----------------------------*/
	private int FindWeaponIndexFrom(int aButtonID)
	{
		// Maps an E_WEAPON_TYPES value to an E_WEAPON_TYPE_ORDERED value, which callers use as a
		// position in mWeaponItemsArray and as a row in mWeaponsData.
		int lWeaponIndexInMappingArray = -1;
		int lWeaponID = -1;
		CWeaponItem lTemp;
		{
			// A linear search only confirms that some item carries the id. The index found is not
			// used; the switch below supplies the result.
			for (int i = 0; i < mWeaponItemsArray.Count; ++i)
			{
				lTemp = mWeaponItemsArray[i] as CWeaponItem;
				if (lTemp.mWeaponID == aButtonID)
				{
					lWeaponID = aButtonID;
					break;
				}
			}
		}
		
		// When no item carries the id, lWeaponID stays -1 and the switch falls to default, so the
		// method returns -1. Callers index mWeaponItemsArray with the result directly, so they
		// need an id that the array holds.
		if (lWeaponID == -1)
		{
			DebugLogger.DEBUG_INFO("Could Not Find a WeaponID with a BUTTONID == " + aButtonID);
		}
		
		// For example, E_WEAPON_NORMAL maps to E_WEAPON_MINIME_TURRET, which must be 0 to match
		// the first Add in CreateAndLoadWeapons.
		switch(lWeaponID)
		{
		case (int)E_WEAPON_TYPES.E_WEAPON_NORMAL :
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MINIME_TURRET;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_SEEDSAC:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_SEEDSAC;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_SUNFLOWER;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_SNAPDRAGON;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GM_BRAMBLEPATCH;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_SNOW_PP:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_SNOW_PP;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GNOMEBEAM_TURRET;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_CLOCK_NOT_WORK;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_MAXI_ME:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MAXI_ME;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MERCURY_FLYTRAP;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_LADYBUG_DECOY;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_MUSHROOM_MAN;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_WELL_OILED_LOADER;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_VOLATILE_POWER_SUPPLY;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_BEAM_SPLITTER;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_RUBBER_BULLETS;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_FIRE_SPEWER;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_GRENADE_BOMB;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_DDT_AIRSTRIKE;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_PHEONIX_STONE;
			break;
		case (int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER:
			lWeaponIndexInMappingArray = (int)E_WEAPON_TYPE_ORDERED.E_WEAPON_FIRE_TOSSER;
			break;
		default:
			DebugLogger.DEBUG_INFO("ERROR!!! Cannot be in this case  ever.. Check your Enum WeaponTypes");
			break;
		}
		
		return lWeaponIndexInMappingArray;
	}
	
	//****************************************************************************
	/** @brief Handler for all of the icon push and the drag  events processing
	    @remark Subscribed Event Handler For Touch & Drag Behaviour */
	//****************************************************************************
	private void TouchAndDragButtonHandler(int aTouchState, int aButtonID, Vector2 aTouchPositionOnScreen)
	{
		// Receives touch events from drag items: press selects and slows the game, hold drags the
		// placeholder and shadow, and release places the weapon or sends the icon back. Every
		// state first converts the touch into a world point and block indices.
		E_TOUCHREGION_EVENT_STATES lKind = (E_TOUCHREGION_EVENT_STATES)aTouchState;
		
		CWeaponItem lTemp;
		int lTempIndex = FindWeaponIndexFrom(aButtonID);
		lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
		
		Vector3 lWorldPosition = CommonData.Find3DWorldPositionFrom2DScreenPosition(aTouchPositionOnScreen);
		Vector2Int lClickBlockIndices = BehaviorStructs.pointToIndexInt(lWorldPosition);
		GridPoint2D lClickedGrid;
		// Offsets the touched block by half a 3x3 area. With integer division 3 / 2 = 1, so block
		// (10, 10) gives column 9 and row 9. lClickBlockIndices stays the touched block, where the
		// hold and release checks look and where the gadget is placed.
		int lGridCountX = 3;
		int lGridCountY = 3;
		lClickedGrid.mColumn = lClickBlockIndices.x - (lGridCountX / 2);
		lClickedGrid.mRow = lClickBlockIndices.y - (lGridCountY / 2);
		
		// The dragged icon is drawn this many units above the finger, with a separate value for
		// iPhone aspect ratios.
		float lOffset = CommonData.kRELATIVE_DRAG_ICON_POSITION;
		if (PlatformUtility.IsIphoneAspectRatio())
		lOffset = CommonData.kRELATIVE_DRAG_ICON_POSITION_FOR_IPHONE;
		switch (lKind)
		{
		case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_PRESSED:
			
			// A press is ignored while the game runs below 0.9 speed, so a second weapon cannot be
			// picked during the slowdown from an earlier press.
			if (GameLogic.SpeedScaleFactor < 0.9f)
				return;
			
			int lWeaponIndexInMappingArray = FindWeaponIndexFrom(aButtonID);
			// Selection is keyed by the ordered index, the same key the hold and release cases
			// look up.
			mSelectedWeaponsManager.Add(lWeaponIndexInMappingArray);
			lTemp = mWeaponItemsArray[lWeaponIndexInMappingArray] as CWeaponItem;
			
			// Selecting a weapon here pairs with the pause call below and with the resume in
			// OnSloMoTimeExpired.
			lTemp.SetItemSelected(true);
			
			//Slow the game down to allow players' time to figure out placement of weapon
			GameLogic.pauseGamePlayEntities();
			break;
			
		case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_HOLD:
			int iWeaponPressed = FindWeaponIndexFrom(aButtonID);
			
			// Holds for weapons that were never selected, such as a press ignored during slowdown,
			// are dropped.
			if (!mSelectedWeaponsManager.Contains(iWeaponPressed))
			{
				break;
			}
			
			lTemp = mWeaponItemsArray[iWeaponPressed] as CWeaponItem;
			Rect lPositionInWorld = lTemp.GetWidgetRect();
			// The touch is converted into the widget's reference coordinates and the icon is
			// centred on it. For example, a touch at reference (300, 600) with a 100 x 100 icon
			// gives x 250 and y 550, before the offset is subtracted.
			lPositionInWorld.x = PlatformUtility.OriginWidthOnScreen(aTouchPositionOnScreen.x) - lPositionInWorld.width / 2;
			lPositionInWorld.y = PlatformUtility.OriginHeightOnScreen(aTouchPositionOnScreen.y) - lPositionInWorld.height / 2;
                                     
			//On iPhone, we need to raise the icon higher because the finger blocks the icon
			lPositionInWorld.y -= lOffset;
			
			lTemp.SetPlaceHolderImagePosition(lPositionInWorld);
			
			// Move the shadow to this position, from the slot which this weapon
			// has been assigned to.
			int iSlot = mSelectedWeaponsManager.GetShadowSlot(iWeaponPressed);
			// The shadow shows only over a placeable block, and the same test records whether a
			// release here may place the weapon.
			if (!Environment.isPlacableBlock(lClickBlockIndices.x, lClickBlockIndices.y))
			{
				lTemp.SetAllowedToBePlacedOnGamePlayArea(false);
				mShadowGameObjectInstance[iSlot].renderer.enabled = false;
			}
			else
			{
				lTemp.SetAllowedToBePlacedOnGamePlayArea(true);
				mShadowGameObjectInstance[iSlot].renderer.enabled = true;
			}
			
			// The shadow moves to the block origin even when hidden, at a fixed height of 0.29.
			Vector3 shadowPos = Environment.getBlock(lClickBlockIndices.x, lClickBlockIndices.y).v3OriginPos;
			// Set the height.
			shadowPos.y = 0.29f;
			
			mShadowGameObjectInstance[iSlot].transform.position = shadowPos;
			break;
		case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_RELEASED:
			
			// Releases for weapons no longer selected are ignored.
			int iWeaponReleased = FindWeaponIndexFrom(aButtonID);
			if(!mSelectedWeaponsManager.Contains(iWeaponReleased))
			{
				break;
			}
			
			lTemp = mWeaponItemsArray[iWeaponReleased] as CWeaponItem;
			lTemp.SetItemSelected(false);
			
			// Remove the shadow for this weapon.
			int iSlotUnselected = mSelectedWeaponsManager.GetShadowSlot(iWeaponReleased);
			// Hides the shadow of the released weapon's slot before deciding whether to place it.
			mShadowGameObjectInstance[iSlotUnselected].renderer.enabled = false;
			
			
			DebugLogger.DEBUG_INFO ("-------------Release EVENT CALLED---------------");
			// The release point is tested in reference coordinates against the bar rect (0, 904,
			// 768, 100). A release at (400, 950) lies inside it, so the drag is cancelled and the
			// icon returns.
			if (mParentRect.Contains(new Vector2(PlatformUtility.OriginWidthOnScreen(aTouchPositionOnScreen.x), PlatformUtility.OriginHeightOnScreen(aTouchPositionOnScreen.y))))
			{
				//Reset Icon to OriginalLocationForPlaceHolderInGamePlay
				SetPlaceHolderIconPositionToDefault(iWeaponReleased);
			}
			else
			{
				// The block under the release point is checked again. A drop on a non-placeable
				// block also sends the icon back.
				if(Environment.isPlacableBlock(lClickBlockIndices.x, lClickBlockIndices.y))
				{
					GenerateAndPlaceNewWeaponOnPlayArea(aTouchPositionOnScreen, iWeaponReleased);
					// Marking the item running keeps EnableAllWeaponInInventory from re-enabling
					// it while the weapon lives.
					lTemp.SetIsRunning(true);
					// The inventor achievement is unlocked on the first successful drag placement
					// if the save does not already have it.
					if( !AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_TURRENT_INVENTOR))
						AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_TURRENT_INVENTOR);
				}
				else
				{
					SetPlaceHolderIconPositionToDefault(iWeaponReleased);
				}
			}
			
			// Unselect the weapon.
			mSelectedWeaponsManager.Remove(iWeaponReleased);
			break;
		}
	}


	//****************************************************************************
	/** @brief Zero based slot for the icon which has been clicked. 
	    @remark Responds to the icon touch.
	    @param[in] aTouchState State of the touch.  This indicates a touch down,
	               touch up or while the touch is still pressed events.
	    @param[in] aButtonId Identifier of the icon pressed.  One of the zero
	               base icon buttons in the lower tool bar.
	    @param[in] aMousePosition Coordinates of the mouse pointer on the
	               surface of the screen. */
	//****************************************************************************
	private void TouchAndReleaseButtonEventHandler(int aTouchState, int aButtonID, Vector2 aTouchPosition)
	{
		// Handles release items: press selects without the slowdown pause, hold does nothing, and
		// release spawns the weapon at once if it is still selected.
		CWeaponItem lTemp;
		
		E_TOUCHREGION_EVENT_STATES lKind = (E_TOUCHREGION_EVENT_STATES)aTouchState;
		int lTempIndex = FindWeaponIndexFrom(aButtonID);
		lTemp = mWeaponItemsArray[lTempIndex] as CWeaponItem;
		switch (lKind)
		{
		case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_PRESSED:
			// The same 0.9 speed gate as the drag handler stops selection during a slowdown.
			if (GameLogic.SpeedScaleFactor < 0.9f)
				return;
			int lWeaponIndexInMappingArray = FindWeaponIndexFrom(aButtonID);
			mSelectedWeaponsManager.Add(lWeaponIndexInMappingArray);
			lTemp = mWeaponItemsArray[lWeaponIndexInMappingArray] as CWeaponItem;
			lTemp.SetItemSelected(true);
			break;
		case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_HOLD:
			break;
		case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_RELEASED:
			
			// A release without a matching selection only logs and changes nothing.
			int lWeaponReleased = FindWeaponIndexFrom(aButtonID);
			
			if (!mSelectedWeaponsManager.Contains(lWeaponReleased))
			{
				DebugLogger.DEBUG_INFO ("NO WEAPON SELECTED TOUCHANDRELEASE ..???? WHY");
			}
			else
			{
				lTemp = mWeaponItemsArray[lWeaponReleased] as CWeaponItem;
				// The touch position is passed on, but these weapons' Init methods take their
				// position from the player or gnome.
				GenerateAndPlaceNewWeaponOnPlayArea(aTouchPosition, lWeaponReleased);
				mSelectedWeaponsManager.Remove(lWeaponReleased);
				lTemp.SetItemSelected(false);
				//Disable this icon from being clicked.
				lTemp.SetIsRunning(true);
			}
			break;
		}
	}
	
	public void OnDestroy()
	{
		// Reset so the style is rebuilt the next time it is requested
		_mrefDisableStyle = null;
		
		// Destroys the shadows made in Init. Entries already destroyed are skipped.
		if (mShadowGameObjectInstance != null)
		{
			for (int i = 0; i < mMaxSelectedWeaponsCount; ++i)
			{
				if (mShadowGameObjectInstance[i] != null)
				{
					UnityEngine.Object.DestroyObject(mShadowGameObjectInstance[i]);
				}
			}
		}
	}
	
	//***************************************************************
	// Update widgets during play
	//***************************************************************
	private void UpdateWeaponIcons()
	{
		//Update all icons in the inventory bar
		int lRunIconsCount = 6;
		
		// Frame time goes to the selection manager here, and this method runs from Update only
		// when the game is not paused.
		mSelectedWeaponsManager.UpdateTime(Time.deltaTime);
		{
			CWeaponItem lWeaponItemFromQuickRef;
			// Only bar items get OnUpdate, at most six. Hidden items are not updated.
			for (int i = 0; i < lRunIconsCount; ++i)
			{
				//Note to all: Sometimes when a widget is clicked on the screen
				//It gets destroyed ..SetPlaceHolder Icon is in the mOnClick
				//But what is the problem is that the clicked stuff is not visible because it
				//is still in Action. Select Text is whats seen or MiniMe Turret is whats seen
				//And once Updated by the code it appears in inventory again.
				//This results in Weapons which are active to be appearing in inventory bar
				if (i < mAvailableItemsArray.Count)
				{
					lWeaponItemFromQuickRef = mAvailableItemsArray[i] as CWeaponItem;
					lWeaponItemFromQuickRef.OnUpdate();
				}
			}
		}
	}
	
	private void EventHandler_OnGameStarted( System.Object sender, System.EventArgs e )
	{// enable all icons when game started.
		DebugLogger.DEBUG_INFO("Enabling all icons now game started");
		this.EnableAllIcons ();
		
		// Unsubscribes after the first call, so the icons are enabled only at the first game start
		// after Init.
		LevelLoadFade.mEventHandler_GameStarted -= EventHandler_OnGameStarted;
	}
	
	public void ResetWeaponsForRestart()
	{
		// Phoenix Stone uses go back to zero for the new attempt.
		mPheonixStoneUsageCount = 0;
		// Every item, shown or hidden, has its timer cleared, is marked not running and is enabled
		// with no cool-down.
		foreach(CWeaponItem lItem in mWeaponItemsArray)
		{
			SetWeaponProperties(lItem, true);
		}
		// The bar items are then disabled and deselected again, so the bar stays off until
		// EnableAllIcons runs, for example from the game-start or revival handlers.
		DisableAllIcons();
	}
	
	public void CheckHighResDeviceAndSetHighresTextures()
	{
		// Passes every weapon prefab, including the religious grenade prefab, to
		// GameLogic.RefineSinglePrefabTexture, so instances spawned afterwards come from the
		// refined prefabs.
		GameLogic.RefineSinglePrefabTexture(mMiniMeTurret_Prefab);
		GameLogic.RefineSinglePrefabTexture(mSeedsAC_Prefab);
		GameLogic.RefineSinglePrefabTexture(mGMSunflower_Prefab);
		GameLogic.RefineSinglePrefabTexture(mGMSnapDragon_Prefab);
		GameLogic.RefineSinglePrefabTexture(mGMBramblePatch_Prefab);
		GameLogic.RefineSinglePrefabTexture(mSnowPlant_Prefab);
		GameLogic.RefineSinglePrefabTexture(mGnomeBeamTurret_Prefab);
		GameLogic.RefineSinglePrefabTexture(mClockNotWork_Prefab);
		GameLogic.RefineSinglePrefabTexture(mMaxiMe_Prefab);
		GameLogic.RefineSinglePrefabTexture(mMercuryFlyTrap_Prefab);
		GameLogic.RefineSinglePrefabTexture(mLadyBugDecoy_Prefab);
		GameLogic.RefineSinglePrefabTexture(mMushroomMan_Prefab);
		GameLogic.RefineSinglePrefabTexture(mWellOiledLoader_Prefab);
		GameLogic.RefineSinglePrefabTexture(mVolatilePowerSupply_Prefab);
		GameLogic.RefineSinglePrefabTexture(mBeamSplitter_Prefab);
		GameLogic.RefineSinglePrefabTexture(mRubberBullets_Prefab);
		GameLogic.RefineSinglePrefabTexture(mFireSpewer_Prefab);
		GameLogic.RefineSinglePrefabTexture(mGrenadeBomb_Prefab);
		GameLogic.RefineSinglePrefabTexture(mDDTAirstrike_Prefab);
		GameLogic.RefineSinglePrefabTexture(mPheonixStone_Prefab);
		GameLogic.RefineSinglePrefabTexture(mFireTosserGrenade_Prefab);
		GameLogic.RefineSinglePrefabTexture(mGrenadeRS_Prefab);
	}
}
