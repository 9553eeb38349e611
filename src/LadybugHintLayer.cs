/*
 * Shows the same kind of modal hint panel with a dimmed overlay, close button and one HUDHintItem
 * per id, but the pages are laid out without scroll offsets. A single timestamp drives both fades:
 * it holds the fade-in start time and, once closing begins, the fade-out end time. OnProcess moves
 * through fade-in, normal and fade-out states, and raises EndInfoLayer when the fade-out end time
 * is reached. OnDraw closes and reopens the PlatformUtility draw group opened by the constructor,
 * as long as that group is still active.
 */
using UnityEngine;
using System.Collections.Generic;

public class LadybugHintLayer : UILayer, IUILayer, IUIInfoLayer
{
	private enum E_STATE_HINT 
	{
		E_STATE_FADEIN,
		E_STATE_NORMAL,
		E_STATE_FADEOUT
	};

	
	private const float kfBoardWidth = 15f;
	/// <summary>
	/// Duration in seconds of each fade.
	/// </summary>
	private const float kaFadeoutTimer = 1f;
	private const float kfTouchableScale = 2f;
	private const float kRectBorder = 20f;

	/// <summary>
	/// On the 768x1024 canvas the default 660x580 panel is placed at (54, 222).
	/// </summary>
	private Vector2 kPlankSize = new Vector2(660, 580f);
	private Vector2 kTutorialItemSize = new Vector2(560f, 420f);

	/**
	 * Variables
	 */

	private Texture2D mOverlayTexture;
	private Texture2D mBackgroundPanelTexture;
	private Rect mlRect;
	private Rect mrFullScreenRect;
	
	private string msTitle;
	
	private E_STATE_HINT meState = E_STATE_HINT.E_STATE_NORMAL;
	private Rect mrLeftArrowRect;
	private Rect mrRightArrowRect;
	/// <summary>
	/// In fade-in this is the time the fade began. After closing it is the time the fade-out ends,
	/// one second later.
	/// </summary>
	private float mfDuration;

	/// <summary>
	/// Horizontal and vertical factors used to enlarge the arrow touch areas around their centres.
	/// </summary>
	private Vector2 kTouchButtonScale = new Vector2 (2f, 5f);
	private Rect mrLeftArrowTouchRect;
	private Rect mrRightArrowTouchRect;

	/** 
	 * Multi-Effect BuyButton variables
	 */
	private Rect mrTitleTextRect;
	private Vector2 titleSize;
	private Color textColor = new Color(117f/255f, 26f/255f, 0f);
	private Rect mrTitleTextRect2;
	private GUIStyle _refButtonStyle;
	/// <summary>
	/// Built lazily on first access, because GUI.skin needs a GUI context. That first access also
	/// measures msTitle and computes both title rects from mlRect.
	/// </summary>
	private GUIStyle mrefButtonStyle
	{
		get 
		{
			if (_refButtonStyle == null) {
				_refButtonStyle = new GUIStyle (GUI.skin.GetStyle ("BuyButtonStyle"));
				_refButtonStyle.font = PlatformUtility.LoadFont (10, 16, 40);
				_refButtonStyle.normal.background = null;
				_refButtonStyle.normal.textColor = textColor;
								
				titleSize = _refButtonStyle.CalcSize (new GUIContent (msTitle));
				PlatformUtility.GetOriginScreenVector (ref titleSize);
				mrTitleTextRect = new Rect (mlRect.x, mlRect.y + CancelBtnOffset.y + ResourceManager.kCancelButtonTextureHeight / 2f - titleSize.y / 2f, mlRect.width, titleSize.y);
				// Duplicate title rect shifted one pixel up and left.
				mrTitleTextRect2 = new Rect (mlRect.x - 1f, mlRect.y  + CancelBtnOffset.y + ResourceManager.kCancelButtonTextureHeight / 2f - titleSize.y / 2f - 1f, mlRect.width, titleSize.y);
			}
			return _refButtonStyle;
		}
	}
	
	private Vector2 CancelBtnOffset = new Vector2 (-30f, 20f);
	private Vector2 TitleTextOffset = new Vector2 (-30f, 20f);
	private Rect mrCloseButtonRect;
	private Rect mrCloseButtonTouchableRect;
	private Color mfColorRef = Color.white;
	private Rect mTempRect;
	/// <summary>
	/// While true, OnDraw ends the constructor's draw group before drawing and reopens it
	/// afterwards.
	/// </summary>
	private bool mbDisableOtherDrawloop = true;
	
	private List<UILayer> mArrayHintItems = new List<UILayer>();
	
	/// <summary>
	/// Raised by OnProcess once the fade-out end time has passed.
	/// </summary>
	public event System.EventHandler EndInfoLayer;
    public event System.EventHandler CancelHintDialog;
	
	/// <summary>
	/// Sets the panel, close button and pages, registers for touches, opens a draw group and starts
	/// the fade-in.
	/// </summary>
	public LadybugHintLayer( string _title, int[] items )
	{
		mBackgroundPanelTexture = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;
		
		mrFullScreenRect = new Rect(0, 0, 768f, 1024f);
		mRect = mrFullScreenRect;
		mLayerID = 5;
		
		msTitle = _title;
		
		// One dark, 90%-opaque pixel, stretched across the screen as the dim backdrop.
		mOverlayTexture = new Texture2D(1, 1);
		mOverlayTexture.SetPixel(0, 0, new Color(0.1f, 0.1f, 0.1f, 0.9f));
		mOverlayTexture.Apply();
		
		mlRect = new Rect((768f - kPlankSize.x) / 2,
		                  (1024f - kPlankSize.y) / 2,
		                  kPlankSize.x,
		                  kPlankSize.y);
		Init( items );
		
		mrCloseButtonRect = new Rect( mlRect.x + mlRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x,
		                              mlRect.y + CancelBtnOffset.y,
		                              ResourceManager.kCancelButtonTextureWidth,
		                              ResourceManager.kCancelButtonTextureHeight);
		// Close touch area is twice the button size in each direction, centred on the button.
		mrCloseButtonTouchableRect = new Rect(mrCloseButtonRect.x + mrCloseButtonRect.width / 2f - mrCloseButtonRect.width * kfTouchableScale / 2f,
		                                      mrCloseButtonRect.y + mrCloseButtonRect.height / 2f - mrCloseButtonRect.height * kfTouchableScale / 2f,
		                                      mrCloseButtonRect.width * kfTouchableScale,
		                                      mrCloseButtonRect.height * kfTouchableScale);
		
		TouchEventManager.GetInstance().AddObserver(this);

		mbDisableOtherDrawloop = true;
		PlatformUtility.BeginDrawGroup( true );
		
		mfDuration = Time.realtimeSinceStartup;
		meState = E_STATE_HINT.E_STATE_FADEIN;
	}
	
	/**
	 * Initialize 
	 */
	void Init( int[] items )
	{
		Rect rect = mlRect;
		rect.x = mlRect.x + kRectBorder;
		rect.width = mlRect.width - 40;
		
		// Works on a copy, so the field keeps its default size across instances.
		Vector2 itemSize = kTutorialItemSize;
		if( rect.width < kTutorialItemSize.x ) 
		{
			float ratio = kTutorialItemSize.y / kTutorialItemSize.x;
			itemSize.x = rect.width;
			itemSize.y *= ratio;
		}
		
		// With defaults the content width is 620, so items stay 560x420 and are centred at xOffset
		// 30, y 80.
		float xOffset = (rect.width - itemSize.x) / 2;
		for( int i = 0; i < items.Length; i ++ )
		{
			// Each later page starts one panel width (660) further right. Since OnDraw passes a
			// zero offset, only the first page falls inside the content group.
			UILayer layer = new HUDHintItem( new Rect( xOffset + i * mlRect.width, (mlRect.height - itemSize.y) / 2, itemSize.x, itemSize.y ), items[ i ] );
			mArrayHintItems.Add( layer );
		}
		
		// Arrows are 22x30 and vertically centred on the panel. The left one is at x = 54 - 44 =
		// 10, y = 222 + 290 - 15 = 497; the right one is at x = 54 + 660 + 22 = 736.
		mrLeftArrowRect = new Rect( mlRect.x - 44f, mlRect.y + mlRect.height / 2 - kfBoardWidth, 22f, 30f );
		mrRightArrowRect = new Rect( mlRect.x + mlRect.width + 22f, mlRect.y + mlRect.height / 2 - kfBoardWidth, 22f, 30f );
		
		// Scaled by (2, 5) around the centre, so the left touch rect is at (-1, 437) and measures
		// 44x150.
		mrLeftArrowTouchRect = new Rect(mrLeftArrowRect.x + mrLeftArrowRect.width / 2f - mrLeftArrowRect.width * kTouchButtonScale.x / 2f,
		                                mrLeftArrowRect.y + mrLeftArrowRect.height / 2f - mrLeftArrowRect.height * kTouchButtonScale.y / 2f,
		                                mrLeftArrowRect.width * kTouchButtonScale.x,
		                                mrLeftArrowRect.height * kTouchButtonScale.y );
		mrRightArrowTouchRect = new Rect(mrRightArrowRect.x + mrRightArrowRect.width / 2f - mrRightArrowRect.width * kTouchButtonScale.x / 2f,
		                                 mrRightArrowRect.y + mrRightArrowRect.height / 2f - mrRightArrowRect.height * kTouchButtonScale.y / 2f,
		                                 mrRightArrowRect.width * kTouchButtonScale.x,
		                                 mrRightArrowRect.height * kTouchButtonScale.y );
	}

	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{		
		/**
		 * Reset the PlatformUtility to default
		 */
		if( mbDisableOtherDrawloop )
		{
			PlatformUtility.EndDrawGroup();
		}

		// These are drawn opaque except in fade-out, where they go through the non-graphical path
		// after the faded colour is set.
		if( meState != E_STATE_HINT.E_STATE_FADEOUT )
		{
			PlatformUtility.GUI_DrawTexture( mRect, mOverlayTexture );
			PlatformUtility.GUI_DrawTexture( mlRect, mBackgroundPanelTexture );
			PlatformUtility.GUI_DrawTexture( mrCloseButtonRect, ResourceManager.Instance.CancelButtonTexture );
		}
		
		Color SavedColor = GUI.color;
		/** Animation */
		if( meState != E_STATE_HINT.E_STATE_NORMAL )
		{
			if( meState == E_STATE_HINT.E_STATE_FADEIN )
			{
				// Linear, unclamped ramp: 0.5 s after the start gives alpha 0.5.
				mfColorRef.a = (Time.realtimeSinceStartup - mfDuration) / kaFadeoutTimer;
			}
			else if( meState == E_STATE_HINT.E_STATE_FADEOUT )
			{
				// Time left until the fade-out end: with 0.25 s remaining, alpha is 0.25.
				mfColorRef.a = (mfDuration - Time.realtimeSinceStartup) / kaFadeoutTimer;
			}
			mfColorRef.r = SavedColor.r;
			mfColorRef.g = SavedColor.g;
			mfColorRef.b = SavedColor.b;
			GUI.color = mfColorRef;
		}
		
		if( meState == E_STATE_HINT.E_STATE_FADEOUT )
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture( mRect, mOverlayTexture );
			PlatformUtility.GUI_NonGraphicalDrawTexture( mlRect, mBackgroundPanelTexture );
			PlatformUtility.GUI_NonGraphicalDrawTexture( mrCloseButtonRect, ResourceManager.Instance.CancelButtonTexture );
		}

		mTempRect = mlRect;
		mTempRect.x = mlRect.x + kRectBorder;
		mTempRect.width = mlRect.width - 40;
		GUI.BeginGroup( PlatformUtility.GetPlatformRect( mTempRect )); 
		{
			foreach( UILayer layer in mArrayHintItems )
			{
				// Pages are drawn with no scroll offset, clipped to the inset content rect.
				layer.OnDraw( mTempRect, new Vector2(0, 0) );
			}
		}
		GUI.EndGroup();
		
		if( meState != E_STATE_HINT.E_STATE_FADEOUT )
		{
			if( PlatformUtility.GUI_Button( mrCloseButtonTouchableRect, string.Empty )
			    || (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)) ) 
			{
				AudioManager.Instance.PlayEffect( "ButtonCancel" );
				// Stores the end time, not the start time, so both the alpha formula and OnProcess
				// count down to it.
				mfDuration = Time.realtimeSinceStartup + kaFadeoutTimer;
				meState = E_STATE_HINT.E_STATE_FADEOUT;
			}
		}

		// Restores the colour the caller had before the fades changed it.
		GUI.color = SavedColor;

		/**
		 * Reset to default PlatformUtility
		 */
		if( mbDisableOtherDrawloop )
		{
			PlatformUtility.BeginDrawGroup( true );
		}
	}
	
	public override void OnProcess()
	{
		switch( meState )
		{
		case E_STATE_HINT.E_STATE_FADEIN:
			if( Time.realtimeSinceStartup - mfDuration < kaFadeoutTimer )
			{
				/* Fade in */
			}
			else
			{
				meState = E_STATE_HINT.E_STATE_NORMAL;
				// After the fade-in second passes, the layer becomes normal and registers with
				// TouchEventManager.
				TouchEventManager.GetInstance().AddObserver(this);
			}
			break;
		case E_STATE_HINT.E_STATE_FADEOUT:
			float t = (mfDuration - Time.realtimeSinceStartup) / kaFadeoutTimer;
			t *= t * t;
			// When the stored end time is reached, listeners are notified, the draw group is
			// ended, redraw toggling stops and the touch observer is removed.
			if( mfDuration - Time.realtimeSinceStartup <= 0 )
			{
				if( EndInfoLayer != null )
				{
					EndInfoLayer( this, new System.EventArgs() );
				}
				
				PlatformUtility.EndDrawGroup();
				mbDisableOtherDrawloop = false;
				TouchEventManager.GetInstance().RemoveObserver(this);
			}
			break;
		default:
			break;
		}
		
		// Unlike the scroll version, the base layer is processed in every state, including
		// fade-out.
		base.OnProcess();
	}
	
	public override void OnDestroy()
	{
		mBackgroundPanelTexture = null;

		if( mOverlayTexture != null )
		{
			// The overlay was created with new Texture2D, so it is destroyed here; the loaded
			// background is only released.
			Object.Destroy( mOverlayTexture );
			mOverlayTexture = null;
		}
		
		foreach( UILayer layer in mArrayHintItems )
		{
			layer.OnDestroy();
		}
		mArrayHintItems.Clear();
		_refButtonStyle = null;
		
		base.OnDestroy();
	}

	protected Rect GetMlRect() { return mlRect; }
}
