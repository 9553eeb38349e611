/*
 * Draws the player's coin count, XP level and help button, and counts the shown coin value up or
 * down to the saved value after each money change. Init registers HandleEvent for
 * MONEY_CHANGED_EVENT. HandleEvent sets a real-time deadline and remembers the value shown at that
 * moment. OnProcess then rereads the saved profile each frame and moves miLocalShowsUpGnomero
 * toward it until the deadline passes. OnDraw only reads the shown value, and OnDestroy removes
 * the listener.
 */
using UnityEngine;
using System;

public class GameXPProfileLayer : UILayer, EventListener
{
	//In seconds
	private const float kfMoneyCountTimer = 2f;
	private const float kGapSize = 10f;
	#region the field of animating money count
	/// <summary>
	/// Real-time deadline for the current count animation, set by HandleEvent and read by
	/// OnProcess.
	/// </summary>
	private float mfTimer;
	private bool mfStartChecking;
	/// <summary>
	/// Value that was on screen when the latest change arrived. OnProcess interpolates from this
	/// value.
	/// </summary>
	private int miLastTimeMoney;
	
	private int miLocalShowsUpGnomero;
	public delegate void HelpButtonClickedEvent(); 
	public event HelpButtonClickedEvent OnHelpClicked;

	#endregion
	
	private Rect itemStartRect = new Rect();
	private Rect itemEndRect = new Rect();
	
	#region methods
	public GameXPProfileLayer()
	{
		Init();
	}
	#endregion
	
	#region private methods
	private void Init ()
	{
		EventsManager.Instance.AddListener(this, E_EVENT_TYPES.MONEY_CHANGED_EVENT);
		UserProfile _urUserProfile = new UserProfile();
		AutoSaveManager.Instance.getUserProfile( ref _urUserProfile);		
		miLocalShowsUpGnomero = _urUserProfile.iGnomero;
		miLastTimeMoney = miLocalShowsUpGnomero;
		mfStartChecking = false;
	}
	#endregion
	
	#region implement of EventListener
	public void HandleEvent(EventArgs arg)
	{
		UserProfile _urUserProfile = new UserProfile();
		AutoSaveManager.Instance.getUserProfile( ref _urUserProfile);		
		int _iNewMoney = _urUserProfile.iGnomero;
		AudioManager.Instance.PlayEffect("MoneyCountBeep");
		// Length is whole seconds: the gap is integer-divided by 75, then clamped to 1..2. A gap
		// of 50 gives 0, raised to 1; a gap of 100 gives 1; a gap of 300 gives 4, lowered to 2.
		int _iTimerLength = Math.Abs(_iNewMoney - miLocalShowsUpGnomero) / 75;
		if(_iTimerLength > 2)
		{
			_iTimerLength = 2;
		}
		else if(_iTimerLength < 1)
		{
			_iTimerLength = 1;
		}
		
		mfTimer = Time.realtimeSinceStartup + _iTimerLength;
		if(!mfStartChecking)
		{
			mfStartChecking = true;
		}
		// Basing the next count on the value now on screen lets a change that arrives mid-count
		// continue from there instead of jumping back.
		miLastTimeMoney = miLocalShowsUpGnomero;
		
	}
	#endregion
	#region implement of UILayer
	public override void OnDraw(Rect _parentRect, Vector2 v2Offset)
	{
		GUIStyle rfontWhite = GUI.skin.GetStyle("StoreItemTitle");
		if( rfontWhite == null )
		{
			rfontWhite = GUI.skin.GetStyle("ScoreTextStyle");
		}
		if( rfontWhite != null )
		{
			rfontWhite = new GUIStyle(rfontWhite);
		}
		rfontWhite.font = PlatformUtility.LoadFont(10, 30, 48);
		
		string _sTxt = string.Format("{0}", Widget.NumberFormat(miLocalShowsUpGnomero));
		int _iCurLvl;
		// With no running game the saved level is shown. During a game, experience earned so far
		// is added to the saved total before the level is looked up.
		if ( null == GameLogic.sGameLogic )
			_iCurLvl = AutoSaveManager.Instance.GetCurrentXPLevel();
		else {
			int	_gameEXP =  GameLogic.sGameLogic.GetCurrentEXPPoint();
			int	_curEXP = _gameEXP + AutoSaveManager.Instance.getTotalExp();
			_iCurLvl = AutoSaveManager.Instance.FindXPLevel(_curEXP);
		}
		string _XPLvlStr = string.Format( 
			ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_PROFILE_LEVEL_NUMBER), 
			_iCurLvl );
		
		string _helpStr = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_HELP);
		int _inventoryCost = AutoSaveManager.Instance.GetAllWeaponCostOnInventory();
		string _cost = string.Format( 
						ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PROFILE_ITEM_COST), 
						Widget.NumberFormat( _inventoryCost ));
		
		Vector2 v2Size = rfontWhite.CalcSize( new GUIContent(_sTxt) );
		PlatformUtility.GetOriginScreenVector(ref v2Size);
		Vector2 v2SizeHelp = rfontWhite.CalcSize( new GUIContent( _helpStr ) );
		PlatformUtility.GetOriginScreenVector(ref v2SizeHelp);
		
		// Width is the measured coin text plus 116 and one gap. mRect is rebuilt from the parent
		// rect on every draw.
		float _fWidth = 116 + v2Size.x + kGapSize;
		float _y = _parentRect.y + 40;
		mRect = new Rect(_parentRect.x + (_parentRect.width / 2), _y , 32, _fWidth);

		float _x = _parentRect.x + _parentRect.width / 2 ;
		if ( _fWidth > _parentRect.width/2 ) {
			_x = _parentRect.x;
		}
		
		
		//Set parameter for gnomero and xp level
		Color _rStroTxtColor = rfontWhite.normal.textColor;
		rfontWhite.normal.textColor = Color.white;
		TextAnchor _rColor = rfontWhite.alignment;
		rfontWhite.alignment = TextAnchor.MiddleLeft;
		rfontWhite.normal.textColor = new Color( 1, 1, 1, 0.9f );
		
		Vector2 v2XPLvl = rfontWhite.CalcSize( new GUIContent(_XPLvlStr));
		PlatformUtility.GetOriginScreenVector(ref v2XPLvl );
		// The level label ends kGapSize short of a 768-unit width. Its 64-wide icon is placed 5
		// units further left and is centred vertically on the label height.
		float _fandX = ( 768 - v2XPLvl.x - kGapSize);
		float _fandY = _parentRect.y - 426;
		
		//Draw XP level
		PlatformUtility.GUI_Label( 
			new Rect( _fandX, _fandY + 2, v2XPLvl.x * 2, 32 ), 
			_XPLvlStr, rfontWhite );
			
		//Draw ICON XP
		PlatformUtility.GUI_DrawTexture( 
			new Rect( _fandX - 64 - 5, _fandY + (v2XPLvl.y - 48) / 2 - 3, 64, 48), 
			ResourceManager.Instance.mrefIconXP );

		v2XPLvl = rfontWhite.CalcSize( new GUIContent(_cost));
		PlatformUtility.GetOriginScreenVector(ref v2XPLvl );
		itemEndRect = new Rect( 768 - v2XPLvl.x - kGapSize , _fandY + 2, v2XPLvl.x + 20, 32);		

		_x += 42f;

		rfontWhite.alignment = TextAnchor.MiddleLeft;
		Vector2 v2Center = rfontWhite.CalcSize(new GUIContent( _sTxt ) );
		PlatformUtility.GetOriginScreenVector( ref v2Center );
		// Sits 20 units right of the measured coin text, so the coin icon follows the number at
		// any digit count.
		itemStartRect = new Rect( v2Center.x + 20f , _fandY, 32, 32);
		
		//The Gnomoro number
		PlatformUtility.GUI_Label( 
			new Rect( kGapSize , _fandY + 2, v2Size.x, 32), 
			_sTxt, rfontWhite );

		// draw ICON gnomero
		PlatformUtility.GUI_DrawTexture( itemStartRect, ResourceManager.Instance.GnomeroTexture );
			

		itemStartRect = new Rect( v2Center.x + 20f , _fandY, 32, 32);
		
		
		// "?": help button.
		if( PlatformUtility.GUI_Button( new Rect( kGapSize, _y - 36, 96, 96 ), string.Empty, HelpButtonStyle ) )
		{

			if( OnHelpClicked != null ) OnHelpClicked();

		}
	}


	private GUIStyle _helpbuttonStyle = null;
	/// <summary>
	/// The style is built from the skin's Button style on first access and then reused, so the
	/// texture swap happens once.
	/// </summary>
	private GUIStyle HelpButtonStyle
	{
		get
		{
			if( _helpbuttonStyle == null )
			{
				_helpbuttonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				_helpbuttonStyle.normal.background = ResourceManager.Instance.HelpButtonTexture;
				_helpbuttonStyle.active.background = ResourceManager.Instance.HelpButtonPressedTexture;
			}
			return _helpbuttonStyle;
		}
	}

    public override void OnProcess()
    {
        base.OnProcess ();
        
        if(!mfStartChecking)
		{
			return;
		}
		
		{
			UserProfile _urUserProfile = new UserProfile();
			AutoSaveManager.Instance.getUserProfile( ref _urUserProfile);		
			int _iNewMoney = _urUserProfile.iGnomero;
			// If the shown value already equals the saved one, the frame does nothing and checking
			// stays on.
			if(_iNewMoney != miLocalShowsUpGnomero)
			{
				if(mfTimer - Time.realtimeSinceStartup > 0f)
				{
					// The fraction done is 1 minus the time left divided by 2 seconds. From 100 to
					// 300 with 0.5 s left, it is 0.75, so 250 is shown. With a 1-second timer the
					// fraction starts at 0.5.
					miLocalShowsUpGnomero = miLastTimeMoney + (int)((_iNewMoney - miLastTimeMoney) * (1f - ((mfTimer - Time.realtimeSinceStartup) / kfMoneyCountTimer)));
				}
				else
				{
					// At the deadline the display snaps to the saved value, and checking stops
					// until the next event.
					miLocalShowsUpGnomero = _iNewMoney;
					mfStartChecking = false;
				}
			}
		}
    }
	
	public override void OnDestroy ()
	{
		// Removing the listener stops MONEY_CHANGED_EVENT from reaching this layer after it is
		// destroyed.
		EventsManager.Instance.RemoveListener(this);
		base.OnDestroy ();
	}
    #endregion
}
