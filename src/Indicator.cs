/*
 * Draws page-indicator dots for a paged panel and a thin vertical scroll bar as UI layers, and
 * PageChangeEventArgs and VerticalBarPositionChangeEventArgs carry the values passed to their
 * handlers. ScrollIndicator sizes and horizontally centres its row of dots from the page count. On
 * each draw it marks the current page with the full texture and every other page with the empty
 * one, and OnPageChanges sets which page is current. VerticalScrollIndicator draws three bar
 * textures into one narrowed rect.
 */
using UnityEngine;
using System;
using WeaponID = System.Int32;

public class PageChangeEventArgs : EventArgs
{
	/// <summary>
	/// One-based page number, compared against each dot's index plus one.
	/// </summary>
	public int iNextPage;
	public PageChangeEventArgs(int _inextPage)
	{
		iNextPage = _inextPage;
	}
}

public class VerticalBarPositionChangeEventArgs : EventArgs
{
	public float mfNewPos;
	public float mfNewLength;

	public VerticalBarPositionChangeEventArgs(float _newPos, float _fNewLength)
	{
		mfNewPos = _newPos;
		mfNewLength = _fNewLength;
	}
}

public class ScrollIndicator : UILayer
{
	private const float kGapBetweenDots = 5.0f;
	private const float kIndicatorSize = 24.0f;

	
	private int miTotalPages = 0;

	private float width = 0;
	private float yPos = 0;
	/// <summary>
	/// One-based: 1 highlights the first dot, while 0 or any value above the page count highlights
	/// none.
	/// </summary>
	private int miCurrentPage = 0;

	// Reference Rects
	Rect tmpRect = new Rect();

	public ScrollIndicator(int _iTotalPages, Vector2 v2InParent)
	{
		miTotalPages = _iTotalPages;
		yPos = v2InParent.y;		//Refer to top-left of Inventory Panel
		miCurrentPage = 1;		//first page
		Init();

		// A non-zero x replaces the centred position from Init with one half an indicator to the
		// left of x, e.g. x=300 gives mRect.x=288. ChangeTotalPages later recentres and drops
		// this.
		if (v2InParent.x != 0)
		{
			mRect.x = v2InParent.x - kIndicatorSize/2 ;		
		}
	}
	
	public Vector2 Size
	{
		get
		{
			return new Vector2(width, kIndicatorSize);
		}
	}
	
	private void Init()
	{
		CalcLayerRect();
		tmpRect.width = tmpRect.height = kIndicatorSize;
	}

	public void ChangeTotalPages(int iNewTotalPage)
	{
		miTotalPages = iNewTotalPage;
		CalcLayerRect();
	}
	
	private void CalcLayerRect()
	{
		// Width of n dots with n−1 gaps: 3 pages give 3·24 + 2·5 = 82, centred on the reference
		// screen width. 0 pages give −5.
		width = miTotalPages * kIndicatorSize + (miTotalPages-1) * kGapBetweenDots;
		mRect = new Rect((PlatformUtility.cREF_SCREEN_WIDTH - width)/2, yPos, width, kIndicatorSize);
	}
	
	#region UILayer

	public override void OnDraw(Rect _parentRect, Vector2 v2Offset)
	{
		float currentX = mRect.x;
		for (int i=0; i<miTotalPages; ++i)
		{
			// Dots step right from mRect.x by the indicator size plus 5, the same gap the width
			// uses. y comes from yPos, not from mRect.
			tmpRect.x = (currentX + v2Offset.x);
			tmpRect.y = (yPos + v2Offset.y);
			
			if(i == miCurrentPage-1)
				PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, tmpRect, (int)FE_AtlasTEXTURES_IDS.IDT_SCROLL_FULL);	//Current Page
			else
				PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, tmpRect, (int)FE_AtlasTEXTURES_IDS.IDT_SCROLL_EMPTY);	//Other Page
			currentX += kIndicatorSize + 5;
		}
	}
	#endregion

	// EventHandler
	public void OnPageChanges(object sender, EventArgs e)
	{
		// Any other EventArgs type makes this cast throw InvalidCastException.
		PageChangeEventArgs ppe = (PageChangeEventArgs) e;
		miCurrentPage = ppe.iNextPage;
	}
}

public class VerticalScrollIndicator : UILayer
{
	private const float kBarWidth = 6.0f;	
	
	//Input
	private float mfTotalHeight;

	public VerticalScrollIndicator(Rect _rect, float _fTotalHeight)
	{
		mfTotalHeight = _fTotalHeight;
		mRect = _rect;
		Init();
	}
	
	private void Init()
	{
		// Only the width is forced to 6; x, y and height stay as passed to the constructor.
		mRect.width = kBarWidth;
	}
	
	#region UILayer
	public override void OnDraw(Rect _parentRect, Vector2 v2Offset)
	{
		PlatformUtility.GUI_DrawTexture(mRect, ResourceManager.Instance.VerticalBarTopTexture);
		PlatformUtility.GUI_DrawTexture(mRect, ResourceManager.Instance.VerticalBarTexture);
		PlatformUtility.GUI_DrawTexture(mRect, ResourceManager.Instance.VerticalBarBottomTexture);	
	}
	#endregion
	
	// EventHandler
	public void OnPositionChanged(object sender, EventArgs e)
	{
		VerticalBarPositionChangeEventArgs vbpce = (VerticalBarPositionChangeEventArgs) e;
	}
}
