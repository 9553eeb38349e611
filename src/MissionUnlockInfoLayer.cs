/*
 * Builds a modal dialog for unlocking a mission with in-game money. MissionUnlockInfoLayer sizes a
 * centred window and splits it 60/40 between two child layers. MissionInfoTitleLayer draws the
 * environment name, the unlock cost and the unlock text from LevelMetaData.
 * MissionUnlockHandlerLayer compares the balance saved in AutoSaveManager with the cost on every
 * draw and offers either an unlock button or a store button. The handler reports clicks through
 * UnlockTheLevel and GotoStore; the parent spends the money or forwards them as WeaponBuyEvent and
 * GotoStoreEvent. The parent's cancel button raises CancelInfoDialog.
 */
using UnityEngine;
using System;

/// <summary>
/// Draws the top part of the dialog: the environment name with a gray shadow, the GnomeroTexture
/// icon beside the formatted unlock cost, and the unlock text below.
/// </summary>
public class MissionInfoTitleLayer : UILayer
{
	int 		miLevel = -1;
	int 		miEnv = -1;
	string		msLevelName = string.Empty;
	string 		msEnvName = string.Empty;

	
	Color 		formalNameColor = new Color(0.45703125f, 0.1015625f, 0.0f);
	
	string		msMissionUnlockText = "Place holder";
	
	public MissionInfoTitleLayer(Rect _rect, int _level, int _env)
	{
		mRect = _rect;
		miLevel = _level;
		miEnv = _env;
		
		// _level indexes levelsMeta directly, so it must be a valid index into that collection.
		msLevelName = LevelMetaData.levelsMeta[miLevel].levelFormalName;
		
		

		EnvironmentInfo info = LevelMetaData.getEnvironment(_level, _env);
		msEnvName = info.environmentFormalName;

		msMissionUnlockText = LevelMetaData.getEnvironmentUnlockText(_level, _env);
	}
	
	/// <summary>
	/// Replaces only the rect; OnDraw recomputes every position from it.
	/// </summary>
	public void Resize(Rect _rect)
	{
		mRect = _rect;	
	}
	
	/// <summary>
	/// Styles are built on first use and cached per instance; OnDraw changes their colour, offset
	/// and alignment in place, and those settings stay for later frames.
	/// </summary>
	private GUIStyle		_labelStyle;
	private GUIStyle 	labelStyle
	{
		get
		{
			if(this._labelStyle == null)
			{
                this._labelStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				this._labelStyle.font = PlatformUtility.LoadFont(10, 20, 40);
			}
			return this._labelStyle;
		}
	}

    private GUIStyle _titleStyle;
    private GUIStyle titleStyle
    {
        get
        {
            if (this._titleStyle == null)
            {
                this._titleStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemSubTitle"));
                this._titleStyle.font = PlatformUtility.LoadFont(16, 24, 48);
                this._titleStyle.alignment = TextAnchor.LowerLeft;
                this._titleStyle.contentOffset = Vector2.zero;
            }
            return this._titleStyle;
        }
    }
	

	
	/// <summary>
	/// Lays everything out from mRect with fixed offsets: a 400 by 120 container whose corner is 26
	/// right of and 22 below mRect's corner (36 minus 14).
	/// </summary>
	public override void OnDraw()
	{
		float		fTitleAnchorHeight = 14;
		Vector2 offset = new Vector2(26, 36);
		float fx = mRect.x + offset.x;
        float fy = mRect.y + offset.y;

        Rect container = new Rect(0, -14, 400, 120);
		
		float fTitleMainHeight = 52;
		float fTitleSubHeight = 46;

        container.x += fx;
        container.y += fy;

        Rect lMainRect = new Rect(container.x, container.y, container.width, container.height / 3.0f);
        // The name rect starts a quarter of the container down (30 units) and is a third of its
        // height (40 units).
        Rect lSubRect = new Rect( container.x, container.y + container.height / 4.0f, container.width, container.height / 3.0f);

        Color lColor = titleStyle.normal.textColor;
        // The name is drawn twice: first in gray, shifted one unit up and left as a shadow, then
        // in white at the normal offset.
        titleStyle.contentOffset -= new Vector2(1.0f, 1.0f);
        titleStyle.normal.textColor = Color.gray;
        PlatformUtility.GUI_Label(lSubRect, msEnvName, titleStyle);
        titleStyle.contentOffset += new Vector2(1.0f, 1.0f);
        titleStyle.normal.textColor = formalNameColor;

        titleStyle.normal.textColor = Color.white;
        PlatformUtility.GUI_Label(lSubRect, msEnvName, titleStyle);
        titleStyle.contentOffset = Vector2.zero;
		
		// The cost row sits 84 units (70% of 120) below the top of the container.
		lMainRect.y += container.height * 0.7f;

		lColor = labelStyle.normal.textColor;
		labelStyle.normal.textColor = CommonData.kBrown;

		int iMoney = LevelMetaData.GetUnlockMissionCost(miLevel, miEnv);
		
		string sCurrentMoney = Widget.NumberFormat(iMoney);
		
		titleStyle.alignment = TextAnchor.MiddleLeft;
		titleStyle.contentOffset = Vector2.zero;
		
		float fOffsetY = 0.0f;
		
		if (PlatformUtility.IsSmallScreen())
		{
			fTitleMainHeight = 25.0f;
			fOffsetY = 4.0f;
			
		}
		
		Vector2 moneyCountSize = labelStyle.CalcSize(new GUIContent(sCurrentMoney));
		PlatformUtility.GetOriginScreenVector(ref moneyCountSize);
		
		// A 32 by 32 icon, followed by the amount label starting 38.4 units to its right and using
		// the rest of the container width.
		lMainRect = new Rect( lMainRect.x, lMainRect.y, 32, 32);
		PlatformUtility.GUI_DrawTexture(lMainRect, ResourceManager.Instance.GnomeroTexture);
		lMainRect.x += 38.4f;
		lMainRect.width = container.width - 38.4f;
		PlatformUtility.GUI_Label(lMainRect, sCurrentMoney, titleStyle);

        // The unlock text box is 80% of the window width and 30% of its height, centred
        // horizontally, with its top at mRect.y plus 150.
        Vector2 vOffset = new Vector2(mRect.width * 80.0f / 100.0f, mRect.height * 30.0f / 100.0f);

        Vector2 ptStart = new Vector2( mRect.x, 140);

        ptStart.x += (mRect.width - vOffset.x) / 2.0f;
        ptStart.y += mRect.y + 10;

        // On small screens the box widens to 90%, is re-centred and is nudged 4 units right.
        if (PlatformUtility.IsSmallScreen())
        {
            vOffset.x = mRect.width * 90.0f / 100.0f;
            ptStart.x = mRect.x + (mRect.width - vOffset.x) / 2.0f + 4;
        }
        labelStyle.alignment = TextAnchor.UpperLeft;
        Rect level_rect = new Rect(ptStart.x, ptStart.y, vOffset.x, vOffset.y);
     
        
		PlatformUtility.GUI_Label(level_rect, msMissionUnlockText, labelStyle);
	}	
	
	public override void OnDestroy ()
	{
		base.OnDestroy();
	}	
	
}







/// <summary>
/// Lower part of the dialog: shows the unlock prompt and then, depending on the saved balance,
/// either a not-enough-money message with a store button or the unlock button.
/// </summary>
public class MissionUnlockHandlerLayer : UILayer
{
	int 		miLevel = -1;
	int 		miEnv = -1;
	
	const float kButtonMarginX = 60.0f;
	const float kButtonMarginY = 10.0f;
	const float kButtonPerc = 0.33f;
	
	string		tButtonConfirmText;
	
	string		tUpgradePrompt;
	
	public MissionUnlockHandlerLayer(Rect _rect, int _level, int _env)
	{
		mRect = _rect;
		miLevel = _level;
		miEnv = _env;
		


		tButtonConfirmText = "Unlock Mission";
		// The cost and the formatted strings are fixed here; Refresh must be called to pick up a
		// changed cost.
		miUnlockCost = LevelMetaData.GetUnlockMissionCost(_level, _env);
		tsNotEnoughMoneyText = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOTENOUGHCOIN_TO_UNLOCK_MISSION_PROMPT), miUnlockCost);

		tsBuyGnomeroText = string.Format(ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_GET_GNOMEROS_SHORT) , 10000, 99);
		tsUpgradeText = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_UNLOCKMISSION_PROMPT), miUnlockCost);


		// The title covers the middle 80% of the width and the top 67% of the height. The button
		// leaves 60 units on each side, starts 25 units above the title's bottom and is 23% of the
		// height.
		unlockTitleRect = new Rect(mRect.x + mRect.width * 0.1f, mRect.y, mRect.width * 0.8f, mRect.height * 0.66999996f);
		unlockButtonRect = new Rect(mRect.x + kButtonMarginX, mRect.y + mRect.height * 0.66999996f - 25, mRect.width - 120, mRect.height * 0.23000002f);
	}
	
	/// <summary>
	/// The owner must subscribe to both events before the first OnDraw, because OnDraw raises them
	/// directly.
	/// </summary>
	public event EventHandler	UnlockTheLevel;
	
	public event EventHandler	GotoStore;
	
	private int 	miUnlockCost;
	
	private Rect	unlockTitleRect;
	private Rect	unlockButtonRect;
	
	private string 	tsNotEnoughMoneyText;
	private string 	tsUpgradeText;
	private string 	tsBuyGnomeroText;
	
	/// <summary>
	/// Static, so one style is built for every instance, with the offset chosen by the screen class
	/// at that moment; the small-screen test comes first and wins over the resolution tests.
	/// </summary>
	private static GUIStyle _notEnoughMoneyStyle = null;
	public static GUIStyle TextNotEnoughMoneyStyle
	{
		get
		{
			if(_notEnoughMoneyStyle==null)
			{
                _notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_notEnoughMoneyStyle.font = PlatformUtility.LoadFont(10, 20, 40);
				_notEnoughMoneyStyle.normal.textColor = Color.red;
				_notEnoughMoneyStyle.alignment = TextAnchor.LowerCenter;
				if (PlatformUtility.IsSmallScreen())
				{
					
					_notEnoughMoneyStyle.contentOffset = new Vector2(0.0f, -25);
				}
				else if (PlatformUtility.IsHighResolution())
				{
					
					_notEnoughMoneyStyle.contentOffset = new Vector2(0.0f, -80);
					
				}
				else if (PlatformUtility.IsVeryHighResolution())
				{
					
					_notEnoughMoneyStyle.contentOffset = new Vector2(0.0f, -100);
				}
				else
				{
					
					_notEnoughMoneyStyle.contentOffset = new Vector2(0.0f, -50);
					
				}
			}
			return _notEnoughMoneyStyle;	
		}
	}
	
	private GUIStyle 	_labelStyle;
	private GUIStyle 	labelStyle
	{
		get
		{
			if(this._labelStyle == null)
			{
                this._labelStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
                this._labelStyle.font = PlatformUtility.LoadFont(10, 20, 40);
                this._labelStyle.normal.textColor = CommonData.kBrown;
				this._labelStyle.alignment = TextAnchor.UpperLeft;
				this._labelStyle.contentOffset = new Vector2();
			}
			return this._labelStyle;
		}
	}
	
	/// <summary>
	/// Reads a fresh UserProfile on every draw, so the branch shown follows the current balance; a
	/// balance equal to the cost counts as enough.
	/// </summary>
	public override void OnDraw ()
	{
		PlatformUtility.GUI_Label( unlockTitleRect, tsUpgradeText, labelStyle);
		
		UserProfile tProfile = new UserProfile();
		AutoSaveManager.Instance.getUserProfile(ref tProfile);
		
		
		int iCurrentGnomero = tProfile.iGnomero;
		if(iCurrentGnomero < miUnlockCost )
		{
			Rect lRect = new Rect();
            lRect = unlockTitleRect;

            // The warning sits 30 units below the title rect. On very high resolution it moves
            // back to the title's top, and on high resolution it sits 40 units below.
            lRect.y += 30.0f;

            if (PlatformUtility.IsVeryHighResolution())
            {
                lRect.y -= 30.0f;
            }
            else if (PlatformUtility.IsHighResolution())
            {
                lRect.y += 10.0f;
            }
			PlatformUtility.GUI_Label(lRect, tsNotEnoughMoneyText, TextNotEnoughMoneyStyle);
			
			if (PlatformUtility.GUI_Button(unlockButtonRect, "Go to Store", StoreItemInfoLayer.ButtonStyle))
			{
                AudioManager.Instance.PlayEffect("ButtonSelect");
				GotoStore(this, new EventArgs());
			}
		}
		else
		{
			if (PlatformUtility.GUI_Button(unlockButtonRect, tButtonConfirmText, StoreItemInfoLayer.ButtonStyle))
			{
                AudioManager.Instance.PlayEffect("MoneyCountBeep");
				// Sends the level and environment so the listener knows which mission to unlock.
				UnlockTheLevel(this, new EnvironmentTouchEventArgs(miLevel, miEnv));
			}	
		}
		
		

	}
	
	
	/// <summary>
	/// Recomputes the cost and its messages; the layout rects are left unchanged.
	/// </summary>
	public void Refresh()
	{
		miUnlockCost = LevelMetaData.GetUnlockMissionCost(miLevel, miEnv);
		tsNotEnoughMoneyText = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOTENOUGHCOIN_TO_UNLOCK_MISSION_PROMPT), miUnlockCost);
		
        tsBuyGnomeroText = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GET_GNOMEROS_SHORT), 10000, 99);
		tsUpgradeText = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_UNLOCKMISSION_PROMPT), miUnlockCost );		
	}
	

	
	public override void OnDestroy ()
	{
		base.OnDestroy();
	}
	
}
/// <summary>
/// Mission info.
/// </summary>
public class MissionUnlockInfoLayer : UILayer , IItemInfoLayer
{


	public event EventHandler	CancelInfoDialog;
	public event EventHandler	WeaponBuyEvent;
	public event EventHandler	GotoStoreEvent;
	
	private const float 		kInfoWindowWidth = 512.0f;
	
	/// <summary>
	/// Window height: 480 on small screens, equal to the 512 width on very high resolution,
	/// otherwise 604.16. The constructor sets it before ArrangeNewLayers reads it.
	/// </summary>
	private float 				kInfoWindowHeight = 480.0f;
	
	private Rect				mlRect;
	private const float 		kLeftMargin = 10;
	private const float 		kTopMargin = 10;
	
	private int 				itemNumberToBuy = 0;
	
	private static GUIStyle 	_buttonStyle;
	
	private static GUIStyle 	_notEnoughMoneyStyle;
	
	MissionInfoTitleLayer 			lMissionInfoTitleLayer = null;
	MissionUnlockHandlerLayer		lMissionUnlockHandlerLayer = null;
	
	int 		miLevel = 0;
	int 		miEnv = 0;

	ExtraItemPurchaseInfoLayer		lExtraItemPurchaseInfoLayer;
	
	private Rect				cancelButtonRect;
	
	/// <summary>
	/// Full 768 by 1024 rect that mRect is set to at the end of every OnDraw, while mlRect keeps
	/// the window rect.
	/// </summary>
	private Rect				mrFullScreenRect;

	public MissionUnlockInfoLayer(int _level, int _env)
	{
		miLevel = _level;
		miEnv = _env;
		
		mLayerID = 5;
		
		mrFullScreenRect = new Rect(0, 0, 768, 1024);
			
		if (!PlatformUtility.IsSmallScreen())
		{	
			if (PlatformUtility.IsVeryHighResolution())
			{
				kInfoWindowHeight = kInfoWindowWidth;
			}
			else
			{
				kInfoWindowHeight = 604.16f;
			}
		}
		

		
		// Must run before the child layers are built, because their rects are cut from the mRect
		// it sets.
		this.ArrangeNewLayers();
		
		float	fLevelHeightScale = 0.60f; 
		
		// The title layer gets the top 60% of the window and the handler the remaining 40%; for
		// example, a 604.16-high window splits into about 362.5 and 241.7.
		this.lMissionInfoTitleLayer = new MissionInfoTitleLayer( new Rect(mRect.x, mRect.y, mRect.width, mRect.height * fLevelHeightScale), _level, _env);
		
		this.lMissionUnlockHandlerLayer = new MissionUnlockHandlerLayer( new Rect(mRect.x, mRect.y + mRect.height * fLevelHeightScale, mRect.width, mRect.height * (1.0f - fLevelHeightScale)), _level, _env);
		// Each handler removes itself when it fires, so each of these actions reaches this layer
		// at most once.
		this.lMissionUnlockHandlerLayer.UnlockTheLevel += this.OnLevelUnlocked;
		
		
		this.lMissionUnlockHandlerLayer.GotoStore += this.OnGotoStore;
				
		
		
		TouchEventManager.GetInstance().AddObserver(this );
	}
	
	/// <summary>
	/// These static styles are shared by every instance and created on first read.
	/// </summary>
	public static GUIStyle warningTextStyle
	{
		get 
		{
			if(_warningTextStyle==null)
			{
                _warningTextStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_warningTextStyle.font = PlatformUtility.LoadFont(10, 16, 40);
				_warningTextStyle.normal.textColor = Color.red;
				_warningTextStyle.alignment = TextAnchor.MiddleCenter;
			}
			return _warningTextStyle;	
		}
	}
	
	private static GUIStyle _warningTextStyle = null;

	
	
	public static GUIStyle ButtonStyle
	{
		get 
		{
			if(_buttonStyle==null)
			{
                _buttonStyle = new GUIStyle(GUI.skin.GetStyle("BuyButtonStyle"));
				_buttonStyle.font = PlatformUtility.LoadFont(10, 16, 40);
				_buttonStyle.alignment = TextAnchor.MiddleCenter;
				_buttonStyle.normal.background = ResourceManager.Instance.BuyButtonTexture;
				_buttonStyle.normal.textColor = CommonData.kBrown;
				_buttonStyle.active.textColor = new Color(1, 0, 0);
				_buttonStyle.active.background = ResourceManager.Instance.BuyButtonHighlightTexture;
			}
			return _buttonStyle;	
		}
	}
	
	/// <summary>
	/// Separate from the handler's style of the same name: it uses a smaller font and no
	/// screen-dependent offset.
	/// </summary>
	public static GUIStyle TextNotEnoughMoneyStyle
	{
		get
		{
			if(_notEnoughMoneyStyle==null)
			{
                _notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_notEnoughMoneyStyle.font = PlatformUtility.LoadFont(10, 16, 40);
				_notEnoughMoneyStyle.normal.textColor = Color.red;
				_notEnoughMoneyStyle.alignment = TextAnchor.LowerCenter;
			}
			return _notEnoughMoneyStyle;	
		}
	}
	
	/// <summary>
	/// Only plays the select sound; the count is not used.
	/// </summary>
	public void TriggerBuyMoneyItemEvent(int weaponNumbersToBuy )
	{
		
		AudioManager.Instance.PlayEffect("ButtonSelect");
		
	}
	
	/// <summary>
	/// Unregisters from TouchEventManager as the cancel path does; the stored count is not read
	/// anywhere else in this class.
	/// </summary>
	public void TriggerWeaponBuyEvent(int weaponNumbersToBuy )
	{
		itemNumberToBuy = weaponNumbersToBuy;
		
		AudioManager.Instance.PlayEffect("ButtonSelect");
		
		TouchEventManager.GetInstance().RemoveObserver(this );
	}
	
	
	/// <summary>
	/// Spends a cost read again from LevelMetaData, not the handler's cached value. It then
	/// detaches itself and passes the handler's EnvironmentTouchEventArgs on through
	/// WeaponBuyEvent.
	/// </summary>
	private void OnLevelUnlocked(object sender, EventArgs arg)
	{
		AutoSaveManager.Instance.unlockLevelWithMoney(miLevel, miEnv, LevelMetaData.GetUnlockMissionCost(miLevel, miEnv));
		
		this.lMissionUnlockHandlerLayer.UnlockTheLevel -= this.OnLevelUnlocked;
		
		WeaponBuyEvent(this, arg);
	}
	
	/// <summary>
	/// Detaches from GotoStore and passes the event on unchanged.
	/// </summary>
	private void OnGotoStore(object sender, EventArgs arg)
	{
		this.lMissionUnlockHandlerLayer.GotoStore -= this.OnGotoStore;

		GotoStoreEvent(this, arg);
	}
	
	
	/// <summary>
	/// Places the window at x 128, centred in a 1024-high screen; for example, a height of 604.16
	/// gives y of about 209.9. The cancel button's right edge sits 30 units left of the window's
	/// right edge and its top 30 units below the window's top.
	/// </summary>
	private void ArrangeNewLayers()
	{
		float 	fLevelHeightScale = 0.60f;

		mRect.width = kInfoWindowWidth;
		mRect.height = kInfoWindowHeight;
		mRect.x = 128;
		mRect.y = (1024.0F - kInfoWindowHeight)/2;
		
		mlRect = mRect;
		
		Vector2 ptOffset = new Vector2( -30, 30);
		
		
		cancelButtonRect = new Rect(mRect.x + mRect.width - ResourceManager.kCancelButtonTextureWidth + ptOffset.x,
			mRect.y + ptOffset.y,  
			ResourceManager.kCancelButtonTextureWidth, 
			ResourceManager.kCancelButtonTextureHeight);
	}
	
	/// <summary>
	/// Re-running ArrangeNewLayers resets mRect and mlRect to the window position.
	/// </summary>
	public void UnlockWeapon(int weaponId)
	{
		AutoSaveManager.Instance.UnlockWeaponById(weaponId);
		ArrangeNewLayers();
	}
	
	/// <summary>
	/// Draws a dimming full-screen texture first. It restores mRect from mlRect because the
	/// previous frame ended with mRect set to the full screen, then draws the window, both child
	/// layers and the cancel button.
	/// </summary>
	public override void OnDraw ()
	{
		PlatformUtility.GUI_DrawTexture(ResourceManager.Instance.kaFullScreenRect, ResourceManager.Instance.FadedTexture1x1);
		
    	mRect.x = mlRect.x;
    	mRect.y = mlRect.y;
    	mRect.width = mlRect.width;
    	mRect.height = mlRect.height;
    	
		PlatformUtility.GUI_DrawTexture(mRect, ResourceManager.Instance.ShopOverlayTexture);
		
		lMissionInfoTitleLayer.OnDraw();
		
		if (lMissionUnlockHandlerLayer != null)
		{
			lMissionUnlockHandlerLayer.OnDraw();

		}	
        mRect.y -= 14;

        DrawCancelBtn();

        mRect = mrFullScreenRect;
	}
	
	
	private static GUIStyle _cancelButtonStyle;
	public static GUIStyle cancelButtonStyle
	{
		get 
		{
			if(_cancelButtonStyle==null)
			{
                _cancelButtonStyle = new GUIStyle(GUI.skin.GetStyle("BuyButtonStyle"));
				_cancelButtonStyle.font = PlatformUtility.LoadFont(10, 16, 40);
				_cancelButtonStyle.normal.background = ResourceManager.Instance.CancelButtonTexture;
				
				_cancelButtonStyle.active.background = ResourceManager.Instance.CancelButtonTextureHighlight;
			}
			return _cancelButtonStyle;	
		}
	}
	
	/// <summary>
	/// Raises CancelInfoDialog, which the owner must subscribe to, and then stops receiving
	/// touches.
	/// </summary>
	private void DrawCancelBtn()
	{	
		// The Android back key closes the popup in the same way as the cancel button. GetKeyUp stays
		// true for the whole frame of the release, so it is checked on the repaint pass only.
		if (PlatformUtility.GUI_Button(cancelButtonRect, string.Empty, cancelButtonStyle) || ( (Application.platform == RuntimePlatform.Android) && Input.GetKeyUp(KeyCode.Escape) && Event.current.type == EventType.Repaint ) )
		{
         	AudioManager.Instance.PlayEffect("ButtonCancel");
			CancelInfoDialog(this, new EventArgs());
			TouchEventManager.GetInstance().RemoveObserver(this );
		}
	}

	
	public override void OnProcess ()
	{
		 
	}
	
	/// <summary>
	/// Destroys both child layers and clears their references, then unregisters from
	/// TouchEventManager before the base teardown.
	/// </summary>
	public override void OnDestroy ()
	{
		
		lMissionInfoTitleLayer.OnDestroy();
		lMissionInfoTitleLayer = null;
		
		TouchEventManager.GetInstance().RemoveObserver(this );
		
		if(lMissionUnlockHandlerLayer!=null)
		{
			lMissionUnlockHandlerLayer.OnDestroy();
			lMissionUnlockHandlerLayer = null;
		}
		
		base.OnDestroy();
	}
	
}
