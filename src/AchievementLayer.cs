using UnityEngine;
using System.Collections;

/// <summary>
/// Horizontally paged list of all achievements, eight per column, with a title giving earned count,
/// total and points.
/// </summary>
public class AchievementLayer : UIHorizontalScrollLayer
{	
	public static float kBorderWidth = 100;
	static int kBorderMargin = 40;
	
	//rect
	private Rect mlRect;
	//item list
	private ArrayList achievementItems;
	
	//------------------------------------------------------------------------
	//	Font and String
	//------------------------------------------------------------------------
	public Font bigFont;
    public Font middleFont;
    public Font smallFont;
	
	//------------------------------------------------------------------------
	//	Achievement Earned Title
	//------------------------------------------------------------------------
	
	//how many points is already earned so far
	int aAchievedPoint;
	//how many is already earned so far
	int aTotalAchievement;
	
	Rect aTitleRect;
	
	string tAchievementEarnedTitleText;
	
	//------------------------------------------------------------------------
	//	Arrowes
	//------------------------------------------------------------------------	
	//where we draw our arrow
	Rect rectLeft;
	Rect rectRight;
	
	//------------------------------------------------------------------------
	//	Quotes
	//------------------------------------------------------------------------	
	ScrollIndicator lScrollIndicator;
	
	/// <summary>
	/// offDistance is one page width, so page n scrolls by n times the screen width minus both
	/// margins.
	/// </summary>
	public AchievementLayer():base(new Rect(), 0, 0)
	{
		offDistance = (int)PlatformUtility.cREF_SCREEN_WIDTH - kBorderMargin * 2;
		
		Init ();
	}
		
	void Init ()
	{
		
		//get the string first
		tAchievementEarnedTitleText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_ACHIEVEMENTS_EARNED_TITLE);
		
		//how big is our bg
		mRect =  new Rect(kBorderMargin, 0, PlatformUtility.cREF_SCREEN_WIDTH - kBorderMargin * 2, 1024);
		
		//ilst relevant
		achievementItems = new ArrayList();
		
		//we display 8 items for one page, so how many page will we need
		miTotalPages = AchievementManager.achievements.Keys.Count;
		// Ceiling division, for example 17 achievements give (17+8)/8 = 3 pages and 16 give
		// exactly 2.
		miTotalPages = miTotalPages % 8 == 0 ? miTotalPages / 8 : (miTotalPages + 8) / 8;
	
		//figure out where do we draw the elements
		//	1a). Looking at a sample screenit appears that there's a gap from title to the item rect.
		float itemUpperGap = PlatformUtility.cREF_SCREEN_HEIGHT - 707;

		float itemBottomMargin = itemUpperGap;
		
		float itemGap = 16;

		float itemHeight = 47;
		
		//draw the items starting from ...
		float itemOriX = 0;
		float itemOriY = itemBottomMargin;
		
		// i counts items so that every eighth one moves the next item to a new column one page
		// width to the right.
		int i = 0;
		//init all the item
		foreach (int id in AchievementManager.achievements.Keys)
		{	
			AchievementItem _item = new AchievementItem (new Rect(itemOriX, itemOriY, mRect.width, itemHeight), id, this);
			
			achievementInfo _info = (achievementInfo)(AchievementManager.achievements[id]);
			
			achievementItems.Add (_item);
			
			itemOriY += itemHeight + itemGap;
			
			//push current column to  the right side
			if((i+1)%8 == 0){
				itemOriX += mRect.width;
			
				//reset y
				itemOriY = itemBottomMargin;
			}
			
			//determine if we need to add acheivement and point
			if(AutoSaveManager.Instance.isAchievementAchieved(id))
			{
				//get total number of acheivement first
				aTotalAchievement ++;
				aAchievedPoint += _info.achievementPoint;
				
			}
			
			i++;
		}
		
		//arrows
		rectLeft =  new Rect((kBorderMargin - 22) / 2,PlatformUtility.cREF_SCREEN_HEIGHT / 2 - 15,22,30);
		// Both arrows are 22x30 and centred in the side margins, for example (40-22)/2 = 9 from
		// the left edge.
		rectRight = new Rect(PlatformUtility.cREF_SCREEN_WIDTH- kBorderMargin + (kBorderMargin - 22) / 2, PlatformUtility.cREF_SCREEN_HEIGHT/2 - 15,22,30);
		
		aTitleRect = new Rect(0,0,mRect.width,itemUpperGap
		+ kBorderWidth);
		
		// 'true' in terms of using 'PlatformUtility.cREF_SCREEN_HEIGHT' we estimate how much area we need to wipe off to
		// layout our scroll indicator and pagination
		float _fAdjust = itemHeight  * 8 + itemGap * 7+ itemUpperGap + kBorderWidth;
		
		float modifiedHeight = mRect.height - _fAdjust;
		
		//quotes
		// scroll indicator
		lScrollIndicator = new ScrollIndicator(miTotalPages, new Vector2(0, 824));
		
		//use event hooking to update item
		OnPageChanged += lScrollIndicator.OnPageChanges;
		
		//attack to event manager
		TouchEventManager.GetInstance().AddObserver( this );
	}
	
	//draw
	public override void OnDraw (Rect parentRect, Vector2 v2Offset)
	{		
		// Items draw inside this group, so their positions are relative to mRect, and the group
		// clips them to the page area.
		GUI.BeginGroup (PlatformUtility.GetPlatformRect(mRect));

		Rect cellRect = new Rect(0,0,mRect.width,mRect.height);
		
		//itemHeight
		float itemHeight = 317;
		
		
		//draw all items
		foreach (UILayer u in achievementItems)
		{
			// The current page offset slides every column, and the items cull themselves outside
			// the visible page.
			u.OnDraw (cellRect, v2Offset + getCurrentPageOffset());
		}
		
		
		//achievement earned tiles
		GUIStyle _mrefTitleStyle = new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
		_mrefTitleStyle.font = PlatformUtility.LoadFont(10, 20, 30);	

		//how tall the text should remain
		float kTitleHeight = 74;
		
		//convert the string
		string tFinalStr = string.Format( tAchievementEarnedTitleText, aTotalAchievement, AchievementManager.achievements.Keys.Count, aAchievedPoint );
		
		//set the pos and text
		PlatformUtility.GUI_Label(new Rect(cellRect.x,
			itemHeight - kTitleHeight ,cellRect.width, kTitleHeight), tFinalStr, _mrefTitleStyle);
		
		GUI.EndGroup();
		
		//quotes
		lScrollIndicator.OnDraw (mRect, v2Offset );
		
		DrawScrollingArrows();
	}

	
	//do nothing since the parent class scrolling layer has done everything
	public override void OnProcess ()
	{
		base.OnProcess ();
	}	

	

	public override void OnDestroy ()
	{
		foreach(UILayer u in achievementItems){
			u.OnDestroy();
		}
		
		achievementItems.Clear();
		achievementItems = null;
		
		bigFont = null;
        middleFont = null;
        smallFont = null;
		
		// The handler is detached before the indicator is destroyed, so a page change cannot reach
		// a destroyed indicator.
		OnPageChanged -= lScrollIndicator.OnPageChanges;
		lScrollIndicator.OnDestroy ();
		TouchEventManager.GetInstance().RemoveObserver( this );
		
		base.OnDestroy ();
	}

}
