/*
 * Animates one coin texture flying from the centre of one rect to the centre of another over one
 * second, growing as it goes. The constructor fixes the start, the end and a curve control point,
 * and records the real-time start. OnProcess moves the position along a quadratic curve each
 * frame, and OnDraw sizes and draws the texture around that position. Once the second has passed,
 * OnProcess broadcasts MONEY_ANIMATION_DONE_EVENT and clears mbNeedDraw, which stops both methods
 * for good.
 */
using System;
using UnityEngine;

//The star will show from start rect and move to end rect
public class FlyingCoinLayer : UILayer
{
	//The time it cosume is fix for animation
	private const float kTimeForCoinToAnimating = 1f;
	private Rect mlRect;
	
	private float mfStarupTimer;
	
	public event EventHandler StarRollingToTheEnd;
	
	private Vector2 mv2StartPosition = new Vector2();
	private Vector2 mv2EndPosition = new Vector2();
	private Vector2 mv2DragingPosition = new Vector2();
	private Vector2 mv2CurrentPosition = new Vector2();
	
	private float mfScale = 1f;
	private float mfFixedScale = 1f;
	
	private bool mbNeedDraw = true;
	
	public FlyingCoinLayer(Rect _startRect, Rect _endRect, float _initSize, float _endSize)
	{
		mlRect = _startRect;
		mRect = _startRect;
		this.mv2StartPosition.x = _startRect.x + _startRect.width/2;
		this.mv2StartPosition.y = _startRect.y + _startRect.height/2;
		this.mv2EndPosition.x = _endRect.x + _endRect.width/2;
		this.mv2EndPosition.y = _endRect.y + _endRect.height/2;
		// The control point takes the start's x and the end's y, so the coin leaves moving
		// vertically and arrives moving horizontally.
		this.mv2DragingPosition.x = this.mv2StartPosition.x;
		this.mv2DragingPosition.y = this.mv2EndPosition.y;
		DebugLogger.DEBUG_INFO("this star start from :" + mv2StartPosition.ToString() + " to: " + mv2EndPosition.ToString());
		mfStarupTimer = Time.realtimeSinceStartup;
		// OnDraw adds this ratio to a base of 1. With sizes 32 and 16 the ratio is 0.5, so the
		// coin grows from 1x to 1.5x its start width.
		this.mfFixedScale = _endSize / _initSize;
		mfScale = mfFixedScale;
		this.mbNeedDraw = true;
	}
	
	public override void OnDraw()
	{
		if(!this.mbNeedDraw)
		{
			return;
		}

		// Real time is used, so Time.timeScale does not stretch or freeze the one-second flight.
		float _fPercentage = (Time.realtimeSinceStartup - mfStarupTimer) / kTimeForCoinToAnimating; 
		mfScale = 1f + _fPercentage * mfFixedScale;
		mRect.width = mlRect.width * mfScale;
		mRect.height = mlRect.width * mfScale;
		
		
		
		mRect.x = mv2CurrentPosition.x - mRect.width/2;
		mRect.y = mv2CurrentPosition.y - mRect.height/2;
		
		PlatformUtility.GUI_NonGraphicalDrawTexture( mRect, ResourceManager.Instance.GnomeroTexture );
	}
	
	public override void OnProcess()
	{
		if(!this.mbNeedDraw)
		{
			return;
		}
		
		float _fPercentage = (Time.realtimeSinceStartup - mfStarupTimer) / kTimeForCoinToAnimating; 
		if(_fPercentage >= 1f)
		{
			EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_ANIMATION_DONE_EVENT);
			this.mbNeedDraw = false;
		}
		else
		{
			// Quadratic curve: with start (0,0), end (100,100) and control (0,100), the value 0.5
			// gives (0.25*0 + 0.5*0 + 0.25*100, 0.25*0 + 0.5*100 + 0.25*100) = (25,75).
			mv2CurrentPosition.x = (1 - _fPercentage) * (1 - _fPercentage) * mv2StartPosition.x + 2 * ( 1 - _fPercentage) * _fPercentage * mv2DragingPosition.x +
							_fPercentage * _fPercentage * mv2EndPosition.x;
			mv2CurrentPosition.y = (1 - _fPercentage) * (1 - _fPercentage) * mv2StartPosition.y + 2 * ( 1 - _fPercentage) * _fPercentage * mv2DragingPosition.y +
							_fPercentage * _fPercentage * mv2EndPosition.y;
		}
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

}
