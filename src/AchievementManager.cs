using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton that holds the table of the sixteen achievements, unlocks them and queues their
/// popups. Unlocking writes the flag to the save and reports it to OpenFeint through
/// AutoSaveManager; an achievement already held is never unlocked again. The popups are advanced
/// by UpdateAchievementPopupQueue and drawn by DrawAchievementPopup, which the main menu and the
/// level summary call every frame.
/// </summary>
public class AchievementManager
{
	/// <summary>
	/// The description of an achievement sits this far above its title in RESOURCE_IDS.
	/// </summary>
	const int kiDescriptionIdOffset = 30;
	
	const int kiHighRollerGnomeros = 10000;
	const int kiIReallyHateMushroomsCount = 1000;
	const int kiMasterOfDelegationKills = 1000;
	const int kiVeteranGnomeWaves = 1000;
	
	// The three tables below are indexed by ACHIEVEMENT_TYPES.
	static RESOURCE_IDS[] kaAchievementTitleIds = {
		RESOURCE_IDS.IDS_ACHIEVE_I_LOVE_MUSHROOMS,
		RESOURCE_IDS.IDS_ACHIEVE_SPLIT_BEAM,
		RESOURCE_IDS.IDS_ACHIEVE_GOING_UP_DOWN,
		RESOURCE_IDS.IDS_ACHIEVE_TURRET_INVENTOR,
		RESOURCE_IDS.IDS_ACHIEVE_BARGAIN_HUNTER,
		RESOURCE_IDS.IDS_ACHIEVE_ARACHNOPHOBES_REVENGE,
		RESOURCE_IDS.IDS_ACHIEVE_GARDEN_DEFENDER,
		RESOURCE_IDS.IDS_ACHIEVE_CENTICHIEVEMENT,
		RESOURCE_IDS.IDS_ACHIEVE_ANTIDOTE,
		RESOURCE_IDS.IDS_ACHIEVE_MASTER_OF_DELEGATION,
		RESOURCE_IDS.IDS_ACHIEVE_UNDERMINER,
		RESOURCE_IDS.IDS_ACHIEVE_SKYHUNTER,
		RESOURCE_IDS.IDS_ACHIEVE_HIGH_ROLLER,
		RESOURCE_IDS.IDS_ACHIEVE_VETERAN_GNOME,
		RESOURCE_IDS.IDS_ACHIEVE_I_REALLY_HATE_MUSHROOMS,
		RESOURCE_IDS.IDS_ACHIEVE_MILLICHIEVEMENT
	};
	
	static int[] kaAchievementPoints = { 25, 25, 25, 10, 10, 25, 50, 50, 50, 50, 50, 50, 25, 100, 50, 100 };
	
	/// <summary>
	/// File names of the icons in Resources/AchievementIcons. They are lower case so that
	/// PlatformUtility.ResourceLoadForPlatform never takes them for "FE" or "HUD" bundle assets.
	/// </summary>
	static string[] kaAchievementIconNames = {
		"i_love_mushrooms",
		"split_beam",
		"goingup_goingdown",
		"turret_inventor",
		"bargain_hunter",
		"arachnophobes_revenge",
		"garden_defender",
		"centichievement",
		"antidote",
		"master_of_delegation",
		"underminer",
		"skyhunter",
		"high_roller",
		"veteran_gnome",
		"i_really_hate_mushrooms",
		"millichievement"
	};
	
	const string kAchievementIconFolder = "AchievementIcons/";
	
	public static string[] aAchievementIconAssetsPath = GetAchievementIconAssetsPaths();
	
	static AchievementManager _sManager = null;
	
	public static AchievementManager Instance
	{
		get
		{
			if (_sManager == null)
			{
				_sManager = new AchievementManager();
			}
			return _sManager;
		}
	}
	
	/// <summary>
	/// Keyed by the int value of ACHIEVEMENT_TYPES; every value is an achievementInfo.
	/// </summary>
	public static Hashtable achievements
	{
		get { return Instance.maAchievements; }
	}
	
	public string sLanlevexLogoImageURL = "http://www.publisher.example/logo.png";
	
	/// <summary>
	/// The weapon each ladybug of this session gave, indexed by the ladybug's reward sequence id.
	/// A ladybug that gave no weapon leaves -1 in its slot.
	/// </summary>
	public int[] aLadybugRewardForSessionArray = new int[0];
	
	private Hashtable maAchievements = new Hashtable();
	
	// Achievements waiting for their popup, and the realtimeSinceStartup from which each may show.
	private List<ACHIEVEMENT_TYPES> maPendingPopups = new List<ACHIEVEMENT_TYPES>();
	private List<float> maPendingPopupTimes = new List<float>();
	
	private AchievementPopupDialog mCurrentPopup = null;
	
	private AchievementManager()
	{
		for (int i = 0; i < (int)ACHIEVEMENT_TYPES.NUMBER_OF_ACHIEVEMENT; i++)
		{
			int iTitleId = (int)kaAchievementTitleIds[i];
			maAchievements[i] = new achievementInfo(ResourceManager.Instance.GetString(iTitleId),
				ResourceManager.Instance.GetString(iTitleId + kiDescriptionIdOffset),
				kaAchievementPoints[i]);
		}
	}
	
	static string[] GetAchievementIconAssetsPaths()
	{
		string[] aPaths = new string[kaAchievementIconNames.Length];
		for (int i = 0; i < kaAchievementIconNames.Length; i++)
		{
			aPaths[i] = kAchievementIconFolder + kaAchievementIconNames[i];
		}
		return aPaths;
	}
	
	/// <summary>
	/// Only makes sure the instance, and so the table, exists.
	/// </summary>
	public void nullOp()
	{
	}
	
	public string GetAchievementIconName(int _achievementId)
	{
		return kaAchievementIconNames[_achievementId];
	}
	
	/// <summary>
	/// Unlocks during play. Besides the save, OpenFeint and the popup, the achievement goes into this
	/// level's end statistics, which the summary sends to Flurry. _fDelay is how many seconds the
	/// popup waits at least, so that several unlocked at once come one after another. The string
	/// is the platform's own achievement key; every caller passes it empty and nothing reads it here.
	/// </summary>
	public static void unlockAchievement(string _sAchievementKey, ACHIEVEMENT_TYPES _type, float _fDelay = 0f)
	{
		if (Instance.UnlockAndQueuePopup(_type, _fDelay))
		{
			CommonData.AddAchievement(_type.ToString(), DateTime.Now.ToString());
		}
	}
	
	/// <summary>
	/// Unlocks in the front end (the store), where there are no level statistics to fill.
	/// </summary>
	public static void unlockFEAchievement(string _sAchievementKey, ACHIEVEMENT_TYPES _type, float _fDelay)
	{
		Instance.UnlockAndQueuePopup(_type, _fDelay);
	}
	
	/// <summary>
	/// Returns false, and does nothing, when the achievement is already held.
	/// </summary>
	private bool UnlockAndQueuePopup(ACHIEVEMENT_TYPES _type, float _fDelay)
	{
		int iAchievementId = (int)_type;
		if (AutoSaveManager.Instance.isAchievementAchieved(iAchievementId))
		{
			return false;
		}
		
		AutoSaveManager.Instance.setAchievement(iAchievementId);
		AutoSaveManager.Instance.setAchievementToSocialServer(iAchievementId);
		
		maPendingPopups.Add(_type);
		maPendingPopupTimes.Add(Time.realtimeSinceStartup + _fDelay);
		return true;
	}
	
	/// <summary>
	/// Counts coins as they are earned in a level: holding enough of them unlocks High Roller.
	/// </summary>
	public static void tryAchievementHighRoller()
	{
		if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_HIGH_ROLLER))
		{
			return;
		}
		
		if (GameLogic.sGameLogic.GenericUserProfile.iGnomero >= kiHighRollerGnomeros)
		{
			unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_HIGH_ROLLER, 0f);
		}
	}
	
	/// <summary>
	/// Adds destroyed mushrooms to the profile's count until the achievement is held.
	/// </summary>
	public static void tryAchievementIReallyHateMushrooms(int _iMushrooms)
	{
		if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_I_REALLY_HATE_MUSHROOMS))
		{
			return;
		}
		
		UserProfile lProfile = GameLogic.sGameLogic.GenericUserProfile;
		lProfile.iIReallyHateMushrooms += _iMushrooms;
		if (lProfile.iIReallyHateMushrooms >= kiIReallyHateMushroomsCount)
		{
			unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_I_REALLY_HATE_MUSHROOMS, 0f);
		}
	}
	
	/// <summary>
	/// Adds kills made by the placed gadgets to the profile's count until the achievement is held.
	/// </summary>
	public static void tryAchievementMasterOfDelegation(int _iKills)
	{
		if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_MASTER_OF_DELEGATION))
		{
			return;
		}
		
		UserProfile lProfile = GameLogic.sGameLogic.GenericUserProfile;
		lProfile.iMasterOfDelegation += _iKills;
		if (lProfile.iMasterOfDelegation >= kiMasterOfDelegationKills)
		{
			unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_MASTER_OF_DELEGATION, 0f);
		}
	}
	
	/// <summary>
	/// Takes the profile's total of defeated waves.
	/// </summary>
	public static void tryAchievementVeteranGnome(int _iWavesDefeated)
	{
		if (_iWavesDefeated >= kiVeteranGnomeWaves)
		{
			unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_VETERAN_GNOME, 0f);
		}
	}
	
	/// <summary>
	/// Records the weapon that the ladybug with this sequence id gave.
	/// </summary>
	public void GetNewRewards(int _iSeqId, int _iWeaponType)
	{
		if (_iSeqId >= aLadybugRewardForSessionArray.Length)
		{
			int iOldLength = aLadybugRewardForSessionArray.Length;
			Array.Resize(ref aLadybugRewardForSessionArray, _iSeqId + 1);
			for (int i = iOldLength; i < aLadybugRewardForSessionArray.Length; i++)
			{
				aLadybugRewardForSessionArray[i] = -1;
			}
		}
		aLadybugRewardForSessionArray[_iSeqId] = _iWeaponType;
	}
	
	/// <summary>
	/// A new level, a restart or the main menu starts a new session: the ladybug rewards and any
	/// popup not yet shown are dropped.
	/// </summary>
	public void ResetAchievementForSession()
	{
		aLadybugRewardForSessionArray = new int[0];
		maPendingPopups.Clear();
		maPendingPopupTimes.Clear();
		if (mCurrentPopup != null)
		{
			mCurrentPopup.OnDestroy();
			mCurrentPopup = null;
		}
	}
	
	/// <summary>
	/// Counts only the achievements waiting behind the one on screen, so the popup offers "Next"
	/// while there are any and "Dismiss" after the last.
	/// </summary>
	public bool IsAchievementPopupQueueEmpty()
	{
		return maPendingPopups.Count == 0;
	}
	
	/// <summary>
	/// Called once a frame. It opens the first waiting popup once its delay is over, moves the open
	/// popup, switches it to the next achievement when "Next" is pressed, and lets it fly out and
	/// destroys it after the last. Returns false when no popup is open and none is waiting.
	/// </summary>
	public bool UpdateAchievementPopupQueue()
	{
		if (mCurrentPopup == null)
		{
			if (maPendingPopups.Count == 0)
			{
				return false;
			}
			if (Time.realtimeSinceStartup >= maPendingPopupTimes[0])
			{
				mCurrentPopup = new AchievementPopupDialog(PopPendingPopup());
			}
			return true;
		}
		
		mCurrentPopup.OnProcess();
		
		if (mCurrentPopup.WantToCloseOnNextFrame)
		{
			if (mCurrentPopup.WantToFullyCloseOnNextFrame)
			{
				mCurrentPopup.OnDestroy();
				mCurrentPopup = null;
				return maPendingPopups.Count > 0;
			}
			else if (maPendingPopups.Count > 0)
			{
				mCurrentPopup.ResetToNextAchievement((int)PopPendingPopup());
			}
			else
			{
				mCurrentPopup.ResetToClose();
			}
		}
		return true;
	}
	
	private ACHIEVEMENT_TYPES PopPendingPopup()
	{
		ACHIEVEMENT_TYPES lType = maPendingPopups[0];
		maPendingPopups.RemoveAt(0);
		maPendingPopupTimes.RemoveAt(0);
		return lType;
	}
	
	public void DrawAchievementPopup()
	{
		if (mCurrentPopup != null)
		{
			mCurrentPopup.OnDraw(ResourceManager.Instance.kaFullScreenRect, new Vector2());
		}
	}
}
