/*
 * Shows a full-screen modal hint dialog: a dark overlay, a centered panel with a close button, and
 * one HUDHintItem page per id passed in, which the player scrolls through horizontally. The
 * constructor lays out the panel and pages, registers with TouchEventManager, opens a
 * PlatformUtility draw group and starts a one-second fade-in. Each frame, OnProcess advances the
 * fade state and passes processing to the pages and the scroll base. OnDraw closes that draw group
 * while it draws and reopens it afterwards. Closing starts a fade-out, after which
 * CancelHintDialog is raised, the group is ended and the touch observer removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDHintLayer : UIHorizontalScrollLayer
{
	private enum E_STATE_HINT 
	{
		E_STATE_FADEIN,
		E_STATE_NORMAL,
		E_STATE_FADEOUT
	};

	
	private const float kfBoardWidth = 15f;
	/// <summary>
	/// Duration in seconds of both the fade-in and the fade-out.
	/// </summary>
	private const float kaFadeoutTimer = 1f;
	/// <summary>
	/// Factor by which the close button's touch area is enlarged around its centre.
	/// </summary>
	private const float kfTouchableScale = 2f;
	private const float kRectBorder = 20f;
	/// <summary>
	/// Inset applied to each side of the layer rect before the scroll arrows are drawn.
	/// </summary>
	private const float kfArrowMargin = 80f;

	/// <summary>
	/// The panel is centred on a 768x1024 canvas, so the default 660x580 panel sits at (54, 222).
	/// </summary>
	private Vector2 kPlankSize = new Vector2(660, 580f);
	/// <summary>
	/// Not read-only: Init may overwrite this size when the inset panel is narrower than it.
	/// </summary>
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
	/// <summary>
	/// Realtime at which the current fade began; both fade formulas measure elapsed time from it.
	/// </summary>
	private float mfAnimationTimer;

	private Vector2 kTouchButtonScale = new Vector2 (2f, 5f);

	/** 
	 * Multi-Effect BuyButton variables
	 */
	private Rect mrTitleTextRect;
	private Vector2 titleSize;
	private Color textColor = new Color(117f/255f, 26f/255f, 0f);
	private Rect mrTitleTextRect2;
	private GUIStyle _refButtonStyle;
	/// <summary>
	/// Built lazily on first access because GUI.skin is only available inside GUI calls. Its first
	/// access also measures msTitle and computes both title rects from the current mlRect.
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
				// Same as mrTitleTextRect but shifted up and left by one pixel.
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
	/// While true, OnDraw ends the draw group before drawing and reopens it afterwards. It is
	/// cleared once the fade-out finishes.
	/// </summary>
	private bool mbDisableOtherDrawloop = true;


	private GUIStyle _mrButtonStyle;
	private GUIStyle mrButtonStyle
	{
		get
		{
			if( _mrButtonStyle == null )
			{
				_mrButtonStyle = new GUIStyle( GUI.skin.GetStyle("Button") );
				_mrButtonStyle.normal.background = ResourceManager.Instance.ArrowFlashyTexture;
				_mrButtonStyle.active.background = ResourceManager.Instance.PressedArrowFlashyTexture;
			}
			return _mrButtonStyle;
		}
	}

	private GUIStyle _mrLeftButtonStyle;
	private GUIStyle mrLeftButtonStyle
	{
		get
		{
			if( _mrLeftButtonStyle == null )
			{
				_mrLeftButtonStyle = new GUIStyle( GUI.skin.GetStyle("Button") );
				_mrLeftButtonStyle.normal.background = ResourceManager.Instance.ArrowLeftFlashyTexture;
				_mrLeftButtonStyle.active.background = ResourceManager.Instance.PressedArrowLeftFlashyTexture;
			}
			return _mrLeftButtonStyle;
		}
	}

	/// <summary>
	/// One page per hint id, laid out side by side and offset by the current scroll page.
	/// </summary>
	private List<UILayer> mArrayHintItems = new List<UILayer>();

    public event System.EventHandler CancelHintDialog;

	/// <summary>
	/// The base scroll layer covers the full 768x1024 canvas with zero initial values.
	/// </summary>
	public HUDHintLayer( string _title, int[] items )
		:base(new Rect(0, 0, 768f, 1024f), 0, 0)
	{
		mBackgroundPanelTexture = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;
		
		mrFullScreenRect = new Rect(0, 0, 768f, 1024f);
		mRect = mrFullScreenRect;
		mLayerID = 5;
		
		msTitle = _title;
		
		// A single semi-transparent dark pixel, stretched over the whole screen to dim what lies
		// behind.
		mOverlayTexture = new Texture2D(1, 1);
		mOverlayTexture.SetPixel(0, 0, new Color(0.1f, 0.1f, 0.1f, 0.9f));
		mOverlayTexture.Apply();
		
		mlRect = new Rect((768f - kPlankSize.x) / 2,
		                  (1024f - kPlankSize.y) / 2,
		                  kPlankSize.x,
		                  kPlankSize.y);
		// Init must run after mlRect is set, because page positions are derived from it.
		Init( items );
		
		mrCloseButtonRect = new Rect( mlRect.x + mlRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x,
		                              mlRect.y + CancelBtnOffset.y,
		                              ResourceManager.kCancelButtonTextureWidth,
		                              ResourceManager.kCancelButtonTextureHeight);
		// Doubles the close button around its centre. For a w-by-h button, x moves left by w/2 and
		// the width becomes 2w.
		mrCloseButtonTouchableRect = new Rect(mrCloseButtonRect.x + mrCloseButtonRect.width / 2f - mrCloseButtonRect.width * kfTouchableScale / 2f,
		                                      mrCloseButtonRect.y + mrCloseButtonRect.height / 2f - mrCloseButtonRect.height * kfTouchableScale / 2f,
		                                      mrCloseButtonRect.width * kfTouchableScale,
		                                      mrCloseButtonRect.height * kfTouchableScale);
		
		TouchEventManager.GetInstance().AddObserver(this);

		mbDisableOtherDrawloop = true;
		// This group stays open between frames. OnDraw ends it around its own drawing and reopens
		// it.
		PlatformUtility.BeginDrawGroup( true );
		
		mfAnimationTimer = Time.realtimeSinceStartup;
		meState = E_STATE_HINT.E_STATE_FADEIN;
	}
	
	/**
	 * Initialize 
	 */
	void Init( int[] items )
	{
		// Content area is the panel inset by 20 on the left and narrowed by 40, so 620 wide with
		// the default panel.
		Rect rect = mlRect;
        rect.x = mlRect.x + kRectBorder;
        rect.width = mlRect.width - 40;
        if (rect.width < kTutorialItemSize.x)
        {
            float ratio = kTutorialItemSize.y / kTutorialItemSize.x;
            kTutorialItemSize.x = rect.width;
            kTutorialItemSize.y *= ratio;
        }

        // With defaults, 620 is not below 560, so items stay 560x420 and xOffset is (620-560)/2 =
        // 30.
        float xOffset = (rect.width - kTutorialItemSize.x) / 2;
		for( int i = 0; i < items.Length; i ++ )
		{
            // Page i starts one panel width further right. Page 1's item therefore sits at x = 30
            // + 660 = 690, and every item is centred vertically at y = (580-420)/2 = 80.
            UILayer layer = new HUDHintItem(new Rect(xOffset + i * mlRect.width, (mlRect.height - kTutorialItemSize.y) / 2, kTutorialItemSize.x, kTutorialItemSize.y), items[ i ]);
			mArrayHintItems.Add( layer );
		}

        // One scroll page equals one panel width, and each id gives one page. With zero or one id,
        // scrolling is switched off.
        offDistance = (int)mlRect.width;
        miTotalPages = items.Length;
        if (miTotalPages <= 1)
        {
            EnableScrolling(false);
        }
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

		// In fade-out these backgrounds go through the non-graphical path below instead, after the
		// faded colour is applied.
		if( meState != E_STATE_HINT.E_STATE_FADEOUT )
		{
			PlatformUtility.GUI_DrawTexture( mRect, mOverlayTexture );
			PlatformUtility.GUI_DrawTexture( mlRect, mBackgroundPanelTexture );
			PlatformUtility.GUI_DrawTexture( mrCloseButtonRect, ResourceManager.Instance.CancelButtonTexture );
		}
		
		Color SavedColor = GUI.color;
		/** Animation */
		if( meState == E_STATE_HINT.E_STATE_FADEIN )
		{
			mfColorRef.r = SavedColor.r;
			mfColorRef.g = SavedColor.g;
			mfColorRef.b = SavedColor.b;
			// Mathf.Lerp clamps its factor, so alpha grows from 0 to 1. For example, 0.25 s after
			// the start it is 0.25, and it stays at 1 past one second.
			mfColorRef.a = Mathf.Lerp( 0f, 1f, ( Time.realtimeSinceStartup - mfAnimationTimer ) / kaFadeoutTimer );
			GUI.color = mfColorRef;
		}
		else if( meState == E_STATE_HINT.E_STATE_FADEOUT )
		{
			mfColorRef.r = SavedColor.r;
			mfColorRef.g = SavedColor.g;
			mfColorRef.b = SavedColor.b;
			// Remaining time over duration: 0.25 s into the fade-out gives 0.75, reaching 0 after
			// one second.
			mfColorRef.a = Mathf.Lerp( 0f, 1f, (kaFadeoutTimer - ( Time.realtimeSinceStartup - mfAnimationTimer )) / kaFadeoutTimer );
			GUI.color = mfColorRef;
			
			PlatformUtility.GUI_NonGraphicalDrawTexture( mRect, mOverlayTexture );
			PlatformUtility.GUI_NonGraphicalDrawTexture( mlRect, mBackgroundPanelTexture );
			PlatformUtility.GUI_NonGraphicalDrawTexture( mrCloseButtonRect, ResourceManager.Instance.CancelButtonTexture );
		}

        mTempRect = mlRect;
        mTempRect.x = mlRect.x + kRectBorder;
        mTempRect.width = mlRect.width - 40;
        // Pages are drawn inside the inset content rect, so a page scrolled outside it is clipped.
        GUI.BeginGroup(PlatformUtility.GetPlatformRect(mTempRect));
		{
			foreach( UILayer layer in mArrayHintItems )
			{
				layer.OnDraw( mTempRect, getCurrentPageOffset() );
			}
		}
		GUI.EndGroup();
		
		if( meState != E_STATE_HINT.E_STATE_FADEOUT )
		{
			// Either a tap on the enlarged close area or, on Android, releasing the back (Escape)
			// key starts the fade-out.
			if( PlatformUtility.GUI_Button( mrCloseButtonTouchableRect, string.Empty )
			    || (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)) ) 
			{
				AudioManager.Instance.PlayEffect( "ButtonCancel" );
				// The timer restarts so the fade-out measures from the moment of closing.
				mfAnimationTimer = Time.realtimeSinceStartup;
				meState = E_STATE_HINT.E_STATE_FADEOUT;
			}
		}

        #region Draw Plvel Arrows
        Rect originalRect = mRect;

        // The arrows are drawn against a copy of the layer rect narrowed by 80 on each side; mRect
        // is restored straight after.
        mRect.x += kfArrowMargin;
        mRect.width -= kfArrowMargin * 2;
        DrawScrollingArrows();
        mRect = originalRect;
        // Restored only after the arrows, so pages and arrows both take the faded alpha.
        GUI.color = SavedColor;

		#endregion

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
		if( meState == E_STATE_HINT.E_STATE_FADEIN )
		{
			// After one second of fade-in, the dialog becomes fully interactive.
			if( Time.realtimeSinceStartup - mfAnimationTimer > kaFadeoutTimer )
			{
				meState = E_STATE_HINT.E_STATE_NORMAL;
			}
		}
		else if( meState == E_STATE_HINT.E_STATE_FADEOUT )
		{
			if( Time.realtimeSinceStartup - mfAnimationTimer > kaFadeoutTimer )
			{
				if( CancelHintDialog != null )
				{
					// Once the fade-out has run for a second, listeners are told the dialog
					// closed, the draw group is ended and touch observing stops.
					CancelHintDialog( this, new System.EventArgs() );
				}
				
				PlatformUtility.EndDrawGroup();
				mbDisableOtherDrawloop = false;
				TouchEventManager.GetInstance().RemoveObserver(this);
			}
			// During fade-out neither the pages nor the base scrolling are processed.
			return ;
		}

        foreach (UILayer layer in mArrayHintItems)
        {
            layer.OnProcess();
        }
        base.OnProcess();
    }
	
	public override void OnDestroy()
	{
		mBackgroundPanelTexture = null;

		if( mOverlayTexture != null )
		{
			// The overlay texture was created in code, so it is destroyed explicitly. The
			// background texture is a loaded resource and is only dereferenced.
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
