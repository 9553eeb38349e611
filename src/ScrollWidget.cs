/*
 * Pages content by touch drags and animates it to rest on page boundaries. Page i rests at offset
 * -i*offDistance, and the shown offset is currentOffset plus dragOffset. A press records the start
 * point, holds update dragOffset and the chosen page, and a release commits a target and starts
 * the transit. OnProcess then steps currentOffset toward the target each frame; on arrival it sets
 * the page, raises OnPageChanged with a 1-based number and re-enables the widget. The horizontal
 * and vertical layers, and the screen subclass, reuse this logic; the horizontal layer adds arrow
 * buttons.
 */
using System;
using UnityEngine;

public class UIScrollWidget : Widget
{
	/// <summary>
	/// A release this many seconds after the press counts as a quick swipe, which needs only a
	/// tenth of the widget size to change page.
	/// </summary>
	private const float kSwipeTimeThreshold = 0.25f;

#region protected fields

	protected Vector2 tpStart = new Vector2();
		
	private int iCurrentPageIndex;

	/// <summary>
	/// Page size in offset units. Touch deltas pass through OriginWidthOnScreen to become offsets,
	/// and offsets pass through WidthOnScreen to be compared with touch positions.
	/// </summary>
	protected int offDistance;
	
	private int nextPage;
	
	private bool mbIsDragging;
	
	protected  int mfTargetOffset;
	
	protected bool mbVerticalscroll;

	protected int miTotalPages;
	
	/// <summary>
	/// Temporary offset from the finger during a drag. It is folded into currentOffset when a
	/// transit starts.
	/// </summary>
	protected int dragOffset;

	protected int currentOffset; 

	/// <summary>
	/// True while OnProcess is moving currentOffset toward mfTargetOffset.
	/// </summary>
	protected bool mbInTransmit;
	
	private float tpStartTime;
	
#endregion
	
#region private fields
	private Vector2 tmpVector2 = new Vector2();

	/// <summary>
	/// A gate separate from the Widget enabled state. When false, every touch handler returns at
	/// once; Disable only stops the drag-update methods.
	/// </summary>
	private bool mbEnableScrolling;
	
	/// <summary>
	/// 一个全局的标记位用于打开或者关闭 UIScrollWidget 中 OnPageChanged 事件的触发
	/// </summary>
	protected bool mbEnablePageChangedCallback = true;

#endregion

#region constructor
    public UIScrollWidget(Rect _rect, int _iTotalPages, int _offDistance)
    {
		miTotalPages = _iTotalPages;
		tpStart = new Vector2();
		iCurrentPageIndex = 0;
		offDistance = _offDistance;
		nextPage = 0;
		mbIsDragging = false;
		mfTargetOffset = 0;
		mbEnableScrolling = true;
		mRect = _rect;
		mbVerticalscroll = false;
		mbEnablePageChangedCallback = true;
		Init ();
    }
#endregion

#region public event
    public event EventHandler OnPageChanged;
#endregion
	
#region private methods
	private void Init()
	{
		
	}

	protected Vector2 getCurrentPageOffset()
	{
		tmpVector2.x = 0;
		tmpVector2.y = 0;
		
		if(!mbVerticalscroll)
		{
			// Only one axis is non-zero, chosen by mbVerticalscroll.
			tmpVector2.x = currentOffset + dragOffset;
		}
		else
		{
			tmpVector2.y = currentOffset + dragOffset;
		}
		
		return tmpVector2;
	}

	protected bool isDragging()
	{
		return mbIsDragging;
	}
	
	protected bool isOffsetAligned()
	{
		return (currentOffset == mfTargetOffset);
	}
	
	protected int getCurrentPage()
	{
		// Returns a 1-based page number, while iCurrentPageIndex is 0-based.
		return iCurrentPageIndex + 1;
	}

	/// <summary>
	/// 设置 OnChangedPage 事件是否可以被触发一次
	/// 当这项设定为 打开 时
	/// 下次触发完 OnPageChangedEvent 后
	/// mbEnablePageChangedCallback 标记位会被设置为 true 
	/// </summary>
	/// <param name='_bEnabled'>
	/// If set to <c>true</c> b enabled.
	/// </param>
	protected void SetPageChangedCallbackEnabled (bool _bEnabled)
	{
		// Passing false suppresses only the next arrival's OnPageChanged, because OnProcess sets
		// the flag back to true after every arrival.
		mbEnablePageChangedCallback = _bEnabled;
	}
#endregion

#region protected methods

	protected int getOffsetForFrame () 
	{
		// Step per frame is 30*offDistance divided by the remaining distance, with a minimum of 8.
		// With offDistance 600: 600 remaining gives 30, 1200 gives 15, and 3000 gives 6, which is
		// raised to 8.
		int _iOffsetForFrame = (int)((30f * offDistance) / Mathf.Abs (mfTargetOffset - currentOffset));
		
		if(_iOffsetForFrame < 8)
		{
			_iOffsetForFrame = 8;
		}

		return _iOffsetForFrame;
	}
#endregion

#region interface for outside
	
	public void SetNextPage(int iNextPage, bool bAllowTransmit)
	{
		// Requests for the current page or an index outside 0..miTotalPages-1 are ignored.
		if(iNextPage == iCurrentPageIndex || iNextPage < 0 || iNextPage >= miTotalPages)
		{
			return;
		}
		nextPage = iNextPage;
		// Folding the drag in first starts the animation from where the content is shown, not from
		// the last rest point.
		currentOffset += dragOffset;
		dragOffset = 0;
		mfTargetOffset = nextPage * -(offDistance);
		mbInTransmit = bAllowTransmit; 
		if(!bAllowTransmit)
		{
			// Without transit the page and offset jump at once. mbInTransmit stays false, so
			// OnProcess raises no OnPageChanged for this move.
			iCurrentPageIndex = iNextPage;
			currentOffset = mfTargetOffset;
		}
		// Disabled for the transit so drags cannot change the chosen page. OnProcess calls Enable
		// when the target is reached.
		Disable();
	}
	
	public void SetNextPage(int iNextPage)
	{
		SetNextPage (iNextPage, true);
	}

	public virtual void OnProcess()
    {
        int _iOffsetForFrame = getOffsetForFrame();

		if(mbInTransmit)
		{
			if(mfTargetOffset < currentOffset)
			{
				if(currentOffset - mfTargetOffset > _iOffsetForFrame)
				{
					currentOffset -= _iOffsetForFrame;
				}
				else
				{
					// The last step lands exactly on the target, so the equality check below can
					// succeed.
					currentOffset = mfTargetOffset;
				}
			}
			else if(mfTargetOffset > currentOffset)
			{
				if(mfTargetOffset - currentOffset > _iOffsetForFrame)
				{
					currentOffset += _iOffsetForFrame;
				}
				else
				{
					currentOffset = mfTargetOffset;
				}
			}

			if(mfTargetOffset == currentOffset)
			{
				// The page index changes only on arrival, so getCurrentPage reports the old page
				// for the whole transit.
				iCurrentPageIndex = nextPage;
				if( mbEnablePageChangedCallback && ( OnPageChanged != null ) )
				{
					OnPageChanged( this, new PageChangeEventArgs (iCurrentPageIndex + 1));
				}
				mbEnablePageChangedCallback = true;
				currentOffset = mfTargetOffset;
				mbInTransmit = false;
				Enable();
			}
		}
    }
#endregion	

#region overrided methods
    public override void OnTouchPressed(Vector2 aTouchPosition)
    {
		if(!mbEnableScrolling)
		{
			return;
		}
		mbIsDragging = false;
		tpStart = aTouchPosition;

		tpStartTime = Time.time;
		if(mbInTransmit)
		{
			// A press during a transit freezes the content where it is. The remaining distance
			// becomes dragOffset, and currentOffset returns to the old page's rest point. Example:
			// page 0, offDistance 600, currentOffset -250 gives dragOffset -250 and currentOffset
			// 0.
			dragOffset = currentOffset - iCurrentPageIndex * (-offDistance); 
			currentOffset = iCurrentPageIndex * (-offDistance); 
			nextPage = iCurrentPageIndex; 
			mbInTransmit = false; 
			// Moving the start point by the same distance in screen units keeps a hold at the
			// press position yielding the same dragOffset, so the content does not jump.
			tpStart -= mbVerticalscroll ? new Vector2(0, PlatformUtility.HeightOnScreen( dragOffset)) : new Vector2(PlatformUtility.WidthOnScreen( dragOffset), 0);
		}		
    }

    protected virtual void UpdatePageHorizontally(Vector2 _tpCurrent, float _fDistance)
    {
		if(!IsEnabled())
		{
			return;
		}	

		// The delta is clamped to just under one page (20 screen units short), so one drag
		// normally selects at most one page away.
		if(PlatformUtility.OriginWidthOnScreen(_tpCurrent.x - tpStart.x) > offDistance)
		{
			_tpCurrent.x = tpStart.x + PlatformUtility.WidthOnScreen(offDistance) - 20;
		}
		
		if(PlatformUtility.OriginWidthOnScreen(_tpCurrent.x - tpStart.x) < -offDistance)
		{
			_tpCurrent.x = tpStart.x - PlatformUtility.WidthOnScreen(offDistance) + 20;
		}
		
		int _iOriginPage = iCurrentPageIndex;
		
		// Dragging left advances the page. Passing _fDistance picks the next page, capped at the
		// last. Otherwise the page stays.
		if(_tpCurrent.x < tpStart.x)
		{
			if(iCurrentPageIndex < miTotalPages && tpStart.x > _tpCurrent.x + PlatformUtility.WidthOnScreen( _fDistance))
			{
				int _iSelPage = (int)(PlatformUtility.OriginWidthOnScreen(Math.Abs(_tpCurrent.x - tpStart.x)) / offDistance) + 1;
				
				nextPage = iCurrentPageIndex + _iSelPage;
				
				if(nextPage > (miTotalPages - 1))
				{
					nextPage = (miTotalPages - 1);
				}
			}
			
			if(iCurrentPageIndex < miTotalPages && tpStart.x <= _tpCurrent.x + PlatformUtility.WidthOnScreen(_fDistance))
			{
				nextPage = iCurrentPageIndex;
			}
		}
		else
		{
			if(iCurrentPageIndex > 0 && _tpCurrent.x > tpStart.x + PlatformUtility.WidthOnScreen(_fDistance))
			{
				int _iSelPage = (int)(PlatformUtility.OriginWidthOnScreen(Math.Abs(_tpCurrent.x - tpStart.x)) / offDistance) + 1;
				
				nextPage = iCurrentPageIndex - _iSelPage;
				
				if(nextPage < 0)
				{
					nextPage = 0;
				}
			}
			if(iCurrentPageIndex > 0 && _tpCurrent.x < tpStart.x + PlatformUtility.WidthOnScreen(_fDistance))
			{
				nextPage = iCurrentPageIndex;
			}
		}
			
		dragOffset = (int)PlatformUtility.OriginWidthOnScreen(_tpCurrent.x - tpStart.x);

		// Rubber band at the first page: the shown offset may exceed zero by at most a third of a
		// page. For page 0 with offDistance 600, that limit is 200.
		if(dragOffset > (offDistance / 3.0f) - ((float)currentOffset))
		{
			dragOffset = (int)(offDistance / 3.0f) - currentOffset;
		}
			
		// Lower limit: the last page's rest point minus 30% of a page. Three pages of 600 give
		// -1200 - 180 = -1380. A drag past it is held there and selects the last page.
		float _fMinOffset = -((float)miTotalPages - 1) * offDistance - (offDistance * 0.30f);
		
		if (( float )dragOffset < _fMinOffset - ( float )currentOffset) 
		{
			nextPage = miTotalPages - 1;
			dragOffset = ( int )_fMinOffset - currentOffset;
		}
    }
    
	protected virtual void UpdatePageVertically(Vector2 _tpCurrent, float _fDistance)
	{
		if(!IsEnabled())
		{
			return;
		}	
		
		if(PlatformUtility.OriginHeightOnScreen(_tpCurrent.y - tpStart.y) > offDistance)
		{
			_tpCurrent.y = tpStart.y + PlatformUtility.HeightOnScreen(offDistance) - 20;
		}
		
		if(PlatformUtility.OriginHeightOnScreen(_tpCurrent.y - tpStart.y) < -offDistance)
		{
			_tpCurrent.y = tpStart.y - PlatformUtility.HeightOnScreen(offDistance)+ 20;
		}
		
		if(_tpCurrent.y < tpStart.y)
		{
			
			if(iCurrentPageIndex < miTotalPages && tpStart.y > _tpCurrent.y + PlatformUtility.HeightOnScreen(_fDistance))
			{
				// Unlike the horizontal path, the page count divides by the page height in screen
				// units. The limits below use mRect.height instead of offDistance.
				int _iSelPage = (int)((Math.Abs(_tpCurrent.y - tpStart.y)) / PlatformUtility.HeightOnScreen(offDistance)) + 1;
				
				nextPage = iCurrentPageIndex + _iSelPage;
				
				if(nextPage > (miTotalPages - 1))
				{
					nextPage = (miTotalPages - 1);
				}
			}
			
			if(iCurrentPageIndex < miTotalPages && tpStart.y <= _tpCurrent.y + PlatformUtility.HeightOnScreen(_fDistance))
			{
				nextPage = iCurrentPageIndex;
			}
		}
		else
		{
			if(iCurrentPageIndex > 0 && _tpCurrent.y > tpStart.y + PlatformUtility.HeightOnScreen(_fDistance))
			{
				int _iSelPage = (int)((Math.Abs(_tpCurrent.y - tpStart.y)) / PlatformUtility.HeightOnScreen(offDistance)) + 1;
								
				nextPage = iCurrentPageIndex - _iSelPage;
				
				if(nextPage < 0)
				{
					nextPage = 0;
				}
			}
				
			if(iCurrentPageIndex > 0 && _tpCurrent.y < tpStart.y + PlatformUtility.HeightOnScreen(_fDistance))
			{
				nextPage = iCurrentPageIndex;
			}
		}
		
		dragOffset = (int)PlatformUtility.OriginHeightOnScreen(_tpCurrent.y - tpStart.y);

		if(dragOffset > (mRect.height / 3.0f) - ((float)currentOffset))
		{
			dragOffset = (int)(mRect.height / 3.0f) - currentOffset;
		}
		
		float _fMinOffset = -((float)miTotalPages - 1) * mRect.height - (mRect.height * 0.30f);
		
		if (( float )dragOffset < _fMinOffset - ( float )currentOffset) 
		{
			nextPage = miTotalPages - 1;
			dragOffset = ( int )_fMinOffset - currentOffset;
		}	
	}

    private void TouchMovingUpdatePage(Vector2 _tpCurrent)
    {
		if(!mbVerticalscroll)
		{
			// A 15-screen-unit dead zone keeps a tap from counting as a drag. A drag changes page
			// only after half a page.
			if(Math.Abs(tpStart.x - _tpCurrent.x) > 15f)
			{
				mbIsDragging = true; 
				UpdatePageHorizontally(_tpCurrent, PlatformUtility.WidthOnScreen(offDistance / 2f));
			}
		}
		else
		{
			if(Math.Abs(tpStart.y - _tpCurrent.y) > 15f)
			{
				mbIsDragging = true; 
				UpdatePageVertically(_tpCurrent, PlatformUtility.HeightOnScreen(offDistance / 2f));
			}
		}
    }
#endregion

#region interface for outside
	public void EnableScrolling(bool bEnableScrolling)
	{
		mbEnableScrolling = bEnableScrolling;
	}
	public override void OnTouchHold(Vector2 aTouchPosition)
	{
		if(mbEnableScrolling == false)
		{
			return;
		}

		TouchMovingUpdatePage(aTouchPosition);
	}
	
	public override void OnTouchReleased(Vector2 aTouchPosition)
    {
		if(!mbEnableScrolling)
		{
			return;
		}
		mbIsDragging = false;
		
		TouchMovingUpdatePage(aTouchPosition);
		// Uses Time.time, like tpStartTime in OnTouchPressed, so both ends of the measurement use
		// the same clock.
		float _ftpCurrentUptime = Time.time - tpStartTime;
		bool bIsQuickSwipe = (_ftpCurrentUptime) < kSwipeTimeThreshold;
		
		if(!mbVerticalscroll)
		{
			if(bIsQuickSwipe)
			{
				// A quick swipe reruns the page choice with a tenth of the widget width as the
				// threshold, so a short flick still turns the page.
				UpdatePageHorizontally(aTouchPosition, PlatformUtility.WidthOnScreen(mRect.width * 0.1f));
			}
			if(nextPage != iCurrentPageIndex && Mathf.Abs(dragOffset) < mRect.width * 0.30f)
			{
				// When a new page was chosen from a drag under 30% of the width, the drag is
				// doubled, moving the content further toward the new page before the animation
				// starts.
				dragOffset *= 2;
			}
		}
		else
		{
			if(bIsQuickSwipe)
			{
				UpdatePageVertically(aTouchPosition, PlatformUtility.HeightOnScreen(mRect.height * 0.1f));
			}
			if(nextPage != iCurrentPageIndex && Mathf.Abs(dragOffset) < mRect.height * 0.30f)
			{
				dragOffset *= 2;
			}
		}		
		
		if(bIsQuickSwipe || (nextPage >= 0 && nextPage < miTotalPages))
		{
			// Committing folds the drag into currentOffset and aims at the chosen page's rest
			// point. The transition sound plays only when the page actually changes.
			currentOffset += dragOffset;
			dragOffset = 0;
			mfTargetOffset = nextPage * -(offDistance);
			mbInTransmit = true;
			if(nextPage != iCurrentPageIndex)
			{
				AudioManager.Instance.PlayEffect("ScreenQuickTransition");
			}
		}
    }
#endregion

#region private methods

#endregion

#region implement of IUI Screen

	public override void OnFocussed ()
	{
		//Nothing
	}

	public override void onOutofFocus ()
	{
		//Nothing
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
#endregion

}

/// <summary>
/// Horizontal scroll layer that can draw pulsing left and right arrow buttons beside its rect to
/// turn pages.
/// </summary>
public abstract class UIHorizontalScrollLayer : UIScrollWidget, IUILayer
{
	protected float mfArrowsOffset;
	protected Vector2 mvArrowSize;
	
	public UIHorizontalScrollLayer(Rect _rect, int _iTotalPages, int _offDistance) 
		: base (_rect, _iTotalPages, _offDistance)
	{
		mLayerID = 0;
		// Negative offset places the left arrow 15 units left of the rect and the right arrow 15
		// units right of it.
		mfArrowsOffset = -15f;
		mvArrowSize = new Vector2(60f, 60f);
	}

	#region implement of IUILayer
	public virtual void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		
	}
	
	public virtual void OnDraw()
	{
	}

    public override void OnProcess()
    {
        base.OnProcess();
    }
	
	public override void OnDestroy()
	{
		base.OnDestroy ();
	}
	#endregion

	#region	GUI Style for Right arrow button
	private GUIStyle mrRightButtonStyle
	{
		get
		{
			if(_mrRightButtonStyle == null)
			{
				_mrRightButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				_mrRightButtonStyle.normal.background = ResourceManager.Instance.ArrowFlashyTexture;
				_mrRightButtonStyle.active.background = ResourceManager.Instance.PressedArrowFlashyTexture;
			}
			return _mrRightButtonStyle;
		}
	}

	private GUIStyle _mrRightButtonStyle= null;
	#endregion

	#region	GUI Style for Left arrow button
	private GUIStyle mrLeftButtonStyle
	{
		get
		{
			if(_mrLeftButtonStyle == null)
			{
				_mrLeftButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				_mrLeftButtonStyle.normal.background = ResourceManager.Instance.ArrowLeftFlashyTexture;
				_mrLeftButtonStyle.active.background = ResourceManager.Instance.PressedArrowLeftFlashyTexture;
			}
			return _mrLeftButtonStyle;
		}
	}
	
	private GUIStyle _mrLeftButtonStyle= null;
	#endregion
	
	#region public methods
	public void DrawScrollingArrows ()
	{
		DrawScrollingArrows(true);
	}
	/// <summary>
	/// Make the arrows visable, according to the logic
	/// </summary>
	public void DrawScrollingArrows (bool bTriggerThePageChangeEvent)
	{
		int _iCurrentPageIndex = getCurrentPage() - 1;
		
		if (getCurrentPage() > 1 || getCurrentPage() < miTotalPages )
		{
			// Scale factor pulses between 0.8 and 1.0 about once a second. A 60-unit arrow
			// therefore varies between 48 and 60.
			float _fLerpValue = (float)System.Math.Sin(Time.realtimeSinceStartup * 2 * 3.14f) * 0.1f + 0.9f;

			// The left arrow is drawn only after the first page, and the right arrow only before
			// the last page.
			if( getCurrentPage() > 1 )
			{
				Vector2 _v2LeftButtonPosition = new Vector2(mRect.xMin + mfArrowsOffset, (mRect.yMin + mRect.yMax) * 0.5f);
				Vector2 _v2vArrowSize = new Vector2(mvArrowSize.x * _fLerpValue, mvArrowSize.y * _fLerpValue);
				Rect _rArrowRect = new Rect(_v2LeftButtonPosition.x - _v2vArrowSize.x * 0.5f, _v2LeftButtonPosition.y - _v2vArrowSize.y * 0.5f, _v2vArrowSize.x, _v2vArrowSize.y);
				if (PlatformUtility.GUI_Button ( _rArrowRect, "", mrLeftButtonStyle)) {				
					// With the flag false the click only plays the sound. With it true, the click
					// starts an animated move to the adjacent page.
					if(bTriggerThePageChangeEvent && _iCurrentPageIndex > 0)
						SetNextPage ( _iCurrentPageIndex - 1 );
					 AudioManager.Instance.PlayEffect("ButtonSelect");
				}
			}
			if (getCurrentPage() < miTotalPages) 
			{
				Vector2 _v2RightButtonPosition = new Vector2(mRect.xMax - mfArrowsOffset, (mRect.yMin + mRect.yMax) * 0.5f);
				Vector2 _v2vArrowSize = new Vector2(mvArrowSize.x * _fLerpValue, mvArrowSize.y * _fLerpValue);
				Rect _rArrowRect = new Rect(_v2RightButtonPosition.x - _v2vArrowSize.x * 0.5f, _v2RightButtonPosition.y - _v2vArrowSize.y * 0.5f, _v2vArrowSize.x, _v2vArrowSize.y);
				if (PlatformUtility.GUI_Button (_rArrowRect, "", mrRightButtonStyle)) {
					if(bTriggerThePageChangeEvent && _iCurrentPageIndex < miTotalPages - 1)	
						SetNextPage ( _iCurrentPageIndex + 1 );
					 AudioManager.Instance.PlayEffect("ButtonSelect");
				}
			}
			
		}
	}
	#endregion
}


public abstract class UIVerticalScrollLayer : UIScrollWidget, IUILayer
{
	public UIVerticalScrollLayer(Rect _rect, int _iTotalPages, int _offDistance) 
		: base (_rect, _iTotalPages, _offDistance)
	{
		mLayerID = 0;
		// Switches all the base class logic to the y axis. No arrows are drawn for vertical
		// scrolling.
		mbVerticalscroll = true;
	}

	#region implement of IUILayer
	public virtual void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		
	}
	
	public virtual void OnDraw()
	{
	}
	
	
	
    public override void OnProcess()
    {
        base.OnProcess();
    }
	
	public override void OnDestroy()
	{
		base.OnDestroy ();
	}
	#endregion

}

// This type of screen can be destroyed from outside
public abstract class UIHorizontalScrollScreen : UIScrollWidget , IUIScreen
{
	
	public UIHorizontalScrollScreen(Rect _rect, int _iTotalPages, int _offDistance) 
		: base (_rect, _iTotalPages, _offDistance)
	{
		mLayerID = 0;
	}

	public event EventHandler HandleScreenClose;
	
	public virtual void Destroy()
	{
		if( HandleScreenClose != null )
		{
			// Subscribers receive a null sender. Every handler is then removed, so a second
			// Destroy raises nothing.
			HandleScreenClose.Invoke( null , new EventArgs() );
			Delegate[] delArray = HandleScreenClose.GetInvocationList();
			
			foreach (Delegate d in delArray)
			{
				HandleScreenClose -= (d as EventHandler);
			}
		}
			
	}
	
	public virtual void GUI_DrawScreen(Vector2 v2Offset)
	{
		
	}
	
	public override void OnProcess()
	{
		base.OnProcess();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
}
