/*
 * Draws one row of a sign-in panel for a single profile service: an icon, a prompt shown until
 * that service has ever been logged into, and a button. The constructor loads the icon by the
 * type's integer value and stores the rect, callback and parent. Init then lays out the icon, text
 * and button rectangles inside mRect and loads the captions. OnDraw picks the caption from the
 * live session state. A press invokes the callback with this item as sender and plays a sound,
 * leaving the actual sign-in or sign-out to the callback.
 */
using UnityEngine;
using System;


public class ProfileItemLayer : UILayer
{
	private const float			kIconTextureSize = 86f;
	/// <summary>
	/// Share of the row height kept free at the bottom: 3/22 of a 110-pixel row is 15 pixels.
	/// </summary>
	private const float			kBottomSpace = 3.0f / 22.0f;

	private const float			kIconLayoutWidthPerc = 0.2f;													
	private	const float 		kButtonLayoutWidthPerc = 0.35f;
	
	private EventHandler		mcCallbackFunc			= null;
	private Texture2D 			aIconTexture 			= null;			
	private UILogic 			mrefParent;													//parent
	/// <summary>
	/// Indexed by (int)_type, so the enum values must run from 0 to 3 in this same order of
	/// services.
	/// </summary>
	private string[] 			ProfileAssetsPath 		= { "FE/icon_fb", "FE/icon_twitter", "FE/icon_of", "FE/icon_gc" };
	
	private string				mDescription;
	
	/// <summary>
	/// Static, so every row shares them: each Init reloads them, and any row's OnDestroy nulls the
	/// localized ones for all rows.
	/// </summary>
	private static string 		STR_ENABLED;
	private static string		STR_DISABLED;
	private static string 		STR_SIGNIN;
	private static string 		STR_SIGNOUT;
	
	
	private E_Profile_Type		mfProfileType;
	
	private Rect 				mIconRect;		//Icon rect
	private Rect				mContentRect;	//Words
	private Rect 				mButtonRect;	//Sign in, sign out, disable...
	
	public ProfileItemLayer(E_Profile_Type _type, Rect _lRect, EventHandler _callback, UILogic _parent)
	{
		aIconTexture = PlatformUtility.ResourceLoadForPlatform(ProfileAssetsPath[(int)_type]) as Texture2D;
		
		mfProfileType		= _type;
		mRect				= _lRect;
		mrefParent			= _parent;
		mcCallbackFunc 	= _callback;
		
		Init();
	}

	private void Init()
	{
		// Centers the 86-pixel icon in the left 20% column and in the height above the bottom
		// space. For mRect 0, 0, 500, 110: x = 50 - 43 = 7 and y = 95 / 2 - 43 = 4.5.
		mIconRect = new Rect(
			mRect.x + (kIconLayoutWidthPerc * mRect.width) / 2.0f - kIconTextureSize/2f,
			mRect.y + (mRect.height -kBottomSpace*mRect.height)/2.0f - kIconTextureSize/2f,
			kIconTextureSize, kIconTextureSize
			) ;		
		
		// Centers a 155 by 65 button in the right 35% and on the icon's middle. With the same
		// rect: x = 500 - 87.5 - 77.5 = 335 and y = 47.5 - 32.5 = 15.
		mButtonRect = new Rect(
			mRect.x + mRect.width - (kButtonLayoutWidthPerc * mRect.width)/2.0f - 155/2f,
			mIconRect.y + mIconRect.height/2f - 65/2f,
			155, 65
			) ;

		// The text spans the remaining 80% to the right of the icon column, giving 100, 0, 400, 95
		// in that example.
		mContentRect = new Rect(
							mRect.x + (kIconLayoutWidthPerc) * mRect.width, 
							mRect.y, 
							mRect.width - (kIconLayoutWidthPerc) * mRect.width, 
							mRect.height - kBottomSpace*mRect.height) ;
		mDescription = "Sign in and\nearn 1000 coins.";
		
		
		STR_ENABLED	= ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_ENABLED);
		STR_SIGNIN	= ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_SIGNIN);
		STR_SIGNOUT = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_SIGNOUT);
		STR_DISABLED = "Disabled";
	}

	public string description
	{
		get { return mDescription; }
		set	{ mDescription = value; }
	}
	
	private GUIStyle _mrefContent1Style;
	private GUIStyle _mrefSignInStyle;
	private GUIStyle _mrefContentStyle;
	
	private GUIStyle mrefContent1Style
	{
		get
		{
			if(_mrefContent1Style == null)
			{
				_mrefContent1Style			= new GUIStyle(GUI.skin.GetStyle("StoreItemTitle"));
				_mrefContent1Style.font		= PlatformUtility.LoadFont(12, 20, 40);
				
				_mrefContent1Style.normal.textColor	= new Color(0xa7/255.0f, 0x42/255.0f, 0x0f/255.0f);
			}
			return _mrefContent1Style;
		}
	}
	
	private GUIStyle mrefSignInStyle
	{
		get
		{
			if(_mrefSignInStyle == null)
			{
				_mrefSignInStyle			= new GUIStyle(GUI.skin.GetStyle("Button"));
				_mrefSignInStyle.font		= PlatformUtility.LoadFont(12, 20, 40);
				
				// Reads the parent's texture, so mrefParent must be set before the first button is
				// drawn.
				_mrefSignInStyle.normal.background 	= mrefParent.aProfileItemButtonTexture;
				_mrefSignInStyle.normal.textColor		= Color.white;
				
				_mrefSignInStyle.active.background 	= mrefParent.aProfileItemButtonTexture;
				_mrefSignInStyle.active.textColor 	= new Color(0x8d/255.0f, 0x5b/255.0f, 0x0f/255.0f);
			}
			return _mrefSignInStyle;
		}
	}
	
	private GUIStyle mrefContentStyle
	{
		get
		{
			if(_mrefContentStyle == null)
			{
				_mrefContentStyle			= new GUIStyle(GUI.skin.GetStyle("LevelNameTitle"));
				_mrefContentStyle.font		= PlatformUtility.LoadFont(10, 16, 40);
				
				_mrefContentStyle.normal.textColor	= new Color(0xa7/255.0f, 0x42/255.0f, 0x0f/255.0f);
			}
			return _mrefContentStyle;
		}
	}
	
	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		if( mrefParent != null && mrefParent.aProfileItemPanelTexture != null )
		{
			//Background Image
			PlatformUtility.GUI_DrawTexture(mRect, mrefParent.aProfileItemPanelTexture);
		}
		
		PlatformUtility.GUI_DrawTexture(mIconRect, aIconTexture);
		

		mrefContent1Style.alignment = TextAnchor.MiddleLeft;
		// The prompt disappears for good once the saved data records any login with this service.
		if( CheckHasLoginEverState() == false )
		{
			PlatformUtility.GUI_Label( mContentRect, mDescription, mrefContent1Style);
		}
		
		if(mfProfileType == E_Profile_Type.E_Profile_Type_GAMECENTER)
		{
			
			// CheckLoginState returns false for Game Center, so this row draws the sign-in button.
			if(CheckLoginState())
			{
				//Disable
				GUI.enabled = false;
				PlatformUtility.GUI_NonGraphicalDrawTexture( mButtonRect, mrefParent.aProfileItemButtonTexture);
				PlatformUtility.GUI_Label( mButtonRect, STR_ENABLED, 
						 mrefSignInStyle);
				
				GUI.enabled = true;
			}
			else
			{
				//NORMAL
				if( PlatformUtility.GUI_Button( mButtonRect, STR_SIGNIN, 
					mrefSignInStyle))
				{
					if(mcCallbackFunc != null)
					{
						mcCallbackFunc(this, new System.EventArgs());
					}
					AudioManager.Instance.PlayEffect("ButtonSelect");
					
				}
			}
		}
		else
		{
			if( PlatformUtility.GUI_Button( mButtonRect, CheckLoginState()?STR_SIGNOUT:STR_SIGNIN, 
						mrefSignInStyle))
			{
				if(mcCallbackFunc != null)
				{
					mcCallbackFunc(this, new System.EventArgs());
				}
				AudioManager.Instance.PlayEffect("ButtonSelect");
				
			}
		}
	}
	
	
	/// <summary>
	/// Asks the service plugins for the current session; Game Center and unknown types report
	/// logged out.
	/// </summary>
	private bool CheckLoginState()
	{
		switch(mfProfileType)
		{
			case E_Profile_Type.E_Profile_Type_FACEBOOK:
				 return FacebookAndroid.isSessionValid();
				
			case E_Profile_Type.E_Profile_Type_TWITTER:
				return TwitterAndroid.isLoggedIn();		
				
			case E_Profile_Type.E_Profile_Type_OPENFEINT:
				return UILogic.isUserLoggedInToOpenFeint();		
			
			case E_Profile_Type.E_Profile_Type_GAMECENTER:
				return false;
				
			default:
				break;
		}
		return false;
	}
	
	
	/// <summary>
	/// Reads persisted flags of past logins rather than current sessions.
	/// </summary>
	private bool CheckHasLoginEverState()
	{
		switch(mfProfileType)
		{
			case E_Profile_Type.E_Profile_Type_FACEBOOK:
				return AutoSaveManager.Instance.hasloginFacebook();
				
			case E_Profile_Type.E_Profile_Type_TWITTER:
				return AutoSaveManager.Instance.hasloginTwitter();		
				
			case E_Profile_Type.E_Profile_Type_OPENFEINT:
				return AutoSaveManager.Instance.hasloginOpenFeint();		
			
			case E_Profile_Type.E_Profile_Type_GAMECENTER:
				return AutoSaveManager.Instance.hasloginGameCenter();
				
			default:
				break;
		}
		return false;
	}
	
	public override void OnDestroy ()
	{
		aIconTexture 		= null;
		mDescription		= null;
		
		STR_ENABLED			= null;
		STR_SIGNIN			= null;
		STR_SIGNOUT			= null;
		
		_mrefContent1Style	= null;
		_mrefContentStyle	= null;
		_mrefSignInStyle	= null;
		
		base.OnDestroy ();
	}
}
