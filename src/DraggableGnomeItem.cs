/*
 * Draws a gnome icon that follows a touch drag and snaps back when the touch ends. The constructor
 * registers the item with TouchEventManager, which then delivers press, hold and release calls.
 * Press records the start point, each hold stores the distance moved from it, and OnDraw adds that
 * distance, scaled through PlatformUtility, to the layout position. Release zeroes both vectors,
 * so the next draw puts the icon back in its slot.
 */
using UnityEngine;

public class DraggableGnomeItem : UILayer
{
	public int gnomeId=-1;
	
	public Texture2D gnomeTexture;
	public string sGnomeName;
	
	/// <summary>
	/// Layout rectangle relative to the parent; OnDraw adds the parent's position to it each frame
	/// and keeps its size.
	/// </summary>
	private Rect mlRect;
	
	private Vector2 v2LocalOffset = new Vector2(0, 0);
	private Vector2 v2StartPosition = new Vector2(0, 0);

	public DraggableGnomeItem(Rect rect, int gnomeId)
	{
		mlRect = rect;
		this.gnomeId = gnomeId;
		
		TouchEventManager.GetInstance().AddObserver(this);
	}
	
	public event System.EventHandler TouchReleaseHandle;
	
	public int GnomeId
	{
		set
		{
			this.gnomeId = value;
			string sTextureName = string.Empty;
			this.gnomeTexture = PlatformUtility.ResourceLoadForPlatform(sTextureName) as Texture2D;
			if (this.gnomeTexture == null)
			{
				DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Texture for gnome is bad: " + sTextureName);
			}
			this.sGnomeName ="Gnome";
		}
	}
	
	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		float fX = parentRect.x + mlRect.x + PlatformUtility.OriginWidthOnScreen( v2LocalOffset.x );
		float fY = parentRect.y + mlRect.y + PlatformUtility.OriginHeightOnScreen( v2LocalOffset.y );
		// Past 768 on x nothing is drawn, and mRect keeps its value from the last frame that was
		// drawn.
		if( fX > 768 )
		{
			return;	
		}
		mRect = new Rect(fX, fY, mlRect.width, mlRect.height);
		if( gnomeTexture != null )
		{
			PlatformUtility.GUI_DrawTexture( mRect, gnomeTexture );
		}
	}

	public override void OnProcess()
	{
		
	}
	
	public override void OnTouchPressed(Vector2 aTouchPosition)
	{
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Debug -- OnTouchPressed(drag: " + gnomeId + "):" + aTouchPosition);
		v2StartPosition = aTouchPosition;
	}
	
	public override void OnTouchHold(Vector2 aTouchPosition)
	{
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Debug -- OnTouchHold(drag: " + gnomeId + "):" + aTouchPosition);
		v2LocalOffset = aTouchPosition - v2StartPosition;
	}
	
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Debug -- OnTouchReleased(drag: " + gnomeId + "):" + aTouchPosition);
		v2StartPosition = new Vector2(0, 0);
		v2LocalOffset = new Vector2(0, 0);
	}
	
	public override void OnDestroy()
	{
		gnomeTexture = null;
		
		base.OnDestroy();
	}
}
