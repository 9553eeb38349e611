using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile. AutoSaveManager holds the saved one and sets its defaults
/// (InitLevelData); other callers take a copy with getUserProfile and hand it back with
/// saveUserProfile. The iCurrent* fields, the level score and the bonuses belong to the level being
/// played and are not saved.
/// </summary>
public class UserProfile
{
	/// <summary>
	/// Coins are stored as a float; iGnomero reads and writes them as a whole number.
	/// </summary>
	public float fGnomero;
	public float fHashString;

	public int iGnomero
	{
		get { return (int)fGnomero; }
		set { fGnomero = value; }
	}

	public int iWaveDefeated;
	public int iWaveDefeatedOnGround;
	public int iWaveDefeatedOnAerial;
	public int iWaveDefeatedOnUnderground;

	public int iCentipedeKilled;
	public int iSubterraneanCentipedeKilled;
	public int iAerialCentipedeKilled;

	public int iSpideWebDestroyed;
	public int iGrowingGadgetsPlanted;
	public int iBeatenLevelWithoutDie;

	/// <summary>
	/// Level indices where the one-time ladybug has already been spawned.
	/// </summary>
	public List<int> oneTimeLadybugSpawnedLevels;

	public int iNoAds1;
	public int iNoAds2;
	public int iNoAds3;
	public int iNoAds4;

	// Achievement progress.
	public int iILoveMushroom;
	public int iGoupGoDown;
	public int iBugFoe;
	public int iArachnophobesRevenge;
	public int iAntidote;
	public int iMasterOfDelegation;
	public int iFollowMe;
	public int iGreenContinent;
	public int iGardenGnome;
	public int iVeteranGnome;
	public int iIReallyHateMushrooms;
	public int iTempleReflexes;
	public ulong iGodMode;
	public int iMillichievement;
	public ulong iGreenPlanet;

	public int iGnomeCharacterID;

	public int iOpenFeintLogin;
	public int iFacebookLogin;
	public int iTwitterLogin;
	public int iGameCenterLogin;

	public int iFirstTimePlayThisGame;
	public int iFirstTimeToTheWeaponStore;
	public int iFirstTimeEnterAnyLevel;
	public int iCurrentStoreCategory;
	public int iFirstTimeKillALadyBug;

	public int iEXPPointInTotal;

	/// <summary>
	/// One "info card shown" flag per E_LOADING_ITEM_DATA entry, saved as a byte each.
	/// </summary>
	public int[] aiBugSeenList;

	public bool bSyncedWithSocialServer;
	public bool bSyncedWithStore;

	public DateTime mdtXPPotionStartTime;
	public DateTime mdtCoinPotionStartTime;
	public int iXPMissionCount;
	public int iCoinMissionCount;
	public bool bFlurryInstalledMessageSent;
	public bool bGotNewItems;

	// The level being played.
	public int iCurrentLevel;
	public int iCurrentEnvironment;
	public int iCurrentScore;
	public int iCurrentStar;
	public int iLevelScore;
	public int iLifeBonus;
	public int iQuickFinishedBonus;
	public bool bQuickFinished;

	public UserProfile()
	{
		aiBugSeenList = new int[17];
		oneTimeLadybugSpawnedLevels = new List<int>();
	}
}
