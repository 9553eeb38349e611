/*
 * Builds and runs the in-game HUD: score, gnomero count, XP bar and level, survival multiplier,
 * pause and help buttons, a touch zone for the player, and floating "+score" labels. Start creates
 * every widget once and starts a once-per-second coroutine. Update then refreshes the values each
 * frame, moves and recycles the floating labels, pulses the help icon, and passes the frame on to
 * UIKitWidgetFactory and NotificationPanelManager. The floating labels borrow from a pool of six
 * text instances. AddScoreText takes from that pool, and Update and restartLevel give instances
 * back. mbScalingInProgress lets the XP upgrade coroutine stop Update from changing the bar fill
 * while the effect plays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HUDElement : MonoBehaviour
{
	/// <summary>
	/// One floating score label. It holds a pooled text instance from AddScoreText until Update
	/// sees showTimer reach zero.
	/// </summary>
	public class PopText
	{
		public string textOut;

		/// <summary>
		/// Seconds left to show the label. Update keeps it fully opaque until the last 0.6666667 s,
		/// then fades it out in step with this value.
		/// </summary>
		public float showTimer;

		public UITextInstance textInstance;
	}

	private UITextInstance auiGameScore;

	private UITextInstance auiGameEXP;

	private UITextInstance auiGnomeroText;

	private UITextInstance auiSurvivalMultiplierValueText;

	/// <summary>
	/// A second copy of the multiplier text, placed on top of the first.
	/// OnSurvivalMultiplierChanged destroys the main copy and animates this one.
	/// playSurvivalMultiplierTextMultiplier then creates the main copy again and crossfades between
	/// the two.
	/// </summary>
	private UITextInstance auiSurvivalMultiplierValueScaleDownText;

	private UITextInstance auiPauseButtonText;

	private UIButton auiPauseButton;

	private UIButton auiPlayerTouchZone;

	public bool mbExit;

	private UITextInstance auiPauseText;

	public UIToolkit aUITextToolkit;

	public UIToolkit aUIBlueTextToolkit;

	public UIToolkit aUIIconToolkit;

	private static string[] arraytsIconImageResourcePath = new string[5] { "Icon-life2.png", "Icon-life1.png", "Icon-life5.png", "Icon-life4.png", "Icon-life3.png" };

	private UIStateSprite auiGnomeroIcon;

	private int miGnomrID;

	private UIStateSprite aXPProgress;

	private UIStateSprite aXPProgressLayout;

	private UIText textBlue;

	private UIButton auiNotificationIcon;

	/// <summary>
	/// True while XPUpgradeEffectRoutine runs. Update then skips setting the bar's fill, so the bar
	/// stays full for the whole effect.
	/// </summary>
	private bool mbScalingInProgress;

	private UIAnimation notificationClosingAnimation;

	private int miCurrentExpLevel = -1;

	/// <summary>
	/// Target size of the touch zone in reference pixels. Start scales the zone so its width is 64,
	/// and UpdatePlayerTouchZonePos subtracts half of each axis to centre it.
	/// </summary>
	private Vector2 kDragButtonSize = new Vector2(64f, 64f);

	/// <summary>
	/// Depth given to the next pop label taken from the pool. It steps -1, -2, -3 and then wraps to
	/// -1. It also returns to -1 whenever all six instances are free.
	/// </summary>
	private int miScoreTextLayer = -1;

	private UIStateSprite auiXPCoinIcon;

	private UIStateSprite auiPotionIcon;

	/// <summary>
	/// Unscaled size of the progress bar sprite. The fill width is the level percentage times x.
	/// </summary>
	private Vector2 aUITextureSize;

	private UIUVRect originUVRect;

	private bool mbStep1Finished;

	private Color aOriginPlayerTouchZoneColor = Color.white;

	/// <summary>
	/// Fractions of the real screen size used for the end point of the gnomero float effect. The y
	/// value is scaled by 3.2 for the horizontal coordinate, and the x value gives the vertical
	/// one.
	/// </summary>
	private static Vector2 fRunPos = new Vector2(0.04f, 0.13f);

	public Vector2 fPauseButtonPos = default(Vector2);

	public float TweakFloatValue0 = 0.032f;

	public float TweakFloatValue1 = 0.45f;

	public float TweakFloatValue2 = 0.75f;

	public Vector2 TweakPosition = default(Vector2);

	private Vector2Int iPos = new Vector2Int(0, 0);

	/// <summary>
	/// Width of the score text measured in Start while it shows "2,000", before it changes to "0"
	/// and before the HUD scale adjustment.
	/// </summary>
	private float fScoreTextInitialWidth;

	public float fScoreTextInitialScaleFactor = 0.75f;

	private List<UITextInstance> aScoreUITextInstanceBuffer = new List<UITextInstance>();

	private const int kCounterUITextInstanceBuffer = 6;

	/// <summary>
	/// Free text instances for pop labels. Start fills it with six.
	/// </summary>
	private List<UITextInstance> aInactiveScoreUITextInstanceBuffer = new List<UITextInstance>();

	private const int kMaxGnomeroInstanceCounter = 6;

	private List<PopupDialog> aGnomeroInstanceBuffer = new List<PopupDialog>();

	private const float kfNotificationIconStaysTime = 10f;

	/// <summary>
	/// Seconds the help icon has been shown and enabled. StartNotificationIcon resets it to zero,
	/// and Update compares it with 10.
	/// </summary>
	private float mfNotificationIconStaysTime;

	private float mfExpFlashingTimer = -0.1f;

	private const float imagebuttonSize = 80f;

	/// <summary>
	/// Width of the help icon at creation. Dividing the pause button width by this gives the scale
	/// that matches the two buttons' widths.
	/// </summary>
	private float mfNotificationButtonSize;

	private int kiChangeingRound = 4;

	private Vector2 spriteTextureSize = Vector2.zero;

	private const float buttonGap = 0f;

	private const float buttonFromTop = 8f;

	private const float kfExpFlashingTimer = 2f;

	private const float kTimerToShow = 2f;

	private float mfGenericScale = 1f;

	private const float kfSurvivalAnimationTime = 1f;

	private const float kfSurvivalAnimationInitScale = 1.25f;

	private const float kfBigSurvivalAnimationInitScale = 1.25f;

	private const float kfSurvivalAnimationMaxScale = 1.4f;

	private const float kfTextFadeoutAnimationTime = 2.5f;

	private Vector3 v3SurvivalMultiplierEulerRotationAngle = new Vector3(0f, 0f, 20f);

	private Vector3 v3SurvivalMultiplierValueTextInitialScale = default(Vector3);

	private Vector3 v3BigSurvivalMultiplierValueTextInitialScale = default(Vector3);

	private Color iconColor = Color.white;

	/// <summary>
	/// Raised by 0.05 once a second by modifyTextInstances, up to a limit of 1.
	/// </summary>
	private float fTimeScale;

	private Vector3 v3NotificationIconInitialPosition = default(Vector3);

	/// <summary>
	/// Active pop labels. deletingItems collects the ones to remove, so PopTextList is not changed
	/// while it is being walked.
	/// </summary>
	private ArrayList PopTextList = new ArrayList();

	private ArrayList deletingItems = new ArrayList();

	public Vector3 playerTouchZonePosition = default(Vector3);

	private Vector2 PlayerIconPos = new Vector2(0f, 0f);

	private float mfTextFadeoutTimer = 1f;

	/// <summary>
	/// Adjusts scale, not position. The scale goes through
	/// PlatformUtility.SetPlatformOnScreenVector. If x and y were equal beforehand, y is set back
	/// to x, so square sprites stay square even when the platform maps the axes differently.
	/// </summary>
	private void AdjustSpritePosition(UISprite _object)
	{
		Vector3 scale = _object.scale;
		bool num = scale.x == scale.y;
		PlatformUtility.SetPlatformOnScreenVector(ref scale);
		if (num)
		{
			scale.y = scale.x;
		}
		_object.scale = scale;
	}

	/// <summary>
	/// Same as AdjustSpritePosition, but it first enlarges the sprite 1.95 times on
	/// small-resolution iPhones.
	/// </summary>
	private void AdjustSpritePositionHUD(UISprite _object)
	{
		Vector3 scale = _object.scale;
		bool num = scale.x == scale.y;
		if (PlatformUtility.IsIPhoneSmallResolution())
		{
			scale *= 1.95f;
		}
		PlatformUtility.SetPlatformOnScreenVector(ref scale);
		if (num)
		{
			scale.y = scale.x;
		}
		_object.scale = scale;
	}

	/// <summary>
	/// Maps the text scale through WidthOnScreen, then multiplies by 1.8 on small-resolution
	/// iPhones. For example, a 0.4 scale that maps to 0.4 becomes 0.72.
	/// </summary>
	private void AdjustTextScaleHUD(UITextInstance _text)
	{
		float num = 1f;
		if (PlatformUtility.IsIPhoneSmallResolution())
		{
			num = 1.8f;
		}
		_text.textScale = PlatformUtility.WidthOnScreen(_text.textScale) * num;
	}

	private void AdjustTextScale(UITextInstance _text)
	{
		_text.textScale = PlatformUtility.WidthOnScreen(_text.textScale);
	}

	/// <summary>
	/// Unity calls Start before the first Update. Update uses auiGameScore, auiGnomeroText,
	/// auiGameEXP and aXPProgress, all of which are created here.
	/// </summary>
	private void Start()
	{
		spriteTextureSize = aUIIconToolkit.textureSize;
		// Ratio of the screen width to a 768-pixel reference width. For example, a 1536-pixel wide
		// screen gives 2.
		mfGenericScale = (float)Screen.width / 768f;
		UIText uIText = new UIText(aUITextToolkit, "Font/SAF", "SAF_0.png");
		textBlue = new UIText(aUIBlueTextToolkit, "Font/SAF1", "SAF_1.png");
		UIStateSprite uIStateSprite = UIStateSprite.create(aUIIconToolkit, "HUD_Bg.png");
		// On Android screens with that aspect ratio, the background sits slightly lower.
		if (!PlatformUtility.IsAndroid58AspectRatio())
		{
			uIStateSprite.positionFromTopLeft(0.01f, 0.05f);
		}
		else
		{
			uIStateSprite.positionFromTopLeft(0.014f, 0.05f);
		}
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePositionHUD(uIStateSprite);
		}
		UITextInstance obj = uIText.addTextInstance(string.Empty, 0f, 0f, 1f, 1, Color.white, UITextAlignMode.Left, UITextVerticalAlignMode.Middle);
		auiSurvivalMultiplierValueText = textBlue.addTextInstance("X1.0", 0f, 0f, 1.25f, 1, Color.yellow, UITextAlignMode.MiddleLeft, UITextVerticalAlignMode.Middle);
		auiSurvivalMultiplierValueText.positionFromTopLeft(0.055f, 0.2f);
		AdjustTextScaleHUD(auiSurvivalMultiplierValueText);
		auiSurvivalMultiplierValueText.eulerAngles = v3SurvivalMultiplierEulerRotationAngle;
		// Stored after the HUD scale adjustment, so ResetSurvivalMultiplierText and the coroutine
		// restore the adjusted size.
		v3SurvivalMultiplierValueTextInitialScale = auiSurvivalMultiplierValueText.scale;
		auiSurvivalMultiplierValueScaleDownText = textBlue.addTextInstance("X1.0", 0f, 0f, 1.25f, 1, Color.yellow, UITextAlignMode.MiddleLeft, UITextVerticalAlignMode.Middle);
		auiSurvivalMultiplierValueScaleDownText.positionFromTopLeft(0.055f, 0.2f);
		AdjustTextScaleHUD(auiSurvivalMultiplierValueScaleDownText);
		auiSurvivalMultiplierValueScaleDownText.eulerAngles = v3SurvivalMultiplierEulerRotationAngle;
		UITextInstance uITextInstance = textBlue.addTextInstance("SCORE", 0f, 0f, 0.75f, -2, Color.white, UITextAlignMode.Left, UITextVerticalAlignMode.Top);
		uITextInstance.positionFromTopLeft(0.032f, 0.08f);
		AdjustTextScaleHUD(uITextInstance);
		// Created with "2,000" so the width of a typical score can be measured before the text
		// becomes "0".
		auiGameScore = uIText.addTextInstance("2,000", 0f, 0f, fScoreTextInitialScaleFactor, -2, Color.white, UITextAlignMode.Left, UITextVerticalAlignMode.Middle);
		auiGameScore.positionFromTopLeft(0.036f, 0.2f);
		fScoreTextInitialWidth = auiGameScore.width;
		auiGameScore.text = "0";
		AdjustTextScaleHUD(auiGameScore);
		UIStateSprite uIStateSprite2 = UIStateSprite.create(aUIIconToolkit, "icon_XP.png");
		float num = 0.75f;
		uIStateSprite2.scale = new Vector3(num, num, num);
		uIStateSprite2.positionFromTopLeft(0.03f, 0.53f);
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(uIStateSprite2);
		}
		float num2 = 0.045f;
		float num3 = 0.66f;
		aXPProgressLayout = UIStateSprite.create(aUIIconToolkit, "Progressbar_Bg.png");
		if (PlatformUtility.IsIPhoneSmallResolution())
		{
			aXPProgressLayout.positionFromCenter(-0.5f + num2, -0.5f + num3);
		}
		else
		{
			aXPProgressLayout.positionFromCenter(-0.5f + num2, -0.5f + num3);
		}
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(aXPProgressLayout);
		}
		aXPProgress = UIStateSprite.create(aUIIconToolkit, "Progressbar.png");
		if (PlatformUtility.IsIPhoneSmallResolution())
		{
			aXPProgress.positionFromCenter(-0.5f + num2, -0.5f + num3);
		}
		else
		{
			aXPProgress.positionFromCenter(-0.5f + num2, -0.5f + num3);
		}
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(aXPProgress);
		}
		// Runs after AdjustSpritePosition. Dividing the displayed size by the scale recovers the
		// base size. For example, a width of 300 at scale 1.5 gives 200.
		aUITextureSize = new Vector2(aXPProgress.width / aXPProgress.scale.x, aXPProgress.height / aXPProgress.scale.y);
		UpdateUVByWidth(ref aXPProgress, getCurrentXpPercentage() * aUITextureSize.x, aUITextureSize.y);
		// Total XP is the points from this run plus the saved total. getCurrentXpPercentage and
		// Update add them the same way.
		int iPoint = GameLogic.sGameLogic.GetCurrentEXPPoint() + AutoSaveManager.Instance.getTotalExp();
		string text = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVEL_XP_TEXT), AutoSaveManager.Instance.FindXPLevel(iPoint));
		auiGameEXP = textBlue.addTextInstance(text, 0f, 0f, 0.4f, 0, Color.white, UITextAlignMode.Left, UITextVerticalAlignMode.Middle);
		auiGameEXP.positionFromCenter(-0.5f + num2, -0.5f + num3);
		AdjustTextScaleHUD(auiGameEXP);
		mbScalingInProgress = false;
		RefreshMultiplierIconIfNeeded();
		UIStateSprite uIStateSprite3 = UIStateSprite.create(aUIIconToolkit, "gnomeros.png");
		if (PlatformUtility.IsIPhoneSmallResolution())
		{
			uIStateSprite3.positionFromTopLeft(0.031f, 0.34f);
			uIStateSprite3.scale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		else
		{
			uIStateSprite3.positionFromTopLeft(0.029f, 0.34f);
		}
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(uIStateSprite3);
		}
		auiGnomeroText = uIText.addTextInstance(string.Empty, 0f, 0f, 0.65f, 1, Color.white, UITextAlignMode.Left, UITextVerticalAlignMode.Middle);
		auiGnomeroText.text = $"{GameLogic.sGameLogic.GenericUserProfile.iGnomero}";
		auiGnomeroText.positionFromTopLeft(0.036f, 0.39f);
		AdjustTextScaleHUD(auiGnomeroText);
		float num4 = 80f;
		auiPauseButton = UIButton.create(aUIIconToolkit, "Icon-restart.png", "Icon-restart_highlight.png");
		float width = auiPauseButton.width;
		// The top offset is 8 pixels on a 1024 reference height, plus half the difference between
		// width and height, which aligns a button that is not square. 0.010416667 is 8/768 from
		// the right edge.
		auiPauseButton.positionFromTopRight((8f + (width - auiPauseButton.height) / 2f) / 1024f, 0.010416667f);
		auiPauseButton.onTouchUpInside += onTouchUpInsidePauseButton;
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(auiPauseButton);
		}
		auiPauseButtonText = uIText.addTextInstance("Pause", 0f, 0f, (!PlatformUtility.is2xDevices()) ? 0.5f : 0.55f, 0);
		// Parenting the label to the button makes positionCenter centre the label on the button.
		auiPauseButtonText.parentUIObject = auiPauseButton;
		auiPauseButtonText.positionCenter();
		auiPauseButtonText.color = Color.white;
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustTextScaleHUD(auiPauseButtonText);
		}
		aInactiveScoreUITextInstanceBuffer.Clear();
		// The pool size of 6 matches the full-pool check in getAvailableUITextInstance.
		for (int i = 0; i < 6; i++)
		{
			UITextInstance uITextInstance2 = uIText.addTextInstance(string.Empty, 0f, 0f, 0.75f, 1, Color.yellow);
			if (PlatformUtility.IsVeryHighResolution())
			{
				AdjustTextScale(uITextInstance2);
			}
			aInactiveScoreUITextInstanceBuffer.Add(uITextInstance2);
		}
		if (CommonData.kSHOW_INGAME_FPS)
		{
			GameFPSLayer.Instance.NullOp();
			GameFPSLayer.Instance.OnStartUIDraw(uIText);
		}
		auiPlayerTouchZone = UIButton.create(aUIIconToolkit, "gnometouch_zone.png", "gnometouch_zone.png");
		UIButton obj2 = auiPlayerTouchZone;
		// Multiplies the scale so the displayed width becomes 64. For example, a width of 128
		// gives a factor of 0.5.
		obj2.scale *= kDragButtonSize.x / auiPlayerTouchZone.width;
		UpdatePlayerTouchZonePos();
		AdjustSpritePosition(auiPlayerTouchZone);
		// The touch zone starts disabled. SetEnablePlayerTouchZonePos turns it on.
		auiPlayerTouchZone.disabled = true;
		// Saved so EndPlayerTouch can restore the colour after StartPlayerTouch has dimmed it.
		aOriginPlayerTouchZoneColor = auiPlayerTouchZone.color;
		StartCoroutine(modifyTextInstances());
	}

	/// <summary>
	/// Gives the help icon the pause button's width and places it 96 reference pixels from the top,
	/// plus half the size difference. It also subscribes the tap handler.
	/// </summary>
	private void resizeNotificationButtonIcon()
	{
		auiNotificationIcon.scale = new Vector3(auiPauseButton.width / mfNotificationButtonSize, auiPauseButton.width / mfNotificationButtonSize, 1f);
		auiNotificationIcon.positionFromTopRight((96f + (mfNotificationButtonSize - auiPauseButton.height) / 2f) / 1024f, 0.010416667f);
		auiNotificationIcon.onTouchUpInside += onTouchUpInsideNotificationButton;
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(auiNotificationIcon);
		}
	}

	/// <summary>
	/// Creates the help icon on first use only. It fades in from alpha 0 to 1 over one second and
	/// restarts the 10-second stay timer.
	/// </summary>
	public void StartNotificationIcon()
	{
		if (auiNotificationIcon == null)
		{
			auiNotificationIcon = UIButton.create(aUIIconToolkit, "help_icon.png", "help_iconpressed.png");
			mfNotificationButtonSize = auiNotificationIcon.width;
		}
		resizeNotificationButtonIcon();
		v3NotificationIconInitialPosition = auiNotificationIcon.position;
		auiNotificationIcon.hidden = false;
		auiNotificationIcon.alphaFromTo(1f, 0f, 1f, Easing.Linear.easeIn);
		auiNotificationIcon.disabled = false;
		mfNotificationIconStaysTime = 0f;
	}

	public void StopNotificationIcon()
	{
		// Fades the icon from 1 to 0 over one second and disables taps. Update stops pulsing a
		// disabled icon.
		auiNotificationIcon.alphaFromTo(1f, 1f, 0f, Easing.Linear.easeOut);
		auiNotificationIcon.disabled = true;
	}

	/// <summary>
	/// Fraction of the way from the current level's base to the next level's base. For example, 150
	/// points with a base of 100 and a next base of 300 gives 50/200 = 0.25.
	/// </summary>
	private float getCurrentXpPercentage()
	{
		int iPoint = GameLogic.sGameLogic.GetCurrentEXPPoint() + AutoSaveManager.Instance.getTotalExp();
		int num = AutoSaveManager.Instance.FindCurrentXPLevelBase(iPoint);
		int num2 = AutoSaveManager.Instance.FindNextXPLevelBase(iPoint);
		return (float)(iPoint - num) / (float)(num2 - num);
	}

	/// <summary>
	/// Creates each multiplier icon at most once, the first time its multiplier is active. Nothing
	/// here removes the icons.
	/// </summary>
	public void RefreshMultiplierIconIfNeeded()
	{
		if (AutoSaveManager.Instance.IsCoinMultiplierActive() && auiPotionIcon == null)
		{
			auiPotionIcon = UIStateSprite.create(aUIIconToolkit, "xp_coin.png");
			if (PlatformUtility.IsIPhoneSmallResolution())
			{
				auiPotionIcon.positionFromTopLeft(0.017f, 0.4595f);
				auiPotionIcon.scale = new Vector3(0.65f, 0.65f, 0.65f);
			}
			else
			{
				auiPotionIcon.positionFromTopLeft(0.015f, 0.47f);
				auiPotionIcon.scale = new Vector3(0.5f, 0.5f, 0.5f);
			}
			// Unlike the second icon, this one is adjusted on every screen size.
			AdjustSpritePosition(auiPotionIcon);
		}
		if (!AutoSaveManager.Instance.IsXPMultiplierActive() || !(auiXPCoinIcon == null))
		{
			return;
		}
		auiXPCoinIcon = UIStateSprite.create(aUIIconToolkit, "xp_potion.png");
		if (PlatformUtility.IsIPhoneSmallResolution())
		{
			auiXPCoinIcon.positionFromTopLeft(0.017f, 0.72f);
			auiXPCoinIcon.scale = new Vector3(0.65f, 0.65f, 0.65f);
		}
		else
		{
			auiXPCoinIcon.positionFromTopLeft(0.015f, 0.7375f);
			auiXPCoinIcon.scale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		if (!PlatformUtility.IsSmallScreen())
		{
			AdjustSpritePosition(auiXPCoinIcon);
		}
	}

	public void EnableFPS(bool bEnable)
	{
		if (bEnable)
		{
			UIText uIText = new UIText(aUITextToolkit, "Font/SAF", "SAF_0.png");
			GameFPSLayer.Instance.NullOp();
			GameFPSLayer.Instance.OnStartUIDraw(uIText);
		}
		else
		{
			GameFPSLayer.Instance.OnEndUIDraw();
		}
	}

	/// <summary>
	/// Takes the first free instance and gives it the next depth, so overlapping labels stack at
	/// different depths. It returns null when all six are in use, and AddScoreText then drops that
	/// score.
	/// </summary>
	private UITextInstance getAvailableUITextInstance()
	{
		if (aInactiveScoreUITextInstanceBuffer.Count == 6)
		{
			miScoreTextLayer = -1;
		}
		if (aInactiveScoreUITextInstanceBuffer.Count > 0)
		{
			UITextInstance uITextInstance = aInactiveScoreUITextInstanceBuffer[0];
			aInactiveScoreUITextInstanceBuffer.Remove(uITextInstance);
			uITextInstance.depth = miScoreTextLayer;
			miScoreTextLayer--;
			if (miScoreTextLayer < -3)
			{
				miScoreTextLayer = -1;
			}
			return uITextInstance;
		}
		return null;
	}

	/// <summary>
	/// Enabling restores the normal colour and moves the zone back to the drag point. Disabling
	/// moves it to y -1 from the bottom-left.
	/// </summary>
	public void SetEnablePlayerTouchZonePos(bool _bEnabled)
	{
		if (!(auiPlayerTouchZone == null))
		{
			auiPlayerTouchZone.disabled = !_bEnabled;
			if (_bEnabled)
			{
				EndPlayerTouch();
				UpdatePlayerTouchZonePos();
			}
			else
			{
				auiPlayerTouchZone.positionFromBottomLeft(0f, -1f);
			}
		}
	}

	public void StartPlayerTouch()
	{
		if (!(auiPlayerTouchZone == null))
		{
			// Dims the zone to alpha 0.2 while it is being touched. The RGB values stay unchanged.
			auiPlayerTouchZone.color = new Color(aOriginPlayerTouchZoneColor.r, aOriginPlayerTouchZoneColor.g, aOriginPlayerTouchZoneColor.b, 0.2f);
		}
	}

	public void EndPlayerTouch()
	{
		if (!(auiPlayerTouchZone == null))
		{
			auiPlayerTouchZone.color = aOriginPlayerTouchZoneColor;
		}
	}

	/// <summary>
	/// Places the touch zone over the gnome's drag icon.
	/// </summary>
	public void UpdatePlayerTouchZonePos()
	{
		if (!(auiPlayerTouchZone == null))
		{
			Vector3 vector = GameLogic.sGnomeController.mGnomeDragIconPosition;
			// Flips y from bottom-origin to top-origin, using the on-screen height of the 1024
			// reference.
			vector.y = PlatformUtility.HeightOnScreen(1024f) - vector.y;
			PlatformUtility.GetOriginVector3(ref vector);
			// Offsets by half the 64×64 size in 768×1024 reference units. For example, a point at
			// (384, 512) gives (512-32)/1024 = 0.46875 from the top and (384-32)/768 ≈ 0.458 from
			// the left.
			auiPlayerTouchZone.positionFromTopLeft((vector.y - kDragButtonSize.y / 2f) / 1024f, (vector.x - kDragButtonSize.x / 2f) / 768f);
			playerTouchZonePosition = auiPlayerTouchZone.position;
		}
	}

	/// <summary>
	/// Character IDs 1 to 5 become indices 0 to 4. Any other ID becomes 0.
	/// </summary>
	public void setNewGnomeId()
	{
		miGnomrID = GameLogic.sGameLogic.GenericUserProfile.iGnomeCharacterID;
		if (miGnomrID <= 5 && miGnomrID >= 1)
		{
			miGnomrID--;
		}
		else
		{
			miGnomrID = 0;
		}
	}

	public void onTouchUpInsidePlayerIconButton(UIButton sender)
	{
		if (!CommonData.mGamePaused)
		{
			DebugLogger.DEBUG_INFO("onTouchUpInsideOptionsButton: ");
		}
	}

	public void onTouchUpInsidePauseButton(UIButton sender)
	{
		// Pause responds only when the game is unpaused, runs at normal speed, and has no object
		// named "Fade".
		if (!CommonData.mGamePaused && GameLogic.SpeedScaleFactor == 1f)
		{
			GameObject gameObject = GameObject.Find("Fade");
			if (gameObject == null)
			{
				AudioManager.Instance.PlayEffect("ButtonSelect");
				HUDController.pauseGame();
			}
		}
	}

	/// <summary>
	/// Taps are ignored while the gnome is dead. After one activation the icon disables itself, so
	/// more taps do nothing until StartNotificationIcon runs again.
	/// </summary>
	public void onTouchUpInsideNotificationButton(UIButton sender)
	{
		if (!(GameLogic.sGnomeController != null) || !GameLogic.sGnomeController.IsDead())
		{
			if (!auiNotificationIcon.disabled)
			{
				DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL, "onTouchUpInsideNotificationButton: " + Time.realtimeSinceStartup);
				NotificationPanelManager.Instance.ActivateANotification();
				auiNotificationIcon.disabled = true;
			}
		}
	}

	private void AdjustTextScaleWithFactor(UITextInstance _obj, float _fScaleFactor)
	{
		_obj.scale *= _fScaleFactor;
	}

	/// <summary>
	/// Loops until mbExit is set. WaitForSeconds uses scaled time, so the loop runs once per game
	/// second, not real second.
	/// </summary>
	private IEnumerator modifyTextInstances()
	{
		while (!mbExit)
		{
			if (fTimeScale < 1f)
			{
				fTimeScale += 0.05f;
			}
			else
			{
				fTimeScale = 1f;
			}
			if (CommonData.kSHOW_INGAME_FPS)
			{
				GameFPSLayer.Instance.OnFPSUpdate();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Changes the bar's red channel over kiChangeingRound rounds, yielding once per frame, then
	/// restores the original colour. With 4 rounds, oneRoundTime is 0.5 s and halfARoundTime is
	/// 0.25 s.
	/// </summary>
	private IEnumerator PlayFlashyExpUpgradeAnimation()
	{
		mfExpFlashingTimer = Time.realtimeSinceStartup + 2f;
		Color originColor = aXPProgress.color;
		Color changingColor = aXPProgress.color;
		float oneRoundTime = 2f / (float)kiChangeingRound;
		float halfARoundTime = oneRoundTime / 2f;
		float fFlashingDuration = Time.realtimeSinceStartup - mfExpFlashingTimer;
		int iRoundCounter = 0;
		float roundTimerStart = Time.realtimeSinceStartup;
		float roundTimer = roundTimerStart;
		while (iRoundCounter < kiChangeingRound)
		{
			roundTimer = Time.realtimeSinceStartup - roundTimerStart;
			float fTimeValue = 0f;
			if (!(roundTimer > roundTimerStart + halfARoundTime))
			{
				fTimeValue = Mathf.Lerp(0f, 1f, (roundTimer - roundTimerStart) / halfARoundTime);
			}
			else
			{
				fTimeValue = Mathf.InverseLerp(0f, 1f, (roundTimer - (roundTimerStart + halfARoundTime)) / halfARoundTime);
			}
			// Red wraps modulo 255. For example, r = 0.8 with fTimeValue = 0.5 gives (127.5 + 204)
			// % 255 = 76.5, which is 0.3.
			changingColor.r = (fTimeValue * 255f + originColor.r * 255f) % 255f / 255f;
			aXPProgress.color = changingColor;
			if (roundTimer > oneRoundTime)
			{
				iRoundCounter++;
				roundTimer = Time.realtimeSinceStartup;
			}
			yield return 0;
		}
		aXPProgress.color = originColor;
	}

	/// <summary>
	/// Clips the sprite to the given width and height, which is how the bar shows partial fill. The
	/// begin and end calls group the UV and size changes into one update.
	/// </summary>
	private void UpdateUVByWidth(ref UIStateSprite _object, float _width, float _height)
	{
		_object.beginUpdates();
		float clippedWidth = _width;
		float clippedHeight = _height;
		_object.clipped = false;
		_object.uvFrameClipped = _object.uvFrame.rectClippedToBounds(clippedWidth, clippedHeight, false, spriteTextureSize);
		_object.setClippedSize(clippedWidth, clippedHeight, false);
		_object.endUpdates();
	}

	/// <summary>
	/// Returns every active pop label's instance to the pool, made fully transparent, then starts a
	/// fresh list.
	/// </summary>
	public void restartLevel()
	{
		deletingItems.AddRange(PopTextList.ToArray());
		foreach (PopText deletingItem in deletingItems)
		{
			aInactiveScoreUITextInstanceBuffer.Add(deletingItem.textInstance);
			Color yellow = Color.yellow;
			yellow.a = 0f;
			deletingItem.textInstance.color = yellow;
			deletingItem.textInstance = null;
			PopTextList.Remove(deletingItem);
		}
		deletingItems.Clear();
		PopTextList = new ArrayList();
	}

	/// <summary>
	/// Scores of zero or less show nothing. Scores under 100 last 1.5 s instead of 2 s.
	/// </summary>
	public void AddScoreText(Vector3 screenPoint, int score)
	{
		PopText popText = new PopText();
		if (score <= 0)
		{
			popText = null;
		}
		else
		{
			UITextInstance availableUITextInstance = getAvailableUITextInstance();
			if (availableUITextInstance == null)
			{
				return;
			}
			popText.textOut = $"+{score}";
			popText.showTimer = 2f;
			if (score < 100)
			{
				popText.showTimer *= 0.75f;
			}
			Vector2 pt = new Vector2(screenPoint.x, screenPoint.y);
			PlatformUtility.GetOriginScreenVector(ref pt);
			popText.textInstance = availableUITextInstance;
			popText.textInstance.text = popText.textOut;
			popText.textInstance.alignMode = UITextAlignMode.MiddleLeft;
			popText.textInstance.verticalAlignMode = UITextVerticalAlignMode.Middle;
			// The screen point is first converted by GetOriginScreenVector. It is then placed as
			// fractions of a 768×1024 reference, measured from the bottom-left.
			popText.textInstance.positionFromBottomLeft(pt.y / 1024f, pt.x / 768f);
			PopTextList.Add(popText);
		}
	}

	private void OnDestroy()
	{
		UIKitWidgetFactory.Instance.Destroy();
		if (PopTextList != null)
		{
			PopTextList.Clear();
		}
		NotificationPanelManager.DestroyCurrentManager();
	}

	public static void StartNewPopupDialog(Vector2 screenpos, string content)
	{
		UIKitWidgetFactory.Instance.ActivatePopupDialogInstance(screenpos, content);
	}

	public static void StartNewPopupDialog(Vector2 screenpos, string content, float _time)
	{
		UIKitWidgetFactory.Instance.ActivatePopupDialogInstance(screenpos, content, _time);
	}

	/// <summary>
	/// Always aims the float at a fixed point based on fRunPos and the real screen size. On a
	/// 768×1024 screen that point is about (319.5, 41).
	/// </summary>
	public static void StartNewGnomerosFloating(Vector2 frompos, Vector2 topos)
	{
		Vector2 bottompos = new Vector2(fRunPos.y * 3.2f * PlatformUtility.GetRealScreenWidth(), fRunPos.x * PlatformUtility.GetRealScreenHeight());
		UIKitWidgetFactory.Instance.ActivateGnomerosFloatingInstance(frompos, bottompos);
	}

	private void Update()
	{
		for (int i = 0; i < PopTextList.Count; i++)
		{
			PopText popText = (PopText)PopTextList[i];
			if (popText.showTimer > 0f)
			{
				Color color = Color.yellow;
				// Opacity is 1 until the last 0.6666667 s, then falls in a straight line. For
				// example, 0.3333 s left gives alpha 0.5.
				color.a = ((!(popText.showTimer > 0.6666667f)) ? (popText.showTimer / 0.6666667f) : 1f);
				popText.textInstance.color = color;
				Vector3 position = popText.textInstance.position;
				position.y += 1f;
				popText.textInstance.position = position;
				popText.showTimer -= Time.deltaTime;
			}
			// This is a separate check, so a timer that crosses zero this frame is collected in
			// the same frame. The label is parked at y 100 before its instance goes back to the
			// pool.
			if (popText.showTimer <= 0f)
			{
				popText.textInstance.yPos = 100f;
				deletingItems.Add(popText);
			}
		}
		// Removal happens after the loop, so the indices in the loop above stay valid.
		foreach (PopText deletingItem in deletingItems)
		{
			aInactiveScoreUITextInstanceBuffer.Add(deletingItem.textInstance);
			deletingItem.textInstance = null;
			PopTextList.Remove(deletingItem);
		}
		deletingItems.Clear();
		UIKitWidgetFactory.Instance.Update();
		auiGameScore.text = $"{Widget.NumberFormat(GameLogic.sGameLogic.GenericUserProfile.iCurrentScore)}";
		auiGnomeroText.text = $"{GameLogic.sGameLogic.GenericUserProfile.iGnomero}";
		int iPoint = GameLogic.sGameLogic.GetCurrentEXPPoint() + AutoSaveManager.Instance.getTotalExp();
		int num = AutoSaveManager.Instance.FindXPLevel(iPoint);
		// Skipped during XPUpgradeEffectRoutine, which has set the bar to full.
		if (!mbScalingInProgress)
		{
			UpdateUVByWidth(ref aXPProgress, getCurrentXpPercentage() * aUITextureSize.x, aUITextureSize.y);
		}
		auiGameEXP.text = string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVEL_XP_TEXT), num);
		// Disables the touch zone once the gnome dies or the game pauses.
		if (auiPlayerTouchZone != null && !auiPlayerTouchZone.disabled && (GameLogic.sGnomeController.IsDead() || CommonData.mGamePaused))
		{
			SetEnablePlayerTouchZonePos(false);
		}
		if (auiNotificationIcon != null && !auiNotificationIcon.disabled)
		{
			// Pulse factor from 0.8 to 1.0, about one cycle per second. The position offsets below
			// keep the shrinking icon centred on its normal spot.
			float num2 = Mathf.Sin(Time.realtimeSinceStartup * 6.28f) * 0.1f + 0.9f;
			auiNotificationIcon.scale = new Vector3(auiPauseButton.width / mfNotificationButtonSize * num2, auiPauseButton.width / mfNotificationButtonSize * num2, 1f);
			auiNotificationIcon.positionFromTopRight((96f + auiPauseButton.height / 2f - num2 * auiPauseButton.height / 2f) / 1024f, (8f + auiPauseButton.width / 2f - num2 * auiPauseButton.width / 2f) / 768f);
			mfNotificationIconStaysTime += Time.deltaTime;
			// Past 10 seconds, the hint is disposed on every frame while the icon stays enabled.
			if (mfNotificationIconStaysTime > 10f)
			{
				NotificationPanelManager.Instance.DisposeCurrentHint();
			}
		}
		NotificationPanelManager.Instance.Update();
	}

	public void StartXPUpgradeEffect()
	{
		StartCoroutine(XPUpgradeEffectRoutine());
	}

	/// <summary>
	/// Pulses the XP frame three times, each growing to 1.5× in 0.2 s and shrinking back in 0.5 s.
	/// The level text grows to 4× on each pulse. The whole effect lasts 2.1 s, with the bar held
	/// full throughout.
	/// </summary>
	private IEnumerator XPUpgradeEffectRoutine()
	{
		float klScaleTimer1 = 0.2f;
		float klScaleTimer2 = 0.5f;
		Vector3 currentXPScale = aXPProgressLayout.scale;
		Vector3 newXpScale = new Vector3(currentXPScale.x * 1.5f, currentXPScale.y * 1.5f, currentXPScale.z);
		Vector3 currentXPProgressScale = aXPProgress.scale;
		Vector3 newXpProgressScale = new Vector3(currentXPProgressScale.x * 1.5f, currentXPProgressScale.y * 1.5f, currentXPProgressScale.z);
		Vector3 v3TextScale = auiGameEXP.scale;
		Vector3 v3NewTextScale = new Vector3(v3TextScale.x * 4f, v3TextScale.y * 4f, v3TextScale.z);
		mbScalingInProgress = true;
		UpdateUVByWidth(ref aXPProgress, aUITextureSize.x, aUITextureSize.y);
		int i = 0;
		while (i < 3)
		{
			aXPProgressLayout.scale = currentXPScale;
			aXPProgressLayout.scaleFromTo(klScaleTimer1, currentXPScale, newXpScale, Easing.AbsSinusoidal.easeIn);
			auiGameEXP.scaleFromTo(klScaleTimer1, v3TextScale, v3NewTextScale, Easing.AbsSinusoidal.easeIn);
			yield return new WaitForSeconds(klScaleTimer1);
			aXPProgressLayout.scale = newXpScale;
			aXPProgressLayout.scaleFromTo(klScaleTimer2, newXpScale, currentXPScale, Easing.AbsSinusoidal.easeOut);
			auiGameEXP.scaleFromTo(klScaleTimer2, v3NewTextScale, v3TextScale, Easing.AbsSinusoidal.easeOut);
			yield return new WaitForSeconds(klScaleTimer2);
			i++;
		}
		mbScalingInProgress = false;
	}

	/// <summary>
	/// Restores the main multiplier text to "X1.0" with its standard 20° tilt and the scale saved
	/// in Start.
	/// </summary>
	public void ResetSurvivalMultiplierText()
	{
		if (auiSurvivalMultiplierValueText != null)
		{
			auiSurvivalMultiplierValueText.eulerAngles = Vector3.zero;
			auiSurvivalMultiplierValueText.text = "X1.0";
			auiSurvivalMultiplierValueText.eulerAngles = v3SurvivalMultiplierEulerRotationAngle;
			auiSurvivalMultiplierValueText.scale = v3SurvivalMultiplierValueTextInitialScale;
		}
	}

	/// <summary>
	/// The sender must be a GameLogic, or the cast throws. This destroys the main text and shows
	/// the new value on the scale-down copy at full opacity. The coroutine then brings the main
	/// text back.
	/// </summary>
	public void OnSurvivalMultiplierChanged(object sender, System.EventArgs e)
	{
		GameLogic gameLogic = (GameLogic)sender;
		if (auiSurvivalMultiplierValueText != null)
		{
			auiSurvivalMultiplierValueText.destroy();
			auiSurvivalMultiplierValueText = null;
		}
		if (auiSurvivalMultiplierValueScaleDownText != null)
		{
			auiSurvivalMultiplierValueScaleDownText.eulerAngles = Vector3.zero;
			// The "0.0" format gives one decimal place. For example, 1.5 gives "X1.5".
			auiSurvivalMultiplierValueScaleDownText.text = $"X{gameLogic.getCurrentSurvivalMultiplier():0.0}";
			Color color = auiSurvivalMultiplierValueScaleDownText.color;
			color.a = 1f;
			auiSurvivalMultiplierValueScaleDownText.color = color;
			mbStep1Finished = false;
			StartCoroutine(playSurvivalMultiplierTextMultiplier());
		}
	}

	/// <summary>
	/// Shrinks the copy from 3× over 1 s while rotating it from 0 to 20°, then recreates the main
	/// text if it is missing. After another second it crossfades the two texts over 1 s. One second
	/// later it fades the main text out over 2.5 s.
	/// </summary>
	private IEnumerator playSurvivalMultiplierTextMultiplier()
	{
		Vector3 currentScale = auiSurvivalMultiplierValueScaleDownText.scale;
		Vector3 biggerScale = new Vector3(currentScale.x * 3f, currentScale.y * 3f, currentScale.z);
		auiSurvivalMultiplierValueScaleDownText.scale = biggerScale;
		auiSurvivalMultiplierValueScaleDownText.scaleFromTo(1f, biggerScale, currentScale, Easing.AbsSinusoidal.easeIn);
		auiSurvivalMultiplierValueScaleDownText.eulerAnglesFromTo(1f, Vector3.zero, new Vector3(0f, 0f, 20f), Easing.AbsSinusoidal.easeIn);
		yield return new WaitForSeconds(1f);
		if (auiSurvivalMultiplierValueText == null)
		{
			auiSurvivalMultiplierValueText = textBlue.addTextInstance($"X{GameLogic.sGameLogic.getCurrentSurvivalMultiplier():0.0}", 0f, 0f, 1.25f, 1, Color.yellow, UITextAlignMode.MiddleLeft, UITextVerticalAlignMode.Middle);
			auiSurvivalMultiplierValueText.positionFromTopLeft(0.055f, 0.2f);
			AdjustTextScaleHUD(auiSurvivalMultiplierValueText);
			auiSurvivalMultiplierValueText.eulerAngles = v3SurvivalMultiplierEulerRotationAngle;
			auiSurvivalMultiplierValueText.scale = v3SurvivalMultiplierValueTextInitialScale;
		}
		yield return new WaitForSeconds(1f);
		auiSurvivalMultiplierValueText.alphaFromTo(1f, 0f, 1f, Easing.AbsSinusoidal.easeIn);
		auiSurvivalMultiplierValueScaleDownText.alphaFromTo(1f, 1f, 0f, Easing.AbsSinusoidal.easeIn);
		yield return new WaitForSeconds(1f);
		auiSurvivalMultiplierValueText.alphaFromTo(2.5f, 1f, 0f, Easing.AbsSinusoidal.easeIn);
		DebugLogger.DEBUG_INFO("End: auiSurvivalMultiplierValueScaleDownText.scale:" + auiSurvivalMultiplierValueScaleDownText.scale);
	}

	/// <summary>
	/// Sets the copy's text scale and places it so its centre sits near a fixed point. The first
	/// offset is 0.115 minus half the width over 768. The second is 0.22 minus half the height over
	/// 1024.
	/// </summary>
	private void SetTextScale(float scale)
	{
		auiSurvivalMultiplierValueScaleDownText.textScale = scale;
		float x = 0.115f - auiSurvivalMultiplierValueScaleDownText.width / 1536f;
		float y = 0.02f - auiSurvivalMultiplierValueScaleDownText.height / 2048f + 2f / 10f;
		auiSurvivalMultiplierValueScaleDownText.positionFromTopLeft(x, y);
		auiSurvivalMultiplierValueScaleDownText.scale = new Vector3(scale * 2f, scale * 2f, scale * 2f);
	}
}
