/*
 * Shows a centred text popup over a background that fades in, stays for a set time, then fades
 * out. The constructor stores text, position and duration, subscribes the optional handler and
 * calls Init, which loads the background and registers the dialog with the HUD controller or,
 * failing that, the main camera's UILogic. OnProcess counts down the remaining time and raises
 * EndDialog once it has run out. OnDraw derives alpha from the time since Init and the time left,
 * and Close shortens the time left to the fade-out length.
 */
using UnityEngine;

public class PopupDialog_Old : UILayer
{
	// Event handling
	public event System.EventHandler EndDialog;
	
	private const float kTimeForFadingIn = 0.5f;
	private const float kTimeForFadingOut = 0.5f;
	
	private string msText;
	
	/// <summary>
	/// Seconds left, decreased by OnProcess; it drives the fade-out and the end event.
	/// </summary>
	protected float mfDuration;
	protected float mfOriginDuration;
	
	private Texture2D mrefBackgroundTexture;
	private Rect mRect;
	private Vector2 mScreenPos;
	private GUIStyle _styleRef;
    /// <summary>
    /// Time.time at Init, the reference for the fade-in.
    /// </summary>
    private float mfFadingInDuration;
    private TextAnchor mAlign = TextAnchor.MiddleCenter;
    private Color mColor = Color.white;

    public float Duration { get { return this.mfDuration; } }

    #region Public Methods

    public PopupDialog_Old( Vector2 _pos, string _sText, float _fTime = 4.0f, System.EventHandler _OnEndingHandler = null )
    {
        msText = _sText;
        mfDuration = _fTime;
        mfOriginDuration = _fTime;

        mScreenPos = _pos;
        if( _OnEndingHandler != null )
        {
            EndDialog += _OnEndingHandler;
        }

        // Registration happens inside the constructor, so a new dialog starts showing and fading
        // in right away.
        this.Init( );
    }

    /// <summary>
    /// Use this for initialization
    /// Add it to UI Layouts
    /// </summary>
    public void Init( )
    {
        mrefBackgroundTexture = PlatformUtility.ResourceLoadForPlatform( "FE/popup_bg" ) as Texture2D;

        mAlign = TextAnchor.MiddleCenter;
        mColor = Color.white;
        // The HUD controller is preferred; without it or the camera's UILogic, the dialog is not
        // added to either.
        if( GameLogic.HUD != null && GameLogic.HUD.GetComponent<HUDController>() != null )
        {
            GameLogic.HUD.GetComponent<HUDController>().AddPopupDialog( this );
        }
        else if( Camera.mainCamera != null && Camera.mainCamera.GetComponent<UILogic>() != null )
		{
			Camera.mainCamera.GetComponent<UILogic>().AddPopupDialog ( this );
		}
        this.mfFadingInDuration = Time.time;
	}
	
	public override void OnDraw (Rect _parentRect, Vector2 v2Offset )
	{
        // The shared GUIStyle is fetched and its font adjusted only once; its colour is set to
        // mColor for each draw and restored afterwards.
        if( _styleRef == null )
        {
            _styleRef = GUI.skin.GetStyle( "GameStateText" );

            if( PlatformUtility.IsSmallScreen() )
			{
				_styleRef.font = PlatformUtility.ResourceLoadForPlatform( "Font/SAF_16") as Font;
			}
        }
        // Keep the original FontSytle
        Color grOringal = _styleRef.normal.textColor;
        _styleRef.normal.textColor = mColor;
        TextAnchor originAlign = _styleRef.alignment;
        _styleRef.alignment = mAlign;
		
		// Text size is measured, then converted with GetOriginScreenVector. The text rect is
		// centred on mScreenPos and padded by 40 px per side and 20 px top and bottom: 200×30 at
		// (384,512) gives text (284,497,200,30) and background (244,477,280,70).
		Vector2 v2Size = _styleRef.CalcSize( new GUIContent( msText ) );
		PlatformUtility.GetOriginScreenVector( ref v2Size );
		
		Rect rectText = new Rect( mScreenPos.x - v2Size.x / 2, mScreenPos.y - v2Size.y / 2, v2Size.x, v2Size.y );
		mRect = new Rect( rectText.x - 40, rectText.y - 20, rectText.width + 80, rectText.height + 40 );
                
		// Keep the origin GUI color
        Color originColor = GUI.color;
		// Fade-in wins over fade-out: 0.25 s after Init alpha is 0.5; later, 0.2 s left gives
		// alpha 0.4.
		if( Time.time - mfFadingInDuration < kTimeForFadingIn )
		{
            GUI.color = new Color( originColor.r, originColor.g, originColor.b, ( Time.time - mfFadingInDuration ) / kTimeForFadingIn );
		}
		else if( mfDuration < kTimeForFadingOut )
		{
            GUI.color = new Color( originColor.r, originColor.g, originColor.b, mfDuration / kTimeForFadingOut );
		}
		PlatformUtility.GUI_NonGraphicalDrawTexture( mRect, mrefBackgroundTexture );
		PlatformUtility.GUI_Label( rectText, msText, _styleRef );
		
        // Restore font style, color
        _styleRef.alignment = originAlign;
        _styleRef.normal.textColor = grOringal;
		GUI.color = originColor;
	}

    public void Close()
    {
        // Sets the time left to 0.5 s whatever it was, so the fade-out starts at once and
        // EndDialog follows about 0.5 s later.
        mfDuration = kTimeForFadingOut;

    }
    #endregion

    #region Process
    public override void OnProcess()
    {
        // Once the time left is ≤ 0, EndDialog is raised again on every later call while handlers
        // remain.
        this.mfDuration -= Time.deltaTime;
        if( mfDuration <= 0.0f && EndDialog != null )
        {
            EndDialog( this, new System.EventArgs( ) );
        }
    }
    #endregion
}
