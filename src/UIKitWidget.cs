/*
 * Provides pooled, self-timed popup widgets that fade in, hold, fade out and then deactivate.
 * UIKitWidgetContentArgs carries the position, optional target position, text, time and end
 * handler into StartNewInstance; each non-ref overload builds the struct and forwards it to the
 * ref version. Subclasses place their sprite or text before calling the base version, which sets
 * the timer and raises Activate. Each frame the owner calls OnProcess, which counts the timer down
 * and computes mfAlphaChanges; when the timer runs out it raises any EndDialog handlers and sets
 * Active false, and the popup subclasses copy the alpha onto their own sprites.
 */
using System;
using UnityEngine;
/// <summary>
/// Tip:
/// The following imformation is included in this file.
/// -------------------------------------------------
/// 1. UIKitWidget arguement class.
/// 2. UIKitWidget abstract class and implementation.
/// 3. UIKitWidget related extented methods.
/// 
/// Waring, all widget classes inherit from this class won't deal with the animation propertise on their instances.
/// -------------------------------------------------
/// </summary>

/// <summary>
/// Argument struct for UIKitWidget class to notify everything is prepared to activate a hidden widget.
/// </summary>
public struct UIKitWidgetContentArgs
{
	public Vector2 mV2ToPOS;
	public Vector2 mV2POS;
	public string mstText;
	public float mfTime;
	public EventHandler OnEndingHandler;
	
	public UIKitWidgetContentArgs(Vector2 _pos, string _sText,float _fTime, EventHandler _OnEndingHandler)
	{
		mV2POS = mV2ToPOS = _pos;
		mstText = _sText;
		mfTime = _fTime;
		OnEndingHandler = _OnEndingHandler;
	}

	public UIKitWidgetContentArgs(Vector2 _pos, string _sText, float _fTime)
	{
		mV2POS = mV2ToPOS = _pos;
		mstText = _sText;
		mfTime = _fTime;
		OnEndingHandler = null;
	}
	
	public UIKitWidgetContentArgs(Vector2 _pos, string _sText)
	{
		mV2POS = mV2ToPOS = _pos;
		mstText = _sText;
		// Time defaults to 1 here, which gives a 2 second display once StartNewInstance adds its
		// extra second.
		mfTime = 1;
		OnEndingHandler = null;
	}
	
	public UIKitWidgetContentArgs(Vector2 _frompos, Vector2 _topos, float _fTime)
	{
		mV2POS = _frompos;
		mV2ToPOS = _topos;
		// Two-position form used for moving widgets; it carries no text.
		mstText = string.Empty;
		mfTime = _fTime;
		OnEndingHandler = null;
	}
}

/// <summary>
/// Abstract UIKitWidget class for UIKit.
/// </summary>
public abstract class UIKitWidget : Widget
{
	#region EVENT
	public event EventHandler Activate = null;
	public event EventHandler EndDialog = null;
	#endregion

	#region CONST
	const float kTimeForFadingIn = 0.5f;
	const float kTimeForFadingOut = 0.5f;
	#endregion

	protected float mfDuration;
	protected float mfOriginDuration;

	protected UIText mrefToolkitText;
	protected UIToolkit mrefTextureToolkit;
	
	public float Duration
	{
		get{ return mfDuration;}
	}

	public E_UIKITWIDGET_TYPES mrefType;
	private bool mbActive = false;
	public virtual bool Active
	{
		get { return mbActive;}
		set {
			// Activate is raised on every change, to true or to false, but not when the value is
			// set to what it already is. The factory relies on this to notice both starts and
			// ends.
			if(value != mbActive) {
				mbActive = value; 
				if(Activate != null) {
					Activate( this, new EventArgs() );
				}
			}
		}
	}
	
	private float mfFadingInDuration;
	protected float mfAlphaChanges;
	public UIKitWidget(E_UIKITWIDGET_TYPES _type, UIText textToolkit, UIToolkit textureToolkit)
	{
		mrefToolkitText = textToolkit;
		mrefTextureToolkit = textureToolkit;
		mrefType = _type;
		mfFadingInDuration = Time.time;
	}
	

	public static void SetUIWidgetColorAlpha( UIObject _sprite, float _alphaValue )
	{
		Color tempColor = _sprite.color;
		tempColor.a = _alphaValue;
		_sprite.color = tempColor;
	}

	public virtual void Destroy() {}
	

	public virtual void Close()
	{
		// Cutting the remaining time to 0.5 s puts the widget straight into the fade-out branch of
		// OnProcess, so it fades over half a second and then ends as usual.
		mfDuration = kTimeForFadingOut;
	}
	
	private bool mbContinueProcess = true;
	public virtual void StartNewInstance(ref UIKitWidgetContentArgs args)
	{
		// mfDuration gets one second more than the requested time, and fade-out starts only in its
		// last 0.5 s. For example, mfTime 3 gives 4 s in all: a 0.5 s fade-in, full alpha until
		// 3.5 s, then a fade to 0 at 4 s.
		mfOriginDuration = mfDuration = args.mfTime;
		mfAlphaChanges = 0;
		mfDuration += 1;
		// Handlers added here are all cleared when OnPostProcess raises EndDialog, so a reused
		// widget does not call an earlier caller's handler after it has ended.
		if(args.OnEndingHandler != null) {
			EndDialog += args.OnEndingHandler;
		}
		Active = true;
	}
	
	public virtual void StartNewInstance(Vector2 _pos, string _sText,float _fTime, EventHandler _onEndEventHandler)
	{
		UIKitWidgetContentArgs args = new UIKitWidgetContentArgs(_pos, _sText, _fTime, _onEndEventHandler);
		StartNewInstance(ref args);
	}
	
	public virtual void StartNewInstance(Vector2 _pos, string _sText, float _fTime)
	{
		UIKitWidgetContentArgs args = new UIKitWidgetContentArgs(_pos, _sText, _fTime);
		StartNewInstance(ref args);
	}
	
	public virtual void StartNewInstance(Vector2 _pos, float _fTime)
	{
		UIKitWidgetContentArgs args = new UIKitWidgetContentArgs(_pos, string.Empty, _fTime);
		StartNewInstance(ref args);
	}
	
	public virtual void StartNewInstance(Vector2 _pos, string _sText)
	{
		UIKitWidgetContentArgs args = new UIKitWidgetContentArgs(_pos, _sText);
		StartNewInstance(ref args);
	}
	
	public virtual void StartNewInstance(Vector2 _pos)
	{
		UIKitWidgetContentArgs args = new UIKitWidgetContentArgs(_pos, string.Empty);
		StartNewInstance(ref args);
	}
	
	public virtual void StartNewInstance(Vector2 _frompos, Vector2 _topos, float _lasttime)
	{
		UIKitWidgetContentArgs args = new UIKitWidgetContentArgs(_frompos, _topos, _lasttime);
		StartNewInstance(ref args);
	}
	
	public virtual void OnPreProcess()
	{
		mbContinueProcess = true;
	}
	
	public virtual void OnPostProcess()
	{
		// EndDialog is raised and cleared before Active goes false, so its handlers still see the
		// widget as active.
		if(mfDuration <= 0)
		{
			if(EndDialog != null) {
				EndDialog( this, new EventArgs() );
				EndDialog = null;
			} else {
				//Due to most widget classes are controlled by the other wigdet class. It's meaningless to DEBUG_INFO here.
			}
			Active = false;
		}
	}
	
	public virtual void OnBeforeProcess()
	{
		mfAlphaChanges = 0;
		// Marks the fade-in start. The factory calls this when it moves a started widget into its
		// active list, so the fade begins on the first processed frame rather than at the
		// StartNewInstance call.
		mfFadingInDuration = Time.time;
	}
	
	public virtual void OnProcess()
	{
		OnPreProcess();
		if(mbContinueProcess) {
			mfDuration -= Time.deltaTime;
			// Alpha ramps from 0 to 1 over the first 0.5 s after the fade start, stays at 1, then
			// falls as the remaining time drops below 0.5 s. For example, 0.2 s remaining gives
			// 0.4. The fade-in branch wins whenever both apply.
			if(Time.time - mfFadingInDuration < 0.5f) {
				mfAlphaChanges = (Time.time - mfFadingInDuration) / 0.5f;
			} else if(mfDuration < 0.5f) {
				mfAlphaChanges = (mfDuration) / 0.5f;
			} else {
				mfAlphaChanges = 1f;
			}
		}
		OnPostProcess();
	}
}



/// <summary>
/// UIKitWidget dealing with texts represented with text textture map.
/// </summary>
public class PopupText : UIKitWidget
{
	//-TEXTUREMAP text quad instance
	private UITextInstance mrefContent = null;
	
	public PopupText(UIText textToolkit, UIToolkit textureToolkit)
		:base(E_UIKITWIDGET_TYPES.E_UIKITWIDGET_TEXT, textToolkit, textureToolkit)
	{
		Init();
	}
	
	public void Init() {
		mrefContent = mrefToolkitText.addTextInstance("", 0, 0, 1, -1);
		PlatformUtility.AdjustTextScale( mrefContent );
		// The base setter does nothing when the value is unchanged, but this override still hides
		// the text and zeroes its alpha.
		Active = false; //update Sprite and Text
	}
	
	public override bool Active
	{
		get{ return base.Active;}
		set{ 
			base.Active = value;
			if(mrefContent != null)
			{
				mrefContent.hidden = !base.Active;
				// Alpha is reset to 0 on every change; OnProcess raises it again from the next
				// processed frame.
				SetUIWidgetColorAlpha(mrefContent, 0f);
			}
		}
	}
	
	public override void StartNewInstance(ref UIKitWidgetContentArgs args)
	{
		mrefContent.text = args.mstText;
		// Subtracting half the text size centres the text on the converted screen position.
		float posX = PlatformUtility.WidthOnScreen( args.mV2POS.x ) - mrefContent.width * 0.5f;
		float posY = PlatformUtility.HeightOnScreen( args.mV2POS.y ) - mrefContent.height * 0.5f;
		mrefContent.positionFromTopLeft(posY/1024.0f,posX/768.0f);
		PlatformUtility.AdjustTextScale( mrefContent );
		base.StartNewInstance(ref args);
	}
	
	public override void OnProcess()
	{
		base.OnProcess();
		//Update Sprite
		SetUIWidgetColorAlpha(mrefContent, mfAlphaChanges);
	}
	
	public override void Destroy()
	{
		mrefContent = null;
		base.Destroy();
	}
}

/// <summary>
/// UIKitWidget dealing with sprites represented with textture map only having image.
/// </summary>
public class PopupImage : UIKitWidget
{
	//-TEXTUREMAP background quad instance
	protected UIStateSprite mrefBackgroundSprite = null;
	
	//The size of background
	protected Vector2 mv2BackgroundSpriteSize = new Vector2();
	
	public PopupImage(UIText textToolkit, UIToolkit textureToolkit)
		:base(E_UIKITWIDGET_TYPES.E_UIKITWIDGET_IMAGE, textToolkit, textureToolkit)
	{
		Init();
	}
	
	public void Init() {
		mrefBackgroundSprite = UIStateSprite.create(mrefTextureToolkit, "popup_bg.png", 0, 0, 0);
		mv2BackgroundSpriteSize.x = mrefBackgroundSprite.width;
		mv2BackgroundSpriteSize.y = mrefBackgroundSprite.height;
		
		Active = false; //update Sprite and Text
	}
	
	public override bool Active
	{
		get{ return base.Active;}
		set{ 
			base.Active = value;
			if(mrefBackgroundSprite != null)
			{
				mrefBackgroundSprite.hidden = !base.Active;
				SetUIWidgetColorAlpha(mrefBackgroundSprite, 0f);
			}
		}
	}
	
	public override void StartNewInstance(ref UIKitWidgetContentArgs args)
	{
		float posX = PlatformUtility.WidthOnScreen(args.mV2POS.x) - mrefBackgroundSprite.width * 0.5f;
		float posY = PlatformUtility.HeightOnScreen(args.mV2POS.y) - mrefBackgroundSprite.height * 0.5f;
		mrefBackgroundSprite.positionFromTopLeft(posY/1024.0f, posX/768.0f);
		
		base.StartNewInstance(ref args);
	}
	
	public override void OnProcess()
	{
		base.OnProcess();
		//Update Sprite
		SetUIWidgetColorAlpha(mrefBackgroundSprite, mfAlphaChanges);
	}
	
	public override void Destroy()
	{
		mrefBackgroundSprite = null;
		base.Destroy();
	}
}

/// <summary>
/// Implementation for UIKitWidget class, using textures to show an animation like popup dialog.
/// The first: the summon background model with content text in center.
/// The second: when creature give any information(fact or others) to player.
/// </summary>
public class PopupDialog : UIKitWidget
{
	#region CONST
	const float offsetX = 30.0f;
	const float offsetY = 20.0f;
	#endregion
	
	//-TEXTUREMAP text quad instance
	private UITextInstance mrefContent = null;
	
	//-TEXTUREMAP background quad instance
	private UIStateSprite mrefBackgroundSprite = null;
	
	//The size of background
	private Vector2 mv2BackgroundSpriteSize = new Vector2();
	
	public PopupDialog(UIText textToolkit, UIToolkit textureToolkit)
		:base(E_UIKITWIDGET_TYPES.E_UIKITWIDGET_POPUPDIALOG, textToolkit, textureToolkit)
	{
		Init();
	}
	
	public void Init() {
		mrefContent = mrefToolkitText.addTextInstance("", 0, 0, 1, -1);
		mrefBackgroundSprite = UIStateSprite.create(mrefTextureToolkit, "popup_bg.png", 0, 0, 0);
		mv2BackgroundSpriteSize.x = mrefBackgroundSprite.width;
		mv2BackgroundSpriteSize.y = mrefBackgroundSprite.height;
		PlatformUtility.AdjustTextScale( mrefContent );
		Active = false; //update Sprite and Text
	}
	
	public override bool Active
	{
		get{ return base.Active;}
		set{ 
			base.Active = value;
			if(mrefBackgroundSprite != null)
			{
				mrefBackgroundSprite.hidden = !base.Active;
				SetUIWidgetColorAlpha(mrefBackgroundSprite, 0f);
			}
			if(mrefContent != null)
			{
				mrefContent.hidden = !base.Active;
				SetUIWidgetColorAlpha(mrefContent, 0f);
			}
		}
	}
	
	public override void StartNewInstance(ref UIKitWidgetContentArgs args)
	{
		mrefContent.text = args.mstText;
		float posY = args.mV2POS.y;
		mrefContent.positionFromTop( args.mV2POS.y / 1024.0f );
		Vector3 scale = mrefBackgroundSprite.scale;
		// Stretches the background to the text plus 30 padding on each side and 20 above and
		// below. For example, text 240 wide on a background 100 wide gives scale.x = (240 + 60) /
		// 100 = 3.
		scale.x = (mrefContent.width + offsetX * 2) / mv2BackgroundSpriteSize.x;
		scale.y = (mrefContent.height + offsetY * 2) / mv2BackgroundSpriteSize.y;
		
		if(PlatformUtility.IsVeryHighResolution()) {
			scale.x *= 1.2f;
			scale.y *= 1.5f;
		}
		
		mrefBackgroundSprite.scale = scale;
		float fadditionalOffsetY = offsetY;
		// The background starts 20 above the text, or 40 above it on small screens; only the
		// vertical position is set here.
		if(PlatformUtility.IsSmallScreen() ) {
			fadditionalOffsetY += offsetY;
		}
		mrefBackgroundSprite.positionFromTop( ( posY - fadditionalOffsetY ) / 1024.0f );

		base.StartNewInstance(ref args);
	}
	
	public override void OnProcess()
	{
		base.OnProcess();
		//Update Sprite
		SetUIWidgetColorAlpha(mrefContent, mfAlphaChanges);
		SetUIWidgetColorAlpha(mrefBackgroundSprite, mfAlphaChanges);
	}
	
	public override void Destroy()
	{
		mrefContent = null;
		mrefBackgroundSprite = null;
		base.Destroy();
	}
}

public class GnomeroAnimationWidgetNew : PopupImage
{
	public int amount;
	Vector2 mv2FromPos;
	Vector2 mv2ToPos;
	
	Vector2 mv2CurrentPos;
	Vector2 mv2Normed;
	float mfDistance;
	float mfScale;
	const float kStartScale = 1f;
	const float kMaxScale = 1.25f;
	float mTotalTimer;
	float mTimer;
	float mfScaleUpTime;
	float mfScaleDownAndMoveTime;
	float mfLastseg;
	Color tempColor = Color.white;
	public GnomeroAnimationWidgetNew(UIText textToolkit, UIToolkit textureToolkit)
		:base(textToolkit, textureToolkit)
	{
		Init();
		// Set after the base constructor has stored the image type, so that the factory returns
		// this widget to the gnomero pool.
		mrefType = E_UIKITWIDGET_TYPES.E_UIKITWIDGET_GNOMERO;
	}
	
	private void Init()
	{
		// Replaces the sprite that the PopupImage constructor already created, and re-reads the
		// size from the new sprite.
		mrefBackgroundSprite = UIStateSprite.create(mrefTextureToolkit, "gnomeros.png", 0, 0, 0);
		mv2BackgroundSpriteSize.x = mrefBackgroundSprite.width;
		mv2BackgroundSpriteSize.y = mrefBackgroundSprite.height;
		if(PlatformUtility.IsSmallScreen() ) {
			Vector3 scale = mrefBackgroundSprite.scale;
			// Small screens triple the sprite scale, but OnProcess later overwrites scale x and y
			// with mfScale on every frame.
			scale.x *= 3;
			scale.y *= 3;
			mrefBackgroundSprite.scale = scale;
		} else if(PlatformUtility.IsVeryHighResolution()) {
			PlatformUtility.AdjustSpritePosition(mrefBackgroundSprite);
		}
		Active = false; //update Sprite and Text
	}
	
	public override void StartNewInstance(ref UIKitWidgetContentArgs args)
	{
		mTotalTimer = mTimer = args.mfTime;
		mv2FromPos = new Vector2(args.mV2POS.x, args.mV2POS.y);
		mv2ToPos = new Vector2(args.mV2ToPOS.x, args.mV2ToPOS.y);
		mv2CurrentPos = new Vector2(args.mV2POS.x, args.mV2POS.y);

		mv2Normed = mv2ToPos - mv2FromPos;
		mfDistance = mv2Normed.magnitude;
		mv2Normed.Normalize();
		
		mfScale = kStartScale;
		// Splits the time into fifths: 1/5 growing, 3/5 shrinking while moving, and the remaining
		// 1/5 fading. With the factory's 1.2 s these are 0.24, 0.72 and 0.24 s.
		mfScaleUpTime = mTotalTimer / 5;
		mfScaleDownAndMoveTime = mTotalTimer * 3/ 5;
		mfLastseg = mTotalTimer - (mfScaleUpTime + mfScaleDownAndMoveTime);
		base.StartNewInstance(ref args);
	}
	
	public override void OnProcess()
	{
		
		base.OnProcess();
		
		// This timer drives the animation and ends the widget once it drops below 0. The base
		// timer runs one second longer, so this one ends the widget first.
		mTimer -= Time.deltaTime;
		if(!Active) {
			return;
		}
		// This is the alpha that PopupImage has just applied from the base fade; only the last
		// phase replaces it.
		float alpha = mrefBackgroundSprite.color.a;
		// Scale up, at [0, 1/5]
		if( mTotalTimer - mTimer <= mfScaleUpTime) {
			mv2CurrentPos = mv2FromPos;
			mfScale = 0.25f * (mTotalTimer - mTimer) / mfScaleUpTime + kStartScale;
		}
		
		// Scale down, at [1/5, 4/5] and move
		else if ( mTotalTimer - mTimer <= mfScaleUpTime + mfScaleDownAndMoveTime) {
			// Phase 2 reverses phase 1. At its start, mTimer - mfLastseg equals
			// mfScaleDownAndMoveTime, which gives scale 1.25, and the scale falls to 1 as mTimer
			// reaches mfLastseg. Over the same span the position moves linearly from the start
			// point to the target.
			mfScale = 0.25f * (mTimer - mfLastseg)/ mfScaleDownAndMoveTime + kStartScale;
			mv2CurrentPos = mv2FromPos + mv2Normed * mfDistance * (mfScaleDownAndMoveTime - (mTimer - mfScaleUpTime) ) / mfScaleDownAndMoveTime;
		} 
		
		else {
			mv2CurrentPos = mv2ToPos;
			// Phase 3 holds the sprite at the target while alpha falls from 1 to 0 and scale grows
			// again from 1 to 1.25.
			alpha = 1 - (mTotalTimer - mTimer - (mfScaleUpTime + mfScaleDownAndMoveTime)) / mfLastseg;
			mfScale = ((mTotalTimer - mTimer - (mfScaleUpTime + mfScaleDownAndMoveTime)) / mfLastseg) * 0.25f + kStartScale;
		}
		
		float modifieldX = mfScale * mv2BackgroundSpriteSize.x;
		float modifieldY = mfScale * mv2BackgroundSpriteSize.y;
		
		// Shifts the top-left by half the growth so that the sprite stays centred. For example, a
		// 100 px sprite at scale 1.25 moves 12.5 px up and to the left.
		float posX = mv2CurrentPos.x - (modifieldX - mv2BackgroundSpriteSize.x) / 2;
		float posY = mv2CurrentPos.y - (modifieldY - mv2BackgroundSpriteSize.y) / 2;
		
		if(alpha != mrefBackgroundSprite.color.a) {
			SetUIWidgetColorAlpha(mrefBackgroundSprite, alpha);
		}
		mrefBackgroundSprite.positionFromTopLeft( posY / PlatformUtility.GetRealScreenHeight(), posX / PlatformUtility.GetRealScreenWidth() );
		
		Vector3 scale =  mrefBackgroundSprite.scale;
		scale.x = mfScale;
		scale.y = mfScale;
		mrefBackgroundSprite.scale = scale;
		
		if(mTimer < 0 )
		{
			Active = false;
		}
	}
}
