/*
 * Drives an animated end-of-level results screen: four stacked panels on a 768x1024 layout reveal
 * the level name, score, highest score, wave count, coins and XP one step at a time. A single
 * counter, iCurrentState, moves up one ENDING_STATE value whenever fTimerForAnimation seconds of
 * real time pass in UpdateTimer, which OnProcess calls. Every draw helper compares an element's
 * required state with that counter: later elements stay hidden, the current one fades in, slides
 * or counts up by GetStateTimerScale, and earlier ones are drawn in full. OnDraw also offers
 * Facebook and Twitter post buttons and Retry and Level Select buttons; the chosen action is
 * stored in miEndGameType and carried out by HandelEndofGameByType. Init subscribes to static
 * Facebook, Twitter and touch events, so OnDestroy must run to detach them.
 */
using UnityEngine;
using System;
using System.Collections;

	public class EndOfLevelScreen : UILayer , ILevelEndedScreen
	{
		#region Constant Variables
		/// <summary>
		/// Reveal steps in order. iCurrentState is compared with these values as plain ints and
		/// only ever goes up, so the order of members is the order things appear on screen.
		/// Inserting a member shifts every later value and delays everything after it by one step.
		/// </summary>
		enum ENDING_STATE
		{
			/// <summary>
			/// JUST_FINISHED and SHOWING_FIRST_PANEL are both 0. Counting resumes from the second
			/// one, so SECOND_PANEL is 1, LEVEL_NAME is 4, TOTAL_SCORE is 5, BUTTONS is 23 and
			/// EVERYTHING_SHOWN is 24.
			/// </summary>
			ENDING_STATE_LEVEL_JUST_FINISHED = 0,
			
			/// <summary>
			/// The screen starts in this state, so the first panel and both top ropes begin their
			/// slide on the very first frame.
			/// </summary>
			ENDING_STATE_LEVEL_SHOWING_FIRST_PANEL = 0,
			ENDING_STATE_LEVEL_SHOWING_SECOND_PANEL,
			ENDING_STATE_LEVEL_SHOWING_THIRD_PANEL,
			ENDING_STATE_LEVEL_SHOWING_FOURTH_PANEL,

	        ENDING_STATE_LEVEL_SHOWING_LEVEL_NAME,
			ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE,
			/// <summary>
			/// Each *_COUNTING_UP step follows the step that shows its label, so a label appears
			/// one step before its number starts to rise from zero.
			/// </summary>
			ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE_COUNTING_UP,

            ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE,
            /// <summary>
            /// UpdateTimer jumps over this state when the stored highest score is above this game's
            /// score, because the static branch in OnDraw has nothing to count.
            /// </summary>
            ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE_COUNTING_UP,
			ENDING_STATE_LEVEL_SHOWING_WAVE_COUNT,
			ENDING_STATE_LEVEL_SHOWING_WAVE_COUNT_COUNTING_UP,

			ENDING_STATE_LEVEL_SHOWING_COINS_EARNED_TITLE,
			ENDING_STATE_LEVEL_SHOWING_COIN_EARNED,
			ENDING_STATE_LEVEL_SHOWING_COIN_EARNED_COUNTING_UP,
			ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN,
			ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN_COUNTING_UP,
			ENDING_STATE_LEVEL_SHOWING_XP_EARNED_TITLE,
			ENDING_STATE_LEVEL_SHOWING_XP_LEVEL,
			ENDING_STATE_LEVEL_SHOWING_XP_LEVEL_COUNTING_UP,
			ENDING_STATE_LEVEL_SHOWING_XP_EARNED,
			ENDING_STATE_LEVEL_SHOWING_XP_EARNED_COUNTING_UP,

			ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL,
			/// <summary>
			/// Despite the name, OnDraw scales the next-level XP target from 0 up to its full value
			/// during this step.
			/// </summary>
			ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL_COUNTING_DOWN,
			ENDING_STATE_LEVEL_SHOWING_BUTTONS,
			ENDING_STATE_LEVEL_EVERYTHING_SHOWN,
			/// <summary>
			/// OnProcess moves past EVERYTHING_SHOWN to this value right after submitting the
			/// leaderboard score, which keeps that submission to a single call.
			/// </summary>
			ENDING_STATE_LEVEL_OPENFEINT_POST_HIGHSCORE
		};

		/// <summary>
		/// Stars are three 72-unit squares with no gap, so the row is 216 units wide and centred in
		/// the second panel.
		/// </summary>
		private const float kStarSize = 72.0f;
		private const float kStarGap = 0f;
		/// <summary>
		/// Also scales the button row's vertical offset from the top of the fourth panel in OnDraw
		/// (0.35 * 0.01 of the panel height, plus 10).
		/// </summary>
		private const float kTotalScoreHeight = 0.35f;
		private const float kfTowardsToCenterMargin = 30.0f;

		/// <summary>
		/// Fractions of the panel width at which the left and right ropes hang. With a 600-wide
		/// panel they sit at 53.4 and 527.4 units from its left edge.
		/// </summary>
		private const float kLeftRopePosPerc = 0.089f; //little near the corner.
		private const float kRightRopePosPerc = 0.879f; //little near the corner.
		private const float kCentiglyphTextHeight = 0.3f;
		private const float kTileHeightOnPanel = 0.3f; //Should be same as kCentiglyphTextHeight.
		/// <summary>
		/// Fraction of the panel width used as the left indent of each panel heading. Init and
		/// HandelEndofGameByType also pass it as the last argument of
		/// LevelLoadFade.FadeAndLoadLevel.
		/// </summary>
		private const float kRopeXPosFromEdge = 0.1f;

		private const float kPanel2TopMargin = 30f;
		private const float kPanel2ItemGap = 12f;

		private const float kPanel3TopMargin = 20f;
		private const float kPanel3ButtonMargin = 40f;
		/// <summary>
		/// The post button's background spans the whole rect; the clickable text area starts 30% in
		/// and takes the other 70% of the width.
		/// </summary>
		private const float kPostButtonWidthOnPanel = 0.3f;

		private const float kCompleteTextWidth = 376.0f;
		private const float kCompleteTextHeight = 90.0f;

		private const float kGnomeroTextHeight = 0.3f;
		private const float kGnomeroTextureSize = 40f;
		private const float kGnomeroLayoutWidth = 0.5f;//based on the parent
		private const float kGnomeroLayoutImageWidth = 0.4f;//based on the parent
		
		private const float kPosButtonRightMarginOnPanel = 20f;
		private const float kButtonTextGap = 8f;

		/// <summary>
		/// Seconds a Facebook or Twitter post may stay "in progress" before OnProcess clears the
		/// posting flag and allows another attempt.
		/// </summary>
		private const float kbSocialFeatureWaitingTimeOutValue = 6f;
		#endregion

		#region private variables

		/// <summary>
		/// Screen rectangle passed to the constructor. Init keeps its size but recentres its y
		/// inside a 1024-unit tall screen.
		/// </summary>
		Rect mlRect;
		float gameStateTextOffsetY;
		/// <summary>
		/// Headline offset from the top of each panel, as a fraction of panel height.
		/// </summary>
		float gameLevelNameOffsetY = 0.1f;
		Vector2 mv2EndRopeTextureSize;

		/// <summary>
		/// Default button sizes; Init shrinks them on small screens before any rectangles are built
		/// from them.
		/// </summary>
		float imagebuttonSize = 96f;
		float buttonSize = 128f;
		float buttonGap = 40f;
		float buttonGapY = 40f;
		float buttonFromTop = 8f;
		
		Rect restartButtonPosition;
		Rect PauseRestartButtonPosition;
		Rect pauseButtonPosition;

		Rect resumeButtonPosition;
		Rect PauseResumeButtonPosition;
		Rect PauseResetLevelButtonPosition;
		
		Rect storeButtonPosition;
		
		Font biggerFont;
		Font smallerFont;
		Font hugeFont;
		Font largeFont;
		Font smallestFont;
		Font smallestButtonFont;
		
		Rect tGameStateScreenRect;
		Vector2 rectSize;

		/// <summary>
		/// Three star rectangles laid out in Init; starRect[2] also anchors mrLadyBuglayer.
		/// </summary>
		Rect[] starRect;
		bool[] starSpawnFlags;
		/// <summary>
		/// Scratch rect reused by RenderDropDownWithAlpha for the in-between position of a sliding
		/// texture; it is overwritten on every call.
		/// </summary>
		Rect rectTemp = new Rect();
		/// <summary>
		/// Real time at the last state step. GetStateTimerScale measures progress through the
		/// current step from here.
		/// </summary>
		float previousTimer = 0f;

		/// <summary>
		/// Maps panel index to the state during which that panel slides in (states 0 to 3), so
		/// OnDraw can look up a panel's state by its ENDING_PANEL_TYPE index.
		/// </summary>
		int[] levelStateForForBackground = new int[]{(int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_FIRST_PANEL), 
			(int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_SECOND_PANEL), 
			(int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_THIRD_PANEL), 
			(int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_FOURTH_PANEL)};
		
		string tLevelCompleteText;// = "LEVEL COMPLETE!";
		static string STR_LEVEL_SELECT;// = "LEVEL SELECT";
		static string STR_EQUIP;// = "EQUIP";
		static string STR_END_GAME;// = "END GAME";
		static string STR_NEXT_LEVEL;// = "NEXT LEVEL";
		
		static string STR_POSTMISSION_NORMAL;
		static string STR_POSTMISSION_GOOD;
		static string STR_QUICK_TIME;// = "Quick Time";
		static string STR_TOTAL_SCORE;// = "Total Score";
		static string STR_TARGET;// = "Target";

		static string STR_WAVE_COMPLETED;
		static string STR_FACEBOOK_POST;
		static string STR_TWEETER_TWEET;
		/// <summary>
		/// Titles indexed by a number from 0 to 5; index 0 holds a fixed English text and the rest
		/// come from ResourceManager in Init.
		/// </summary>
		string[] titlesForStar = new string[6];
		/// <summary>
		/// RGB 141/91/15 over 255, used for panel headings and for the pressed and hover text of
		/// the post buttons.
		/// </summary>
		Color kColorTitle = new Color(141.0f/255.0f, 91.0f/255.0f, 15.0f/255.0f);

		/// <summary>
		/// Seconds since the level started, measured in Init with Time.time. The whole floored
		/// value goes into iTimeSeconds and iTimeMinutes stays 0, so 125.7 seconds gives 0 minutes
		/// and 125 seconds.
		/// </summary>
		float fTimeSpent = 0;
		int iTimeMinutes = 0;
		int iTimeSeconds = 0;
		
		/// <summary>
		/// The four panels, each a quarter of the screen rect's height, stacked top to bottom;
		/// index 0 is the top one.
		/// </summary>
		Rect[] tGameStatePanelRect;

		AutoSaveManager.UpgradeRequest mNextUpgrade = new AutoSaveManager.UpgradeRequest();
		
		Rect leftRopeStartRect;
		Rect rightRopeStartRect;
		/// <summary>
		/// The end-of-game choice. -1 means none yet; the Retry button only acts while it is
		/// negative, so the first choice made is the one that sticks.
		/// </summary>
		int miEndGameType = -1;

		//end game screen facebook posting
		float mfPostScoreToFacebookTimeOutValue = 15;
		
		Texture2D aFacebookButtonTexture;
		Texture2D aTwitterButtonTexture;
		Texture2D maRopeStartTexture;
		Texture2D maRopeEndTexture;
		Texture2D mBackgroundPanelTexture;
		Texture2D aXPMultipierIconTexture;

		/// <summary>
		/// Current reveal step as an ENDING_STATE int. UpdateTimer and OnProcess raise it; nothing
		/// lowers it.
		/// </summary>
		int iCurrentState;
		int mNumOfStars;

		/// <summary>
		/// True between a post attempt and its result, a cancel, a failure, the timeout or an app
		/// resume; while true, another press of the same button is ignored.
		/// </summary>
		bool mbFacebookPosting;
		bool mbTwitterPosting;
		bool mbTryingFacebookPosting;
		/// <summary>
		/// Once true, OnDraw draws the Facebook button with GUI.enabled off so it cannot be pressed
		/// again.
		/// </summary>
		bool mbFacebookPosted;
		bool mbTwitterPosted;

		TweetDialog lTweetDialog;
		#endregion
		
		/// <summary>
		/// Handlers kept in fields so OnDestroy removes from the static events the same delegates
		/// that were added.
		/// </summary>
		System.Action<string> OnFacebookPostFailedHandler;
		System.Action<object> OnTwitterPostedHandler;
		System.Action<string> OnTwitterLoginHandler;

		/// <summary>
		/// Twitter counterpart of mfPostScoreToFacebookTimeOutValue, reset to 6 seconds by
		/// PostScoreToTwitter.
		/// </summary>
		float mfPostScoreToTwitterTimeOutValue = 15;

		/// <summary>
		/// Length of one reveal step in real seconds. OnTouchReleased lowers it to 0.02 and it is
		/// never raised again, so any touch makes the rest of the sequence run five times faster.
		/// </summary>
		float fTimerForAnimation = 0.1f;
		float kStartOffsetY = 100f;
		/// <summary>
		/// Left end rope
		/// </summary>
		Rect maHangingRopeLeftEndRect;
		/// <summary>
		/// Right end rope
		/// </summary>
		Rect maHangingRopeRightEndRect;

		/// <summary>
		/// Quick-completion time read from the environment info in Init.
		/// </summary>
		float mfTimeNeeded;
		/// <summary>
		/// Stored best score for this level and environment, loaded in Init. OnDraw and UpdateTimer
		/// compare it with this game's score to decide whether the highest-score row counts up.
		/// </summary>
		int miLevelHighestScore = -1;//if invalid num...
		/// <summary>
		/// Rectangle placed just right of the third star and halfway down the third panel.
		/// </summary>
		Rect mrLadyBuglayer;
		int miScoreOnCount;
		string msGameLevelName;

		Rect aFBPostRect;
		Rect aTWPostRect;

		/// <summary>
		/// The rect's size sets the layout; Init positions everything and subscribes to events, so
		/// OnDestroy must be called later. The _parent argument is not stored.
		/// </summary>
		public EndOfLevelScreen(Rect _rect, MonoBehaviour _parent)
		{
			mlRect = _rect;
			Init();
			miEndGameType = -1;
		}

		/// <summary>
		/// Raised from HandelEndofGameByType for the next-level choice, which invokes it without a
		/// null check, so a subscriber must be attached before that path runs.
		/// </summary>
		public event EventHandler StoreButtonPressed;
		public event EventHandler GoNextLevel;
		public event EventHandler UnlockCanStart;
		public event EventHandler GoToEndGameCreditScreen;

		/// <summary>
		/// Loads textures, fonts and localized strings, then computes every rectangle on a 768x1024
		/// reference. The vertical centring puts the top at (1024 - height) / 2; with an 800-tall
		/// rect the top is at 112 and the panels start at 112, 312, 512 and 712. It also registers
		/// for touch, Facebook and Twitter events.
		/// </summary>
		private void Init()
		{
			// Small screens use 104-unit buttons and a 30-unit gap; this has to happen before the
			// rectangles below are derived from these sizes.
			if( PlatformUtility.IsSmallScreen())
			{
				buttonSize = 104f;
				imagebuttonSize = 104f;
				buttonGap = 30;
			}
			
			maRopeStartTexture = PlatformUtility.ResourceLoadForPlatform("FE/ropestart") as Texture2D;
			maRopeEndTexture = PlatformUtility.ResourceLoadForPlatform("FE/endrope") as Texture2D;
			mBackgroundPanelTexture = PlatformUtility.ResourceLoadForPlatform("FE/levelend_bg") as Texture2D;

			aFacebookButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/btn_postFB") as Texture2D;
			aTwitterButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/btn_postTWT") as Texture2D;
			// Rope end rects use the texture's reported size, so the hanging rope ends keep their
			// native pixel size.
			mv2EndRopeTextureSize = ResourceManager.Instance.GetTextureSize("FE/endrope");
			
			rectSize = new Vector2(mlRect.width, mlRect.height);
			
			mlRect.y = (1024f - rectSize.y ) / 2f;
			mlRect.height = rectSize.y;
			
			//Temp values.
			float xOffset = 768.0f - imagebuttonSize - buttonGap;
			// With the default sizes xOffset is 768 - 96 - 40 = 632 and yOffset is 632 - 128 - 40
			// = 464; on small screens they are 634 and 500.
			float yOffset = xOffset - buttonSize - buttonGap;
			
			// Centres the content rect horizontally in 768 and vertically in 1024.
			tGameStateScreenRect = new Rect((768f - rectSize.x) / 2f, (1024f - rectSize.y) / 2f, rectSize.x, rectSize.y);
			
			tGameStatePanelRect = new Rect[4];
			for(int index = 0; index < 4; index++)
			{
				// Panel i starts at the screen top plus i quarter-heights. For a 600 x 800 rect,
				// panel 2 is at (84, 512) and is 600 x 200.
				tGameStatePanelRect[index] = new Rect(tGameStateScreenRect.x, tGameStateScreenRect.y + rectSize.y / 4f * index, tGameStateScreenRect.width, rectSize.y / 4f);
			}
			
			//mRect was not assigned on UILayer.
			mRect = new Rect(tGameStatePanelRect[0].x, tGameStatePanelRect[0].y, tGameStateScreenRect.width, rectSize.y);
			
			starRect = new Rect[3];
			// Left edge of the star row: the panel's x plus half of the width left over after
			// three 72-unit stars (216 units) and two gaps.
			float fPositionX = tGameStatePanelRect[1].x + (tGameStatePanelRect[1].width - kStarSize * 3f - kStarGap * 2f) / 2f;
			
			// Star row y: 30% down the second panel, plus 30% of the remaining 70% of a panel's
			// height, minus 20.
			float fPositionY = kCentiglyphTextHeight * tGameStatePanelRect[1].height + tGameStatePanelRect[1].y + (1f - kCentiglyphTextHeight) * tGameStatePanelRect[0].height * kCentiglyphTextHeight - 20f;
			
			for(int index = 0; index < 3; index++)
			{
				starRect[index].x = fPositionX + index * kStarSize + index * kStarGap;
				starRect[index].y = fPositionY;
				starRect[index].width = kStarSize;
				starRect[index].height = kStarSize;
			}

			// Button row y from the fourth panel. OnDraw replaces the y of all four button rects
			// every frame.
			float fAdjustedBottom = tGameStatePanelRect[3].y + tGameStatePanelRect[3].height * kTotalScoreHeight * 0.2f;
			
			resumeButtonPosition = new Rect(yOffset, buttonFromTop, buttonSize, buttonSize);
			
			tGameStateScreenRect = new Rect((768f - rectSize.x) / 2f, (1024f - rectSize.y) / 2f, rectSize.x, rectSize.y);
			
			// The four buttons split the screen width into quarters, each centred in its quarter.
			// With width 600 and 128-unit buttons a quarter is 150 and each button sits 11 units
			// into it.
			PauseResumeButtonPosition = new Rect(tGameStateScreenRect.x + ((tGameStateScreenRect.width / 4.0f) - buttonSize) * 0.5f, fAdjustedBottom, buttonSize, buttonSize);

			storeButtonPosition = new Rect(tGameStateScreenRect.x + (tGameStateScreenRect.width * 0.25f) + ((tGameStateScreenRect.width / 4.0f) - buttonSize) * 0.5f, fAdjustedBottom, buttonSize, buttonSize);
			restartButtonPosition = new Rect(tGameStateScreenRect.x + (tGameStateScreenRect.width * 0.50f) + ((tGameStateScreenRect.width / 4.0f) - buttonSize) * 0.5f, fAdjustedBottom, buttonSize, buttonSize);
			PauseResetLevelButtonPosition = new Rect(tGameStateScreenRect.x + (tGameStateScreenRect.width * 0.75f) + ((tGameStateScreenRect.width / 4.0f) - buttonSize) * 0.5f, fAdjustedBottom, buttonSize, buttonSize);

			// Starts the first step's timer now, so the first panel's slide begins at the moment
			// the screen is built.
			previousTimer = Time.realtimeSinceStartup;
			iCurrentState = (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_FIRST_PANEL;
			
			// Star count copied from the end-of-level statistics when the screen is built.
			mNumOfStars = CommonData.skEndLevelStatistics.miNumberOfStars;
			aXPMultipierIconTexture = PlatformUtility.ResourceLoadForPlatform("FE/xp_potion") as Texture2D;
			
			//Fonts
			hugeFont = PlatformUtility.LoadFont(24, 40, 48);
			
			largeFont = PlatformUtility.LoadFont(16, 24, 48);
			biggerFont = PlatformUtility.LoadFont(12, 20, 40);
			smallerFont = PlatformUtility.LoadFont(10, 20, 30);
			smallestFont = PlatformUtility.LoadFont(10, 16, 20);
			smallestButtonFont = PlatformUtility.LoadFont(8, 10, 16);
			
			// Registers for touch callbacks so OnTouchReleased can speed up the reveal; OnDestroy
			// removes the observer.
			TouchEventManager.GetInstance().AddObserver(this);
			
			// Time.time is scaled game time, so time spent with a time scale of zero is not
			// counted here.
			fTimeSpent = Time.time - CommonData.skEndLevelStatistics.mfStartTime;
			iTimeMinutes = 0;
			iTimeSeconds = (int)Mathf.Floor(fTimeSpent);
			
			// Localized strings are read once here. tWaveNumText is used as a format string with
			// the last wave and the level's wave count.
			tWaveNumText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WAVE_NUM);
			tLevelFailedText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVEL_FAILED);
			tLevelScoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVEL_SCORE);
			
			tQuickBonusText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_QUICK_BONUS);
			tLifeBonusText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LIFE_BONUS);
			tEarnedGnomerosText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_EARNED_GNOMERO);
			tTotalScoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TOTAL_SCORE);
			tRetryText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RETRY);
			tNextLevelText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NEXT_LEVEL);
			tLastXPLevelText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LAST_XP_LEVEL);
			
			tLevelSelectText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVELSELECT);
			tLevelCompleteText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_COMPLETE);
			
			tStoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_STORE);
			titlesForStar[0] = "No title earned!";
			titlesForStar[1] = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_APPRENTICE_GARDENER);//"Apprentice gardener!";
			titlesForStar[2] = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_EXPERIENCED_GARDENER);//"Experienced gardener!";
			titlesForStar[3] = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_MASTER_GARDENER);//"Master gardener!";
			titlesForStar[4] = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GARDEN_KNIGHT);//"Garden knight!";
			titlesForStar[5] = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_ROYAL_GARDENER);//"Royal Gardener";
			
			// These are static fields shared by every instance; OnDestroy nulls them, and the next
			// Init assigns them again.
			STR_LEVEL_SELECT = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LEVEL_SELECT); //"LEVEL SELECT";
			STR_EQUIP = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_EQUIP); //"EQUIP";
			STR_END_GAME = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_END_GAME);//"END GAME";
			STR_NEXT_LEVEL = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NEXT_LEVEL);//"NEXT LEVEL";
			
			// Format strings used by GetPostContent with the wave number and the environment's
			// formal name.
			STR_POSTMISSION_NORMAL = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BOAST_POST_MISSION_NORMAL);
			STR_POSTMISSION_GOOD = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BOAST_POST_MISSION_GOOD);
			STR_QUICK_TIME = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_QUICK_TIME);//"Quick Time";
			STR_TOTAL_SCORE = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TOTAL_SCORE);//"Total Score";
			STR_TARGET = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TARGET);//"Target";
			STR_WAVE_COMPLETED = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WAVE_COMPLETED);//"Wave Completed";
			
			STR_FACEBOOK_POST = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_FACEBOOK_POST);
			STR_TWEETER_TWEET = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TWEETER_TWEET);
			
			aFBPostRect = new Rect();
			aTWPostRect = new Rect();
			
			// Level and environment ids from the end-of-level statistics select the environment
			// whose formal name heads the first panel.
			msGameLevelName = LevelMetaData.getEnvironment(CommonData.skEndLevelStatistics.miCurrentLevel,CommonData.skEndLevelStatistics.miCurrentEnvId).environmentFormalName;
			EnvironmentInfo envInfo = LevelMetaData.getEnvironment(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);
			mfTimeNeeded = envInfo.iQuickLevelTime;
			
			//Dropping ropes on both sides.
			leftRopeStartRect = new Rect(tGameStatePanelRect[0].x + tGameStatePanelRect[0].width * kLeftRopePosPerc, 0f, 36, 171);//size of the texture in fe.
			// Both ropes are 36 x 171 and start at y 0; OnDraw drops them in from y -171, one full
			// rope height above.
			rightRopeStartRect = new Rect(tGameStatePanelRect[0].x + tGameStatePanelRect[0].width * kRightRopePosPerc, 0f, 36, 171);
			
			// Read before this game's result can be saved into it, so it is the best score
			// compared against in OnDraw.
			miLevelHighestScore = AutoSaveManager.Instance.getLevelHighestScore(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);

			// Facebook results arrive through these static events. Because a static event keeps a
			// reference to each subscriber, OnDestroy must remove them all.
			FacebookManager.dialogCompletedWithUrlEvent += OnFacebookPostedWithURL;
			FacebookManager.dialogDidNotCompleteEvent += OnFacebookDialogCancel;
            OnFacebookPostFailedHandler = OnFacebookPostFailed;
            FacebookManager.dialogFailedEvent += OnFacebookPostFailedHandler;
			FacebookManager.loginSucceededEvent += OnFacebookLogin;
			FacebookManager.loginFailedEvent += OnFacebookLoginFailed;
			
			// Only the Twitter login events are subscribed here.
			OnTwitterLoginHandler = OnTwitterLogin;
			TwitterAndroidManager.loginDidSucceedEvent += OnTwitterLoginHandler;
			TwitterAndroidManager.loginDidFailEvent += OnTwitterLoginFailed;
			
			// Starts 1.2 star widths past the third star's left edge, halfway down the third
			// panel, with full panel width and 40% of panel height.
			mrLadyBuglayer = new Rect(starRect[2].x + starRect[2].width * 1.2f,tGameStatePanelRect[2].y + tGameStatePanelRect[2].height * 0.5f ,tGameStatePanelRect[2].width ,tGameStatePanelRect[2].height * kGnomeroLayoutImageWidth);
			
			// Rope ends hang from the bottom edge of the star panel, the panel whose index is
			// ENDING_PANEL_STAR.
			int iStarPanelIndex = (int)ENDING_PANEL_TYPE.ENDING_PANEL_STAR;
			int[] LadybugRewardForSessionArray = AchievementManager.Instance.aLadybugRewardForSessionArray;
			
			maHangingRopeLeftEndRect = new Rect(leftRopeStartRect.x, 
			                                    tGameStatePanelRect[iStarPanelIndex].y + tGameStatePanelRect[iStarPanelIndex].height, 
			                                    mv2EndRopeTextureSize.x,
			                                    mv2EndRopeTextureSize.y);

			maHangingRopeRightEndRect = new Rect(rightRopeStartRect.x, 
			                                     tGameStatePanelRect[iStarPanelIndex].y + tGameStatePanelRect[iStarPanelIndex].height,
			                                     mv2EndRopeTextureSize.x,
			                                     mv2EndRopeTextureSize.y);
		}
		
		public int GetState()
		{
			return iCurrentState;
		}
		
		/// <summary>
		/// Fraction of the current step that has elapsed in real time. After 0.05 s of a 0.1 s step
		/// it returns 0.5. Fade alpha, slide position and count-up values all use it.
		/// </summary>
		public float GetStateTimerScale()
		{
			return (Time.realtimeSinceStartup - previousTimer) / fTimerForAnimation;
		} 

		/// <summary>
		/// Steps the reveal on real time, so it keeps running while the game's time scale is zero.
		/// The post timeouts use Time.deltaTime instead and stop while the time scale is zero.
		/// </summary>
		void UpdateTimer()
		{
			mfPostScoreToFacebookTimeOutValue -= Time.deltaTime;
			mfPostScoreToTwitterTimeOutValue -= Time.deltaTime;
			// The check runs once per call, so even after a long stall the state moves forward by
			// at most one step, two at the highest-score skip.
			if(Time.realtimeSinceStartup - previousTimer > fTimerForAnimation)
			{
				previousTimer = Time.realtimeSinceStartup;
				iCurrentState++;
				
				// The beep sounds on entering the total score row and the earned coins row.
				if(iCurrentState == (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE || 
						iCurrentState == (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COIN_EARNED)
				{
					AudioManager.Instance.PlayEffect("MoneyCountBeep");
				}

				// When the stored best beats this game's score there is nothing to count, so the
				// count-up step is passed over at once and the timer restarts for the wave count
				// step.
				if(iCurrentState == (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE_COUNTING_UP && miLevelHighestScore > CommonData.skEndLevelStatistics.miGameScore)
				{
					previousTimer = Time.realtimeSinceStartup;
					iCurrentState++;
				}
			}
		}
		/// <summary>
		/// Lazily built styles copied from the skin's "GameStateText" style on first access, which
		/// has to happen during a GUI call because GUI.skin is used. OnDraw changes their font,
		/// colour and alignment in place each frame, and those changes persist between frames.
		/// </summary>
		GUIStyle _mRefStyleRefGameTitle = null;
		private GUIStyle mRefStyleRefGameTitle 
		{
			get{
				if(_mRefStyleRefGameTitle == null)
				{
					_mRefStyleRefGameTitle = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
					_mRefStyleRefGameTitle.font = PlatformUtility.LoadFont(10, 16, 40);
					_mRefStyleRefGameTitle.alignment = TextAnchor.MiddleCenter;
				}
				return _mRefStyleRefGameTitle;
			}
		}
		
		GUIStyle _mRefStyleRefGameState = null;
		private GUIStyle mRefStyleRefGameState 
		{
			get{
				if(_mRefStyleRefGameState == null)
				{
					_mRefStyleRefGameState = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
					_mRefStyleRefGameState.font = PlatformUtility.LoadFont(10, 16, 40);
					_mRefStyleRefGameState.alignment = TextAnchor.MiddleCenter;
				}
				return _mRefStyleRefGameState;
			}
		}
		
		GUIStyle _mRefStyleRefTitleText = null;
		private GUIStyle mRefStyleRefTitleText 
		{
			get{
				if(_mRefStyleRefTitleText == null)
				{
					_mRefStyleRefTitleText = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
					_mRefStyleRefTitleText.font = PlatformUtility.LoadFont(10, 16, 40);
					_mRefStyleRefTitleText.alignment = TextAnchor.MiddleRight;
				}
				return _mRefStyleRefTitleText;
			}
		}

        /// <summary>
        /// Localized labels filled in Init.
        /// </summary>
        string tWaveNumText;
        string tLevelFailedText;
        string tLevelScoreText;

        string tQuickBonusText;
        string tLifeBonusText;
        string tEarnedGnomerosText;
        string tTotalScoreText;
        string tRetryText;
        string tNextLevelText;
        string tLastXPLevelText;

        string tLevelSelectText;
        string tStoreText;

		/// <summary>
		/// Draws the whole screen each GUI pass in a fixed order: ropes, panels, then each panel's
		/// rows, the post buttons and the end-of-game buttons. Every element is gated by its
		/// ENDING_STATE through the Render helpers, so a row that is not reached yet is skipped,
		/// not drawn hidden. Button presses here start posting or end the screen through
		/// HandelEndofGameByType.
		/// </summary>
		public override void OnDraw(Rect parentRect, Vector2 v2Offset)
		{
			string fLevelEndString = string.Empty;
			
			// Top ropes slide from y -171 (fully above) to y 0 during the first-panel state. At
			// scale 0.5 they sit at -85.5.
			RenderDropDownWithAlpha((ENDING_STATE)levelStateForForBackground[0], - 171f, leftRopeStartRect, maRopeStartTexture);
			RenderDropDownWithAlpha((ENDING_STATE)levelStateForForBackground[0], - 171f, rightRopeStartRect, maRopeStartTexture);

			// The rope ends drop from the star panel's bottom edge to their target rect, which
			// Init placed at that same y, so they only fade in and do not move.
			int iStarPanelIndex = (int)ENDING_PANEL_TYPE.ENDING_PANEL_STAR;			
			RenderDropDownWithAlpha((ENDING_STATE)levelStateForForBackground[iStarPanelIndex], tGameStatePanelRect[iStarPanelIndex].y + tGameStatePanelRect[iStarPanelIndex].height, maHangingRopeLeftEndRect, maRopeEndTexture);
			RenderDropDownWithAlpha((ENDING_STATE)levelStateForForBackground[iStarPanelIndex], tGameStatePanelRect[iStarPanelIndex].y + tGameStatePanelRect[iStarPanelIndex].height, maHangingRopeRightEndRect, maRopeEndTexture);
			
			float fColorAlpha = GetStateTimerScale();
			// Panels are drawn from the star panel back to the message panel. IMGUI draws later
			// calls on top, so each earlier panel covers the one sliding out from behind it.
			for(int index = iStarPanelIndex; index >= (int)ENDING_PANEL_TYPE.ENDING_PANEL_MESSAGE; index--)
			{
				// The message panel slides down from y 0.
				if(index == (int)ENDING_PANEL_TYPE.ENDING_PANEL_MESSAGE)
				{
					RenderDropDownWithAlpha((ENDING_STATE)levelStateForForBackground[index], 0, tGameStatePanelRect[index],  mBackgroundPanelTexture);
				}
				else
				{
					// Every other panel slides from the previous panel's top down to its own
					// place, so it seems to unfold out of the panel above.
					RenderDropDownWithAlpha((ENDING_STATE)levelStateForForBackground[index], tGameStatePanelRect[index - 1].y, tGameStatePanelRect[index],  mBackgroundPanelTexture);
				}
			}
			
			Vector2 v2Size = new Vector2();
			
            // Headline choice: won gives the complete text; otherwise, having passed a wave gives
            // tWaveNumText filled with the last wave and the level's total wave count; otherwise
            // the failed text.
            if (CommonData.skEndLevelStatistics.mbIsWonGame)
            {
                fLevelEndString = tLevelCompleteText; // "LEVEL COMPLETE!";
            }
            else if (CommonData.skEndLevelStatistics.mbEverPassAWaveInThisGame)
            {
                fLevelEndString = string.Format(tWaveNumText, CommonData.skEndLevelStatistics.miLastWave, LevelMetaData.getEnvironment(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId).iNumberOfWaves);
            }
            else if (!CommonData.skEndLevelStatistics.mbEverPassAWaveInThisGame)
            {
                fLevelEndString = tLevelFailedText;
            }
			
			// Gap between the label column and the value column.
			float arrowOffset = 6f;
			
			//"Level Name "
			int iGameLevelStringindex = 0;
			
			// Rows of the first panel start 10% of its height below its top.
			float fDefauldYoffset = tGameStatePanelRect[iGameLevelStringindex].y + tGameStatePanelRect[iGameLevelStringindex].height * gameLevelNameOffsetY;

            // The heading is drawn twice: first in gray one unit up and left, then in kColorTitle
            // at the exact spot, so the gray copy shows as an edge behind the coloured text.
            int iLevelNameOffset = 1;
			mRefStyleRefGameTitle.wordWrap = true;
            mRefStyleRefGameTitle.font = largeFont;
			
	        mRefStyleRefGameTitle.alignment = TextAnchor.MiddleLeft;
			
	        mRefStyleRefGameTitle.normal.textColor = Color.gray;
			
            // Heading x: the panel's left edge moved 10 units left, or 50 on 540x960 devices where
            // the heading also gets the full panel width instead of 65%. The kRopeXPosFromEdge
            // indent is added after this.
            float fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
			float fTempInt = 0.65f;
			if(!PlatformUtility.IS540X960Device())
			{
                fTemp1 -= 10;
			}
			else
			{
                fTemp1 -= 50;
				fTempInt = 1.0f;
			}
			
			v2Size = mRefStyleRefGameTitle.CalcSize(new GUIContent(msGameLevelName));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
            
			//adjust the string. 768x1024 base originally..
            fTemp1 += tGameStatePanelRect[iGameLevelStringindex].width * kRopeXPosFromEdge;
			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_LEVEL_NAME, 
			                new Rect(fTemp1 - iLevelNameOffset, 
			                         fDefauldYoffset - iLevelNameOffset, 
			                         tGameStatePanelRect[iGameLevelStringindex].width * fTempInt, 
			                         v2Size.y), 
			                msGameLevelName, mRefStyleRefGameTitle);

			// This colour stays on the shared style after this frame; later headings rely on it
			// being set again before their second pass.
			mRefStyleRefGameTitle.normal.textColor = kColorTitle;
			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_LEVEL_NAME, 
			                new Rect(fTemp1, 
			                         fDefauldYoffset, 
			                         tGameStatePanelRect[iGameLevelStringindex].width * fTempInt, 
			                         v2Size.y), 
			                msGameLevelName, mRefStyleRefGameTitle);
			
			// The next row starts 5 units below the heading.
			fDefauldYoffset += (v2Size.y + 5);
			
			// Label column width as a fraction of panel width. With a 600-wide panel, labels
			// right-align in the first 270 units and values start at 276 with 330 units of width.
			float fNormalStringWidth = 0.45f;
			
	        float xOffset = tGameStatePanelRect[iGameLevelStringindex].width * fNormalStringWidth;
	        float yOffset = tGameStatePanelRect[iGameLevelStringindex].width * (1f - fNormalStringWidth);
			
            fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;

			//"Total Score title"
			string currentGameScreenTitleText = "Your Score:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE, 
	                        new Rect(fTemp1, fDefauldYoffset, xOffset - 2, v2Size.y), 
	                        currentGameScreenTitleText, 
	                        mRefStyleRefTitleText);
			
			//"Total Score"
	        mRefStyleRefGameState.font = biggerFont;
	        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
	        
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
			// Score row: 0 before its count-up step, score times the step fraction during it, then
			// the full score. A score of 1200 halfway through the step shows 600.
			int cachedGameScore = CommonData.skEndLevelStatistics.miGameScore;
			int gameScoreTransitionScore = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE_COUNTING_UP) == iCurrentState)?
				(int)((float)cachedGameScore * fColorAlpha) : cachedGameScore;			
			if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE_COUNTING_UP)
				gameScoreTransitionScore = 0;
			string stateScoreString = string.Format("{0}", Widget.NumberFormat(gameScoreTransitionScore));
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(stateScoreString));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
			
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE, 
			                new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
	                        stateScoreString, 
			                mRefStyleRefGameState);
			//Facebook post
			GUI.enabled = true;
			if(mbFacebookPosted)
			{
				//The facebook post button can be pressed only once.
				GUI.enabled = false;
			}
			// Post buttons are 140 x 50 and sit 40 units in from the first panel's right edge, 20
			// units below its top. They appear with the level name.
			float fPosX = tGameStatePanelRect[iGameLevelStringindex].x + tGameStatePanelRect[iGameLevelStringindex].width - 140f - 40;
			float fPosY = tGameStatePanelRect[iGameLevelStringindex].y + 20;
			// GUI.enabled is false here when mbFacebookPosted is set, so the button draws but
			// cannot be clicked; it is turned back on right after.
			if(RenderPostButtonWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_LEVEL_NAME, new Rect(fPosX, fPosY, 140f, 50f), STR_FACEBOOK_POST, ref aFacebookButtonTexture))
			{
				PostScoreToFacebook();
			}
			GUI.enabled = true;

			// Row spacing uses the height of the last measured text plus 4.
			fDefauldYoffset += v2Size.y + 4;
			
			//"High score title"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
	        
			currentGameScreenTitleText = "Highest Score:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE, 
	                        new Rect(fTemp1, fDefauldYoffset, xOffset - 5, v2Size.y), 
							currentGameScreenTitleText,
	                        mRefStyleRefTitleText);
			
			//"High score"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
	        
			// When this game matched or beat the stored best, the stored best counts up from 0
			// during its count-up step. Its fade is keyed to the total score state, which is
			// already past by then, so it is drawn at full alpha.
			if( miLevelHighestScore <= CommonData.skEndLevelStatistics.miGameScore)
			{
				int cachedHighest = miLevelHighestScore;
				int ScoreTransitionScore = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE_COUNTING_UP) == iCurrentState)?
					(int)((float)cachedHighest * fColorAlpha) : cachedHighest;			
				if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE_COUNTING_UP)
					ScoreTransitionScore = 0;
				
		        mRefStyleRefGameState.font = biggerFont;
		        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
				
				string highestGameScoreString = string.Format("{0}", Widget.NumberFormat(ScoreTransitionScore));
				v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(highestGameScoreString));
                PlatformUtility.GetOriginScreenVector(ref v2Size);
				
		        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_SCORE, 
				                new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
		                        highestGameScoreString, 
				                mRefStyleRefGameState);
			}
			else
			{
				// Otherwise the stored best shows at once with its row, and UpdateTimer skips the
				// count-up step.
				string highestGameScoreString = string.Format("{0}", Widget.NumberFormat(miLevelHighestScore));
				v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(highestGameScoreString));
                PlatformUtility.GetOriginScreenVector(ref v2Size);
				
		        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE, 
				                new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
		                        highestGameScoreString, 
				                mRefStyleRefGameState);
			}
			//Twitter post
			GUI.enabled = true;
			if(mbTwitterPosted)
			{
				//The twitter post button can be pressed only once.
				GUI.enabled = false;
			}
			// The Twitter button sits 70 units below the Facebook button (50 of height plus a 20
			// gap) and appears with the highest-score row.
			fPosY = fPosY + 50f + 20f;
			if(RenderPostButtonWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_HIGHEST_SCORE, new Rect(fPosX, fPosY, 140f, 50), STR_TWEETER_TWEET, ref aTwitterButtonTexture))
			{
				PostScoreToTwitter();
			}
			GUI.enabled = true;
			
			//"Wave Count title"
			fDefauldYoffset += v2Size.y + 4;
			
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
	        
			currentGameScreenTitleText = "Wave count:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
            RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_WAVE_COUNT, 
                            new Rect(fTemp1, fDefauldYoffset, xOffset, v2Size.y), 
							currentGameScreenTitleText,
                            mRefStyleRefTitleText);
			
			//"Wave count"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
			// Displays miLastWave plus one, counted up during the wave count-up step. With
			// miLastWave 9 it ends at 10.
			int cachedLastWave = CommonData.skEndLevelStatistics.miLastWave + 1;
			int cachedWaveTransitionScore = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_WAVE_COUNT_COUNTING_UP) == iCurrentState)?
				(int)((float)cachedLastWave * fColorAlpha) : cachedLastWave;			
			if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_WAVE_COUNT_COUNTING_UP)
				cachedWaveTransitionScore = 0;
			
	        mRefStyleRefGameState.font = biggerFont;
	        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
			
			string waveCountString = string.Format("{0}", Widget.NumberFormat(cachedWaveTransitionScore));
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(waveCountString));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_WAVE_COUNT, 
	                        new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
	                        waveCountString,
	                        mRefStyleRefGameState);
				
			// Resets the shared style so the coin panel starts from white, centred text.
			mRefStyleRefGameState.normal.textColor = Color.white;
            mRefStyleRefGameState.alignment = TextAnchor.MiddleCenter;
			
			//== Coin earned panel.
			iGameLevelStringindex++;
			// Second panel: coin totals. Its label column takes 65% of the width.
			fDefauldYoffset = tGameStatePanelRect[iGameLevelStringindex].y + tGameStatePanelRect[iGameLevelStringindex].height * gameLevelNameOffsetY;
			
	        fNormalStringWidth = 0.65f;
			
	        xOffset = tGameStatePanelRect[iGameLevelStringindex].width * fNormalStringWidth;
	        yOffset = tGameStatePanelRect[iGameLevelStringindex].width * (1f - fNormalStringWidth);
			
            fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
            fTemp1 += tGameStatePanelRect[iGameLevelStringindex].width * kRopeXPosFromEdge;
			
			string coinsEarnedTitleText = "Coins earned";
			v2Size = mRefStyleRefGameTitle.CalcSize(new GUIContent(coinsEarnedTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);

			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COINS_EARNED_TITLE, 
			                new Rect(fTemp1 - iLevelNameOffset, 
			                         fDefauldYoffset - iLevelNameOffset, 
			                         tGameStatePanelRect[iGameLevelStringindex].width * 0.65f, 
			                         v2Size.y), 
			                coinsEarnedTitleText, mRefStyleRefGameTitle);
			
			mRefStyleRefGameTitle.normal.textColor = kColorTitle;
			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COINS_EARNED_TITLE, 
			                new Rect(fTemp1, 
			                         fDefauldYoffset, 
			                         tGameStatePanelRect[iGameLevelStringindex].width * 0.65f, 
			                         v2Size.y), 
			                coinsEarnedTitleText, mRefStyleRefGameTitle);
			
			fDefauldYoffset += v2Size.y;
			
            fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;

			//"Earned coin title"
			currentGameScreenTitleText = "Your EARNED:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COIN_EARNED, 
	                        new Rect(fTemp1, fDefauldYoffset, xOffset, v2Size.y), 
							currentGameScreenTitleText,
	                        mRefStyleRefTitleText);
			
			//"Earned coin"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
	        
			// Earned coins count up from 0 the same way the score does.
			int cachedEarnedGnomero = CommonData.skEndLevelStatistics.miEarnedGnomero;
			int cachedEarnedGnomeroTransitionScore = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COIN_EARNED_COUNTING_UP) == iCurrentState)?
				(int)((float)cachedEarnedGnomero * fColorAlpha) : cachedEarnedGnomero;			
			if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COIN_EARNED_COUNTING_UP)
				cachedEarnedGnomeroTransitionScore = 0;
			
	        mRefStyleRefGameState.font = biggerFont;
	        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
			
			string tGained = string.Format("{0}", Widget.NumberFormat(cachedEarnedGnomeroTransitionScore));
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(tGained));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_COIN_EARNED, 
	                        new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
	                        tGained, 
	                        mRefStyleRefGameState);
			//"Total coins title"
			fDefauldYoffset += v2Size.y;
			
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
	        
			currentGameScreenTitleText = "Total coins:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
            RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN, 
                            new Rect(fTemp1, fDefauldYoffset, xOffset, v2Size.y), 
							currentGameScreenTitleText,
                            mRefStyleRefTitleText);
			
			//"Total coins"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
	        
			// Total coins begin at the saved total minus this game's coins and rise by the earned
			// amount. With a total of 500 and 120 earned it shows 380 before the step, 440 halfway
			// and 500 after.
			int cachedGnomeroScore = CommonData.skEndLevelStatistics.miEarnedGnomero;
			int cachedGnomroTransitionScore = AutoSaveManager.Instance.getTotalCoin() - CommonData.skEndLevelStatistics.miEarnedGnomero +
				(((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN_COUNTING_UP) == iCurrentState)? 
					(int)((float)cachedGnomeroScore * fColorAlpha) : cachedGnomeroScore);
			if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN_COUNTING_UP)
				cachedGnomroTransitionScore = AutoSaveManager.Instance.getTotalCoin() - CommonData.skEndLevelStatistics.miEarnedGnomero;
			
	        mRefStyleRefGameState.font = biggerFont;
	        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
			
			string tSum = string.Format("{0}", Widget.NumberFormat(cachedGnomroTransitionScore));
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(tSum));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        // The 32 x 32 coin icon drawn after this goes just right of the measured number and is
	        // centred on its line: y + (height - 32) / 2.
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN, 
	                        new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
	                        tSum,
	                        mRefStyleRefGameState);
			
			//Add coin icon next to total coins.
			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_TOTAL_COIN, 
			                new Rect(fTemp1 + v2Size.x + arrowOffset, 
			                         fDefauldYoffset +(v2Size.y- 32)/2, 
			                         32, 
			                         32), 
							ResourceManager.Instance.GnomeroTexture);
			fDefauldYoffset += v2Size.y;
			
			mRefStyleRefGameState.normal.textColor = Color.white;
            mRefStyleRefGameState.alignment = TextAnchor.MiddleCenter;
			
			//== LevelAdvance panel;
			//"XP LEVEL"
			iGameLevelStringindex++;
			// Third panel: XP level, XP earned and the next target.
			fDefauldYoffset = tGameStatePanelRect[iGameLevelStringindex].y + tGameStatePanelRect[iGameLevelStringindex].height * gameLevelNameOffsetY;
			
	        fNormalStringWidth = 0.65f;
			
	        xOffset = tGameStatePanelRect[iGameLevelStringindex].width * fNormalStringWidth;
	        yOffset = tGameStatePanelRect[iGameLevelStringindex].width * (1f - fNormalStringWidth);
			
            fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
            fTemp1 += tGameStatePanelRect[iGameLevelStringindex].width * kRopeXPosFromEdge;
			
			// Sets the title style's font, but the heading is measured and drawn with
			// mRefStyleRefGameTitle.
			string XP_TITLE_STRING = "XP LEVEL";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameTitle.CalcSize(new GUIContent(XP_TITLE_STRING));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
			
			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_EARNED_TITLE, 
			                new Rect(fTemp1 - iLevelNameOffset, 
			                         fDefauldYoffset - iLevelNameOffset, 
			                         tGameStatePanelRect[iGameLevelStringindex].width * 0.65f, 
			                         v2Size.y), 
			                XP_TITLE_STRING, mRefStyleRefGameTitle);
			
			mRefStyleRefGameTitle.normal.textColor = kColorTitle;
			RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_EARNED_TITLE, 
			                new Rect(fTemp1, 
			                         fDefauldYoffset, 
			                         tGameStatePanelRect[iGameLevelStringindex].width * 0.65f, 
			                         v2Size.y), 
			                XP_TITLE_STRING, mRefStyleRefGameTitle);
			
            fDefauldYoffset += v2Size.y + 10;
			
            fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;

			//"XP level title"
			currentGameScreenTitleText = "XP LEVEL:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_LEVEL, 
	                        new Rect(fTemp1, fDefauldYoffset, xOffset, v2Size.y), 
	                        currentGameScreenTitleText,
	                        mRefStyleRefTitleText);
			
			//"XP and LvType"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
	        
			// Levels gained this game: the current XP level minus the level at the start. The
			// shown level counts from the start level up by that many. With start 4 and current 6,
			// halfway shows "5(1 lv. up)".
			int cachedXPLevel = AutoSaveManager.Instance.GetCurrentXPLevel() - CommonData.skEndLevelStatistics.miStartXPLevel;
			int cachedXPLevelTransitionScore = CommonData.skEndLevelStatistics.miStartXPLevel +
				(((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_LEVEL_COUNTING_UP) == iCurrentState)? 
					(int)((float)cachedXPLevel * fColorAlpha) : cachedXPLevel);
			int number = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_LEVEL_COUNTING_UP) == iCurrentState)? 
					 (int)((float)cachedXPLevel * fColorAlpha) : cachedXPLevel;

			// Before the count-up step the start level shows with zero levels gained.
			if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_LEVEL_COUNTING_UP)
			{
				cachedXPLevelTransitionScore = CommonData.skEndLevelStatistics.miStartXPLevel;
				number = 0;
			}

	        mRefStyleRefGameState.font = biggerFont;
	        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;	        
			string tLastXPLevelString = string.Format("{0}({1} lv. up)", cachedXPLevelTransitionScore,
			    number); 
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(tLastXPLevelString));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_LEVEL, 
	                        new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
	                        tLastXPLevelString,
	                        mRefStyleRefGameState);
			
			//"XP earned title"
			fDefauldYoffset += v2Size.y;
			
            fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
			
			currentGameScreenTitleText = "XP Earned:";
			mRefStyleRefTitleText.font = biggerFont;
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_EARNED, 
	                        new Rect(fTemp1, fDefauldYoffset, xOffset, v2Size.y), 
							currentGameScreenTitleText,
	                        mRefStyleRefTitleText);
			
			//"XP earned"
	        fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
	        
			// XP earned is written without NumberFormat, unlike the score and coin values.
			int cachedEarnedXP =CommonData.skEndLevelStatistics.miEXPPoint;
			int cachedEarnedXPTransitionScore = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_EARNED_COUNTING_UP) == iCurrentState)?
				(int)((float)cachedEarnedXP * fColorAlpha) : cachedEarnedXP;			
			if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_EARNED_COUNTING_UP)
				cachedEarnedXPTransitionScore = 0;
			
	        mRefStyleRefGameState.font = biggerFont;
	        mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
			
			string tXPgained = string.Format("{0}", cachedEarnedXPTransitionScore);
			v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(tXPgained));
            PlatformUtility.GetOriginScreenVector(ref v2Size);
	        
	        RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XP_EARNED, 
	                        new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
	                        tXPgained, 
	                        mRefStyleRefGameState);
			
			fDefauldYoffset += v2Size.y;
			
            // XP needed for the level after the current one. Only a value above 0 and below
            // int.MaxValue is shown as a target; any other value shows tLastXPLevelText.
            int xpForNextLevel = AutoSaveManager.Instance.GetXPPointByXPLevel(AutoSaveManager.Instance.GetCurrentXPLevel()+1);
			if(xpForNextLevel<int.MaxValue && xpForNextLevel>0)
            {
				fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;

				currentGameScreenTitleText = "XP Next target:";
				mRefStyleRefTitleText.font = biggerFont;
				v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
                PlatformUtility.GetOriginScreenVector(ref v2Size);
				
				RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL, 
				                new Rect(fTemp1, fDefauldYoffset, xOffset, v2Size.y), 
				                currentGameScreenTitleText, 
				                mRefStyleRefTitleText);
				
				fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x + xOffset + arrowOffset;
				
				// The target rises from 0 to its full value during the XPTONEXTLEVEL_COUNTING_DOWN
				// step.
				int cachedXPToNextLevelTransitionScore = ((int)(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL_COUNTING_DOWN) == iCurrentState)?
					(int)((float)xpForNextLevel * fColorAlpha) : xpForNextLevel;
				if(iCurrentState < (int)ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL_COUNTING_DOWN)
					cachedXPToNextLevelTransitionScore = 0;
				
				mRefStyleRefGameState.font = biggerFont;
				mRefStyleRefGameState.alignment = TextAnchor.MiddleLeft;
				
				string tSpace = string.Format("{0}", cachedXPToNextLevelTransitionScore);
				v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(tSpace));
                PlatformUtility.GetOriginScreenVector(ref v2Size);
				
				RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL, 
				                new Rect(fTemp1, fDefauldYoffset, yOffset, v2Size.y), 
				                tSpace,
				                mRefStyleRefGameState);
			}
			else
			{
				// Fallback line in the smaller font across 90% of the panel width.
				fTemp1 = tGameStatePanelRect[iGameLevelStringindex].x;
				
				currentGameScreenTitleText = tLastXPLevelText;
				mRefStyleRefTitleText.font = smallerFont;
				v2Size = mRefStyleRefGameState.CalcSize(new GUIContent(currentGameScreenTitleText));
                PlatformUtility.GetOriginScreenVector(ref v2Size);
				
				RenderWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_XPTONEXTLEVEL, 
				                new Rect(fTemp1, fDefauldYoffset, tGameStatePanelRect[iGameLevelStringindex].width * 0.9f, v2Size.y), 
				                currentGameScreenTitleText, 
				                mRefStyleRefTitleText);
			}

			// Fourth panel holds the buttons.
			iGameLevelStringindex++;

			//"Some buttons"
			PauseResetLevelButtonPosition.x = 384f + buttonSize;
			// Button positions are rebuilt every frame from the 768-wide reference: the horizontal
			// centre 384 is the anchor, Retry starts one button width right of it and Level Select
			// two widths left of it. With 128-unit buttons that is x 512 and x 128.
			storeButtonPosition.y = tGameStatePanelRect[iGameLevelStringindex].y + tGameStatePanelRect[iGameLevelStringindex].height * kTotalScoreHeight * 0.01f + 10;

			PauseResumeButtonPosition.y = storeButtonPosition.y;
			restartButtonPosition.y = storeButtonPosition.y;
			PauseResetLevelButtonPosition.y = storeButtonPosition.y;
		
			// Retry acts only while no end choice is stored, so a second frame's click cannot
			// start another reload.
			if(RenderButtonWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_BUTTONS, PauseResetLevelButtonPosition, tRetryText) && miEndGameType < 0)
            {
	            miEndGameType = (int)MAIN_MENU_BUTTON_TYPE.BUTTON_TYPE_GAMERESET;
				HandelEndofGameByType();
            }
			
		   // Fills the ref parameters each frame. They are not used further in this method.
		   storeButtonPosition.x = 384f - buttonSize * 2f;
		   int nextLevelType = -1, nextSubLevelType = -1;
		   LevelMetaData.getNextEnvironment( CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId, ref nextLevelType, ref nextSubLevelType);
		   // The Android Escape key is checked even before the buttons appear, because
		   // RenderButtonWithAlpha returns false early and the right side of || still runs; Back
		   // works at every step.
		   if(RenderButtonWithAlpha(ENDING_STATE.ENDING_STATE_LEVEL_SHOWING_BUTTONS, storeButtonPosition, STR_LEVEL_SELECT) ||
							(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)))
		   {
				// Level Select is stored only if nothing was chosen yet, but HandelEndofGameByType
				// runs either way with whatever type is stored.
				if(miEndGameType < 0)
				{
			    	miEndGameType = (int)MAIN_MENU_BUTTON_TYPE.BUTTON_TYPE_LEVELSELECT;
				}
				HandelEndofGameByType();
		   }

			// A tweet dialog, when one is set, is drawn last so it sits over the screen.
			if( lTweetDialog != null)
				lTweetDialog.OnDraw();
		}
		
		/// <summary>
		/// Carries out the stored miEndGameType. Each path except the credit one sends analytics
		/// through SendLevelCompletionFlurryData, and every handled type sets the menu state to
		/// STATE_LEVELUP before leaving the screen. -1 or any other value falls to default and does
		/// nothing.
		/// </summary>
		public void HandelEndofGameByType()
		{
			switch (miEndGameType)
            {
		        // GoNextLevel is invoked without a null check, so this path needs a subscriber.
		        case (int)MAIN_MENU_BUTTON_TYPE.BUTTON_TYPE_NEXTLEVEL:
					SendLevelCompletionFlurryData();
					StateManager.GetInstance().SetNextState(GameMenuState.STATE_LEVELUP);
					GoNextLevel.Invoke(this, new EventArgs());
		            break;
                case (int)MAIN_MENU_BUTTON_TYPE.BUTTON_TYPE_GAMERESET:
					// Clears MoveControl.mushroomColumnCreated before the current level and
					// environment load again.
					MoveControl.mushroomColumnCreated = false;
					SendLevelCompletionFlurryData();
					StateManager.GetInstance().SetNextState(GameMenuState.STATE_LEVELUP);
					LevelLoadFade.FadeAndLoadLevel(3, CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId, LevelLoadFade.levelEndBg, kRopeXPosFromEdge);
		            break;
                case (int)MAIN_MENU_BUTTON_TYPE.BUTTON_TYPE_LEVELSELECT:
					AutoSaveManager.Instance.OnSelectLevelClicked();
					
					// GameLogic.mbMenuState gets the current level id before the load with -1
					// level and environment.
					GameLogic.mbMenuState = CommonData.skEndLevelStatistics.miCurrentLevel;
					SendLevelCompletionFlurryData();
					StateManager.GetInstance().SetNextState(GameMenuState.STATE_LEVELUP);
					LevelLoadFade.FadeAndLoadLevel(1, -1, -1, LevelLoadFade.mainMenuBg, 2f);
		            break;
				case (int)MAIN_MENU_BUTTON_TYPE.BUTTON_TYPE_CREDIT:
					StateManager.GetInstance().SetNextState(GameMenuState.STATE_LEVELUP);
					
					// The credit event is null-checked, unlike GoNextLevel.
					if( GoToEndGameCreditScreen != null)
					{
						GoToEndGameCreditScreen.Invoke(this, new EventArgs());
					}
		            break;
                default:
		            break;
		    }

		}	
		
		//processor
		public override void OnProcess()
		{
			// Advances the reveal first, so the checks below see this frame's state.
			UpdateTimer();
			
			// Combined score submitted to the leaderboard: the saved score for this level and
			// environment plus this game's score, computed every frame.
			int iHigestScoreTotal = AutoSaveManager.Instance.GetLevelScore(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId) + CommonData.skEndLevelStatistics.miGameScore;
			
			// Runs once: the state is raised right after the submission, so later frames no longer
			// match EVERYTHING_SHOWN.
			if( iCurrentState == (int)ENDING_STATE.ENDING_STATE_LEVEL_EVERYTHING_SHOWN)
			{
				int iOpenFeintLeaderboardId = LevelMetaData.GetOpenFeintLeaderboardId(CommonData.skEndLevelStatistics.miCurrentLevel);
				DebugLogger.DEBUG_INFO("Will post to OpenFeint("+ iOpenFeintLeaderboardId + ") My high score is:" + iHigestScoreTotal +
				                       " my corrent score is: " + CommonData.skEndLevelStatistics.miGameScore); 
				OpenFeint.SubmitHighScore(iHigestScoreTotal, iOpenFeintLeaderboardId);
				iCurrentState++;
			}
			
			// Clears a stuck "posting" flag after its timeout so the button works again;
			// mbFacebookPosted is left alone.
			if( mbFacebookPosting && mfPostScoreToFacebookTimeOutValue < 0f)
			{
				mbFacebookPosting = false;
			}
			if( mbTwitterPosting && mfPostScoreToTwitterTimeOutValue < 0f)
			{
				mbTwitterPosting = false;
			}
		}
		
		/// <summary>
		/// Any touch release shortens each remaining step to 0.02 s, five times faster than the
		/// default 0.1 s.
		/// </summary>
		public override void OnTouchReleased(Vector2 v2TouchPosition)
		{
			//for quick end of pop transition.
			fTimerForAnimation = 0.02f;
		}

		/// <summary>
		/// Detaches from every static event and the touch manager, then drops references. The two
		/// lazy styles are cleared so they rebuild on next use; the static strings are nulled for
		/// every instance until Init sets them again.
		/// </summary>
		override public void OnDestroy()
		{		
			FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookPostedWithURL;
			FacebookManager.dialogDidNotCompleteEvent -= OnFacebookDialogCancel;
			FacebookManager.dialogFailedEvent -= OnFacebookPostFailedHandler;
			FacebookManager.loginSucceededEvent -= OnFacebookLogin;
			FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
			
			// OnTwitterPostedHandler is not assigned in this class's shown code.
			TwitterAndroidManager.requestSucceededEvent -= OnTwitterPostedHandler;
			TwitterAndroidManager.requestFailedEvent -= OnTwitterPostFailed;
			TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginHandler;
			TwitterAndroidManager.loginDidFailEvent -= OnTwitterLoginFailed;
			
			biggerFont = null;
			smallerFont = null;
			aXPMultipierIconTexture = null;
			hugeFont = null;
			largeFont = null;
			smallestFont = null;
			smallestButtonFont = null;
			
			tLevelCompleteText = null;
			STR_LEVEL_SELECT = null;
			STR_EQUIP = null;
			STR_END_GAME = null;
			STR_NEXT_LEVEL = null;
			STR_QUICK_TIME = null;
			STR_TOTAL_SCORE = null;
			STR_TARGET = null;
			STR_WAVE_COMPLETED = null;
			STR_FACEBOOK_POST = null;
			STR_TWEETER_TWEET = null;
			
		    TouchEventManager.GetInstance().RemoveObserver(this);		
			
			mBackgroundPanelTexture = null;
			aFacebookButtonTexture = null;
			aTwitterButtonTexture = null;
			maRopeStartTexture = null;
			maRopeEndTexture = null;
			
			_refPauseButtonStyle = null;
			_mRefStyleRefGameState = null;
			base.OnDestroy();
		}
		
#region private functions

	/// <summary>
	/// Draws a post button: nothing before its state, a fade-in during it, full alpha after. It
	/// returns true only on the frame the button is clicked while IsEnabled is true; when disabled
	/// it draws the same texture and a label and returns false. A new GUIStyle is built on every
	/// call.
	/// </summary>
	private bool RenderPostButtonWithAlpha(ENDING_STATE _needed_state, Rect _rect, string sText, ref Texture2D _backgroundTexture)//#generic
	{
		bool bReturn = false;
		if( (int)_needed_state > iCurrentState)
		{
			return bReturn;
		}
		
		Color originalColor = GUI.color;
		var buttonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));
		
        buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.font = smallestButtonFont;

		// This font replaces the one set just above.
		buttonStyle.font = PlatformUtility.LoadFont(10, 16, 30);
        buttonStyle.normal.background = CommonData.get1x1TextureNoAlpha();
        buttonStyle.normal.textColor = Color.white;
        buttonStyle.active.background = CommonData.get1x1TextureNoAlpha();
        buttonStyle.active.textColor = kColorTitle;
        buttonStyle.hover.background = CommonData.get1x1TextureNoAlpha();
        buttonStyle.hover.textColor = kColorTitle;
        
		// Text alpha follows GUI.color during the fade; once past the state the text is plain
		// white.
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = new Color(1, 1, 1, GetStateTimerScale());
            buttonStyle.normal.textColor = new Color(1, 1, 1, GetStateTimerScale());
		}
        else
        {
            buttonStyle.normal.textColor = new Color(1, 1, 1);
        }
		
	    if ( IsEnabled() )
	    {	
            PlatformUtility.GUI_NonGraphicalDrawTexture(
                _rect, _backgroundTexture);

			// The clickable area is the right 70% of the rect; the background texture covers all
			// of it.
			bReturn = PlatformUtility.GUI_Button(
		                  new Rect(_rect.x + _rect.width * kPostButtonWidthOnPanel,
		                    	   _rect.y, 
					               (1f - kPostButtonWidthOnPanel) * _rect.width, 
			                       _rect.height), sText, buttonStyle);
			if (bReturn)
			{
				AudioManager.Instance.PlayEffect("ButtonSelect");
			}
		} 
		else 
		{
            PlatformUtility.GUI_NonGraphicalDrawTexture(
                _rect, _backgroundTexture);
            PlatformUtility.GUI_Label(
				new Rect(_rect.x + _rect.width * kPostButtonWidthOnPanel,
		                 _rect.y, 
			                (1f - kPostButtonWidthOnPanel) * _rect.width, 
			                _rect.height), sText, buttonStyle);
		}

		// GUI.color is restored only when it was changed above, so the caller's colour is
		// unchanged after the call.
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = originalColor;
		}
		
		return bReturn;
	}
	
	/// <summary>
	/// Lazy button style built once from the skin's "Button" style with the pause-button textures;
	/// OnDestroy resets it to null.
	/// </summary>
	private GUIStyle _refPauseButtonStyle;
	private GUIStyle mrefPauseButtonStyle
	{
		get
		{
			if(_refPauseButtonStyle == null)
			{
				_refPauseButtonStyle = new GUIStyle(GUI.skin.GetStyle("Button"));

				_refPauseButtonStyle.font = PlatformUtility.LoadFont(10, 16, 30);
				_refPauseButtonStyle.normal.background = ResourceManager.Instance.PauseButtonTexture;
				_refPauseButtonStyle.normal.textColor = Color.black;
				_refPauseButtonStyle.active.background = ResourceManager.Instance.PauseButtonHeightTexture;
				_refPauseButtonStyle.active.textColor = Color.blue;
			}
			
			return _refPauseButtonStyle;
		}
	}
	/// <summary>
	/// Same state gating and fade as RenderPostButtonWithAlpha, with the shared pause-button style.
	/// When IsEnabled is false it draws the restart texture with a label and returns false.
	/// </summary>
	private bool RenderButtonWithAlpha(ENDING_STATE _needed_state, Rect _rect, string sText)//#generic
	{
		bool bReturn = false;
		
		if( (int)_needed_state > iCurrentState)
		{
			return bReturn;
		}

		Color originalColor = GUI.color;

		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = new Color(1, 1, 1, GetStateTimerScale());
		}
		
	    if ( IsEnabled() )
	    {		    
			bReturn = PlatformUtility.GUI_Button(
		                  _rect, sText, mrefPauseButtonStyle);
			if (bReturn)
			{
				AudioManager.Instance.PlayEffect("ButtonSelect");
			}
		} 
		else 
		{
			//Here is texture for inactive restart texture button
            PlatformUtility.GUI_NonGraphicalDrawTexture(_rect, LevelSummaryLogic.aRestartButtonTexture);
            PlatformUtility.GUI_Label(_rect, sText, mrefPauseButtonStyle);
		}

		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = originalColor;
		}
		
		return bReturn;
	}

	/// <summary>
	/// Text label gated by state: skipped before it, faded by the step fraction during it, full
	/// alpha after.
	/// </summary>
	private void RenderWithAlpha(ENDING_STATE _needed_state, Rect _rect, string sText, GUIStyle _style)//#generic
	{
		if( (int)_needed_state > iCurrentState)
		{
			return;
		}
		
		Color originalColor = GUI.color;
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = new Color(1, 1, 1, GetStateTimerScale());
		}
		
        PlatformUtility.GUI_Label(
			_rect, sText, _style);
		
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = originalColor;
		}
	}
	/// <summary>
	/// Same as above but with the default label style.
	/// </summary>
	private void RenderWithAlpha(ENDING_STATE _needed_state, Rect _rect, string sText)//#generic
	{
		if( (int)_needed_state > iCurrentState)
		{
			return;
		}
		
		Color originalColor = GUI.color;
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = new Color(1, 1, 1, GetStateTimerScale());
		}
		
        PlatformUtility.GUI_Label(_rect, sText);
		
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = originalColor;
		}
	}

	/// <summary>
	/// Texture version of the state-gated fade, used for the coin icon and for finished slide-ins.
	/// </summary>
	private void RenderWithAlpha(ENDING_STATE _needed_state, Rect _rect, Texture2D image)
	{
		if( (int)_needed_state > iCurrentState)
		{
			return;
		}
		
		Color originalColor = GUI.color;
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = new Color(1, 1, 1, GetStateTimerScale());
		}
		
        PlatformUtility.GUI_NonGraphicalDrawTexture(_rect, image);
		
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = originalColor;
		}
	}	
	/// <summary>
	/// Slides a texture into place during its state. Its y is interpolated from _sourceY to the
	/// target y by the step fraction while it fades in. Before the state it is not drawn; after, it
	/// sits at the target rect. Example: source -171, target 0, fraction 0.25 gives y -128.25.
	/// </summary>
	private void RenderDropDownWithAlpha(ENDING_STATE _needed_state, float _sourceY, Rect _targetRect, Texture2D image)
	{
		if( (int)_needed_state > iCurrentState)
		{
			return;
		}
		
		// A finished step goes to RenderWithAlpha, which draws at full alpha at the target rect.
		if( (int)_needed_state < iCurrentState )
		{
			RenderWithAlpha(_needed_state, _targetRect, image);
			return;
		}
		
		Color originalColor = GUI.color;
		float fScale = GetStateTimerScale();
			
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = new Color(1, 1, 1, fScale);
		}
		
		rectTemp.x = _targetRect.x;
		// Linear move from source to target; x, width and height stay fixed.
		rectTemp.y = _sourceY + (_targetRect.y - _sourceY) * fScale;
		rectTemp.width = _targetRect.width;
		rectTemp.height = _targetRect.height;
		
        PlatformUtility.GUI_NonGraphicalDrawTexture(
            rectTemp, image);
		
		if( (int)_needed_state == iCurrentState)
		{
			GUI.color = originalColor;
		}
	}
	
	/// <summary>
	/// On returning to the app, clears both posting flags so a post interrupted by leaving the app
	/// can be retried without waiting for the timeout.
	/// </summary>
	void  OnApplicationPause ( bool bPaused  ) {
		if (!bPaused)
		{
			if(mbFacebookPosting)
			{
				mbFacebookPosting = false;
			}
			if(mbTwitterPosting)
			{
				mbTwitterPosting = false;
			}
		}
	}

	#region facebook
	/// <summary>
	/// Ignores presses while a post is in progress, then starts a 6-second timeout. With a valid
	/// session it posts at once; otherwise it logs in, and OnFacebookLogin posts after a successful
	/// login.
	/// </summary>
	private void PostScoreToFacebook()
	{
		if(mbFacebookPosting)
		{
			return;
		}
		
		mfPostScoreToFacebookTimeOutValue = kbSocialFeatureWaitingTimeOutValue;
		mbFacebookPosting = true;
		
		if(FacebookAndroid.isSessionValid())
		{
			facebookPostReal();
		}
		else
		{
			FacebookAndroid.login();
		}
	}
	
	/// <summary>
	/// Opens the Facebook post dialog with a link, a name, the logo image URL from
	/// AchievementManager and the text from GetPostContent.
	/// </summary>
	void facebookPostReal() 
	{
	    DebugLogger.DEBUG_INFO("PostContent: " + AchievementManager.Instance.sLanlevexLogoImageURL + " with content:" + GetPostContent());
		FacebookAndroid.showPostMessageDialogWithOptions( "http://www.publisher.example/", "Centipede", 
		                                                 AchievementManager.Instance.sLanlevexLogoImageURL,
		                                                 GetPostContent());
	}
	
	void OnFacebookLogin(){
		facebookPostReal();
	}
	
	/// <summary>
	/// Ends the wait. mbFacebookPosted, which disables the button, is set to the opposite of
	/// whether the returned URL ends with "success".
	/// </summary>
	void OnFacebookPostedWithURL (string url) {
		//stop waiting for the connection..
		mbFacebookPosted = !url.EndsWith("success");
		mbFacebookPosting = false;
	}
	
	/// <summary>
	/// Failure, cancel and login failure all just end the wait, so the button can be pressed again.
	/// </summary>
	void OnFacebookPostFailed (string _sErrorMessage) {
		mbFacebookPosting = false;
		DebugLogger.DEBUG_INFO("OnFacebookPostFailed: " + _sErrorMessage);
	}
	void OnFacebookDialogCancel()
	{
		mbFacebookPosting = false;
		DebugLogger.DEBUG_INFO("OnFacebookDialogCancel ");
	}
	
	/// <summary>
	/// _object must be a Hashtable: the as-cast yields null for any other type, and reading Keys
	/// then throws. Each key and value is logged before posting.
	/// </summary>
	void OnFacebookUserLoggedInNameCheckingFinished(string userNameStrings, object _object)
	{
		DebugLogger.DEBUG_INFO("OnFacebookUserLoggedInNameCheckingFinished: ");
		foreach ( var item in ((_object as System.Collections.Hashtable).Keys)) {
			DebugLogger.DEBUG_INFO("On OnFacebookUserLoggedInNameCheckingFinished: " + userNameStrings + " and object[" + item.ToString() + "]: " + ((_object as System.Collections.Hashtable)[item]).ToString());
		}
		facebookPostReal();
	}
	
	void OnFacebookLoginFailed (string _sErrorMessage) {
		mbFacebookPosting = false;
		DebugLogger.DEBUG_INFO("OnFacebookLoginFailed: " + _sErrorMessage);
	}

	/// <summary>
	/// Builds the post text for both Facebook and Twitter. A last wave above 20 selects the "good"
	/// template; both get miLastWave plus one and the environment's formal name. miLastWave 20
	/// gives the normal text with 21.
	/// </summary>
	string GetPostContent()
	{
		EnvironmentInfo mrEnvInfo = LevelMetaData.getEnvironment(CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);
		if(CommonData.skEndLevelStatistics.miLastWave > 20)
		{		
			return string.Format(STR_POSTMISSION_GOOD, CommonData.skEndLevelStatistics.miLastWave + 1, mrEnvInfo.environmentFormalName);
		}
		else
		{
			return string.Format(STR_POSTMISSION_NORMAL, CommonData.skEndLevelStatistics.miLastWave + 1, mrEnvInfo.environmentFormalName);
		}
	}

	/// <summary>
	/// Sends each achievement's key and value as a string to Flurry, then the level's scene name
	/// with this game's earned coins.
	/// </summary>
	void SendLevelCompletionFlurryData()
	{
		if(CommonData.skEndLevelStatistics.achievements != null){
			foreach ( var item in CommonData.skEndLevelStatistics.achievements) {
				var data = item.Value.ToString();
				var info = item.Key;
				
				FlurryManager.SendAchievementsEarnedStatistics( data, info);
			}
		}
		
		// Scene name looked up with 0 as its first argument and the current level and environment.
		var levelIndentifierFlurryData = LevelMetaData.getEnvironmentScenename(0, CommonData.skEndLevelStatistics.miCurrentLevel, CommonData.skEndLevelStatistics.miCurrentEnvId);
		var eatenMushroomFlurryData = CommonData.skEndLevelStatistics.miEarnedGnomero;
		FlurryManager.SendEconomyStatistics(levelIndentifierFlurryData, eatenMushroomFlurryData);
	}

	public static void SendWeaponInventoryLevel( bool start) {
	}

	#endregion
	
	#region twitter
	/// <summary>
	/// Ignores presses while a post is in progress and starts a 6-second timeout, then opens a web
	/// tweet intent in the browser. Only spaces in the text are replaced by %20; the rest is
	/// inserted as is. mbTwitterPosted is not set here, so the button stays usable.
	/// </summary>
	private void PostScoreToTwitter()
	{
		if(mbTwitterPosting)
		{
			return;
		}
		
		mfPostScoreToTwitterTimeOutValue = kbSocialFeatureWaitingTimeOutValue;
		mbTwitterPosting = true;
		
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"Tweeting at url: " + "https://twitter.com/intent/tweet?related=ArcadeShooterNews&source=tweetbutton&text=" + GetPostContent().Replace(" ", "%20") + "&url=http://www.publisher.example/");
	    Application.OpenURL("https://twitter.com/intent/tweet?related=ArcadeShooterNews&source=tweetbutton&text=" + GetPostContent().Replace(" ", "%20") + "&url=http://www.publisher.example/");
	}
	
	/// <summary>
	/// Builds a path to an icon under the app's data folder and only logs it with the post text.
	/// </summary>
	void twitterPostReal() 
	{
		var fullPath = UnityEngine.Application.dataPath + "/Resources/AchievementIcons/Icon.png";
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL, "PostImage: " + fullPath + " with content:" + GetPostContent());
	}
	/// <summary>
	/// Success marks the tweet done, which disables the Twitter button from the next frame on.
	/// </summary>
	void OnIOSTwitterPosted()
	{
		mbTwitterPosting = false;
		mbTwitterPosted = true;
	}
	
	void OnTwitterPosted(object _object)
	{
		mbTwitterPosting = false;
		mbTwitterPosted = true;
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnTwitterLoginFailed: " + _object);
	}
	
	/// <summary>
	/// Failure only ends the wait, so the button can be pressed again.
	/// </summary>
	void OnTwitterPostFailed(string _sErrorMessage)
	{
		mbTwitterPosting = false;
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnTwitterPostFailed: " + _sErrorMessage);
	}
	
	void OnIOSTwitterLogin() {
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnIOSTwitterLogin!");
		twitterPostReal();
	}
	
	/// <summary>
	/// Called from the login-succeeded event; the string is only logged before twitterPostReal
	/// runs.
	/// </summary>
	void OnTwitterLogin(string _sErrorMessage) {
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnTwitterLogin: " + _sErrorMessage);
		twitterPostReal();
	}
	
	/// <summary>
	/// Login failure ends the wait so the user can try again.
	/// </summary>
	void OnTwitterLoginFailed (string _sErrorMessage) {
		mbTwitterPosting = false;
		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL,"OnTwitterLoginFailed: " + _sErrorMessage);
	}
	#endregion

#endregion
}
