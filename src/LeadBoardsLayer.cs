/*
 * Shows leaderboards as horizontally scrolling pages, one page per level, each holding up to eight
 * score rows. Scores are cached per level in a static Hashtable that outlives any one instance, so
 * a new layer reuses what an earlier one fetched. A fetch starts at construction (after an
 * OpenFeint login if needed), on a page swipe, on a selector pick or on a category change. Results
 * come either synchronously from RequestLeadboardsWithLevelAndType or as a text table through
 * OnLeadboardDataReceived, and both paths end in RefreshLeadboardData, which rebuilds that level's
 * rows. While mbRetrievingData is set, a spinner replaces the rows; OnProcess clears the flag
 * after a six-second timeout.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Leadboards layer.
/// </summary>
public class LeadboardsLayer	:UIHorizontalScrollLayer
{
	private Rect mlRect;
	
	/// <summary>
	/// Static, so the chosen category persists across instances; only the GLOBAL category issues a
	/// request.
	/// </summary>
	public static E_LeadboardsCatetory_Type eCatetory_Type = E_LeadboardsCatetory_Type.E_LeadboardsCatetory_Type_GLOBAL;
	
	public static float kBorderWidth = 100.0f;
	
	private static int kBorderMargin = 40;
	/// <summary>
	/// Seconds a fetch may keep the spinner up before OnProcess clears mbRetrievingData.
	/// </summary>
	const float kRequestTimeoutTimer = 6.0f;
	
	private LeadboardsSelecterLayer lLeadboardsSelecterLayer;
	private ArrayList leadboardItems;
	/// <summary>
	/// Keyed by level index, each value an ArrayList of OnlineLeadboardItem; it is created and
	/// cleared only through the static paths, not by OnDestroy.
	/// </summary>
	private static Hashtable onlineLeadboards;
	/// <summary>
	/// One flag per level, true until RefreshLeadboardData runs for that level; OnDraw puts a
	/// "Loading..." label on each flagged page.
	/// </summary>
	private static bool[] mArrayOfEmptyFlag;
	private Texture2D aSpinWheelTexture;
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
	/// The l scroll indicator.
	/// </summary>
	private ScrollIndicator lScrollIndicator;
	
	//rect
	private Rect aSpinWheelRect;
	const float kSpinWheelSize = 64.0f;
	const float kRotatingSpeed = 50.0f;
	
	private Rect aTitleRect;
	private Rect aNoDataRect;
	
	static string STR_PLAYER_X;
	
	/// <summary>
	/// The current leadboard level.
	/// </summary>
	private int miCurrentLeadboardLevel;
	/// <summary>
	/// The current requesting leadboard level.
	/// </summary>
	private int miCurrentRequestingLeadboardLevel = -1;
	/// <summary>
	/// The retrieveing data.
	/// </summary>
	private bool _mbRetrieveingData;
	private float mrRotatingAngle;
	private string msLocalUser = string.Empty;
	/// <summary>
	/// Reset to the full six seconds by LevelChangedHandler and OnCategoryChanged but not by
	/// StartRequest, so the first wait counts down from the initial value.
	/// </summary>
	private float mfRequestTimeoutTimer=kRequestTimeoutTimer;
	
	bool mbRetrievingData
	{
		get
		{
			return _mbRetrieveingData;
		}
		set
		{
			_mbRetrieveingData = value;
		}
	}
	
	/// <summary>
	/// The mv2Rotaing pivot.
	/// </summary>
	private Vector2 mv2RotaingPivot = new Vector2();
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		// With a 40 margin the layer spans x 40 to 728 (width 688) of a 768 by 1024 layout.
		mRect = new Rect(kBorderMargin,0,768-kBorderMargin*2,1024);
		leadboardItems = new ArrayList();
		float titlePart = 317;
		
		float itemHeight = 47;
		float itemGapHeight = 16;
		
		
		aTitleRect = new Rect(0,0, mRect.width, titlePart+kBorderWidth);

		float bottomPart = itemHeight*8+itemGapHeight*7 + titlePart+kBorderWidth;
		float bottomHeight = mRect.height - bottomPart;
		float kSelectorHeight = 74.0f;
		
		// The selector sits directly above the rows: y = 317 - 74 = 243, height 74.
		lLeadboardsSelecterLayer = new LeadboardsSelecterLayer(new Rect(0,titlePart-kSelectorHeight,mRect.width,kSelectorHeight),0);
		

		lLeadboardsSelecterLayer.LevelChange+=OnLevelChanged;
		
		float fDisplacementY = titlePart+(itemHeight+itemGapHeight)*8;
		
		// The spinner is 64 square; x = 40 + 344 - 32 - 40 = 312 and y = 512 - 32 = 480, which is
		// within the group that OnDraw opens at mRect.
		aSpinWheelRect=new Rect(mRect.x+mRect.width/2 - kSpinWheelSize/2-kBorderMargin,mRect.y+mRect.height/2-kSpinWheelSize/2,kSpinWheelSize,kSpinWheelSize);
		aNoDataRect=new Rect(mRect.x+mRect.width/2 - 384/2,mRect.y+mRect.height/2-kSpinWheelSize/2,384,kSpinWheelSize);
		// The pivot is the spinner's centre, (344, 512) before conversion, and it is converted to
		// platform screen space once here rather than on every draw.
		mv2RotaingPivot = new Vector2(aSpinWheelRect.x+aSpinWheelRect.width/2,aSpinWheelRect.y+aSpinWheelRect.height/2);
		PlatformUtility.SetPlatformOnScreenVector(ref mv2RotaingPivot);
		// Each arrow is 22 wide and centred in its 40-wide margin: the left one sits at x = 9 and
		// the right one at 768 - 40 + 9 = 737.
		aLeftArrowRect=new Rect((kBorderMargin-22.0f)/2,497,22,30);
		aRightArrowRect=new Rect(768-kBorderMargin+(kBorderMargin-22.0f)/2,497,22,30);
		
		STR_PLAYER_X = ResourceManager.Instance.GetString(RESOURCE_IDS .IDS_PLAYER_X );
		
		miCurrentRequestingLeadboardLevel = -1;
		
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"UILogic user "+(UILogic.bUserLoggedIn?"IS":"IS NOT")+" logged into OpenFeint");
		
		
		// Without a login the spinner is shown at once and the request waits for the
		// OpenFeintUserLoggedIn event; the timeout still runs meanwhile.
		if(!OpenFeint.isUserLoggedInToOpenFeint())
		{
			mbRetrievingData = true;
			UILogic.OpenFeintUserLoggedIn +=OpenFeintUserLoggedIn;
			UILogic.StartLoggoinInToOpenFeint();
		
		}
		else
		{
			StartRequest();
		}

	}
	
		
	/// <summary>
	/// Requires onlineLeadboards to exist, which the constructor ensures before Init calls this. A
	/// cached level is redrawn at once; otherwise a fetch starts.
	/// </summary>
	public void StartRequest()
	{
		if(onlineLeadboards[miCurrentLeadboardLevel]==null)
		{
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,string.Format("onlineLeadboards[{0}] is null",miCurrentLeadboardLevel));
			
			mbRetrievingData = true;
			RequestLeadboardsWithLevelAndType();

		}
		else
		{
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,string.Format("onlineLeadboards[{0}] is not null",miCurrentLeadboardLevel));
			miCurrentRequestingLeadboardLevel = miCurrentLeadboardLevel;
			RefreshLeadboardData();
			mbRetrievingData = false;
		}
	}
	
	/// <summary>
	/// OpenFeints the user logged in.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='e'>
	/// E.
	/// </param>
	public void OpenFeintUserLoggedIn(System.Object sender, EventArgs e)
	{
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OpenFeintUserLoggedIn[]");
		// Unsubscribes first so the handler runs once per login attempt; the request is made only
		// if the login actually succeeded.
		UILogic.OpenFeintUserLoggedIn -=OpenFeintUserLoggedIn;
		if(OpenFeint.isUserLoggedInToOpenFeint())
		{
			StartRequest();
		}
	}
	
	public bool isUserLoggedInOpenFeint()
	{
		return OpenFeint.isUserLoggedInToOpenFeint();
	}

	/// <summary>
	/// Levels the changed handler.
	/// </summary>
	public void LevelChangedHandler()
	{
		if(onlineLeadboards[miCurrentLeadboardLevel]==null)
		{
			mbRetrievingData = true;
			mfRequestTimeoutTimer=kRequestTimeoutTimer;
			
			RequestLeadboardsWithLevelAndType();
		}
		else
		{
			miCurrentRequestingLeadboardLevel = miCurrentLeadboardLevel;
			
			RefreshLeadboardData();
			
			mbRetrievingData = false;
		}
	}
	
	/// <summary>
	/// Pages the changed.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='e'>
	/// E.
	/// </param>
	public void PageChanged(System.Object sender, EventArgs e)
	{
		PageChangeEventArgs args = (PageChangeEventArgs)e;
		
		// Pages are numbered from 1 and levels from 0, so page 3 maps to level 2.
		miCurrentLeadboardLevel = args.iNextPage-1;
		
		lLeadboardsSelecterLayer.CurrentLevelId = miCurrentLeadboardLevel;
		
		LevelChangedHandler();
	}
	

	/// <summary>
	/// Ons the level changed.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='e'>
	/// E.
	/// </param>
	public void OnLevelChanged(System.Object sender, EventArgs e)
	{
		LeadboardLevelChangedEventArgs args = (LeadboardLevelChangedEventArgs)e;
		
		miCurrentLeadboardLevel = args.miLevelId;
		
		LevelChangedHandler();
		
		// PageChanged would again set the selector and rerun LevelChangedHandler; the callback is
		// switched off before SetNextPage scrolls to the level just handled.
		SetPageChangedCallbackEnabled(false);

		SetNextPage(args.miLevelId,true);
		
	}
	
	/// <summary>
	/// Drops the shared cache so the next LeadboardsLayer refetches everything; every level's empty
	/// flag is set back to true, and nothing happens if no cache exists.
	/// </summary>
	public static void ClearBufferredLeadboardState()
	{
		
		if(onlineLeadboards!=null)
		{
			onlineLeadboards.Clear();
			onlineLeadboards=null;
			
			for(int i = 0; i < LevelMetaData.levelsMeta.Count; i++)
			{
				mArrayOfEmptyFlag[i] = true;
			}
			
		}
	}
	
	/// <summary>
	/// Requests the leadboards with level and type.
	/// </summary>
	public void RequestLeadboardsWithLevelAndType()
	{
		// Records which level this fetch belongs to; the result handlers and RefreshLeadboardData
		// key on this value, not on the page currently shown.
		miCurrentRequestingLeadboardLevel = miCurrentLeadboardLevel;
		

		switch(eCatetory_Type)
		{
			case E_LeadboardsCatetory_Type.E_LeadboardsCatetory_Type_GLOBAL:
				// If the user is not logged in, or the category is not GLOBAL, nothing is fetched;
				// mbRetrievingData stays as the caller set it until the OnProcess timeout clears
				// it.
				if(UILogic.bUserLoggedIn)
				{
					DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"RequestLeadboardsWithLevelAndType - Requesting leader board data: " + miCurrentRequestingLeadboardLevel);
					
					// Getting scores for a leader board
					int iBoardId = LevelMetaData.GetOpenFeintLeaderboardId(miCurrentRequestingLeadboardLevel);
	
					DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"Requesting leader board data: OFid[" + iBoardId + "]");

					ArrayList ls = new ArrayList();
					if(onlineLeadboards[miCurrentRequestingLeadboardLevel]!=null)
						onlineLeadboards[miCurrentRequestingLeadboardLevel] = null;
					
					// Fills ls through ref before the next line stores it, so the rows are built
					// synchronously within this call.
					OpenFeint.GetHighScoreForLeaderboardIDAndPageNumber(iBoardId, ref ls);
					onlineLeadboards[miCurrentRequestingLeadboardLevel]=ls;
					RefreshLeadboardData();
					mbRetrievingData = false;
					
				}
				break;
				
			
		}
	}
	
	/// <summary>
	/// Ons the category changed.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='e'>
	/// E.
	/// </param>
	public void OnCategoryChanged(System.Object sender, EventArgs e)
	{
		LeadboardCategoryChangedEventArgs args = (LeadboardCategoryChangedEventArgs)e;
		
		eCatetory_Type = (E_LeadboardsCatetory_Type)args.miLeadboardCategory;
		onlineLeadboards[miCurrentLeadboardLevel]=null;//so that the data will be refetched
		if(onlineLeadboards[miCurrentLeadboardLevel]==null)
		{
			mbRetrievingData = true;
			mfRequestTimeoutTimer=kRequestTimeoutTimer;
			RequestLeadboardsWithLevelAndType();
		}
		else
		{
			RefreshLeadboardData();
			mbRetrievingData = false;
		}
		
	}
	
	
	private void clearCallback()
	{
		//nothing to clear now
	}
	/// <summary>
	/// Ons the leadboard data retrieving failed.
	/// </summary>
	/// <param name='success'>
	/// Success.
	/// </param>
	public void OnLeadboardDataRetrievingFailed(bool success)
	{
		if(miCurrentRequestingLeadboardLevel < 0) 
		{
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnLeadboardDataReceived: current request id is invalid  !!??**@**@??!!");
			return;
		}
		
		// Marks the requested level as still empty, so its page keeps its "Loading..." label once
		// the spinner stops.
		mArrayOfEmptyFlag[miCurrentRequestingLeadboardLevel]=true;
		mbRetrievingData= false;
		clearCallback();
	}
	
	/// <summary>
	/// Ons the leadboard data received.
	/// </summary>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	/// <param name='table'>
	/// Table.
	/// </param>
	public void OnLeadboardDataReceived(string id, string table)
	{
		if(miCurrentRequestingLeadboardLevel < 0) 
		{
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnLeadboardDataReceived: current request id is invalid  !!??**@**@??!!");
			return;
		}
		
		onlineLeadboards[miCurrentRequestingLeadboardLevel] = new ArrayList();
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"Incoming string (for " + id + ") is: " + table);
		
		// The id is kept as the local player's name; RefreshLeadboardData highlights any row whose
		// name equals it.
		msLocalUser = id;
		
		// The incoming string is in format [(Player Name),(Score)]+
		string[] toks = table.Split(new char[]{':'});
		// Records are split on ':' and fields on ','; empty records are skipped, so "A,120:B,95:"
		// gives two items, A with 120 and B with 95. A record without exactly two fields throws,
		// and Convert.ToInt32 throws on a score that is not an integer or does not fit in an int.
		for(int i = 0; i < toks.Length; ++i)
		{
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"Fields string is: " + toks[i]);
			
			if(toks[i].Length > 0)
			{
				string[] fieldToks = toks[i].Split(new char[]{','});				
				if(fieldToks.Length != 2)
				{
					throw new FormatException("OpenFeint result for leadboard format corrupted!");
				}
				((ArrayList)onlineLeadboards[miCurrentRequestingLeadboardLevel]).Add(new OnlineLeadboardItem(fieldToks[0],(long)Convert.ToInt32( fieldToks[1])));
			}
		}
		
		RefreshLeadboardData();
		
		mbRetrievingData = false;
		
		clearCallback();
	}
	
	/// <summary>
	/// Refreshs the leadboard data.
	/// </summary>
	public void RefreshLeadboardData()
	{
		if(miCurrentRequestingLeadboardLevel < 0) 
		{
			DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnLeadboardDataReceived: current request id is invalid  !!??**@**@??!!");
			return;
		}
		// The level is flagged as loaded even when its list is empty.
		mArrayOfEmptyFlag[miCurrentRequestingLeadboardLevel]=false;

		// If the user has moved to another page since the request, no rows are built and the
		// request level is not reset to -1.
		if (miCurrentRequestingLeadboardLevel != miCurrentLeadboardLevel)// the data could had been swiped away
			return;
		
		
		ArrayList lsl = onlineLeadboards[miCurrentLeadboardLevel] as ArrayList;
		
		float titlePart = 317;
		float pivot = titlePart;
		
		// Each level's rows sit in their own horizontal strip, so level 2 is placed at x = 2 * 688
		// = 1376; OnDraw adds the current page offset when it draws them.
		float desplacementX = miCurrentLeadboardLevel * offDistance;
		
		// The rows already built for this level go before they are built again; other pages keep theirs.
		for (int k = leadboardItems.Count - 1; k >= 0; k--)
		{
			UILayer lOldItem = (UILayer)leadboardItems[k];
			if (lOldItem.mRect.x == desplacementX)
			{
				lOldItem.OnDestroy();
				leadboardItems.RemoveAt(k);
			}
		}
		
		float xposition = pivot;
		
		float itemHeight = 47;
		float itemGapHeight = 16;
		
		int iItemCount = 0;
		
		// At most eight rows, with xposition used as the y coordinate: 317, then 380, and so on in
		// steps of 47 + 16 = 63, up to 758.
		for(int i = 0; i < lsl.Count && i < 8; i ++)
		{
			OnlineLeadboardItem li = (OnlineLeadboardItem)lsl[i];
			
			LeadBoardItem lb = new LeadBoardItem(new Rect(desplacementX,xposition,mRect.width,itemHeight),i,li.msLeadboardPlayerName,(int)li.miLeadboardPlayerScore);
			
			if(msLocalUser == li.msLeadboardPlayerName)
			{
				lb.mbIsLocalPlayer = true;
			}
			
			leadboardItems.Add(lb);
			
			xposition += itemHeight + itemGapHeight;
			iItemCount ++;
		}
		
		miCurrentRequestingLeadboardLevel = -1;
		
	}
	
	/// <summary>
	/// Built on first access, which happens inside OnDraw, and then reused for every "Loading..."
	/// label.
	/// </summary>
	private GUIStyle mrefDespStyle
	{
		get
		{
			if(_mrefDespStyle == null)
			{
				_mrefDespFont = PlatformUtility .LoadFont(10,20,40); 
				_mrefDespStyle = new GUIStyle(GUI.skin.GetStyle("AchievementDesp"));
				_mrefDespStyle.normal.textColor = Color.white;
				_mrefDespStyle.font = _mrefDespFont;
				_mrefDespStyle.alignment=TextAnchor.MiddleCenter;
			}
			
			return _mrefDespStyle;
		}
		
	}
	
	private Font _mrefDespFont;
	private GUIStyle _mrefDespStyle;
	
	
	Rect aLeftArrowRect;
	Rect aRightArrowRect;
	/// <summary>
	/// Draws the screen.
	/// </summary>
	/// <param name='v2Offset'>
	/// V2offset.
	/// </param>
	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{

		Rect fullRect = new Rect(0, 0, mRect.width, mRect.height);
		
		// The selector is drawn with the parent rect before the group opens; everything after it
		// is placed relative to mRect.
		lLeadboardsSelecterLayer.OnDraw(parentRect, v2Offset);
		
		float titlePart = 317;
		
		GUI.BeginGroup(PlatformUtility.GetPlatformRect(mRect));
		
		bool bHasData = true;
		if(mbRetrievingData)
		{
				// RotateAroundPivot accumulates into the GUI matrix, so the opposite rotation
				// after the draw keeps later controls unrotated.
				GUIUtility.RotateAroundPivot( mrRotatingAngle, mv2RotaingPivot );
				PlatformUtility.GUI_DrawTexture(aSpinWheelRect, aSpinWheelTexture);
				GUIUtility.RotateAroundPivot( -mrRotatingAngle, mv2RotaingPivot );

		}
		else
		{
			if(leadboardItems.Count > 0)
			{
				foreach(UILayer lItemLayer in leadboardItems)
				{
					lItemLayer.OnDraw(fullRect, getCurrentPageOffset());
				}
			}
			else
			{
				bHasData = false;
				PlatformUtility.GUI_Label(aNoDataRect, "No data is available for this leader board" , GUI.skin.GetStyle("GameStateText"));
			}
			
		}
		
		// While the spinner shows, bHasData stays true, so the "Loading..." labels are drawn
		// alongside it.
		if(bHasData)
		{
			float itemHeight = 0;
			for(int i=0; i<miTotalPages; ++i)
			{
				if(mArrayOfEmptyFlag[i])
					PlatformUtility.GUI_Label(new Rect(itemHeight+getCurrentPageOffset().x, 
				                              aSpinWheelRect.y-100.0f,
				                              mRect.width, 
				                              100.0f), 
				                 "Loading..." , 
				                 mrefDespStyle);
				itemHeight+=offDistance;
			}
		}
		
		GUI.EndGroup();
		
		lScrollIndicator.OnDraw(mRect, v2Offset);	

		DrawScrollingArrows();
		
	}
	
	
	/// <summary>
	/// Process this instance.
	/// </summary>
	public override void OnProcess()
	{
		
		// The spinner advances a fixed 50 * 0.144 = 7.2 degrees on each call and wraps after
		// passing 360.
		mrRotatingAngle +=kRotatingSpeed*0.144f;
		if(mrRotatingAngle > 360.0f)
			mrRotatingAngle-=360.0f;
		if(mbRetrievingData)
		{
		       // The countdown uses frame time, so after about six seconds of waiting the spinner
		       // gives way to the rows or to the no-data text.
		       mfRequestTimeoutTimer-=Time.deltaTime ;
				if(mfRequestTimeoutTimer<0)
					mbRetrievingData=false;
		}
	
		base.OnProcess();
	}
	
	private void ClearCurrentViewItems()
	{
		foreach(UILayer uiLayer in leadboardItems)
		{
			uiLayer.OnDestroy();
		}
		leadboardItems.Clear();
	}
	
	public override void OnDestroy()
	{
		ClearCurrentViewItems();
		
		// Removing the login handler covers a login that never completed; the static cache is left
		// intact for the next instance.
		UILogic.OpenFeintUserLoggedIn -=OpenFeintUserLoggedIn;
		leadboardItems = null;
		
		clearCallback();
		
		lLeadboardsSelecterLayer.LevelChange-=OnLevelChanged;
		lLeadboardsSelecterLayer.OnDestroy();
		lLeadboardsSelecterLayer = null;
		
		OnPageChanged -= lScrollIndicator.OnPageChanges;
		
		lScrollIndicator.OnDestroy();
		
		
		aSpinWheelTexture = null;
		bigFont = null;
		middleFont = null;
		smallFont = null;
		
		STR_PLAYER_X = null;
		
		TouchEventManager.GetInstance().RemoveObserver(this);
		
		base.OnDestroy();
	}
	
	public LeadboardsLayer() : base(new Rect(),0,0)
	{
		// The page width, 768 - 80 = 688; it must be set before Init, because Init can reach
		// RefreshLeadboardData, which uses it for the x offset of each row.
		offDistance = (int)(768 - kBorderMargin*2);

		aSpinWheelTexture= PlatformUtility.ResourceLoadForPlatform("FE/beachball") as Texture2D;
		
		miCurrentLeadboardLevel = 0;
		
		miTotalPages = LevelMetaData.levelsMeta.Count;
		
		
		// The cache and its flags are created only once and are then shared by later instances
		// until ClearBufferredLeadboardState drops them.
		if(onlineLeadboards==null)
		{
			onlineLeadboards = new Hashtable();
			
			mArrayOfEmptyFlag=new bool[LevelMetaData.levelsMeta.Count];
			for(int i=0; i<LevelMetaData.levelsMeta.Count; ++i ){
				mArrayOfEmptyFlag[i]=true;
			}
		}
		
		Init();

		TouchEventManager.GetInstance().AddObserver(this);
		
		lScrollIndicator = new ScrollIndicator(miTotalPages,new Vector2(0,1024-200));
		
		// The indicator is subscribed before PageChanged, so it is updated before a swipe triggers
		// a fetch.
		OnPageChanged+=lScrollIndicator.OnPageChanges;
		OnPageChanged +=PageChanged;
	}
}
