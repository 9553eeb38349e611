/*
 * Gathers the game's shared constants, enums and static lookup tables in one class, along with
 * helpers that read them. The tables include weapon info keyed by E_WEAPON_TYPES in kWEAPONInfos,
 * the XP reward rows in sItemsForXP, loading-screen entries, store products in kAppStopItems, and
 * the per-bug score and XP tables. Static field initializers run in textual order when CommonData
 * is first touched, so derived values such as kThirdHeight depend on the fields above them, and an
 * exception from an ItemForXP or WeaponInfo constructor during that setup makes the whole type
 * fail to initialize. No localized string is fetched while the tables are built; each info type
 * resolves its strings through ResourceManager on the first property read. The statistics helpers
 * fill the shared skEndLevelStatistics snapshot, and GetHandler turns a store product identifier
 * into a handler whose ActionExecute applies the purchase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class is used to store all the shared enums and constants.
/// </summary>
public class CommonData
{
    /// <summary>
    /// Picks which ItemForXP constructor is legal for a row and how that row's amount and itemID
    /// fields must be read.
    /// </summary>
    public enum E_ITEM_TYPE
    {
        WEAPON,
        MONEY,
        MISSION,
    }
    
    /// <summary>
    /// One reward row of sItemsForXP. The rows are listed level by level with xpThreshold never
    /// decreasing, and both AmountOfMoneyForXPRange and NextXPLevelForMoney stop scanning at the
    /// first threshold above a given XP, so they depend on that order. The final row uses
    /// int.MaxValue as its threshold, which means a search for a higher threshold always finds a
    /// row unless the XP itself is int.MaxValue. Its level field is kTOTAL_NUMBER_OF_GADGETS, which
    /// is 21, one above the last listed level 20.
    /// </summary>
    public struct ItemForXP
    {
        public int xpLevel;
        public int xpThreshold;
        public int amount;
        public E_ITEM_TYPE itemType;
        public int itemID;
        public string itemName;
        public int missionEnvID; // this is only valid when the itemType is a mission
        
        /// <summary>
        /// Weapon row. In the table, amount climbs from 1 to 5 for each item id as the levels rise
        /// (the Bomb, id 17, gets 1 at level 1, 2 at level 7, 3 at level 11, 4 at level 14 and 5 at
        /// level 18), the same top value as kWeaponHighestLevel. The check comes after every field
        /// is set and throws on a type mismatch; inside the static sItemsForXP initializer, that
        /// exception would stop CommonData from initializing at all.
        /// </summary>
        public ItemForXP(int _xpLevel, int _xpThreshold, E_ITEM_TYPE _itemType, int _amount, int _itemID, string _itemName) // WEAPON
        {
            xpLevel = _xpLevel;
            xpThreshold = _xpThreshold;
            amount = _amount;
            itemType = _itemType;
            itemID = _itemID;
            itemName = _itemName;
            // A weapon row carries no mission environment, so zero is stored; only mission rows
            // give missionEnvID a meaning.
            missionEnvID = 0;
            
            if (_itemType != E_ITEM_TYPE.WEAPON)
            {
                throw new System.Exception("Wrong item upgrage constructor is used!");
            }
        }
        
        /// <summary>
        /// Money row: the four-argument overload. itemID is fixed at -1 and itemName left empty, so
        /// a reader can tell the three kinds apart by itemID alone: -1 for money, -2 for a mission,
        /// anything else for a weapon id.
        /// </summary>
        public ItemForXP(int _xpLevel, int _xpThreshold, E_ITEM_TYPE _itemType, int _amount) // MONEY
        {
            xpLevel = _xpLevel;
            xpThreshold = _xpThreshold;
            amount = _amount;
            itemType = _itemType;
            itemID = -1;
            itemName = string.Empty;
            missionEnvID = 0;
            
            if (_itemType != E_ITEM_TYPE.MONEY)
            {
                throw new System.Exception("Wrong item upgrage constructor is used!");
            }
        }
        
        /// <summary>
        /// Mission row. This overload has five arguments, while the weapon overload has six and
        /// ends with a string, so the compiler separates them by argument count and type. The
        /// mission id is stored in the amount field, not in itemID, and the environment id goes to
        /// missionEnvID.
        /// </summary>
        public ItemForXP(int _xpLevel, int _xpThreshold, E_ITEM_TYPE _itemType, int _missionID, int _missionEnvID) // MISSION
        {
            xpLevel = _xpLevel;
            xpThreshold = _xpThreshold;
            // amount is reused to hold the mission id, so code reading a MISSION row must take the
            // mission from amount; for example, the level 5 mission row yields amount 2 and
            // missionEnvID 1.
            amount = _missionID;
            itemType = _itemType;
            itemID = -2;
            missionEnvID = _missionEnvID;
            itemName = string.Empty;
            
            if (_itemType != E_ITEM_TYPE.MISSION)
            {
                throw new System.Exception("Wrong item upgrage constructor is used!");
            }
        }
    }
    
    /// <summary>
    /// Mutable global switch that starts off; any code may flip it at runtime since it is a static
    /// field rather than a constant.
    /// </summary>
    public static bool sbLadybugEnabled = false;
    
    // maximum is 2.0f
    public static float CENTIPEDE_MAX_SPEED_MULTIPLIER = 1.5f;
    /// <summary>
    /// Static rather than const, so it can be changed at runtime, unlike the const values below it.
    /// </summary>
    public static float MINIMUM_INSECT_SPAWN_TIME = 3.0f;
    
    /// <summary>
    /// Besides its own meaning, this 500 is reused as the money reward of XP levels 17 to 19 and as
    /// one score entry each for the mole cricket, flea and ladybug in aBugKillScore, so changing it
    /// changes all of those.
    /// </summary>
    public const int kGeneralMissionUnlockCost = 500;
    
    /// <summary>
    /// Two distinct ids for event generators; insects use 1 and the centipede uses 2.
    /// </summary>
    public const int kEVENT_GENERATOR_ID_INSECTS = 1;
    public const int kEVENT_GENERATOR_ID_CENTIPEDE = 2;

    /// <summary>
    /// Paired with the resume factor below: pausing scales entity speed to a tenth (0.1) instead of
    /// zero, and resuming restores the full 1.0.
    /// </summary>
    public const float GAME_PAUSE_ENTITY_SPEED_SCALE_FACTOR = 0.1f;
    public const float GAME_RESUME_ENTITY_SPEED_SCALE_FACTOR = 1.0f;

    /// <summary>
    /// Name of the weapons data resource, given without a file extension.
    /// </summary>
    public const string kSTR_FILENAME_WEAPONS_DATA = "weaponsdata";
    
    // Sound Effects
    public const string kSFX_ENDLEVEL_HAPPY = "level_complete";  
    /// <summary>
    /// Sound names are plain string keys passed to the sound code; several constants in this block
    /// share the same string (three use "Seed_Explode" and three use
    /// "Gadget_Drag-Drop-To-Activate"), so they play the same asset while staying separate
    /// constants that can be repointed one by one.
    /// </summary>
    public const string kSFX_ENDLEVEL_NORMAL = "endlevel_normal";  
    public const string kSFX_ENDLEVEL_SAD1 = "endlevel_sad1";  
    public const string kSFX_ENDLEVEL_SAD2 = "endlevel_sad2";  
    
    public const string kSFX_GNOME_DEFAULT_SHOOT = "Arrow_Fire_12";
    public const string kSFX_GNOME_DIE = "Player_Die";
    public const string kSFX_GADGET_ON_CLICK_AND_ACTIVATE = "Gadget_Click-To-Activate";
    public const string kSFX_GADGET_ON_DRAG_RELEASE_ACTIVATE = "Gadget_Drag-Drop-To-Activate";
    public const string kSFX_GADGET_ON_DROP_INTO_INVETORY = "Gadget_DropIntoInventory";
    public const string kSFX_MINIME_TURRET_SHOOT = "MiniMe_Fire";
    
    /// <summary>
    /// Both seed-sac events map to the same sound key; giving one of them a new sound only needs
    /// this constant changed, not its callers.
    /// </summary>
    public const string kSFX_SEEDSAC_ON_ACTIVATE = "Seed_Explode";
    public const string kSFX_SEEDSAC_ON_MELT_MUSHROOMS = "Seed_Explode";
    
    public const string kSFX_GM_SUNFLOWER_ON_ACTIVATE = "GnometicallyModifiedSunflowerSeeds_Beam_LP";
    public const string kSFX_GM_SNAPDRAGON_ON_SHOOTFLAMES = "SnapDragon2_lp";
    public const string kSFX_GM_BRAMBLEPATCH_ON_ACTIVATE = "Gadget_Drag-Drop-To-Activate";
    
    public const string kSFX_SNOW_PP_ON_ACTIVATE = "SnowPlantParasiteinator_Fire";
    public const string kSFX_SNOW_PP_ON_FREEZE_BUG = "Seed_Explode";
    
    public const string kSFX_GNOMEBEAM_TURRET_ACTIVATE = "Gadget_Drag-Drop-To-Activate";
    public const string kSFX_GNOMEBEAM_TURRET_ON_SHOOTING_CONTINIOUSLY = "GnomebeamTurret_Beam_LP";
    
    public const string kSFX_CLOCK_NOT_WORK_ACTIVATE = "ClockNotWork_Fire";
    
    public const string kSFX_MAXI_ME_ON_SHOOT = "MaxiMe_Fire";
       
    public const string kSFX_MERCURY_FLYTRAP_ON_EAT_BUG = "MercuryFlyTrapSound_Jawsnap";
    
    public const string kSFX_LADYBUG_DECOY_ON_MOVING = "LadybugDecoy4_lp";
    
    public const string kSFX_MUSHROOM_MAN_ON_SHOOT = "MushroomMan_Fire";
    
    public const string kSFX_WELL_OILED_LOADER_ON_SHOOT = "WellOiledLoader_Fire";
    
    public const string kSFX_VOLATILE_POWER_SUPPLY_ON_SHOOT = "VolatilePowerSupply_Fire";
    
    public const string kSFX_BEAM_SPLITTER_ON_SHOOT = "BeamSplitter_Fire";
    
    public const string kSFX_RUBBER_BULLETS_ON_SHOOT = "RubberBullet_Fire";
    
    public const string kSFX_FIRE_SPEWER_ON_SHOOT_FLAMES = "Firespewer_lp";
    
    public const string kSFX_GRENADE_BOMB_ON_FIRE = "Grenade_Fire";
    public const string kSFX_GRENADE_BOMB_ON_HIT = "Grenade_Impact";
    public const string kSFX_FIRE_TOSSER_ON_IMPACT = "Firetosser_Hit_Explode";
    public const string kSFX_GRENADE_RS_ON_HIT = "GORS_Impact";
    
    public const string kSFX_DDT_AIRSTRIKE_ON_HIT = "DDTAirStrike_Fire";
    
    public const string kSFX_PHEONIX_STONE_ON_REBIRTH = "PhoenixStone_Rebirth";
    public const string kSFX_PHEONIX_STONE_ON_ACTIVATE = "PhoenixStone_LP";

    // UI button sound effects
    public const string kSFX_BUTTON_OK = "ButtonOK";
    /// <summary>
    /// UI button sound keys, grouped apart from the gameplay effects above.
    /// </summary>
    public const string kSFX_BUTTON_SELECT = "ButtonSelect";
    public const string kSFX_BUTTON_CANCEL = "ButtonCancel";
    public const string kSFX_SCREEN_QUICK_TRANSITION = "ScreenQuickTransition";
    public const string kSFX_SCREEN_INVENTORY = "ScreenInventory";

    // Store 
    public const string kSFX_STORE_ITEM_BUY = "StoreItemBuy";

    // Statistics Screen
    public const string kSFX_GAME_COMPLETE = "GameComplete";
    /// <summary>
    /// Sound keys for the statistics screen; each constant is an independent string, even when two
    /// screens sound alike.
    /// </summary>
    public const string kSFX_SCORE_COUNT_UP = "ScoreCountUp";
    public const string kSFX_SCORE_BONUS_MULTIPLE = "ScoreBonusMultiple";
    public const string kSFX_SCORE_COIN = "ScoreCoin";
    public const string kSFX_QUICK_LEVEL_BONUS_AWARDED = "QuickLevelBonusAwarded";
    public const string kSFX_ACHIEVEMENT_AWARDED = "AchievementAwarded";
    public const string kSFX_ADDITIONAL_STAR_AWARDED = "AdditionalStarAwarded";
    public const string kSFX_CENTIGLYPH_AWARDED = "CentiglyphAwarded";

    // Level Over
    public const string kSFX_LEVEL_OVER_SUCCESS = "LevelOverSuccess";
    /// <summary>
    /// Level-over outcomes and the theme unlock each get their own sound key.
    /// </summary>
    public const string kSFX_LEVEL_OVER_FAIL = "LevelOverFail";
    public const string kSFX_NEW_THEME_UNLOCKED = "NewThemeUnlocked";
    
    // Enhanced Sound Effects
    public const string kSFX_CENTIPEDE_HIT = "CentipedHit";
    /// <summary>
    /// Enhanced effect keys; "CentipedHit" on the line above this one is the exact string the sound
    /// system will look up, so its spelling must match the asset name.
    /// </summary>
    public const string kSFX_CENTIPEDE_DIE = "CentipedeDie";
    public const string kSFX_BUGS_HIT = "BugsHit";
    public const string kSFX_BUGS_DIE = "BugsDie";
    public const string kSFX_BUGS_MUSHROOM_DROP = "BugsMushroomDrop";
    public const string kSFX_BUGS_POISONING_ACTION = "BugsPoisoningAction";
    public const string kSFX_BUGS_HITTING_PLAYER = "BugsHittingPlayer";
    public const string kSFX_CENTIPEDE_DESTROYING_MUSHROOM = "CentipedeDestroyingMushroom";
    public const string kSFX_MUSHROOM_DESTROY = "MushroomDestroy";
    // Loop Sound Effects
    public const string kSFX_DRAGONFLY_BUZZ = "DragonflyBuzz_LP";
    /// <summary>
    /// kSFX_SPIDER_MOVING holds "Spider", and GetBugStringName also returns this same constant for
    /// two bug types, so changing it changes that name as well.
    /// </summary>
    public const string kSFX_SPIDER_MOVING = "Spider";
    public const string kSFX_FLY_BUZZ = "FlyBuzz_LP";
    public const string kSFX_MOSQUITO_BUZZ = "MosquitoBuzz_LP";

    public const string kSFX_EATING_CRUNCH = "EatingCrunch";
    public const string kSFX_EGG_HATCH = "EggHatch";
    public const string kSFX_FIREWORKS_AT_END_OF_LEVEL = "LevelEnd_Fireworks";
    
    // Music
    public const string kMUSIC_MAIN_MENU = "centipede_front_end";
    /// <summary>
    /// One music track per level kind (aerial, ground, underground) plus the store and the main
    /// menu.
    /// </summary>
    public const string kMUSIC_INGAME_AERIAL_LEVEL = "centipede_aerial_lvl";
    public const string kMUSIC_INGAME_GROUND_LEVEL = "centipede_ground_lvl";
    public const string kMUSIC_INGAME_UNDERGROUND_LEVEL = "centipede_underground_lvl";
    public const string kMUSIC_INGAME_STORE_LEVEL = "centipede_store";

    private const int kPersonalDLGnomeroPrice = 0;
    private const int kPersonalDLCentiglyphPrice = 8;
    
    private const int kFireSpewerGnomeroPrice = 0;
    private const int kFireSpewerCentiglyphPrice = 4;

    /// <summary>
    /// Shared timing constant; only the value is defined here.
    /// </summary>
    public const float kGnomerosAnimTime      = 1.2f;

    /// <summary>
    /// Threshold and scale factor kept side by side; being const, both are baked into every caller
    /// at compile time.
    /// </summary>
    public const int   kFastScoreThreshold      = 100;
    public const float kFastScoreScaleDownFactor= 0.75f;
    /// <summary>
    /// Highest weapon level. It matches the five entries of each iUpgradeLevelText array and the
    /// top weapon amount (5) in sItemsForXP.
    /// </summary>
    public const int kWeaponHighestLevel = 5;
    
    //sound loop state field
    public enum E_SOUND_STATE
    {
        /// <summary>
        /// E_DONT_LOOP is 0 and E_LOOP is 1 by declaration order.
        /// </summary>
        E_DONT_LOOP,
        E_LOOP,
    }
    
    /// <summary>
    /// Shared render background texture; it starts null and stays null until some code assigns it.
    /// </summary>
    public static Texture2D sGameRenderBackground = null;
    /// <summary>
    /// Global flag, false by default.
    /// </summary>
    public static bool IsTestLevel = false;
    
    // The GUI String starts with XP Level 2!
    //level , threshld , type of reward, amount of reward/missionid, itemid of reward, name of item
    public static ItemForXP[] sItemsForXP = {
        // This is for level 1
        new ItemForXP(1, 250, E_ITEM_TYPE.WEAPON, 1, 17, "Bomb"), // any number greater than 0 will be enough
        new ItemForXP(1, 250, E_ITEM_TYPE.MONEY, 100),
                
        // This is for level 2
        new ItemForXP(2, 750, E_ITEM_TYPE.WEAPON, 1, 9, "Mercury Fly Trap"),
        new ItemForXP(2, 750, E_ITEM_TYPE.MONEY, 100),
        
        // This is for level 3
        new ItemForXP(3, 1500, E_ITEM_TYPE.WEAPON, 1, 13, "Volatile"),
        new ItemForXP(3, 1500, E_ITEM_TYPE.MONEY, 100),
        
        // This is for level 4
        new ItemForXP(4, 2000, E_ITEM_TYPE.WEAPON, 1, 7, "Slow Time"),
        new ItemForXP(4, 2000, E_ITEM_TYPE.MONEY, 100),
        
        // This is for level 5
        new ItemForXP(5, 3000, E_ITEM_TYPE.WEAPON, 1, 14, "Splitter"),
        new ItemForXP(5, 3000, E_ITEM_TYPE.MONEY, 100),
        new ItemForXP(5, 3000, E_ITEM_TYPE.MISSION, 2, 1), // mission api_name:win10mushroom_gold_env2
        
        // This is for level 6
        new ItemForXP(6, 4000, E_ITEM_TYPE.WEAPON, 1, 20, "Shield"),
        new ItemForXP(6, 4000, E_ITEM_TYPE.MONEY, 100),
        
        // This is for level 7
        new ItemForXP(7, 5000, E_ITEM_TYPE.MONEY, 200),
        new ItemForXP(7, 5000, E_ITEM_TYPE.WEAPON, 2, 17, "Bomb"),

        // This is for level 8
        new ItemForXP(8, 7500, E_ITEM_TYPE.WEAPON, 2, 9, "Mercury Fly Trap"),
        new ItemForXP(8, 7500, E_ITEM_TYPE.MONEY, 200),

        // This is for level 9
        new ItemForXP(9, 12500, E_ITEM_TYPE.WEAPON, 2, 13, "Volatile"),
        new ItemForXP(9, 12500, E_ITEM_TYPE.WEAPON, 2, 7, "Slow Time"),
        new ItemForXP(9, 12500, E_ITEM_TYPE.MONEY, 200),

        // This is for level 10
        new ItemForXP(10, 15000, E_ITEM_TYPE.WEAPON, 2, 14, "Splitter"),
        new ItemForXP(10, 15000, E_ITEM_TYPE.WEAPON, 2, 20, "Shield"),
        new ItemForXP(10, 15000, E_ITEM_TYPE.MONEY, 300),

        // This is for level 11
        new ItemForXP(11, 22500, E_ITEM_TYPE.WEAPON, 3, 17, "Bomb"),
        new ItemForXP(11, 22500, E_ITEM_TYPE.WEAPON, 3, 9, "Mercury Fly Trap"),
        new ItemForXP(11, 22500, E_ITEM_TYPE.MONEY, 300),

        // This is for level 12
        new ItemForXP(12, 30000, E_ITEM_TYPE.WEAPON, 3, 13, "Volatile"),
        new ItemForXP(12, 30000, E_ITEM_TYPE.WEAPON, 3, 7, "Slow Time"),
        new ItemForXP(12, 30000, E_ITEM_TYPE.MONEY, 300),

        // This is for level 13
        new ItemForXP(13, 40000, E_ITEM_TYPE.WEAPON, 3, 14, "Splitter"),
        new ItemForXP(13, 40000, E_ITEM_TYPE.WEAPON, 3, 20, "Shield"),
        new ItemForXP(13, 40000, E_ITEM_TYPE.MONEY, 400),

        // This is for level 14
        new ItemForXP(14, 50000, E_ITEM_TYPE.WEAPON, 4, 17, "Bomb"),
        new ItemForXP(14, 50000, E_ITEM_TYPE.WEAPON, 4, 9, "Mercury Fly Trap"),
        new ItemForXP(14, 50000, E_ITEM_TYPE.MONEY, 400),

        // This is for level 15
        new ItemForXP(15, 60000, E_ITEM_TYPE.WEAPON, 4, 13, "Volatile"),
        new ItemForXP(15, 60000, E_ITEM_TYPE.MONEY, 400),

        // This is for level 16
        new ItemForXP(16, 70000, E_ITEM_TYPE.WEAPON, 4, 7, "Slow Time"),
        new ItemForXP(16, 70000, E_ITEM_TYPE.WEAPON, 4, 14, "Splitter"),
        new ItemForXP(16, 70000, E_ITEM_TYPE.MONEY, 400),

        // This is for level 17
        new ItemForXP(17, 80000, E_ITEM_TYPE.WEAPON, 4, 20, "Shield"),
        new ItemForXP(17, 80000, E_ITEM_TYPE.MONEY, kGeneralMissionUnlockCost),

        // This is for level 18
        new ItemForXP(18, 95000, E_ITEM_TYPE.WEAPON, 5, 17, "Bomb"),
        new ItemForXP(18, 95000, E_ITEM_TYPE.WEAPON, 5, 9, "Mercury Fly Trap"),
        new ItemForXP(18, 95000, E_ITEM_TYPE.MONEY, kGeneralMissionUnlockCost),

        // This is for level 19
        new ItemForXP(19, 110000, E_ITEM_TYPE.WEAPON, 5, 13, "Volatile"),
        new ItemForXP(19, 110000, E_ITEM_TYPE.MONEY, kGeneralMissionUnlockCost),

        // This is for level 20
        new ItemForXP(20, 140000, E_ITEM_TYPE.WEAPON, 5, 7, "Slow Time"),
        new ItemForXP(20, 140000, E_ITEM_TYPE.WEAPON, 5, 14, "Splitter"),
        new ItemForXP(20, 140000, E_ITEM_TYPE.WEAPON, 5, 20, "Shield"),
        new ItemForXP(20, 140000, E_ITEM_TYPE.MONEY, 750),
        new ItemForXP(20, 140000, E_ITEM_TYPE.MISSION, 3, 1), // mission api_name:flea_env3

        // This is for level 21, xp of 140001 ~ inf.
        new ItemForXP(kTOTAL_NUMBER_OF_GADGETS, int.MaxValue, E_ITEM_TYPE.MONEY, 1), // this is infinity every time someone advance a level
    };
    
    
    // This is the maximum number of tail can reside within a line.
    public static int MOST_RIGHT_COLUMN_ON_SCREEN = 26;
    /// <summary>
    /// With MOST_RIGHT_COLUMN_ON_SCREEN (26), this bounds the playable columns between 6 and 26.
    /// MOST_TOP_COLUMN_ON_SCREEN equals the second value of mMapSize (50), and 26 lies inside its
    /// first value (30).
    /// </summary>
    public static int MOST_LEFT_COLUMN_ON_SCREEN = 6;
    public static int MOST_TOP_COLUMN_ON_SCREEN = 50;
        
    /// <summary>
    /// Map size shared by all readers; as a static field holding a GridPoint2D, it can be replaced
    /// at runtime.
    /// </summary>
    public static GridPoint2D mMapSize = new GridPoint2D(30, 50);
    
    /// <summary>
    /// Six weapon ids stored as plain ints, so readers compare against (int) casts of
    /// E_WEAPON_TYPES; the count matches kMAX_NUMBER_OF_WEAPONS_TO_SHOW_ON_HUD.
    /// </summary>
    public static int[] kAvailableWeapons = { (int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK,
                                              (int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP,
                                              (int)E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY,
                                              (int)E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER,
                                              (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB,
                                              (int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE,
    }; 
    
    /// <summary>
    /// Four weapon ids as ints; the clock, flytrap and grenade bomb appear both here and in
    /// kAvailableWeapons.
    /// </summary>
    public static int[] kNonAerialWeapons = { (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB,
                                              (int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER,
                                              (int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK,
                                              (int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP, 
    };

    /// <summary>
    /// Shared end-of-level snapshot. SetIngameEndingStatistics copies game state into it, and the
    /// achievement and kill helpers create its two dictionaries the first time they add to them.
    /// </summary>
    public static EndLevelStatistics skEndLevelStatistics;
    /// <summary>
    /// Shared selection state, read and written from outside this class.
    /// </summary>
    public static int mCurrentlySelectedWeapons;
    /// <summary>
    /// Four flags, one per active weapon slot; every slot starts false.
    /// </summary>
    public static bool[] mCurrentActiveWeaponsArray = new bool[4];

    /// <summary>
    /// Starting debug level and the minimum level, both static so they can be changed at runtime.
    /// </summary>
    public static E_DEBUG_LEVEL DEBUG_LEVEL = E_DEBUG_LEVEL.E_DEBUG_PANIC;
    public static E_DEBUG_LEVEL MINIMUM_DEBUG_LEVEL = E_DEBUG_LEVEL.E_DEBUG_ERROR;

    /// <summary>
    /// Static description of one weapon. Instances are built while CommonData initializes, so the
    /// constructor only stores resource ids; the name and description are fetched from
    /// ResourceManager on first property read and cached in the fields below.
    /// </summary>
    public class WeaponInfo
    {
        public int weaponid;
        /// <summary>
        /// Name cache, filled by the first sWeaponName read; _bWeaponNameInitialed records that the
        /// fetch happened.
        /// </summary>
        private string _sWeaponName = string.Empty;
        private string _sWeaponDescription = string.Empty;
        /// <summary>
        /// The flags, not the string contents, decide whether a fetch is needed, so an empty
        /// localized string is still fetched only once.
        /// </summary>
        private bool _bWeaponNameInitialed;
        private bool _bWeaponDescriptionInitialed;
        /// <summary>
        /// Ammo given at first. The gnome beam turret entry is the one row of kWEAPONInfos that
        /// starts with 0.
        /// </summary>
        public int defaultNumberOfAmmo;
        /// <summary>
        /// Ammo added per increment, returned by GetIncrementalAmmoValue.
        /// </summary>
        public int defaultIncrementalOfAmmo;

        /// <summary>
        /// Indexed by E_WEAPON_BUTTON_STATE: idle, pressed, disabled, placeholder. Some entries
        /// hold string.Empty as the placeholder.
        /// </summary>
        public string[] sWeaponTextures;
        /// <summary>
        /// Five resource ids, one per upgrade level; GetWeaponUpgradeTextForLevel reads entry L-1
        /// for level L.
        /// </summary>
        public RESOURCE_IDS[] iUpgradeLevelText;

        /// <summary>
        /// -1 marks "relies on no weapon"; the constructor sets -1 for every weapon.
        /// </summary>
        public int relyOnWeapon;
        /// <summary>
        /// Empty means "not yet resolved" to sNameItOnce; sWeaponName also writes this field when
        /// it first loads the name.
        /// </summary>
        private string _sNameItOnce;//For some weapon, like Mini_Me, it's text name depends on the lvl of it.
        /// <summary>
        /// One slot per E_SPECIAL_ITEM value; -1 means no child weapon.
        /// </summary>
        public int[] childWeapon;
        public E_TOUCH_BEHAVIOUR eTouchBehaviour;
        /// <summary>
        /// Resource id of the display name; eNameItOnceId starts as a copy of it.
        /// </summary>
        public RESOURCE_IDS eNameId; 

        public RESOURCE_IDS   eNameItOnceId;
        public RESOURCE_IDS   eDescriptId;
        /// <summary>
        /// Stores ids, ammo counts, texture paths and touch behaviour without touching
        /// ResourceManager, then applies per-weapon special cases. For the grenade bomb the passed
        /// description id is replaced, so kWEAPONInfos' grenade entry and kGRENADERSWeaponInfo both
        /// end up with IDS_PERSONAL_DEFENSE_LAUNCHER_DESC as their description id.
        /// </summary>
        public WeaponInfo(int _weaponid, RESOURCE_IDS _nameID, int _defaultNumberOfAmmo, int _defaultIncrementalOfAmmo,      
            string[] _texturePath, RESOURCE_IDS [] _levelText, RESOURCE_IDS _weaponDescriptionID, E_TOUCH_BEHAVIOUR _behaviour)
        {
            weaponid = _weaponid;
            _sWeaponName = string.Empty;
            _sWeaponDescription = string.Empty;
            _bWeaponNameInitialed    = false;
            _bWeaponDescriptionInitialed = false;
            eNameId = _nameID;
            eNameItOnceId = _nameID;
            eDescriptId=_weaponDescriptionID;
            defaultNumberOfAmmo      = _defaultNumberOfAmmo;
            defaultIncrementalOfAmmo = _defaultIncrementalOfAmmo;
            sWeaponTextures          = _texturePath;
            iUpgradeLevelText        = _levelText;
            eTouchBehaviour          = _behaviour;
         
            relyOnWeapon    = -1;//Only specific weapon need init this value valid.
            _sNameItOnce = string.Empty;
            // The array is sized from E_SPECIAL_ITEM_NUM and every slot is filled with -1 before
            // any weapon-specific slot is set.
            childWeapon = new int[(int)E_SPECIAL_ITEM.E_SPECIAL_ITEM_NUM];
            for(int i=0; i<(int)E_SPECIAL_ITEM.E_SPECIAL_ITEM_NUM; i++)
            {
                childWeapon[i]=-1;
            }

            // Grenade bomb special case: it swaps the description id and links the fire tosser
            // into the E_SPECIAL_GRENADE_RS child slot. The match is on weaponid, so any
            // WeaponInfo built with the grenade bomb id takes this branch.
            if((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB == weaponid)
            {
                eNameItOnceId = RESOURCE_IDS.IDS_PERSONAL_DEFENSE_LAUNCHER;
                eDescriptId = RESOURCE_IDS.IDS_PERSONAL_DEFENSE_LAUNCHER_DESC;
                childWeapon[(int)E_SPECIAL_ITEM.E_SPECIAL_GRENADE_RS] = (int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER;
            }
            // The fire spewer's eNameItOnceId is set here, before SetSpecialItemBought runs.
            if((int)E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER == weaponid)
            {
                eNameItOnceId = RESOURCE_IDS.IDS_FIRE_SPEWER; 
            }
            // SetSpecialItemBought copies eNameId back into eNameItOnceId, so once the constructor
            // returns, eNameItOnceId equals eNameId for every weapon, whatever the branches above
            // assigned.
            SetSpecialItemBought();
        }

        /// <summary>
        /// First read fetches the name for eNameId, stores it in both _sWeaponName and
        /// _sNameItOnce, then sets the flag; every later read returns the cached string even if
        /// ResourceManager would now return something else.
        /// </summary>
        public string sWeaponName
        {
            get{
                if(!_bWeaponNameInitialed)
                {
                    _sWeaponName = ResourceManager.Instance.GetString(eNameId);
                    _sNameItOnce = _sWeaponName;
                    _bWeaponNameInitialed = true;
                }
                return _sWeaponName;
            }
        }

        /// <summary>
        /// Same lazy pattern for the description, keyed by eDescriptId, which the constructor may
        /// have replaced for the grenade bomb.
        /// </summary>
        public string sWeaponDescription 
        {
            get {
                if(!_bWeaponDescriptionInitialed)
                {
                    _sWeaponDescription = ResourceManager.Instance.GetString(eDescriptId);
                    _bWeaponDescriptionInitialed = true;
                }
                return _sWeaponDescription; 
            }
        }

        /// <summary>
        /// Reloads only while the cache is empty. If sWeaponName was read first, this returns that
        /// same string without a fetch; if the fetched string is empty, each read fetches again.
        /// </summary>
        public string sNameItOnce
        {
            get{
                if(_sNameItOnce.Length <= 0)
                {
                    _sNameItOnce = ResourceManager.Instance.GetString(eNameItOnceId);
                }
                return _sNameItOnce;
            }
        }
        
        /// <summary>
        /// Copies eNameId into eNameItOnceId and always returns true. It does not clear
        /// _sNameItOnce, so a name already cached stays in use until that field is emptied.
        /// </summary>
        public bool SetSpecialItemBought()
        {
            eNameItOnceId = eNameId;
            return true;
        }
    }

    /// <summary>
    /// Store item description with lazily fetched name and description. Because this is a struct,
    /// the cache lives only in the copy whose getter ran; a value unboxed again from a Hashtable
    /// starts uncached and fetches again.
    /// </summary>
    public struct ExtraStoreItemInfo
    {//Which consist the extra store item and the kill count item.
        public int itemType;
        private string _itemName;
        private RESOURCE_IDS _itemNameId;
        private bool _bItemNameInitialized;
        public int iGnomeros;
        public float iRealMoney;
        private string _sItemDesp;
        private RESOURCE_IDS _ItemDespId;
        private bool _bItemDescInitialized;
        public string sTextureResourcePath;
        public string sExtraString;

        /// <summary>
        /// Stores ids and prices without fetching strings. sExtraString is "X2" only when itemType
        /// equals E_EXTRA_STORE_ITEM_FIRST; every other item gets an empty string.
        /// </summary>
        public ExtraStoreItemInfo(int _itemType, RESOURCE_IDS _itemNameId, int _gnomeros, float _realMoney, RESOURCE_IDS _itemdespId,string _resourcePath)
        {
            itemType = _itemType;
            _bItemNameInitialized = false;
            _itemName = string.Empty;
            this._itemNameId = _itemNameId;
            sExtraString = string.Empty;
            if((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_FIRST == itemType)
            {
                sExtraString = "X2";
            }
            iGnomeros = _gnomeros;
            iRealMoney = _realMoney;
            _bItemDescInitialized = false;
            _sItemDesp = string.Empty;
            _ItemDespId = _itemdespId;
            sTextureResourcePath = _resourcePath;            
        }

        /// <summary>
        /// The first read on a given copy fetches the name for _itemNameId and sets the flag.
        /// </summary>
        public string itemName
        {
            get{
                if(false == _bItemNameInitialized)
                {
                    _itemName = ResourceManager.Instance.GetString(_itemNameId);
                    _bItemNameInitialized = true;
                }
                return _itemName;
            }
        }

        /// <summary>
        /// Same pattern for the description, keyed by _ItemDespId.
        /// </summary>
        public string sItemDesp
        {
            get{
                if(false == _bItemDescInitialized)
                {
                    _sItemDesp = ResourceManager.Instance.GetString(_ItemDespId);
                    _bItemDescInitialized = true;
                }
                return _sItemDesp;
            }
        }
    }


    /// <summary>
    /// One purchasable product: type, transaction kind, identifier, title and description string
    /// ids, price and granted gnomeros. Like the other info structs, its string caches live in
    /// whichever copy was read.
    /// </summary>
    public struct AppStoreItemInfo
    {
    #region Hiding blocks
        public int itemType;
        private int miItemName;
        private string _msItemName;
        public int iGnomeros;
        public float mfRealMoney;
        public int _msItemDespStringId;
        public string _msItemDesp;
        public string sTextureResourcePath;
        public string msIdentifier;
        public string currencySymbol;
        public E_IAP_TRANSACTION_TYPE meTransactionType;

        /// <summary>
        /// Casts the category int to E_IAP_TRANSACTION_TYPE and stores no strings yet, except empty
        /// caches and an empty currency symbol.
        /// </summary>
        public AppStoreItemInfo(
            int _itemType, 
            int _itemIAPCategory,
            string identifier,
            int _titleStringId, 
            int _despStringId,
            float _realMoney, 
            int _gnomeros,                       
            string _resourcePath)
        {
            itemType            = _itemType;
            mfRealMoney         = _realMoney;
            miItemName         = _titleStringId;
            _msItemName         = string.Empty;
            meTransactionType   = (E_IAP_TRANSACTION_TYPE)_itemIAPCategory;
            // Negative or zero gnomeros become 0; for example, -5 is stored as 0 and 2000 is kept.
            if(_gnomeros > 0)
            {
                iGnomeros            = _gnomeros;
            }
            else
            {
                iGnomeros = 0;
            }
            _msItemDespStringId = _despStringId;
            _msItemDesp         = string.Empty;
            sTextureResourcePath= _resourcePath; 
            msIdentifier        = identifier;
            // Starts empty; being a public field, it can be set later on any copy.
            currencySymbol      = string.Empty;
        }

        /// <summary>
        /// Refetches when the cache is empty or holds exactly "Retrieving...", so that text counts
        /// as a not-yet-loaded state. The id is an int here, passed straight to GetString.
        /// </summary>
        public string msItemName
        {
            get{
                if(_msItemName.Length <= 0 || _msItemName == "Retrieving...")
                {
                    _msItemName = ResourceManager.Instance.GetString(miItemName);
                }
                return _msItemName;
            }
        }
        /// <summary>
        /// The getter lazily loads from _msItemDespStringId, cast to RESOURCE_IDS, when the cache
        /// is empty.
        /// </summary>
        public string msItemDesp
        {
            get {
                if(_msItemDesp.Length <= 0)
                {
                    _msItemDesp = ResourceManager.Instance.GetString((RESOURCE_IDS)_msItemDespStringId);
                }
                return _msItemDesp;
            }
            // Stores a description directly; setting an empty string makes the next read load from
            // the resource id again.
            set {
                _msItemDesp = value;
            }
        }

        /// <summary>
        /// Adds a remaining-missions note for the two multiplier products and returns an empty
        /// string for all other products or when no missions remain.
        /// </summary>
        public string GetAdditionalTextIfAny()
        {
            if( E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_XP_MULTIPIER == meTransactionType )
            {
                if(0 >= AutoSaveManager.Instance.GetXPMultiplierMissionLeft())
                {
                    return string.Empty;
                }

                // The count is read again for formatting; with 3 missions left this yields a line
                // break followed by "(Still active for 3 more missions)".
                return string.Format("\n(Still active for {0} more missions)", AutoSaveManager.Instance.GetXPMultiplierMissionLeft());
            }
            else if( E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_COIN_MULTIPIER == meTransactionType )
            {
                // Zero or a negative count means the coin multiplier is not active, so no note is
                // shown.
                if(0 >= AutoSaveManager.Instance.GetCoinMultiplierMissionLeft())
                {
                    return string.Empty;
                }

                return string.Format("\n(Still active for {0} more missions)", AutoSaveManager.Instance.GetCoinMultiplierMissionLeft());
            }
            else 
            {
                return string.Empty;
            }
        }
        #endregion
    }

    /// <summary>
    /// Parallel to TileType: 43 names in the same order as the 43 tile values, and NUM_OF_TILE_TYPE
    /// is 43, so (int)TileType.X indexes this array. Adding a tile means inserting its name and its
    /// enum value at matching positions.
    /// </summary>
    public static string[] textureName = {
        "tile-med-orange",
        "tile-med-green",
        "tile-med-yellow",
        "tile-med-yellowgreen",
        "tile-med-dirt-a",
        "tile-med-dirt-b",   
        "tile-med-bluegreen", 
        "tile-med-aqua",
        "tile-med-tar",
        "tile-med-forestgreen",
        "tile-med-forestyellow",
        "tile-med-forestyellowgreen",        
        "tile-med-forestbluegreen",       
        "tile-med-forestaqua",
        "tile-med-forestclay-a", 
        "tile-med-forestclay-b",
        "tile-med-water",
        "tile-med-lightdirt-a",
        "tile-med-lightdirt-b",
        "tile-med-temple-a",
        "tile-med-temple-b",
        "tile-med-templefloor",
        "tile-small-orange",
        "tile-small-green",
        "tile-small-yellow",
        "tile-small-yellowgreen",
        "tile-big-yellowgreen", 
        "tile-big-dirt-a", 
        "tile-big-dirt-b",
        "tile-big-dirt-c", 
        "tile-big-dirt-d",
        "tile-big-forest",
        "tile-big-rockgarden",
        "tile-big-sundial",
        "tile-big-temple",
        "tile-small-dirt-a",
        "tile-small-lightdirt-a",
        "tile-small-lightdirt_b",
        "tile-small-forestgreen",
        "tile-small-forestyellow",
        "tile-small-forestyellowgreen",
        "tile-undergound-hole-in",
        "tile-undergound-hole-out",
    };
    
    //This is the enum value that indicate all layers.
    public enum LAYERS {
        /// <summary>
        /// Explicit numbers with gaps (14 and 16 to 19 are unused), so these values are fixed ids
        /// rather than positions.
        /// </summary>
        LAYER_INACTIVE          = 0,
        LAYER_GNOME             = 8,
        LAYER_ENEMY             = 9,
        LAYER_OBSTACLE          = 10,
        LAYER_PROJECTILE        = 11,
        LAYER_GEOMETRY          = 12,
        LAYER_CASTINGGROUND     = 13,
        LAYER_UIELEMENT         = 15,
        LAYER_LIGHTMAP          = 20,
        LAYER_LAYOUTMARKER      = 21,
    }
    
    /// <summary>
    /// Parallel to ENTITY_TAGS: 12 values in the same order as its 12 strings ("enemy" through
    /// "ladybug"), so (int)TAGS.X indexes the tag string, and NUMBER_OF_TAGS equals 12. Both lists
    /// must change together.
    /// </summary>
    public enum TAGS
    {
        TAG_ENEMY = 0,
        TAG_GROUND,
        TAG_MUSHROOM,
        TAG_BOUNDARY,
        TAG_CENTIPEDE,
        TAG_PROJECTILE,
        TAG_PLAYER,
        TAG_STATICOBJECT,
        TAG_TURRENT,
        TAG_DESTRUCTABLE_OBJECT,
        TAG_SPIDER_WEB,
        TAG_LADYBUG,
        NUMBER_OF_TAGS,
    }

    /// <summary>
    /// The TouchMode property stores these values as an int; kGNOME_TOUCH_MODE (0) and
    /// kHUD_TOUCH_MODE (1) repeat the first two values.
    /// </summary>
    public enum TOUCH_MODE
    {
        TOUCH_MODE_GNOME = 0,
        TOUCH_MODE_HUD = 1,
        TOUCH_MODE_FREE = 2,
    }

    /// <summary>
    /// Order must match textureName entry for entry; TILE_MED_ORANGE starts at 0 so each value is
    /// an array index.
    /// </summary>
    public enum TileType              // Ret-conned so I can index into the array sanely!
    {
        TILE_MED_ORANGE = 0,
        TILE_MED_GREEN,
        TILE_MED_YELLOW,
        TILE_MED_YELLOWGREEN,
        TILE_MED_DIRT_A,
        TILE_MED_DIRT_B,
        TILE_MED_BLUEGREEN,
        TILE_MED_AQUA,
        TILE_MED_TAR,
        TILE_MED_FOREST_GREEN,
        TILE_MED_FOREST_YELLOW,
        TILE_MED_FOREST_YELLOWGREEN,        
        TILE_MED_FOREST_BLUEGREEN,       
        TILE_MED_FOREST_AQUA,
        TILE_MED_FOREST_CLAY_A, 
        TILE_MED_FOREST_CLAY_B,
        TILE_MED_WATER,
        TILE_MED_LIGHTDIRT_A,
        TILE_MED_LIGHTDIRT_B,
        TILE_MED_TEMPLE_A,
        TILE_MED_TEMPLE_B,
        TILE_MED_TEMPLEFLOOR,
        TILE_SMALL_ORANGE,
        TILE_SMALL_GREEN,
        TILE_SMALL_YELLOW,
        TILE_SMALL_YELLOWGREEN,
        TILE_BIG_YELLOWGREEN, 
        TILE_BIG_DIRT_A, 
        TILE_BIG_DIRT_B,
        TILE_BIG_DIRT_C, 
        TILE_BIG_DIRT_D,
        TILE_BIG_FOREST,
        TILE_BIG_ROCKGARDEN,
        TILE_BIG_SUNDIAL,
        TILE_BIG_TEMPLE,
        TILE_SMALL_DIRT_A,
        TILE_SMALL_LIGHTDIRT_A,
        TILE_SMALL_LIGHTDIRT_B,
        TILE_SMALL_FOREST_GREEN,
        TILE_SMALL_FOREST_YELLOW,
        TILE_SMALL_FOREST_YELLOWGREEN,
        TILE_UNDERGROUND_HOLE_IN,
        TILE_UNDERGROUND_HOLE_OUT,
        NUM_OF_TILE_TYPE,                // must always be last!   if we change and add more tiles, that will extend this number
    }

    /// <summary>
    /// Global runtime flags; they are static fields, so any code can change them during play.
    /// </summary>
    public static bool mGamePaused = false;
    public static bool sForceNotDie = false;
    public static bool mIsGodMode = false;
    /// <summary>
    /// Four flags declared together; only mShowDesignControls starts true.
    /// </summary>
    public static bool mShowDesignControls = true, mInfiniteAmmo = false, mPeacefulMe = false, mSlowEverything = false;

    public static bool kbShowGnomeSelection= false;

    /// <summary>
    /// Scene names used as plain strings; renaming a scene means changing the string here.
    /// </summary>
    public static string ksGooglePlayDownloaderScene   = "GooglePlayDownloader";
    //Scene name
    public static string ksMainMenuScene               = "CentipedeMainFE";
    /// <summary>
    /// Static rather than const, so these names can be reassigned at runtime.
    /// </summary>
    public static string ksLevelSummaryScene           = "CentipedeLevelSummary";
    public static string ksEmptyLevelLoadingScene      = "CentipedeLevelLoadingEmpty";

    /// <summary>
    /// Scene types passed to LevelLoadFade.FadeAndLoadLevel: a level, the main menu, the level
    /// summary, or the same level again.
    /// </summary>
    public const int kiSceneTypeNormalLevel            = 0;
    /// <summary>
    /// The values 0 to 3 are distinct; code comparing scene types must use these constants instead
    /// of raw numbers.
    /// </summary>
    public const int kiSceneTypeMainMenu               = 1;
    public const int kiSceneTypeEndOfLevelStatistics   = 2;
    public const int kiSceneTypeRetrySameLevel         = 3;

    /// <summary>
    /// Starting mushroom health of 3; static, so it can be changed at runtime.
    /// </summary>
    public static int kMushroomInitialHealth = 3;
    public static int kMushroomRehealScore   = 1;//1 times of full health will gain 1 star    
    /// <summary>
    /// Static tuning values, changeable at runtime, unlike the const fields.
    /// </summary>
    public static float kExtraHeaderInterval     = 8.0f;
    public static float kMiniMeTurrentBulletDelays = 0.2f;

    /// <summary>
    /// Opt-in starts true and the first-time flag starts false until some code sets them.
    /// </summary>
    public static bool sbPlayerOptIn        = true;
    public static bool sbFirstTimeIntoThisGame = false;

    public static string[] ENTITY_TAGS  = {
        "enemy",        // Grid Enemy
        "ground",       // DevMap
        "mushroom",     // Mushroom
        "boundary",    
        "centipede",    // Body parts of Centipede
        "projectile",   // Projectile (this include rocket and gnome attack)
        "Player",
        "static",   

        "turrent",
        "destructable",
        "spiderweb",
        "ladybug",
    };
    //We move the shot to the centre of the capsule.
    public static float kGnomeOffsetY = 60.0f;
    /// <summary>
    /// Declared before kPlayerZoneBoundary on purpose: static initializers run in textual order, so
    /// moving this below would make the boundary read 0 and lose the 60-unit offset.
    /// </summary>
    public static float kRELATIVE_DRAG_ICON_POSITION = 60.0f;	
    public static float kRELATIVE_DRAG_ICON_POSITION_FOR_IPHONE = 90.0f;		
    /// <summary>
    /// 380.34433 + 60 = 440.34433 in the 1024-high layout space.
    /// </summary>
    public static float kPlayerZoneBoundary     = 380.34433f + kRELATIVE_DRAG_ICON_POSITION;
    /// <summary>
    /// (1024 - 440.34433) / 3 = 194.55189, a third of the area above the player zone.
    /// </summary>
    public static float kThirdHeight            = (kSCREEN_HEIGHT - kPlayerZoneBoundary) / 3.0f;
    /// <summary>
    /// 440.34433 + 194.55189 = 634.89622.
    /// </summary>
    public static float kNearThirdBoundary      = kPlayerZoneBoundary + kThirdHeight;
    /// <summary>
    /// 634.89622 + 194.55189 = 829.44811; the three thirds together end at 1024.
    /// </summary>
    public static float kMiddleThirdBoundary    = kNearThirdBoundary + kThirdHeight;
	
    /// <summary>
    /// Static switch for the in-game FPS display, off by default.
    /// </summary>
    public static bool kSHOW_INGAME_FPS         = false;

    //I will use the texture in the weapon directly completely next time.
    public const string kSTR_FILENAME_MINIME_TURRET_BUTTON_ONIDLE = "HUD/mini_me_turret_icon_on_idle";
    /// <summary>
    /// HUD texture paths come in sets of idle, pressed, disabled and placeholder, the same order as
    /// each WeaponInfo's sWeaponTextures array.
    /// </summary>
    public const string kSTR_FILENAME_MINIME_TURRET_BUTTON_ONPRESSED = "HUD/mini_me_turret_icon_on_pressed";
    public const string kSTR_FILENAME_MINIME_TURRET_BUTTON_ONDISABLED = "HUD/mini_me_turret_icon_on_disabled";
    public const string kSTR_FILENAME_MINIME_TURRET_PLACEHOLDER = "HUD/mini_me_turret_icon_placeholder";
    
    public const string kSTR_FILENAME_SEEDSAC_BUTTON_ONIDLE = "HUD/sac_icon_on_idle";
    public const string kSTR_FILENAME_SEEDSAC_BUTTON_ONPRESSED = "HUD/sac_icon_on_pressed";
    public const string kSTR_FILENAME_SEEDSAC_BUTTON_ONDISABLED = "HUD/sac_icon_on_disabled";
    public const string kSTR_FILENAME_SEEDSAC_PLACEHOLDER = "HUD/sac_icon_placeholder";
    
    public const string kSTR_FILENAME_GM_SUNFLOWER_BUTTON_ONIDLE = "HUD/gmsunflower_icon_on_idle";
    public const string kSTR_FILENAME_GM_SUNFLOWER_BUTTON_ONPRESSED = "HUD/gmsunflower_icon_on_pressed";
    public const string kSTR_FILENAME_GM_SUNFLOWER_BUTTON_ONDISABLED = "HUD/gmsunflower_icon_on_disabled";
    public const string kSTR_FILENAME_GM_SUNFLOWER_PLACEHOLDER = "HUD/gmsunflower_icon_placeholder";
    
    public const string kSTR_FILENAME_GM_SNAPDRAGON_BUTTON_ONIDLE = "HUD/gmsnapdragon_icon_on_idle";
    public const string kSTR_FILENAME_GM_SNAPDRAGON_BUTTON_ONPRESSED = "HUD/gmsnapdragon_icon_on_pressed";
    public const string kSTR_FILENAME_GM_SNAPDRAGON_BUTTON_ONDISABLED = "HUD/gmsnapdragon_icon_on_disabled";
    public const string kSTR_FILENAME_GM_SNAPDRAGON_PLACEHOLDER = "HUD/gmsnapdragon_icon_placeholder";
    
    public const string kSTR_FILENAME_GM_BRAMBLEPATCH_BUTTON_ONIDLE = "HUD/gmbramblepatch_icon_on_idle";
    public const string kSTR_FILENAME_GM_BRAMBLEPATCH_BUTTON_ONPRESSED = "HUD/gmbramblepatch_icon_on_pressed";
    public const string kSTR_FILENAME_GM_BRAMBLEPATCH_BUTTON_ONDISABLED = "HUD/gmbramblepatch_icon_on_disabled";
    public const string kSTR_FILENAME_GM_BRAMBLEPATCH_PLACEHOLDER  = "HUD/gmbramblepatch_icon_placeholder";
    
    public const string kSTR_FILENAME_SNOW_PP_BUTTON_ONIDLE = "HUD/snowpp_icon_on_idle";
    public const string kSTR_FILENAME_SNOW_PP_BUTTON_ONPRESSED = "HUD/snowpp_icon_on_pressed";
    public const string kSTR_FILENAME_SNOW_PP_BUTTON_ONDISABLED = "HUD/snowpp_icon_on_disabled";
    public const string kSTR_FILENAME_SNOW_PP_PLACEHOLDER = "HUD/snowpp_icon_placeholder";
    
    public const string kSTR_FILENAME_GNOMEBEAM_TURRET_BUTTON_ONIDLE = "HUD/gnomebeamturret_icon_on_idle";
    public const string kSTR_FILENAME_GNOMEBEAM_TURRET_BUTTON_ONPRESSED = "HUD/gnomebeamturret_icon_on_pressed";
    public const string kSTR_FILENAME_GNOMEBEAM_TURRET_BUTTON_ONDISABLED = "HUD/gnomebeamturret_icon_on_disabled";
    public const string kSTR_FILENAME_GNOMEBEAM_TURRET_PLACEHOLDER = "HUD/gnomebeamturret_icon_placeholder";
    
    public const string kSTR_FILENAME_CLOCK_NOT_WORK_BUTTON_ONIDLE = "HUD/clocknotwork_icon_on_idle";
    public const string kSTR_FILENAME_CLOCK_NOT_WORK_BUTTON_ONPRESSED = "HUD/clocknotwork_icon_on_pressed";
    public const string kSTR_FILENAME_CLOCK_NOT_WORK_BUTTON_ONDISABLED = "HUD/clocknotwork_icon_on_disabled";
    public const string kSTR_FILENAME_CLOCK_NOT_WORK_PLACEHOLDER = "HUD/clocknotwork_icon_placeholder";
    
    public const string kSTR_FILENAME_MAXI_ME_BUTTON_ONIDLE = "HUD/maxime_icon_on_idle";
    public const string kSTR_FILENAME_MAXI_ME_BUTTON_ONPRESSED = "HUD/maxime_icon_on_pressed";
    public const string kSTR_FILENAME_MAXI_ME_BUTTON_ONDISABLED = "HUD/maxime_icon_on_disabled";
    public const string kSTR_FILENAME_MAXI_ME_PLACEHOLDER = "HUD/maxime_icon_placeholder";
    
    public const string kSTR_FILENAME_MERCURY_FLYTRAP_BUTTON_ONIDLE = "HUD/mercuryflytrap_icon_on_idle";
    public const string kSTR_FILENAME_MERCURY_FLYTRAP_BUTTON_ONPRESSED = "HUD/mercuryflytrap_icon_on_pressed";
    public const string kSTR_FILENAME_MERCURY_FLYTRAP_BUTTON_ONDISABLED = "HUD/mercuryflytrap_icon_on_disabled";
    public const string kSTR_FILENAME_MERCURY_FLYTRAP_PLACEHOLDER = "HUD/mercuryflytrap_icon_placeholder";
    
    public const string kSTR_FILENAME_LADYBUG_DECOY_BUTTON_ONIDLE = "HUD/ladybugdecoy_icon_on_idle";
    public const string kSTR_FILENAME_LADYBUG_DECOY_BUTTON_ONPRESSED = "HUD/ladybugdecoy_icon_on_pressed";
    public const string kSTR_FILENAME_LADYBUG_DECOY_BUTTON_ONDISABLED = "HUD/ladybugdecoy_icon_on_disabled";
    public const string kSTR_FILENAME_LADYBUG_DECOY_PLACEHOLDER = "HUD/ladybugdecoy_icon_placeholder";
    
    public const string kSTR_FILENAME_MUSHROOM_MAN_BUTTON_ONIDLE = "HUD/mushroomman_icon_on_idle";
    public const string kSTR_FILENAME_MUSHROOM_MAN_BUTTON_ONPRESSED = "HUD/mushroomman_icon_on_pressed";
    public const string kSTR_FILENAME_MUSHROOM_MAN_BUTTON_ONDISABLED = "HUD/mushroomman_icon_on_disabled";
    public const string kSTR_FILENAME_MUSHROOM_MAN_PLACEHOLDER = "HUD/mushroomman_icon_placeholder";

    /// <summary>
    /// This set has no placeholder path; its kWEAPONInfos entry uses string.Empty in that slot.
    /// </summary>
    public const string kSTR_FILENAME_WELL_OILED_LOADER_BUTTON_ONIDLE = "HUD/well_oiled_loader_icon_on_idle";
    public const string kSTR_FILENAME_WELL_OILED_LOADER_BUTTON_ONPRESSED = "HUD/well_oiled_loader_icon_on_pressed";
    public const string kSTR_FILENAME_WELL_OILED_LOADER_BUTTON_ONDISABLED = "HUD/well_oiled_loader_icon_on_disabled";
    
    public const string kSTR_FILENAME_VOLATILE_POWER_SUPPLY_BUTTON_ONIDLE = "HUD/volatilepowersupply_icon_on_idle";
    public const string kSTR_FILENAME_VOLATILE_POWER_SUPPLY_BUTTON_ONPRESSED = "HUD/volatilepowersupply_icon_on_pressed";
    public const string kSTR_FILENAME_VOLATILE_POWER_SUPPLY_BUTTON_ONDISABLED = "HUD/volatilepowersupply_icon_on_disabled";
    
    public const string kSTR_FILENAME_BEAM_SPLITTER_BUTTON_ONIDLE = "HUD/beam_splitter_icon_on_idle";
    public const string kSTR_FILENAME_BEAM_SPLITTER_BUTTON_ONPRESSED = "HUD/beam_splitter_icon_on_pressed";
    public const string kSTR_FILENAME_BEAM_SPLITTER_BUTTON_ONDISABLED = "HUD/beam_splitter_icon_on_disabled";

    public const string kSTR_FILENAME_RUBBER_BULLETS_BUTTON_ONIDLE = "HUD/rubberbullets_icon_on_idle";
    public const string kSTR_FILENAME_RUBBER_BULLETS_BUTTON_ONPRESSED = "HUD/rubberbullets_icon_on_pressed";
    public const string kSTR_FILENAME_RUBBER_BULLETS_BUTTON_ONDISABLED = "HUD/rubberbullets_icon_on_disabled";
    
    /// <summary>
    /// Note the capital S in "fireSpewer"; the fire spewer entry in kWEAPONInfos uses separate
    /// lowercase literals instead of these constants.
    /// </summary>
    public const string kSTR_FILENAME_FIRE_SPEWER_BUTTON_ONIDLE = "HUD/fireSpewer_icon_on_idle";
    public const string kSTR_FILENAME_FIRE_SPEWER_BUTTON_ONPRESSED = "HUD/fireSpewer_icon_on_pressed";
    public const string kSTR_FILENAME_FIRE_SPEWER_BUTTON_ONDISABLED = "HUD/fireSpewer_icon_on_disabled";
    public const string kSTR_FILENAME_FIRE_SPEWER_PLACEHOLDER = "HUD/fireSpewer_icon_placeholder";

    public const string kSTR_FILENAME_FIRE_TOSSER_BUTTON_ONIDLE = "HUD/firetosser_icon_on_idle";
    public const string kSTR_FILENAME_FIRE_TOSSER_BUTTON_ONPRESSED = "HUD/firetosser_icon_on_pressed";
    public const string kSTR_FILENAME_FIRE_TOSSER_BUTTON_ONDISABLED = "HUD/firetosser_icon_on_disabled";
    public const string kSTR_FILENAME_FIRE_TOSSER_PLACEHOLDER = "HUD/firetosser_icon_placeholder";
    
    public const string kSTR_FILENAME_GRENADE_RS_BUTTON_ONIDLE = "HUD/grenade_rs_icon_on_idle";
    public const string kSTR_FILENAME_GRENADE_RS_BUTTON_ONPRESSED = "HUD/grenade_rs_icon_on_pressed";
    public const string kSTR_FILENAME_GRENADE_RS_BUTTON_ONDISABLED = "HUD/grenade_rs_icon_on_disabled";
    public const string kSTR_FILENAME_GRENADE_RS_PLACEHOLDER = "HUD/grenade_rs_icon_placeholder";
    
    public const string kSTR_FILENAME_GRENADE_BOMB_BUTTON_ONIDLE = "HUD/grenade_bomb_icon_on_idle";
    public const string kSTR_FILENAME_GRENADE_BOMB_BUTTON_ONPRESSED = "HUD/grenade_bomb_icon_on_pressed";
    public const string kSTR_FILENAME_GRENADE_BOMB_BUTTON_ONDISABLED = "HUD/grenade_bomb_icon_on_disabled";
    public const string kSTR_FILENAME_GRENADE_BOMB_PLACEHOLDER = "HUD/grenade_bomb_icon_placeholder";
    
    public const string kSTR_FILENAME_DDT_AIRSTRIKE_BUTTON_ONIDLE = "HUD/ddt_airstrike_icon_on_idle";
    public const string kSTR_FILENAME_DDT_AIRSTRIKE_BUTTON_ONPRESSED = "HUD/ddt_airstrike_icon_on_pressed";
    public const string kSTR_FILENAME_DDT_AIRSTRIKE_BUTTON_ONDISABLED = "HUD/ddt_airstrike_icon_on_disabled";
    public const string kSTR_FILENAME_DDT_AIRSTRIKE_PLACEHOLDER = "HUD/ddt_airstrike_icon_placeholder";
    
    public const string kSTR_FILENAME_PHEONIX_STONE_BUTTON_ONIDLE = "HUD/pheonixstone_icon_on_idle";
    public const string kSTR_FILENAME_PHEONIX_STONE_BUTTON_ONPRESSED = "HUD/pheonixstone_icon_on_pressed";
    public const string kSTR_FILENAME_PHEONIX_STONE_BUTTON_ONDISABLED = "HUD/pheonixstone_icon_on_disabled";
    public const string kSTR_FILENAME_PHEONIX_STONE_PLACEHOLDER = "HUD/pheonixstone_icon_placeholder";

    // Gravity field used in wave label.
    public const float kGRAVITY_CONSTANT = 9.81f;

    /// <summary>
    /// Equals the six entries of kAvailableWeapons.
    /// </summary>
    public const int kMAX_NUMBER_OF_WEAPONS_TO_SHOW_ON_HUD = 6;
    /// <summary>
    /// 21 matches the number of entries in kWEAPONInfos. The same value is the level field of the
    /// final sItemsForXP row and a boxed int key in aBugKillScore and aBugKillExp.
    /// </summary>
    public const int kTOTAL_NUMBER_OF_GADGETS = 21;

    /// <summary>
    /// Same numbers as TOUCH_MODE_GNOME and TOUCH_MODE_HUD.
    /// </summary>
    public const int kGNOME_TOUCH_MODE = 0;
    public const int kHUD_TOUCH_MODE = 1;

    /// <summary>
    /// Layer ids run from 0 (lowest) to 5 (topmost).
    /// </summary>
    public const int kLAYERID_TOPMOST = 5;
    public const int kLAYERID_4 = 4;
    public const int kLAYERID_3 = 3;
    public const int kLAYERID_2 = 2;
    public const int kLAYERID_1 = 1;
    public const int kLAYERID_LOWEST = 0;

    /// <summary>
    /// Keys are boxed E_WEAPON_TYPES values, and Hashtable matches them by type as well as value,
    /// so lookups must use the enum; an int key finds nothing and yields null, which fails at the
    /// first member access after the cast. Each entry has four texture paths in idle, pressed,
    /// disabled and placeholder order and five upgrade texts, and every WeaponInfo here is built
    /// when CommonData initializes.
    /// </summary>
    public static Hashtable kWEAPONInfos = new Hashtable
    { 
        {E_WEAPON_TYPES.E_WEAPON_NORMAL, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_NORMAL, 
                RESOURCE_IDS.IDS_MINI_ME, 2, 2, 
                new string[] {
                    kSTR_FILENAME_MINIME_TURRET_BUTTON_ONIDLE,
                    kSTR_FILENAME_MINIME_TURRET_BUTTON_ONPRESSED,
                    kSTR_FILENAME_MINIME_TURRET_BUTTON_ONDISABLED,
                    kSTR_FILENAME_MINIME_TURRET_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_MINI_ME_DESC,
                    RESOURCE_IDS.IDS_MINI_ME_DESC,
                    RESOURCE_IDS.IDS_MINI_ME_DESC,
                    RESOURCE_IDS.IDS_MINI_ME_DESC,
                    RESOURCE_IDS.IDS_MINI_ME_DESC,
                }, 
                RESOURCE_IDS.IDS_MINI_ME_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
        },
        {E_WEAPON_TYPES.E_WEAPON_SEEDSAC, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_SEEDSAC, 
                RESOURCE_IDS.IDS_SAC, 5, 5,
                new string[] {
                    kSTR_FILENAME_SEEDSAC_BUTTON_ONIDLE,
                    kSTR_FILENAME_SEEDSAC_BUTTON_ONPRESSED,
                    kSTR_FILENAME_SEEDSAC_BUTTON_ONDISABLED,
                    kSTR_FILENAME_SEEDSAC_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_SAC_DESC,
                    RESOURCE_IDS.IDS_SAC_DESC,
                    RESOURCE_IDS.IDS_SAC_DESC,
                    RESOURCE_IDS.IDS_SAC_DESC,
                    RESOURCE_IDS.IDS_SAC_DESC,
                },
                RESOURCE_IDS.IDS_SAC_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_GM_SUNFLOWER, 
                RESOURCE_IDS.IDS_GM_SUN_FLOWER, 4, 4,
                new string[] {
                    kSTR_FILENAME_GM_SUNFLOWER_BUTTON_ONIDLE,
                    kSTR_FILENAME_GM_SUNFLOWER_BUTTON_ONPRESSED,
                    kSTR_FILENAME_GM_SUNFLOWER_BUTTON_ONDISABLED,
                    kSTR_FILENAME_GM_SUNFLOWER_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_GM_SUN_FLOWER_DESC,
                    RESOURCE_IDS.IDS_GM_SUN_FLOWER_DESC,
                    RESOURCE_IDS.IDS_GM_SUN_FLOWER_DESC,
                    RESOURCE_IDS.IDS_GM_SUN_FLOWER_DESC,
                    RESOURCE_IDS.IDS_GM_SUN_FLOWER_DESC,                    
                },
                RESOURCE_IDS.IDS_GM_SUN_FLOWER_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON,
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_GM_SNAPDRAGON, 
                RESOURCE_IDS.IDS_GM_SNAP_DRAGON, 4, 4,
                new string[] {
                    kSTR_FILENAME_GM_SNAPDRAGON_BUTTON_ONIDLE,
                    kSTR_FILENAME_GM_SNAPDRAGON_BUTTON_ONPRESSED,
                    kSTR_FILENAME_GM_SNAPDRAGON_BUTTON_ONDISABLED,
                    kSTR_FILENAME_GM_SNAPDRAGON_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_GM_SNAP_DRAGON_DESC,
                    RESOURCE_IDS.IDS_GM_SNAP_DRAGON_DESC,
                    RESOURCE_IDS.IDS_GM_SNAP_DRAGON_DESC,
                    RESOURCE_IDS.IDS_GM_SNAP_DRAGON_DESC,
                    RESOURCE_IDS.IDS_GM_SNAP_DRAGON_DESC,
                },
                RESOURCE_IDS.IDS_GM_SNAP_DRAGON_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH,
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_GM_BRAMBLEPATCH,
                RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH, 4, 4,
                new string[] {
                    kSTR_FILENAME_GM_BRAMBLEPATCH_BUTTON_ONIDLE,
                    kSTR_FILENAME_GM_BRAMBLEPATCH_BUTTON_ONPRESSED,
                    kSTR_FILENAME_GM_BRAMBLEPATCH_BUTTON_ONDISABLED,
                    kSTR_FILENAME_GM_BRAMBLEPATCH_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH_DESC,
                    RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH_DESC,
                    RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH_DESC,
                    RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH_DESC,
                    RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH_DESC,
                },
                RESOURCE_IDS.IDS_GM_BRAMBLE_PATCH_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_SNOW_PP,
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_SNOW_PP,
                RESOURCE_IDS.IDS_SNOW_PP, 4, 4,
                new string[] {
                    kSTR_FILENAME_SNOW_PP_BUTTON_ONIDLE,
                    kSTR_FILENAME_SNOW_PP_BUTTON_ONPRESSED,
                    kSTR_FILENAME_SNOW_PP_BUTTON_ONDISABLED,
                    kSTR_FILENAME_SNOW_PP_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_SNOW_PP_DESC,
                    RESOURCE_IDS.IDS_SNOW_PP_DESC,
                    RESOURCE_IDS.IDS_SNOW_PP_DESC,
                    RESOURCE_IDS.IDS_SNOW_PP_DESC,
                    RESOURCE_IDS.IDS_SNOW_PP_DESC,
                },
                RESOURCE_IDS.IDS_SNOW_PP_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET,
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_GNOMEBEAM_TURRET, 
                RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT, 0, 4,
                new string[] {
                    kSTR_FILENAME_GNOMEBEAM_TURRET_BUTTON_ONIDLE,
                    kSTR_FILENAME_GNOMEBEAM_TURRET_BUTTON_ONPRESSED,
                    kSTR_FILENAME_GNOMEBEAM_TURRET_BUTTON_ONDISABLED,
                    kSTR_FILENAME_GNOMEBEAM_TURRET_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT_DESC,
                    RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT_DESC,
                    RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT_DESC,
                    RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT_DESC,
                    RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT_DESC,
                },
                RESOURCE_IDS.IDS_GNOME_BEAM_TURRENT_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_CLOCK_NOT_WORK, 
                RESOURCE_IDS.IDS_CLOCK_NOT_WORK, 4, 4,
                new string[] {
                    kSTR_FILENAME_CLOCK_NOT_WORK_BUTTON_ONIDLE,
                    kSTR_FILENAME_CLOCK_NOT_WORK_BUTTON_ONPRESSED,
                    kSTR_FILENAME_CLOCK_NOT_WORK_BUTTON_ONDISABLED,
                    kSTR_FILENAME_CLOCK_NOT_WORK_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_XP_SLOW_1,
                    RESOURCE_IDS.IDS_XP_SLOW_2,
                    RESOURCE_IDS.IDS_XP_SLOW_3,
                    RESOURCE_IDS.IDS_XP_SLOW_4,
                    RESOURCE_IDS.IDS_XP_SLOW_5,
                },
                RESOURCE_IDS.IDS_CLOCK_NOT_WORK_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
        },
        {E_WEAPON_TYPES.E_WEAPON_MAXI_ME,
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_MAXI_ME,
                RESOURCE_IDS.IDS_MAXI_ME, 4, 4,
                new string[] { 
                    kSTR_FILENAME_MAXI_ME_BUTTON_ONIDLE,
                    kSTR_FILENAME_MAXI_ME_BUTTON_ONPRESSED,
                    kSTR_FILENAME_MAXI_ME_BUTTON_ONDISABLED,
                    kSTR_FILENAME_MAXI_ME_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_MAXI_ME_DESC,
                    RESOURCE_IDS.IDS_MAXI_ME_DESC,
                    RESOURCE_IDS.IDS_MAXI_ME_DESC,
                    RESOURCE_IDS.IDS_MAXI_ME_DESC,
                    RESOURCE_IDS.IDS_MAXI_ME_DESC,
                },
                RESOURCE_IDS.IDS_MAXI_ME_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
        },
        {E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_MERCURY_FLYTRAP, 
                RESOURCE_IDS.IDS_MERCURY_FLY_TRAP, 4, 4,
                new string[] { 
                    kSTR_FILENAME_MERCURY_FLYTRAP_BUTTON_ONIDLE,
                    kSTR_FILENAME_MERCURY_FLYTRAP_BUTTON_ONPRESSED,
                    kSTR_FILENAME_MERCURY_FLYTRAP_BUTTON_ONDISABLED,
                    kSTR_FILENAME_MERCURY_FLYTRAP_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_XP_FLYTRAP_1,
                    RESOURCE_IDS.IDS_XP_FLYTRAP_2,
                    RESOURCE_IDS.IDS_XP_FLYTRAP_3,
                    RESOURCE_IDS.IDS_XP_FLYTRAP_4,
                    RESOURCE_IDS.IDS_XP_FLYTRAP_5,
                },
                RESOURCE_IDS.IDS_MERCURY_FLY_TRAP_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
        },
        {E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_LADYBUG_DECOY, 
                RESOURCE_IDS.IDS_LADYBUG_DECOY, 4, 1,
                new string[] { 
                    kSTR_FILENAME_LADYBUG_DECOY_BUTTON_ONIDLE,
                    kSTR_FILENAME_LADYBUG_DECOY_BUTTON_ONPRESSED,
                    kSTR_FILENAME_LADYBUG_DECOY_BUTTON_ONDISABLED,
                    kSTR_FILENAME_LADYBUG_DECOY_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_LADYBUG_DECOY_DESC,
                    RESOURCE_IDS.IDS_LADYBUG_DECOY_DESC,
                    RESOURCE_IDS.IDS_LADYBUG_DECOY_DESC,
                    RESOURCE_IDS.IDS_LADYBUG_DECOY_DESC,
                    RESOURCE_IDS.IDS_LADYBUG_DECOY_DESC,
                },
                RESOURCE_IDS.IDS_LADYBUG_DECOY_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_MUSHROOM_MAN, 
                RESOURCE_IDS.IDS_MUSHROOM_MAN, 4, 4, 
                new string[] {
                    kSTR_FILENAME_MUSHROOM_MAN_BUTTON_ONIDLE,
                    kSTR_FILENAME_MUSHROOM_MAN_BUTTON_ONPRESSED,
                    kSTR_FILENAME_MUSHROOM_MAN_BUTTON_ONDISABLED,
                    kSTR_FILENAME_MUSHROOM_MAN_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_MUSHROOM_MAN_DESC,
                    RESOURCE_IDS.IDS_MUSHROOM_MAN_DESC,
                    RESOURCE_IDS.IDS_MUSHROOM_MAN_DESC,
                    RESOURCE_IDS.IDS_MUSHROOM_MAN_DESC,
                    RESOURCE_IDS.IDS_MUSHROOM_MAN_DESC,
                },
                RESOURCE_IDS.IDS_MUSHROOM_MAN_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_WELL_OILED_LOADER, 
                RESOURCE_IDS.IDS_WELL_OILED_LOADER, 2, 2, 
                new string[] {
                    kSTR_FILENAME_WELL_OILED_LOADER_BUTTON_ONIDLE,
                    kSTR_FILENAME_WELL_OILED_LOADER_BUTTON_ONPRESSED,
                    kSTR_FILENAME_WELL_OILED_LOADER_BUTTON_ONDISABLED,
                    string.Empty,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_WELL_OILED_LOADER_DESC,
                    RESOURCE_IDS.IDS_WELL_OILED_LOADER_DESC,
                    RESOURCE_IDS.IDS_WELL_OILED_LOADER_DESC,
                    RESOURCE_IDS.IDS_WELL_OILED_LOADER_DESC,
                    RESOURCE_IDS.IDS_WELL_OILED_LOADER_DESC,
                },
                RESOURCE_IDS.IDS_WELL_OILED_LOADER_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_VOLATILE_POWER_SUPPLY, 
                RESOURCE_IDS.IDS_VOLATILE_POWER_SUPPLY, 5, 5, 
                new string[] {
                    kSTR_FILENAME_VOLATILE_POWER_SUPPLY_BUTTON_ONIDLE,
                    kSTR_FILENAME_VOLATILE_POWER_SUPPLY_BUTTON_ONPRESSED,
                    kSTR_FILENAME_VOLATILE_POWER_SUPPLY_BUTTON_ONDISABLED,
                    string.Empty,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_XP_VOLATILE_1,
                    RESOURCE_IDS.IDS_XP_VOLATILE_2,
                    RESOURCE_IDS.IDS_XP_VOLATILE_3,
                    RESOURCE_IDS.IDS_XP_VOLATILE_4,
                    RESOURCE_IDS.IDS_XP_VOLATILE_5,
                },
                RESOURCE_IDS.IDS_VOLATILE_POWER_SUPPLY_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_BEAM_SPLITTER, 
                RESOURCE_IDS.IDS_BEAM_SPLITTER, 3, 3, 
                new string[] {
                    kSTR_FILENAME_BEAM_SPLITTER_BUTTON_ONIDLE,
                    kSTR_FILENAME_BEAM_SPLITTER_BUTTON_ONPRESSED,
                    kSTR_FILENAME_BEAM_SPLITTER_BUTTON_ONDISABLED,
                    string.Empty,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_XP_SPLITTER_1,
                    RESOURCE_IDS.IDS_XP_SPLITTER_2,
                    RESOURCE_IDS.IDS_XP_SPLITTER_3,
                    RESOURCE_IDS.IDS_XP_SPLITTER_4,
                    RESOURCE_IDS.IDS_XP_SPLITTER_5,
                },
                RESOURCE_IDS.IDS_BEAM_SPLITTER_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_RUBBER_BULLETS,
                RESOURCE_IDS.IDS_RUBBER_BULLET, 8, 8, 
                new string[] {
                    kSTR_FILENAME_RUBBER_BULLETS_BUTTON_ONIDLE,
                    kSTR_FILENAME_RUBBER_BULLETS_BUTTON_ONPRESSED,
                    kSTR_FILENAME_RUBBER_BULLETS_BUTTON_ONDISABLED,
                    string.Empty,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_RUBBER_BULLET_DESC,
                    RESOURCE_IDS.IDS_RUBBER_BULLET_DESC,
                    RESOURCE_IDS.IDS_RUBBER_BULLET_DESC,
                    RESOURCE_IDS.IDS_RUBBER_BULLET_DESC,
                    RESOURCE_IDS.IDS_RUBBER_BULLET_DESC,
                },
                RESOURCE_IDS.IDS_RUBBER_BULLET_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_FIRE_SPEWER, 
                RESOURCE_IDS.IDS_FIRE_SPEWER, 4, 4, 
                new string[] {
                    "HUD/firespewer_icon_on_idle",
                    "HUD/firespewer_icon_on_pressed",
                    "HUD/firespewer_icon_on_disabled",
                    string.Empty,
                },
                new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_FIRE_SPEWER_DESC,
                    RESOURCE_IDS.IDS_FIRE_SPEWER_DESC,
                    RESOURCE_IDS.IDS_FIRE_SPEWER_DESC,
                    RESOURCE_IDS.IDS_FIRE_SPEWER_DESC,
                    RESOURCE_IDS.IDS_FIRE_SPEWER_DESC,
                },
                RESOURCE_IDS.IDS_FIRE_SPEWER_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB, 
                RESOURCE_IDS.IDS_GRENADE_BOMB, 3, 3, 
                new string[] {
                    kSTR_FILENAME_GRENADE_RS_BUTTON_ONIDLE,
                    kSTR_FILENAME_GRENADE_RS_BUTTON_ONPRESSED,
                    kSTR_FILENAME_GRENADE_RS_BUTTON_ONDISABLED,
                    kSTR_FILENAME_GRENADE_RS_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_XP_GRENADE_1,
                    RESOURCE_IDS.IDS_XP_GRENADE_2,
                    RESOURCE_IDS.IDS_XP_GRENADE_3,
                    RESOURCE_IDS.IDS_XP_GRENADE_4,
                    RESOURCE_IDS.IDS_XP_GRENADE_5,
                },
                RESOURCE_IDS.IDS_GRENADE_BOMB_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER, 
                RESOURCE_IDS.IDS_FIRE_TOSSER, 4, 4, 
                new string[] {
                    kSTR_FILENAME_FIRE_TOSSER_BUTTON_ONIDLE,
                    kSTR_FILENAME_FIRE_TOSSER_BUTTON_ONPRESSED,
                    kSTR_FILENAME_FIRE_TOSSER_BUTTON_ONDISABLED,
                    kSTR_FILENAME_FIRE_TOSSER_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_FIRE_TOSSER_DESC,
                    RESOURCE_IDS.IDS_FIRE_TOSSER_DESC,
                    RESOURCE_IDS.IDS_FIRE_TOSSER_DESC,
                    RESOURCE_IDS.IDS_FIRE_TOSSER_DESC,
                    RESOURCE_IDS.IDS_FIRE_TOSSER_DESC,
                },
                RESOURCE_IDS.IDS_FIRE_TOSSER_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_DDT_AIRSTRIKE, 
                RESOURCE_IDS.IDS_DDT_AIRSTRIKE, 4, 4, 
                new string[] {
                    kSTR_FILENAME_DDT_AIRSTRIKE_BUTTON_ONIDLE,
                    kSTR_FILENAME_DDT_AIRSTRIKE_BUTTON_ONPRESSED,
                    kSTR_FILENAME_DDT_AIRSTRIKE_BUTTON_ONDISABLED,
                    kSTR_FILENAME_DDT_AIRSTRIKE_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_DDT_AIRSTRIKE_DESC,
                    RESOURCE_IDS.IDS_DDT_AIRSTRIKE_DESC,
                    RESOURCE_IDS.IDS_DDT_AIRSTRIKE_DESC,
                    RESOURCE_IDS.IDS_DDT_AIRSTRIKE_DESC,
                    RESOURCE_IDS.IDS_DDT_AIRSTRIKE_DESC,
                },
                RESOURCE_IDS.IDS_DDT_AIRSTRIKE_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)},
        {E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE, 
            new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_PHEONIX_STONE, 
                RESOURCE_IDS.IDS_PHEONIX_STONE, 4, 4, 
                new string[] {
                    kSTR_FILENAME_PHEONIX_STONE_BUTTON_ONIDLE,
                    kSTR_FILENAME_PHEONIX_STONE_BUTTON_ONPRESSED,
                    kSTR_FILENAME_PHEONIX_STONE_BUTTON_ONDISABLED,
                    kSTR_FILENAME_PHEONIX_STONE_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_XP_SHIELD_1,
                    RESOURCE_IDS.IDS_XP_SHIELD_2,
                    RESOURCE_IDS.IDS_XP_SHIELD_3,
                    RESOURCE_IDS.IDS_XP_SHIELD_4,
                    RESOURCE_IDS.IDS_XP_SHIELD_5,
                },
                RESOURCE_IDS.IDS_PHEONIX_STONE_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)
        },
    };
    
    /// <summary>
    /// Returns the texture path for one button state, or an empty string when _states is negative
    /// or not below E_WEAPON_BUTTON_STATES_END. A weapon type missing from kWEAPONInfos makes the
    /// lookup null and the member access throw.
    /// </summary>
    public static string GetWeaponTextureNameForStates(E_WEAPON_TYPES _weaponTypeid, int _states)
    {
        if(0 <= _states && (int)E_WEAPON_BUTTON_STATE.E_WEAPON_BUTTON_STATES_END > _states)
        {
            // Indexes with the enum key, matching how kWEAPONInfos was filled.
            return ((WeaponInfo) kWEAPONInfos[_weaponTypeid]).sWeaponTextures[_states];
        }
        return string.Empty;
    }

    /// <summary>
    /// Accepts levels from E_WEAPON_LEVEL_1 to E_WEAPON_LEVEL_FIVE and returns an empty string
    /// otherwise.
    /// </summary>
    public static string GetWeaponUpgradeTextForLevel(E_WEAPON_TYPES _weaponTypeid, int _level)
    {
        if(_level <= (int)E_WEAPON_UPGRADE_LEVEL.E_WEAPON_LEVEL_FIVE && _level >= (int)E_WEAPON_UPGRADE_LEVEL.E_WEAPON_LEVEL_1)
        {
            // Level L reads iUpgradeLevelText[L - 1], and that id is resolved on every call with
            // no caching.
            return ResourceManager.Instance.GetString(((WeaponInfo)kWEAPONInfos[_weaponTypeid]).iUpgradeLevelText[_level - 1]);
        }
        return string.Empty;
    }


    /// <summary>
    /// Turns a texture path into an atlas sprite name. For example, "HUD/sac_icon_on_idle" becomes
    /// "sac_icon_on_idle.png", while an empty path or one without a slash falls back to
    /// "grid_no.png".
    /// </summary>
    public static string GetWeaponTextureNameForStatesInAtlas(E_WEAPON_TYPES _weaponTypeid, int _states)
    {
        string imagePath = GetWeaponTextureNameForStates(_weaponTypeid, _states);
        if(0 == imagePath.Length)
        {
            return "grid_no.png";
        }

        // The last slash marks where the file name starts; -1 means the path has no folder part.
        int nLastSubStrStartNdx = imagePath.LastIndexOf('/');
        if(0 > nLastSubStrStartNdx)
        {
            return "grid_no.png";
        }

        // Keeps only the part after the slash and adds the .png extension.
        return (imagePath.Substring(nLastSubStrStartNdx + 1) + ".png");
    }
    
    /// <summary>
    /// Logs the requested id at info level, then returns the weapon's defaultIncrementalOfAmmo.
    /// </summary>
    public static int GetIncrementalAmmoValue(E_WEAPON_TYPES _weaponTypeid)
    {
        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Weapon id: "+_weaponTypeid);
        return ((WeaponInfo) kWEAPONInfos[_weaponTypeid]).defaultIncrementalOfAmmo;
    }
    
    /// <summary>
    /// Negative ids give an empty string; other ids return sNameItOnce, so the name is resolved
    /// lazily and cached inside the weapon entry.
    /// </summary>
    public static string GetWeaponName(E_WEAPON_TYPES _weaponTypeid)
    {
        if(0 > (int)_weaponTypeid)
        {
            return string.Empty;
        }
        return ((WeaponInfo) kWEAPONInfos[_weaponTypeid]).sNameItOnce;
    }

    /// <summary>
    /// Empties the existing dictionary, keeping the same instance; when none exists yet, nothing
    /// happens.
    /// </summary>
    public static void ClearAchievements()
    {
        if(null != skEndLevelStatistics.achievements)
        {
            skEndLevelStatistics.achievements.Clear();
        }
    }

    /// <summary>
    /// Creates the dictionary on first use; adding an achievement that is already present
    /// overwrites its date rather than throwing.
    /// </summary>
    public static void AddAchievement(string achivement, string date)
    {
        if(null == skEndLevelStatistics.achievements)
        {
            skEndLevelStatistics.achievements = new Dictionary<string, string>();
        }
        
        skEndLevelStatistics.achievements[achivement]  = date;
    }


    /// <summary>
    /// Clears the kill counts in place; when no dictionary exists, there is nothing to clear.
    /// </summary>
    public static void ClearEnemiesKilledByPlayer()
    {
        if(null != skEndLevelStatistics.killedBugs)
        {
            skEndLevelStatistics.killedBugs.Clear();
        }
    }

    /// <summary>
    /// Keeps a per-type kill count, creating the dictionary on first use.
    /// </summary>
    public static void AddEnemyKilledByPlayer(E_BUG_TYPE bType)
    {

        if(null == skEndLevelStatistics.killedBugs)
        {
            skEndLevelStatistics.killedBugs = new Dictionary<E_BUG_TYPE, int>();
        }

        // The first kill of a type stores 1 and each later kill adds 1, so three flies give
        // BUG_FLY the count 3.
        if(skEndLevelStatistics.killedBugs.ContainsKey(bType))
        {
            skEndLevelStatistics.killedBugs[bType] += 1;
        }
        else
        {
            skEndLevelStatistics.killedBugs[bType] = 1;
        }
    }

    /// <summary>
    /// Copies the finished game's timings, scores, lives, outcome, stars and multipliers from
    /// GameLogic into skEndLevelStatistics for the summary screen.
    /// </summary>
    public static void SetIngameEndingStatistics()
    {
        // With no GameLogic instance, it returns at once and the previous snapshot stays as it
        // was.
        if(null == GameLogic.sGameLogic)
        {
            return;
        }

        skEndLevelStatistics.mfStartTime          = GameLogic.sGameLogic.mfStartTime;
        skEndLevelStatistics.mfEndTime            = GameLogic.sGameLogic.mfEndTime;
        skEndLevelStatistics.miStartXPLevel       = GameLogic.sGameLogic.miStartXPLevel;
        skEndLevelStatistics.miCurrentEnvId       = GameLogic.CurrentEnvironment;
        skEndLevelStatistics.miCurrentLevel       = GameLogic.CurrentLevel;
        skEndLevelStatistics.miEarnedGnomero      = GameLogic.sGameLogic.miEarnedGnomero;
        skEndLevelStatistics.miEarnedCentiglyph   = GameLogic.sGameLogic.miEarnedCentiglyph;
        skEndLevelStatistics.miLevelScore         = GameLogic.sGameLogic.GenericUserProfile.iLevelScore;
        skEndLevelStatistics.miGameScore          = GameLogic.sGameLogic.GenericUserProfile.iCurrentScore;
        skEndLevelStatistics.miLastWave           = GameLogic.CurrentWave;
        skEndLevelStatistics.miLifeBonus          = GameLogic.sGameLogic.GenericUserProfile.iLifeBonus;
        skEndLevelStatistics.miLivesCount         = GameLogic.sGnomeController.mPlayerLifeCount;
        skEndLevelStatistics.miQuickFinishedBonus = GameLogic.sGameLogic.GenericUserProfile.iQuickFinishedBonus;
        skEndLevelStatistics.mbIsLostGame         = GameLogic.sGameLogic.isPlayerLostTheGame();
        skEndLevelStatistics.mbIsWonGame          = GameLogic.sGameLogic.isPlayerWonTheGame();

        // The insect speed multiplier comes from the level metadata of the current level and
        // environment, not from GameLogic.
        EnvironmentInfo tEnvironment = LevelMetaData.getEnvironment(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment);
        skEndLevelStatistics.mfInsectSpeedMultiplier  = tEnvironment.fInsectSpeedMultiplier;
        skEndLevelStatistics.mbEverPassAWaveInThisGame = GameLogic.sGameLogic.isPlayerEverPassAWave();
        skEndLevelStatistics.miNumberOfStars          = GameLogic.sGameLogic.NumberOfStars;
        skEndLevelStatistics.mfMAXSurvivalMultiplier  = GameLogic.sGameLogic.GetMaxSurvivalMultiplier();
        skEndLevelStatistics.miEXPPoint               = GameLogic.sGameLogic.GetCurrentEXPPointCopy();
    }


    /// <summary>
    /// Sums MONEY rewards whose thresholds lie above the old XP and at or below the new XP. Trace
    /// with old 700 and new 1600: the scan starts at the first row above 700 (threshold 750), pays
    /// 100 at 750 and 100 at 1500, skips weapon rows, and stops at the 2000 row. The result is 200,
    /// and aXPThreshold becomes 1500.
    /// </summary>
    private static int AmountOfMoneyForXPRange( int aOldXP, 
                                                int aNewXP,
                                                ref int aXPThreshold )
    {
        // GetLength(0) on this one-dimensional array equals its Length.
        int tLength = sItemsForXP.GetLength(0);//we know which index will we get before running following code.
        int tResult = 0;
        int tOldItemIndex = 0;
        int tLastPaidThreshold = 0;
        // Finds the first row whose threshold exceeds the old XP, whatever its type; a reward at
        // exactly the old XP counts as already paid.
        for(; tOldItemIndex < tLength; tOldItemIndex ++)
        {
            if(aOldXP >= sItemsForXP[tOldItemIndex].xpThreshold)
            {
                continue;
            }
            break;
        }
        // Only an old XP at int.MaxValue reaches the end, because the last row's threshold is
        // int.MaxValue; that case pays nothing.
        if(tOldItemIndex == tLength)
        {
            return 0;
        }

        // Walks forward, skipping weapon and mission rows, and adds each money row until a
        // threshold passes the new XP.
        while(tOldItemIndex < tLength)
        {
            if(sItemsForXP[tOldItemIndex].itemType != E_ITEM_TYPE.MONEY)
            {
                ++tOldItemIndex;
                continue;
            }
            // Because thresholds never decrease, the first money row above the new XP ends the
            // sum.
            if(sItemsForXP[tOldItemIndex].xpThreshold > aNewXP)
            {
                break;
            }
            tResult += sItemsForXP[tOldItemIndex].amount;
            tLastPaidThreshold = sItemsForXP[tOldItemIndex].xpThreshold;
            ++tOldItemIndex;
        }

        // aXPThreshold is left untouched when nothing was earned. Otherwise it is set to the
        // threshold of the last MONEY entry paid.
        if(tResult > 0)
        {
            // Records the last paid threshold so the caller knows which milestone the payment
            // reached.
            aXPThreshold = tLastPaidThreshold;
        }

        return tResult;
    }
    /// <summary>
    /// Finds the next MONEY row still ahead of the current XP and reports its threshold and amount.
    /// With currentXP 800, the 250 and 750 rows are passed, the 1500 row is chosen, aNeededXP
    /// becomes 1500 and aMoney 100.
    /// </summary>
    private static bool NextXPLevelForMoney(int currentXP, 
                                            ref int aMoney,
                                            ref int aNeededXP)
    {
        int   tLength      = sItemsForXP.GetLength(0);//we know which index will we get before running following code.
        int   tItemIndex   = 0;
        
        for(; tItemIndex < tLength; tItemIndex ++)
        {
            // Non-money rows are skipped, so weapon and mission rows never decide the next
            // milestone.
            if(sItemsForXP[tItemIndex].itemType != E_ITEM_TYPE.MONEY)
            {
                continue;
            }
            // A threshold equal to the current XP counts as reached.
            if(currentXP >= sItemsForXP[tItemIndex].xpThreshold)
            {
                continue;
            }
            break;
        }
        // Returns false with both ref values untouched; that only happens when currentXP is
        // int.MaxValue.
        if(tItemIndex == tLength)
        {
            return false;
        }
        aNeededXP = sItemsForXP[tItemIndex].xpThreshold;
        aMoney = sItemsForXP[tItemIndex].amount;

        return true;
    }

    /// <summary>
    /// Stores the mode as an int; each set logs the value cast to TOUCH_MODE, so an out-of-range
    /// number is logged as a bare number but still stored.
    /// </summary>
    public static int TouchMode
    {
        get {
            return mTouchMode;
        }
        set {
            DebugLogger.DEBUG_INFO("SetTouchMode to "+ (TOUCH_MODE) value);
            mTouchMode = value;
        }
    }
    /// <summary>
    /// Starts in gnome mode.
    /// </summary>
    private static int mTouchMode = (int)TOUCH_MODE.TOUCH_MODE_GNOME;

    /// <summary>
    /// Asked freshly on each read: true on devices that PlatformUtility does not report as
    /// high-performance.
    /// </summary>
    public static bool OptimizeEnemies
    {
        get{
            return !PlatformUtility.IsHighPerformanceDevice();
        }
    }

    /// <summary>
    /// Maps a bug type to a fixed name string; BUG_ASSASSIN_BUG and BUG_TYPE_START both return the
    /// value of kSFX_SPIDER_MOVING, and any unlisted type gives "Unknown-Bug".
    /// </summary>
    public static string GetBugStringName(E_BUG_TYPE bType)
    {
        switch(bType)
        {
            case E_BUG_TYPE.BUG_ASSASSIN_BUG:
                return kSFX_SPIDER_MOVING;
            case E_BUG_TYPE.BUG_BEE:
                return "Bee";
            case E_BUG_TYPE.BUG_BEETLE:
                return "Beetle";
            case E_BUG_TYPE.BUG_BOTFLY:
                return "Botfly";
            case E_BUG_TYPE.BUG_BOTFLY_EGG:
                return "Botfly-Egg";
            case E_BUG_TYPE.BUG_BOTFLY_LARVA:
                return "Botfly-Larva";
            case E_BUG_TYPE.BUG_DRAGONFLY:
                return "Dragonfly";
            case E_BUG_TYPE.BUG_EARWIG:
                return "Earwig";
            case E_BUG_TYPE.BUG_FLEA:
                return "Flea";
            case E_BUG_TYPE.BUG_FLY:
                return "Fly";
            case E_BUG_TYPE.BUG_INCHWORM:
                return "Inchworm";
            case E_BUG_TYPE.BUG_MOLECRICKET:
                return "Molecricket";
            case E_BUG_TYPE.BUG_MOSQUITO:
                return "Mosquito";
            case E_BUG_TYPE.BUG_TYPE_START:
                return kSFX_SPIDER_MOVING;
            case E_BUG_TYPE.BUG_CENTIPEDE:
                return "Centipede";
            default:
                return "Unknown-Bug";
        }
    }

    /// <summary>
    /// Loading-screen entry with a lazily resolved name and description. Null marks "not loaded",
    /// so even an empty fetched string is cached and fetched only once per copy of the struct.
    /// </summary>
    public struct loadingItemInfo
    {
        private RESOURCE_IDS nameID;
        private string _name;
        private RESOURCE_IDS descID;
        private string _desc;
        public string icon;
  
        /// <summary>
        /// Stores the ids and icon path only; both strings start null so the first read fetches
        /// them.
        /// </summary>
        public loadingItemInfo(RESOURCE_IDS _nameID, RESOURCE_IDS _descID, string _icon)
        {
            _name = null;
            nameID = _nameID;

            _desc = null;
            descID = _descID;

            icon = _icon;
        }

        public string name
        {
            get {
                if(_name == null)
                {
                    _name = ResourceManager.Instance.GetString(nameID);
                }
                return _name;
            }
        }

        public string desc
        {
            get {
                if(_desc == null)
                {
                    _desc = ResourceManager.Instance.GetString(descID);
                }
                return _desc;
            }
        }

    };

    /// <summary>
    /// Keyed by boxed E_LOADING_ITEM_DATA values, with ten entries. Some values returned by
    /// GetLoadingItemFromBugType, such as the inchworm, fly, dragonfly, botfly and earwig values,
    /// are not keys here, so looking those up yields null.
    /// </summary>
    public static Hashtable kLoadingItemInfo = new Hashtable()
    {
        {E_LOADING_ITEM_DATA.E_LOADING_CENTIPEDE, new loadingItemInfo(RESOURCE_IDS.IDS_CENTIPEDE_NORMAL_NAME, RESOURCE_IDS.IDS_CENTIPEDE_NORMAL_DESC, "FE/loading_centipede")},
        {E_LOADING_ITEM_DATA.E_LOADING_CENTIPEDE_BURROWING, new loadingItemInfo(RESOURCE_IDS.IDS_CENTIPEDE_BURROWING_NAME, RESOURCE_IDS.IDS_CENTIPEDE_BURROWING_DESC, "FE/loading_centipedeburrowing")},
        {E_LOADING_ITEM_DATA.E_LOADING_CENTIPEDE_FLYING, new loadingItemInfo(RESOURCE_IDS.IDS_CENTIPEDE_FLYING_NAME, RESOURCE_IDS.IDS_CENTIPEDE_FLYING_DESC, "FE/loading_flyingcentipede")},
        {E_LOADING_ITEM_DATA.E_LOADING_ASSASSIN_BUG, new loadingItemInfo(RESOURCE_IDS.IDS_ASSASSIN_BUG_NAME, RESOURCE_IDS.IDS_ASSASSIN_BUG_DESC, "FE/loading_assassinbug")},
        {E_LOADING_ITEM_DATA.E_LOADING_BEE, new loadingItemInfo(RESOURCE_IDS.IDS_BEE_NAME, RESOURCE_IDS.IDS_BEE_DESC, "FE/loading_bee")},
        {E_LOADING_ITEM_DATA.E_LOADING_BEETLE, new loadingItemInfo(RESOURCE_IDS.IDS_BEETLE_NAME, RESOURCE_IDS.IDS_BEETLE_DESC, "FE/loading_rhinobeetle")},
        {E_LOADING_ITEM_DATA.E_LOADING_FLEA, new loadingItemInfo(RESOURCE_IDS.IDS_FLEA_NAME, RESOURCE_IDS.IDS_FLEA_DESC, "FE/loading_flea")},
        {E_LOADING_ITEM_DATA.E_LOADING_MOLECRICKET, new loadingItemInfo(RESOURCE_IDS.IDS_MOLE_CRICKET_NAME, RESOURCE_IDS.IDS_MOLE_CRICKET_DESC, "FE/loading_molecricket")},
        {E_LOADING_ITEM_DATA.E_LOADING_MOSQUITO, new loadingItemInfo(RESOURCE_IDS.IDS_MOSQUITO_NAME, RESOURCE_IDS.IDS_MOSQUITO_DESC, "FE/loading_mosquito")},
        {E_LOADING_ITEM_DATA.E_LOADING_SPIDER, new loadingItemInfo(RESOURCE_IDS.IDS_SPIDER_NAME, RESOURCE_IDS.IDS_SPIDER_DESC, "FE/loading_spider")},
    };

    /// <summary>
    /// Maps a bug type to its loading-screen entry. Only the centipede depends on the current level
    /// kind; any unlisted type returns E_LOADING_COUNT.
    /// </summary>
    public static E_LOADING_ITEM_DATA GetLoadingItemFromBugType(E_BUG_TYPE _type)
    {
        switch(_type)
        {
            case E_BUG_TYPE.BUG_CENTIPEDE:
                // Air levels are checked before underground levels, so a level reporting both gets
                // the flying centipede.
                if(GameLogic.IsAirLevel) // Detect if it is a centipede based on the entity type!
                {
                    return E_LOADING_ITEM_DATA.E_LOADING_CENTIPEDE_FLYING;
                }
                else if(GameLogic.IsUndergroundLevel)
                {
                    return E_LOADING_ITEM_DATA.E_LOADING_CENTIPEDE_BURROWING;
                }
                else
                {
                    return E_LOADING_ITEM_DATA.E_LOADING_CENTIPEDE;
                }
            case E_BUG_TYPE.BUG_TYPE_START:               // spider
                return E_LOADING_ITEM_DATA.E_LOADING_SPIDER;
            case E_BUG_TYPE.BUG_INCHWORM:
                return E_LOADING_ITEM_DATA.E_LOADING_INCHWORM;
            case E_BUG_TYPE.BUG_MOSQUITO:                   
                return E_LOADING_ITEM_DATA.E_LOADING_MOSQUITO;
            case E_BUG_TYPE.BUG_MOLECRICKET:                   
                return E_LOADING_ITEM_DATA.E_LOADING_MOLECRICKET;
            case E_BUG_TYPE.BUG_FLY:
                return E_LOADING_ITEM_DATA.E_LOADING_FLY;
            case E_BUG_TYPE.BUG_FLEA:
                return E_LOADING_ITEM_DATA.E_LOADING_FLEA;
            case E_BUG_TYPE.BUG_DRAGONFLY:
                return E_LOADING_ITEM_DATA.E_LOADING_DRAGONFLY;
            case E_BUG_TYPE.BUG_BOTFLY_LARVA:
                return E_LOADING_ITEM_DATA.E_LOADING_BOTFLY_LARVA;
            case E_BUG_TYPE.BUG_BOTFLY:
                return E_LOADING_ITEM_DATA.E_LOADING_BOTFLY;
            case E_BUG_TYPE.BUG_BEETLE:
                return E_LOADING_ITEM_DATA.E_LOADING_BEETLE;
            case E_BUG_TYPE.BUG_BEE:
                return E_LOADING_ITEM_DATA.E_LOADING_BEE;
            case E_BUG_TYPE.BUG_EARWIG:
                return E_LOADING_ITEM_DATA.E_LOADING_EARWIG;
            case E_BUG_TYPE.BUG_ASSASSIN_BUG:
                return E_LOADING_ITEM_DATA.E_LOADING_ASSASSIN_BUG;
            default:
                // E_LOADING_COUNT acts as a "no entry" result; it is not a key in
                // kLoadingItemInfo.
                return E_LOADING_ITEM_DATA.E_LOADING_COUNT;

        }
    }

    /// <summary>
    /// Created empty here, unlike the other tables, which are filled inline.
    /// </summary>
    public static Hashtable kExtraStoreItems = new Hashtable();


    /// <summary>
    /// Nine products keyed by boxed E_EXTRA_STORE_ITEMS_TYPE: the XP and coin multipliers and seven
    /// money packs. FindAppStoreItemById and GetHandler search these entries by their identifier
    /// strings, so each identifier must be unique.
    /// </summary>
    public static Hashtable kAppStopItems = new Hashtable()
    {
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_FIRST, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_FIRST, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_XP_MULTIPIER, "com.lanlevex.centipede.expmultiply1", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_EXP_POTION_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_EXP_POTION, 1.99f, 0, "FE/xp_potion")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_COIN_MULTIPLIER, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_COIN_MULTIPLIER, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_COIN_MULTIPIER, "com.lanlevex.centipede.goldcoinmultiply1", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_COIN_POTION_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_COIN_POTION, 1.99f, 0, "FE/xp_coin")
        },

        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_1, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_1, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack1", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_1_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_1, 0.99f, 2000, "FE/CentiglyphsPack1")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_2, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_2, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack2", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_2_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_2, 1.99f, 5000, "FE/CentiglyphsPack2")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_3, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_3, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack3", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_3_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_3, 4.99f, 15000, "FE/CentiglyphsPack3")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_4, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_4, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack4", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_4_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_4, 9.99f, 40000, "FE/CentiglyphsPack4")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_5, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_5, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack5", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_5_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_5, 14.99f, 80000, "FE/CentiglyphsPack5")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_6, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_6, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack6", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_6_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_6, 29.99f, 200000, "FE/CentiglyphsPack6")
        },
        {E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_7, 
            new AppStoreItemInfo((int)E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_7, (int)E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK, "com.lanlevex.centipede.goldcoinpack7", 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_7_TITLE, 
                (int)RESOURCE_IDS.IDS_CONSUMABLE_MONEYPACK_7, 99.99f, 750000, "FE/CentiglyphsPack7")
        },
    };

    /// <summary>
    /// Linear search by identifier. Each match returns an unboxed copy, so its string caches are
    /// fresh on every call.
    /// </summary>
    public static AppStoreItemInfo FindAppStoreItemById(string productIdentifier)
    {
        foreach(E_EXTRA_STORE_ITEMS_TYPE tItemType in kAppStopItems.Keys)
        {
            AppStoreItemInfo tIter = (AppStoreItemInfo)kAppStopItems[tItemType];
            if(tIter.msIdentifier == productIdentifier)
            {
                return tIter;
            }
        }
        // Fallback product with itemType -1, an empty identifier and zero price; callers can test
        // itemType < 0 to tell "not found".
        return new AppStoreItemInfo(-1, 0, string.Empty,
                                    (int)RESOURCE_IDS.IDS_BACK, 
                                    (int)RESOURCE_IDS.IDS_BACK, 
                                    0.0f, 0, 
                                    string.Empty);
    }

    /// <summary>
    /// Applies a coin multiplier purchase; the base constructor fixes its transaction type.
    /// </summary>
    public class IAP_CoinMultiplierHandler : AppStoreItemInfoHandler{
        public IAP_CoinMultiplierHandler():base(E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_COIN_MULTIPIER)
        {
            msItemName = "2X Coin multiplier";
        }

        /// <summary>
        /// The cast requires IAPEventArgs and throws InvalidCastException for any other EventArgs.
        /// A mismatched transaction type returns false without changing anything; otherwise it
        /// records the purchase, reports it with the current time, and returns true.
        /// </summary>
        public override bool ActionExecute( EventArgs e )
        {
            IAPEventArgs args = (IAPEventArgs)e;
            if(meTransactionType != args.miIAPType)
            {
                return false;
            }
            AutoSaveManager.Instance.BoughtCoinMultiplier();
            // The timestamp uses DateTime's default string form, which follows the current
            // culture.
            String strDate = DateTime.Now.ToString();
            FlurryManager.SendItemPurchaseStatistics(args.msIdentifier, strDate);
            return true;
        }
    }

    /// <summary>
    /// Same flow as the coin handler, but it records an XP multiplier.
    /// </summary>
    public class IAP_XPMultiplierHandler : AppStoreItemInfoHandler{
        public IAP_XPMultiplierHandler():base(E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_XP_MULTIPIER)
        {
            msItemName = "2X XP multiplier";
        }

        public override bool ActionExecute( EventArgs e )
        {
            IAPEventArgs args = (IAPEventArgs)e;
            if(meTransactionType != args.miIAPType)
            {
                return false;
            }
            AutoSaveManager.Instance.BoughtXPMultiplier();
            String strDate = DateTime.Now.ToString();
            FlurryManager.SendItemPurchaseStatistics(args.msIdentifier, strDate);
            return true;
        }
    }

    /// <summary>
    /// After saving the ads-free state, it broadcasts NO_ADS_BOUGHT_EVENT so listeners can react
    /// before the purchase is reported.
    /// </summary>
    public class IAP_AdsFreeHandler : AppStoreItemInfoHandler{
        public IAP_AdsFreeHandler():base(E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_ADS_FREE)
        {
            msItemName = "No Ads";
        }
        
        public override bool ActionExecute( EventArgs e )
        {
            IAPEventArgs args = (IAPEventArgs)e;
            if(meTransactionType != args.miIAPType)
            {
                return false;
            }
            AutoSaveManager.Instance.setAllowAdsFree();
            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.NO_ADS_BOUGHT_EVENT);
            String strDate = DateTime.Now.ToString();
            FlurryManager.SendItemPurchaseStatistics(args.msIdentifier, strDate);
            return true;
        }
    }

    /// <summary>
    /// Grants currency for money-pack purchases.
    /// </summary>
    public class IAP_MoneyPackHandler : AppStoreItemInfoHandler{
        public IAP_MoneyPackHandler():base(E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK)
        {
            msItemName = "Money bag";
        }
        
        /// <summary>
        /// Unlike the other handlers, this one does not compare the transaction type. It grants
        /// args.miGnomero, the amount carried by the event, not the iGnomeros value in
        /// kAppStopItems, and always returns true.
        /// </summary>
        public override bool ActionExecute( EventArgs e )
        {
            IAPEventArgs args = (IAPEventArgs)e;
            DebugLogger.DEBUG_INFO(" purchased "+args.miGnomero + " gnomeros for id "+ args.msIdentifier);
            AutoSaveManager.Instance.giveUserMoreMoney(args.miGnomero);
            String strDate = DateTime.Now.ToString();
            FlurryManager.SendItemPurchaseStatistics(args.msIdentifier, strDate);
            return true;
        }
    }

    /// <summary>
    /// Base for purchase handlers: each subclass fixes its transaction type in the constructor and
    /// implements ActionExecute to apply a purchase.
    /// </summary>
    public abstract class AppStoreItemInfoHandler
    {
        public abstract bool ActionExecute(EventArgs e);
        /// <summary>
        /// Shown name; each subclass overwrites it in its constructor.
        /// </summary>
        public string msItemName = "Not defined";
        
        public AppStoreItemInfoHandler(E_IAP_TRANSACTION_TYPE _type)
        {
            _meType = _type;
        }
        
        public E_IAP_TRANSACTION_TYPE meTransactionType
        {
            get{
                return _meType;
            }
        }
        /// <summary>
        /// Set only by the constructor and read through meTransactionType.
        /// </summary>
        private E_IAP_TRANSACTION_TYPE _meType;

        /// <summary>
        /// Makes the handler for the transaction type of the kAppStopItems product with this
        /// identifier; null when no product has it.
        /// </summary>
        public static AppStoreItemInfoHandler GetHandler(string productId)
        {
            // Scans every product until the identifier matches, then picks the handler class from
            // that product's transaction type.
            foreach(E_EXTRA_STORE_ITEMS_TYPE tItemType in kAppStopItems.Keys)
            {
                AppStoreItemInfo tIter = (AppStoreItemInfo)kAppStopItems[tItemType];
                if(tIter.msIdentifier != productId)
                {
                    continue;
                }
                // The switch has no default; a matched product with another transaction type falls
                // through, scanning continues, and the method ends by returning null.
                switch(tIter.meTransactionType)
                {
                    case E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_MONEYPACK:
                        return new IAP_MoneyPackHandler();
                    case E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_ADS_FREE:
                        return new IAP_AdsFreeHandler();
                    case E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_XP_MULTIPIER:
                        return new IAP_XPMultiplierHandler();
                    case E_IAP_TRANSACTION_TYPE.E_TRANSACTION_TYPE_COIN_MULTIPIER:
                        return new IAP_CoinMultiplierHandler();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Keyed by boxed int (bug types are cast), so lookups must pass an int. Each type has four
    /// scores for index 0 to 3; the centipede gives 250, 100, 60 and 50. The
    /// kTOTAL_NUMBER_OF_GADGETS key (21) maps to 4 at every index.
    /// </summary>
    public static Hashtable aBugKillScore = new Hashtable()
    {
        {kTOTAL_NUMBER_OF_GADGETS,   new int[] {4, 4, 4, 4}},
        {(int)E_BUG_TYPE.BUG_CENTIPEDE,        new int[] {250, 100, 60, 50}},
        {(int)E_BUG_TYPE.BUG_TYPE_START,       new int[] {50, 40, 30, 25}},
        {(int)E_BUG_TYPE.BUG_INCHWORM,         new int[] {1000, 1000, 1000, 1000}},
        {(int)E_BUG_TYPE.BUG_MOSQUITO,         new int[] {400, 300, 200, 200}},
        {(int)E_BUG_TYPE.BUG_MOLECRICKET,      new int[] {600, kGeneralMissionUnlockCost, 400, 300}},
        {(int)E_BUG_TYPE.BUG_FLY,              new int[] {2000, 1500, 1250, 1000}},
        {(int)E_BUG_TYPE.BUG_FLEA,             new int[] {700, 600, kGeneralMissionUnlockCost, 400}},
        {(int)E_BUG_TYPE.BUG_DRAGONFLY,        new int[] {2000, 1500, 1250, 1000}},
        {(int)E_BUG_TYPE.BUG_BOTFLY_LARVA,     new int[] {250, 250, 250, 250}},
        {(int)E_BUG_TYPE.BUG_BOTFLY,           new int[] {10, 10, 10, 10}},
        {(int)E_BUG_TYPE.BUG_BEETLE,           new int[] {100, 100, 100, 100}},
        {(int)E_BUG_TYPE.BUG_BEE,              new int[] {400, 300, 200, 200}},
        {(int)E_BUG_TYPE.BUG_EARWIG,           new int[] {2000, 1500, 1250, 1000}},
        {(int)E_BUG_TYPE.BUG_ASSASSIN_BUG,     new int[] {400, 300, 200, 200}},
        {(int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD,   new int[] {750, 650, 550, 450}},
        {(int)E_BUG_TYPE.BUG_LADYBUG,          new int[] {1000, 750, 600, kGeneralMissionUnlockCost}},
    };

    /// <summary>
    /// Same int keys as aBugKillScore but with a single XP value per type, read from index 0.
    /// </summary>
    public static Hashtable aBugKillExp = new Hashtable()
    {
        {kTOTAL_NUMBER_OF_GADGETS,   new int[] {0}},
        {(int)E_BUG_TYPE.BUG_CENTIPEDE,        new int[] {5}},
        {(int)E_BUG_TYPE.BUG_TYPE_START,       new int[] {5}},
        {(int)E_BUG_TYPE.BUG_INCHWORM,         new int[] {4}},
        {(int)E_BUG_TYPE.BUG_MOSQUITO,         new int[] {2}},
        {(int)E_BUG_TYPE.BUG_MOLECRICKET,      new int[] {3}},
        {(int)E_BUG_TYPE.BUG_FLY,              new int[] {2}},
        {(int)E_BUG_TYPE.BUG_FLEA,             new int[] {2}},
        {(int)E_BUG_TYPE.BUG_DRAGONFLY,        new int[] {1}},
        {(int)E_BUG_TYPE.BUG_BOTFLY_LARVA,     new int[] {1}},
        {(int)E_BUG_TYPE.BUG_BOTFLY,           new int[] {3}},
        {(int)E_BUG_TYPE.BUG_BEETLE,           new int[] {1}},
        {(int)E_BUG_TYPE.BUG_BEE,              new int[] {2}},
        {(int)E_BUG_TYPE.BUG_EARWIG,           new int[] {2}},
        {(int)E_BUG_TYPE.BUG_ASSASSIN_BUG,     new int[] {2}},
        {(int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD,   new int[] {4}},
        {(int)E_BUG_TYPE.BUG_LADYBUG,          new int[] {3}},
    };

    /// <summary>
    /// Returns the XP for a bug type, for example 5 for BUG_CENTIPEDE, and 0 for a type with no
    /// entry.
    /// </summary>
    public static int getEXPPointByType(int enemyType)
    {
        if(aBugKillExp.ContainsKey(enemyType))
        {
            return ((int[])aBugKillExp[enemyType])[0];
        }
        return 0;
    }

    /// <summary>
    /// Scales the base score by the current survival multiplier, or by 1.0 when no GameLogic
    /// exists. An unknown type or an index outside 0 to 3 gives 0.
    /// </summary>
    public static int getScoreByTypeAndIndex(int enemyType, int index)
    {
        float tSurvivalMultiplier = 1.0f;
        if(null != GameLogic.sGameLogic)
        {
            tSurvivalMultiplier = GameLogic.sGameLogic.getCurrentSurvivalMultiplier();
        }

        if(aBugKillScore.ContainsKey(enemyType) && index >= 0 && index <= 3)
        {
            // The product is truncated toward zero: a centipede at index 0 with multiplier 1.3
            // gives 250 * 1.3 = 325, and with 1.5 gives 375.
            return (int)(((int[])aBugKillScore[enemyType])[index] * tSurvivalMultiplier);
        }
        return 0;
    }
    
    public static Texture2D mDebugRectangle = null;
    
    /// <summary>
    /// Draws a debug rectangle, loading its texture on first use. It goes through GUI.DrawTexture,
    /// which Unity only allows during OnGUI.
    /// </summary>
    public static void DrawRect(Rect aRect)
    {
        if (mDebugRectangle == null)
        {
            mDebugRectangle = PlatformUtility.ResourceLoadForPlatform("HUD/DebugRectangle") as Texture2D;
        }
        
        GUI.DrawTexture(aRect, mDebugRectangle, ScaleMode.StretchToFill);
    }

    /// <summary>
    /// Prices 50, 100, 300 and 1000 in increasing order; index 0 is the cheapest slot.
    /// </summary>
    public static int[] kBuySlotPrice = { 50, 
                                          100, 
                                          300, 
                                          1000};

    /// <summary>
    /// Const switches; branches on a false const are compiled away.
    /// </summary>
    public const bool USING_RENDER_TO_TARGET_BACKGROUND = true;
    public const bool USING_STATICBACKGROUND = true;
    
    public const float kWaveSwitchingTimer = 2.0f;
    public const float kLevelEndTimer      = 5.0f;
    
    public const bool SETTINGSCRIPT_DEBUG         = false;
    public const bool SETTINGSCRIPT_DEBUG_VERSION = true;
    public const bool DEBUG_CRUMB_FOR_MUSHROOM    = false;
    public const bool DEBUG_CRUMB_ON_WAYPOINT     = false;

    /// <summary>
    /// Static, so asset-bundle use can be switched at runtime.
    /// </summary>
    public static bool kbUsingAssetsBundle= true;
	// Layout
	public const float kSCREEN_WIDTH  = 768.0f;
	/// <summary>
	/// Layout reference of 768 by 1024; kThirdHeight is derived from this height.
	/// </summary>
	public const float kSCREEN_HEIGHT = 1024.0f;

	/// <summary>
	/// Gadget icons in the HUD are 100 by 100 in layout units.
	/// </summary>
	public const int kGADGET_WIDTH    = 100; // Gadget Icons in HUD.
	public const int kGADGET_HEIGHT   = 100;

    /// <summary>
    /// Mushrooms and centipedes share the scale 0.65.
    /// </summary>
    public const float kMushroomScaleFactor = 0.65f;
    public const float kCentipedeScaleFactor= 0.65f;
    /// <summary>
    /// The waypoint height (0.6) sits above the ground height (0.5).
    /// </summary>
    public const float kGROUND_HEIGHT_IN_3D_WORLDSPACE = 0.5f;
    public const float kGLOBAL_WAYPOINT_HEIGHT = 0.6f;
    public const float kAchievementDialogTime = 5f;

    /// <summary>
    /// Economy constants are const, so changing one requires recompiling every user.
    /// </summary>
    public const int kStarsForAGnomero                 = 3;
    public const int kCentiglyphsToGnomeroRate         = 10;
    public const int kQuickLevelTimerForAnotherChance  = 10;
    public const int kQuickLevelBonus = 5000;
    public const int kQuickLevelHalfBonus = 1000;
    public const int kiFreeGnomerosForNeebie        = 2500; 
	public const float kGnomeDieTimerConst          = 7.0f;

    public const int kCoinValues = 5;
    public const bool kSaveUserProfileWhenEarnAnyMoney = true;

    /// <summary>
    /// A format string with one {0} slot; callers fill it through string.Format with a single
    /// value.
    /// </summary>
    public const string kWaveDefeated_Prefix = "WAVE {0} COMPLETED";
    public const float BugSpawnInterval = 0.2f;

    /// <summary>
    /// Quick-wave timing and score are paired constants.
    /// </summary>
    public const float kQuickWaveTimer = 4.0f;
    public const int kQuickWaveScore = 1000;
    public const float kWEAPON_MINIME_TURRET_BULLET_SPEED = 10.0f;
    
    // Gnome doesn't have an initial number of lives.
    public const int kGnomeScoreEachLive            = 2500;
    /// <summary>
    /// Build switches; kAllowCheat is false.
    /// </summary>
    public const bool kbEditorDebugging			= false;
    public const bool kAllowCheat                  = false; //for submission.
    public const bool kbAllowInventoryInGame       = true; 
    public const bool kSHOW_FE_FPS = false;

    // Online services
    public const bool kENABLE_OPENFEINT = true;
    /// <summary>
    /// Online-service feature switches; GameCenter is the only one set to false.
    /// </summary>
    public const bool kENABLE_OPENFEINT_ACHIEVEMENT = true;
    public const bool kENABLE_OPENFEINT_LEADBOARD = true;
    public const bool kENABLE_GAMECENTER = false;
    public const bool kENABLE_SOCIALNETWORKING = true;
    public const bool kENABLE_STOREKIT = true;
    public const bool kENABLE_FLURRY = true;
    public const bool kENABLE_MOPUB = true;

    public const string kIOSFacebookAppID = "YOUR_IOS_FACEBOOK_APP_ID";
    public const string kAndroidFacebookAppID = "YOUR_ANDROID_FACEBOOK_APP_ID";
    public const string kTwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
    public const string kTwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";

    public const string kPhoneInterstitialAdsId = "YOUR_PHONE_INTERSTITIAL_AD_UNIT_ID";
    public const string kTabletInterstitialAdsId = "YOUR_TABLET_INTERSTITIAL_AD_UNIT_ID";
    public const string kPhoneBannerAdsId = "YOUR_PHONE_BANNER_AD_UNIT_ID";
    public const string kTabletBannerAdsId = "YOUR_TABLET_BANNER_AD_UNIT_ID";
	
    /// <summary>
    /// Projects a touch point onto the ground: it flips y, casts a ray from the main camera, and
    /// returns the first hit on the object named "GoundForRaycast". Vector3.zero is returned when
    /// nothing is hit, which cannot be told apart from a real hit at the origin.
    /// </summary>
    public static Vector3 Find3DWorldPositionFrom2DScreenPosition(Vector2 aTouchPosition)
    {
        // Converts from a top-left origin to Unity's bottom-left screen origin; on a
        // 1024-pixel-high screen, y 100 becomes 924.
        aTouchPosition.y = Screen.height - aTouchPosition.y;

        // Convert to a 3d world space
        Vector3 t3DWorldPosition = Vector3.zero;
        
        // Goes through viewport coordinates: the flipped screen point becomes 0..1 viewport
        // values, and ViewportPointToRay builds the ray from them.
        Vector3 t3DScreenPosition = Camera.mainCamera.ScreenToViewportPoint(aTouchPosition);
        Ray t3DScreenToWorld = Camera.mainCamera.ViewportPointToRay(t3DScreenPosition);

        // RaycastAll collects every collider on the ray, so other objects in front of the ground
        // are not in the way.
        RaycastHit[] hits =  Physics.RaycastAll(t3DScreenToWorld);

        for(int t3DWorldPositionHitCount=0; t3DWorldPositionHitCount < hits.Length; t3DWorldPositionHitCount++)
        {
            // The match is on the exact object name, spelled "GoundForRaycast"; renaming the scene
            // object breaks the lookup.
            if( hits[t3DWorldPositionHitCount].collider.gameObject.name == "GoundForRaycast")
            { 
                Vector3 tNewUp = hits[t3DWorldPositionHitCount].point;
                t3DWorldPosition = tNewUp;
                break;
            }
        }

        return t3DWorldPosition;
    }

    /// <summary>
    /// Cached main camera transform; the flag below guards the cached facing rotation.
    /// </summary>
    private static Transform _cameraTransform = null;
    private static bool      _isQuatCameraSet = false;
    /// <summary>
    /// Fetches the main camera transform on first use; Unity's null comparison also treats a
    /// destroyed camera as null, so the cache refills after the old one is gone.
    /// </summary>
    public static Transform GetCameraTransform()
    {
        if (_cameraTransform == null)
        {
            _cameraTransform = Camera.mainCamera.transform;
        }
        
        return _cameraTransform;
    }
    
    private static Quaternion mQuaternionRotationFacingTowardsCamera = Quaternion.identity;
    
    /// <summary>
    /// Computed once from the camera rotation turned 180 degrees about y; later camera moves do not
    /// update it because _isQuatCameraSet stays true.
    /// </summary>
    public static Quaternion GetQuaternionRotationFacingTowardsCamera()
    {
        if (!_isQuatCameraSet)
        {
            // know 180 degree for mushroom and bug to face towards camera
            mQuaternionRotationFacingTowardsCamera = GetCameraTransform().rotation * Quaternion.Euler(0, 180, 0);
            // From here on, the stored rotation is returned without looking at the camera again.
            _isQuatCameraSet = true;
        }
        return mQuaternionRotationFacingTowardsCamera;
    }
    
	public const float kStarSize               = 20.0f;
	public const float kStarGap                = 2.0f;
	public const float kStarGapSmall           = 1.0f;
	public const int   kStarThresholdSize      = 5;
    /// <summary>
    /// Up to three stars per level.
    /// </summary>
    public const int kMaxNumOfStar                = 3;
    
    /// <summary>
    /// Three draggable and three activatable weapon slots, each with up to three unlocked slots.
    /// </summary>
    public const int kMaxNumOfDraggableWeapon     = 3;
    public const int kMaxNumOfActivatableWeapon   = 3;

    public const int kMaxNumOfDraggableWeaponUnlockedSlots    = 3;
    public const int kMaxNumOfActivatableWeaponUnlockedSlots  = 3;
    
    /// <summary>
    /// The star thresholds rise by 1000 per wave, from 3500 for wave 3 to 5500 for wave 5.
    /// </summary>
    public const int kWaveFinishedScore           = 2500;
    public const int kScoreForAStarWithWave3      = 3500;
    public const int kScoreForAStarWithWave4      = 4500;
    public const int kScoreForAStarWithWave5      = 5500;
    
    /// <summary>
    /// Lifetimes per weapon kind; most are 15, and the rubber bullets and fire spewer have the
    /// longest at 25.
    /// </summary>
    public const float kWEAPON_MINIME_TURRET_LIFE       = 10.0f;
    public const float kWEAPON_SEEDS_OF_AC_LIFE         = 5.0f;
    public const float kWEAPON_GMSUNFLOWER_LIFE         = 15.0f;
    public const float kWEAPON_GMSNAPDRAGON_LIFE        = 15.0f;
    public const float kWEAPON_GMBRAMBLEPATCH_LIFE      = 15.0f;
    public const float kWEAPON_SNOW_PLANT_LIFE          = 15.0f;
    public const float kWEAPON_GNOME_BEAM_TURRET_LIFE   = 15.0f;
    public const float kWEAPON_CLOCK_NOT_WORK_LIFE      = 15.0f;
    public const float kWEAPON_MAXI_ME_LIFE             = 15.0f;
    public const float kWEAPON_MERCURY_FLY_TRAP_LIFE    = 15.0f;
    public const float kWEAPON_LADYBUG_DECOY_LIFE       = 15.0f;
    public const float kWEAPON_MUSHROOM_MAN_LIFE        = 15.0f;
    public const float kWEAPON_WELL_OILED_LOADER_LIFE   = 5.0f;
    public const float kWEAPON_VOLATILE_POWER_SUPPLY_LIFE = 15.0f;
    public const float kWEAPON_BEAM_SPLITTER_LIFE       = 5.0f;
    public const float kWEAPON_RUBBER_BULLETS_LIFE      = 25.0f;
    public const float kWEAPON_FIRE_SPEWER_LIFE         = 25.0f;
    public const float kWEAPON_GRENADE_LAUNCHER_LIFE    = 5.0f;
    public const float kWEAPON_FIRE_TOSSER_LIFE         = 10.0f;
    public const float kWEAPON_GRENADE_RS_LIFE          = 5.0f;
    public const float kWEAPON_DDT_AIRSTRIKE_LIFE       = 5.0f;
    public const float kWEAPON_PHOENIX_STONE_LIFE       = 5.0f;

    // Buff Effection constant defines
    //---Well Oiled Loader---
    public const float kWELL_OILED_LOADER_SPEED_INCREASE_FACTOR = 0.1f;

    /// <summary>
    /// Prefix for mushroom names; the suffix is added by the caller.
    /// </summary>
    public const string kNEWMUSHROOM_PREFIX = "mushroom_med_";

    private static Texture2D _mPlacementNotAllowedImage = null;
    /// <summary>
    /// Loads the "not allowed" HUD image on first read and caches it, retrying while the load
    /// returns null.
    /// </summary>
    public static Texture2D mPlacementNotAllowedImage
    {
        get {
            if(_mPlacementNotAllowedImage == null)
            {
                _mPlacementNotAllowedImage = PlatformUtility.ResourceLoadForPlatform("HUD/grid_no") as Texture2D;
            }
            return _mPlacementNotAllowedImage;
        }
    }

    /// <summary>
    /// Shared shadow prefab, null until assigned.
    /// </summary>
    public static GameObject mShadowPrefab;

    private static Texture2D _textureNoAlpha = null;
    /// <summary>
    /// Builds a 1x1 fully transparent texture once; Apply uploads the pixel so it can be drawn.
    /// </summary>
    public static Texture2D get1x1TextureNoAlpha()
    {
        if(_textureNoAlpha == null)
        {
            _textureNoAlpha = new Texture2D(1, 1);
            _textureNoAlpha.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
            _textureNoAlpha.Apply();
        }
        return _textureNoAlpha;
    }
    
    /// <summary>
    /// Brown with red 117/255, green 26/255, blue 0 and full alpha.
    /// </summary>
    public static Color kBrown = new Color (0.45882354f, 0.101960786f, 0f, 1f);
    
    public const float CoolingWeaponPeroidTimer = 5.0f;

    public const float kGROUND_HEIGHT_FOR_TURRETS = 0.29f;

    // Sorting layer used by HUD
    public const float kSORTING_LAYER_HIGHEST = 0.1f;
    /// <summary>
    /// Sorting values fall as the layer rises: HIGHEST is 0.1 and LOWEST is 1.4.
    /// </summary>
    public const float kSORTING_LAYER_3 = 0.4f;
    public const float kSORTING_LAYER_2 = 0.7f;
    public const float kSORTING_LAYER_1 = 1.1f;
    public const float kSORTING_LAYER_LOWEST = 1.4f;

    /// <summary>
    /// Chooses the tablet or the phone interstitial id, depending on PlatformUtility.isTablet().
    /// </summary>
    public static string GetAndroidInterstitialAdsId()
    {
        if(PlatformUtility.isTablet())
        {
            return kTabletInterstitialAdsId;
        }
        return kPhoneInterstitialAdsId;
    }

    /// <summary>
    /// Same tablet-or-phone choice for the banner id.
    /// </summary>
    public static string GetAndroidBannerAdsId()
    {
        if(PlatformUtility.isTablet())
        {
            return kTabletBannerAdsId;
        }
        return kPhoneBannerAdsId;
    }

    /// <summary>
    /// Separate WeaponInfo for the grenade RS, built with the grenade bomb's weapon id. The
    /// constructor's grenade branch therefore runs here too: it replaces the IDS_GRENADE_RS_DESC
    /// description with IDS_PERSONAL_DEFENSE_LAUNCHER_DESC and sets the fire-tosser child slot.
    /// </summary>
    public static WeaponInfo kGRENADERSWeaponInfo = new WeaponInfo((int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB, 
                RESOURCE_IDS.IDS_GRENADE_RS, 4, 4, 
                new string[] {
                    kSTR_FILENAME_GRENADE_RS_BUTTON_ONIDLE,
                    kSTR_FILENAME_GRENADE_RS_BUTTON_ONPRESSED,
                    kSTR_FILENAME_GRENADE_RS_BUTTON_ONDISABLED,
                    kSTR_FILENAME_GRENADE_RS_PLACEHOLDER,
                }, new RESOURCE_IDS[] {
                    RESOURCE_IDS.IDS_GRENADE_RS_DESC,
                    RESOURCE_IDS.IDS_GRENADE_RS_DESC,
                    RESOURCE_IDS.IDS_GRENADE_RS_DESC,
                    RESOURCE_IDS.IDS_GRENADE_RS_DESC,
                    RESOURCE_IDS.IDS_GRENADE_RS_DESC,
                },
                RESOURCE_IDS.IDS_GRENADE_RS_DESC, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE);
}
