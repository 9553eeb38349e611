/*
 * Runs a full-screen weapon inventory and shop screen that slides up from below a 1024-unit-tall
 * layout, lets the player manage weapons, and slides back down when closed. Init builds the layout
 * rects, a SimpleInventoryLayer for placed weapons and a GnomeShoppe for the store, then starts
 * the pop-in. OnProcess advances the animation through miState and mfPopinOffset, and
 * GUI_DrawScreen reads both to offset its draw group. The Close and Play signs start the pop-out,
 * and when it ends StoreClosed is raised with a flag that is true only if Play was chosen. Disable
 * and Enable toggle the static gray overlay while hints or info popups are open, and drag events
 * from store items are passed on to the inventory layer.
 */
using System;
using UnityEngine;


// GnomeInventoryEditor extends UIScreen
public class GnomeInventoryEditor : UIScreen, EventListener, IGnomeInventoryWeaponDraggerTarget
{

	/*****************STORE***********************/ 
	private const float kStoreBGWidth = 768.0f;
	// header background height before divder.
	private const float kStoreBGHeight = 30.0f;
	/// <summary>
	/// With the store background starting at y 162, this height puts its bottom at 162 + 862 =
	/// 1024, the full layout height used throughout the screen.
	/// </summary>
	private const float kStoreHeight = 862.0f;
	private const int kBGTileHeight = 63;
	private const float kStoreSignWidth = 203;
	private const float kStoreSignHeight = 186.0f;
	private const float kStoreSignTextHeight = 100.0f;
	//AREA DIMENSIONS
	private const float kProfileLayerHeight	= 0.15f;//.15 for tablet but 0.25 for phone original setting
	private const float kStoreLayerHeight		= 0.55f;

	//PIECE DIMENSIONS
	private const float kProfileHeight = 40.0f;
	
	private const float kSignTextOffX = 16;
	private const float kSignTextOffy = 34;

	//Layer that holds the pieces that I would like to draw in the left side of the layer.
	SimpleInventoryLayer lSimpleInventoryLayer;
	private GnomeShoppe lGnomeShoppe;
	private Rect mrStoreBGRect;	
	private Texture2D aStoreSignTexture;
	private Rect mrFullScreenRect; // Rendering rect covering whole screen, w/ @ top-left
	private Rect mrStoreSignRect; // "Shop" sign rect rel to mrFullScreenRect
	private Rect mrStoreSignTextRect; // "Shop" sign text rel to mrFullScreenRect	
	private Rect mrCloseStoreSignRect; // Return to Leveling sign rect rel to mrFullScreenRect
	private Rect mrCloseStoreSignTextRect; // Return to Leveling sign text rel to
							  // mrFullScreenRect	
	private Rect kRectCenterButton = new Rect( 0.3580729f, 0.05882353f, 0.3046875f, 0.16042781f );
	private string tsPlayText;
	private string tsCloseText;

	private string tLeftTitle;
	private string tRightTitle;
	private Vector2 kStoreDividerSize ;

	Font  _mrefOwnedTextFont;
	GUIStyle _mrefOwnedTextStyle;
	/// <summary>
	/// Built lazily on first read; it copies the skin's "StoreItemTitle" style, so the first read
	/// has to happen during GUI drawing, where Unity allows access to GUI.skin. Both the Close and
	/// Play sign buttons use it.
	/// </summary>
	GUIStyle mrefOwnedTextStyle
	{
		get
		{
			if (_mrefOwnedTextStyle == null)
			{
				if (_mrefOwnedTextFont == null)
					_mrefOwnedTextFont = PlatformUtility.LoadFont(  12,20,40 );
				_mrefOwnedTextStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemTitle"));
				_mrefOwnedTextStyle.font = _mrefOwnedTextFont;
				_mrefOwnedTextStyle.normal.textColor = new Color(0.45882353f,0.101960786f,0.0f,1.0f);
				_mrefOwnedTextStyle.active.background = ResourceManager.Instance.OnePixelTextureBlank;
				_mrefOwnedTextStyle.active.textColor = Color.blue;
				_mrefOwnedTextStyle.alignment = TextAnchor.MiddleCenter;
			}
			return _mrefOwnedTextStyle;
		}
	}
	
	GUIStyle _mLevelDescriptionStyle;
	Font _mLevelDescriptionFont;
	/// <summary>
	/// The font and the style are cached separately, so a font that is already loaded is reused
	/// when the style is rebuilt after OnDestroy clears it.
	/// </summary>
	GUIStyle mLevelDescriptionStyle
	{
		get
		{
			if (null == _mLevelDescriptionFont)
			{
				_mLevelDescriptionFont = PlatformUtility.LoadFont(  8,12,40 ) ;
			}
			
			if (_mLevelDescriptionStyle == null)
			{
				_mLevelDescriptionStyle = new GUIStyle(GUI.skin.GetStyle("LevelDescription"));
				_mLevelDescriptionStyle.normal.textColor = new Color(.45882353f,0.105882354f,0.0f,1.0f );
				_mLevelDescriptionStyle.font = _mLevelDescriptionFont;
			}
			return _mLevelDescriptionStyle;
		}
	}
	
	private  Rect mrStoreDividerRect;
	private Texture2D aTextureMiddleBG;
	private Texture2D aTextureBtmBG;
	private Texture2D aTextureGrandPlate;
	GUIStyle _labelCoinNPotionStyle;
	private string tsBuyPotionAndCoin;
	private string tsGetGadgets;
	private string tsGetBoosts;
	/// <summary>
	/// Built once on first read and used for the three plate labels in Draw_Layout2; its text is
	/// anchored upper-center so a two-line label grows downwards.
	/// </summary>
	GUIStyle labelCoinNPotionStyle
	{
		get{
			if (_labelCoinNPotionStyle == null)
			{
				_labelCoinNPotionStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_labelCoinNPotionStyle.font = PlatformUtility.LoadFont(8,16,40 );
				_labelCoinNPotionStyle.alignment= TextAnchor.UpperCenter;
				_labelCoinNPotionStyle.normal.textColor = new Color(.45882353f,0.101960786f,0.0f,1.0f); ;
			}
			return _labelCoinNPotionStyle;
		}
	}
	
	/// <summary>
	/// Besides the three listed values, state 3 is set once the pop-out finishes and StoreClosed
	/// has been raised; OnProcess treats every state other than 0 and 2 like normal processing.
	/// </summary>
	private int miState;//0, popin, 1 normal, 2 popout
	private float mfDuration;
	/// <summary>
	/// Static, so a Disable or Enable on any instance changes it; GUI_DrawScreen uses it to turn
	/// off GUI input for the signs and to draw the faded overlay.
	/// </summary>
	public static bool sbShowGrayLayout = false;
	
	
	private bool mbHideCloseButton;
	private int miLevelLoaded = -1;
	private int miEnvLoaded = -1;
	private bool mbShowPlayButton = true;
	/// <summary>
	/// Stays true unless Play is pressed; IsInPopingOutToGameState and the StoreClosed argument
	/// both depend on it.
	/// </summary>
	private bool mbCloseOnly = true;
	private HUDHintLayer lHUDHintLayer;
	private FreeGnomerosHintItem lFreeGnomerosHintItem;
	private int miTotalMoneyGiven;
	private float mfStartTime;
	private float mfFreeMoneyDuration;
	private const float kfPopinTimer = 0.5f; 
	private const float kfMoneyCountingUpTimer = 5.0f;
	public string button1sound = "ButtonOK";
	/// <summary>
	/// Vertical offset of the whole draw group during the animation: 1024 means fully below the
	/// layout and 0 means in place.
	/// </summary>
	float mfPopinOffset = -1;
	
	/// <summary>
	/// -1 means no item info popup is opened automatically when the pop-in ends; setInitialItem and
	/// setInitialSlotItem set these before that point.
	/// </summary>
	private int miInitialWeaponItem = -1;
	private int miInitialWeaponSlotItem = -1;
	
	Vector2 v2LocalOffset = new Vector2();
	Vector2 v2TempVector = new Vector2();
	
		/// <summary>
		/// Built without a level, so the Play sign is hidden and only the Close sign leaves the
		/// screen.
		/// </summary>
		public GnomeInventoryEditor()
		:  base()
		{
			Init(-1, -1);	
			mbShowPlayButton = false; // always on main menu
		}
	
		public GnomeInventoryEditor( int _level, int _env)
		:  base()
		{
			Init(_level, _env);
			// Play is shown only when both the level and the environment index are zero or more;
			// for example (3, -1) hides it.
			mbShowPlayButton = !( _level < 0 || _env < 0);

		}
	
	private void Init(int _level, int _env)
	{
		mLayerID = 2;
		this.miLevelLoaded = _level;
		this.miEnvLoaded = _env;
		
		aTextureGrandPlate	= PlatformUtility.ResourceLoadForPlatform("FE/board_ground") as Texture2D ;
		aStoreSignTexture = PlatformUtility.ResourceLoadForPlatform("FE/sign_back_tall") as Texture2D;	// new 9pt image
		// Falls back to a second sign texture when the first one does not load.
		if (aStoreSignTexture == null)
		{
			aStoreSignTexture = PlatformUtility.ResourceLoadForPlatform("FE/sign_back") as Texture2D;	// older image to be replaced 
		}
		
		tsPlayText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PLAY);
		tsCloseText = "Close\nInventory";
		
		// Sidemenu text entries. ///////////
		tLeftTitle = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_TAP_TO_UPGRADE) ;
		
		tRightTitle = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_DRAG_TO_PLACE) ;
		
		// Splits the localized string on spaces and puts a line break after the first half of the
		// words. For a four-word string, Length/2 is 2, so words 0 and 1 form the first line and
		// words 2 and 3 the second. For five words the first line gets two and the second three.
		// The second loop adds a space only after its first word, which is why it tests against
		// Length/2 rather than zero.
		String sTemp = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_BUY_POTION_AND_COIN) ;
		tsBuyPotionAndCoin = string.Empty;
		string[] sTempArray =  sTemp.Split( new char[]{' ' } );
		int iCount = 0;
		for (; iCount < sTempArray.Length/2; iCount ++)
		{
			if (iCount > 0)
			{
				tsBuyPotionAndCoin += " ";
			}
			tsBuyPotionAndCoin += sTempArray[iCount];
		}
		tsBuyPotionAndCoin += "\n";
		for (; iCount < sTempArray.Length; iCount ++)
		{
			if ( iCount > sTempArray.Length/2 )
			{
				tsBuyPotionAndCoin += " ";
			}
			
			tsBuyPotionAndCoin += sTempArray[iCount];
		}
	
		tsGetGadgets =  ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_GET_GADGETS) ;
		tsGetBoosts = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_GET_BOOSTS) ;
		kStoreDividerSize = new Vector2 (74, 430);
		////////////////////////////////////////////////////////////////////////
		
		mrFullScreenRect = new Rect(0.0f, 0.0f, kStoreBGWidth, 1024.0f);
		// y 162 plus height 862 ends exactly at the 1024 bottom of mrFullScreenRect.
		mrStoreBGRect = new Rect(0.0f, 162.0f, kStoreBGWidth, kStoreHeight); // math@ kZoneHeight = 862 max for all screens.
		// Centered horizontally: (768 - 74) / 2 = 347. Draw_Layout2 overrides the y.
		mrStoreDividerRect = new Rect(
		                              (kStoreBGWidth - kStoreDividerSize.x)/2,
		                              0.0f,
		                              kStoreDividerSize.x,
		                              kStoreDividerSize.y);
		// A negative width makes the rect run leftwards from the right edge, covering x 565 to
		// 768, so the Play sign mirrors the Close sign drawn at the left edge.
		mrStoreSignRect = new Rect(
			kStoreBGWidth,
			838.0f,
			-kStoreSignWidth,
			kStoreSignHeight	);//for 768 math@
		mrStoreSignTextRect = new Rect(577.0f, 853.0f,
		                               kStoreSignWidth, 75.0f	); // motif2@ w100 needed for 2 lines of text.
	
		// On small screens the sign moves up 80 and grows by 80, so its bottom stays at 838 + 186
		// = 1024, while its text moves up by kProfileHeight (40).
		if (PlatformUtility.IsSmallScreen())
		{
			this.mrStoreSignTextRect.y -= kProfileHeight;//move up 
			this.mrStoreSignRect.y -= 80;//move up 
			this.mrStoreSignRect.height += 80;//move down
		}
		mrCloseStoreSignRect = new Rect(
			0.0f,838.0f,
			kStoreSignWidth,
			kStoreSignHeight); // marh@	
		mrCloseStoreSignTextRect = new Rect(
			0.0f, 863.0f, 
			kStoreSignHeight,
			55.0f); // marh@
	
		if (PlatformUtility.IsSmallScreen())
		{
			this.mrCloseStoreSignTextRect.y -= kProfileHeight;//move up 
			this.mrCloseStoreSignRect.y -= 80;//move up 
			this.mrCloseStoreSignRect.height += 80;
		}
		else
		{
			// Large screens move only the Close sign down by 2; its text rect does not move.
			this.mrCloseStoreSignRect.y += 2 ;//move down
		}
		
		// Placed weapons are drawn in this 768 x 202 strip at the top; it is registered for
		// touches here and unregistered in OnDestroy.
		lSimpleInventoryLayer = new SimpleInventoryLayer( new Rect( 0.0f, 0.0f,kStoreBGWidth,  202.0f ) );
		TouchEventManager.GetInstance().AddObserver(lSimpleInventoryLayer);
	
		lGnomeShoppe = new GnomeShoppe( this, this);
		lGnomeShoppe.InfoPopup +=new EventHandler(OnStoreInfoPopup);
		lGnomeShoppe.InfoClosed +=new EventHandler(OnStoreInfoClosed);
		
		sbShowGrayLayout = false;
		
		// Loads the weapons into the inventory layer before any in-game locking is applied below.
		RefreshWeapons();
		
		AutoSaveManager.Instance.GotNewItems = false;
		
		// Only while a game is running, placed weapons are made non-removable and the shop listens
		// for slot-lock events.
		if (GameLogic.sGameLogic != null)
		{
			lSimpleInventoryLayer.SetWeaponNotAllowedToRemoved();
			EventsManager.Instance.AddListener (lGnomeShoppe, E_EVENT_TYPES.NEED_LOCK_WEAPON_SLOT_EVENT );	
		}
		
		
		// Starts the pop-in: the offset begins at 162 + 862 = 1024, which is fully below the
		// layout, and OnProcess counts it down to 0 over kfPopinTimer seconds.
		this.mfDuration = kfPopinTimer;
		this.miState = 0;
		this.mfStartTime = Time.realtimeSinceStartup;
		this.mfPopinOffset = this.mrStoreBGRect.height + this.mrStoreBGRect.y;
		
		mbCloseOnly = true;
	}
	
	public event EventHandler StoreClosed;
	
	/// <summary>
	/// Expects a BroadCastEventArgs; the cast throws for any other EventArgs type. It starts the
	/// pop-out when the money animation reports that it is done.
	/// </summary>
	public void HandleEvent(System.EventArgs e)
	{
		BroadCastEventArgs lEventArg = (BroadCastEventArgs)e;
		if (lEventArg.mtype == E_EVENT_TYPES.MONEY_ANIMATION_DONE_EVENT)
		{
			Close();
		}
	}
	
	/// <summary>
	/// Draw order matters: the optional black backdrop, the shop background, the layout plates, the
	/// shop contents, the header, the inventory layer, then the profile and the weapon items. The
	/// dragged store item is drawn after that, then the signs, the gray overlay and the shop
	/// popups. Hint layers are drawn last, outside the offset group, so they are never shifted by
	/// the slide animation.
	/// </summary>
	public override void GUI_DrawScreen (Vector2 v2Offset)
	{	
		v2LocalOffset.x = 0;
		v2LocalOffset.y = mfPopinOffset;
		// The offset group is opened only while popping in or out; in the normal state everything
		// is drawn unshifted.
		if(miState != 1)
			PlatformUtility.BeginDrawGroup(true, v2LocalOffset);
		Color lOldColor = GUI.color;
		// During a game the screen first blacks out the whole layout so the running level does not
		// show behind the shop.
		if (GameLogic.sGameLogic != null)
		{
			GUI.color = Color.black;
			PlatformUtility.GUI_NonGraphicalDrawTexture(mrFullScreenRect,
				ResourceManager.Instance.Texture1BlackPixel);
		}
		GUI.color = lOldColor;
		v2LocalOffset.x = 0;
		// The inventory layer is drawn with this fixed offset instead of the pop-in offset; the
		// variable is reused for that purpose here.
		v2LocalOffset.y = -822.0f;
		Draw_StoreBG(); 
			
		//store layer , shopping layer at the bottom of the screen
		lGnomeShoppe.DrawAllBackground (mrStoreBGRect, v2Offset );
		Draw_Layout2();
		lGnomeShoppe.OnDraw( mrStoreBGRect,  v2Offset );
			
		lGnomeShoppe.DrawHeader (v2Offset);
		lSimpleInventoryLayer.GUI_DrawScreen( v2LocalOffset   ); //Don't draw the items.
		// profile_bg
		lGnomeShoppe.DrawProfile( v2Offset );
		
		// InventoryItem.sbRenderOnTop decides whether placed items are drawn before or after a
		// dragged store item, so whichever is in front is drawn last.
		if (!InventoryItem.sbRenderOnTop)
		{
		    lSimpleInventoryLayer.GUI_DrawItems( v2LocalOffset   );//draw the items here and the background to show that they are above the other pieces.
		}
		if (InventoryStoreItem.sDraggedItem != null)
		{
			if (InventoryStoreItem.sDraggedItem.IsTouchPressed)
			{
				// The dragged item is drawn in the coordinates of its parent rect in the shop,
				// offset by that rect's position, so it follows the touch within the shop layout.
				Rect lRect= lGnomeShoppe.GetDragItemParentRect(InventoryStoreItem.sDraggedItem.ItemId);
				DebugLogger.DEBUG_INFO("when dragging: touchzone is: " + lRect.ToString());
				Vector2 lv2Offset = v2Offset + new Vector2(lRect.x, lRect.y);
				InventoryStoreItem.sDraggedItem.OnDraw(lRect, lv2Offset);
			}
		}
		if (InventoryItem.sbRenderOnTop)
		{
		    lSimpleInventoryLayer.GUI_DrawItems( v2LocalOffset   ); //draw the items here and the background to show that they are above the other pieces.
		}
		bool bOldEnabled =GUI.enabled; 
	
		// While grayed, GUI input is turned off for the two signs and restored from bOldEnabled
		// afterwards, so the Android Escape check also fails because it tests GUI.enabled.
		if (true == sbShowGrayLayout)
		{
			GUI.enabled = false;
		}
		//draw the signs.//
		// disable layout.
		if (mbHideCloseButton == false)
		{
			PlatformUtility.GUI_DrawTexture( mrCloseStoreSignRect    ,(Texture)aStoreSignTexture   );
			if (PlatformUtility.GUI_Button(mrCloseStoreSignTextRect, tsCloseText, mrefOwnedTextStyle)
				|| (GUI.enabled && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)))
			{
				//For the poup option to have any meaning we enabled and disable options.
				if (!lGnomeShoppe.IsEnabled() || lGnomeShoppe.isOnInfoPanel())
				{
					//do not play the button sound
				}
				else
				{
				    
				    AudioManager.Instance.PlayEffect( "ButtonSelect" );
					Close();
					lGnomeShoppe.Disable();
				}
			}
		}
		
		//play button, not show during the game play
		if (mbShowPlayButton)
		{
			PlatformUtility.GUI_DrawTexture( mrStoreSignRect    ,(Texture)aStoreSignTexture   );
			// The Android back key triggers Play only when the Close sign is hidden, so it never
			// maps to both signs at once.
			if (PlatformUtility.GUI_Button(mrStoreSignTextRect, tsPlayText, mrefOwnedTextStyle)
				|| (GUI.enabled && mbHideCloseButton && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)))
			{
				//For the poup option to have any meaning we enabled and disable options.
				if (!lGnomeShoppe.IsEnabled())
				{
					//do not play the button sound
				}
				else 
				{
					// Given how mbShowPlayButton is set, both indices are already zero or more
					// here. For an environment whose name ends in "_AIR", Play is refused with a
					// warning listing the non-aerial weapons when any such weapon is present.
					if ((this.miLevelLoaded >= 0 || this.miEnvLoaded >= 0)
						&& LevelMetaData.getEnvironment(miLevelLoaded, miEnvLoaded).environmentName.ToUpper().EndsWith("_AIR")
						&& AutoSaveManager.Instance.hasNonAerialLevelWeapon())
					{
						// alert that some weapons are not aerial, hence can not be placed at air level
						lGnomeShoppe.PopupWarningDialog( ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NON_AERIAL_WEAPON_EXISTS),  
							string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NON_AERIAL_WEAPON_EXISTS_PROMPT), 
							AutoSaveManager.Instance.getNonAerialLevelNameList()) );
					}
					else
					{
						// The screen is disabled, pops out, and mbCloseOnly is cleared, so the
						// StoreClosed argument becomes true and IsInPopingOutToGameState reports
						// true during the pop-out.
						Disable();
				        AudioManager.Instance.PlayEffect( "MoneyCountBeep" );
						Close();
						mbCloseOnly = false;
					}
			
					// Runs on both branches, so after a refused Play the shop stays disabled while
					// the warning dialog is shown.
					lGnomeShoppe.Disable();
				}
				
			}
		}
		GUI.enabled = bOldEnabled;
		
		if (true == sbShowGrayLayout)
		{
			Rect lGray = new Rect(0.0f, 0.0f, kStoreBGWidth, 1024.0f);
			PlatformUtility.GUI_DrawTexture(lGray, (Texture)ResourceManager.Instance.FadedTexture1x1);
		}
		lGnomeShoppe.DrawPopups( v2Offset );
		if(miState != 1)
			PlatformUtility.EndDrawGroup();
		// Hints are drawn in layout coordinates with no offset.
		v2TempVector.x = v2TempVector.y = 0;
		if (lHUDHintLayer != null)
		{
			lHUDHintLayer.OnDraw( mrFullScreenRect, v2TempVector);
		}
		if (lFreeGnomerosHintItem != null)
		{
			lFreeGnomerosHintItem.OnDraw( mrFullScreenRect, v2TempVector);
		}

	}
	
	void Draw_StoreBG()
	{
	}
	
	private void Draw_Layout2()
	{
		
		// Layout from the store top down: a 30-high header at y 162, the divider right below at y
		// 192 and 430 high, then a 74-high title background starting at y 622.
		Rect lHeaderRect = mrStoreBGRect;
		lHeaderRect.height = kStoreBGHeight;
		
		Rect lDividerRect = mrStoreDividerRect;
		lDividerRect.y = lHeaderRect.y + lHeaderRect.height;
		
		//divider
		PlatformUtility.GUI_DrawAtlasTexture(  E_ATLAS_TYPES.E_ATLAS_FE, lDividerRect, 13 );
		
		Rect lTitleBGRect = lHeaderRect;
		lTitleBGRect.y = lDividerRect.y + lDividerRect.height;
		lTitleBGRect.height = 74;
		PlatformUtility.GUI_DrawAtlasTexture(  E_ATLAS_TYPES.E_ATLAS_FE, lTitleBGRect, 14 );
		
		//prepare the text
		float fTextY = 200;
		float fTextOffYConstant = 10;
		// Left plate at x 105 to 279; its label is moved down 10 and shortened by 10 to sit inside
		// the plate.
		Rect lGrandPlate = new Rect( 105, fTextY, 174, 72 );
		
		//PopupText
		PlatformUtility.GUI_DrawTexture(lGrandPlate, aTextureGrandPlate);
		//inner text
		lGrandPlate.y += fTextOffYConstant;
		lGrandPlate.height -= fTextOffYConstant;
		PlatformUtility.GUI_Label(lGrandPlate, tsGetBoosts , labelCoinNPotionStyle);
		
		// Drawn with a negative width so the plate covers x 489 to 663 mirrored; the label rect is
		// then turned back to a positive 174-wide rect starting at 489, because the label needs a
		// normal rect.
		lGrandPlate = new Rect(663, fTextY, -174, 72);
		PlatformUtility.GUI_DrawTexture(lGrandPlate, aTextureGrandPlate);
		//inner text
		lGrandPlate.x = 489;
		lGrandPlate.width = -lGrandPlate.width;
		lGrandPlate.y += fTextOffYConstant;
		lGrandPlate.height -= fTextOffYConstant;
		PlatformUtility.GUI_Label(lGrandPlate, tsGetGadgets, labelCoinNPotionStyle);
				
		fTextY = 600;
		// Centered bottom plate: (768 - 200) / 2 = 284. It is taller than the side plates so the
		// two-line tsBuyPotionAndCoin fits.
		lGrandPlate = new Rect(284, fTextY, 200, 130);
		PlatformUtility.GUI_DrawTexture(lGrandPlate, aTextureGrandPlate);
		//inner text
		lGrandPlate.y += 20;
		lGrandPlate.height -= 20;
		PlatformUtility.GUI_Label(lGrandPlate,  tsBuyPotionAndCoin, labelCoinNPotionStyle);
	}
	
	/// <summary>
	/// Starts the pop-out from offset 0; OnProcess moves the offset to 1024 and then raises
	/// StoreClosed. It is called by the Close sign, by Play and when the money animation ends.
	/// </summary>
	public void Close()
	{
		this.miState = 2;
		this.mfDuration = kfPopinTimer;
		this.mfStartTime = Time.realtimeSinceStartup;
		this.mfPopinOffset = 0;
		// always sotore user money when closing the store
		StoreItem.UpdateOldUserMoney();
	}
	
	public bool IsInNormalState()
	{
		return this.miState == 1;
	}
	
	/// <summary>
	/// True only during a pop-out started by Play, because Play clears mbCloseOnly and Close alone
	/// leaves it set.
	/// </summary>
	public bool IsInPopingOutToGameState()
	{
		return this.miState == 2 && this.mbCloseOnly == false;
	}
	
	public void SetHideCloseButton(bool bHide)
	{
		this.mbHideCloseButton = bHide;
	}
	
	/// <summary>
	/// Besides the base disable, this grays the layout through the static flag and disables the
	/// shop; Enable undoes both in reverse order.
	/// </summary>
	public override void Disable()
	{
		sbShowGrayLayout = true;
		lGnomeShoppe.Disable ();
		 
		base.Disable();
		
	}
	
	public override void Enable()
	{
		base.Enable();
		lGnomeShoppe.Enable();
		sbShowGrayLayout = false;
	}
	
	/// <summary>
	/// States 0 and 2 only advance the slide and return, so hints, the inventory layer and the shop
	/// get no updates while the screen is moving.
	/// </summary>
	public override void OnProcess()
	{
		if (this.miState == 0)//popin
		{		
			// Remaining pop-in time. Halfway through, with 0.25 s elapsed, mfDuration is 0.25 and
			// the offset is 1024 * 0.5 = 512. InverseLerp(0, 1, x) clamps x to 0..1.
			this.mfDuration = kfPopinTimer - (Time.realtimeSinceStartup - this.mfStartTime);
			
			if (this.mfDuration>=0)
			{
				this.mfPopinOffset = 1024.0f*Mathf.InverseLerp(0, 1, this.mfDuration/kfPopinTimer );	
			}
			else 
			{
				this.mfDuration = 0;
				this.mfPopinOffset = 0;
				this.miState = 1;
				
				// Automatic popups run only once the slide is done, so they open on a screen that
				// is in place.
				if (this.miInitialWeaponItem != -1)
				{
					lGnomeShoppe.PopupItemInfoAutomatic(miInitialWeaponItem);   //auto popup item window when the game logic calls .
				}
			
				// The else branch depends only on the slot id, so the first-visit hints can still
				// run after an automatic item popup when no slot id was set.
				if (this.miInitialWeaponSlotItem != -1)
				{
					lGnomeShoppe.PopupSlotItemInfoAutomatic(miInitialWeaponSlotItem); 
				}
				
				else 
				{
					// not auto popup item
					// finish popin, check any possibility to popup tutorial at store
					if( AutoSaveManager.Instance.isFirstTimeToTheWeaponStore() == true)
					{
					 	// if first time at store, show hint telling users how to earn free meony
						lFreeGnomerosHintItem = new FreeGnomerosHintItem( );			
						lFreeGnomerosHintItem.CloseHintDialog +=new EventHandler(OnFreeGnomerosHintDialogClosed);
						AutoSaveManager.Instance.ResetFirstTimeToTheWeaponStore();
						
						// Greys out and disables the shop while the hint is open;
						// OnFreeGnomerosHintDialogClosed enables it again.
						Disable();
					}
					else if( AutoSaveManager.Instance.isFirstTimeHasAnyWeaponInStore() == true)
					{
						// show tutorial of equip new item
						PopupEquipHintDialog();
					}	
				}

			}
			
			return ;
		}
		else if (this.miState == 2)//popout
		{
			// During pop-out the offset grows from 0: with 0.1 s elapsed, mfDuration is 0.4 and
			// the offset is 1024 * (0.1 / 0.5) = 204.8.
			this.mfDuration = kfPopinTimer - (Time.realtimeSinceStartup - this.mfStartTime);
			if (this.mfDuration > 0 )             
			{
			    this.mfPopinOffset = 1024.0f*Mathf.InverseLerp(0, 1, ( kfPopinTimer-this.mfDuration)/kfPopinTimer );
			}
			else 
			{
				this.mfDuration = 0;
				this.mfPopinOffset = 0;
				// State 3 is set before the event is raised, so listeners see that the slide has
				// finished; the argument is true only when Play was chosen.
				this.miState = 3;
				if (StoreClosed != null)
					StoreClosed(this, new StoreCloseEventArgs(!this.mbCloseOnly));
			}
			return;
		}
		
		if (lHUDHintLayer != null)
		{
			lHUDHintLayer.OnProcess();
		}
		
		if (lFreeGnomerosHintItem != null)
		{
			lFreeGnomerosHintItem.OnProcess(); 
		}
		
		lSimpleInventoryLayer.OnProcess();
		// The shop is processed on every frame the screen is not sliding.
		lGnomeShoppe.OnProcess();//always process this one.
	
		base.OnProcess();
	}
	
	/// <summary>
	/// Must be set before the pop-in ends to have any effect, because the id is read only at that
	/// moment.
	/// </summary>
	public void setInitialItem(int iWeaponId)
	{
		miInitialWeaponItem = iWeaponId;
		
	}
	
	public void setInitialSlotItem(int iSlotId)
	{
		miInitialWeaponSlotItem = iSlotId;
	}
	
	public event EventHandler FEWeaponInventoryClose;
	
	/// <summary>
	/// Unsubscribes and destroys the hint, grants 2500 through giveUserMoreMoney, and re-enables
	/// the screen. It then tries the equip hint, which may disable the screen again.
	/// </summary>
	public void OnFreeGnomerosHintDialogClosed(object sender, EventArgs e)
	{
		lFreeGnomerosHintItem.CloseHintDialog -=new EventHandler(OnFreeGnomerosHintDialogClosed);
		lFreeGnomerosHintItem.OnDestroy();
		lFreeGnomerosHintItem = null;
		mfFreeMoneyDuration = 0;
		AutoSaveManager.Instance.ResetFirstTimeToTheWeaponStore();
		AutoSaveManager.Instance.giveUserMoreMoney( 2500 );
		Enable();
		PopupEquipHintDialog();
		
	}
	
	/// <summary>
	/// Shows nothing when no weapon can be upgraded. Otherwise it opens the equip hint, clears the
	/// equip tutorial flag so the hint is not shown again, and disables the screen until
	/// OnHintDialogClosed runs.
	/// </summary>
	public void PopupEquipHintDialog()
	{
		int iNumWeaponCanBeUpgraded=0;
		iNumWeaponCanBeUpgraded = AutoSaveManager.Instance.GetUpgradableActivatingWeaponCount() + AutoSaveManager.Instance.GetUpgradableDraggingWeaponCount();
		if ( iNumWeaponCanBeUpgraded <=0 )
		{
			return;
		}
		
			// 1, create Hint layer
		lHUDHintLayer = new HUDHintLayer( "EQUIP", new int[]{ 3, 4 } ) ;
		lHUDHintLayer.CancelHintDialog +=new EventHandler(OnHintDialogClosed);
		
		AutoSaveManager.Instance.ResetFirstTimeShowEquipTutorial();//show equip dialog only once, next time return to main menu
			// then disable gnomeshoppe 
		Disable();		
	}
	
    /// <summary>
    /// Drops the hint layer so GUI_DrawScreen and OnProcess stop using it, then re-enables the
    /// screen.
    /// </summary>
    public void OnHintDialogClosed(object sender, EventArgs e)
	{
		lHUDHintLayer.CancelHintDialog -=new EventHandler(OnHintDialogClosed);
		lHUDHintLayer.OnDestroy();
		lHUDHintLayer = null;
		
		Enable();
		PlatformUtility.EndDrawGroup();
	}
	
	/// <summary>
	/// Handlers are removed before the inventory layer is set to null, because each delegate is
	/// built from that instance. Removing a handler that was never added does nothing.
	/// </summary>
	public override void OnDestroy ()
	{
		TouchEventManager.GetInstance().RemoveObserver(lSimpleInventoryLayer);
	
		WeaponItemStartDragEvent -= new EventHandler( lSimpleInventoryLayer.OnWeaponItemStartDrag);
		WeaponItemDragEndedEvent -= new EventHandler( lSimpleInventoryLayer.OnWeaponItemEndDrag);
		lSimpleInventoryLayer.OnDestroy ();
		lSimpleInventoryLayer = null;
		lGnomeShoppe.InfoPopup -=new EventHandler(OnStoreInfoPopup);
		lGnomeShoppe.InfoClosed -=new EventHandler(OnStoreInfoClosed);
		lGnomeShoppe.OnDestroy ();
		lGnomeShoppe = null;
		
		_mLevelDescriptionStyle = null;
		_mrefOwnedTextFont = null;
		this.aStoreSignTexture = null;
		_mrefOwnedTextStyle = null;
		aTextureMiddleBG  = null;
		aTextureBtmBG  = null;
		aTextureGrandPlate  = null;
		base.OnDestroy ();
	}
	
	public event EventHandler WeaponItemStartDragEvent;
	
	/// <summary>
	/// Raises its own event with a new args object carrying the same weapon id and touch position,
	/// so listeners get this screen's event instead of the store item's.
	/// </summary>
	public void itemDragStarted(object sender, EventArgs e)
	{
		WeaponInventoryItemReleasedEventArgs lrEvent =  e as WeaponInventoryItemReleasedEventArgs;
		if (WeaponItemStartDragEvent != null)
		{
			WeaponItemStartDragEvent(sender, new WeaponInventoryItemReleasedEventArgs( lrEvent.weaponID, lrEvent.touchReleasePosition  ));
		}
	
	}
	
	public event EventHandler WeaponItemDragEndedEvent;
	/// <summary>
	/// Only a release of the weapon matching QuickSlotManager.sActiveWeaponId is passed on;
	/// releases of any other weapon are ignored.
	/// </summary>
	public void itemTouchReleased(object sender, EventArgs e)
	{
		WeaponInventoryItemReleasedEventArgs lrArgs = e as WeaponInventoryItemReleasedEventArgs;

		if (lrArgs.weaponID == QuickSlotManager.sActiveWeaponId)
		{
			
		    if (WeaponItemDragEndedEvent != null)
			{
				//update lSimpleInventoryLayer when drag ended
				WeaponItemDragEndedEvent(sender, new WeaponInventoryItemReleasedEventArgs( lrArgs.weaponID, lrArgs.touchReleasePosition ));	
			}
			return;
		}
	}
	

	
	public void OnNeedWeaponRefresh(object sender, System.EventArgs e)
	{
		RefreshWeapons();
	}
	
	public void RefreshWeapons()
	{
		lSimpleInventoryLayer.RefreshWeapons();
	}
	
	/// <summary>
	/// While a store info popup is open, both the inventory layer and the screen stop taking input.
	/// </summary>
	public void OnStoreInfoPopup(object sender, System.EventArgs e)
	{
		lSimpleInventoryLayer.Disable();
		Disable();
	}
	
	/// <summary>
	/// Reverses OnStoreInfoPopup, then reloads the weapon list into the inventory layer.
	/// </summary>
	public void OnStoreInfoClosed(object sender, System.EventArgs e)
	{
		lSimpleInventoryLayer.Enable();
		Enable();
		RefreshWeapons();
	}
	

}
//store info view is in the store item popup layer.
public class InfoViewOpenEventArgs : System.EventArgs
{
	//This class has two meanings when the first is used locate the item to display
	// the second is to generate an animation to the item that has been updated on screen.
	public int miArgumentType;
	public int weaponid;// for in game_purchase
	public int iNumberOfItem;
	public StoreItem storeItem = null;
	
	public int catid = -1;// for in game slot upgrade
	public int slotid = -1;// for in game slot upgrade
	
	

	
	/// <summary>
	/// Type 1 fills only catid and slotid; weaponid and iNumberOfItem stay 0 and storeItem stays
	/// null.
	/// </summary>
	public InfoViewOpenEventArgs( int _catId, int _slotId )
	{
		miArgumentType = 1; // purchase or get more.
		this.catid = _catId;
		this.slotid = _slotId;
	}
	// In game    
	public InfoViewOpenEventArgs( int _weaponid, int _number, StoreItem _storeItem )
	{
		miArgumentType = 0;
	    this.weaponid = _weaponid;
		this.iNumberOfItem = _number;
		this.storeItem = _storeItem;

	}
}


public class TransferingEventArgs : System.EventArgs
{
	/// <summary>
	/// Number carried by the transfer event.
	/// </summary>
	public int iCentiglyphToTransfer;
	
	
	public TransferingEventArgs( int _number)
	{
		iCentiglyphToTransfer = _number;
	}
	
}

public class InfoDialogCloseEventArgs : System.EventArgs
{
	/// <summary>
	/// True when the dialog was closed with its OK choice.
	/// </summary>
	public bool isChooseOK; 

	public InfoDialogCloseEventArgs( bool isOK)
	{
		isChooseOK = isOK;
	}
}
