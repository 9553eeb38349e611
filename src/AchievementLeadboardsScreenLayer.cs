using UnityEngine;
using System;

/// <summary>
/// Two-tab screen. Only the active tab's layer is drawn and processed.
/// </summary>
public class AchievementLeadboardsScreenLayer : UIScreen
{
	private Rect mlRect;
	
	/// <summary>
	/// The l back button.
	/// </summary>
	private Rect kBackbuttonRect;
	
	private Rect kBackbuttonBackgroundRect;
	
	const float kTabLeftBackTextureWidth = 768.0f;
	const float kTabLeftBackTextureHeight = 66.0f;
	
	/// <summary>
	/// The k item per page.
	/// </summary>
	public const int kItemPerPage = 8;
	
	const float kfBackSignTextureWidth = 203.0f;
	const float kfBackSignTextureHeight = 186;
	private float kBackbuttonWidth = 200.0f;
	/// <summary>
	/// The k backbutton height.
	/// </summary>
	public const float kBackbuttonHeight = 40;
	private float kBackButtonOffsetY = -30.0f;
	
	/// <summary>
	/// The k item height per.
	/// </summary>
	public const float kItemHeightPerc = 0.0458984375f; 	//47/1024f

	/// <summary>
	/// The k item gap height per.
	/// </summary>
	public const float kItemGapHeightPerc = 0.015625f;		//16/1024f
	
	/// <summary>
	/// The k title height per.
	/// </summary>
	public const float kTitleHeightPerc= 0.3095703125f;		//317/1024f

	/// <summary>
	/// 0.239257813 * 1024 = 245.
	/// </summary>
	const float kTabPosYPerc = 0.239257813f;
	
	/// <summary>
	/// The k sub title height.
	/// </summary>
	public const float kSubTitleHeight = 0.072265625f;
	
	/// <summary>
	/// Gets the k item height.
	/// </summary>
	/// <value>
	/// The k item height.
	/// </value>
	public float kItemHeight
	{
		get{
			return 47;
		}
	}
	
	/// <summary>
	/// Gets the k item gap height.
	/// </summary>
	/// <value>
	/// The k item gap height.
	/// </value>
	public float kItemGapHeight
	{
		get {
			return 16;
		}
		
	}
	
	/// <summary>
	/// The big font.
	/// </summary>
	public Font bigFont;										// Native font to use
	/// <summary>
	/// The middle font.
	/// </summary>
	public Font middleFont;									// Native font to use
	/// <summary>
	/// The small font.
	/// </summary>
	public Font smallFont;									// Native font to use
	
	/// <summary>
	/// The a tab left back texture.
	/// </summary>
	private Texture2D aTabLeftBackTexture;
	/// <summary>
	/// The a tab right back texture.
	/// </summary>
	private Texture2D aTabRightBackTexture;
	/// <summary>
	/// The a back sign texture.
	/// </summary>
	private Texture2D aBackSignTexture;
	
	private AchievementLayer lAchievementLayer;
	
	//rect
	
	/// <summary>
	/// The a title rect.
	/// </summary>
	private Rect aTitleRect;
	
	/// <summary>
	/// The a bottom rect.
	/// </summary>
	private Rect aBottomRect;
	/// <summary>
	/// The a tab rect.
	/// </summary>
	private Rect aTabRect;
	/// <summary>
	/// The a tab left button rect.
	/// </summary>
	private Rect aTabLeftButtonRect;
	/// <summary>
	/// The a tab right button rect.
	/// </summary>
	private Rect aTabRightButtonRect;
	
	/// <summary>
	/// The e current screen.
	/// </summary>
	private static E_AchievementLeadboardsScreen_Type eCurrentScreen;
	
	/// <summary>
	/// The s back text.
	/// </summary>
	private string tBackText;
	
	/// <summary>
	/// The l leadboards layer.
	/// </summary>
	private LeadboardsLayer lLeadboardsLayer;
	
	static string STR_ACHIEVEMENTS;
	static string STR_LEADERBOARD;
	
	private static int kBorderMargin = 40;
	
	/// <summary>
	/// The k border width.
	/// </summary>
	public static float kBorderWidth = 100.0f;
	
	
	/// <summary>
	/// The k back button offset x.
	/// </summary>
	float kBackButtonOffsetX;
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		// For small screens, this X value is replaced by 60 further down. Only the Y offset set
		// here lasts.
		if(PlatformUtility.IsSmallScreen())
		{
			kBackButtonOffsetX = 50.0f;
			kBackButtonOffsetY = -50.0f;
		}
		
		tBackText = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_BACK);
		
		mRect = new Rect( kBorderMargin,0,kTabLeftBackTextureWidth-kBorderMargin*2, 1024);
		
		float backButtonPart = kBackbuttonHeight;
		
		if(PlatformUtility.IsSmallScreen())
		{
			kBackButtonOffsetX = 60.0f;		
		}
		else if(PlatformUtility.IsVeryHighResolution())
		{
			kBackButtonOffsetX = -40.0f;
		}
		else if(PlatformUtility.IsHighResolution())
		{
			kBackButtonOffsetX = -10.0f;
		}
		else
		{
			kBackButtonOffsetX = 18.0f;
		}
		
		// The back sign is 186 tall, so its background starts at 1024 - 186 = 838.
		float backButtonHeight = kfBackSignTextureHeight;
		
		kBackbuttonBackgroundRect = new Rect(0,1024-backButtonHeight,kBackbuttonWidth,backButtonHeight);
		// The button starts 40 below the sign top, at y = 878. Its height is 186 - (-30) = 216, or
		// 236 on small screens.
		kBackbuttonRect = new Rect(kBackButtonOffsetX,kBackbuttonBackgroundRect.y+backButtonPart,kBackbuttonWidth,backButtonHeight-kBackButtonOffsetY);
		
		if(PlatformUtility.IsSmallScreen())
		{
			kBackbuttonRect.y+=6;
		}
		
		float titlePart = 317;
		
		aTitleRect = new Rect(0,0, mRect.width, titlePart+kBorderWidth);

		float bottomPart = kItemHeight*8+kItemGapHeight*7 + titlePart+kBorderWidth;
		float bottomHeight = mRect.height - bottomPart;
		
		aBottomRect = new Rect(0,bottomPart, mRect.width, bottomHeight);
		float kTabTextureTextureWidth = 192;
		// On 540x960 the tabs grow by 1.2 to 230.4 wide.
		if(PlatformUtility.IS540X960Device())
			kTabTextureTextureWidth*=1.2f;
		
		// compute screen-dependent rects 
		{
			aTabRect=new Rect(0,179,kTabLeftBackTextureWidth,kTabLeftBackTextureHeight);
			// The tabs meet at x = 384, the centre of the 768 reference width. The left tab ends
			// there and the right tab starts there.
			aTabLeftButtonRect=new Rect(384-kTabTextureTextureWidth,179,kTabTextureTextureWidth,kTabLeftBackTextureHeight);
			aTabRightButtonRect=new Rect(384,179,kTabTextureTextureWidth,kTabLeftBackTextureHeight);
		}
		
		// Only the layer for the remembered tab is built now. The other is built on its first tab
		// switch, so either field may stay null.
		if(eCurrentScreen == E_AchievementLeadboardsScreen_Type.E_AchievementLeadboardsScreen_Type_ACHIEVEMENT)
		{
			
			lAchievementLayer = new AchievementLayer();
			
			lAchievementLayer.Enable();
			if(lLeadboardsLayer!=null)
				lLeadboardsLayer.Disable();
		}
		else
		{
			
			lLeadboardsLayer= new LeadboardsLayer();
			
			lLeadboardsLayer.Enable();
			if(lAchievementLayer!=null)
				lAchievementLayer.Disable();
		}
		
		STR_ACHIEVEMENTS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_ACHIEVEMENTS );
		STR_LEADERBOARD =ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEADERBOARD );
	}

	public event EventHandler EndDialog;

	
	/// <summary>
	/// Draws the screen.
	/// </summary>
	/// <param name='v2Offset'>
	/// V2offset.
	/// </param>
	public override void GUI_DrawScreen(Vector2 v2Offset)
	{
		PlatformUtility.GUI_DrawTexture(kBackbuttonBackgroundRect, aBackSignTexture);
		
		if(eCurrentScreen == E_AchievementLeadboardsScreen_Type.E_AchievementLeadboardsScreen_Type_ACHIEVEMENT)
		{
			PlatformUtility.GUI_DrawTexture(aTabRect, aTabLeftBackTexture);
			
			// The active tab is drawn as a label, not a button, so clicking it does nothing.
			GUIStyle lsButton = new GUIStyle(GUI.skin.GetStyle("Button"));
			
			lsButton.font = PlatformUtility.LoadFont(10, 16, 30); 
			PlatformUtility.GUI_Label(aTabLeftButtonRect, STR_ACHIEVEMENTS, lsButton);

			
			if(PlatformUtility.GUI_Button(aTabRightButtonRect, STR_LEADERBOARD, lsButton))
			{
				eCurrentScreen = E_AchievementLeadboardsScreen_Type.E_AchievementLeadboardsScreen_Type_LEADBOARD;
				lAchievementLayer.Disable();
				if(lLeadboardsLayer==null)
					lLeadboardsLayer= new LeadboardsLayer();
				lLeadboardsLayer.Enable();				
				AudioManager.Instance.PlayEffect("ScreenQuickTransition");
			}
				

			lAchievementLayer.OnDraw(mRect, v2Offset);
			
			
			
		}
		else
		{	
			GUIStyle lsButton = new GUIStyle(GUI.skin.GetStyle("Button"));
			lsButton.font = PlatformUtility.LoadFont(10, 16, 30); 
			PlatformUtility.GUI_DrawTexture(aTabRect, aTabRightBackTexture);
			if(PlatformUtility.GUI_Button(aTabLeftButtonRect, STR_ACHIEVEMENTS, lsButton))
			{
				eCurrentScreen = E_AchievementLeadboardsScreen_Type.E_AchievementLeadboardsScreen_Type_ACHIEVEMENT;
				if(lAchievementLayer==null)
					lAchievementLayer = new AchievementLayer();
				lAchievementLayer.Enable();
				lLeadboardsLayer.Disable();
				AudioManager.Instance.PlayEffect("ScreenQuickTransition");
			}
			
			PlatformUtility.GUI_Label(aTabRightButtonRect, STR_LEADERBOARD, lsButton);
			
			lLeadboardsLayer.OnDraw(mRect, v2Offset);
		}
		
		GUIStyle lsStyle = new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
		
		lsStyle.font = PlatformUtility.LoadFont(10, 20, 40); 
		
		Vector2 v2BackRotationPivot = 
				new Vector2(kBackbuttonRect.x + kBackbuttonRect.width/2,
		           			kBackbuttonRect.y + kBackbuttonRect.height/2);
		
		// The back button is drawn tilted 3.5 degrees. The matching +3.5 below must run even when
		// EndDialog fires, to restore the GUI matrix.
		GUIUtility.RotateAroundPivot(-3.5f,v2BackRotationPivot);
		
		lsStyle.normal.textColor = new Color(117.0f/255.0f,26.0f/255.0f,0);
		lsStyle.normal.background = CommonData.get1x1TextureNoAlpha();
		
		lsStyle.active.textColor = new Color(255.0f/255.0f,0,0);
		lsStyle.active.background = CommonData.get1x1TextureNoAlpha();
		lsStyle.alignment =TextAnchor.UpperCenter;
		if( PlatformUtility .GUI_Button(kBackbuttonRect, 
				 tBackText, 
		     lsStyle) || ((Application.platform == RuntimePlatform.Android)&&Input.GetKeyUp(KeyCode.Escape) ))//should support back key also on android in case the user do not notice the styled button
		{
			AudioManager.Instance.PlayEffect("ButtonSelect");
	
			if(EndDialog!=null)
			{
				EndDialog(this,new EventArgs());
			}
		}
		
		GUIUtility.RotateAroundPivot(3.5f,v2BackRotationPivot);
		
	}
	
	/// <summary>
	/// Process this instance.
	/// </summary>
	public override void OnProcess()
	{
		// Only the visible tab advances, so the leaderboard spinner and timeout pause while
		// achievements are shown.
		switch(eCurrentScreen)
		{
		case E_AchievementLeadboardsScreen_Type.E_AchievementLeadboardsScreen_Type_ACHIEVEMENT:
			lAchievementLayer.OnProcess();
			break;
		case E_AchievementLeadboardsScreen_Type.E_AchievementLeadboardsScreen_Type_LEADBOARD:
			lLeadboardsLayer.OnProcess();
			break;
		}
		base.OnProcess();
	}
	
	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public void Destroy()
	{
		// Either layer may never have been built, because tabs are created lazily.
		if( lAchievementLayer!= null )
		{
			lAchievementLayer.OnDestroy();
			lAchievementLayer = null;
		}
		
		
		if(lLeadboardsLayer!=null)
		{
			lLeadboardsLayer.OnDestroy();
			lLeadboardsLayer = null;
		}
		
		aTabLeftBackTexture =  null;
		aTabRightBackTexture = null;
		
		bigFont = null;
		 middleFont = null;					
		 smallFont = null;
		
		aBackSignTexture =null;
		
		STR_ACHIEVEMENTS = null;
		STR_LEADERBOARD= null;
		
		base.Destroy();
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AchievementLeadboardsScreenLayer"/> class.
	/// </summary>
	public AchievementLeadboardsScreenLayer()
	{
		aBackSignTexture = PlatformUtility.ResourceLoadForPlatform("FE/sign_back_tall") as Texture2D;
		// Falls back to the shorter sign when the tall texture is not found for this platform.
		if(aBackSignTexture==null)
			aBackSignTexture = PlatformUtility.ResourceLoadForPlatform("FE/sign_back") as Texture2D;
		aTabLeftBackTexture = PlatformUtility.ResourceLoadForPlatform("FE/tableft_highlight") as Texture2D;
		aTabRightBackTexture =PlatformUtility.ResourceLoadForPlatform("FE/tabright_highlight") as Texture2D;
		
		Init();
	}
	
}
