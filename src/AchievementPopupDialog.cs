/*
 * A Unity GUI layer that shows one achievement as a panel hanging from two ropes. The panel drops
 * from above the screen, bounces to rest, and can later rise away, with Facebook and Twitter post
 * buttons and a Dismiss/Next button. OnProcess advances the motion by state and writes mfOffsetY,
 * and OnDraw reads it every frame to place the ropes, background, text and buttons. A queued
 * achievement is swapped in by a two-second cross-fade that pauses the motion while it runs. The
 * owner polls WantToCloseOnNextFrame, and OnDestroy has to run to remove the static event
 * subscriptions that Init adds.
 */
using UnityEngine;

public class AchievementPopupDialog : UILayer
{
	/// <summary>
	/// Motion phases read by OnProcess. In STOP_MOVING, OnProcess returns before touching any
	/// timer, and ResetToClose is what moves it on by switching to MOVINGOUT.
	/// </summary>
	private enum E_MOVING_STATE
	{
		E_MOVING_STATE_DROPPING,
		E_MOVING_STATE_BOUCING,
		E_MOVING_STATE_STOP_MOVING,
		E_MOVING_STATE_MOVINGOUT
	}
	
	/// <summary>
	/// Per-frame vertical offsets added to the resting height of 171 while bouncing. One entry is
	/// used per OnProcess call, so the bounce lasts as many frames as the table has entries. The
	/// last entry is 0, so the panel ends exactly at rest.
	/// </summary>
	static float[] bouncingDistanceValues = { 64.53308f, 65.92258f, 64.26299f, 57.29529f, 44.71296f, 27.76889f, 8.810999f, -9.652255f, -24.93641f, -34.90167f, -38.26736f, -34.96588f, -25.97206f, -13.20543f, 1.160563f, 15.83035f, 25.44553f, 30.11447f, 29.36833f, 23.6578f, 14.22252f, 2.915197f, -8.235797f, -17.2817f, -22.89373f, -24.21162f, -21.32483f, -14.10615f, -5.408296f, 3.564604f, 11.27604f, 16.56437f, 18.6035f, 17.30967f, 13.16477f, 7.126018f, 0.3557798f, -5.858542f, -10.47798f, -13.05991f, -12.61471f, -10.04783f, -6.046931f, -0.6205882f, 3.479499f, 6.396026f, 7.773427f, 7.593293f, 6.115921f, 3.840925f, 1.346871f, -0.933622f, -2.33555f, -2.846882f, -2.570552f, -1.784767f, -0.8716186f, -0.186753f, -0.002222972f, 0f };
	/// <summary>
	/// Read with the same index as bouncingDistanceValues, so it must be at least as long as that
	/// table, or the bounce phase would index past its end.
	/// </summary>
	static float[] deltaValue = { 1.02561f, 1.065951f, 1.057555f, 0.959915f, 0.7629073f, 0.4826855f, 0.1560642f, -0.1742894f, -0.4592252f, -0.6558263f, -0.7339425f, -0.6848045f, -0.5196329f, -0.2699976f, 0.02426575f, 0.3395425f, 0.5587751f, 0.6773594f, 0.6770191f, 0.5592611f, 0.3450155f, 0.07261629f, -0.2108131f, -0.4548597f, -0.6202783f, -0.6755992f, -0.613526f, -0.4203456f, -0.1665526f, 0.1135435f, 0.3718892f, 0.5665454f, 0.6606477f, 0.6391942f, 0.5062887f, 0.2858809f, 0.0149204f, -0.2573278f, -0.4829735f, -0.6392691f, -0.6519524f, -0.5500612f, -0.351859f, -0.0390383f, 0.2349245f, 0.4657959f, 0.6140255f, 0.6559369f, 0.5826337f, 0.4077733f, 0.1615021f, -0.1298093f, -0.3824696f, -0.5662597f, -0.6507701f, -0.6215754f, -0.4846981f, -0.2614943f, 0.00611093f, 0f };
	/// <summary>
	/// Static, so one bounce position is shared by every instance. It is reset to 0 each time a
	/// dialog enters the bouncing phase.
	/// </summary>
	static int indexCountForDropingFrame = 0;
	
	const float kfGravity = 9.8f;                               // The good ole' gravity, 9.8m/sec
	
	const float kaButtonTextOffsetRatio = 0.35f; 	// the x and y coord for the button texts are defined as a const
	const float textureOffX = 50;
	const float kaTitleOffsetFromTop = 10;
	const float kTextureMarginY = 15;
	const float kWordMargin = 60;

	float kIconSize = 96f;

	const float kfWeight = 180f;
	const float kAnimationBlendingTime = 2f;
	const float kfBouncingTimer = 1f;
	const float kfScaleFactor = 25f;
	const float kfMaxBouncingDistance = 64f;
	const float kfMinBouncingFactor = 0.01f;
	Color brownColor = new Color(141f/255f, 91f/255f, 15f/255f);
	Vector2 kAchivementBoxSize = new Vector2(500,360);
	int miBouncingTotal = 3;
	/// <summary>
	/// mfOriginDuration minus mfDuration is the elapsed time OnDraw uses to fade the ropes and
	/// background. mfDuration is counted down by OnProcess.
	/// </summary>
	float mfOriginDuration = 8f;
	float mfDuration = 8f;
	/// <summary>
	/// Upper limit in seconds for the drop, and the start value of mfMovingTime when the dialog
	/// moves out.
	/// </summary>
	float mfPopInTimer = 5f;
	float mfFadeTimer = 0.2f;
	float mfBouncingFactor = 0.9f;
	/// <summary>
	/// Extra distance past the rest height of 171 that ends the drop phase.
	/// </summary>
	float mfBouncingDistance = 17.1f;
	
	private Texture2D aIconTexture;
	private int miAchievementId;
	private int miAchievementPoint;
	private string msAchievementName;
	private string msAchievementDesp;
	private bool mbAchieved = false;
	private Texture2D aFacebookButtonTexture;
	private Texture2D aTwitterButtonTexture;
	private Texture2D mrefBackgroundTexture;
	private Vector2 mScreenPos;

	private TextAnchor mAlign = TextAnchor.MiddleCenter;
	private Color mColor = Color.white;

	private Texture2D maRopeStartTexture;
	/// <summary>
	/// -1 means no achievement is queued for the cross-fade.
	/// </summary>
	private int nextAchievementId = -1;
	
	/// <summary>
	/// Alpha of the achievement content, where 1 is fully shown. Any value below 1 keeps OnProcess
	/// in the cross-fade branch.
	/// </summary>
	private float mfNextAchivementBlending = 1f;
	private float mfNextAnimationDuration = kAnimationBlendingTime; // Cannot change it, since it is hardcoded to match 2 seconds.
	
	//the rect, texture and style of star rope
	private Rect mRectRopeLeft;
	private Rect mRectRopeRight;
	
	/// <summary>
	/// mbClosed is set by the Dismiss/Next button, by Android Escape, or at the end of the
	/// move-out. The owner reads it through WantToCloseOnNextFrame.
	/// </summary>
	private bool mbClosed = false;
	private bool mbTotalClosed = false;
	
	/// <summary>
	/// Static, so these strings are shared by all instances. Init loads them and OnDestroy sets
	/// them to null.
	/// </summary>
	private static string STR_ACHIEVED_NAME_POINT_DESCR;
	private static string STR_FACEBOOK_POST;
	private static string STR_TWEETER_TWEET;
	private static string STR_NEXT;
	private static string STR_DISMISS;
	/// <summary>
	/// Handlers kept in fields so that OnDestroy removes the same delegates Init added.
	/// </summary>
	private System.Action<string> OnFacebookPostFailedHandler;
	private System.Action<object> OnTwitterPostedHandler;
	private System.Action<string> OnTwitterLoginHandler;
	
	private string tAchievementEarned;
	
	private GUIStyle _refButtonStyle;
	/// <summary>
	/// Built once, on first use, from the skin's Button style. GUI.skin is read here, so the first
	/// access has to come from drawing code, where Unity GUI calls are allowed.
	/// </summary>
	public GUIStyle mrefButtonStyle{
		get{
			if( _refButtonStyle == null){
				_refButtonStyle = new GUIStyle( GUI.skin.GetStyle("Button") );
				_refButtonStyle.font = PlatformUtility.LoadFont( 10,16,30);
				_refButtonStyle.normal.background = CommonData.get1x1TextureNoAlpha();
				_refButtonStyle.normal.textColor = Color.white;
				_refButtonStyle.active.background = CommonData.get1x1TextureNoAlpha();
				_refButtonStyle.active.textColor = brownColor;
				_refButtonStyle.hover.background = CommonData.get1x1TextureNoAlpha();
				_refButtonStyle.hover.textColor = brownColor;
			}
			return _refButtonStyle;
		}
	}
	
	private Font smallestButtonFont;
	
	//offset in the y coord
	private float mfOffsetY = 0;
	
	//just to keep track of the time
	private float mfMovingTime = 0;
	
	/// <summary>
	/// Draws the background texture under centered text. A click can only return true when
	/// IsEnabled() holds; otherwise the text is drawn as a label and the result stays false.
	/// </summary>
	private bool RenderRegularButton( Rect _rect, string sText, ref Texture2D _backgroundTexture)
	{
		bool result = false;
		GUIStyle buttonSmallerFontStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
		buttonSmallerFontStyle.alignment = TextAnchor.MiddleCenter;
		buttonSmallerFontStyle.font = smallestButtonFont;

		buttonSmallerFontStyle.normal.textColor = new Color(141f/255f, 91f/255f, 15f/255f);
		
		// mrefButtonStyle is shared with RenderPostButton, which sets it to MiddleLeft, so the
		// alignment has to be set again on every call.
		mrefButtonStyle.alignment = TextAnchor.MiddleCenter;
		
		if( IsEnabled() )
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture( _rect, _backgroundTexture );
			result = PlatformUtility.GUI_Button( _rect, sText, mrefButtonStyle);
		}
		else
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture( _rect, _backgroundTexture );
			PlatformUtility.GUI_Label( _rect, sText, mrefButtonStyle);
		}
		return result;
	}
	
	/// <summary>
	/// Draws the full background texture but puts the text in a sub-rect that starts 35% across and
	/// is 65% wide. For a 140-wide button, the text area runs from x+49 for 91 units, aligned left.
	/// </summary>
	private bool RenderPostButton( Rect _rect, string sText, ref Texture2D _backgroundTexture)
	{
		bool result = false;
		mrefButtonStyle.alignment = TextAnchor.MiddleLeft;
		if( IsEnabled() )
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture( _rect, _backgroundTexture );
			result = PlatformUtility.GUI_Button( new Rect( _rect.x + _rect.width * kaButtonTextOffsetRatio, _rect.y, _rect.width * 0.65f, _rect.height ), sText, mrefButtonStyle );
		}
		else
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture( _rect, _backgroundTexture );
			PlatformUtility.GUI_Label( new Rect( _rect.x + _rect.width * kaButtonTextOffsetRatio, _rect.y, _rect.width * 0.65f, _rect.height ), sText, mrefButtonStyle );
		}
		return result;
	}
	
	private GUIStyle _mrefAchievementDescStyle;
	private GUIStyle mrefAchievementDescStyle{
		get{
			if( _mrefAchievementDescStyle == null )
			{
				_mrefAchievementDescStyle = new GUIStyle( GUI.skin.GetStyle("AchievementDesp") );
				_mrefAchievementDescStyle.wordWrap = true;
				_mrefAchievementDescStyle.font = PlatformUtility.LoadFont( 12,20,40 );
				_mrefAchievementDescStyle.normal.textColor = Color.white;
				_mrefAchievementDescStyle.alignment = TextAnchor.UpperCenter;
			}
			return _mrefAchievementDescStyle;
		}
	}
	
	private GUIStyle _mrefAchievementTitleStyle;
	private GUIStyle mrefAchievementTitleStyle
	{
		get{
			if( _mrefAchievementTitleStyle == null)
			{
				_mrefAchievementTitleStyle = new GUIStyle( GUI.skin.GetStyle("AchievementTitle") );
				_mrefAchievementTitleStyle.font = PlatformUtility.LoadFont( 12,16,48 );
			}
			return _mrefAchievementTitleStyle;
		}
	}
	
	private GUIStyle _mrefAchievementNameStyle;
	private GUIStyle mrefAchievementNameStyle
	{
		get{
			if( _mrefAchievementNameStyle == null)
			{
				_mrefAchievementNameStyle = new GUIStyle( GUI.skin.GetStyle("AchievementName") );
				
				_mrefAchievementNameStyle.font = PlatformUtility.LoadFont( 10,12,40 );
			}
			return _mrefAchievementNameStyle;
		}
	}
	
	/// <summary>
	/// Write-only. Setting it reloads every displayed field for that achievement, so the id must be
	/// valid both for AchievementManager.achievements and for the icon path table. The constructor
	/// uses it, and GoToNextAchievement uses it again when the content swaps.
	/// </summary>
	public int AchievementId 
	{
		set
		{
			miAchievementId = value;
			achievementInfo tmpInfo = (achievementInfo)AchievementManager.achievements[ miAchievementId ];
			miAchievementPoint = tmpInfo.achievementPoint;
			msAchievementName = tmpInfo.achievementName;
			msAchievementDesp = tmpInfo.achievementDesp;
			aIconTexture = PlatformUtility.ResourceLoadForPlatform( AchievementManager.aAchievementIconAssetsPath[miAchievementId] ) as Texture2D;
			mbAchieved = AutoSaveManager.Instance.isAchievementAchieved(miAchievementId);
		}
	}
	
	/// <summary>
	/// Init must follow the id setter, because it loads the textures, fonts, strings and event
	/// subscriptions that the drawing and posting code rely on.
	/// </summary>
	public AchievementPopupDialog(ACHIEVEMENT_TYPES id)
	{

		// Only x is read by OnDraw. The panel's y comes from mfOffsetY instead.
		mScreenPos = new Vector2( 512 * 0.75f, 512 * 1f );
		AchievementId = (int)id;
		Init();
		mbTotalClosed = false;
	}
	
	public bool WantToCloseOnNextFrame
	{
		get { return mbClosed; }
	}
	
	public bool WantToFullyCloseOnNextFrame
	{
		get	{ return mbTotalClosed; }
		set { mbTotalClosed = value;}
	}
	
	/// <summary>
	/// Starts the move-out. mbClosed is cleared so the owner does not close at once, and
	/// mfMovingTime is set to the full pop-in time so the MOVINGOUT branch measures elapsed time
	/// from zero.
	/// </summary>
	public void ResetToClose()
	{
		mbClosed = false;
		mbTotalClosed = true;
		meMovingState = E_MOVING_STATE.E_MOVING_STATE_MOVINGOUT;
		mfMovingTime = mfPopInTimer;
	}
	
	public void Init()
	{
		mrefBackgroundTexture = PlatformUtility.ResourceLoadForPlatform( "FE/achievements_bg" ) as Texture2D;
		aBuyButtonTexture = PlatformUtility.ResourceLoadForPlatform( "FE/btn_buy" ) as Texture2D;
		aFacebookButtonTexture = PlatformUtility.ResourceLoadForPlatform( "FE/btn_postFB" ) as Texture2D;
		aTwitterButtonTexture = PlatformUtility.ResourceLoadForPlatform( "FE/btn_postTWT" ) as Texture2D;
		maRopeStartTexture = PlatformUtility.ResourceLoadForPlatform( "FE/ropestart" ) as Texture2D;
		
		smallestButtonFont = PlatformUtility.LoadFont( 8,12,20);

		mAlign = TextAnchor.MiddleCenter;
		mColor = Color.white;
		
		mLayerID = 5;

		// Both start at 8, so the fade interval that OnDraw computes starts at 0.
		mfOriginDuration = mfDuration = 8f;
		
		tAchievementEarned = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_ACHIEVEMENTS_EARNED );
		
		//Android setup
		//register the posting successful message
		FacebookManager.dialogCompletedWithUrlEvent += OnFacebookPostedWithURL;
		FacebookManager.dialogDidNotCompleteEvent += OnFacebookPostCancel;
		OnFacebookPostFailedHandler = OnFacebookPostFailed;
		FacebookManager.dialogFailedEvent += OnFacebookPostFailedHandler;
		
		FacebookManager.loginSucceededEvent += OnFacebookLogin;
		FacebookManager.loginFailedEvent += OnFacebookLoginFailed;

		OnTwitterPostedHandler = OnTwitterPosted;
		TwitterAndroidManager.requestSucceededEvent += OnTwitterPostedHandler;
		TwitterAndroidManager.requestFailedEvent += OnTwitterPostFailed;
		
		OnTwitterLoginHandler = OnTwitterLogin;
		TwitterAndroidManager.loginDidSucceedEvent += OnTwitterLoginHandler;
		
		TwitterAndroidManager.loginDidFailEvent += OnTwitterLoginFailed;
		
		// Starts the panel a full box height (360) above its origin, so it is off the top of the
		// screen before the drop begins.
		mfOffsetY =  -kAchivementBoxSize.y;
		float fRopeWidth 	= 36;					//the width for the star rope
		// The rope height is overwritten on every draw with mfOffsetY, so only the width of 36
		// stays in effect.
		mRectRopeRight.width 	= fRopeWidth;
		mRectRopeLeft.width 	= fRopeWidth;
		float fRopeHeight	= 171;				//consistant height fot the both star rope
		mRectRopeRight.height = fRopeHeight;
		mRectRopeLeft.height 	= fRopeHeight;
		
		STR_ACHIEVED_NAME_POINT_DESCR 	= ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_ACHIEVED_NAME_POINT_DESCR );	// achieved_name_point_descr
		STR_FACEBOOK_POST 				= ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_FACEBOOK_POST );				// Post
		STR_TWEETER_TWEET 				= ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_TWEETER_TWEET );				// Tweet 
		STR_NEXT						= ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_NEXT );										// Next
		STR_DISMISS						= ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_DISMISS );									// Dismiss
	}
	
	private GUIStyle _styleRef;
	
	/// <summary>
	/// With the box 500 wide and its center at 384, rectRecord.x is 384 - 250 - 50 = 84. The drawn
	/// panel is 580 wide and 360 tall, and its y follows mfOffsetY.
	/// </summary>
	public override void OnDraw( Rect _parentRect, Vector2 v2Offset )
	{
		Color oldColor = Color.white;
		
		//Notes: retrieve the accurate alpha value
		Rect rectRecord = new Rect( mScreenPos.x - kAchivementBoxSize.x / 2 - textureOffX , 0, kAchivementBoxSize.x, kAchivementBoxSize.y);
		float fX 		= rectRecord.x - 40;
		float fWidth 	= rectRecord.width + 80; 
		float fHeight 	= rectRecord.height;
		float fTopBarBottomY 	= 480;
		float fInterval = mfOriginDuration - mfDuration;
		
		//posioming the popup
		mRect = new Rect( rectRecord.x, rectRecord.y + mfOffsetY, fWidth, fHeight );
		
		//poisoming the two star ropes
		Color rTempColor = GUI.color;
		// The alpha for the ropes and background is (0.8 - elapsed) * 1.2, where elapsed is
		// fInterval. For example, 0 s gives 0.96 and 0.3 s gives 0.6.
		GUI.color = new Color ( rTempColor.r,rTempColor.g,rTempColor.b,(0.8f-fInterval)*1.2f );
		// The ropes sit at 20% and 80% of the panel width. They run from the screen top down to
		// the panel, because their height is the current offset.
		mRectRopeLeft.x = mRect.x + fWidth * 0.2f;
		mRectRopeRight.x = mRect.x + fWidth * 0.8f;
		mRectRopeRight.y = mRectRopeLeft.y = 0;
		mRectRopeRight.height = mRectRopeLeft.height = mfOffsetY;
		PlatformUtility.GUI_DrawTexture( mRectRopeLeft, maRopeStartTexture );
		PlatformUtility.GUI_DrawTexture( mRectRopeRight, maRopeStartTexture );
		
		//drawing the background
		mRect.y -= kTextureMarginY;
		PlatformUtility.GUI_DrawTexture( mRect, mrefBackgroundTexture );
		GUI.color = rTempColor;
		
		//drawing the tilte of the poipup (e.g. Achievements Earned!)
		string 	sTitle 	= tAchievementEarned;
		float 	fTempY 	= mRect.y + kaTitleOffsetFromTop;
		mrefAchievementTitleStyle.alignment = TextAnchor.LowerCenter;
		mrefAchievementTitleStyle.normal.textColor = Color.gray;
		// Each text is drawn twice, first in gray one unit up and left, then in its final color,
		// which gives a drop shadow. The style color is set before each call because the style
		// object is shared.
		PlatformUtility.GUI_Label( new Rect( mRect.x -1, fTempY -1, mRect.width , mRect.height / 5 ), sTitle, mrefAchievementTitleStyle );
		mrefAchievementTitleStyle.normal.textColor = brownColor;
		PlatformUtility.GUI_Label( new Rect( mRect.x, fTempY, mRect.width , mRect.height / 5 ), sTitle, mrefAchievementTitleStyle );
		
		//the display of the achievement icon and name
		float fTempX = mRect.x; 
		// The title takes the top fifth of the panel. The icon and name band starts 20% down and
		// is 30% of the height, which is 108 for a height of 360.
		fTempY += mRect.height * 0.2f; 
		float fTempHeight = mRect.height * 0.3f;
			
		Color orgColor = GUI.color;
		
			// While a swap is queued or fading back in, the icon, name and description use
			// mfNextAchivementBlending as their alpha. GUI.color is restored after the
			// description.
			if( nextAchievementId != -1 || mfNextAchivementBlending < 1.0f)
			{
				GUI.color = new Color(orgColor.r, orgColor.g, orgColor.b, mfNextAchivementBlending);
			}
			
			
		// The icon is 96 square, with its right edge at 40% of the width and centered vertically
		// in the band. For a 580-wide panel it starts at x+136.
		PlatformUtility.GUI_NonGraphicalDrawTexture( new Rect( fTempX + mRect.width * 0.4f - kIconSize, fTempY + fTempHeight / 2 - kIconSize / 2, kIconSize, kIconSize ), aIconTexture );
		
		fTempX += mRect.width * 0.415f;
		
		float fTempWidth = mRect.width * 0.585f;
		mrefAchievementNameStyle.alignment = TextAnchor.MiddleLeft;
		mrefAchievementNameStyle.normal.textColor = Color.gray;
		PlatformUtility.GUI_Label( new Rect( fTempX -1, fTempY -1, fTempWidth, fTempHeight ), msAchievementName, mrefAchievementNameStyle );
		mrefAchievementNameStyle.normal.textColor = brownColor;
		PlatformUtility.GUI_Label( new Rect( fTempX, fTempY, fTempWidth, fTempHeight ), msAchievementName, mrefAchievementNameStyle );
		
		//the achievement description
		
			fTempHeight = mRect.height * kaButtonTextOffsetRatio;
			// The description starts 35% of the height below the band start and is 20% tall. It is
			// inset 60 units on the left and is 120 units narrower than the panel.
			fTempY += fTempHeight;

			
		float fTempHeight2 = mRect.height * 0.2f;
		mrefAchievementDescStyle.normal.textColor = Color.gray;
		PlatformUtility.GUI_Label( new Rect( mRect.x + kWordMargin - 1, fTempY -1, mRect.width - 120, fTempHeight2 ), msAchievementDesp, mrefAchievementDescStyle );
		mrefAchievementDescStyle.normal.textColor = Color.white;
		PlatformUtility.GUI_Label( new Rect( mRect.x + kWordMargin , fTempY, mRect.width - 120, fTempHeight2 ), msAchievementDesp, mrefAchievementDescStyle );
			
			GUI.color = orgColor;
			
			fTempY += fTempHeight2;

			// The button band is 15% of the height (54). Each 140x50 button's top sits at fTempY +
			// 27 - 25, and the buttons are centered at 1/4, 1/2 and 3/4 of the width.
			fTempHeight =  mRect.height * 0.15f;
		
		//display buttons
		GUI.enabled = true;
		if( mbFacebookPosted )
			GUI.enabled = false;
			
		if(RenderPostButton( new Rect( mRect.x + mRect.width / 4 - 70, fTempY + fTempHeight / 2 - kfScaleFactor, 140,textureOffX ), STR_FACEBOOK_POST, ref aFacebookButtonTexture ) )
		{
			PostAchievementToFacebook();
		}
		
		GUI.enabled = true;
		if( mbTwitterPosted )
			GUI.enabled = false;
		
		if(RenderPostButton( new Rect( (mRect.x + mRect.width / 2 - 70), fTempY + fTempHeight / 2 - kfScaleFactor, 140,textureOffX ), STR_TWEETER_TWEET, ref aTwitterButtonTexture ) )
		{
			PostAchievementToTwitter();
		}
		
		GUI.enabled = true;
		// The label is Dismiss when the popup queue is empty and Next otherwise. On Android the
		// Escape key also closes. Either one sets mbClosed, which the owner reads on the next
		// frame.
		if( RenderRegularButton( new Rect( mRect.x + mRect.width * 3 / 4 - 70, fTempY + fTempHeight / 2 - kfScaleFactor, 140,textureOffX ), AchievementManager.Instance.IsAchievementPopupQueueEmpty()?STR_DISMISS:STR_NEXT , ref aBuyButtonTexture ) || ( Application.platform == RuntimePlatform.Android && Input.GetKeyUp( KeyCode.Escape ) ) )
		{
			mbClosed = true;
		}
	}
	
	/// <summary>
	/// The posting flags block a second request while one is in flight. The posted flags disable
	/// the matching button for the rest of this dialog.
	/// </summary>
	bool mbFacebookPosting = false;
	bool mbTwitterPosting = false;
	bool mbFacebookPosted = false;
	bool mbTwitterPosted = false;
		
	/// <summary>
	/// Posts at once if a session exists. Otherwise it starts a login, and OnFacebookLogin posts
	/// after the login succeeds. The cancel, failure and completion callbacks clear
	/// mbFacebookPosting so the button works again.
	/// </summary>
	void PostAchievementToFacebook()
	{
		if( mbFacebookPosting )
			return;
		mbFacebookPosting = true;
		if(  FacebookAndroid.isSessionValid() )
		{
			facebookPostReal();
		}
		else
		{
			FacebookAndroid.login();
		}
	}
	
	void facebookPostReal()
	{
		DebugLogger.DEBUG_INFO( "PostContent: " + AchievementManager.Instance.sLanlevexLogoImageURL + " with content:" + GetAchievementContent() );
		FacebookAndroid.showPostMessageDialogWithOptions("http://www.publisher.example/", "Centipede", AchievementManager.Instance.sLanlevexLogoImageURL, GetAchievementContent());
	}
	void OnFacebookPostedWithURL( string url)
	{
		DebugLogger.DEBUG_INFO( "OnFacebookPostedWithURL" );
		mbFacebookPosted = !url.EndsWith("success");
		mbFacebookPosting = false;
	}
	
	void OnFacebookPostCancel()
	{
		mbFacebookPosting = false;
	}
	
	void OnFacebookPostFailed( string _sErrorMessage )
	{
		DebugLogger.DEBUG_INFO( "OnFacebookLoginFailed: " + _sErrorMessage);
		mbFacebookPosting = false;
	}
	
	void OnFacebookLogin()
	{
		facebookPostReal();
	}
	
	void OnFacebookLoginFailed( string _sErrorMessage )
	{
		DebugLogger.DEBUG_INFO( "OnFacebookLoginFailed: " + _sErrorMessage);
		mbFacebookPosting = false;
	}
	
	//it is an executive get-function
	string GetAchievementContent()
	{
		// Fills the localized template with the name as {0}, the points as {1} and the description
		// as {2}. The template decides which of them appear.
		return string.Format( STR_ACHIEVED_NAME_POINT_DESCR, msAchievementName, miAchievementPoint, msAchievementDesp );
	}
	
	/// <summary>
	/// Follows the same guard-then-login pattern as Facebook. When logged in it posts at once;
	/// otherwise OnTwitterLogin posts after the login dialog succeeds.
	/// </summary>
	void PostAchievementToTwitter()
	{
		if( mbTwitterPosting )
		{
			return;
		}
		
		mbTwitterPosting = true;
		if( TwitterAndroid.isLoggedIn() )
		{
			twitterPostReal();
		}
		else
		{
			TwitterAndroid.showLoginDialog();
		}
	}
	
	void twitterPostReal()
	{
		// The icon path is built only for the log line. The update that is sent carries only the
		// text from GetAchievementContent.
		string sImagePath = UnityEngine.Application.dataPath + "/Resources/AchievementIcons/" + AchievementManager.Instance.GetAchievementIconName( miAchievementId ) + ".png";
		DebugLogger.DEBUG_INFO( "PostImage: " + sImagePath + " with content:" + GetAchievementContent() );
		TwitterAndroid.postUpdate( GetAchievementContent() );
	}
	
	void OnIOSTwitterPosted()
	{
		mbTwitterPosted = true;
		mbTwitterPosting = false;
	}
	
	/// <summary>
	/// A successful request disables the Tweet button from the next draw on.
	/// </summary>
	void OnTwitterPosted( object _sResultMessage )
	{
		mbTwitterPosted = true;
		mbTwitterPosting = false;
	}
	
	void OnTwitterPostFailed( string _sErrorMessage )
	{
		DebugLogger.DEBUG_INFO( "OnTwitterLoginFailed: " + _sErrorMessage);
		mbTwitterPosting = false;
	}
	
	void OnIOSTwitterLogin()
	{
		twitterPostReal();
	}
	
	void OnTwitterLogin( string _sResultMessage )
	{
		twitterPostReal();
	}
	
	void OnTwitterLoginFailed( string _sErrorMessage )
	{
		DebugLogger.DEBUG_INFO( "OnTwitterLoginFailed: " + _sErrorMessage);
		mbTwitterPosting = false;
	}
	
	/// <summary>
	/// Queues a swap without moving the panel, using 2 seconds of blend that start fully visible.
	/// mbClosed is cleared so the owner keeps the dialog open.
	/// </summary>
	public void ResetToNextAchievement( int _achievementId )
	{
		mbClosed = false;
		nextAchievementId = _achievementId;
		mfNextAnimationDuration = kAnimationBlendingTime;
		mfNextAchivementBlending = 1.0f;
	}
	
	/// <summary>
	/// OnProcess calls this halfway through the cross-fade. Resetting mfDuration restarts the rope
	/// and background fade interval at 0, and the AchievementId setter then loads the new data.
	/// </summary>
	public void GoToNextAchievement()
	{
		DebugLogger.DEBUG_INFO("Switch to achivement: " + nextAchievementId);
		mfDuration = mfOriginDuration;
		AchievementId = nextAchievementId;
		nextAchievementId = -1;
	}
	
	float mfDropSpeed = 0;
	float mfBouncingSpeed = 0;
	float mfBouncingTime = 0;
	E_MOVING_STATE meMovingState = E_MOVING_STATE.E_MOVING_STATE_DROPPING;

	Texture2D aBuyButtonTexture;
	
	/// <summary>
	/// The cross-fade takes priority and returns early, so the panel does not move and mfDuration
	/// does not count down while the content is swapping.
	/// </summary>
	public override void OnProcess()
	{
		if( nextAchievementId != -1 || mfNextAchivementBlending < 1.0f )
		{
			if( nextAchievementId != -1)
			{
				mfNextAnimationDuration -= Time.deltaTime;
				
				// During the first second, the content alpha falls from 1 to 0 as the remaining
				// time goes from 2 to 1; the blend-time factor cancels out. For example, 1.5 s
				// left gives 0.5.
				if( mfNextAnimationDuration > kfBouncingTimer )
				{
					mfNextAchivementBlending  = Mathf.InverseLerp(0f, 1.0f, ( mfNextAnimationDuration - kfBouncingTimer ) * kAnimationBlendingTime  /kAnimationBlendingTime );
				}
				else
				{
					// At the halfway point the data is swapped while invisible, and the timer is
					// pinned to 1 s for the fade-in.
					GoToNextAchievement();
					mfNextAnimationDuration = kfBouncingTimer;
					mfNextAchivementBlending = 0f;
				}
			}
			else if (mfNextAchivementBlending < 1.0f)
			{
				mfNextAnimationDuration -= Time.deltaTime;

				if( mfNextAnimationDuration > 0f )
				{
					// During the second second, the alpha is 1 minus the remaining time, so 0.25 s
					// left gives 0.75. At 0 the alpha snaps to 1, which ends the cross-fade.
					mfNextAchivementBlending  = Mathf.InverseLerp(1f, 0f, mfNextAnimationDuration * kAnimationBlendingTime  /kAnimationBlendingTime );
				}
				else
				{
					mfNextAnimationDuration = 0f;
					mfNextAchivementBlending = 1.0f;
				}
			}
			return;
		}
		
		// At rest nothing is animated until ResetToClose switches the state to MOVINGOUT.
		if( meMovingState == E_MOVING_STATE.E_MOVING_STATE_STOP_MOVING )
		{
			return;
		}
		
		mfDuration -= Time.deltaTime;
		
		switch ( meMovingState )
		{
			case E_MOVING_STATE.E_MOVING_STATE_DROPPING:
				
				// During the free fall the offset is 0.5 * 1764 * t * t, so the first frame
				// replaces the starting -360 with a small positive value. At t = 0.47 s the offset
				// is about 194.8.
				if( mfMovingTime <= mfPopInTimer )
				{
					mfMovingTime += Time.deltaTime;
					float weightedSpeedTemp = 1764;
					mfDropSpeed = (mfMovingTime * weightedSpeedTemp);
					float dropForceTemp = mfDropSpeed*0.5f;
					mfOffsetY = dropForceTemp*mfMovingTime;
										
					mfBouncingSpeed = -mfDropSpeed;
				}
								
				// The drop ends once the offset passes 171 + 17.1 = 188.1, which happens between
				// 0.46 and 0.47 s, or when the pop-in time runs out.
				if( mfOffsetY > 171f + mfBouncingDistance || mfMovingTime > mfPopInTimer )
				{
					meMovingState = E_MOVING_STATE.E_MOVING_STATE_BOUCING;
					indexCountForDropingFrame = 0;
				}
				break;
			case E_MOVING_STATE.E_MOVING_STATE_BOUCING:
				
				mfBouncingTime += Time.deltaTime;
				float mfBouncingSpeedTemp = mfBouncingTime * kfScaleFactor;
				
				// The table index advances once per call, not per second, so the speed of the
				// bounce depends on the frame rate.
				float fDeltaTemp = deltaValue[indexCountForDropingFrame];
				float fDistanceTemp = bouncingDistanceValues[indexCountForDropingFrame];
				
				indexCountForDropingFrame++;
				
				mfOffsetY = 171f + fDistanceTemp;
							
				// After the last entry the panel is pinned at 171 and stops moving.
				if( indexCountForDropingFrame >= bouncingDistanceValues.Length )
				{
					mfOffsetY = 171f;
					mfBouncingTime = 0;
					meMovingState = E_MOVING_STATE.E_MOVING_STATE_STOP_MOVING;
				}
				
				
				break;
				
			case E_MOVING_STATE.E_MOVING_STATE_MOVINGOUT:
				
				// During the rise, with e = 5 - mfMovingTime elapsed, the offset is 171 - 882 * e
				// * e. It passes -360 (off the top) once 882 * e * e exceeds 531, at about 0.78 s.
				if( mfMovingTime > 0 )
				{
					mfMovingTime -= Time.deltaTime;
					float weightedSpeedTemp = 1764;
					mfDropSpeed = (mfPopInTimer - mfMovingTime)*weightedSpeedTemp;
					float dropForceTemp = mfDropSpeed*0.5f;
					mfOffsetY = 171f - dropForceTemp*(mfPopInTimer - mfMovingTime);
				}
							
				// Reaching the end only sets mbClosed; the owner acts on it.
				if( mfOffsetY < -kAchivementBoxSize.y  || mfMovingTime <= 0)
				{
					mbClosed = true;
				}
				
				break;
			default:
				break;
				
		}
	}
	
	/// <summary>
	/// Any touch release plays the select sound and sets mfDuration to 5, so the elapsed interval
	/// in OnDraw becomes 8 - 5 = 3.
	/// </summary>
	public override void OnTouchReleased ( Vector2 touchPosition )
	{
	
		AudioManager.Instance.PlayEffect("ButtonSelect");
		mfDuration = mfPopInTimer;
	}
	
	
	/// <summary>
	/// Removes all nine subscriptions made in Init, using the stored delegate fields where Init
	/// used them. It then drops the cached assets and the shared static strings before the base
	/// cleanup.
	/// </summary>
	public override void OnDestroy()
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookPostedWithURL;
		FacebookManager.dialogDidNotCompleteEvent -= OnFacebookPostCancel;
		FacebookManager.dialogFailedEvent -= OnFacebookPostFailedHandler;
		FacebookManager.loginSucceededEvent -= OnFacebookLogin;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
		TwitterAndroidManager.requestSucceededEvent -= OnTwitterPostedHandler;
		TwitterAndroidManager.requestFailedEvent -= OnTwitterPostFailed;
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginHandler;
		TwitterAndroidManager.loginDidFailEvent -= OnTwitterLoginFailed;
		
		smallestButtonFont 	= null;
		mrefBackgroundTexture = null;
		aBuyButtonTexture 		= null;
		maRopeStartTexture 	= null;
		
		STR_ACHIEVED_NAME_POINT_DESCR 	= null;
		STR_FACEBOOK_POST 				= null;
		STR_TWEETER_TWEET 				= null;
		STR_NEXT						= null;
		STR_DISMISS						= null;
		
		base.OnDestroy();		
	}
}
