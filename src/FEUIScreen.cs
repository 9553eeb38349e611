/*
 * Builds and runs the front-end info screens (about, credits and tutorial). UILayerFactory maps an
 * E_UI_STATES value to a cached title string and a matching CommonFEUILayer subclass. The about
 * and credit screens draw a centred background with a scrolling UITextField on top, and show
 * arrows when more text lies above or below. UITextField registers with TouchEventManager when it
 * is constructed and unregisters in OnDestroy. It clamps drag offsets in UpdatePageVertically and,
 * while no finger is down, can advance the offset itself in OnProcess. The screens forward
 * OnProcess and OnDestroy to their text field.
 */
using System;
using UnityEngine;

/// <summary>
/// Base for the front-end screens; it stores the title passed in by the factory so callers can read
/// it back with GetTitle.
/// </summary>
public abstract class CommonFEUILayer : UILayer
{
    protected string mTitle;

    public CommonFEUILayer( string _title)
    {
        mTitle = _title;
    }

    public string GetTitle()
    {
        return mTitle;
    }
}

public class UILayerFactory
{
    /// <summary>
    /// Filled from ResourceManager in the private constructor, so these stay null until Instance is
    /// first read, and again after DestroyInstance.
    /// </summary>
    static string STR_ABOOT;
    static string STR_CREDITS;
    static string STR_TUTORIALS;
    
    private UILayerFactory()
    {
        STR_ABOOT = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_OPTION_ABOUT);
        STR_CREDITS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_OPTION_CREDIT);
        STR_TUTORIALS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_OPTION_TUTORIAL);
    }

    /// <summary>
    /// Created lazily by Instance; DestroyInstance sets it back to null, so the next access reads
    /// the strings again.
    /// </summary>
    public static UILayerFactory _sInstance = null;
    public static UILayerFactory Instance
    {
        get 
        {
            if (_sInstance == null)
            {
                _sInstance = new UILayerFactory();
            }
            return _sInstance;	
        }
    }

    /// <summary>
    /// Returns the cached title for the three supported states and string.Empty for any other
    /// state.
    /// </summary>
    public string GetStateTitle( E_UI_STATES uiState )
    {
        switch (uiState)
        {
            case E_UI_STATES.E_STATE_ABOUT_SCREEN:
                return STR_ABOOT;
            case E_UI_STATES.E_STATE_CREDIT_SCREEN:
                return STR_CREDITS;
            case E_UI_STATES.E_STATE_TUTORIALS_SCREEN:
                return STR_TUTORIALS;
            default:
            break;
        }
        return string.Empty;
    }
    /// <summary>
    /// The title is looked up before the switch, so an unsupported state still calls GetStateTitle
    /// but ends with a null layer; callers must check for null.
    /// </summary>
    public UILayer CreateInstance(E_UI_STATES uiState)
    {
        string sTitle = GetStateTitle(uiState);

        switch (uiState)
        {
            case E_UI_STATES.E_STATE_ABOUT_SCREEN:
                return new FEAboutScreen(sTitle);
            case E_UI_STATES.E_STATE_CREDIT_SCREEN:
                return new FECreditScreen(sTitle);
            case E_UI_STATES.E_STATE_TUTORIALS_SCREEN:
                return new FETutorialScreen(sTitle);
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Clears the cached titles and the singleton; a UILayerFactory reference kept elsewhere then
    /// gets null from GetStateTitle until Instance builds a new one.
    /// </summary>
    public void DestroyInstance()
    {
        STR_ABOOT = null;
        STR_CREDITS = null;
        STR_TUTORIALS = null;
        _sInstance = null;
    }
}

/// <summary>
/// Vertically scrolling block of text that can be dragged or auto-scrolled; an offset of 0 shows
/// the top of the text, and more negative offsets reveal lower lines.
/// </summary>
public class UITextField : UIVerticalScrollLayer
{
    /// <summary>
    /// Seconds without a touch before auto-scroll starts; reset on every press.
    /// </summary>
    private const float kfFirstStartTime = 5.0f;
    /// <summary>
    /// Auto-scroll rate in offset units per second of real time.
    /// </summary>
    private const float kScrollSpeed = 100.0f;
    private GUIContent msContent;
    private TextAnchor mTextAnchor;
    /// <summary>
    /// Gap kept above and below the visible band inside the parent rect; replaced by the
    /// constructor's margin argument.
    /// </summary>
    private float mfVerticalMargin = 180.0f;
    private GUIStyle _mrefTextFieldStyle;
    private float mfFirstStartTime = kfFirstStartTime;
    /// <summary>
    /// Visible band: the parent rect minus mfVerticalMargin at the top and bottom, recomputed in
    /// each OnDraw.
    /// </summary>
    private Rect mlRect;
    
    private float previousOffset;
    
    
    /// <summary>
    /// Full text block with a fixed width and a height measured from the content; its y follows the
    /// current page offset.
    /// </summary>
    private Rect lWholeContentRect;
    
    private bool mbAutoScroll;
    private float mfStartTime;
    private bool mbStartedScrolling;
    
    /// <summary>
    /// False while a finger is down, which freezes both the auto-scroll countdown and the movement.
    /// </summary>
    private bool mbNotPressAndHold = true;
    public UITextField(Rect _rect, float _margin, string _content, TextAnchor _anchor)
        :base( _rect, 1, 0)
    {
        msContent = new GUIContent(_content);
        // mTextAnchor must be set before the style is first read on the next lines, because the
        // lazily built style copies it into its alignment.
        mTextAnchor = _anchor;
        TouchEventManager.GetInstance().AddObserver(this);

        lWholeContentRect.width = 512.02563f;
        // The measured height goes through OriginHeightOnScreen, the same conversion
        // UpdatePageVertically applies to finger travel, so offsets and height share a scale.
        lWholeContentRect.height = PlatformUtility.OriginHeightOnScreen(mrefTextFieldStyle.CalcHeight(msContent, lWholeContentRect.width));
        // Scroll range used by the lower clamp; for example, a 900-high text gives (int)(902.0) =
        // 902.
        this.offDistance = (int)(lWholeContentRect.height+2.0F);
        mfVerticalMargin = _margin;
        
        this.mbAutoScroll = false;
        
        
    }
    GUIStyle mrefTextFieldStyle
    {
        get
        {
            if (_mrefTextFieldStyle == null)
            {
                _mrefTextFieldStyle = new GUIStyle(GUI.skin.GetStyle("LevelDescription"));
                _mrefTextFieldStyle.font = PlatformUtility.LoadFont(10, 16, 40);
                _mrefTextFieldStyle.alignment = mTextAnchor;
                _mrefTextFieldStyle.normal.textColor = Color.black;

            }
            return _mrefTextFieldStyle;
        }
    }
    
    /// <summary>
    /// Setting the property, to either value, also restarts the real-time reference that OnProcess
    /// measures scrolling from.
    /// </summary>
    public bool AutoScroll
    {
		set
		{
			this.mbAutoScroll = value;
			this.mbStartedScrolling = true;
			this.mfStartTime = Time.realtimeSinceStartup;
		}    	
		get
		{
			return this.mbAutoScroll;
		}
    }
    
    
    
    /// <summary>
    /// Recomputes the visible band each frame and centres the fixed-width text horizontally; for
    /// example, a 768-wide parent gives an x of about 128.
    /// </summary>
    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        mRect = parentRect;
        mlRect.x = parentRect.x;
        mlRect.y = parentRect.y + this.mfVerticalMargin;
        mlRect.width = parentRect.width;
        mlRect.height = parentRect.height - mfVerticalMargin * 2;

        lWholeContentRect.x = parentRect.width / 2 - lWholeContentRect.width / 2;
        lWholeContentRect.y = getCurrentPageOffset().y;

        // The group clips the text to the band and makes lWholeContentRect relative to the band's
        // top-left corner.
        GUI.BeginGroup(PlatformUtility.GetPlatformRect(mlRect));

        PlatformUtility.GUI_Label(lWholeContentRect, msContent, mrefTextFieldStyle);
        GUI.EndGroup();
    }

    /// <summary>
    /// True when the text is at the top, or within one unit of it.
    /// </summary>
    public bool isOnTop()
    {
        return (lWholeContentRect.y > -1);
    }
    /// <summary>
    /// True once the text's bottom edge has moved above the band's bottom: y &lt; -height + band
    /// height.
    /// </summary>
    public bool isOnBottom()
    {
        return lWholeContentRect.y < -lWholeContentRect.height+mlRect.height;
    }
   
    /// <summary>
    /// Turns the finger's vertical travel since tpStart into dragOffset, then clamps the total
    /// offset to the scroll range.
    /// </summary>
    protected override void UpdatePageVertically(Vector2 _tpCurrent, float _fDistance)
    {
        base.UpdatePageVertically(_tpCurrent, _fDistance);
        this.dragOffset = (int)PlatformUtility.OriginHeightOnScreen((_tpCurrent.y - this.tpStart.y));

        // Stops dragging past the top: the total offset may not rise above 0.
        if (this.dragOffset + this.currentOffset > 0)
        {
            this.dragOffset = -this.currentOffset;
        }

        // The lower limit lets the end of the text be pulled up to 30% of mRect's height from the
        // top; for example, offDistance 902 and height 600 give a limit of -902 + 180 = -722.
        if (this.dragOffset + this.currentOffset < this.offDistance * -1 + this.mRect.height * 0.30f)
        {
            this.dragOffset = -this.offDistance - this.currentOffset + (int)(this.mRect.height * 0.30f);
        }
		
        
        
    }

    
    /// <summary>
    /// A press resets the start delay and freezes auto-scroll until release.
    /// </summary>
    public override void OnTouchPressed( Vector2 aTouchPosition )
	{
		this.mfFirstStartTime = kfFirstStartTime;
		this.mbNotPressAndHold = false;
		base.OnTouchPressed(aTouchPosition);
	}
	
	public override void OnTouchReleased( Vector2 aTouchPosition )
	{
		this.mbNotPressAndHold = true;
		base.OnTouchReleased(aTouchPosition);
	}
	
	public override void OnProcess()
	{
		if(	this.mbNotPressAndHold )
		{		

			// The delay counts down by frame time only while no finger is held.
			this.mfFirstStartTime -= Time.deltaTime;
			
			if( this.mbAutoScroll == true )
			{
				if( this.mfFirstStartTime <= 0.0f ) 
				{
					// Moves by the real time since the previous unpressed frame times
					// kScrollSpeed. For example, 0.02 s moves 2 units, while gaps under 0.01 s
					// truncate to 0.
					this.currentOffset -= (int) (Time.realtimeSinceStartup * kScrollSpeed- mfStartTime * kScrollSpeed);
				}
			}
			// Refreshed on every unpressed frame, including during the delay, so scrolling applies
			// only one frame's elapsed time when it begins.
			this.mfStartTime = Time.realtimeSinceStartup;
		}
		int offsetForCurrentFrame = this.getOffsetForFrame();
		if ( this.mbInTransmit)
		{
			this.mfTargetOffset = this.currentOffset;
			this.currentOffset = this.mfTargetOffset;
			this.mbInTransmit = false;
		}
	}
	
	/// <summary>
	/// Unregisters the touch observer added in the constructor.
	/// </summary>
	public override void OnDestroy()
	{
		TouchEventManager.GetInstance().RemoveObserver(this );
		
		_mrefTextFieldStyle = null;
		
		base.OnDestroy();
		
	}
    
    
}

/// <summary>
/// Shows the text of IDS_ABOUT_TEXT in a scrollable field over a centred 660-wide background.
/// </summary>
public class FEAboutScreen : CommonFEUILayer
{
    Texture2D aOptionOverlayBG;

    string sAboutText;
    UITextField lTextView;

    Vector2 kOverlayBgSize = new Vector2(660, 480);


    public FEAboutScreen(string _title)
        : base(_title)
    {
        aOptionOverlayBG = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;
        sAboutText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_ABOUT_TEXT);
        // An empty rect is enough because OnDraw passes the parent rect on every frame; 80 is the
        // top and bottom margin.
        lTextView = new UITextField(new Rect(), 80.0f, sAboutText, TextAnchor.UpperLeft);

    }
    
    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - kOverlayBgSize.x / 2, parentRect.y, kOverlayBgSize.x, parentRect.height), aOptionOverlayBG);
        lTextView.OnDraw(parentRect, v2Offset);
        // Arrows are 30 by 22, centred horizontally and 20 units inside the top or bottom edge;
        // they show only while more text lies in that direction.
        if (!lTextView.isOnTop())
        {
            PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - 15, parentRect.y + 20, 30, 22),
                ResourceManager.Instance.ArrowSmallUpTexture);
        }
        if (!lTextView.isOnBottom())
        {
            PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - 15, parentRect.y + parentRect.height - 20 - 22, 30, 22),
                ResourceManager.Instance.ArrowSmallDownTexture);
        }

    }
    public override void OnProcess()
    {
        lTextView.OnProcess();
    }
    public override void OnDestroy()
    {
        aOptionOverlayBG = null;
        lTextView.OnDestroy();
        lTextView = null;
        sAboutText = null;
        base.OnDestroy();
    }
}

/// <summary>
/// Same layout as the about screen, but the text is built by repeating a format string and it
/// scrolls on its own.
/// </summary>
public class FECreditScreen : CommonFEUILayer
{
    Texture2D aOptionOverlayBG;
    string sCreditText = "Game Developer \nPerson {0}.....position {1}\n";
    UITextField lTextView;
    Vector2 kOverlayBgSize = new Vector2(660, 480);

    public FECreditScreen(string _title)
        : base(_title)
    {

        aOptionOverlayBG = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;

        string sFinalCreditText = string.Empty;
        // Each pass fills the template with the index and "Position", giving 40 entries numbered 0
        // to 39.
        for (int i = 0; i < 40; i++)
        {
            sFinalCreditText += string.Format(sCreditText, i, "Position");
        }
        lTextView = new UITextField(new Rect(), 80.0f, sFinalCreditText, TextAnchor.MiddleCenter);

    }

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        // AutoScroll is switched on at the first draw. The guard matters because the setter also
        // resets the scroll time reference, which would otherwise happen on every frame.
        if (!lTextView.AutoScroll)
        {
            lTextView.AutoScroll = true;
        }

        PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - kOverlayBgSize.x / 2, parentRect.y, kOverlayBgSize.x, parentRect.height), aOptionOverlayBG);
        lTextView.OnDraw(parentRect, v2Offset);
        if (!lTextView.isOnTop())
        {
            PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - 15, parentRect.y + 20, 30, 22),
                ResourceManager.Instance.ArrowSmallUpTexture);
        }
        if (!lTextView.isOnBottom())
        {
            PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - 15, parentRect.y + parentRect.height - 20 - 22, 30, 22),
                ResourceManager.Instance.ArrowSmallDownTexture);
        }

    }
    public override void OnProcess()
    {
        lTextView.OnProcess();
    }
    public override void OnDestroy()
    {
        lTextView.OnDestroy();
        lTextView = null;
        aOptionOverlayBG = null;
        base.OnDestroy();
    }
}

/// <summary>
/// Only draws a 768-wide background, centred on the parent and stretched from the parent's top down
/// to y 1024.
/// </summary>
public class FETutorialScreen : CommonFEUILayer
{
    Texture2D aOptionOverlayBG;

    public FETutorialScreen(string _title)
        : base(_title)
    {
        aOptionOverlayBG = PlatformUtility.ResourceLoadForPlatform("FE/aboutbg") as Texture2D;
    }

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        PlatformUtility.GUI_DrawTexture(new Rect(parentRect.x + parentRect.width / 2 - 384, parentRect.y, 768, 1024 - parentRect.y), aOptionOverlayBG);
    }
    public override void OnDestroy()
    {
        aOptionOverlayBG = null;
        base.OnDestroy();
    }
}

/// <summary>
/// Event data for a weapon item released by touch: the weapon id and the position where the touch
/// ended.
/// </summary>
public class WeaponInventoryItemReleasedEventArgs : EventArgs
{
	public	Vector2		touchReleasePosition = new Vector2();
	
	public int 	weaponID = -1;
	
	public WeaponInventoryItemReleasedEventArgs(int _weaponid, Vector2 _touchPosition)
	{
		weaponID = _weaponid;
		touchReleasePosition.x = _touchPosition.x;
		touchReleasePosition.y = _touchPosition.y; 
	}
}
