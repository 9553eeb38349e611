#define HAVE_ADDITIONAL_UNLOCKPOPUPDIALOG
using UnityEngine;
using System;

public class UnlockedItemPopupDialog : UILayer
{
	int miWeaponId = -1;
	Texture2D aIconTexture;
	int miAchievementId;
	int miAchievementPoint;
	string msAchievementName;
	string msAchievementDesp;
	bool mbAchieved;

	Texture2D aFacebookButtonTexture;
	Texture2D aTwitterButtonTexture;
	
	int miMissionIndex=-1;
	int miMissionEnvIndex=-1;
	
	int miMoneyGot;
	Texture2D itemAmountBubble;

	int miRequestLevel=1;
	
	int	currentXPLevel;
	string STR_LEVEL_POST_MESSAGE;
#if HAVE_ADDITIONAL_UNLOCKPOPUPDIALOG

	TextAnchor mAlign = TextAnchor.MiddleCenter;
	Color mColor= Color.white;
	Color brownColor = new Color(141.0f/255.0f, 91.0f/255.0f, 15.0f/255.0f);
	


	
	Vector2 kUnlockedPanel = new  Vector2(500.0f,440.0f);
	
	Texture2D mrefBackgroundTexture;

	
	
	
	
	float mfOriginDuration = 8.0f;
	float mfDuration = 8.0f;
	float mfPopInTimer = 5.0f;

	Vector2 mScreenPos;

	
	Rect fullScreenRect = new Rect();
	
	bool	mbClosed;
	bool 	mbTotalClosed;


	enum E_MOVING_STATE
	{
		E_MOVING_STATE_DROPPING,
		E_MOVING_STATE_BOUCING,
		E_MOVING_STATE_STOP_MOVING,
		
		E_MOVING_STATE_MOVINGOUT
	}
	const float kfGravity = 9.8f;
	const float kaButtonTextOffsetRatio = 0.35f;
	const float textureOffX = 50.0f;
	const float kaTitleOffsetFromTop = 10.0f;
	const float kTextureMarginY = 15.0f;
	const float kWordMargin = 60.0f;
	const float bOKButtonSize = 128.0f;
	const float kIconMarginX = 40.0f;
	
	const float kfWeight = 180;
	const float kIconSize = 128;

	const float kAnimationBlendingTime = 2.0f;
	
	const float kfBouncingTimer = 1.0f;
	const float kfScaleFactor = 25.0f;
	const float kfMaxBouncingDistance = 64.0f;
	const float kfMinBouncingFactor = 0.01f;
	float mfBouncingFactor = 0.9f;
	
	int  miBouncingTotal = 3;
	float mfBouncingDistance = 17.1f;
	
	float mfDropSpeed;
	float mfBouncingSpeed;
	float mfBouncingTime;
	E_MOVING_STATE	meMovingState;
	float mfNextAnimationDuration = kAnimationBlendingTime;

	static int indexCountForDropingFrame;

	public UnlockedItemPopupDialog()
		:base()
	{
		mScreenPos = new Vector2(384, 512);
		STR_LEVEL_POST_MESSAGE = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BOAST_POST_EXP);
		
		Init();
	}

	static string STR_ACHIEVED_NAME_POINT_DESCR = null;

#endif

	static string STR_FACEBOOK_POST;
	static string STR_TWEETER_TWEET;
	static string STR_NEXT;
	static string STR_DISMISS;

	string tYouLevelUpText;
	string tLeveledUpDetail;
	Font smallestButtonFont;
	GUIStyle _styleRef;

	public event EventHandler		NextUnlockClicked;
	public void SetNextUnlockedItem(AutoSaveManager.UpgradeRequest _request)
	{
		miWeaponId					= _request.weaponID;
		miMoneyGot					= 0;
		miRequestLevel				= _request.xpLevel;
		miMissionIndex				= -1;

		if (_request.IsWeaponUpgrade())
		{
			E_TOUCH_BEHAVIOUR		_eTouchBehaviour	= ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)miWeaponId]).eTouchBehaviour;
			string						_sWeaponTexture  = CommonData.GetWeaponTextureNameForStates((E_WEAPON_TYPES)miWeaponId,0);
			aIconTexture			= PlatformUtility.ResourceLoadForPlatform(_sWeaponTexture) as Texture2D;

			if ( _eTouchBehaviour == E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE )
			{
				itemAmountBubble		= ResourceManager.Instance.mrefGreenBubble;
			}
			else if ( _eTouchBehaviour == E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)
			{
				itemAmountBubble		= ResourceManager.Instance.mrefBlueBubble;
			}

			
			tYouLevelUpText = "You leveled up";
			tLeveledUpDetail  = string.Format("Level {0} ( {1} XP )",_request.xpLevel,_request.xpTreshold);

		}
		else if (_request.IsMoneyGrant())
		{
			// POST TEXTURE
			aIconTexture			= PlatformUtility.ResourceLoadForPlatform("FE/CentiglyphsPack1") as Texture2D;
			
			// POST TEXT
			itemAmountBubble		= null;
			
			// set money amount
			miMoneyGot				= _request.moneyAmount;
			
			
			tYouLevelUpText = "You Got Free Money";
			tLeveledUpDetail  = string.Format("Level {0} ( {1} XP )",_request.xpLevel,_request.xpTreshold);

		}
		else if (_request.IsMissionUpgrade())
		{
			// POST TEXT
			itemAmountBubble		= null;
			string pathAppend		= string.Format("FE/Mission_{0}",_request.missionID);
			
			// POST TEXTURE
			aIconTexture			= PlatformUtility.ResourceLoadForPlatform(pathAppend) as Texture2D;
			
			miMissionIndex			= _request.missionID-1;
			miMissionEnvIndex		= _request.missionEnvID-1;
			
			tYouLevelUpText = "You unlocked a mission";
			tLeveledUpDetail  = string.Format("Level {0} ( {1} XP )",_request.xpLevel,_request.xpTreshold);

		}
		
		mbFacebookPosted		= false;
		mbTwitterPosted			= false;
		mbFacebookPosting		= false;
		mbTwitterPosting		= false;
		
		
		
	}

	
	public 	bool	WantToCloseOnNextFrame
	{
		get{ return mbClosed; }
	}
	public bool WantToFullyCloseOnNextFrame
	{
		get{return mbTotalClosed; } 
		set{mbTotalClosed = value;}
	}
	
	public void ResetToClose()
	{
		mbClosed				= false;
		mbTotalClosed			= true;
		meMovingState			= E_MOVING_STATE.E_MOVING_STATE_MOVINGOUT;
	}

	
	public void Init()
	{
		mrefBackgroundTexture	= PlatformUtility.ResourceLoadForPlatform("FE/store_overlay") as Texture2D;
		
		fullScreenRect			= new Rect (0, 0, 768, 1024);
		
		aFacebookButtonTexture	= PlatformUtility.ResourceLoadForPlatform("FE/btn_postFB") as Texture2D;
		aTwitterButtonTexture	= PlatformUtility.ResourceLoadForPlatform("FE/btn_postTWT") as Texture2D;

		smallestButtonFont		= PlatformUtility.LoadFont(8, 12, 20);
	
		mAlign = TextAnchor.MiddleCenter;
		mColor = Color.white;
		
		mLayerID = 1;
		
		mfOriginDuration		= 8.0f;
		mfDuration				= 8.0f;

		FacebookManager.dialogCompletedWithUrlEvent += OnFacebookPostedWithURL;
		FacebookManager.dialogDidNotCompleteEvent += OnFacebookPostCancel;
		OnFacebookPostFailedHandler = OnFacebookPostFailed;
		FacebookManager.dialogFailedEvent += OnFacebookPostFailedHandler;
		FacebookManager.loginSucceededEvent += OnFacebookLogin;
		FacebookManager.loginFailedEvent += OnFacebookLoginFailed;
		
		OnTwitterAndroidRequestSucceededHandler = OnTwitterPosted;
		TwitterAndroidManager.requestSucceededEvent += OnTwitterAndroidRequestSucceededHandler;
		TwitterAndroidManager.requestFailedEvent += OnTwitterPostFailed;
		OnTwitterAndroidLoginHandler = OnTwitterLogin;
		TwitterAndroidManager.loginDidSucceedEvent += OnTwitterAndroidLoginHandler;
		TwitterAndroidManager.loginDidFailEvent += OnTwitterLoginFailed;

		STR_ACHIEVED_NAME_POINT_DESCR	= ResourceManager.Instance.GetString	(RESOURCE_IDS.IDS_ACHIEVED_NAME_POINT_DESCR);
		STR_FACEBOOK_POST			= ResourceManager.Instance.GetString	(RESOURCE_IDS.IDS_FACEBOOK_POST);
		STR_TWEETER_TWEET			= ResourceManager.Instance.GetString	(RESOURCE_IDS.IDS_TWEETER_TWEET);
		STR_NEXT			= ResourceManager.Instance.GetString	(RESOURCE_IDS.IDS_NEXT);
		STR_DISMISS			= ResourceManager.Instance.GetString	(RESOURCE_IDS.IDS_DISMISS);
	}
	
	bool RenderRegularButton( Rect _rect, string sText )
	{
		bool returnValue = false;
		
		if (IsEnabled())
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture(_rect,aPauseButtonTexture);
			returnValue = PlatformUtility.GUI_Button(_rect, sText, mrefOKButtonStyle);
		}
		else
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture(_rect,aPauseButtonTexture);
			PlatformUtility.GUI_Label(_rect, sText, mrefButtonStyle);
		}
		
		return returnValue;
	}
	GUIStyle _refButtonStyle;
	public GUIStyle mrefButtonStyle
	{
		get{
			if (this._refButtonStyle == null)
			{
				this._refButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));

				this._refButtonStyle.font = PlatformUtility.LoadFont(10, 16, 30);
				
				// set to invisible img
				this._refButtonStyle.normal.background 		= CommonData.get1x1TextureNoAlpha();
				this._refButtonStyle.normal.textColor = Color.white;
				
				// set to invisible img
				this._refButtonStyle.active.background 		= CommonData.get1x1TextureNoAlpha();
				this._refButtonStyle.active.textColor = brownColor;
				
				// set to invisible img
				this._refButtonStyle.hover.background 		= CommonData.get1x1TextureNoAlpha();
				this._refButtonStyle.hover.textColor = brownColor;
			}
			return _refButtonStyle;
		}	
	}
	GUIStyle _refOKButtonStyle;
	public GUIStyle mrefOKButtonStyle
	{
		get{
			if (this._refOKButtonStyle == null)
			{
				this._refOKButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				this._refOKButtonStyle.font = PlatformUtility.LoadFont(12, 20, 40);
				
				this._refOKButtonStyle.active.background 		= aPauseButtonHighlightedTexture;
				
				this._refOKButtonStyle.normal.background		= aPauseButtonTexture;
				
				this._refOKButtonStyle.normal.textColor = Color.white;
				this._refOKButtonStyle.normal.textColor = Color.black;


				this._refOKButtonStyle.alignment = TextAnchor.MiddleCenter;
			}
			return _refOKButtonStyle;
		}	
	}
	bool RenderPostButton( Rect _rect, string sText, ref Texture2D _backgroundTexture )
	{
		bool returnValue = false;
		
		mrefButtonStyle.alignment = TextAnchor.MiddleLeft;
		if (IsEnabled())
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture(_rect,_backgroundTexture);
			
			returnValue = PlatformUtility.GUI_Button(new Rect(_rect.x+_rect.width*kaButtonTextOffsetRatio,_rect.y,_rect.width*0.65f,_rect.height), 
			                                         sText, mrefButtonStyle);
		}
		else
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture(_rect,_backgroundTexture);
			PlatformUtility.GUI_Label(new Rect(_rect.x+_rect.width*kaButtonTextOffsetRatio,_rect.y,_rect.width*0.65f,_rect.height), 
			                         sText, mrefButtonStyle);
		}
		
		return returnValue;
	}
	GUIStyle _mrefAchievementDescStyle;
	GUIStyle mrefAchievementDescStyle
	{
		get{
			if (_mrefAchievementDescStyle == null)
			{
				_mrefAchievementDescStyle				= new GUIStyle(GUI.skin.GetStyle("AchievementDesp"));
				_mrefAchievementDescStyle.wordWrap 		= true;
				_mrefAchievementDescStyle.font 			= PlatformUtility.LoadFont(12, 20, 40);
				_mrefAchievementDescStyle.normal.textColor	= Color.white;
				_mrefAchievementDescStyle.alignment 		= TextAnchor.UpperCenter;
			}
			
			return _mrefAchievementDescStyle;
		}
	}
	GUIStyle _mrefYouLevelUpStyle;
	GUIStyle mrefYouLevelUpStyle
	{
		get{
			if (_mrefYouLevelUpStyle == null)
			{		
				_mrefYouLevelUpStyle				= new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
				_mrefYouLevelUpStyle.font 			= PlatformUtility.LoadFont(12, 20, 40);
			}
			
			return _mrefYouLevelUpStyle;
		}
	}
	
	GUIStyle _mrefLevlUpTitleStyle;
	GUIStyle mrefLevlUpTitleStyle
	{
		get{
			if (_mrefLevlUpTitleStyle == null)
			{
				_mrefLevlUpTitleStyle				= new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
				_mrefLevlUpTitleStyle.font 			= PlatformUtility.LoadFont(16, 30, 48);
			}
			
			return _mrefLevlUpTitleStyle;
		}
	}
	
	GUIStyle _mrefAchievementNameStyle;
	GUIStyle mrefAchievementNameStyle
	{
		get{
			if (_mrefAchievementNameStyle == null)
			{
				_mrefAchievementNameStyle				= new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
				_mrefAchievementNameStyle.font 			= PlatformUtility.LoadFont(12, 20, 40);
			}
			
			return _mrefAchievementNameStyle;
		}
	}		
	
	bool  mbFacebookPosting;
	bool  mbTwitterPosting;
	bool  mbFacebookPosted;
	bool  mbTwitterPosted;
		
	public override void OnDraw (Rect _parentRect, Vector2 v2Offset)
	{		
		PlatformUtility.GUI_DrawTexture(fullScreenRect, ResourceManager.Instance.FadedTexture1x1);

		Vector2 _size	= kUnlockedPanel;
				
		Rect	_kLocalRect	= new Rect(mScreenPos.x - _size.x/2 - textureOffX,
		                          mScreenPos.y,
		                          _size.x,_size.y);
		float _fTextureX = _kLocalRect.x-kIconMarginX;
				
		float _fTextureWidth = _kLocalRect.width+80.0f;
		float _fTextureHeight = _kLocalRect.height;
		float _fButtonY = 480;
		
		mRect = new Rect(_kLocalRect.x,_kLocalRect.y,
		                 _fTextureWidth, _fTextureHeight);

		PlatformUtility.GUI_DrawTexture(mRect, mrefBackgroundTexture);
		
		float achievementY= mRect.y+kaTitleOffsetFromTop;
		mrefYouLevelUpStyle.alignment = TextAnchor.MiddleCenter;
		mrefYouLevelUpStyle.normal.textColor = Color.gray;
		PlatformUtility.GUI_Label(new Rect(mRect.x-1,achievementY-1,
		                                       mRect.width, mRect.height/kaTitleOffsetFromTop),tYouLevelUpText,mrefYouLevelUpStyle);
		mrefYouLevelUpStyle.normal.textColor = brownColor;
		PlatformUtility.GUI_Label(new Rect(mRect.x,achievementY,
		                                       mRect.width, mRect.height/kaTitleOffsetFromTop),tYouLevelUpText,mrefYouLevelUpStyle);
		achievementY+=kIconMarginX;

		mrefLevlUpTitleStyle.alignment = TextAnchor.MiddleCenter;
		mrefLevlUpTitleStyle.normal.textColor = Color.gray;
		PlatformUtility.GUI_Label(new Rect(mRect.x-1,achievementY-1,
		                                   mRect.width, mRect.height/kaTitleOffsetFromTop),tLeveledUpDetail,mrefLevlUpTitleStyle);
		mrefLevlUpTitleStyle.normal.textColor = brownColor;
		PlatformUtility.GUI_Label(new Rect(mRect.x,achievementY,
		                                   mRect.width, mRect.height/kaTitleOffsetFromTop),tLeveledUpDetail,mrefLevlUpTitleStyle);

		// Go to new location after unlocked item
		float fIconX = mRect.x;
		achievementY+=mRect.height*0.2f;
		float titleY = mRect.height*0.1f;
		
		
		// ICON
		Color	_color	= GUI.color;
		float titleWidth=0;

		if (miWeaponId >= 0)
		{
			StoreItem.RenderIconNBubbleWithSize(new Rect(fIconX+kIconMarginX,achievementY,kIconSize,kIconSize),aIconTexture, itemAmountBubble, miWeaponId);

			msAchievementName	= CommonData.GetWeaponName((E_WEAPON_TYPES)miWeaponId) + " NOW Lv."+ AutoSaveManager.Instance.GetWeaponCurrentLevel(miWeaponId);
			
			int _currentLevel		= AutoSaveManager.Instance.GetWeaponCurrentLevel(miWeaponId);
			if (_currentLevel>=1)
			{
				msAchievementDesp=CommonData.GetWeaponUpgradeTextForLevel((E_WEAPON_TYPES)miWeaponId, _currentLevel);
			}
			
			fIconX		+= 176;
			titleWidth	= ( mRect.width - ( fIconX - mRect.x + kTextureMarginY));
			{
				mrefAchievementNameStyle.alignment = TextAnchor.UpperLeft;
				mrefAchievementNameStyle.normal.textColor = Color.gray;
				PlatformUtility.GUI_Label(new Rect(fIconX-1,achievementY-1,
				                     titleWidth, titleY),msAchievementName,mrefAchievementNameStyle);
				mrefAchievementNameStyle.normal.textColor = Color.white;
				PlatformUtility.GUI_Label(new Rect(fIconX,achievementY,
				                     titleWidth, titleY),msAchievementName,mrefAchievementNameStyle);
			}
		}
		else if (miMoneyGot > 0 && miWeaponId < 0)
		{
			if (aIconTexture != null)
			{
				PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(fIconX+kIconMarginX,	achievementY,kIconSize,kIconSize), aIconTexture);
			}
			
			msAchievementName	= string.Format("{0}",miMoneyGot);
			msAchievementDesp		= ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_XP_MONEY);
			
			
			fIconX		+= 176;
			titleWidth	= ( mRect.width - ( fIconX - mRect.x + kTextureMarginY));
			{
				mrefAchievementNameStyle.alignment = TextAnchor.UpperLeft;
				mrefAchievementNameStyle.normal.textColor = Color.gray;
				PlatformUtility.GUI_Label(new Rect(fIconX-1,achievementY-1,
				                     titleWidth/2, titleY),msAchievementName,mrefAchievementNameStyle);
				mrefAchievementNameStyle.normal.textColor = Color.white;
				PlatformUtility.GUI_Label(new Rect(fIconX,achievementY,
				                     titleWidth/2, titleY),msAchievementName,mrefAchievementNameStyle);
				Vector2 _nameSize			= mrefAchievementNameStyle.CalcSize(new GUIContent(msAchievementName));
				PlatformUtility.GetOriginScreenVector(ref _nameSize);
				PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(	fIconX+_nameSize.x+kaTitleOffsetFromTop,
				                                     achievementY+(_nameSize.y-32)/2,
				                                     32,32), ResourceManager.Instance.GnomeroTexture);
			}
		}
		else if (miMissionIndex >= 0  && miMissionEnvIndex >= 0)
		{
			if (aIconTexture != null)
			{
				PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(fIconX+kIconMarginX,	achievementY,kIconSize,kIconSize), aIconTexture);
			}
			
			EnvironmentInfo _info = LevelMetaData.getEnvironment(miMissionIndex, miMissionEnvIndex);
			msAchievementName	= _info.environmentFormalName;
			msAchievementDesp		= LevelMetaData.getEnvironmentUnlockText(miMissionIndex, miMissionEnvIndex);
			
			
			fIconX		+= 176;
			titleWidth	= ( mRect.width - ( fIconX - mRect.x + kTextureMarginY));
			{
				mrefAchievementNameStyle.alignment = TextAnchor.UpperLeft;
				mrefAchievementNameStyle.normal.textColor = Color.gray;
				PlatformUtility.GUI_Label(new Rect(fIconX-1,achievementY-1,
				                     titleWidth/2, titleY),msAchievementName,mrefAchievementNameStyle);
				mrefAchievementNameStyle.normal.textColor = Color.white;
				PlatformUtility.GUI_Label(new Rect(fIconX,achievementY,
				                     titleWidth/2, titleY),msAchievementName,mrefAchievementNameStyle);
				Vector2 _nameSize			= mrefAchievementNameStyle.CalcSize(new GUIContent(msAchievementName));
				PlatformUtility.GetOriginScreenVector(ref _nameSize);
			}
		}
		achievementY+=titleY;
		
		float descY = mRect.height*0.2f;
			
		mrefAchievementDescStyle.alignment = TextAnchor.UpperLeft;
		mrefAchievementDescStyle.normal.textColor = Color.gray;
		PlatformUtility.GUI_Label(new Rect(fIconX-1,achievementY-1,
		                                       titleWidth, descY),msAchievementDesp,mrefAchievementDescStyle);
		mrefAchievementDescStyle.normal.textColor = brownColor;
		PlatformUtility.GUI_Label(new Rect(fIconX,achievementY,
		                                       titleWidth, descY),msAchievementDesp,mrefAchievementDescStyle);
		
		GUI.color = _color; 
		
		achievementY+=descY*1.4f;
		fIconX = mRect.x + 20;
		float shareY=(mRect.height - (achievementY - mRect.y));

		GUI.enabled = true;
		if (mbFacebookPosted)
			GUI.enabled = false;
		
		if (RenderPostButton(new Rect(fIconX, achievementY+shareY-100,140,textureOffX), STR_FACEBOOK_POST, ref aFacebookButtonTexture))
		{
			PostAchievementToFacebook();
		}
		
		GUI.enabled = true;
		if (mbTwitterPosted)
			GUI.enabled = false;
		
		fIconX +=160;
		if (RenderPostButton(new Rect(fIconX, achievementY+shareY-100,140,textureOffX), STR_TWEETER_TWEET, ref aTwitterButtonTexture))
		{
			PostAchievementToTwitter();
		}
		
		GUI.enabled = true;
		
		
		fIconX = mRect.x + mRect.width - bOKButtonSize*1.2f;
		if (RenderRegularButton(new Rect(fIconX, achievementY+shareY-bOKButtonSize*1.2f,bOKButtonSize,bOKButtonSize), "OK"))
		{
			NextUnlockClicked(this, new EventArgs());
		}
		
		
	}
	
	// FACEBOOK & TWITTER
	void PostAchievementToFacebook()
	{
		if(mbFacebookPosting)
			return;
		mbFacebookPosting = true;
		
		if (FacebookAndroid.isSessionValid())
		{
			facebookPostReal();
		}
		else
		{
			FacebookAndroid.login();
		}
	}
	System.Action<string> OnFacebookPostFailedHandler = null;
	System.Action<object> OnTwitterAndroidRequestSucceededHandler;
	System.Action<string> OnTwitterAndroidLoginHandler;
	
	void facebookPostReal()
	{
		DebugLogger.DEBUG_INFO("PostContent: "+AchievementManager.Instance.sLanlevexLogoImageURL+" with content:"+GetAchievementContent());
		FacebookAndroid.showPostMessageDialogWithOptions("http://www.gamepublisher.example/", "Centipede", AchievementManager.Instance.sLanlevexLogoImageURL, GetAchievementContent());
	}
	
	void OnFacebookPostedWithURL(string url)
	{
		mbFacebookPosted	= !url.EndsWith("success");
		mbFacebookPosting = false;
	}
	
	void OnFacebookPostCancel()
	{
		DebugLogger.DEBUG_INFO("OnFacebookPostCancel: ");
		mbFacebookPosting = false;
	}
	
	
	void OnFacebookPostFailed(string _sErrorMessage)
	{
		DebugLogger.DEBUG_INFO("OnFacebookPostFailed: "+_sErrorMessage);
		mbFacebookPosting = false;
	}
		
	void OnFacebookLogin()
	{
		facebookPostReal();
	}
	
	void OnFacebookLoginFailed(string _sErrorMessage)
	{
		DebugLogger.DEBUG_INFO("OnFacebookLoginFailed: "+_sErrorMessage);
		mbFacebookPosting = false;
	}
	
	string GetAchievementContent()
	{
		if (miMoneyGot > 0 && miWeaponId < 0)
		{
            return string.Format(STR_LEVEL_POST_MESSAGE,miRequestLevel,msAchievementName + " coins");
		}
		else if (miWeaponId < 0)
		{
            return string.Format(STR_LEVEL_POST_MESSAGE,miRequestLevel, msAchievementName);
		}
		else
		{
			string hotness = CommonData.GetWeaponName((E_WEAPON_TYPES)miWeaponId)+" Lv. "+AutoSaveManager.Instance.GetWeaponCurrentLevel(miWeaponId);
            return string.Format(STR_LEVEL_POST_MESSAGE,miRequestLevel, hotness);
		}


	}
	
	void PostAchievementToTwitter()
	{

		if(mbTwitterPosting)
			return;
		
		mbTwitterPosting = true;
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"Tweeting at url: https://twitter.com/intent/tweet?related=ExampleGameAccount&source=tweetbutton&text="+GetAchievementContent().Replace(" ", "%20") + "&url=http://www.gamepublisher.example/");
		Application.OpenURL("https://twitter.com/intent/tweet?related=ExampleGameAccount&source=tweetbutton&text="+GetAchievementContent().Replace(" ", "%20") + "&url=http://www.gamepublisher.example/");
	}
	
	void twitterPostReal()
	{
		string url = UnityEngine.Application.dataPath+"/Resources/AchievementIcons/Icon.png";
		DebugLogger.DEBUG_INFO("PostImage: "+url+" with content:"+GetAchievementContent());
		TwitterAndroid.postUpdate( GetAchievementContent());
	}
	
	
	void OnIOSTwitterPosted()
	{
		mbTwitterPosted = true;
		mbTwitterPosting = false;
	}
	
	void OnTwitterPosted(object _sResultMessage)
	{
		mbTwitterPosted = true;
		mbTwitterPosting = false;
	}
	
	void OnTwitterPostFailed(string _sErrorMessage)
	{
		DebugLogger.DEBUG_INFO("OnTwitterPostFailed: "+_sErrorMessage);
		mbTwitterPosting = false;
	}
		
	void OnIOSTwitterLogin()
	{
		DebugLogger.DEBUG_INFO("OnIOSTwitterLogin ");
		twitterPostReal();
	}
	
	void OnTwitterLogin(string _sResultMessage)
	{
		twitterPostReal();
	}
	
	void OnTwitterLoginFailed(string _sErrorMessage)
	{
		DebugLogger.DEBUG_INFO("OnTwitterLoginFailed: "+_sErrorMessage);
		mbTwitterPosting = false;
	}
	
	#region OVERRIDES
	public override void OnProcess ()
	{
	}
	
	public override void OnTouchReleased (Vector2 touchPosition)
	{
		AudioManager.Instance.PlayEffect("ButtonSelect");		

		mfDuration = mfPopInTimer;
	}
	
	Texture2D _aPauseButtonTexture;
	Texture2D aPauseButtonTexture
	{
		get{
			if (_aPauseButtonTexture == null)
			{
				_aPauseButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/Icon-restart") as Texture2D;
			}
			return _aPauseButtonTexture;
		}	
	}
	Texture2D _aPauseButtonHighlightedTexture;
	Texture2D aPauseButtonHighlightedTexture
	{
		get{
			if (_aPauseButtonHighlightedTexture == null)
			{
				_aPauseButtonHighlightedTexture = PlatformUtility.ResourceLoadForPlatform("FE/Icon-restart_highlight") as Texture2D;
			}
			return _aPauseButtonHighlightedTexture;
		}	
	}
	
	public override void OnDestroy()
	{	
		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookPostedWithURL;
		FacebookManager.dialogDidNotCompleteEvent -= OnFacebookPostCancel;
		FacebookManager.dialogFailedEvent -= OnFacebookPostFailedHandler;
		FacebookManager.loginSucceededEvent -= OnFacebookLogin;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
		
		TwitterAndroidManager.requestSucceededEvent -= OnTwitterAndroidRequestSucceededHandler;
		TwitterAndroidManager.requestFailedEvent -= OnTwitterPostFailed;
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterAndroidLoginHandler;
		TwitterAndroidManager.loginDidFailEvent -= OnTwitterLoginFailed;

		smallestButtonFont = null;
		mrefBackgroundTexture = null;

		_aPauseButtonTexture = null;
		_aPauseButtonHighlightedTexture = null;

		STR_ACHIEVED_NAME_POINT_DESCR = null;
		STR_FACEBOOK_POST = null;
		STR_TWEETER_TWEET = null;
		STR_NEXT = null;
		STR_DISMISS = null;
		base.OnDestroy();	
	}
	#endregion

}
