/*
 * Shows a loading and fade screen while the game switches scenes, then hands control back to
 * gameplay. A static entry point creates a GameObject carrying this component and fills its
 * fields. Start then picks one of three fade coroutines by scene type, and OnGUI picks the
 * matching renderer by the same type. The coroutines change the shared tint alphas, the countdown
 * value and the flags bLoading, bStartGameStep1 and bStoreClosed each frame, and the renderers
 * read them to decide what to draw. For level loads an optional inventory editor runs first, and
 * the fade waits for its close event before the level starts; a fresh load also waits for a Play
 * press. Each coroutine ends by destroying its own GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

 
 public class LevelLoadFade : MonoBehaviour
{
   
	
    /// <summary>
    /// GUI.depth given to the normal-level loading screen. HUDController.guiDepth is set one
    /// higher, and Unity draws lower depths on top, so the loading screen covers the HUD.
    /// </summary>
    public static int guiDepth = -1;
	
	/// <summary>
	/// Raised with null event args once a level or non-front-end scene is ready to play, right
	/// after GameLogic.SpeedScaleFactor is set to 1. It is static, so subscribers attach without a
	/// reference to the short-lived fade object.
	/// </summary>
	public static event EventHandler mEventHandler_GameStarted; 
	
	
    /// <summary>
    /// Starts a fresh scene load. AddComponent runs Awake at once, so the fields set below are not
    /// reset by it. Start runs later, before the object's first Update, and chooses the coroutine
    /// from iSceneType. The normal-level coroutine clears bStartGameStep1 and waits for the Play
    /// button before fading into the game.
    /// </summary>
    public static void FadeAndLoadLevel(int iSceneType, int levelid,int environmentid, Texture2D fadeTexture, float fadeLength)
    {
		DebugLogger.DEBUG_INFO("next level index: " + levelid+", "+environmentid);
        GameObject go = new GameObject("Fade");
        LevelLoadFade ThisScript = go.AddComponent(typeof(LevelLoadFade)) as LevelLoadFade;
		ThisScript.mbJustRestartLevel = false;
        ThisScript.miLevelType=iSceneType;
        ThisScript.miLevelid=levelid;
        ThisScript.miEnvironmentid=environmentid;
        ThisScript._color = Color.white;
        ThisScript.fadeLength = fadeLength;
		ThisScript._fadeTexture = fadeTexture;
		ThisScript.destroyTexture = false;
		ThisScript.bStartGameStep1=false;
	}
	
	/// <summary>
	/// Same setup as FadeAndLoadLevel but marked as a restart, so the normal-level coroutine skips
	/// the scene load and the Play button. A null texture is replaced by a solid black one through
	/// the colour overload.
	/// </summary>
	public static void JustRestartLevel(int iSceneType, int levelid, int environmentid, Texture2D fadeTexture, float fadeLength)
	{
		if(fadeTexture==null)
		{
			JustRestartLevel(iSceneType, levelid, environmentid, Color .black,fadeLength);
			return ;
		}
		
		GameObject go = new GameObject("Fade");
        LevelLoadFade ThisScript = go.AddComponent(typeof(LevelLoadFade)) as LevelLoadFade;
		ThisScript.mbJustRestartLevel = true;
        ThisScript.miLevelType=iSceneType;
        ThisScript.miLevelid=levelid;
        ThisScript.miEnvironmentid=environmentid;
        ThisScript._color = Color.white;
        ThisScript.fadeLength = fadeLength;
		ThisScript._fadeTexture = fadeTexture;
		ThisScript.destroyTexture = false;
		ThisScript.bStartGameStep1 = true;
	}
	
	
	/// <summary>
	/// Builds a 1×1 texture of the given colour; drawn into the full layout rectangle, it stretches
	/// into a solid screen-wide fade. Unlike the texture overload, the overlay tint starts as the
	/// given colour instead of white.
	/// </summary>
	public static void JustRestartLevel(int iSceneType, int levelid, int environmentid, Color color, float fadeLength)
	{
        Texture2D fadeTexture = new Texture2D(1, 1);
        fadeTexture.SetPixel(0, 0, color);
        fadeTexture.Apply();
        DontDestroyOnLoad(fadeTexture);
		
		GameObject go = new GameObject("Fade");
        LevelLoadFade ThisScript = go.AddComponent(typeof(LevelLoadFade)) as LevelLoadFade;
		ThisScript.mbJustRestartLevel = true;
        ThisScript.miLevelType=iSceneType;
        ThisScript.miLevelid=levelid;
        ThisScript.miEnvironmentid=environmentid;
        ThisScript._color = color;
        ThisScript.fadeLength = fadeLength;
		ThisScript._fadeTexture = fadeTexture;
		ThisScript.destroyTexture = false;
		ThisScript.bStartGameStep1 = true;
	}
	
	const float kfMoneyIconSize= 48.0f;

	protected static Texture2D _mainMenuBg = null;
	/// <summary>
	/// Loads the main-menu background once and caches it in a static field shared by every
	/// instance. OnDestroy clears the cache, so the next read loads it again.
	/// </summary>
	public static Texture2D mainMenuBg
	{
		get
		{
			if( _mainMenuBg == null )
			{
				_mainMenuBg = PlatformUtility.ResourceLoadForPlatform("FE/MM-BG") as Texture2D;
			}
			return _mainMenuBg;
		}
	}
	
	
	private static Texture2D _levelEndBg = null;
	/// <summary>
	/// A background in CommonData.sGameRenderBackground wins whenever it is set and is not cached
	/// here. Otherwise the last level's environment from skEndLevelStatistics gives the scene name.
	/// A high-performance device loads the 2X texture through the hi-res loader, and other devices
	/// use Resources.Load from Textures/. A failed load leaves the cache null, so the next read
	/// tries again.
	/// </summary>
	public static Texture2D levelEndBg
	{
		get
		{
			if( CommonData.sGameRenderBackground != null)
			{
				return CommonData.sGameRenderBackground;
			}

			if( _levelEndBg == null )
			{
				string scenename = LevelMetaData.getEnvironmentScenename(CommonData.kiSceneTypeNormalLevel, CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);
           		if ( PlatformUtility.IsHighPerformanceDevice() )
				{
					_levelEndBg = PlatformUtility.HiresResourceLoadForPlatform("2XTextures/"+scenename+"_BG_ALL") as Texture2D;
				}
				else
				{
					_levelEndBg = Resources.Load("Textures/" + scenename + "_BG_ALL") as Texture2D;
				}
			}
			return _levelEndBg;
		}
	}

	private Texture2D _backgroundTexture = null;
	/// <summary>
	/// Popup panel texture drawn behind the centred loading or countdown text, loaded on first use
	/// and cached per instance.
	/// </summary>
	private Texture2D getBackGroundTexture()
	{
		if( _backgroundTexture == null )
		{
			_backgroundTexture = PlatformUtility.ResourceLoadForPlatform( "FE/popup_bg" ) as Texture2D;
		}	
		return _backgroundTexture;
	}
	
	
	
	 
	
	

    /// <summary>
    /// Hint panel content: an insect or a first-game tip, chosen once in Start.
    /// </summary>
    private string _objectTitle = string.Empty;
    private string _objectDescription = string.Empty;
    private Texture2D _objIcon = null;

    /// <summary>
    /// Store item shown in the lower panel, chosen once in Start. Cost text and cost icon are left
    /// empty in both cases, and the renderer skips the cost icon while it is null.
    /// </summary>
    private Texture2D _itemIcon = null;
	private Texture2D _itemCostIcon = null;
    private string _itemCost = string.Empty;
    private string _itemTitle = string.Empty;
    private string _itemDescription = string.Empty;
	
	
    /// <summary>
    /// Texture covering the screen. While it is null, the normal, main-menu and end-of-level
    /// renderers draw nothing.
    /// </summary>
    private Texture2D _fadeTexture = null;
    private Rect _rect;
    /// <summary>
    /// _color tints the overlays (store plates, hint, text) and _color2 tints the full-screen fade
    /// texture. The normal-level coroutine animates their alphas separately, so the plates can
    /// vanish while the backdrop stays.
    /// </summary>
    private Color _color;
	private Color _color2;
    private bool destroyTexture;

    /// <summary>
    /// False only after a fresh, non-restart normal level has finished loading. Together with
    /// bStoreClosed and bStartGameStep1, it decides whether the Play button or the loading label is
    /// drawn.
    /// </summary>
    bool bLoading = true;
	
	int miLevelType;
    int miLevelid;
    int miEnvironmentid;

    float fadeLength;
    public GameObject _loadingText;
    /// <summary>
    /// Set true when the game may fade into play: by the Play button, a retry, a restart, or
    /// OnDestroy. The normal-level coroutine clears it at its start and then waits on it.
    /// </summary>
    public bool bStartGameStep1;
    /// <summary>
    /// Set by OnStoreClosed, or by the coroutine when no inventory editor exists, to release the
    /// wait for the store.
    /// </summary>
    public bool bStoreClosed;
	
	/// <summary>
	/// Scene to load, looked up from the three ids given to the factory method.
	/// </summary>
	string EnvironmentSceneName
	{
		get
		{
			return LevelMetaData.getEnvironmentScenename(miLevelType, miLevelid, miEnvironmentid);
		}
		
		
	}


	/// <summary>
	/// Runs inside AddComponent, before the factory method fills the fields.
	/// </summary>
	void Awake()
	{
	
		this.useGUILayout = false;
        // All drawing uses this 768×1024 layout space; 384 and 512, used below for centring, are
        // its midpoints.
        _rect = new Rect(0, 0, 768.0f, 1024.0f);
     	
     	_fadeTexture = null;
   }
   WWW mDownloadObj=null;
   bool mbJustRestartLevel=false;
   static AssetBundle levelBundles = null;
   /// <summary>
   /// Store or inventory screen shown before a level. While it is set, Update drives it, OnGUI
   /// draws it, and the level coroutine waits for its StoreClosed event.
   /// </summary>
   GnomeInventoryEditor lGnomeInventoryEditor=null;
   

    void Start()
	{
		// -1 means no countdown; the values 2, 1 and 0 display as 3, 2 and 1.
		loadingProgress = -1;

		tLoadingText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LOADING);
		tGetReadingCountText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GET_READY_COUNT);
		tUnloadResourceText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_UNLOAD_RESOURCE);
		
		tStoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_STORE);
		tPlayText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PLAY);

		tsFirstTimeAlert = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_ALERT);
		tsFirstTimeGraphOne = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_FIRSTGAME_FIRSTGRAPH);
		tsFirstTimeGraphTwo = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_FIRSTGAME_SECONDGRAPH);
		tsFirstTimeGraphThird = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_FIRSTGAME_THIRDGRAPH);
		tsFirstTimeGraphGoodLuck = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_FIRSTGAME_GOODLUCK);

		tsEquipCost = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_EQUIP_COST);

		bLoading = true;
		// On the very first level, the hint panel shows the flying-gnome icon with the first-time
		// tip text instead of a random insect.
		if (AutoSaveManager.Instance.isFirstTimeEnterAnyLevel()) {		// the first game, set default tip
						_objIcon = PlatformUtility.ResourceLoadForPlatform ("FE/loading_flyinggnome") as Texture2D;
			_objectTitle = tsFirstTimeAlert;
			_objectDescription = tsFirstTimeGraphOne;
		} else {
			// Unity's integer Random.Range excludes the maximum, so the draw lies between 0 and
			// Count−2. The loop decrements before testing: a draw of 0 or 1 picks the first key, 2
			// picks the second, and 3 picks the third.
			int iRandom = UnityEngine.Random.Range (0, CommonData.kLoadingItemInfo.Keys.Count - 1);
			foreach (E_LOADING_ITEM_DATA i in CommonData.kLoadingItemInfo.Keys) {		// random pick up mosquito/spider icon and its name and description
				if ((--iRandom) <= 0) {
					string sIcon = ((CommonData.loadingItemInfo) (CommonData.kLoadingItemInfo [i])).icon;
					_objIcon = PlatformUtility.ResourceLoadForPlatform (sIcon) as Texture2D;
					_objectTitle = ((CommonData.loadingItemInfo) (CommonData.kLoadingItemInfo [i])).name;
					_objectDescription = ((CommonData.loadingItemInfo) (CommonData.kLoadingItemInfo [i])).desc;
					break;
				}
			}
		}

		if ( PlatformUtility.IsSmallScreen() ) {
			rectpar1.y=460.0f;
			rectpar1.height=120.0f;
		}

		// The enum cast turns the integer draw into a store item type. Each case fills the lower
		// panel's icon, title and description.
		E_STORE_ITEM_TYPE iRand = (E_STORE_ITEM_TYPE)UnityEngine.Random.Range(0, 1);
			
		switch (iRand) {
		case E_STORE_ITEM_TYPE.E_STORE_ITEM_REGULAR_WEAPON:		// weapon
			{
				//get the weapon		
				int iWeaponType=UnityEngine.Random.Range(0, CommonData.kAvailableWeapons.Length-1);
				E_WEAPON_TYPES wType = (E_WEAPON_TYPES)CommonData.kAvailableWeapons[iWeaponType];
				string tsWeaponImage = CommonData.GetWeaponTextureNameForStates (wType, 0);
				_itemIcon = PlatformUtility.ResourceLoadForPlatform (tsWeaponImage) as Texture2D;
				//init the weapon price
				int iPrice = WeaponCostData.Instance.GetWeaponUseCostByLevel ((int)wType);
				_itemCost = string.Empty;
				_itemCostIcon = null;
				_itemTitle = CommonData.GetWeaponName (wType);
				_itemDescription = ((CommonData.WeaponInfo)(CommonData.kWEAPONInfos [wType])).sWeaponDescription;
				break;
			}
		case E_STORE_ITEM_TYPE.E_STORE_ITEM_APPSTORE_ITEM:
			{
			// The loop skips the first iUpgradeType keys, so a draw of 2 uses the third key.
			// tsEquipCost is cleared for an app store item.
			int iUpgradeType=UnityEngine.Random.Range(0, CommonData.kAppStopItems.Keys.Count-1);
				foreach (E_EXTRA_STORE_ITEMS_TYPE i in CommonData.kAppStopItems.Keys) {
					if ((--iUpgradeType) >= 0)
						continue;
				
					CommonData.AppStoreItemInfo _item = (CommonData.AppStoreItemInfo)(CommonData.kAppStopItems [i]);
				
					string tsItemImage = _item.sTextureResourcePath;
					_itemIcon = PlatformUtility.ResourceLoadForPlatform (tsItemImage) as Texture2D;
					_itemCostIcon = null;
					int iPrice = ((CommonData.AppStoreItemInfo)(CommonData.kAppStopItems [i])).iGnomeros;
					_itemCost = string.Empty;
					_itemTitle = ((CommonData.AppStoreItemInfo)(CommonData.kAppStopItems [i])).msItemName;
					_itemDescription = ((CommonData.AppStoreItemInfo)(CommonData.kAppStopItems [i])).msItemDesp;
					tsEquipCost = string.Empty;
					break;
				}
				break;
			}
		}
		
		destroyTexture = false;
		
		// Fonts are loaded only when unset; OnDestroy clears only the main-menu button font.
		if( _mrefMainmenuButtonFont == null )
		{
			_mrefMainmenuButtonFont = PlatformUtility.LoadFont( 10, 30, 48);
		}
	
		if( _mrefTitleButtonFont == null )
		{
			_mrefTitleButtonFont = PlatformUtility.LoadFont(12, 30, 48);  
		}
	
		if( _mrefDescriptionFont == null )
		{
			_mrefDescriptionFont = PlatformUtility.LoadFont(10, 20, 40);
		}
		
		// Store plate and foreground art for the normal-level screen.
		aLoadingForegroundTexture = PlatformUtility.ResourceLoadForPlatform("FE/loading_foreground1") as Texture2D;
		aStoreOverlayTexture = PlatformUtility.ResourceLoadForPlatform("FE/store_overlay") as Texture2D;


	    // Starts one coroutine matching the scene type; any other type starts none.
	    switch (miLevelType)
		    {
		    	case CommonData.kiSceneTypeNormalLevel:
			    	// With asset bundles, the hi-res bundle loads in parallel.
			    	// DoFadeForNormalLevel waits for LevelAssetManager.IsLoaded before loading the
			    	// scene.
			    	if( CommonData.kbUsingAssetsBundle )
			    	{
			    		LevelAssetManager.Instance.miLevelID = miLevelid;
			    		LevelAssetManager.Instance.miEnvID = miEnvironmentid;
                        StartCoroutine(LevelAssetManager.Instance.LoadHiresAssetBundleCoroutine());
			    	}		    	
			    // On a restart, the inventory editor opens only when the counts of upgradable
			    // activating and dragging weapons add up to more than zero. Its close button is
			    // hidden.
			    if ( mbJustRestartLevel )
			    {
			    	int count = 0;
			    	count = AutoSaveManager.Instance.GetUpgradableActivatingWeaponCount() + AutoSaveManager.Instance.GetUpgradableDraggingWeaponCount();
			    	if( count > 0 )
			    	{
						lGnomeInventoryEditor = new GnomeInventoryEditor(miLevelid,miEnvironmentid);
						lGnomeInventoryEditor.StoreClosed += OnStoreClosed;
							
						lGnomeInventoryEditor.SetHideCloseButton(true);
					}
			    }
			    StartCoroutine (DoFadeForNormalLevel (EnvironmentSceneName, fadeLength, _fadeTexture, _color));
			    break;
		     
		    // A retry always opens the inventory editor before the fade.
		    case CommonData.kiSceneTypeRetrySameLevel:
				lGnomeInventoryEditor = new GnomeInventoryEditor(miLevelid,miEnvironmentid);
				lGnomeInventoryEditor.StoreClosed += OnStoreClosed;
					
				lGnomeInventoryEditor.SetHideCloseButton(true);

					StartCoroutine (DoFadeForNormalLevel (EnvironmentSceneName, fadeLength, _fadeTexture, _color));
		     	break;

		    case CommonData.kiSceneTypeMainMenu:
		     StartCoroutine (DoFadeTomainMenu (EnvironmentSceneName, fadeLength, _fadeTexture, _color));
		     break;

		    case CommonData.kiSceneTypeEndOfLevelStatistics:
		     StartCoroutine (DoFadeToEndOfLevel (EnvironmentSceneName, fadeLength, _fadeTexture, _color));
		     break;
		     default:
				    break;
			 }  
	}

	
	/// <summary>
	/// Built on first read from the skin's GameStateText style. GUI.skin may only be read inside
	/// OnGUI, so the first read must come from a GUI call. Small screens swap in the SAF_16 font.
	/// </summary>
	private GUIStyle mrefGameStateStyle
	{
		get
		{
			if( _refGameStateStyle == null )
			{
				_refGameStateStyle = new GUIStyle( GUI.skin.GetStyle("GameStateText") );
				_refGameStateStyle.font = PlatformUtility.LoadFont( 12, 30, 40);  
				if( PlatformUtility.IsSmallScreen() )
				{
					_refGameStateStyle.font = PlatformUtility.ResourceLoadForPlatform( "Font/SAF_16") as Font;
				}
			}
			return _refGameStateStyle;
		}
	}
	private GUIStyle _refGameStateStyle = null;
	
	/// <summary>
	/// Dark red-brown, top-left aligned, word-wrapping style for the first-game tip paragraphs.
	/// </summary>
	private GUIStyle style3
	{
		get
		{
			if( _style3 == null )
			{
				_style3 = new GUIStyle();

        		_style3.normal.textColor = new Color(117.0f/255.0f, 26.0f/255.0f, 0.0f/255.0f);
        		_style3.font = PlatformUtility.LoadFont( 12, 20, 40);
        		_style3.alignment=TextAnchor.UpperLeft;
        		_style3.wordWrap=true;
			}
			return _style3;
		}
	}

    private GUIStyle _style3 = null;
   
	
	Rect notworryAboutThis=new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	
	int loadingProgress = -1;

	 /// <summary>
	 /// Draws the inventory editor first. While the editor reports its normal state, the loading
	 /// screen is skipped for that frame, so the store owns the screen. Otherwise the scene-type
	 /// renderer draws, followed by the pause menu layer if one exists.
	 /// </summary>
	 void OnGUI()
	{
		if(lGnomeInventoryEditor != null)
		{
			GUI.skin = PlatformUtility.GetFESkin();
			lGnomeInventoryEditor.GUI_DrawScreen(notUsedVector2);
			
			// stop loading scene loading , wait user to continue
			if(lGnomeInventoryEditor.IsInNormalState())
			{
				return ;
			}
		}

		GUI.skin = PlatformUtility.GetHUDSkin();

        switch (miLevelType)
        {
            case CommonData.kiSceneTypeNormalLevel:
		   		RenderNormalGameLoadingGUI();
				break;
            case CommonData.kiSceneTypeRetrySameLevel:
		   		RenderRetrySameGameLoadingGUI();
				break;
			case CommonData.kiSceneTypeMainMenu:
		   		RenderMainMenuLoadingGUI();
				break;
		    case CommonData.kiSceneTypeEndOfLevelStatistics:
		   		RenderEndOfLevelLoadingGUI();
		     	break;
		    default:
				break;
		    		
        }
        
    	if( HUDController.lPauseMenuLayer != null )
    		HUDController.lPauseMenuLayer.OnDraw(fullScreenRect, v2Tmp);
	    }


    /// <summary>
    /// White GameStateText style for the loading and countdown label. Renderers set its font to the
    /// title font before measuring text.
    /// </summary>
    private GUIStyle panelstyle
	{
		get
		{
			if( _panelstyle == null )
			{
				_panelstyle = new GUIStyle( GUI.skin.GetStyle("GameStateText") );
                _panelstyle.font = PlatformUtility.LoadFont(12, 30, 40);
                panelstyle.normal.textColor = Color.white;
			}
			return _panelstyle;
		}
	}
    private GUIStyle _panelstyle = null;

	/// <summary>
	/// Draws the normal-level screen from back to front. The fade texture, tinted by _color2, comes
	/// first and is skipped on a restart. The store plates and foreground follow, tinted by _color.
	/// Last comes either the hint panel or the centred countdown.
	/// </summary>
	void RenderNormalGameLoadingGUI()
	{
		GUI.depth = guiDepth;

        HUDController.guiDepth = guiDepth + 1;
        // draw normal level loading
        if (_fadeTexture != null)
        {
            // Set the texture so that it is the the size of the screen and drawn on top of everything
        	Color oldColorFilter = GUI.color;
        	
			if( !mbJustRestartLevel )  //show UFO fly to sky,if not save game.
			{

				GUI.color = _color2;
            	PlatformUtility.GUI_NonGraphicalDrawTexture(_rect, _fadeTexture);

			}


			GUI.color = _color;
			
            PlatformUtility.GUI_NonGraphicalDrawTexture(kLoadingUpperStorePlateSize, aStoreOverlayTexture);
            PlatformUtility.GUI_NonGraphicalDrawTexture(kLoadingLowerStorePlateSize, aStoreOverlayTexture);
            // Right-aligned in the 768-wide layout: with the default 400×480 size, the foreground
            // sits at x 368, 40 units above the top.
            Rect rectTmp = new Rect(768.0f - kLoadingForegroundSize.x, -40.0f, kLoadingForegroundSize.x, kLoadingForegroundSize.y);
            PlatformUtility.GUI_NonGraphicalDrawTexture(rectTmp, aLoadingForegroundTexture);

			// draw this just like pausegame menu
            string notUsedStringTmp = loadingProgress < 0 ? tLoadingText : string.Format(tGetReadingCountText, loadingProgress + 1);
            panelstyle.font = _mrefTitleButtonFont;
            Vector2 sizeNotUsed = panelstyle.CalcSize(new GUIContent(notUsedStringTmp));
            PlatformUtility.GetOriginScreenVector(ref sizeNotUsed);

	        // Before the countdown, this draws the insect icon in a 256×256 box centred at
	        // (610,130), then its title and description. Below them comes either the first-game
	        // paragraphs or the store item.
	        if(loadingProgress < 0)	// not in count down stage
	        {
		        PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(610.0f - kLoadingInsectSize.x/2.0f,130.0f-kLoadingInsectSize.y/2.0f, kLoadingInsectSize.x,kLoadingInsectSize.y), getObjectIcon());
		 
				GUIStyle styleTmp = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
				styleTmp.normal.textColor = Color.white;
				styleTmp.alignment=TextAnchor.MiddleRight;
				styleTmp.wordWrap=true;
				styleTmp.font = _mrefTitleButtonFont;
				Rect rectTmp2 = new Rect(0, 60,370, 80);
	        	PlatformUtility.GUI_Label(rectTmp2, getObjectTitle(), styleTmp);//hint
				GUIStyle style3Tmp = new GUIStyle();
				style3Tmp.normal.textColor = new Color(117.0f/255.0f, 26.0f/255.0f, 0.0f/255.0f);
				style3Tmp.alignment=TextAnchor.UpperRight;
				style3Tmp.wordWrap=true;
				style3Tmp.font = _mrefDescriptionFont;
				PlatformUtility.GUI_Label(new Rect(20,140, 350, 180), getObjectDescription(), style3Tmp);
				
				//tip for first game
				if( AutoSaveManager.Instance.isFirstTimeEnterAnyLevel() )
				{
					PlatformUtility.GUI_Label (rectpar1, tsFirstTimeGraphTwo, style3);
					PlatformUtility.GUI_Label (rectpar2, tsFirstTimeGraphThird, style3);
					PlatformUtility.GUI_Label (rectpar3, tsFirstTimeGraphGoodLuck, style3);
				}
				else			//display new weapon and price
				{
					// Item icon at its native size, centred on (125,510). getItemIcon falls back
					// to a default icon when none was loaded.
					PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(125-getItemIcon().width/2, 510-getItemIcon().height/2, getItemIcon().width, getItemIcon().height), getItemIcon());
					if(getItemCostIcon() != null)
					{
						PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(456,516,kfMoneyIconSize,kfMoneyIconSize), getItemCostIcon());
					}
					GUIStyle style2Tmp = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
					style2Tmp.normal.textColor = new Color(68.0f/255.0f, 19.0f/255.0f, 0.0f/255.0f);
                    style2Tmp.font = PlatformUtility.LoadFont(12, 30, 40);
					style2Tmp.alignment=TextAnchor.UpperLeft;
					style2Tmp.font = _mrefTitleButtonFont;
					PlatformUtility.GUI_Label(new Rect(520, 525, 150, 250), getItemCost(), style2Tmp);

					GUIStyle styleTmp2 = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
					styleTmp2.normal.textColor = new Color(1.0f, 1.0f, 1.0f);
                    styleTmp2.font = PlatformUtility.LoadFont(12, 30, 40);
					styleTmp2.alignment=TextAnchor.LowerLeft;
					styleTmp2.wordWrap=true;
					styleTmp2.font = _mrefTitleButtonFont;
					PlatformUtility.GUI_Label(new Rect(205, 410, 500, 100), getItemTitle(), styleTmp2);


					GUIStyle style3Tmp2 = new GUIStyle();
					style3Tmp2.normal.textColor = new Color(117.0f/255.0f, 26.0f/255.0f, 0.0f/255.0f);
                    style3Tmp2.font = PlatformUtility.LoadFont(12, 30, 40);
					style3Tmp2.alignment=TextAnchor.UpperLeft;
					style3Tmp2.wordWrap=true;
					style3Tmp2.font = _mrefDescriptionFont;
					PlatformUtility.GUI_Label(new Rect(100, 590, 600, 210), getItemDescription(), style3Tmp2);

				}

				// The Play button appears only after a fresh load has finished, the store has
				// closed and play has not yet been started. Otherwise the loading text is drawn at
				// y 834.
				if( !bLoading && !bStartGameStep1 && bStoreClosed)
				{   
                    GUIStyle styleTmp3 = new GUIStyle(GUI.skin.GetStyle("Button"));
                    styleTmp3.font = PlatformUtility.LoadFont(10, 20, 40);
					styleTmp3.alignment	= TextAnchor.MiddleCenter;

				    styleTmp3.normal.background = ResourceManager.Instance.PauseButtonTexture;
				    styleTmp3.normal.textColor = Color.black;
				    styleTmp3.active.background = ResourceManager.Instance.PauseButtonHeightTexture;
				    styleTmp3.active.textColor = Color.blue;

					// Pressing Play releases the coroutine's wait on bStartGameStep1.
					if( PlatformUtility.GUI_Button(new Rect(588, 776, 128.0f, 128.0f), tPlayText, styleTmp3) && !bStartGameStep1 )
				    {
			 	    	AudioManager.Instance.PlayEffect("ButtonOK");
					    bStartGameStep1 = true;
					}
				}
				else
				{
					GUIStyle styleTmp3 = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
                    styleTmp3.font = PlatformUtility.LoadFont(12, 30, 40);
					styleTmp3.normal.textColor = Color.white;
					styleTmp3.font = _mrefTitleButtonFont;
					PlatformUtility.GUI_Label(new Rect(384.0f - sizeNotUsed.x / 2.0f, 834.0f, 
			              sizeNotUsed.x, sizeNotUsed.y), notUsedStringTmp, styleTmp3);  //"Loading"
				}
			}
			else
			{
		    	// Countdown stage: the popup panel extends 32 units beyond the measured text on
		    	// each side and 20 above and below, and both are centred on (384,512). GUI.color
		    	// is reset to white before the label.
		    	PlatformUtility.GUI_DrawTexture(new Rect(384.0f - sizeNotUsed.x / 2.0f - 32, 512.0f - sizeNotUsed.y / 2.0f - 20,
		    		sizeNotUsed.x + 64, sizeNotUsed.y + 40), getBackGroundTexture());

	  			GUI.color = Color.white;
	   	    	PlatformUtility.GUI_Label(new Rect(384.0f - sizeNotUsed.x / 2.0f, 512.0f - sizeNotUsed.y / 2.0f, 
	              sizeNotUsed.x, sizeNotUsed.y), notUsedStringTmp, panelstyle);  //"Loading"
			}

        }
	}
	
	/// <summary>
	/// Retry screen: the fade texture, centred panel and label are all tinted by _color. The panel
	/// and label are drawn even when _fadeTexture is null, so the countdown stays visible after the
	/// texture is dropped. GUI.color is restored at the end.
	/// </summary>
	void RenderRetrySameGameLoadingGUI()
	{
		GUI.depth = -100;
		// draw normal level loading
        Color oldColorFilter = GUI.color;
	    GUI.color = _color;	
        if (_fadeTexture != null)
        {
            // Set the texture so that it is the the size of the screen and drawn on top of everything
            PlatformUtility.GUI_NonGraphicalDrawTexture(_rect, _fadeTexture);
        }


		// draw this just like pausegame menu
        string notUsedStringTmp = loadingProgress < 0 ? tLoadingText : string.Format(tGetReadingCountText, loadingProgress + 1);
        panelstyle.font = _mrefTitleButtonFont;
        Vector2 sizeNotUsed = panelstyle.CalcSize(new GUIContent(notUsedStringTmp));
        PlatformUtility.GetOriginScreenVector(ref sizeNotUsed);

		PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(384.0f - sizeNotUsed.x / 2.0f - 32, 512.0f - sizeNotUsed.y / 2.0f - 20,
			sizeNotUsed.x + 64, sizeNotUsed.y + 40), getBackGroundTexture());

	  	GUI.color = _color;	
	   	mrefGameStateStyle.normal.textColor = new Color(1.0f, 1.0f, 1.0f, _color.a);
	   	PlatformUtility.GUI_Label(new Rect(384.0f - sizeNotUsed.x / 2.0f, 512.0f - sizeNotUsed.y / 2.0f, 
	              sizeNotUsed.x, sizeNotUsed.y), notUsedStringTmp, panelstyle);  //"Loading"

  		GUI.color = oldColorFilter;
	
	}
	
	/// <summary>
	/// Main-menu screen: the full fade texture, a centred panel and the loading label, all tinted
	/// by _color. It draws nothing while _fadeTexture is null.
	/// </summary>
	void RenderMainMenuLoadingGUI()
	{
		if ( _fadeTexture != null)
        {
        	GUI.depth = -100;
        
	        // Set the texture so that it is the the size of the screen and drawn on top of everything
		    Color oldColorFilter = GUI.color;
		    GUI.color = _color;
        	PlatformUtility.GUI_NonGraphicalDrawTexture(_rect, _fadeTexture);
        	
		    if( !mbJustRestartLevel && miLevelType == CommonData.kiSceneTypeNormalLevel)
		    {
				PlatformUtility.GUI_NonGraphicalDrawTexture(kLoadingUpperStorePlateSize, aStoreOverlayTexture);
				PlatformUtility.GUI_NonGraphicalDrawTexture(kLoadingLowerStorePlateSize, aStoreOverlayTexture);
				Rect rectTmp = new Rect(768.0f - kLoadingForegroundSize.x, 0.0f, kLoadingForegroundSize.x, kLoadingForegroundSize.y);
				PlatformUtility.GUI_NonGraphicalDrawTexture(rectTmp, aLoadingForegroundTexture);
			}

	        string notUsedStringTmp = loadingProgress < 0 ? tLoadingText : string.Format(tGetReadingCountText, loadingProgress + 1);
			
			GUIStyle styleTmp = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
            styleTmp.font = PlatformUtility.LoadFont(10, 30, 40);
	        Vector2 sizeNotUsed = styleTmp.CalcSize(new GUIContent(notUsedStringTmp));
	        PlatformUtility.GetOriginScreenVector(ref sizeNotUsed);

			PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(384.0f - sizeNotUsed.x / 2.0f - 32, 512.0f - sizeNotUsed.y / 2.0f - 20,
			    sizeNotUsed.x + 64, sizeNotUsed.y + 40), getBackGroundTexture());

	 	    GUI.color = _color;	
	     	mrefGameStateStyle.normal.textColor = new Color(1.0f, 1.0f, 1.0f, _color.a);
	     	PlatformUtility.GUI_Label(new Rect(384.0f - sizeNotUsed.x / 2.0f, 512.0f - sizeNotUsed.y / 2.0f, 
	              sizeNotUsed.x, sizeNotUsed.y), notUsedStringTmp, styleTmp);  //"Loading"

	  	    GUI.color = oldColorFilter;

         }
	}
	
	
	
	/// <summary>
	/// End-of-level screen: the fade texture is scaled and cropped to fill the layout, tinted by
	/// _color.
	/// </summary>
	void RenderEndOfLevelLoadingGUI()
	{
		if ( _fadeTexture != null)
        {
        	GUI.depth = -100;
        
	        // Set the texture so that it is the the size of the screen and drawn on top of everything
		    Color oldColorFilter = GUI.color;
		    GUI.color = _color;
        	PlatformUtility.GUI_NonGraphicalDrawTexture(_rect, _fadeTexture, ScaleMode.ScaleAndCrop);
        	
	        string notUsedStringTmp = loadingProgress < 0 ? tLoadingText : string.Format(tGetReadingCountText, loadingProgress + 1);
			
			GUIStyle styleTmp = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
            styleTmp.font = PlatformUtility.LoadFont(10, 16, 40);
	        Vector2 sizeNotUsed = styleTmp.CalcSize(new GUIContent(notUsedStringTmp));
	        PlatformUtility.GetOriginScreenVector(ref sizeNotUsed);

	  	    GUI.color = oldColorFilter;

         }
	}

    /// <summary>
    /// Handles the editor's StoreClosed event. It unsubscribes, disposes and drops the editor,
    /// which stops Update and OnGUI from using it, then sets bStoreClosed to end the coroutine's
    /// wait.
    /// </summary>
    void OnStoreClosed(object sender, System.EventArgs e)
    {
		lGnomeInventoryEditor.StoreClosed -= OnStoreClosed;
		lGnomeInventoryEditor.OnDestroy();
		lGnomeInventoryEditor = null;
		bStoreClosed = true;
    }
    
    /// <summary>
    /// Advances the inventory editor each frame while it is open.
    /// </summary>
    void Update()
    {
    	if(lGnomeInventoryEditor != null)
    	{
			lGnomeInventoryEditor.OnProcess();
		}
	}
    

	/// <summary>
	/// Loads a spider icon if Start did not set one.
	/// </summary>
	Texture2D getObjectIcon()
	{
		if(_objIcon == null)	 
		{
			_objIcon = PlatformUtility.ResourceLoadForPlatform("FE/loading_spider") as Texture2D;
		}
		return _objIcon;
	}

	string getObjectTitle()
	{
		return _objectTitle;
	}

	string getObjectDescription()
	{
		return _objectDescription;
	}
	

	/// <summary>
	/// Falls back to a fixed HUD icon if the chosen store item gave none.
	/// </summary>
	Texture2D getItemIcon()
	{
		if(_itemIcon == null)
		{
			_itemIcon = PlatformUtility.ResourceLoadForPlatform("HUD/beam_splitter_icon_on_idle") as Texture2D;
		}
		return _itemIcon;
	}

	Texture2D getItemCostIcon()
	{
		return _itemCostIcon;
	}

	string getItemCost()
	{
		return _itemCost;
	}

	string getItemTitle()
	{
		return _itemTitle;
	}

	string getItemDescription()
	{
		return _itemDescription;
	}
	
	/// <summary>
	/// Application.LoadLevel replaces the current scene and destroys objects not marked with
	/// DontDestroyOnLoad. That is why each coroutine marks its GameObject before calling this.
	/// </summary>
	static void LoadingSceneAdditively(string _newSceneName)
    {
        Application.LoadLevel(_newSceneName);
    }

	
	/// <summary>
	/// Runs a normal-level or retry load in order. It waits for the store, raises both alphas over
	/// fadeLength, and waits for asset bundles. It then loads the scene unless restarting, waits
	/// for Play, and lowers the overlay alpha. Game logic is re-enabled, the backdrop alpha is
	/// lowered, and a three-second 3-2-1 countdown runs at game speed 0. Finally it starts the game
	/// and destroys itself.
	/// </summary>
	IEnumerator DoFadeForNormalLevel(string level, float fadeLength, Texture2D fadeTexture, Color color) 
    {
		mbFadingOutSecondStep = false;

        transform.position = Vector3.zero;
        // Keeps the fade object alive through the scene load.
        DontDestroyOnLoad(gameObject);

		float time = 0f;
        _color = color;
		_color2 = color;
		// Both tints start transparent, so the screen fades up from the current view.
		_color.a = _color2.a = 0.0f;
		bStartGameStep1 = false;
		bStoreClosed = false;

		// Polls once per frame until OnStoreClosed runs; with no editor it passes straight
		// through.
		while(lGnomeInventoryEditor != null && !bStoreClosed)
		{
			yield return 0;
		}
		// With no editor, the store counts as closed, so the Play button can still appear.
		if(lGnomeInventoryEditor == null)
		{
			bStoreClosed = true;
		}
		
			EnvironmentInfo _info = LevelMetaData.getEnvironment (miLevelid, miEnvironmentid);
			// Reports the mission start with the environment's formal name before the fade.
			FlurryManager.SendMissionStart (_info.environmentFormalName, DateTime.Now);
		
        _fadeTexture = fadeTexture;  //assign UFO in screen 
  
        // fade out  一開始狀況
  
		while (time < fadeLength)
        {
            time += Time.deltaTime;
            // InverseLerp clamps its result to 0..1: with fadeLength 2 and time 0.5 the alpha is
            // 0.25, and a last frame that overshoots still yields 1.
            _color.a = _color2.a = Mathf.InverseLerp(0f, 1.0f, time/fadeLength);
            yield return 0;
        }
  
        // The snap also covers a zero fadeLength, whose loop never runs.
        _color.a = _color2.a = 1.0f;
        yield return 0;

// wait for asset bunldes
		DebugLogger.DEBUG_INFO("Before start waiting...");
		// Only the normal-level type waits for the hi-res bundle started in Start; a retry skips
		// this wait.
		if( miLevelType == CommonData.kiSceneTypeNormalLevel  )
		{
			while( ( CommonData.kbUsingAssetsBundle && !LevelAssetManager.IsLoaded() ) )
	    	{
	        	DebugLogger.DEBUG_INFO("Waiting...");
	        	yield return 0;
	    	}
			DebugLogger.DEBUG_INFO("Waiting for one more frame...");
	    	// One extra frame passes after the bundle is ready before the scene load.
	    	yield return 0;	
		}
		
		DebugLogger.DEBUG_INFO("Finished waiting, about to start level!!??");
		
		// A fresh load sets bLoading to false after the scene load and a garbage collection, so
		// the Play button can appear. A restart loads no scene, shows no Play button and proceeds
		// at once.
		if( !mbJustRestartLevel )  //most normal case
        {
			LoadingSceneAdditively(EnvironmentSceneName);
			
			// A retry needs no Play press.
			if(miLevelType == CommonData.kiSceneTypeRetrySameLevel)
			{
				bStartGameStep1 = true;
			}
			
			yield return 0;

       		System.GC.Collect();  //force garbage collection peformance issue
		
       		yield return 0;
       	
       		bLoading = false;
        }
        else
        {
        	bLoading = true;
        	bStartGameStep1 = true;
        }

		// Before destory scene , Logic is not responsable for release the resource when the scene was destoryed.
		if(GameLogic.sGameLogic != null)
		{
			GameLogic.sGameLogic.enableLogic(false);
		} 
		
		// Waits for Play, a retry, a restart, or OnDestroy.
		while(!bStartGameStep1)
		{
			yield return 0;
		}
		
		// The backdrop stays fully opaque while only the overlay alpha falls, so the store plates
		// fade away over the backdrop.
		_color2.a = 1.0f;
        time = 0;


// fade in
		while (time < fadeLength)
        {
            time += Time.deltaTime;
            // Alpha falls from 1 to 0; halfway through fadeLength it is 0.5.
            _color.a= Mathf.InverseLerp(1, 0f, time/fadeLength);

            yield return 0;
        }
  
        _color.a = 0f;   //transparent: finish Fade in
  
		yield return 0; 

		mbFadingOutSecondStep = true;
		//fadeOut UFO，fadeIn MonoBehaviour
		bool bNeedWithForSpeedRevert = false;

		if(GameLogic.sGameLogic != null)
		{
			// On the first level ever entered, the first-time flags are reset, the retry button is
			// hidden and the game is paused. The coroutine then waits until
			// GameLogic.SpeedScaleFactor is back to at least 1 before continuing.
			if( AutoSaveManager.Instance.isFirstTimeEnterAnyLevel() )
			{
				AutoSaveManager.Instance.ResetFirstTimeEnterAnyLevel();
				AutoSaveManager.Instance.ResetFirstTimePlayThisGame();
				HUDController.mbNeedHideRetryButton=true;
				HUDController.pauseGame();
				bNeedWithForSpeedRevert = true;
			}
		
			GameLogic.sGameLogic.enableLogic(true);
			if( mbJustRestartLevel )
			{
				// After a restart, weapons changed in the inventory editor are applied to the
				// running game.
				GameLogic.sGameLogic.refreshWeaponFromInventoryChanges();
			}
		}
		
		if (bNeedWithForSpeedRevert)
		{
			while (GameLogic.SpeedScaleFactor < 1.0f)
			{
				yield return 0;
			}
		}
		
			// Retry button visibility is restored whether or not the first-time pause ran.
			HUDController.mbNeedHideRetryButton=false;
		
		 time = 0;
        while (time < fadeLength)
        {
            time += Time.deltaTime;
            _color2.a = Mathf.InverseLerp(1, 0f, time / fadeLength);
            yield return 0;
        }
        
		_color2.a = 0.0f;
		yield return 0; //force render before potential slowness
		
		// loadingProgress 2 shows 3, then drops each time time passes fadeLength × 0.333 × (3 −
		// loadingProgress). With fadeLength 3, it shows 2 after 0.999 s and 1 after 1.998 s, stays
		// at 0, and the loop ends at 3 s. Overwriting fadeLength makes the countdown last 3 s
		// whatever fade length was passed in.
		loadingProgress = 2;
		fadeLength = 3;

		// A retry keeps the overlay opaque and drops the texture, so RenderRetrySameGameLoadingGUI
		// still draws the countdown panel over the level.
		if (miLevelType == CommonData.kiSceneTypeRetrySameLevel)
		{
			_color.a = 1.0f;
			_fadeTexture = null;
		}
		
		// Game speed is held at 0 for the whole countdown.
		GameLogic.SpeedScaleFactor = 0;  //ready for 3 2 1?
		time = 0;
		while (time < fadeLength)
        {
            time += Time.deltaTime;
			if(loadingProgress>0 && time > (fadeLength * 0.333f * (3 - loadingProgress)))
			{
				loadingProgress--;
			}
            yield return 0;
        }
        
		_fadeTexture = null;
		
		GameLogic.SpeedScaleFactor = 1.0f;
		if(mEventHandler_GameStarted != null)
			mEventHandler_GameStarted(this, null);
		
		// Destroying the object runs OnDestroy, which also clears the shared texture caches.
		Destroy(gameObject);
    }






    /// <summary>
    /// Raises the alpha over fadeLength, loads the scene and lowers the alpha again. If the scene
    /// name differs from the front-end name checked below, it then sets game speed to 1 and raises
    /// the game-started event.
    /// </summary>
    IEnumerator DoFadeTomainMenu(string level, float fadeLength, Texture2D fadeTexture, Color color) 
    {

		bStartGameStep1 = false;
        transform.position = Vector3.zero;
        DontDestroyOnLoad(gameObject);

		float time = 0f;
        _color = color;
		_color.a = 0f;
        _fadeTexture = fadeTexture;
		while (time < fadeLength)
        {
            time += Time.deltaTime;
            _color.a = Mathf.InverseLerp(0f, 1.0f, time/fadeLength);
            yield return 0;
        }

        _color.a = 1.0f;
        yield return 0;
		
		LoadingSceneAdditively(EnvironmentSceneName);
		
		
		if(miLevelType == CommonData.kiSceneTypeMainMenu)
		{
			bStartGameStep1 = true;
		}
		yield return 0;
		
        _color.a = 1.0f;
        time = 0f;
		while (time < fadeLength)
        {
            time += Time.deltaTime;
            _color.a = Mathf.InverseLerp(1, 0f, time/fadeLength);
            yield return 0;
        }

        _color.a = 0f;
        
        yield return 0;
		
        _fadeTexture = null;
				
				if(EnvironmentSceneName !="CentipedeMainFE")
				{		
			    GameLogic.SpeedScaleFactor = 1.0f;
					if(mEventHandler_GameStarted != null)
						mEventHandler_GameStarted(this, null);
				}
		
		Destroy(gameObject);
    }
    
	/// <summary>
	/// Current overlay alpha: 0 when clear, 1 when fully covering.
	/// </summary>
	public float getAlpha()
	{
		return _color.a;	
	}



    /// <summary>
    /// Same fade-up, load and fade-down as the main-menu path, with a garbage collection in between
    /// and no game-started event.
    /// </summary>
    IEnumerator DoFadeToEndOfLevel(string level, float fadeLength, Texture2D fadeTexture, Color color) 
    {
		bStartGameStep1 = false;

        transform.position = Vector3.zero;
        DontDestroyOnLoad(gameObject);

		float time = 0f;
        _color = color;
		_color.a = 0f;
        _fadeTexture = fadeTexture;
		while (time < fadeLength)
        {
            time += Time.deltaTime;
            _color.a = Mathf.InverseLerp(0f, 1.0f, time/fadeLength);
            yield return 0;
        }

        _color.a = 1.0f;
        yield return 0;
		
		LoadingSceneAdditively(EnvironmentSceneName);
		
		yield return 0;
		
       	System.GC.Collect();  //force garbage collection peformance issue
		
		yield return 0;
	
        time = 0f;
		while (time < fadeLength)
        {
            time += Time.deltaTime;
            _color.a = Mathf.InverseLerp(1, 0f, time/fadeLength);
            yield return 0;
        }
		 _color.a = 0f;
		yield return 0;
        _fadeTexture = null;
		Destroy(gameObject);
    }



    /// <summary>
    /// Disposes an open inventory editor and clears the texture and font caches. The background
    /// caches are static and shared, so the next instance reloads them.
    /// </summary>
    void OnDestroy()
    {
		if(lGnomeInventoryEditor != null)
		{
			lGnomeInventoryEditor.StoreClosed -= OnStoreClosed;
			lGnomeInventoryEditor.OnDestroy();
			lGnomeInventoryEditor = null;
		}

    	if( _backgroundTexture != null )
    	{
			_backgroundTexture = null;
		}
    	
    	if( _loadingBg != null )
    	{
			_loadingBg = null;
		}
    	
    	if( _levelEndBg != null )
    	{
			_levelEndBg = null;
		}
    	
    	if( _mainMenuBg != null )
    	{
			_mainMenuBg = null;
		}
          _mrefMainmenuButtonFont=null;

        _fadeTexture = null;
        bStartGameStep1 = true;
	
		tsEquipCost=null;
	  
	  _textureBg = null;
	  
    aLoadingForegroundTexture = null;
    aStoreOverlayTexture = null;
   
    }

	/// <summary>
	/// Zero-size values passed to the inventory editor and pause menu draw calls.
	/// </summary>
	private Vector2 notUsedVector2 = new Vector2();
	private Rect fullScreenRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Box for the hint icon, centred at (610,130).
	/// </summary>
	private Vector2 kLoadingInsectSize = new Vector2(256.0f, 256.0f);		//that in StoreUpgradeItemPage
    
    /// <summary>
    /// Layout of the foreground and store plates in the 768×1024 space; being public, Unity
    /// serializes these so they can be set per object.
    /// </summary>
    public Vector2 kLoadingForegroundSize = new Vector2(400.0f, 480.0f);			//				that in StoreUpgradeItemPage
    public Rect kLoadingUpperStorePlateSize = new Rect(0.0f, 60.0f, 440.0f, 330.0f);//			that in StoreUpgradeItemPage
    public Rect kLoadingLowerStorePlateSize = new Rect(44.0f, 414.0f, 695.0f, 395.0f);//			that in StoreUpgradeItemPage
    
    Vector2 v2Tmp = new Vector2();
    
    /// <summary>
    /// Positions of the three first-game tip paragraphs; Start sets rectpar1 to y 460 and height
    /// 120 on small screens.
    /// </summary>
    public Rect rectpar1 = new Rect(80.0f,460.0f,512.0f,120.0f);
    public Rect rectpar2 = new Rect(80.0f,600.0f,512.0f,90.0f);
    public Rect rectpar3 = new Rect(80.0f,700.0f,440.0f,90.0f);
    
    /// <summary>
    /// Localised strings filled in Start.
    /// </summary>
    string tsFirstTimeAlert = null;
    string tsFirstTimeGraphOne = null;
    string tsFirstTimeGraphTwo = null;
    string tsFirstTimeGraphThird = null;
    string tsFirstTimeGraphGoodLuck = null;

    string tsEquipCost = null;
    
    Texture2D aLoadingForegroundTexture=null;
    Texture2D aStoreOverlayTexture=null;

	/// <summary>
	/// Becomes true once the overlays have faded out and the gameplay-start phase begins.
	/// </summary>
	bool mbFadingOutSecondStep = false;
 	float fProgress;





private Font _mrefMainmenuButtonFont=null;
private Font _mrefTitleButtonFont=null;
private Font _mrefDescriptionFont=null;

string tLoadingText = null;
string tGetReadingCountText = null;
string tUnloadResourceText = null;

string tStoreText = null;
string tPlayText = null;



















	/// <summary>
	/// Solid dark-brown 1×1 texture created on demand. OnDestroy clears this static cache, so the
	/// next call builds a new one.
	/// </summary>
	public static Texture2D get1x1TextureBg()
	{
		if(_textureBg == null)
		{
			_textureBg = new Texture2D(1,1);
            _textureBg.SetPixel(0, 0, new Color( 66.0f/255.0f, 41.0f/255.0f, 16.0f/255.0f, 1.0f));
            _textureBg.Apply();
		}
		return _textureBg;
	}


	private static Texture2D _loadingBg = null;
	/// <summary>
	/// Low-performance devices get the 1×1 brown texture instead of the full loading background.
	/// The choice is cached until OnDestroy clears it.
	/// </summary>
	public static Texture2D loadingBg
	{
		get
		{
			if(_loadingBg == null)
			{
				if( !PlatformUtility.IsHighPerformanceDevice() )
				{
					_loadingBg = get1x1TextureBg();
				}
				else
				{
					_loadingBg = PlatformUtility.ResourceLoadForPlatform("FE/loading_bg") as Texture2D;
				}
			}
			return _loadingBg;
		}
	}
	
	private static Texture2D _textureBg = null;
	
}
