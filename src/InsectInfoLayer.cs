/*
 * A modal info panel that shows one loading-item entry (icon, name, description) over a dimmed
 * full-screen overlay, on a 768x1024 layout. The constructor loads the textures, looks up the
 * entry through Init, registers for touches, opens a draw group and starts a one-second fade-in.
 * OnProcess moves the state from fade-in to normal. A touch release, or Android's Escape key
 * routed through OnDraw, starts a one-second fade-out. When that ends, OnProcess raises
 * EndInfoLayer, closes the draw group and unregisters from touch events. OnDraw eases the alpha in
 * and out over both fades, using mfDuration as its time reference.
 */
using System;
using UnityEngine;

public class InsectInfoLayer : UILayer,IUIInfoLayer
{
	private const float kfBoardWidth = 15f;

	private const float kaFadeoutTimer = 1f;

	private const float kfTouchableScale = 2f;

	private const float kRectBorder = 20f;

	private string maBugTitle = string.Empty;

	private string maBugDescription = string.Empty;

	private Texture2D mOverlayTexture;

	private Texture2D mBackgroundPanelTexture;

	private Texture2D maStoreOverlayTexture;

	private Texture2D maLoadingForegroundTexture;

	private Texture2D maIcon;

	private InsectInfoLayer.E_STATE_HINT meState = InsectInfoLayer.E_STATE_HINT.E_STATE_NORMAL;

	private E_LOADING_ITEM_DATA meBugType = E_LOADING_ITEM_DATA.E_LOADING_COUNT;

	private Vector2 kTouchButtonScale = new Vector2(2f, 5f);

	/// <summary>
	/// Panel rect, centred in the 768x1024 screen; with the 768x580 plank size it is (0, 222, 768,
	/// 580).
	/// </summary>
	private Rect mlRect;

	private Rect mrFullScreenRect;

	private Vector2 kPlankSize = new Vector2(768f, 580f);

	private Vector2 kTutorialItemSize = new Vector2(560f, 420f);

	private string msTitle;

	private Vector2 titleSize = default(Vector2);

	private Color textColor = new Color(0.45882353f, 0.101960786f, 0f);

	private Vector2 CancelBtnOffset = new Vector2(-30f, 20f);

	private Rect mrLeftArrowRect;

	private Rect mrRightArrowRect;

	/// <summary>
	/// Holds the fade-in start time during E_STATE_FADEIN and the fade-out end time during
	/// E_STATE_FADEOUT, so the same subtraction in OnDraw and OnProcess yields elapsed or remaining
	/// seconds.
	/// </summary>
	private float mfDuration;

	private Rect mrTitleTextRect;

	private Rect mrTitleTextRect2;

	public Vector2 kLoadingForegroundSize = new Vector2(380f, 480f);

	/// <summary>
	/// Position of the store overlay inside the group opened in OnDraw, so its coordinates are
	/// relative to the inset panel rect, not the screen.
	/// </summary>
	public Rect kLoadingUpperStorePlateSize = new Rect(0f, 100f, 440f, 330f);

	private Vector2 kLoadingInsectSize = new Vector2(256f, 256f);

	private GUIStyle _refButtonStyle;

	private Rect mrCloseButtonRect;

	private Rect mrCloseButtonTouchableRect;

	private Font _mrefTitleButtonFont;

	private Font _mrefMainmenuButtonFont;

	private string sTouchToContinueString;

	private GUIStyle _mrefHintTitleStyle;

	private Color mfColorRef = Color.white;

	private Rect mTempRect;

	private Rect touchScreenTitleRect = new Rect(0f, 0f, 0f, 0f);

	/// <summary>
	/// While true, OnDraw closes the draw group opened in the constructor before drawing and
	/// reopens it afterwards; OnProcess clears it once the fade-out ends.
	/// </summary>
	private bool mbDisableOtherDrawloop = true;

	public event EventHandler EndInfoLayer;

	public InsectInfoLayer(E_LOADING_ITEM_DATA _type)
	{
		this.mBackgroundPanelTexture = (PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D);
		this.maStoreOverlayTexture = (PlatformUtility.ResourceLoadForPlatform("FE/store_overlay") as Texture2D);
		this.maLoadingForegroundTexture = (PlatformUtility.ResourceLoadForPlatform("FE/loading_foreground1") as Texture2D);
		this.meBugType = _type;
		this.mrFullScreenRect = new Rect(0f, 0f, 768f, 1024f);
		this.mRect = this.mrFullScreenRect;
		this.mLayerID = 5;
		// A 1x1 dark, 90% opaque texture stretched over mRect to dim everything behind the panel;
		// OnDestroy destroys it because it is created here rather than loaded.
		this.mOverlayTexture = new Texture2D(1, 1);
		this.mOverlayTexture.SetPixel(0, 0, new Color(0.1f, 0.1f, 0.1f, 0.9f));
		this.mOverlayTexture.Apply();
		this.mlRect = new Rect((768f - this.kPlankSize.x) / 2f, (1024f - this.kPlankSize.y) / 2f, this.kPlankSize.x, this.kPlankSize.y);
		// Init needs mlRect and meBugType, both set above.
		this.Init();
		this.mrCloseButtonRect = new Rect(this.mlRect.x + this.mlRect.width - ResourceManager.kCancelButtonTextureWidth + this.CancelBtnOffset.x, this.mlRect.y + this.CancelBtnOffset.y, ResourceManager.kCancelButtonTextureWidth, ResourceManager.kCancelButtonTextureHeight);
		// Doubles the close button around its own centre: x = bx + w/2 - w = bx - w/2 with width
		// 2w, so a 40-wide button at x=600 gets a touch area from 560 to 640.
		this.mrCloseButtonTouchableRect = new Rect(this.mrCloseButtonRect.x + this.mrCloseButtonRect.width / 2f - this.mrCloseButtonRect.width * 2f / 2f, this.mrCloseButtonRect.y + this.mrCloseButtonRect.height / 2f - this.mrCloseButtonRect.height * 2f / 2f, this.mrCloseButtonRect.width * 2f, this.mrCloseButtonRect.height * 2f);
		TouchEventManager.GetInstance().AddObserver(this);
		this.mbDisableOtherDrawloop = true;
		PlatformUtility.BeginDrawGroup(true);
		// Fade-in start time; OnProcess switches to the normal state once one second has passed
		// from here.
		this.mfDuration = Time.realtimeSinceStartup;
		this.meState = InsectInfoLayer.E_STATE_HINT.E_STATE_FADEIN;
	}

	/// <summary>
	/// Works on the panel rect inset by 20 on each side (728 wide for a 768 panel).
	/// kTutorialItemSize is scaled down, keeping its aspect ratio, only if that inset width is
	/// narrower than it; here 728 is wider than 560, so it is left unchanged.
	/// </summary>
	private void Init()
	{
		Rect rect = this.mlRect;
		rect.x = this.mlRect.x + 20f;
		rect.width = this.mlRect.width - 20f * 2f;
		if (rect.width < this.kTutorialItemSize.x)
		{
			float num = this.kTutorialItemSize.y / this.kTutorialItemSize.x;
			this.kTutorialItemSize.x = rect.width;
			this.kTutorialItemSize.y *= num;
		}
		float num2 = (rect.width - this.kTutorialItemSize.x) / 2f;
		// The icon path, name and description all come from the same CommonData.kLoadingItemInfo
		// entry keyed by the item type passed to the constructor.
		string path = ((CommonData.loadingItemInfo)CommonData.kLoadingItemInfo[this.meBugType]).icon;
		this.maIcon = (PlatformUtility.ResourceLoadForPlatform(path) as Texture2D);
		this.maBugTitle = ((CommonData.loadingItemInfo)CommonData.kLoadingItemInfo[this.meBugType]).name;
		this.maBugDescription = ((CommonData.loadingItemInfo)CommonData.kLoadingItemInfo[this.meBugType]).desc;
		this.touchScreenTitleRect = new Rect(0f, 0f, 768f, 50f);
		this.sTouchToContinueString = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TOUCH_SCREEN_TO_CONTINUE);
	}

	/// <summary>
	/// Lazily builds the button style. On first access it also measures msTitle with it and places
	/// two title rects, vertically centred on the close button; the second rect is shifted one
	/// pixel up and left.
	/// </summary>
	private GUIStyle mrefButtonStyle
	{
		get
		{
			if (this._refButtonStyle == null)
			{
				this._refButtonStyle = new GUIStyle(GUI.skin.GetStyle("BuyButtonStyle"));
				this._refButtonStyle.font = PlatformUtility.LoadFont(10, 0x10, 0x28);
				this._refButtonStyle.normal.background = (Texture2D)null;
				this._refButtonStyle.normal.textColor = new Color(0.45882353f, 0.101960786f, 0f);
				this.titleSize = this._refButtonStyle.CalcSize(new GUIContent(this.msTitle));
				// Converts the measured size back into layout units so it matches mlRect's
				// 768x1024 coordinates.
				PlatformUtility.GetOriginScreenVector(ref this.titleSize);
				this.mrTitleTextRect = new Rect(this.mlRect.x, this.mlRect.y + this.CancelBtnOffset.y + ResourceManager.kCancelButtonTextureHeight / 2f - this.titleSize.y / 2f, this.mlRect.width, this.titleSize.y);
				this.mrTitleTextRect2 = new Rect(this.mlRect.x - 1f, this.mlRect.y + this.CancelBtnOffset.y + ResourceManager.kCancelButtonTextureHeight / 2f - this.titleSize.y / 2f - 1f, this.mlRect.width, this.titleSize.y);
			}
			return this._refButtonStyle;
		}
	}

	private Font mrefTitleButtonFont
	{
		get
		{
			if (this._mrefTitleButtonFont == null)
			{
				this._mrefTitleButtonFont = PlatformUtility.LoadFont(0x10, 30, 0x30);
			}
			return this._mrefTitleButtonFont;
		}
	}

	private Font mrefMainmenuButtonFont
	{
		get
		{
			if (this._mrefMainmenuButtonFont == null)
			{
				this._mrefMainmenuButtonFont = PlatformUtility.LoadFont(10, 0x14, 0x28);
			}
			return this._mrefMainmenuButtonFont;
		}
	}

	/// <summary>
	/// Lazily built white, top-centred, non-wrapping style for the "touch to continue" hint.
	/// </summary>
	private GUIStyle mrefHintTitleStyle
	{
		get
		{
			if (this._mrefHintTitleStyle == null)
			{
				this._mrefHintTitleStyle = new GUIStyle(GUI.skin.GetStyle("AchievementDesp"));
				this._mrefHintTitleStyle.wordWrap = false;
				this._mrefHintTitleStyle.font = PlatformUtility.LoadFont(10, 0x14, 0x28);
				this._mrefHintTitleStyle.normal.textColor = Color.white;
				this._mrefHintTitleStyle.alignment = TextAnchor.UpperCenter;
			}
			return this._mrefHintTitleStyle;
		}
	}

	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		if (this.mbDisableOtherDrawloop)
		{
			PlatformUtility.EndDrawGroup();
		}
		// The overlay and panel draw at full opacity except during fade-out; in fade-out they are
		// redrawn further down, after the faded GUI.color is applied.
		if (this.meState != InsectInfoLayer.E_STATE_HINT.E_STATE_FADEOUT)
		{
			PlatformUtility.GUI_DrawTexture(this.mRect, this.mOverlayTexture);
			PlatformUtility.GUI_DrawTexture(this.mlRect, this.mBackgroundPanelTexture);
		}
		Color color = GUI.color;
		if (this.meState != InsectInfoLayer.E_STATE_HINT.E_STATE_NORMAL)
		{
			if (this.meState == InsectInfoLayer.E_STATE_HINT.E_STATE_FADEIN)
			{
				// Alpha equals the seconds since fade-in started: 0.25 s in gives 0.25, reaching 1
				// at the one-second mark.
				this.mfColorRef.a = (Time.realtimeSinceStartup - this.mfDuration) / 1f;
			}
            else if (this.meState == InsectInfoLayer.E_STATE_HINT.E_STATE_FADEOUT)
			{
				// mfDuration is the fade-out end time here, so alpha equals the seconds left: 0.4
				// s before the end gives 0.4.
				this.mfColorRef.a = (this.mfDuration - Time.realtimeSinceStartup) / 1f;
			}
			// Only alpha changes; the RGB of the current GUI colour is kept so any outer tint
			// survives.
			this.mfColorRef.r = color.r;
			this.mfColorRef.g = color.g;
			this.mfColorRef.b = color.b;
			GUI.color = this.mfColorRef;
		}
		// The hint appears only in the normal state, i.e. only while a touch will be accepted.
		if (this.meState == InsectInfoLayer.E_STATE_HINT.E_STATE_NORMAL)
		{
			PlatformUtility.GUI_Label(this.touchScreenTitleRect, this.sTouchToContinueString, this.mrefHintTitleStyle);
		}
		if (this.meState == InsectInfoLayer.E_STATE_HINT.E_STATE_FADEOUT)
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture(this.mRect, this.mOverlayTexture);
			PlatformUtility.GUI_NonGraphicalDrawTexture(this.mlRect, this.mBackgroundPanelTexture);
		}
		// Same 20-unit inset as Init; with mlRect this gives a group at (20, 222, 728, 580), and
		// every rect below is relative to it.
		this.mTempRect = this.mlRect;
		this.mTempRect.x = this.mlRect.x + 20f;
		this.mTempRect.width = this.mlRect.width - 20f * 2f;
		GUI.BeginGroup(PlatformUtility.GetPlatformRect(this.mTempRect));
		// Right-aligned foreground: x = 768 - 380 = 388.
		Rect position = new Rect(768f - this.kLoadingForegroundSize.x, 0f, this.kLoadingForegroundSize.x, this.kLoadingForegroundSize.y);
		PlatformUtility.GUI_NonGraphicalDrawTexture(this.kLoadingUpperStorePlateSize, this.maStoreOverlayTexture);
		PlatformUtility.GUI_NonGraphicalDrawTexture(position, this.maLoadingForegroundTexture);
		// Centres the 256x256 icon on (610, 190), giving the rect (482, 62, 256, 256).
		PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(610f - this.kLoadingInsectSize.x / 2f, 190f - this.kLoadingInsectSize.y / 2f, this.kLoadingInsectSize.x, this.kLoadingInsectSize.y), this.maIcon);
		// Both text styles are rebuilt on every draw call; the title is white and anchored
		// lower-right inside a 350x90 box.
		GUIStyle gUIStyle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
		gUIStyle.normal.textColor = Color.white;
		gUIStyle.alignment = TextAnchor.LowerRight;
		gUIStyle.wordWrap = true;
		gUIStyle.font = this.mrefTitleButtonFont;
		PlatformUtility.GUI_Label(new Rect(20f, 100f, 350f, 90f), this.maBugTitle, gUIStyle);
		GUIStyle gUIStyle2 = new GUIStyle();
		gUIStyle2.normal.textColor = new Color(0.45882353f, 0.101960786f, 0f);
		gUIStyle2.alignment = TextAnchor.UpperRight;
		gUIStyle2.wordWrap = true;
		gUIStyle2.font = this.mrefMainmenuButtonFont;
		PlatformUtility.GUI_Label(new Rect(20f, 200f, 350f, 180f), this.maBugDescription, gUIStyle2);
		GUI.EndGroup();
		// Restores the colour saved before fading so layers drawn later are not tinted.
		GUI.color = color;
		if (this.mbDisableOtherDrawloop)
		{
			PlatformUtility.BeginDrawGroup(true);
		}
		// Android's back key counts as a tap; the position argument is ignored by OnTouchReleased.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			this.OnTouchReleased(Vector2.one);
		}
	}

	/// <summary>
	/// Ignored unless in the normal state, so taps during either fade do nothing and a fade-out
	/// cannot be restarted.
	/// </summary>
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{
		if (this.meState != InsectInfoLayer.E_STATE_HINT.E_STATE_NORMAL)
		{
			return;
		}
		AudioManager.Instance.PlayEffect("ButtonCancel");
		// Stores the fade-out end time one second ahead, which OnDraw and OnProcess read as the
		// remaining time.
		this.mfDuration = Time.realtimeSinceStartup + 1f;
		this.meState = InsectInfoLayer.E_STATE_HINT.E_STATE_FADEOUT;
	}

	public override void OnProcess()
	{
		switch (this.meState)
		{
		case InsectInfoLayer.E_STATE_HINT.E_STATE_FADEIN:
			// Fade-in does nothing until a full second has passed since the start time.
			if (Time.realtimeSinceStartup - this.mfDuration < 1f)
			{
			}
			else
			{
				this.meState = InsectInfoLayer.E_STATE_HINT.E_STATE_NORMAL;
				// Registers with the touch manager again; the constructor has already registered
				// this layer once.
				TouchEventManager.GetInstance().AddObserver(this);
			}
			break;
		case InsectInfoLayer.E_STATE_HINT.E_STATE_FADEOUT:
		{
			float num = (this.mfDuration - Time.realtimeSinceStartup) / 1f;
			num *= num * num;
			// Once the end time is reached, listeners are told the layer is finished, and the draw
			// group held since construction is closed. The flag is then cleared so OnDraw stops
			// toggling groups.
			if (this.mfDuration - Time.realtimeSinceStartup <= 0f)
			{
				if (this.EndInfoLayer != null)
				{
					this.EndInfoLayer(this, new EventArgs());
				}
				PlatformUtility.EndDrawGroup();
				this.mbDisableOtherDrawloop = false;
				TouchEventManager.GetInstance().RemoveObserver(this);
			}
			break;
		}
		default:
			break;
		}
		base.OnProcess();
	}

	/// <summary>
	/// Only the runtime-created overlay texture is destroyed; the loaded textures and cached style
	/// are just dereferenced.
	/// </summary>
	public override void OnDestroy()
	{
		this.mBackgroundPanelTexture = null;
		if (this.mOverlayTexture != null)
		{
			UnityEngine.Object.Destroy(this.mOverlayTexture);
			this.mOverlayTexture = null;
		}
		this.maLoadingForegroundTexture = null;
		this.maStoreOverlayTexture = null;
		this.maIcon = null;
		this._refButtonStyle = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Exposes the centred panel rect to subclasses.
	/// </summary>
	protected Rect GetMlRect()
	{
		return this.mlRect;
	}

	/// <summary>
	/// States run FADEIN, NORMAL, FADEOUT in that order: fade-in ends via OnProcess, and fade-out
	/// begins only from NORMAL via OnTouchReleased.
	/// </summary>
	private enum E_STATE_HINT
	{
		E_STATE_FADEIN,
		E_STATE_NORMAL,
		E_STATE_FADEOUT
	}
}
