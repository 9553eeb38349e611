/*
 * Runs one level of the game from a MonoBehaviour on the main camera, which the static sGameLogic
 * and the static level properties reach through Camera.mainCamera. Awake resets the static caches,
 * builds the level and subscribes spawning strategies, mushrooms, bugs and the gnome to
 * WaveStarted and WaveEnded; Start finishes setup, and both leave the logic disabled until
 * enableLogic(true) is called. Update then drives a state machine: START waits until no "Fade"
 * object exists, START_NEWWAVE raises WaveStarted, and INPLAY ticks the strategies and the
 * survival multiplier. The centipede strategy's EndWave calls OnEndWave, which either counts down
 * to nextWave or calls SetEndLevel, and SetEndLevel scores and saves before the END, WON or LOST
 * and GOTONEXT_SCREEN states load the next screen. A static speed factor, ramped by a coroutine,
 * slows play after a death, and on high-performance devices textures are swapped for
 * higher-resolution ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameLogic : MonoBehaviour, EventListener
{
    /// <summary>
    /// Bug prefabs, each passed to RefineSinglePrefabTexture by
    /// CheckHighResDeviceAndSetHighresTextures when the device is high-performance.
    /// </summary>
    public GameObject CentipedePrefab;
    public GameObject AssissanBugPrefab;
    public GameObject Beetle;
    public GameObject Mosquito;
    public GameObject Spider;
    public GameObject Flea;
    public GameObject Fly;
    public GameObject Botfly;
    public GameObject BotflyLarva;
    public GameObject Bee;
    public GameObject MoleCricket;
    public GameObject Inchworm;
    public GameObject DragonFly;
    public GameObject Earwig;
    public GameObject LadyBug;

    public Font TextFont;
    public Font TextFontMedium;

    /// <summary>
    /// Handed to MushroomBehavior.setMushroomPrefab in both Awake and restartLevel, each time just
    /// before MushroomBehavior.initialMushrooms.
    /// </summary>
    public GameObject mushroom_prefab;
    public GameObject WaveDefeated;
    public GameObject YouWinText;
    public GameObject YouLoseText;
	
    // survive multiplier
    private const string gsMultiplierIncreasing = "MultiplierIncreased";

    /// <summary>
    /// Bits ORed into the profile's iGoupGoDown in OnEndWave, one per kind of level: air,
    /// underground or ground. iALLType is all three together (0x1 | 0x2 | 0x4 = 0x7), so the going
    /// up, going down achievement unlocks once waves of all three kinds have been won.
    /// </summary>
    private const int iAirFlag = 0x1;
    private const int iUndergroundFlag = 0x2;
    private const int iGroundFlag = 0x4;
    private const int iALLType = 0x7;

    /// <summary>
    /// The survival multiplier starts at 1.0 and Update adds 0.1 each time more than 10 seconds of
    /// unpaused play have built up, up to 5.0. Reaching 5.0 from 1.0 takes 40 increments, so a bit
    /// over 400 seconds without dying. kfSurvivalMultiplierIncreasingValue is also the target speed
    /// for pauseGamePlayEntities.
    /// </summary>
    private const float kfInitialSurvivalMultiplier = 1.0f;
    private const float kfSurvivalMultiplierIncreasingValue = 0.1f;
    private const float kfSrvivalMultiplierIncreasingInterval = 10.0f;
    private const float kfMaximumSurvivalMultiplier = 5.0f;

    /// <summary>
    /// Cached copies of CurrentEnvironment_ID and CurrentLevel_ID, where -1 means not yet read.
    /// resetLocals puts them back to -1 so the next scene's values are read again.
    /// </summary>
    private static int iForPerformanceCurrentEnvironment = -1;
    private static int iForPerformanceCurrentLevel = -1;

    /// <summary>
    /// Lazily found HUDElement on the "HUDElements" object. It stays null while that object is
    /// missing, so the lookup is retried on the next access. Awake and OnDestroy clear it.
    /// </summary>
    private static HUDElement _sInstanceHUDElementInst = null;
    public static HUDElement s_HUDElementInst
	{
        get
        {
            // UnityEngine.Object overloads ==, so a cached component destroyed with its scene also
            // reads as null here and is looked up again.
            if (_sInstanceHUDElementInst == null)
            {
                GameObject parent = GameObject.Find ("HUDElements");
                if (parent != null)
                {
                    _sInstanceHUDElementInst = parent.GetComponent<HUDElement>();
                }    
            }
			
			return _sInstanceHUDElementInst;
    	}
	}
	
	
    /// <summary>
    /// Read on every access rather than cached, because CurrentWave_ID changes during the level as
    /// nextWave advances it.
    /// </summary>
    public static int CurrentWave
    {
        get {
            return Camera.mainCamera.GetComponent<GameLogic>().CurrentWave_ID;
        }
    }

    /// <summary>
    /// Cached on the first read, so a later change to CurrentEnvironment_ID is not seen until
    /// resetLocals sets the cache back to -1.
    /// </summary>
    public static int CurrentEnvironment
    {
        get
        {
            if (iForPerformanceCurrentEnvironment == -1)
            {
                iForPerformanceCurrentEnvironment = Camera.mainCamera.GetComponent<GameLogic>().CurrentEnvironment_ID;
            }
            return iForPerformanceCurrentEnvironment;
        }
    }

    /// <summary>
    /// Cached like CurrentEnvironment. LevelMetaData lookups throughout the class pass this value
    /// together with CurrentEnvironment.
    /// </summary>
    public static int CurrentLevel
    {
        get {
            if (iForPerformanceCurrentLevel == -1)
            {
                 iForPerformanceCurrentLevel = Camera.mainCamera.GetComponent<GameLogic>().CurrentLevel_ID;
            }
            return iForPerformanceCurrentLevel;
        }
    }
    /// <summary>
    /// Static lookup caches. Static fields outlive the scene that filled them, so resetLocals
    /// clears each one, and with it the air and underground results, before the new scene uses
    /// them.
    /// </summary>
    private static GameObject PlaneObject = null;
    private static GameObject PlayerObject = null;
    private static GnomeController _sPlayerController = null;
    private static bool bAirLevelChecked = false;
    private static bool bAirLevelResult = false;
    private static bool bUndergroundLevelChecked = false;
    private static bool bUndergroundLevelResult = false;

    /// <summary>
    /// A cached object destroyed with an old scene compares equal to null through Unity's
    /// overloaded ==, so it is found again by name.
    /// </summary>
    public static GameObject Plane
    {
        get
        {
            if (PlaneObject == null)
            {
                PlaneObject = GameObject.Find("Plane");
            }
            return PlaneObject;
        }
    }

    public static GameObject Gnome
    {
        get
        {
            if (PlayerObject == null)
            {
                PlayerObject = GameObject.Find("Player");
            }
            return PlayerObject;
        }
    }
    /// <summary>
    /// The controller is fetched only when a "Player" object exists. If it does not, whatever was
    /// cached before is returned, which is null after resetLocals.
    /// </summary>
    public static GnomeController sGnomeController
    {
        get
        {
            if (Gnome != null)
                if (_sPlayerController == null)
                    _sPlayerController = Gnome.GetComponent<GnomeController>();
            return _sPlayerController;
        }
    }

    /// <summary>
    /// Case-insensitive suffix test on the environment name, worked out once and reused until
    /// resetLocals or Awake clears the checked flag. For example, a name "garden_air" is
    /// upper-cased to "GARDEN_AIR", which ends in "_AIR", so the result is true.
    /// </summary>
    public static bool IsAirLevel
    {
        get
        {
            if (!bAirLevelChecked)
            {
                bAirLevelResult = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment).environmentName.ToUpper().EndsWith("_AIR");
                bAirLevelChecked = true;
            }
            return bAirLevelResult;
        }
    }

    /// <summary>
    /// Same scheme as IsAirLevel with the suffix "_UNDERGROUND". StartGameplayMusic and OnEndWave
    /// test air first, so this matters only when the air test fails.
    /// </summary>
    public static bool IsUndergroundLevel
    {
        get
        {
            if (!bUndergroundLevelChecked)
            {
                bUndergroundLevelResult = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment).environmentName.ToUpper().EndsWith("_UNDERGROUND");
                bUndergroundLevelChecked = true;
            }
            return bUndergroundLevelResult;
        }
    }

    private static GameObject RealHUDObj = null;
    /// <summary>
    /// Lazily found "HUD" object, used by enableLogic, restartLevel and Start. It is cleared by
    /// resetLocals.
    /// </summary>
    public static GameObject HUD
    {
        get
        {
            if (RealHUDObj == null)
            {
                RealHUDObj = GameObject.Find("HUD");
            }
            return RealHUDObj;
        }
    }

    private static GameObject _RealHUDElementObj = null;
    /// <summary>
    /// Same object name as s_HUDElementInst, but this caches the GameObject rather than its
    /// HUDElement component, and is cleared by resetLocals instead of Awake.
    /// </summary>
    public static GameObject HUDElementObject
    {
        get
        {
            if (_RealHUDElementObj == null)
            {
                _RealHUDElementObj = GameObject.Find("HUDElements");
            }

            return _RealHUDElementObj;
        }
    }

    /// <summary>
    /// The live profile, passed by ref to AutoSaveManager to be filled or saved. Awake,
    /// restartLevel, enableLogic(true), SetStartLevel and the USER_PROFILE_CHANGED_EVENT handler
    /// reload it, and most of them then zero the current score and star.
    /// </summary>
    private UserProfile mUserProfile = new UserProfile();

    public  UserProfile  GenericUserProfile
    {
        get { return this.mUserProfile; }
        set { this.mUserProfile = value; }
    }
	
    /// <summary>
    /// Adds to the profile's current score in memory only; it is written out later by a save. The
    /// sound plays only for more than 100 points, so 100 is silent and 101 plays it.
    /// </summary>
    public void AddScore(int scorePoint)
    {
        this.mUserProfile.iCurrentScore += scorePoint;

        if (scorePoint > 100)//only play sound for big point scored.
        {
            AudioManager.Instance.PlayEffect("ScoreCountUp");
        }
    }
	
	/// <summary>
	/// Stars come from the current score measured against the level's highest score, with integer
	/// division. For a maximum of 9000: 9000 or more gives 3, 6000 (9000*2/3) gives 2, 4500 gives 1
	/// and 4499 gives 0. For a maximum of 1000 the two lower thresholds are 666 and 500. With no
	/// GameLogic or gnome controller the result is 0.
	/// </summary>
	public static int GetNumberOfStarsFromCurrentGameState()
	{
        if ((GameLogic.sGameLogic == null) || (GameLogic.sGnomeController == null))
        {
            return 0;
        }

        int iCurrentScore = GameLogic.sGameLogic.GenericUserProfile.iCurrentScore;
        int iLEvelMax = LevelMetaData.GetHighestScoreForTheLevel(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);

        if (iCurrentScore >= iLEvelMax)
        {
            return 3;
        }
        
        if (iCurrentScore >=  (iLEvelMax * 2 / 3))
        {
            return 2;
        }

        if (iCurrentScore >= (iLEvelMax / 2))
        {
            return 1;
        }

	    return 0;
	}

    public void AwardForStars()
    {
        // Called by SetEndLevel. Only the score counts, not the quick-finish or life bonuses,
        // which SetEndLevel stores in separate profile fields.
        NumberOfStars = GameLogic.GetNumberOfStarsFromCurrentGameState();
    }
	
    /// <summary>
    /// Drops the cached instance so the next sGameLogic access looks up the camera again. It is
    /// called from OnDestroy so a new scene does not reach a destroyed component.
    /// </summary>
    public static void ResetGameLogic()
    {
        _refGameLogic = null;
    }

    private static GameLogic _refGameLogic = null;

    /// <summary>
    /// The instance is found through the main camera, so it relies on this component being on that
    /// camera.
    /// </summary>
    public static GameLogic sGameLogic
    {
        get
        {
            if (_refGameLogic == null)
            {
                _refGameLogic = Camera.mainCamera.GetComponent<GameLogic>();  
            }
            return _refGameLogic;
        }
    }

    /// <summary>
    /// Spawning strategies of the current level. resetLocals and restartLevel replace the list,
    /// Update calls checkAndSpawn on each one while in play, and nextWave calls resetStrategy on
    /// each one.
    /// </summary>
    public List<IInsectSpawningStrategy> insectSpanwLogic;

    /// <summary>
    /// The order of the values matters: isGameEnded treats END and every value after it (WON, LOST,
    /// GOTONEXT_SCREEN, FINISHED) as ended, so a new state must be placed with that in mind.
    /// </summary>
    public enum GAME_STATES
    {
        GAME_STATE_START,
        GAME_STATE_START_NEWWAVE,
        GAME_STATE_SWITCH_TO_NEWWAVE,
        GAME_STATE_INPLAY,
        GAME_STATE_END,
        GAME_STATE_WON,
        GAME_STATE_LOST,
        GAME_STATE_GOTONEXT_SCREEN,
        GAME_STATE_FINISHED,
    }

    /// <summary>
    /// The list must already exist, which resetLocals ensures during Awake. initStrategy runs only
    /// after the strategy is in the list.
    /// </summary>
    public void AddingNewStrategy(IInsectSpawningStrategy strategy)
    {
        insectSpanwLogic.Add(strategy);
        strategy.initStrategy();
    }
    
    public bool isIngame()
	{
		return state==GAME_STATES.GAME_STATE_INPLAY;
	}
	
    /// <summary>
    /// Only stores the state. Update acts on it the next time its switch runs, so a state set
    /// during a frame takes effect in the following one.
    /// </summary>
    public void setNextState(GAME_STATES _state) { this.state = _state; }
    private GAME_STATES state;

    #region Actions
    /// <summary>
    /// SurvivalMultiplierChanged fires from Update and enableLogic(true), WaveStarted in the
    /// START_NEWWAVE state, WaveEnded in nextWave, CentipedeHitBottom as a relay of
    /// MoveControl.BottomHit, and LevelEnded from SetEndLevel.
    /// </summary>
    public event EventHandler SurvivalMultiplierChanged;
    public event EventHandler LevelEnded;
    public event EventHandler WaveStarted;//start of the game and etc
    public event EventHandler WaveEnded;//similar to spawn queue ended
    public event EventHandler CentipedeHitBottom;
    #endregion
    
    /// <summary>
    /// Set true in Awake.
    /// </summary>
    public static bool sbRuntime = false; //for notification
	
    /// <summary>
    /// mfStartTime is set to Time.time by resetLocals and restartLevel, and SetEndLevel measures
    /// the level time from it. mfEndTime records when SetEndLevel ran.
    /// </summary>
    public float mfStartTime = 0.0f;
    public float mfEndTime = 0.0f;
    public int miStartXPLevel = 0;

    /// <summary>
    /// The profile is saved only when the sum of both amounts is positive, and only iGnomero is
    /// added to it; centiglyphs are counted in the session total alone. The session counters change
    /// on every call, even when nothing is saved. For example, (0, 2) saves the unchanged gnomero
    /// and plays the centiglyph sound.
    /// </summary>
    public void EarnedMoney(int iGnomero, int iCentiglyph)
    {
        if (iGnomero + iCentiglyph > 0)
        {
            this.mUserProfile.iGnomero += iGnomero;
            AutoSaveManager.Instance.saveUserProfile(ref this.mUserProfile);
        }

        this.miEarnedGnomero += iGnomero;
        this.miEarnedCentiglyph += iCentiglyph;

        if (iCentiglyph > 0)
        {
            AudioManager.Instance.PlayEffect("CentiglyphAwarded");
        }
        AchievementManager.tryAchievementHighRoller();
    }

    public float getCurrentSurvivalMultiplier()
    {
        return this.mfSurvivalMultiplier;
    }

    public void resetLocals()
    {
        // Passing true also resets the session's achievements.
        resetLocals(true);//will also clear achievement
    }

    /// <summary>
    /// Puts every static cache and per-level field back to its starting value. Awake calls this
    /// first, so the cached level IDs, air and underground results and scene objects come from the
    /// scene now loading and not from the previous one.
    /// </summary>
    public void resetLocals(bool bIngame)
    {
        Resources.UnloadUnusedAssets();

        PlaneObject = null;
        PlayerObject = null;

        _sPlayerController = null;

        bAirLevelChecked = false;
        bAirLevelResult = false;

        bUndergroundLevelChecked = false;
        bUndergroundLevelResult = false;

        RealHUDObj = null;
        _RealHUDElementObj = null;

        // Writes the backing field directly, so the mSlowEverything check in the SpeedScaleFactor
        // setter is not applied here.
        _speedScaleFactor = 1;

        // Done before Awake computes kPlayerZoneBoundary from kRELATIVE_DRAG_ICON_POSITION, so
        // iPhone aspect ratios get their own boundary.
        if (PlatformUtility.IsIphoneAspectRatio())
        {
            CommonData.kRELATIVE_DRAG_ICON_POSITION = CommonData.kRELATIVE_DRAG_ICON_POSITION_FOR_IPHONE;
        }

        iForPerformanceCurrentEnvironment = -1;
        iForPerformanceCurrentLevel = -1;

        insectSpanwLogic = new List<IInsectSpawningStrategy>();
        mfStartTime = Time.time;
        // The XP level at the start of the session, worked out from the total experience saved so
        // far.
        miStartXPLevel = AutoSaveManager.Instance.FindXPLevel(AutoSaveManager.Instance.getTotalExp());
        DroppingCoinsManager.Instance.NullOp();
         
        ladybugSeqID = 0;
        NumberOfStars = 0;
        mbMenuState = -1;
        // Both multipliers start at 1.0: the running one and the largest one recorded at a death.
        mfMaxSurvivalMultiplier = kfInitialSurvivalMultiplier;
        mfSurvivalMultiplier = kfInitialSurvivalMultiplier;

        if (bIngame) //clear achievement
        {
            AchievementManager.Instance.ResetAchievementForSession();
        }

        GenericEffectRoutines.clearObjectDestroyed();
    }

    /// <summary>
    /// Rebuilds the current level for a replay. It clears entities, achievements and counters,
    /// reloads the environment, mushrooms and bugs, swaps in a new centipede strategy, reactivates
    /// the gnome, reloads the profile with a zero score, and sets the state to START so Update
    /// calls SetStartLevel once no fade object remains.
    /// </summary>
    public void restartLevel()
    {
        this.setNextState(GAME_STATES.GAME_STATE_START);

        if (HUDElementObject != null)
        {
            HUDElement elem = HUDElementObject.GetComponent<HUDElement>();
            elem.ResetSurvivalMultiplierText();
        }

        Color fadeColor = new Color(1, 1, 1, 0);
        // The fade colour is white with zero alpha.
        LevelLoadFade.JustRestartLevel(0, CurrentLevel, CurrentEnvironment, fadeColor, 0f);

        //critical patch
        CommonData.sForceNotDie = false;

        insectSpanwLogic = new List<IInsectSpawningStrategy>();
        sGnomeController.stopShootingProjectiles();

        ProjectileController.mushroomKilled  = 0;//clear killed mushroom for new game

        mfStartTime = Time.time;
        mbMenuState = -1;


        AchievementManager.Instance.ResetAchievementForSession();
        MushroomBehavior.removeAllMushroom();
        
        Environment.resetAll();
        Environment.initialWaypoint();

        BugsBehavior.KillAllBugs();

        CentipedeSpawnStrategy.onLevelRestarted();
        BugsBehavior.ResetAllLadybugs();
        
        CommonData.ClearEnemiesKilledByPlayer();
        CommonData.ClearAchievements();
        ladybugSeqID = 0;

        HUDController hcInstance = HUD.GetComponent<HUDController>();
        if (hcInstance != null)
        {
            hcInstance.restartLevel();
        }
        
        if (HUDElementObject != null)
        {
            HUDElement hudElementInstance = HUDElementObject.GetComponent<HUDElement>();
            hudElementInstance.restartLevel();
        }

        WeaponsManager hitem = Camera.mainCamera.GetComponent<WeaponsManager>();
        if (hitem != null)
        {
            hitem.DestroyAllWeaponsFromScreen();
            hitem.ResetWeaponsForRestart();//powerup queue will be cleared when the level is started
        }

        MoveControl.clearSpawnPoints();

        // Awake calls initalLevelData only with true; this path calls it with false and then with
        // true.
        Environment.initalLevelData(CurrentLevel, CurrentEnvironment, false);
        Environment.initalLevelData(CurrentLevel, CurrentEnvironment, true);
        
        BehaviorStructs.initialize();
        MushroomBehavior.setMushroomPrefab(this.mushroom_prefab);
        MushroomBehavior.initialMushrooms();
        GenericEffectRoutines.Instance.initExplosions();
        
        // Lives and wave count are read again from the level metadata, as in Awake.
        Gnome.GetComponent<GnomeController>().mPlayerLifeCount = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment).iNumberOfPlayerLives;
        _miEnvironmentWaves = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment).iNumberOfWaves;

        this.CurrentWave_ID = 0;
        this.miLevelEXPGain = 0;
        this.mfMaxSurvivalMultiplier = kfInitialSurvivalMultiplier;

        Environment.initializeAndUpdateObjectsMap(true);
        BugsBehavior.BugsInitialize();
        MoveControl.DrawCrumbs();

        setNextState(GAME_STATES.GAME_STATE_START);
      

        //Create strategy for Centipede queues and events
        CentipedeSpawnStrategy hitemStrategy = CentipedeSpawnStrategy.resetStrategyForGameStart();

        // The handlers of the strategy returned by resetStrategyForGameStart are detached before
        // the new strategy is attached. Otherwise that strategy would still get CentipedeHitBottom
        // and WaveStarted, and its EndWave would still reach OnEndWave next to the new one's.
        if (hitemStrategy != null)
        {
            this.CentipedeHitBottom -= hitemStrategy.OnCentipedeHitBottom;
            hitemStrategy.EndWave -= OnEndWave;
            this.WaveStarted -= hitemStrategy.OnWaveStarted;
        }

        // Unlike the Awake handlers for mushrooms, bugs and the gnome, which stay subscribed, only
        // the centipede strategy is replaced on restart. Because it is added here, it runs after
        // the gnome's WaveStarted handler.
        CentipedeSpawnStrategy initCentStategy = new CentipedeSpawnStrategy(Environment.sCentipedeSpawningData);
        this.CentipedeHitBottom += initCentStategy.OnCentipedeHitBottom; //observerd by centipede
        initCentStategy.EndWave += OnEndWave; //gameLogic observed end of wave for centipede

        //GameLogic new wave started, centipede init stat machine
        this.WaveStarted += initCentStategy.OnWaveStarted;

        AddingNewStrategy(initCentStategy);

        if (! sGnomeController.isTouchZoneEnabled())
        {
            sGnomeController.OpenTouchZone();
        }

        // The END state turns the gnome off when a level finishes, so it is turned back on here
        // before its position is reset.
        if (! Gnome.active)
        {
            Gnome.SetActiveRecursively(true);
        }

        sGnomeController.ReSetGnomePosition();

        // With the game not paused, this only puts Time.timeScale back to 1 if it was 0, and it
        // starts the level music.
        resumeGame();

        AutoSaveManager.Instance.getUserProfile(ref mUserProfile);
        this.mUserProfile.iCurrentLevel = CurrentLevel;
        this.mUserProfile.iCurrentEnvironment = CurrentEnvironment;
        this.mUserProfile.iCurrentScore = 0;
        this.mUserProfile.iCurrentStar = 0;
        this.mUserProfile.bQuickFinished = false;
        this.miEarnedGnomero = 0;
        this.miEarnedCentiglyph = 0;

        // Forces the next sGameLogic access to look up the camera again.
        _refGameLogic = null;
        GenericEffectRoutines.clearObjectDestroyed();

        mfSurvivalMultiplier = kfInitialSurvivalMultiplier;

        AudioManager.Instance.LoadEffect("LevelOverSuccess");
        AudioManager.Instance.LoadEffect("LevelOverFail");
        AudioManager.Instance.PlayEffect("tri_tones11khz");
        
        // Goes through the setter, so it stays 0 while CommonData.mSlowEverything is set.
        SpeedScaleFactor = 1;
    }

    /// <summary>
    /// Experience gained in the current level. SetEndLevel adds it to the profile total, keeps a
    /// copy and resets it to 0, so after the level ends GetCurrentEXPPoint returns 0 and
    /// GetCurrentEXPPointCopy returns the level's gain.
    /// </summary>
    public void AddEXPPoint(int iValue)
    {
        this.miLevelEXPGain += iValue;
    }

    public int GetCurrentEXPPoint()
    {
        return this.miLevelEXPGain;
    }

    public int GetCurrentEXPPointCopy()
    {
        return this.miLevelEXPGainCopy;
    }

    public int GetCoinsEarned()
    {
        return this.miEarnedGnomero;
    }

    /// <summary>
    /// Reloads the saved profile into the live instance by ref. HandleEvent calls it when
    /// USER_PROFILE_CHANGED_EVENT is broadcast.
    /// </summary>
    public static void RefreshProfileNeeded()
    {
        if (GameLogic.sGameLogic == null)
        {
            return;
        }
        AutoSaveManager.Instance.getUserProfile(ref GameLogic.sGameLogic.mUserProfile);
    }

    /// <summary>
    /// Saves and then flushes the batch handler. That handler is created in Start, so this needs
    /// Start to have run.
    /// </summary>
    public static void SaveProfile()
    {
        if (GameLogic.sGameLogic == null)
        {
            return;
        }
        AutoSaveManager.Instance.saveUserProfile(ref GameLogic.sGameLogic.mUserProfile);
        GameLogic.sGameLogic.mrefBatchmode.ForceFlush();
    }
    
    // Moved from Start() because
    // we want to show the weapon much sooner if user die right at the beginning.
    void Awake()
    {
        // Must run first: the static caches still hold the previous scene's objects and IDs, and
        // the drag icon position it may change is used just below.
        resetLocals();

        ProjectileController.mushroomKilled = 0;//clear killed mushroom for new game

        // The span from the player zone boundary up to 1024 is cut into three equal bands. With
        // kRELATIVE_DRAG_ICON_POSITION at 0, the boundary is 380.34433, each band is (1024 -
        // 380.34433) / 3 ≈ 214.55, the near band ends at ≈ 594.89 and the middle band ends at ≈
        // 809.44.
        CommonData.kPlayerZoneBoundary 		= 380.34433f + CommonData.kRELATIVE_DRAG_ICON_POSITION;
        CommonData.kThirdHeight 			= (1024 - CommonData.kPlayerZoneBoundary) / 3;
        CommonData.kNearThirdBoundary 		= CommonData.kPlayerZoneBoundary + CommonData.kThirdHeight;
        CommonData.kMiddleThirdBoundary 	= CommonData.kNearThirdBoundary + CommonData.kThirdHeight;

        bAirLevelChecked = false;
        bUndergroundLevelChecked = false;
        sbRuntime = true;

        // Environment, waypoints, kill counts, spawn points and coin dropping are cleared before
        // initalLevelData loads the level, so nothing from a previous level is carried over.
        Environment.resetAll();
        Environment.initialWaypoint();
        
        CommonData.ClearEnemiesKilledByPlayer();
        CommonData.ClearAchievements();
        MoveControl.clearSpawnPoints(); //reset the holy crumb location every time when new level load

        DroppingCoinsManager.ResetDroppingCoinManager();

        Environment.initalLevelData(CurrentLevel, CurrentEnvironment, true);

        BehaviorStructs.initialize();
        MushroomBehavior.setMushroomPrefab(this.mushroom_prefab);
        MushroomBehavior.initialMushrooms();
        GenericEffectRoutines.Instance.initExplosions();

        // These subscriptions are made only here, and restartLevel leaves them attached. Multicast
        // delegates run handlers in the order they were added, which shapes what each WaveStarted
        // or WaveEnded handler can rely on.
        this.WaveStarted += MushroomBehavior.OnWaveStarted;
        this.WaveEnded += MushroomBehavior.OnWaveEnds;

        // Whether ladybugs spawn is decided once, when Awake runs; changing the flag later has no
        // effect on this level.
        if (CommonData.sbLadybugEnabled)
        {
            this.WaveStarted += LadyBugSpawnStrategy.OnWaveStarted;
        }

        this.WaveStarted += BaseStrategy.OnNewWaveStarted;
        this.WaveEnded += BaseStrategy.OnWaveEnded;

        // Does nothing unless PlatformUtility reports a high-performance device.
        this.CheckHighResDeviceAndSetHighresTextures();

        // Lives and the wave count come from the level metadata for the current level and
        // environment.
        Gnome.GetComponent<GnomeController>().mPlayerLifeCount = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment).iNumberOfPlayerLives;
        _miEnvironmentWaves = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment).iNumberOfWaves;

        this.CurrentWave_ID = 0;
        this.miLevelEXPGain = 0;

        // Awake passes false here and restartLevel passes true.
        Environment.initializeAndUpdateObjectsMap(false);
        BugsBehavior.BugsInitialize();
        MoveControl.DrawCrumbs();

        setNextState(GAME_STATES.GAME_STATE_START);
      
        this.WaveStarted += SpiderWeb.OnWaveEnds;

        // On first load there is no earlier strategy to detach, unlike in restartLevel.
        CentipedeSpawnStrategy initCentStategy = new CentipedeSpawnStrategy(Environment.sCentipedeSpawningData);
        AddingNewStrategy(initCentStategy);

        //assigned from Monobehavior to mgl
        MoveControl.BottomHit += OnSomeCentipedeHitBottom;//i don't know who will hit bottom, so i assign to mgl
        // MoveControl.BottomHit goes through OnSomeCentipedeHitBottom into CentipedeHitBottom, so
        // restartLevel can swap centipede strategies by changing only CentipedeHitBottom, without
        // touching MoveControl.
        this.CentipedeHitBottom += initCentStategy.OnCentipedeHitBottom; //observerd by centipede
        initCentStategy.EndWave += OnEndWave; //gameLogic observed end of wave for centipede

        // WaveStarted handlers run in this order: mushrooms, ladybugs if enabled, BaseStrategy,
        // SpiderWeb, BugsBehavior, the centipede strategy and then the gnome controller subscribed
        // below.
        this.WaveStarted += BugsBehavior.OnWaveStarted; 
        this.WaveStarted += initCentStategy.OnWaveStarted;  //GameLogic new wave started, centipede init stat machine
		 
        // Also starts the level's music, chosen by level type.
        resumeGame();
        
        this.WaveEnded += sGnomeController.OnWaveEnded;
        this.WaveStarted += sGnomeController.OnWaveStarted;

        // Reloads the saved profile, then marks the current level and environment and zeroes the
        // per-level score, star and quick-finish flag.
        AutoSaveManager.Instance.getUserProfile(ref mUserProfile);
        this.mUserProfile.iCurrentLevel = CurrentLevel;
        this.mUserProfile.iCurrentEnvironment = CurrentEnvironment;
        this.mUserProfile.iCurrentScore = 0;
        this.mUserProfile.iCurrentStar = 0;
        this.mUserProfile.bQuickFinished = false;

        // Cleared so s_HUDElementInst finds this scene's HUD element.
        _sInstanceHUDElementInst = null;

        miEarnedGnomero = 0;
        miEarnedCentiglyph = 0;

        CommonData.sForceNotDie = false;

        AudioManager.Instance.LoadEffect("LevelOverSuccess");
        AudioManager.Instance.LoadEffect("LevelOverFail");


        //listen to Pause/resume by user event
        EventsManager.Instance.AddListener(this, E_EVENT_TYPES.USER_PROFILE_CHANGED_EVENT);

        
        // Entities stay frozen and the HUD, weapons and gnome stay inactive. Update returns early
        // after the mushroom counters until enableLogic(true) is called.
        SpeedScaleFactor = 0;

        mbLogicStart = false;
        enableLogic(mbLogicStart);
    }
	
	public bool isLogicStarted(){
		return mbLogicStart;
	}
	
	//called when the USER leaves from the potion selecting page
    public void refreshWeaponFromInventoryChanges()
    {
		// Brings the weapon slots and counts, then the multiplier icon, up to date with the
		// inventory.
		WeaponsManager hitem = Camera.mainCamera.GetComponent<WeaponsManager>();
        if (hitem != null)
        {
			hitem.RefreshAllSlot();
			hitem.RefreshWeaponsCount( -1 );
        }
			
		// Looked up by name each time rather than through the cached HUDElementObject.
		GameObject hudElements_Obj = GameObject.Find("HUDElements");
        if (hudElements_Obj != null)
        {
			HUDElement hudelement = hudElements_Obj.GetComponent<HUDElement>();
			if (hudelement != null)
        	{
				hudelement.RefreshMultiplierIconIfNeeded();
        	}
		}
    }
	
	#region HoloTouch 2.0 Logic	
	
	/// <summary>
	/// Switches the HUD, the camera's WeaponsManager and InGameHUD, and the gnome on or off
	/// together, and records the result in mbLogicStart, which gates Update.
	/// </summary>
	public void enableLogic( bool bEnable )
	{
		HUD.SetActiveRecursively(bEnable);
		Camera.mainCamera.GetComponent<WeaponsManager>().enabled = bEnable;
		Camera.mainCamera.GetComponent<InGameHUD>().enabled = bEnable;
		Gnome.SetActiveRecursively(bEnable);
		
		mbLogicStart = bEnable;
		
		// On enable, the profile is reloaded with a zero score and the HUD element is subscribed
		// to multiplier changes, then the event is raised once so the HUD shows the current
		// multiplier straight away.
		if ( bEnable )
		{
			AutoSaveManager.Instance.getUserProfile(ref mUserProfile);
	        this.mUserProfile.iCurrentLevel = CurrentLevel;
	        this.mUserProfile.iCurrentEnvironment = CurrentEnvironment;
	        this.mUserProfile.iCurrentScore = 0;
	        this.mUserProfile.iCurrentStar = 0;
	        this.mUserProfile.bQuickFinished = false;
			
			GameObject hudElements_Obj = GameObject.Find("HUDElements");
	        if (hudElements_Obj != null)
	        {
				HUDElement hudelement = hudElements_Obj.GetComponent<HUDElement>();
				SurvivalMultiplierChanged += hudelement.OnSurvivalMultiplierChanged;
					
				if ( SurvivalMultiplierChanged != null )
				{
					SurvivalMultiplierChanged(this, new System.EventArgs());	// Initial Trigger
				}
			}
		}
		
		// On disable, the gnome's projectile is destroyed when a gnome controller exists.
		if ( ! bEnable && GameLogic.sGnomeController != null )
		{
			sGnomeController.DestroyProjectile();
		}
		
		// Touch observers are reset on both enable and disable.
		TouchEventManager.GetInstance().ResetAllObservers();
		
		if ( AutoSaveManager.Instance.isAppAdsFree() == false )
		{
			MoPubAndroid.hideBanner(true);
		}
	}
	
	#endregion
	
    /// <summary>
    /// Not paused: only undoes a timeScale of 0 left by restartLevel. Paused: hides the gray
    /// layout, restores timeScale, clears the pause flag and re-enables the player touch zone. Both
    /// paths then start the gameplay music.
    /// </summary>
    public static void resumeGame()
    {
        if (! CommonData.mGamePaused)
        {
            if (Time.timeScale == 0f)
            {
                // Corner case: restartLevel() doesn't go through
                // HUDController.resumeGame(), so the time scale
                // may still be stopped here.
                Time.timeScale = 1f;
            }
        }

        if (CommonData.mGamePaused)
        {
            InGameHUD inGameHUD = (sGameLogic == null) ? null : sGameLogic.GetComponent<InGameHUD>();
            if (inGameHUD != null)
            {
                inGameHUD.ShowGraylayout(false);
            }
            Time.timeScale = 1;

            CommonData.mGamePaused = false;

            GameObject hudElements_Obj = GameObject.Find("HUDElements");
            if (hudElements_Obj != null)
            {
                HUDElement hudelement = hudElements_Obj.GetComponent<HUDElement>();
                hudelement.SetEnablePlayerTouchZonePos( true );
            }
        }

        sGameLogic.StartGameplayMusic();
    }

    /// <summary>
    /// Does nothing when already paused. A timeScale of 0 makes Time.deltaTime 0, and the INPLAY
    /// state also returns early while mGamePaused is set.
    /// </summary>
    public static void pauseGame()
    {
        if (! CommonData.mGamePaused)
        {
            InGameHUD inGameHUD = (sGameLogic == null) ? null : sGameLogic.GetComponent<InGameHUD>();
            if (inGameHUD != null)
            {
                inGameHUD.ShowGraylayout(true);
            }
            Time.timeScale = 0;

            CommonData.mGamePaused = true;
        }
    }

    //notice player come back from pause at the middle of wave
    public void OnGnomeComeBackToLife(object sender, System.EventArgs e)
    {
        // Ramps the entity speed back up to 1, then resets bugs and tells the centipede strategy
        // the gnome is back.
        resumeGamePlayEntities();

        //for bug revived because of escaped, because it was left before.
        BugsBehavior.ResetAllBugs(true);
        CentipedeSpawnStrategy.OnGnomeComeBackToLife();
    }
    /// <summary>
    /// OnGnomeDied raises this to the running multiplier before that one resets to 1. SetEndLevel
    /// saves it as the level's highest XP multiplier.
    /// </summary>
    private float mfMaxSurvivalMultiplier = 1;
	
    public float GetMaxSurvivalMultiplier()
    {
        return mfMaxSurvivalMultiplier;
    }

    /// <summary>
    /// Slows entities toward 0.1 speed and records the multiplier before resetting it. For example,
    /// dying at 2.3 with a recorded maximum of 1.8 raises the maximum to 2.3 and sets the running
    /// multiplier back to 1.0.
    /// </summary>
    public void OnGnomeDied(object sender, System.EventArgs e)
    {
        pauseGamePlayEntities();

        if (mfMaxSurvivalMultiplier < mfSurvivalMultiplier)
        {
            mfMaxSurvivalMultiplier = mfSurvivalMultiplier;
        }

        mfSurvivalMultiplier = kfInitialSurvivalMultiplier;

        if (HUDElementObject != null)
        {
            HUDElement elem = HUDElementObject.GetComponent<HUDElement>();
        }

        //have bad sound effect that it will affect sound of level won
        bGnomeDied = true;
    }

    private void OnApplicationPause(bool bPaused)
    {
        // Unity calls this with true when the application is suspended and with false when it
        // comes back.
        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL, "Game paused : " + bPaused);
		
		if ( bPaused == true )
		{
			GameObject ObjNextFade = GameObject.Find("Fade");
	        if (ObjNextFade == null ) 	// Fix Bug : It will popup select potion when the game is fadingOUT
	        {
	            HUDController.pauseGame();
	        }
			
			EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.GAME_RESUMED_EVENT);
		}
		else
		{
		    // On return, the same banner call made by enableLogic and Start is repeated unless the
		    // app is ads-free.
		    if (AutoSaveManager.Instance.isAppAdsFree() == false)
            {
                MoPubAndroid.hideBanner(true);
            }
		}
    }

    /// <summary>
    /// Sets the target speed to 0.1 and starts the ramp unless one is already running. A running
    /// ramp reads targetSpeedFactor on every frame, so it turns toward the new target without a
    /// restart.
    /// </summary>
    public static void pauseGamePlayEntities()
    {
        sGameLogic.GetComponent<InGameHUD>().ShowGraylayout(true);

        targetSpeedFactor = kfSurvivalMultiplierIncreasingValue;
        if (! inPauseResumeCoroutine)
        {
            sGameLogic.StartCoroutine(sGameLogic.pauseResumeCoroutine());
        }
    }

    /// <summary>
    /// Sets the target back to 1.0; the same running-ramp rule as pauseGamePlayEntities applies.
    /// </summary>
    public static void resumeGamePlayEntities()
    {
        sGameLogic.GetComponent<InGameHUD>().ShowGraylayout(false);

        targetSpeedFactor = 1.0f;
        if (! inPauseResumeCoroutine)
        {
            sGameLogic.StartCoroutine(sGameLogic.pauseResumeCoroutine());
        }
    }
    
    /// <summary>
    /// Moves SpeedScaleFactor toward targetSpeedFactor by a fixed step each frame, not each second.
    /// The step is 0.01 when the target is above 0.5 and 0.02 otherwise. Slowing from 1.0 to 0.1
    /// takes about 45 frames, and speeding back up takes about 90.
    /// </summary>
    IEnumerator pauseResumeCoroutine()
    {
    	inPauseResumeCoroutine = true;
    	
        while (true)
        {
            float speed;
            if (targetSpeedFactor > 0.5f)
            {
                // Mathf.Sign returns 1 for 0, so when the factor already equals the target it
                // steps up once, passes the target, is clamped back to it and the loop ends on its
                // first pass.
                speed = Mathf.Sign(targetSpeedFactor - SpeedScaleFactor) * 0.01f;
            }
            else
            {
                speed = Mathf.Sign(targetSpeedFactor - SpeedScaleFactor) * 0.02f - 0.00f;
            }

            SpeedScaleFactor += speed;
            // The step's sign says which side the target lies on; once the factor passes the
            // target it is clamped to it and the loop stops.
            if (speed > 0)
            {
                if (SpeedScaleFactor > targetSpeedFactor)
                {
                    SpeedScaleFactor = targetSpeedFactor;
                    break;
                }
            }
            else if (SpeedScaleFactor < targetSpeedFactor)
            {
                SpeedScaleFactor = targetSpeedFactor;
                break;
            }

            yield return null;
        }
        
        inPauseResumeCoroutine = false;
    }

	
    /// <summary>
    /// Keeps more than one ramp from running. OnDestroy clears it, because Unity stops a
    /// component's coroutines when it is destroyed and the flag would otherwise stay true into the
    /// next scene.
    /// </summary>
    private static bool inPauseResumeCoroutine = false;

    /// <summary>
    /// Stars for the finished level, set by AwardForStars and reset to 0 by resetLocals and at the
    /// start of SetEndLevel.
    /// </summary>
    private int _miNumberOfStars = 0;

    public int NumberOfStars
    {
        get {
            return this._miNumberOfStars;
        }
        set {
            this._miNumberOfStars = value;
        }
    }
    /// <summary>
    /// Seconds of unpaused play in the current wave, added up in Update and reset to 0 in
    /// OnEndWave. iQuickWaveCnt counts quick waves, and bGnomeDied is set by OnGnomeDied and
    /// cleared by SetStartLevel.
    /// </summary>
    private float mfQuickWaveTime = 0.0f;
    protected int iQuickWaveCnt = 0;
    protected bool bGnomeDied = false;
	
    /// <summary>
    /// Called through the centipede strategy's EndWave. It pays the quick-wave bonus, counts the
    /// wave and checks achievements, saves and flushes the profile, then either starts the 2 second
    /// pause before the next wave or ends the level when no lives are left.
    /// </summary>
    public void OnEndWave(object sender, BugEventArgs e)
    {
        float fAchivementDelay = 0.0f;
        // A wave cleared in under 4 s of play earns a 1000 point bonus; the next wave is timed
        // from zero.
        if (mfQuickWaveTime < 4.0f)
        {
            DebugLogger.DEBUG_INFO("Quick wave happens");
            sGnomeController.AddDirectoryScoreToPlayer(Gnome.transform.position, 1000);
            ++iQuickWaveCnt;
        }
        this.mfQuickWaveTime = 0.0f;
        // iWaveDefeated counts over the whole profile, not per level. From the 100th defeated wave
        // on, every wave end asks to unlock the garden defender achievement.
        this.mUserProfile.iWaveDefeated ++;
        if(this.mUserProfile.iWaveDefeated >= 100)
        {
            AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_GARDEN_DEFENDER, fAchivementDelay);
            fAchivementDelay += 3.3335f;
        }
        
        AchievementManager.tryAchievementVeteranGnome(this.mUserProfile.iWaveDefeated);

        // Achievement 2 is checked through AutoSaveManager. For example, if air waves were won
        // before (0x1) and this is a ground level, the flags become 0x5; a later underground win
        // makes 0x7, which equals iALLType and unlocks the achievement.
        if (!AutoSaveManager.Instance.isAchievementAchieved(2))
        {
            if (IsAirLevel)
            {
                this.mUserProfile.iGoupGoDown |= iAirFlag;
            }
            else if (IsUndergroundLevel)
            {
                this.mUserProfile.iGoupGoDown |= iUndergroundFlag;
            }
            else
            {
                this.mUserProfile.iGoupGoDown |= iGroundFlag;
            }

            if (this.mUserProfile.iGoupGoDown == iALLType)
            {
                AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_GOINGUP_GOINGDOWN, 0.0f);
            }
        }
        //save it right away.
        AutoSaveManager.Instance.saveUserProfile(ref mUserProfile);
        mrefBatchmode.ForceFlush();
		
        // Wave IDs start at 0, so the popup shows CurrentWave + 1: wave ID 0 shows "WAVE 1
        // COMPLETED". Update counts endingTimer down in SWITCH_TO_NEWWAVE and then calls nextWave.
        if (sGnomeController.mPlayerLifeCount > 0)
        {
            setNextState(GameLogic.GAME_STATES.GAME_STATE_SWITCH_TO_NEWWAVE);
            endingTimer = 2.0f;
            HUDElement.StartNewPopupDialog(new Vector2(384f, 409.6f), string.Format("WAVE {0} COMPLETED", CurrentWave + 1));
        }
        else
        {
            SetEndLevel(ref fAchivementDelay);
        }
    }

    /// <summary>
    /// Update calls this once in the START state, when no "Fade" object remains. It resets weapons
    /// and the per-level profile fields, restarts shooting, and sets the XP level and the points
    /// needed for the next one, which Update compares against.
    /// </summary>
    public void SetStartLevel()
    {
        // The quick-wave count is cleared here only when the level number is 9.
        if (CurrentLevel == 9)
        {
            iQuickWaveCnt = 0;
        }
        WeaponsManager hitem = Camera.mainCamera.GetComponent<WeaponsManager>();
        if (hitem != null)
        {
            hitem.ResetWeaponsForRestart();//powerup queue will be cleared when the level is started
        }
        
        bGnomeDied = false;
        
        AutoSaveManager.Instance.getUserProfile(ref this.mUserProfile);
        this.mUserProfile.iCurrentLevel = CurrentLevel;
        this.mUserProfile.iCurrentEnvironment = CurrentEnvironment;
        this.mUserProfile.iCurrentScore = 0;
        this.mUserProfile.iCurrentStar = 0;
        this.mUserProfile.bQuickFinished = false;

        sGnomeController.resumeShootingProjectiles();

        EndOfLevelScreen.SendWeaponInventoryLevel(true);

        if (hitem != null)
        {            
            hitem.EnableAllIcons();
        } 
        this.miXPLevel = AutoSaveManager.Instance.GetCurrentXPLevel();
        this.miXPThreshold = AutoSaveManager.Instance.GetXPPointByXPLevel(this.miXPLevel + 1);
    }

    /// <summary>
    /// Unlocks the next level and environment only when the lookup succeeds and neither index comes
    /// back as -1.
    /// </summary>
    public void UnlockNextlevel()
    {
        int iNextLevel = 0;
        int iNextEnv = 0;

        if (LevelMetaData.getNextEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment, ref iNextLevel, ref iNextEnv))
        {
            if ((iNextLevel != -1) && (iNextEnv != -1))
            {
                AutoSaveManager.Instance.unlockLevel(iNextLevel, iNextEnv, true);
            }
        }
    }

    /// <summary>
    /// Stops the level, whether it was won or lost. It works out the quick-finish and life bonuses
    /// and the stars, stores high scores and XP multiplier, saves and flushes, freezes entities,
    /// raises LevelEnded and moves to the END state, where Update counts endingTimer down.
    /// </summary>
    public void SetEndLevel(ref float _delay)
    {
        mfEndTime = Time.time;
        
        NumberOfStars = 0;
        
        EnvironmentInfo currentEnv = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment);
        if (sGnomeController.mPlayerLifeCount > 0)
        { 
            AudioManager.Instance.PlayEffect("LevelOverSuccess");
        }
        iQuickWaveCnt = 0;
        
        this.mUserProfile.iQuickFinishedBonus = 0;
        this.mUserProfile.iEXPPointInTotal += this.miLevelEXPGain;
        this.miLevelEXPGainCopy = this.miLevelEXPGain;
        this.miLevelEXPGain = 0;

        // The quick-finish bonus needs at least one life left. The time is truncated to whole
        // seconds: with a quick time of 120, 119.9 s counts as 119 and earns 5000, 125 s earns
        // 1000, and 131 s earns nothing.
        if (sGnomeController.mPlayerLifeCount > 0)
        { 
            int iUsedTimeInSeconds = (int)(Time.time - mfStartTime);
            if(iUsedTimeInSeconds <= currentEnv.iQuickLevelTime)
            {
                this.mUserProfile.bQuickFinished = true;
                this.mUserProfile.iQuickFinishedBonus = 5000;
               
            }
            else if(iUsedTimeInSeconds <= currentEnv.iQuickLevelTime + 10)
            {
                this.mUserProfile.bQuickFinished = true;
                this.mUserProfile.iQuickFinishedBonus = 1000;
            }

            if(mUserProfile.bQuickFinished)
            {
                AudioManager.Instance.PlayEffect("LevelOverSuccess");
            }
        }

        AwardForStars();

        this.mUserProfile.iLevelScore = this.mUserProfile.iCurrentScore;
        // Each remaining life is worth 2500, so 3 lives give a bonus of 7500.
        this.mUserProfile.iLifeBonus = sGnomeController.mPlayerLifeCount * 2500;
        
        AutoSaveManager.Instance.setHighestXPMultiplier(CurrentLevel, CurrentEnvironment, this.mfMaxSurvivalMultiplier);
        AutoSaveManager.Instance.setLevelHighestScore(CurrentLevel, CurrentEnvironment, this.mUserProfile.iLevelScore);
        AutoSaveManager.Instance.setWaveDefeated(CurrentLevel, CurrentEnvironment, CurrentWave + 1);	
       
        AutoSaveManager.Instance.saveUserProfile(ref this.mUserProfile);

        AutoSaveManager.Instance.ReduceMissionForXPMultiplier();
        AutoSaveManager.Instance.ReduceMissionForCoinMultiplier();
        ResetInventory();

        mrefBatchmode.ForceFlush();
        AutoSaveManager.Instance.setWaveDefeated(CurrentLevel, CurrentEnvironment, CurrentWave); 
		
		// Goes through the setter, freezing entities while the end screens play.
		SpeedScaleFactor = 0;
        // Notify
        if (LevelEnded != null)
        {
            // The main camera is passed as the sender. Start subscribes HUDController.OnLevelEnded
            // to this event.
            LevelEnded(Camera.mainCamera, new EventArgs());
        }

        setNextState(GAME_STATES.GAME_STATE_END);

        EndOfLevelScreen.SendWeaponInventoryLevel(false);
    }

    public void OnNeedLeadboardPost(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// For bug types in the pooled range, an inactive bug from the pool is reactivated and the
    /// prefab is not used; the prefab is instantiated only when no pooled bug is found or the type
    /// is outside that range.
    /// </summary>
    public static UnityEngine.GameObject InternalInstantiate(UnityEngine.GameObject prefab, E_BUG_TYPE type)
    {
        UnityEngine.GameObject newObject = null;

        if (type >= E_BUG_TYPE.BUG_TYPE_START && type <= E_BUG_TYPE.BUG_LAST_BUG_TYPE)
        {
            newObject = BugsBehavior.getInactiveBugFromPool(type);
        }

        if (newObject == null)
        {
            newObject = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
        }
        else
        {
            newObject.SetActiveRecursively(true);
        }

        return newObject;
    }

    /// <summary>
    /// True once nextWave has advanced the wave ID past 0.
    /// </summary>
    public bool isPlayerEverPassAWave()
    {
        return CurrentWave > 0;
    }

    public bool isPlayerLostTheGame()
    {
        return false;
    }

    public bool isPlayerWonTheGame()
    {
        return true;
    }

    /// <summary>
    /// Relies on the enum order: END and every state after it count as ended.
    /// </summary>
    public bool isGameEnded()
    {
        return state >= GameLogic.GAME_STATES.GAME_STATE_END;
    }

    /// <summary>
    /// Unity runs this after Awake. Start removes the "DummyObjects" placeholder, creates the batch
    /// handler that the save paths flush, subscribes the HUD to LevelEnded and disables the logic
    /// again.
    /// </summary>
    void Start()
    {
        GameObject dummyObjectsParent = GameObject.Find("DummyObjects");
        if (dummyObjectsParent != null)
        {
            Destroy(dummyObjectsParent);
        }

        CommonData.sForceNotDie = false;

        endingTimer = 1.0f;
        // SaveProfile, OnEndWave, SetEndLevel and CheckAndModifyPotionUsage all flush through this
        // handler, so they need Start to have run.
        mrefBatchmode = new AutoSaveManager.BatchModeHandler();

        // initalization

        GameObject hudElements = GameObject.Find("HUDElements");
        if (hudElements != null)
        {
            HUDElement hudElement = hudElements.GetComponent<HUDElement>();
            hudElement.setNewGnomeId();
        }

        Camera lightmapCamera = null;
        // The first camera whose name contains "LightmapCamera" is used.
        foreach (Camera cameraObject in Camera.allCameras)
        {
            if (cameraObject.name.Contains("LightmapCamera"))
            {
                lightmapCamera = cameraObject;
                break;
            }
        }

        if (lightmapCamera != null)
        {
            // imagetarget have different aspect ratio and it will break the calculated UV mapping
            // try not to use camera.aspect on real device
            lightmapCamera.aspect = (float)Screen.width / (float)Screen.height;
        }

        LevelEnded += HUD.GetComponent<HUDController>().OnLevelEnded;

        SpeedScaleFactor = 0;
        
        mbLogicStart = false;
        enableLogic(mbLogicStart);

        // The whole-screen render target is set up only on high-performance devices, and only if
        // no "Render Camera" object exists yet.
        if (PlatformUtility.IsHighPerformanceDevice())
        {
            GameObject renderCamera = GameObject.Find("Render Camera");
            if (renderCamera == null)
            {
                HUDController.InitialRenderToTargetForWholeScreen();
            }
        }
        
        if (AutoSaveManager.Instance.isAppAdsFree() == false)
        {
            MoPubAndroid.hideBanner(true);
        }
    }

    /// <summary>
    /// Iterates the list with foreach, so a strategy's checkAndSpawn must not add to or remove from
    /// insectSpanwLogic; changing a List during enumeration throws InvalidOperationException.
    /// </summary>
    void StrategyUpdate()
    {
        foreach (IInsectSpawningStrategy strategy in this.insectSpanwLogic)
        {
            strategy.checkAndSpawn();
        }
    }

    /// <summary>
    /// Called by nextWave after WaveEnded has been raised and before the wave ID's new wave starts.
    /// </summary>
    void StrategyReset()
    {
        foreach (IInsectSpawningStrategy strategy in this.insectSpanwLogic)
        {
            strategy.resetStrategy();
        }
    }
    
    #region Survival multiplier
    /// <summary>
    /// Unpaused play seconds since the last multiplier increase. It goes back to 0 on each
    /// increase.
    /// </summary>
    float mfSurvivalMultiplierTimer = 0.0f;
    private float mfSurvivalMultiplier = kfInitialSurvivalMultiplier;
    #endregion

    /// <summary>
    /// Music names for the three kinds of level. Unity serializes public fields, so each scene can
    /// set its own.
    /// </summary>
    public string aerialMusic = "centipede_aerial_lvl";
    public string groundMusic = "centipede_ground_lvl";
    public string undergroundMusic = "centipede_underground_lvl";

    /// <summary>
    /// Air is tested before underground, and anything else counts as ground. Update calls this on
    /// every frame of the START state, not just once.
    /// </summary>
    public void StartGameplayMusic()
    {
        if(IsAirLevel)
        {
            AudioManager.Instance.PlayMusic(aerialMusic);
        }
        else if (IsUndergroundLevel)
        {
            AudioManager.Instance.PlayMusic(undergroundMusic);
        }
        else
        {
            AudioManager.Instance.PlayMusic(groundMusic);
        }
    }

    /// <summary>
    /// The mushroom counters are refreshed every frame, even while the logic is disabled. After
    /// that, nothing runs until enableLogic(true), and each frame advances the state machine by at
    /// most one state.
    /// </summary>
    void Update()
    {
        MushroomCounter = Environment.nMushrooms;
        mushroomKilled = ProjectileController.mushroomKilled;
        GameObject[] mushroomObjects = GameObject.FindGameObjectsWithTag("mushroom");
        // Holds half the number of objects tagged "mushroom".
        RealMushroomCounter = mushroomObjects.Length / 2;

        if (!mbLogicStart)
        {
            return;
        }

        TouchEventManager.GetInstance().Update();

        hud = HUD;
        switch (state)
        {
            case GAME_STATES.GAME_STATE_START:
                StartGameplayMusic();
                GameObject fadeObject = GameObject.Find("Fade");
                // Level start waits for the fade object to go, so weapons and the profile are
                // reset only once the screen is visible.
                if (fadeObject == null)
                {
                    SetStartLevel();
                    setNextState(GAME_STATES.GAME_STATE_START_NEWWAVE);
                }
                break;

            // WaveStarted is raised once per wave, and INPLAY begins on the next frame.
            case GAME_STATES.GAME_STATE_START_NEWWAVE:
                if (WaveStarted != null)
                {
                    WaveStarted(Camera.mainCamera, new EventArgs());
                }
                setNextState(GAME_STATES.GAME_STATE_INPLAY);
                break;

            // Counts down the 2 seconds set by OnEndWave, then advances the wave.
            case GAME_STATES.GAME_STATE_SWITCH_TO_NEWWAVE:
                endingTimer -= Time.deltaTime;
                if (endingTimer < 0)
                {
                    nextWave();
                }
                break;

            case GAME_STATES.GAME_STATE_INPLAY:
                // Returning here also skips the FPS display for paused frames.
                if (CommonData.mGamePaused)
                {
                    return;
                }

                mfQuickWaveTime += Time.deltaTime;
                StrategyUpdate();
                MushroomBehavior.UpdateMushrooms();

                mfSurvivalMultiplierTimer += Time.deltaTime;
                // The timer must exceed 10 s strictly. On the frame it passes, it goes back to 0
                // and the extra time is dropped, so each increase takes a little more than 10
                // seconds. The clamp keeps float sums from leaving the multiplier above 5.0.
                if (mfSurvivalMultiplierTimer > kfSrvivalMultiplierIncreasingInterval && mfSurvivalMultiplier < kfMaximumSurvivalMultiplier)
                {
                    mfSurvivalMultiplierTimer = 0.0f;
                    mfSurvivalMultiplier += kfSurvivalMultiplierIncreasingValue;
                    AudioManager.Instance.PlayEffect(gsMultiplierIncreasing);

                    if (mfSurvivalMultiplier > kfMaximumSurvivalMultiplier)
                    {
                        mfSurvivalMultiplier = kfMaximumSurvivalMultiplier;
                    }

                    if (SurvivalMultiplierChanged != null)
                    {
                        SurvivalMultiplierChanged(this, new System.EventArgs());
                    }
                }

                // the strategies may have ended the wave meanwhile
                if (state != GAME_STATES.GAME_STATE_INPLAY)
                {
                    break;
                }

                // No lives left ends the level. The fail sound plays only while the wave index is
                // below the level's wave count, and the end screen waits 5 seconds.
                if (Gnome.GetComponent<GnomeController>().mPlayerLifeCount <= 0)
                {
                    float fDelay = 0.0f;
                    EnvironmentInfo envInfo = LevelMetaData.getEnvironment(CurrentLevel, CurrentEnvironment);
                    if (CurrentWave < envInfo.iNumberOfWaves)
                    {
                        AudioManager.Instance.PlayEffect("LevelOverFail");
                    }
                    endingTimer = 5.0f;
                    SetEndLevel(ref fDelay);
                }

                // A level-up is detected when the saved total plus this level's gain reaches the
                // threshold. For example, with a threshold of 1000, a total of 950 that gains 60
                // reaches 1010, so the level is looked up again and the next threshold is taken.
                // The hint then shows once for each threshold crossed.
                int iTotalEXP = this.mUserProfile.iEXPPointInTotal + this.miLevelEXPGain;
                if (iTotalEXP >= this.miXPThreshold)
                {
                    this.miXPLevel = AutoSaveManager.Instance.FindXPLevel(iTotalEXP);
                    this.miXPThreshold = AutoSaveManager.Instance.GetXPPointByXPLevel(this.miXPLevel + 1);
                    AudioManager.Instance.PlayEffect("tri_tones11khz");
                    HUDController.showUpdradeHint(iTotalEXP);
                }
                break;

            // Once the countdown runs out, the gnome and its touch zone and projectile are removed
            // and the level is judged won if any lives are left. A lost level still plays the
            // success sound if at least one wave was passed.
            case GAME_STATES.GAME_STATE_END:
                endingTimer -= Time.deltaTime;
                if (endingTimer < 0)
                {
                    if (sGnomeController.mPlayerLifeCount > 0)
                    {
                        sGnomeController.CloseTouchZone();
                        Gnome.SetActiveRecursively(false);
                        sGnomeController.DestroyProjectile();
                        AudioManager.Instance.PlayEffect("LevelOverSuccess");
                        setNextState(GAME_STATES.GAME_STATE_WON);
                    }
                    else
                    {
                        sGnomeController.CloseTouchZone();
                        Gnome.SetActiveRecursively(false);
                        sGnomeController.DestroyProjectile();
                        if (CurrentWave > 0)
                        {
                            AudioManager.Instance.PlayEffect("LevelOverSuccess");
                        }
                        else
                        {
                            AudioManager.Instance.PlayEffect("LevelOverFail");
                        }
                        setNextState(GAME_STATES.GAME_STATE_LOST);
                    }
                }
                break;

            // Won and lost take the same path: an optional full-screen render target, then
            // GOTONEXT_SCREEN on the next frame.
            case GAME_STATES.GAME_STATE_WON:
            case GAME_STATES.GAME_STATE_LOST:
                if (PlatformUtility.IsHighPerformanceDevice())
                {
                    HUDController.CreateRenderToTargetForWholeScreen();
                }
                nextScreenID = -1;
                setNextState(GAME_STATES.GAME_STATE_GOTONEXT_SCREEN);
                break;

            // Ending statistics are recorded before the fade and load begin. FINISHED falls to the
            // default case, so the load is asked for only once.
            case GAME_STATES.GAME_STATE_GOTONEXT_SCREEN:
                CommonData.SetIngameEndingStatistics();
                LevelLoadFade.FadeAndLoadLevel(2, -1, -1, LevelLoadFade.levelEndBg, 0.5f);
                setNextState(GAME_STATES.GAME_STATE_FINISHED);
                break;

            default:
                break;
        }

        if (CommonData.kSHOW_INGAME_FPS)
        {
            GameFPSLayer.Instance.OnProcess();
        }
    }
    
    /// <summary>
    /// Updated at the top of every Update, so they can be read in the Inspector.
    /// </summary>
    public int MushroomCounter = 0;
    public int RealMushroomCounter = 0;
    public int mushroomKilled = 0;

    //Debug
    public float mfTimerForDebug = 0;

    #region EndOfLevel Data Setting
    /// <summary>
    /// miLevelEXPGain builds up during the level through AddEXPPoint; SetEndLevel keeps its final
    /// value in miLevelEXPGainCopy and then zeroes it.
    /// </summary>
    private int miLevelEXPGain = 0;
    private int miLevelEXPGainCopy = 0;
    #endregion

    #region This should be done as PERSISTENT although there may be no game logics running on the scene
    /// <summary>
    /// Gates Update and is set only through enableLogic. The earned counters are the session totals
    /// kept by EarnedMoney and zeroed when a level is set up.
    /// </summary>
    private bool mbLogicStart = false;
    public int miEarnedGnomero = 0;
    public int miEarnedCentiglyph = 0;
    #endregion

    /// <summary>
    /// Created in Start and flushed after profile saves.
    /// </summary>
    private AutoSaveManager.BatchModeHandler mrefBatchmode;

    #region User Profile Need to be accessed by dialog_item access to buy weapons
    /// <summary>
    /// The current XP level and the experience total that reaches the next one, set in
    /// SetStartLevel and moved forward in Update on each level-up.
    /// </summary>
    private int miXPLevel = 0;
    private int miXPThreshold = 0;
    #endregion



    GameObject hud = null;
	
    /// <summary>
    /// Stays at 1 until Awake or restartLevel reads the level's wave count from the metadata.
    /// </summary>
    private int _miEnvironmentWaves = 1;
    public int EnvironmentWaves
    {
        get
        {
            return (this._miEnvironmentWaves);
        }
    }
    /// <summary>
    /// Seconds left before the next state: 1.0 at Start, 2.0 between waves and 5.0 after the last
    /// life is lost.
    /// </summary>
    public float endingTimer = 1.0f;
    /// <summary>
    /// -1 means not set. The static CurrentLevel and CurrentEnvironment read and cache these, and
    /// Awake and restartLevel set CurrentWave_ID to 0.
    /// </summary>
    public int CurrentLevel_ID = -1;
    public int CurrentEnvironment_ID = -1;
    public int CurrentWave_ID = -1;

    private int nextScreenID = -1;

    /// <summary>
    /// Reset to 0 by resetLocals and restartLevel.
    /// </summary>
    public static int ladybugSeqID = 0;

	public static int mbMenuState = -1;

    /// <summary>
    /// targetSpeedFactor is where the ramp coroutine is heading. _speedScaleFactor is the current
    /// speed factor shared by gameplay entities, where 1 is normal speed and 0 is frozen.
    /// </summary>
    private static float targetSpeedFactor = 1;
    private static float _speedScaleFactor = 1;
    /// <summary>
    /// The setter forces 0 whenever CommonData.mSlowEverything is set, so setting 1 then still
    /// yields 0.
    /// </summary>
    public static float SpeedScaleFactor
    {
        get
        {
            return _speedScaleFactor;
        }
        set
        {
            _speedScaleFactor = value;

            if (CommonData.mSlowEverything)
            {
                _speedScaleFactor = 0;
            }
        }
    }

    public bool isSwitchingWave()
    {
        return (state == GAME_STATES.GAME_STATE_SWITCH_TO_NEWWAVE);
    }

    /// <summary>
    /// WaveEnded is raised with a null sender before the wave ID is incremented, so its handlers
    /// still see the wave that just ended. The strategies are then reset and the next frame raises
    /// WaveStarted.
    /// </summary>
    public void nextWave()
    {
        if (WaveEnded != null) //the renderer hide the player for NEXT WAVE
        {
            DebugLogger.DEBUG_INFO("Calling next wave and trigger wave ended event : " + CurrentWave_ID);
            WaveEnded(null, new EventArgs());
        }

        this.CurrentWave_ID++;
        StrategyReset();
        setNextState(GAME_STATES.GAME_STATE_START_NEWWAVE);
    }
	
	/// The way the implement logic has to be changed because the observers are not "redundant" functions.
    public void OnSomeCentipedeHitBottom(object sender, System.EventArgs e)
    {
        if (CentipedeHitBottom != null)
        {
            CentipedeHitBottom(sender, e);
        }
    }

    public void OnLevelRestart()//disable all weapon icons
    {
        // Turns off every weapon icon; SetStartLevel turns them back on when the next level
        // starts.
        WeaponsManager hitem = Camera.mainCamera.GetComponent<WeaponsManager>();
        if (hitem != null)
        {
            hitem.DisableAllIcons();
        }
    }

    /// <summary>
    /// Removes all touch observers, drops the touch manager instance, stops shooting, then unloads
    /// unused assets and forces a garbage collection.
    /// </summary>
    public void OnLevelEnded()
    {
        TouchEventManager.GetInstance().RemoveAllObserver();
        TouchEventManager.UnInstanceTouchEventManager();
        sGnomeController.stopShootingProjectiles();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Does the same potion mission countdown and favourite-weapon reset as SetEndLevel, then saves
    /// and flushes the profile.
    /// </summary>
    public void CheckAndModifyPotionUsage()
    {
        AutoSaveManager.Instance.ReduceMissionForXPMultiplier();
        AutoSaveManager.Instance.ReduceMissionForCoinMultiplier();
        ResetInventory();

        SaveProfile();
        mrefBatchmode.ForceFlush();
    }
	    
    /// <summary>
    /// Clears the static singleton, the bug and mushroom pools, the ramp flag and the HUDElement
    /// cache, so the next scene does not reach objects destroyed with this one.
    /// </summary>
    void OnDestroy()
    {
        // reset singleton
        ResetGameLogic();
        // clear instances
        BugsBehavior.DestroyBugPool();
        MushroomBehavior.DestroyMushroomPool();
        inPauseResumeCoroutine = false;

        _sInstanceHUDElementInst = null;
    }
	
	#region Event Observing and Handing
    
    public void HandleEvent(System.EventArgs arg)
    {
		// The cast throws InvalidCastException for any argument that is not a BroadCastEventArgs.
		// Only USER_PROFILE_CHANGED_EVENT, the one event Awake listens for, is acted on.
		BroadCastEventArgs broadcastArg = (BroadCastEventArgs)arg;
		if ( broadcastArg.mtype == E_EVENT_TYPES.USER_PROFILE_CHANGED_EVENT )
		{
    		RefreshProfileNeeded();
		}
	}
	#endregion
	//////////////////////////////////////////////////////////////////////////

    public static void RefineSinglePrefabTexture(GameObject _prefab)
    {
        // Gives up with a log message when the object has no MeshRenderer, no shared material or
        // no main texture.
        if (_prefab == null)
        {
            return;
        }

        // sharedMaterial is changed rather than material, so every renderer using that material,
        // including objects already spawned and spawned later, gets the new texture.
        MeshRenderer refMeshRenderer = _prefab.GetComponent<MeshRenderer>();
        if (refMeshRenderer == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: a bug with no renderer??!!@#$$??!!");
            return;
        }

        if (refMeshRenderer.sharedMaterial == null)
        {
            DebugLogger.DEBUG_INFO("Missing assets?");
            return;
        }

        Texture srefTexture = refMeshRenderer.sharedMaterial.mainTexture;
        if (srefTexture == null)
        {
            DebugLogger.DEBUG_INFO("Non-existing texture");
            return;
        }

        // The texture's name is mapped to a path, and the replacement is loaded from that path
        // under "2XTextures/".
        string strIngameTexture = ResourceManager.Instance.GetIngameTexturePath(srefTexture.name);

        // A missing or empty path means the texture has no high-resolution version, so the current
        // texture is kept.
        if (!string.IsNullOrEmpty(strIngameTexture))
        {
            refMeshRenderer.sharedMaterial.mainTexture = PlatformUtility.HiresResourceLoadForPlatform("2XTextures/" + strIngameTexture) as Texture2D;
        }
    }

    void RefineSkyboxTexture()
    {
        // The skybox texture is not looked up by the current texture's name: it is loaded as
        // "2XTextures/" plus the scene name of the level and "_BG_ALL".
        GameObject refSkybox = GameObject.Find("Skybox");
        if (refSkybox == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: no skybox??!!@#$$??!!");
            return;
        }

        string strLevelName = LevelMetaData.getEnvironmentScenename(0, CurrentLevel, CurrentEnvironment);
        Texture2D strTexture = PlatformUtility.HiresResourceLoadForPlatform("2XTextures/" + strLevelName + "_BG_ALL") as Texture2D;
        
        refSkybox.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = strTexture;
    }

    void RefineMushroomTextures()
    {
        // Only the first child of Plane with the mushroom tag (ENTITY_TAGS[2]) is used; that
        // mushroom's MushroomBehavior does the texture work.
        GameObject refPlane = GameObject.Find("Plane");
        if (refPlane == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: no Plane??!!@#$$??!!");
            return;
        }

        GameObject firstMushroomGameObject = null;
        for (int i = 0; i < refPlane.transform.childCount; i++)
        {
            GameObject sonObject = refPlane.transform.GetChild(i).gameObject;

            if (sonObject.tag != CommonData.ENTITY_TAGS[2])
            {
                continue;
            }

            firstMushroomGameObject = sonObject;
            break;
        }

        if (firstMushroomGameObject == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: no mushroom in the env??!!@#$$??!!");
            return;
        }

        MushroomBehavior refMushroomBehavior = firstMushroomGameObject.GetComponent<MushroomBehavior>();
        if (refMushroomBehavior == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: no MushroomBehavior on a mushroom??!!@#$$??!!");
            return;
        }

        refMushroomBehavior.RefineMushroomTextures();
    }

    /// This function is used to refine the texture on a high performance device.
    void CheckHighResDeviceAndSetHighresTextures()
    {
        // Does the swaps in order: skybox, bug prefabs, weapons, the mushrooms and the other
        // objects under Plane. If the camera has no WeaponsManager, it stops before the last
        // three.
        if (! PlatformUtility.IsHighPerformanceDevice())
        {
            return;
        }

        RefineSkyboxTexture();

        RefineSinglePrefabTexture(this.CentipedePrefab);
        RefineSinglePrefabTexture(this.AssissanBugPrefab);
        RefineSinglePrefabTexture(this.Beetle);
        RefineSinglePrefabTexture(this.Mosquito);
        RefineSinglePrefabTexture(this.Spider);
        RefineSinglePrefabTexture(this.Flea);
        RefineSinglePrefabTexture(this.Fly);
        RefineSinglePrefabTexture(this.Botfly);
        RefineSinglePrefabTexture(this.BotflyLarva);
        RefineSinglePrefabTexture(this.Bee);
        RefineSinglePrefabTexture(this.MoleCricket);
        RefineSinglePrefabTexture(this.Inchworm);
        RefineSinglePrefabTexture(this.DragonFly);
        RefineSinglePrefabTexture(this.Earwig);
        RefineSinglePrefabTexture(this.LadyBug);
        
        WeaponsManager refWeaponsManager = Camera.mainCamera.gameObject.GetComponent<WeaponsManager>();
        if (refWeaponsManager == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: no weaponManager??!!@#$$??!!");
            return;
        }

        refWeaponsManager.CheckHighResDeviceAndSetHighresTextures();
        RefineMushroomTextures();
        RefineHighresTexturesForOtherStaticObject();
    }

    /// This function is used to refine the texture on a high performance device during the runtime.
    public void RefineHighresTextures(ref Material _material)
    {
        // Used for materials created at runtime. It applies the same name-to-path swap as
        // RefineSinglePrefabTexture, and only on high-performance devices.
        if (! PlatformUtility.IsHighPerformanceDevice())
        {
            return;
        }
        
        if (_material == null)
        {
            DebugLogger.DEBUG_INFO("Missing assets?");
            return;
        }

        Texture srefTexture = _material.mainTexture;
        if (srefTexture == null)
        {
            DebugLogger.DEBUG_INFO("Non-existing texture");
            return;
        }

        string strIngameTexture = ResourceManager.Instance.GetIngameTexturePath(srefTexture.name);

        if (!string.IsNullOrEmpty(strIngameTexture))
        {
            _material.mainTexture = PlatformUtility.HiresResourceLoadForPlatform("2XTextures/" + strIngameTexture) as Texture2D;
        }
    }

    void RefineHighresTexturesForOtherStaticObject()
    {
        // Every child of Plane except mushrooms and centipedes gets its texture swapped; children
        // without a renderer are logged and skipped by RefineSinglePrefabTexture.
        GameObject refPlane = GameObject.Find("Plane");
        if (refPlane == null)
        {
            DebugLogger.DEBUG_INFO("Strange behaviour: no Plane??!!@#$$??!!");
            return;
        }

        for (int i = 0; i < refPlane.transform.childCount; i++)
        {
            GameObject sonObject = refPlane.transform.GetChild(i).gameObject;

            if (sonObject.tag == CommonData.ENTITY_TAGS[2])//mushroom
            {
                continue;
            }

            if (sonObject.tag == CommonData.ENTITY_TAGS[1])//centipede
            {
                continue;
            }

            RefineSinglePrefabTexture(sonObject);
        }
    }

    public void ResetInventory()
    {
        // Resets favourite weapon slots 0 to 5. SetEndLevel and CheckAndModifyPotionUsage call
        // this.
        for (int i=0; i < 6; i++)
        {
            AutoSaveManager.Instance.ResetFavouriteWeapon(i);
        }
    }
}
