/*
 * Runs a pause panel that zooms out of a given start rectangle, shows three swipeable hint pages
 * with pulsing arrow buttons and four action buttons, then zooms back and carries out the chosen
 * action. OnProcess drives a state machine (pop-in, normal, pop-out, one extra frame, end) that
 * resizes mRect and registers or removes the touch observer, while OnDraw renders whatever mRect
 * currently holds and turns button presses into StartToClose calls. The actual resume, retry or
 * level-select work only runs in CloseWithCloseType, one OnProcess call after the pop-out
 * animation finishes, so the game stays paused while the panel shrinks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All layout values are in a 768 by 1024 reference space, the same size used for the full-screen
/// overlay rectangle.
/// </summary>
public class PauseMenuLayer : UIHorizontalScrollLayer, IUILayer, IUIInfoLayer
{
	/// <summary>
	/// Final panel size; static because the base constructor call reads its width, and instance
	/// fields cannot be used there.
	/// </summary>
	private static Vector2 rectSize = new Vector2(660f, 640f);

	private const float kTutorialItemOffsetY = -40f;

	private const float pauseTitleHeight = 0.2f;

	private const float kRectBorder = 20f;

	/// <summary>
	/// Length in seconds of both the pop-in and pop-out animations; the code repeats the literal
	/// 0.5 rather than reading this constant.
	/// </summary>
	private const float kTimeForPauseToPopUp = 0.5f;

	public Texture2D mBackgroundPanelTexture;

	private GUIStyle _refPauseButtonStyle;

	private Texture2D mOverlayTexture;

	private string tPauseText;

	private string tPausedText;

	private string tRetryText;

	private string tResumeText;

	private string tLevelSelectText;

	private string tStoreText;

	private static string STR_LEVEL_SELECT;

	private Rect mlRect;

	private Rect mrStartRect;

	private Rect mrFullScreenRect;

	private Rect mrLeftArrowRect;

	private Rect mrRightArrowRect;

	private Rect mrLeftArrowTouchRect;

	private Rect mrRightArrowTouchRect;

	private float xLength;

	private float yLength;

	private Rect tGameStateScreenRect;

	private Rect PauseResumeButtonPosition;

	private Rect PauseResetLevelButtonPosition;

	private Rect restartButtonPosition;

	private Rect storeButtonPosition;

	/// <summary>
	/// Button edge length; 128 is also the height of each of the four action button slots in
	/// OnDraw.
	/// </summary>
	private float buttonSize = 128f;

	private float buttonGap = 80f;

	private float buttonGapY = 80f;

	private float buttonFromTop = 8f;

	private float gameStateTextOffsetY = 80f;

	private Vector2 kTutorialItemSize = new Vector2(560f, 420f);

	private Vector2 kTouchButtonScale = new Vector2(1f, 1f);

	/// <summary>
	/// One HUDHintItem per entry of maItems, laid out side by side one panel width apart so the
	/// scroll offset selects the visible page.
	/// </summary>
	private List<UILayer> mArrayHintItems = new List<UILayer>();

	/// <summary>
	/// Which action CloseWithCloseType performs; set by StartToClose and defaults to resume.
	/// </summary>
	private PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE meCloseType = PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_RESUME;

	/// <summary>
	/// Current animation state; OnDraw compares it with &lt;=, so the enum order matters.
	/// </summary>
	private PauseMenuLayer.E_PAUSE_STATE meState;

	/// <summary>
	/// Ids handed to HUDHintItem, one per page; the array length also sets miTotalPages.
	/// </summary>
	private static int[] maItems = new int[]
	{
		0,
		1,
		2
	};

	/// <summary>
	/// Scratch rectangle reused every frame to avoid allocating a new Rect.
	/// </summary>
	private Rect mTempRect;

	private GUIStyle _refStyleRefGameState;

	private GUIStyle _mrButtonStyle;

	private GUIStyle _mrLeftButtonStyle;

	/// <summary>
	/// During pop-in this holds the start time; after StartToClose it holds the deadline, half a
	/// second ahead.
	/// </summary>
	private float mfDuration;

	/// <summary>
	/// Reused colour whose alpha fades the whole panel during the pop animations.
	/// </summary>
	private Color mTimeScaleColor = Color.white;

	public event EventHandler EndInfoLayer;

	/// <summary>
	/// Lazily built from the active GUI skin on first access, which happens inside OnDraw; later
	/// calls return the cached style.
	/// </summary>
	private GUIStyle mrefPauseButtonStyle
	{
		get
		{
			if (this._refPauseButtonStyle == null)
			{
				this._refPauseButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				this._refPauseButtonStyle.normal.background = ResourceManager.Instance.PauseButtonTexture;
				this._refPauseButtonStyle.normal.textColor = Color.black;
				this._refPauseButtonStyle.active.background = ResourceManager.Instance.PauseButtonHeightTexture;
				this._refPauseButtonStyle.active.textColor = Color.blue;
				this._refPauseButtonStyle.font = PlatformUtility.LoadFont(10, 0x10, 0x1E);
			}
			return this._refPauseButtonStyle;
		}
	}

	/// <summary>
	/// Style for the paused caption, created on first use from the skin's GameStateText style.
	/// </summary>
	private GUIStyle mrefStyleRefGameState
	{
		get
		{
			if (this._refStyleRefGameState == null)
			{
				this._refStyleRefGameState = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
				this._refStyleRefGameState.font = PlatformUtility.LoadFont(10, 0x14, 0x28);
			}
			return this._refStyleRefGameState;
		}
	}

	/// <summary>
	/// Right-arrow page button style; normal and pressed textures differ so presses are visible.
	/// </summary>
	private GUIStyle mrButtonStyle
	{
		get
		{
			if (this._mrButtonStyle == null)
			{
				this._mrButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				this._mrButtonStyle.normal.background = ResourceManager.Instance.ArrowFlashyTexture;
				this._mrButtonStyle.active.background = ResourceManager.Instance.PressedArrowFlashyTexture;
			}
			return this._mrButtonStyle;
		}
	}

	/// <summary>
	/// Left-arrow counterpart of mrButtonStyle.
	/// </summary>
	private GUIStyle mrLeftButtonStyle
	{
		get
		{
			if (this._mrLeftButtonStyle == null)
			{
				this._mrLeftButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
				this._mrLeftButtonStyle.normal.background = ResourceManager.Instance.ArrowLeftFlashyTexture;
				this._mrLeftButtonStyle.active.background = ResourceManager.Instance.PressedArrowLeftFlashyTexture;
			}
			return this._mrLeftButtonStyle;
		}
	}

	/// <summary>
	/// Starts in pop-in with mRect equal to the start rectangle; OnProcess then grows it into the
	/// centred panel.
	/// </summary>
	public PauseMenuLayer(Rect _startRect) : base(new Rect(0f, 0f, 0f, 0f), 0, (int)PauseMenuLayer.rectSize.x)
	{
		this.mBackgroundPanelTexture = (PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D);
		this.tPauseText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAUSE);
		this.tPausedText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PAUSED);
		this.tRetryText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RETRY);
		this.tResumeText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RESUME);
		this.tLevelSelectText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVELSELECT);
		this.tStoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_STORE);
		PauseMenuLayer.STR_LEVEL_SELECT = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVEL_SELECT);
		// Centres the panel: x = (768 - 660) / 2 = 54 and y = (1024 - 640) / 2 = 192.
		this.tGameStateScreenRect = new Rect((768f - PauseMenuLayer.rectSize.x) / 2f, (1024f - PauseMenuLayer.rectSize.y) / 2f, PauseMenuLayer.rectSize.x, PauseMenuLayer.rectSize.y);
		this.mrStartRect = _startRect;
		this.mlRect = this.tGameStateScreenRect;
		this.mRect = this.mrStartRect;
		// A 1x1 dark, 90 percent opaque texture stretched over the screen; Apply uploads the pixel
		// so it actually draws.
		this.mOverlayTexture = new Texture2D(1, 1);
		this.mOverlayTexture.SetPixel(0, 0, new Color(0.1f, 0.1f, 0.1f, 0.9f));
		this.mOverlayTexture.Apply();
		this.mrFullScreenRect = new Rect(0f, 0f, 768f, 1024f);
		// Distance from the start corner to the final corner, scaled by the eased progress in
		// OnProcess.
		this.xLength = this.tGameStateScreenRect.x - this.mrStartRect.x;
		this.yLength = this.tGameStateScreenRect.y - this.mrStartRect.y;
		// Pop-in timing starts at construction, not at the first frame.
		this.mfDuration = Time.realtimeSinceStartup;
		this.meState = PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPIN;
		Rect tutorialItemRect = this.tGameStateScreenRect;
		tutorialItemRect.x = this.tGameStateScreenRect.x + 20f;
		tutorialItemRect.width = this.tGameStateScreenRect.width - 40f;
		// Shrinks the hint item to fit the 20 pixel inset on each side while keeping its aspect
		// ratio; with 660 - 40 = 620 and a 560 wide item this branch is skipped.
		if (tutorialItemRect.width < this.kTutorialItemSize.x)
		{
			float scaleFactor = this.kTutorialItemSize.y / this.kTutorialItemSize.x;
			this.kTutorialItemSize.x = tutorialItemRect.width;
			this.kTutorialItemSize.y *= scaleFactor;
		}
		// With the defaults, itemX = (620 - 560) / 2 = 30 and itemY = (640 - 420) / 2 - 40 = 70,
		// so each page sits centred and lifted 40 pixels.
		float itemX = (tutorialItemRect.width - this.kTutorialItemSize.x) / 2f;
		float itemY = (tutorialItemRect.height - this.kTutorialItemSize.y) / 2f + -40f;
		for (int i = 0; i < PauseMenuLayer.maItems.Length; i++)
		{
			UILayer hintItem = new HUDHintItem(new Rect(itemX + (float)i * this.tGameStateScreenRect.width, itemY, this.kTutorialItemSize.x, this.kTutorialItemSize.y), PauseMenuLayer.maItems[i]);
			this.mArrayHintItems.Add(hintItem);
		}
		this.miTotalPages = PauseMenuLayer.maItems.Length;
		// Both arrows are 128 square and vertically centred on the panel: left at x 54, right at
		// 54 + 660 - 128 = 586, both at y 448.
		this.mrLeftArrowRect = new Rect(this.mlRect.x, this.mlRect.y + this.mlRect.height / 2f - 64f, 128f, 128f);
		this.mrRightArrowRect = new Rect(this.mlRect.x + this.mlRect.width - 128f, this.mlRect.y + this.mlRect.height / 2f - 64f, 128f, 128f);
		// Touch rectangles are the arrow rectangles scaled about their centres by
		// kTouchButtonScale; with a scale of 1 they match the arrows exactly.
		this.mrLeftArrowTouchRect = new Rect(this.mrLeftArrowRect.x + this.mrLeftArrowRect.width / 2f - this.mrLeftArrowRect.width * this.kTouchButtonScale.x / 2f, this.mrLeftArrowRect.y + this.mrLeftArrowRect.height / 2f - this.mrLeftArrowRect.height * this.kTouchButtonScale.y / 2f, this.mrLeftArrowRect.width * this.kTouchButtonScale.x, this.mrLeftArrowRect.height * this.kTouchButtonScale.y);
		this.mrRightArrowTouchRect = new Rect(this.mrRightArrowRect.x + this.mrRightArrowRect.width / 2f - this.mrRightArrowRect.width * this.kTouchButtonScale.x / 2f, this.mrRightArrowRect.y + this.mrRightArrowRect.height / 2f - this.mrRightArrowRect.height * this.kTouchButtonScale.y / 2f, this.mrRightArrowRect.width * this.kTouchButtonScale.x, this.mrRightArrowRect.height * this.kTouchButtonScale.y);
	}

	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		// Captured before any button handling so a press that starts closing still finishes
		// drawing this frame as normal.
		bool bIsNormalState = this.meState == PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_NORMAL;
		float timeScale = 1f;
		Color c = GUI.color;
		// Pop-in fades the panel in as elapsed time over half a second, e.g. 0.25 s gives alpha
		// 0.5; RGB are kept from the current GUI colour.
		if (this.meState == PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPIN)
		{
			timeScale = (Time.realtimeSinceStartup - this.mfDuration) / 0.5f;
			this.mTimeScaleColor.r = c.r;
			this.mTimeScaleColor.g = c.g;
			this.mTimeScaleColor.b = c.b;
			this.mTimeScaleColor.a = timeScale;
			GUI.color = this.mTimeScaleColor;
		}
		else if (this.meState == PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPOUT)
		{
			// Pop-out fades out using the time left until the deadline set by StartToClose.
			timeScale = (this.mfDuration - Time.realtimeSinceStartup) / 0.5f;
			this.mTimeScaleColor.r = c.r;
			this.mTimeScaleColor.g = c.g;
			this.mTimeScaleColor.b = c.b;
			this.mTimeScaleColor.a = timeScale;
			GUI.color = this.mTimeScaleColor;
		}
		// The dimming overlay covers pop-in, normal and pop-out, but not the last frame or the
		// ended state.
		if (this.meState <= PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPOUT)
		{
			PlatformUtility.GUI_NonGraphicalDrawTexture(this.mrFullScreenRect, this.mOverlayTexture);
		}
		PlatformUtility.GUI_NonGraphicalDrawTexture(this.mRect, this.mBackgroundPanelTexture);
		if (this.meState == PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_NORMAL)
		{
			// Hint pages are clipped to the panel minus a 20 pixel border on each side, matching
			// the layout computed in the constructor.
			this.mTempRect.x = this.mRect.x + 20f;
			this.mTempRect.y = this.mRect.y;
			this.mTempRect.width = this.mRect.width - 40f;
			this.mTempRect.height = this.mRect.height;
			GUI.BeginGroup(PlatformUtility.GetPlatformRect(this.mTempRect));
			foreach (UILayer hintItem in this.mArrayHintItems)
			{
				hintItem.OnDraw(this.mTempRect, this.getCurrentPageOffset());
			}
			GUI.EndGroup();
			float scale = 1f;
			// Converts the base class page number to a zero-based index for the arrow tests and
			// SetNextPage.
			int currentPage = this.getCurrentPage() - 1;
			if (currentPage > 0 || currentPage < this.miTotalPages - 1)
			{
				// Pulses the arrows between 0.8 and 1.0 of their size at about one cycle per
				// second.
				scale = (float)Math.Sin((double)(Time.realtimeSinceStartup * 6.28f)) * 0.1f + 0.9f;
			}
			if (currentPage > 0)
			{
				// Scales the touch rectangle about its centre so the arrow pulses in place.
				Vector2 scaledSize = new Vector2(this.mrLeftArrowTouchRect.width * scale, this.mrLeftArrowTouchRect.height * scale);
				Rect scaledRect = new Rect(this.mrLeftArrowTouchRect.x + this.mrLeftArrowTouchRect.width / 2f - scaledSize.x / 2f, this.mrLeftArrowTouchRect.y + this.mrLeftArrowTouchRect.height / 2f - scaledSize.y / 2f, scaledSize.x, scaledSize.y);
				// Only drawn on pages after the first, and the press moves one page back.
				if (PlatformUtility.GUI_Button(scaledRect, string.Empty, this.mrLeftButtonStyle) && currentPage > 0)
				{
					this.SetNextPage(currentPage - 1);
				}
			}
			if (currentPage < this.miTotalPages - 1)
			{
				Vector2 scaledSize2 = new Vector2(this.mrRightArrowTouchRect.width * scale, this.mrRightArrowTouchRect.height * scale);
				Rect scaledRect2 = new Rect(this.mrRightArrowTouchRect.x + this.mrRightArrowTouchRect.width / 2f - scaledSize2.x / 2f, this.mrRightArrowTouchRect.y + this.mrRightArrowTouchRect.height / 2f - scaledSize2.y / 2f, scaledSize2.x, scaledSize2.y);
				if (PlatformUtility.GUI_Button(scaledRect2, string.Empty, this.mrButtonStyle) && currentPage < this.miTotalPages - 1)
				{
					this.SetNextPage(currentPage + 1);
				}
			}
		}
		if (bIsNormalState)
		{
			// Measures the paused caption and places mTempRect in the middle of the top band,
			// which is 20 percent of the panel height.
			Vector2 textSize = this.mrefStyleRefGameState.CalcSize(new GUIContent(this.tPausedText));
			PlatformUtility.GetOriginScreenVector(ref textSize);
			this.mTempRect.x = this.mRect.x + (this.mRect.width - textSize.x) / 2f;
			this.mTempRect.y = this.mRect.y + this.mRect.height * 0.2f / 2f - textSize.y / 2f;
			this.mTempRect.width = textSize.x;
			this.mTempRect.height = textSize.y;
		}
		// Space left under the title band and hint item: 640 - (128 + 420) = 92 for the default
		// panel.
		float platformHintHeight = this.mRect.height - (this.mRect.height * 0.2f + this.kTutorialItemSize.y);
		// Centres a 128 button in that leftover space after the -40 hint offset: 192 + 128 + 420 -
		// 40 + 46 - 64 = 682.
		float buttonY = this.mRect.y + this.mRect.height * 0.2f + this.kTutorialItemSize.y + -40f + platformHintHeight / 2f - this.buttonSize * 0.5f;
		float buttonX = this.mRect.x;
		// Button positions are recomputed every frame from mRect; during normal state timeScale is
		// 1, so each button is 128 square.
		float sizeScaled = this.buttonSize * timeScale;
		// The panel is split into four equal columns (resume, store, retry, level select), each
		// button centred in its column, e.g. (165 - 128) / 2 = 18.5 from the column edge.
		this.PauseResumeButtonPosition.x = buttonX + (this.mRect.width / 4f - sizeScaled) / 2f;
		this.PauseResumeButtonPosition.y = buttonY;
		this.PauseResumeButtonPosition.width = sizeScaled;
		this.PauseResumeButtonPosition.height = sizeScaled;
		buttonX += this.mRect.width / 4f;
		this.storeButtonPosition.x = buttonX + (this.mRect.width / 4f - sizeScaled) / 2f;
		this.storeButtonPosition.y = buttonY;
		this.storeButtonPosition.width = sizeScaled;
		this.storeButtonPosition.height = sizeScaled;
		buttonX += this.mRect.width / 4f;
		this.restartButtonPosition.x = buttonX + (this.mRect.width / 4f - sizeScaled) / 2f;
		this.restartButtonPosition.y = buttonY;
		this.restartButtonPosition.width = sizeScaled;
		this.restartButtonPosition.height = sizeScaled;
		buttonX += this.mRect.width / 4f;
		this.PauseResetLevelButtonPosition.x = buttonX + (this.mRect.width / 4f - sizeScaled) / 2f;
		this.PauseResetLevelButtonPosition.y = buttonY;
		this.PauseResetLevelButtonPosition.width = sizeScaled;
		this.PauseResetLevelButtonPosition.height = sizeScaled;
		if (bIsNormalState)
		{
			// Retry, store and level select are hidden when the HUD asks for it, and act only
			// while no object named Fade exists.
			if (!HUDController.mbNeedHideRetryButton && PlatformUtility.GUI_Button(this.restartButtonPosition, this.tRetryText, this.mrefPauseButtonStyle))
			{
				GameObject fadeObject = GameObject.Find("Fade");
				if (fadeObject == null)
				{
					AudioManager.Instance.PlayEffect("ButtonSelect");
					this.StartToClose(PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_RETRY);
				}
			}
		}
		if (bIsNormalState)
		{
			if (!HUDController.mbNeedHideRetryButton && PlatformUtility.GUI_Button(this.storeButtonPosition, this.tStoreText, this.mrefPauseButtonStyle))
			{
				GameObject fadeObject = GameObject.Find("Fade");
				if (fadeObject == null)
				{
					// Opens the store on top of the pause panel without closing it.
					HUDController hudController = GameLogic.HUD.GetComponent<HUDController>();
					if (hudController != null)
					{
						AudioManager.Instance.PlayEffect("ButtonSelect");
						hudController.showStorePanel(-1);
					}
				}
			}
		}
		// Resume is always shown and can also be triggered by releasing Escape on Android, which
		// is the back key there.
		if (bIsNormalState && (PlatformUtility.GUI_Button(this.PauseResumeButtonPosition, this.tResumeText, this.mrefPauseButtonStyle) || (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))))
		{
			AudioManager.Instance.PlayEffect("ButtonOK");
			this.StartToClose(PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_RESUME);
		}
		if (bIsNormalState)
		{
			if (!HUDController.mbNeedHideRetryButton && PlatformUtility.GUI_Button(this.PauseResetLevelButtonPosition, PauseMenuLayer.STR_LEVEL_SELECT, this.mrefPauseButtonStyle))
			{
				GameObject fadeObject = GameObject.Find("Fade");
				if (fadeObject == null)
				{
					// Level select notifies the autosave manager before the close animation
					// starts; the level change itself waits for CloseWithCloseType.
					AutoSaveManager.Instance.OnSelectLevelClicked();
					this.StartToClose(PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_LEVELSELECT);
					AudioManager.Instance.PlayEffect("GameComplete");
				}
			}
		}
		// Restores the GUI colour changed for the fade so later drawing is unaffected.
		GUI.color = c;
	}

	/// <summary>
	/// Begins the pop-out: the deadline is half a second from now, and the touch observer is
	/// removed at once so no further swipes reach the pages.
	/// </summary>
	private void StartToClose(PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE _type)
	{
		this.mfDuration = Time.realtimeSinceStartup + 0.5f;
		this.meState = PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPOUT;
		this.meCloseType = _type;
		TouchEventManager.GetInstance().RemoveObserver(this);
	}

	/// <summary>
	/// Called once from OnProcess after pop-out; every branch resets the speed factor and raises
	/// EndInfoLayer.
	/// </summary>
	private void CloseWithCloseType()
	{
		switch (this.meCloseType)
		{
		// Blocks dying, resumes if still paused, then ends the level and fades to scene 1 with the
		// main menu background.
		case PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_LEVELSELECT:
			CommonData.sForceNotDie = true;
			if (CommonData.mGamePaused)
			{
				GameLogic.resumeGame();
			}
			GameLogic.SpeedScaleFactor = 1f;
			if (this.EndInfoLayer != null)
			{
				this.EndInfoLayer(this, new EventArgs());
			}
			GameLogic.mbMenuState = GameLogic.CurrentLevel;
			GameLogic.sGameLogic.OnLevelEnded();
			GameLogic.sGameLogic.CheckAndModifyPotionUsage();
			LevelLoadFade.FadeAndLoadLevel(1, -1, -1, LevelLoadFade.mainMenuBg, 2f);
			break;
		// Only resets speed, resumes and notifies listeners; the current level continues.
		case PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_RESUME:
			GameLogic.SpeedScaleFactor = 1f;
			GameLogic.resumeGame();
			if (this.EndInfoLayer != null)
			{
				this.EndInfoLayer(this, new EventArgs());
			}
			break;
		// Resumes, restarts the level state, clears the mushroom column flag and finally calls
		// restartLevel after notifying listeners.
		case PauseMenuLayer.E_PAUSEMENU_CLOSE_TYPE.CLOSE_RETRY:
			CommonData.sForceNotDie = true;
			GameLogic.resumeGame();
			GameLogic.SpeedScaleFactor = 1f;
			GameLogic.sGameLogic.OnLevelRestart();
			MoveControl.mushroomColumnCreated = false;
			if (this.EndInfoLayer != null)
			{
				this.EndInfoLayer(this, new EventArgs());
			}
			GameLogic.sGameLogic.CheckAndModifyPotionUsage();
			GameLogic.sGameLogic.restartLevel();
			break;
		}
	}

	/// <summary>
	/// Must be called every frame; the state changes here are what move the panel through its
	/// animations.
	/// </summary>
	public override void OnProcess()
	{
		switch (this.meState)
		{
		case PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPIN:
			// Pop-in progress is cubed, so 0.25 s gives 0.5 cubed = 0.125 and a 82.5 by 80 panel,
			// growing slowly then quickly.
			if (Time.realtimeSinceStartup - this.mfDuration < 0.5f)
			{
				float percentage = (Time.realtimeSinceStartup - this.mfDuration) / 0.5f;
				percentage *= percentage * percentage;
				this.mRect.x = this.mrStartRect.x + this.xLength * percentage;
				this.mRect.y = this.mrStartRect.y + this.yLength * percentage;
				this.mRect.width = this.tGameStateScreenRect.width * percentage;
				this.mRect.height = this.tGameStateScreenRect.height * percentage;
			}
			else
			{
				// The touch observer is added only once the panel is fully open.
				this.meState = PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_NORMAL;
				TouchEventManager.GetInstance().AddObserver(this);
			}
			break;
		case PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_POPOUT:
		{
			// Mirrors pop-in using the time remaining, so the panel shrinks from full size back
			// toward the start corner.
			float percentage = (this.mfDuration - Time.realtimeSinceStartup) / 0.5f;
			percentage *= percentage * percentage;
			this.mRect.x = this.mrStartRect.x + this.xLength * percentage;
			this.mRect.y = this.mrStartRect.y + this.yLength * percentage;
			this.mRect.width = this.tGameStateScreenRect.width * percentage;
			this.mRect.height = this.tGameStateScreenRect.height * percentage;
			// Holds one more state before closing so the last shrink frame can be drawn.
			if (this.mfDuration - Time.realtimeSinceStartup <= 0f)
			{
				this.meState = PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_ONEMOREFRAMEFORUPDATE;
			}
			break;
		}
		// Runs the chosen close action exactly once, then parks in END.
		case PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_ONEMOREFRAMEFORUPDATE:
			this.CloseWithCloseType();
			this.meState = PauseMenuLayer.E_PAUSE_STATE.E_PAUSEMENU_END;
			break;
		// Normal and end states pin mRect to the full panel and update the hint pages.
		default:
			this.mRect.x = this.tGameStateScreenRect.x;
			this.mRect.y = this.tGameStateScreenRect.y;
			this.mRect.width = this.tGameStateScreenRect.width;
			this.mRect.height = this.tGameStateScreenRect.height;
			foreach (UILayer hintItem in this.mArrayHintItems)
			{
				hintItem.OnProcess();
			}
			break;
		}
		// The base scroll layer is updated in every state.
		base.OnProcess();
	}

	/// <summary>
	/// Removes the touch observer even if the panel never closed, and destroys the overlay texture
	/// this layer created.
	/// </summary>
	public override void OnDestroy()
	{
		TouchEventManager.GetInstance().RemoveObserver(this);
		this.mBackgroundPanelTexture = null;
		this._refPauseButtonStyle = null;
		UnityEngine.Object.Destroy(this.mOverlayTexture);
		this.mOverlayTexture = null;
		this.tPauseText = null;
		this.tPausedText = null;
		this.tRetryText = null;
		this.tResumeText = null;
		this.tLevelSelectText = null;
		// Clears a static string shared by all instances; the constructor sets it again.
		PauseMenuLayer.STR_LEVEL_SELECT = null;
		foreach (UILayer hintItem in this.mArrayHintItems)
		{
			hintItem.OnDestroy();
		}
		this._refStyleRefGameState = null;
		// Each hint item gets OnDestroy before the list is emptied.
		this.mArrayHintItems.Clear();
		base.OnDestroy();
	}

	/// <summary>
	/// Action to run after pop-out; CLOSE_RESUME is the default.
	/// </summary>
	private enum E_PAUSEMENU_CLOSE_TYPE
	{
		CLOSE_RETRY,
		CLOSE_RESUME,
		CLOSE_LEVELSELECT
	}

	/// <summary>
	/// Order matters: OnDraw treats every state up to POPOUT as showing the overlay.
	/// </summary>
	private enum E_PAUSE_STATE
	{
		E_PAUSEMENU_POPIN,
		E_PAUSEMENU_NORMAL,
		E_PAUSEMENU_POPOUT,
		E_PAUSEMENU_ONEMOREFRAMEFORUPDATE,
		E_PAUSEMENU_END
	}
}
