/*
 * Keeps the player's saved progress in memory and mirrors it to one binary file under Unity's
 * persistent data path. The singleton Instance builds the object and sets defaults with
 * InitLevelData. It then reads the file or creates it, and finally grants two starter weapons.
 * Shop and gameplay code change money, weapons, the six favourite slots, level records,
 * achievements and counters through the public methods. Many of those call Flush, which rewrites
 * the whole file with WriteData and broadcasts a profile-changed event unless batching (bInbatch)
 * holds the write back. ReadData and WriteData walk the same fixed field order, so a field added
 * to one must be added to the other at the same position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AutoSaveManager
{
	/// <summary>
	/// Number of missions added to a multiplier's remaining count on each purchase in
	/// BoughtCoinMultiplier and BoughtXPMultiplier.
	/// </summary>
	const int kMissionForMultiplier = 30;
	
	/// <summary>
	/// Defaults for the four iNoAds fields, set in InitLevelData. All four are positive, so
	/// isAppAdsFree reports false until setAllowAdsFree zeroes every one of them.
	/// </summary>
	const int kiNoAdsValue1 = 15;
	const int kiNoAdsValue2 = 102;
	const int kiNoAdsValue3 = 78;
	const int kiNoAdsValue4 = 65;
	
	/// <summary>
	/// Oldest save version ReadData accepts. A file whose leading float is below it throws
	/// WrongSaveFileVersionException, and InitStream then deletes it.
	/// </summary>
	const float iAutoSaveFileVersionStart = 0.9f;
	const float iAutoSaveFileVersionStart1 = 0.91f;
	const float iAutoSaveFileVersionLast = 0.91f;
	/// <summary>
	/// Version stamped at the start of every file WriteData produces.
	/// </summary>
	const float iAutoSaveFileVersionCurrent = 0.91f;
	
	/// <summary>
	/// Live profile that every getter and setter works on. Instance creates it before InitStream
	/// because InitLevelData and ReadData write into it directly.
	/// </summary>
	public UserProfile	mUserProfile = null;
	/// <summary>
	/// Ammo added per weapon by OwnAllWeapons and per favourite slot by CheatWithMoreAmmos.
	/// </summary>
	const int kCheatAmmoNumber = 10;
    /// <summary>
    /// One XP reward, built by CreateListOfUpgradeRequests or FindNextUpgrade and applied by
    /// UpgradeProfileBaseOnTheRequest. upgradeType decides which fields matter. The list builder
    /// puts -1 in weaponID for money rows and -2 for mission rows.
    /// </summary>
    public struct UpgradeRequest
    {
		public int weaponID;
		public int upgradeLevel;
		public int moneyAmount;
		public int xpLevel;
		public int xpTreshold;
		public int missionID;
		public int missionEnvID;
		public CommonData.E_ITEM_TYPE upgradeType;
		
		public bool IsWeaponUpgrade()
		{
			return CommonData.E_ITEM_TYPE.WEAPON == upgradeType;
		}
		
		public bool IsMoneyGrant()
		{
			return CommonData.E_ITEM_TYPE.MONEY == upgradeType;
		}
		
		public bool IsMissionUpgrade()
		{
			return CommonData.E_ITEM_TYPE.MISSION == upgradeType;
		}
    }
	
    /// <summary>
    /// XP total at which the reward list was last built. ReadData seeds it with the saved total,
    /// and CreateListOfUpgradeRequests moves it to each new total, so only thresholds crossed since
    /// then produce requests. Being static, it is shared by every instance.
    /// </summary>
    static int sLastReachedXP = 0;
    /// <summary>
    /// One entry per weapon key in CommonData.kWEAPONInfos. mUpgradeLevel 0 means locked and 1 to 5
    /// means owned. The constructor sizes the array, and ReadData and WriteData store exactly that
    /// many entries, so the save layout depends on the weapon count.
    /// </summary>
    private FavoriteWeaponInfo[] mOwnedWeaponInfo = null;

	/// <summary>
	/// Saved record for one environment of one level. WriteData stores it as four 32-bit ints
	/// (unlocked as 1 or 0) and one float, 20 bytes in all.
	/// </summary>
	public struct EnvironmentInfo
	{
		public bool bUnlocked;
		public int iHighestScore;
		public int iLevelWaves;
		public int iWavesDefeated;
		public float fHighestXPMultiplier;
	};
	
	/// <summary>
	/// achieved holds 0 or 1. Only achieved of the first 16 entries goes to the file; achieveId is
	/// rebuilt by InitLevelData on every start.
	/// </summary>
	public struct AchievedInfo
	{
		public short achieveId;
		public short achieved;
	};
	
	/// <summary>
	/// WriteData holds this lock for the whole write, so two threads cannot interleave output into
	/// the file. ReadData does not take it.
	/// </summary>
	public object objectForLock = new object();
	
	static AutoSaveManager _sManager = null;
	
	/// <summary>
	/// Lazily built singleton. _sManager is assigned before InitStream runs, so any call to
	/// Instance made while the save loads, for example from an event raised by Flush, returns this
	/// same object instead of building a second one.
	/// </summary>
	public static AutoSaveManager Instance
	{
		get
		{
			if (_sManager == null)
			{
				_sManager = new AutoSaveManager();
				_sManager.mUserProfile = new UserProfile();
				_sManager.InitStream();
			}
			return _sManager;
		}
	}

	/// <summary>
	/// Resets and recounts the waves of every environment of every level through Environment. The
	/// handler created first turns batching on, so Flush calls made during a game session do not
	/// write. Batching stays on after return until a Flush outside a game session, endBatchMode or
	/// the handler's finalizer clears it.
	/// </summary>
	public void initWithAllLevelData()
	{
		BatchModeHandler addBatchFlushingViewForThisScope = new BatchModeHandler();
		for(int _level=0; _level<LevelMetaData.levelsMeta.Count; _level++)
		{
			for(int _env=0; _env<LevelMetaData.levelsMeta[_level].environments.Count; _env++)
			{
				Environment.resetAll();
				Environment.setTotalWaves(_level, _env);
			}
		}
	}
	
	/// <summary>
	/// Turns batching on. While it is on and a game session exists, Flush skips writing.
	/// </summary>
	public void startBatchMode()
	{
		bInbatch = true;
	}
	
	/// <summary>
	/// Only clears the flag and writes nothing, so changes held back by batching reach the file on
	/// the next Flush.
	/// </summary>
	public void endBatchMode()
	{
		bInbatch = false;
	}
	
	/// <summary>
	/// Copies the stored struct into _envInfo. EnvironmentInfo is a value type, so editing the copy
	/// leaves the saved record unchanged. Indices must lie within 40 levels and 3 environments, or
	/// the array access throws.
	/// </summary>
	public void getEnvironmentInfo(int _level, int _env, ref EnvironmentInfo _envInfo)
	{
		_envInfo = aEnvironmentInfo[_level, _env];
	}
	
	public bool isLevelUnlocked(int _level, int _env)
	{
		return aEnvironmentInfo[_level, _env].bUnlocked;
	}
    
	public int getWavesDefeated(int _level, int _env)
	{
		return aEnvironmentInfo[_level, _env].iWavesDefeated;
	}
	
	public float getHighestXPMultiplier(int _level, int _env)
	{
		return aEnvironmentInfo[_level, _env].fHighestXPMultiplier;
	}
	
	public int getLevelHighestScore(int _level, int _env)
	{
		return aEnvironmentInfo[_level, _env].iHighestScore;
	}
	
	public int getLevelWaves(int _level, int _env)
	{
		return aEnvironmentInfo[_level, _env].iLevelWaves;
	}

	public void unlockAchievement(int achievementid)
	{
	}
	
	public void unlockAllLevel()
	{
	}
	
	public void OwnAllWeapons()
	{
		// Every weapon becomes at least level 1 and gains kCheatAmmoNumber ammo. Nothing is
		// written to disk here. Favourite slots keep their old ammo counts until something else
		// refreshes them.
		for (int index = 0; index < Instance.mOwnedWeaponInfo.Length; index++)
		{
			if (Instance.mOwnedWeaponInfo[index].mUpgradeLevel == 0)
			{
				Instance.mOwnedWeaponInfo[index].mUpgradeLevel = 1;
			}
			Instance.mOwnedWeaponInfo[index].numberOfAmmo += kCheatAmmoNumber;
		}		
	}
	
	/// <summary>
	/// Writes only when the flag actually changes, so repeated calls with the same value cost no
	/// file write.
	/// </summary>
	public void unlockLevel(int _level, int _env, bool _bUnlocked)
	{
		if (aEnvironmentInfo[_level, _env].bUnlocked != _bUnlocked)
		{
			aEnvironmentInfo[_level, _env].bUnlocked = _bUnlocked;
			Flush();
		}
	}
	
	/// <summary>
	/// Does nothing when the environment is already unlocked. Otherwise it unlocks it, deducts
	/// _gnomeros, saves, and announces the money change.
	/// </summary>
	public void unlockLevelWithMoney(int _level, int _env, int _gnomeros)
	{
		if (aEnvironmentInfo[_level, _env].bUnlocked == false)
		{
            aEnvironmentInfo[_level, _env].bUnlocked = true;
            mUserProfile.iGnomero -= _gnomeros;	
			
			Flush();
            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
		}
	}
	
	/// <summary>
	/// Six weapon ids in slot order: entries 0 to 2 are the activatable slots and 3 to 5 the
	/// draggable slots, with -1 for an empty slot. A new array is built on each read.
	/// </summary>
	public static int[] AllPlayerPreferenceWeapons
	{
		get
		{
			int[] allPlayerPreferenceWeapons = new int[6];
			for (int i = 0; i < 3; i++)
			{
				allPlayerPreferenceWeapons[i] = Instance.mFavoriteActivatableWeapon[i].weaponId;
			}
			for (int i = 3; i < 6; i++)
			{
				allPlayerPreferenceWeapons[i] = Instance.mFavoriteDraggableWeapon[i - 3].weaponId;
			}
			return allPlayerPreferenceWeapons;
		}
	}

	/// <summary>
	/// True when the id sits in any of the six slots. Passing -1 matches any empty slot.
	/// </summary>
	public bool isWeaponEquipped(int weaponid)
	{
		for (int i = 0; i < 3; i++)
		{
			if (weaponid == Instance.mFavoriteActivatableWeapon[i].weaponId)
				return true;
		}
		
		for (int i = 0; i < 3; i++)
		{
			if (weaponid == Instance.mFavoriteDraggableWeapon[i].weaponId)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Looks in the activatable slots first. A match with 0 ammo, or no match at all, falls through
	/// to the draggable slots. Returns 0 when neither group holds the weapon.
	/// </summary>
	public int getFavoriteWeaponAmmos(int weaponid)
	{
		int ammos = 0;
		for (int i = 0; i < 3; i++)
		{
			if (weaponid == Instance.mFavoriteActivatableWeapon[i].weaponId)
			{
				ammos = Instance.mFavoriteActivatableWeapon[i].numberOfAmmo;
				break;
			}
		}
		if (ammos == 0)
		{
			for (int i = 0; i < 3; i++)
			{
				if (weaponid == Instance.mFavoriteDraggableWeapon[i].weaponId)
				{
					ammos = Instance.mFavoriteDraggableWeapon[i].numberOfAmmo;
					break;
				}
			}
		}
		return ammos;
	}
	
	/// <summary>
	/// Fills info from the owned list only when the weapon is unlocked (level above 0). Otherwise
	/// weaponId becomes -1 and numberOfAmmo 0, and mUpgradeLevel keeps whatever the caller passed
	/// in.
	/// </summary>
	public void getPlayerOwnedWeaponInfos(int weaponId, ref FavoriteWeaponInfo info)
	{
		info.weaponId = -1;
		info.numberOfAmmo = 0;
		for (int i = 0; i < Instance.mOwnedWeaponInfo.Length; i++)
		{
			if (Instance.mOwnedWeaponInfo[i].mUpgradeLevel > 0 && Instance.mOwnedWeaponInfo[i].weaponId == weaponId)
			{
				info.weaponId = Instance.mOwnedWeaponInfo[i].weaponId;
				info.numberOfAmmo = Instance.mOwnedWeaponInfo[i].numberOfAmmo;
				info.mUpgradeLevel = Instance.mOwnedWeaponInfo[i].mUpgradeLevel;
				break;
			}
		}
	}
	
	/// <summary>
	/// Slot ids 0 to 2 address the activatable array, and 3 to 5 address the draggable array at
	/// slotid - 3. The emptied slot gets id -1 and no ammo. Nothing is saved here.
	/// </summary>
	public void ResetFavouriteWeapon(int slotid)
	{
		int prefersloat = slotid;
		
		if (prefersloat < 3)
		{
			Instance.mFavoriteActivatableWeapon[prefersloat].weaponId = -1;
			Instance.mFavoriteActivatableWeapon[prefersloat].numberOfAmmo = 0;
		}
		else
		{
			prefersloat -= 3;
			Instance.mFavoriteDraggableWeapon[prefersloat].weaponId = -1;
			Instance.mFavoriteDraggableWeapon[prefersloat].numberOfAmmo = 0;
		}
	}
	
	/// <summary>
	/// Uses the same slot id mapping and copies the slot's id and ammo. mUpgradeLevel in info is
	/// left as passed.
	/// </summary>
	public void getPlayerPreferenceWeaponInfos(int slotid, ref FavoriteWeaponInfo info)
	{
		int prefersloat = slotid;
		
		if (prefersloat < 3)
		{
			info.weaponId = Instance.mFavoriteActivatableWeapon[prefersloat].weaponId;
			info.numberOfAmmo = Instance.mFavoriteActivatableWeapon[prefersloat].numberOfAmmo;
		}
		else
		{
			prefersloat -= 3;
			info.weaponId = Instance.mFavoriteDraggableWeapon[prefersloat].weaponId;
			info.numberOfAmmo = Instance.mFavoriteDraggableWeapon[prefersloat].numberOfAmmo;
		}
	}
	
	/// <summary>
	/// Copies only the slot's weapon id into info and sets its ammo to 0. No state of the manager
	/// changes.
	/// </summary>
	public void setPreferenceWeaponInfosOwns(int slotid, ref FavoriteWeaponInfo info)
	{
		int prefersloat = slotid;
		
		if (prefersloat < 3)
		{
			info.weaponId = Instance.mFavoriteActivatableWeapon[prefersloat].weaponId;
			info.numberOfAmmo = 0;
		}
		else
		{
			prefersloat -= 3;
			info.weaponId = Instance.mFavoriteDraggableWeapon[prefersloat].weaponId;
			info.numberOfAmmo = 0;
		}
	}
	
	/// <summary>
	/// A slot counts as filled when its id is 0 or more; empty slots hold -1.
	/// </summary>
	public bool IsDraggableWeaponEquipped()
	{
		for (int i = 0; i < mFavoriteDraggableWeapon.Length; i++)
		{
			if (mFavoriteDraggableWeapon[i].weaponId >= 0)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsActivatableWeaponEquipped()
	{
		for (int i = 0; i < mFavoriteActivatableWeapon.Length; i++)
		{
			if (mFavoriteActivatableWeapon[i].weaponId >= 0)
			{
				return true;
			}
		}
		return false;	
	}
	
	/// <summary>
	/// Copies the owned total into the first favourite slot holding the weapon, checking draggable
	/// slots before activatable ones. If the same id sat in both groups, only the draggable slot
	/// would be updated. Called after each change to an owned weapon's ammo or level, so the slots
	/// stay in step with the owned list.
	/// </summary>
	public void RefreshFavoriteInfoAfterBuyWeapon(int weaponId, int totalAmmo)
	{
		for (int i = 0; i < mFavoriteDraggableWeapon.Length; i++)
		{
			if (mFavoriteDraggableWeapon[i].weaponId == weaponId)
			{
				mFavoriteDraggableWeapon[i].numberOfAmmo = totalAmmo;
				return;
			}
		}
		for (int i = 0; i < mFavoriteActivatableWeapon.Length; i++)
		{
			if (mFavoriteActivatableWeapon[i].weaponId == weaponId)
			{
				mFavoriteActivatableWeapon[i].numberOfAmmo = totalAmmo;
				return;
			}
		}
	}
	
	/// <summary>
	/// Buys buyCount units of ammo at the per-unit ammo price times buyCount. For example, price 20
	/// and buyCount 3 cost 60 and need a balance of at least 60. A locked weapon is unlocked at
	/// level 1 by the purchase. An unknown id or too little money returns false with no change.
	/// </summary>
	public bool BuyWeaponWithId(int weaponId, int buyCount, int numOfAmmos)
	{
        for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == weaponId)
			{
				int ammoCost = WeaponCostData.Instance.GetWeaponAmmoCost(weaponId);
                if (ammoCost * buyCount <= mUserProfile.iGnomero)
				{				
                   	mUserProfile.iGnomero -= ammoCost * buyCount;
					if (mOwnedWeaponInfo[i].mUpgradeLevel == 0)
					{
						mOwnedWeaponInfo[i].mUpgradeLevel = 1;
					}
					mOwnedWeaponInfo[i].numberOfAmmo += buyCount;

                    RefreshFavoriteInfoAfterBuyWeapon(weaponId, mOwnedWeaponInfo[i].numberOfAmmo);
					Flush();
		            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
                    return true;
                }
                return false;
            }
        }
        return false;
	}
	
	/// <summary>
	/// Free ammo grant: unlocks the weapon at level 1 if needed, adds the ammo, refreshes the
	/// matching slot and saves. An unknown id changes nothing.
	/// </summary>
	public void AddAmmoForWeapon(int aWeaponID, int aNumberOfAmmos)
	{
		for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == aWeaponID)
			{
				if (mOwnedWeaponInfo[i].mUpgradeLevel == 0)
				{
					mOwnedWeaponInfo[i].mUpgradeLevel = 1;
				}
				mOwnedWeaponInfo[i].numberOfAmmo += aNumberOfAmmos;
				RefreshFavoriteInfoAfterBuyWeapon(aWeaponID, mOwnedWeaponInfo[i].numberOfAmmo);
				
				Flush();
				break;
			}
		}		
	}
	
	/// <summary>
	/// False both for a locked weapon and for an id missing from the owned list.
	/// </summary>
	public bool IsWeaponUnlocked(int aWeaponID)
	{
		foreach (FavoriteWeaponInfo favWeaponInfo in mOwnedWeaponInfo)
		{
			if (favWeaponInfo.weaponId == aWeaponID)
			{
				return favWeaponInfo.mUpgradeLevel > 0;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the stored level, from 0 for locked up to 5. Returns -1 when the id is not in the
	/// owned list.
	/// </summary>
	public int GetWeaponCurrentLevel(int aWeaponID)
	{
		foreach (FavoriteWeaponInfo favWeaponInfo in mOwnedWeaponInfo)
		{
			if (favWeaponInfo.weaponId == aWeaponID)
			{
				return favWeaponInfo.mUpgradeLevel;
			}
		}
		return -1;	
	}
	
	/// <summary>
	/// Counts unlocked weapons whose shop category is E_SHOP_UPGRADES. The weapon id is cast to
	/// E_WEAPON_TYPES for the category lookup.
	/// </summary>
	public int GetUpgradableActivatingWeaponCount()
	{
		int upgradableActivatingWeaponCount = 0;
		for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if ((ShopCategory.I.GetCategory((E_WEAPON_TYPES)mOwnedWeaponInfo[i].weaponId) == E_SHOP_CATEGORIES.E_SHOP_UPGRADES) && mOwnedWeaponInfo[i].mUpgradeLevel > 0)
			{
				upgradableActivatingWeaponCount++;
			}
		}
		return upgradableActivatingWeaponCount;
	}
	
	/// <summary>
	/// Counts unlocked weapons whose shop category is E_SHOP_GADGETS, using the same cast.
	/// </summary>
	public int GetUpgradableDraggingWeaponCount()
	{
		int upgradableDraggingWeaponCount = 0;
		for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if ((ShopCategory.I.GetCategory((E_WEAPON_TYPES)mOwnedWeaponInfo[i].weaponId) == E_SHOP_CATEGORIES.E_SHOP_GADGETS) && mOwnedWeaponInfo[i].mUpgradeLevel > 0)
			{
				upgradableDraggingWeaponCount++;
			}
		}
		return upgradableDraggingWeaponCount;
	}

	/// <summary>
	/// Unlocks a locked weapon at level 1 with one ammo, takes no payment, and saves. Returns false
	/// if the weapon is already unlocked (any level above 0) or unknown. No money event is raised
	/// because the balance does not change.
	/// </summary>
	public bool UnlockWeaponByIdForFree(int aWeaponID)
	{
		for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == aWeaponID)
			{
				if (mOwnedWeaponInfo[i].mUpgradeLevel != 0)
				{
					return false;
				}
				int unlockCost = WeaponCostData.Instance.GetWeaponUnlockCost(aWeaponID);
				mOwnedWeaponInfo[i].numberOfAmmo++;
				mOwnedWeaponInfo[i].mUpgradeLevel = 1;
				Flush();				
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Paid unlock. It fails with no change if the weapon is already unlocked, unknown, or costs
	/// more than the balance; a cost equal to the balance is allowed and leaves 0. On success it
	/// grants one ammo and level 1, saves, and announces the money change.
	/// </summary>
	public bool UnlockWeaponById(int aWeaponID)
	{
		for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == aWeaponID)
			{
				if (mOwnedWeaponInfo[i].mUpgradeLevel != 0)
				{
					return false;
				}
				int unlockCost = WeaponCostData.Instance.GetWeaponUnlockCost(aWeaponID);
				if (unlockCost > mUserProfile.iGnomero)
				{
					return false;
				}
				mUserProfile.iGnomero -= unlockCost;
				mOwnedWeaponInfo[i].numberOfAmmo++;
				mOwnedWeaponInfo[i].mUpgradeLevel = 1;
				Flush();
                EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Raises an owned weapon by one level for the cost tied to its current level. For example, a
	/// weapon at level 2 pays GetWeaponUpgradeCost(id, 2) and becomes level 3. Locked weapons
	/// (level 0), weapons at the cap of 5, and costs above the balance are all refused.
	/// </summary>
	public bool UpgradeWeaponById(int aWeaponID)
	{
        for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == aWeaponID)
			{
                if (mOwnedWeaponInfo[i].mUpgradeLevel < 5 && mOwnedWeaponInfo[i].mUpgradeLevel > 0)
                {
                    int upgradeCost = WeaponCostData.Instance.GetWeaponUpgradeCost(aWeaponID, mOwnedWeaponInfo[i].mUpgradeLevel);
                    if (upgradeCost <= mUserProfile.iGnomero)
                    {
                        mUserProfile.iGnomero -= upgradeCost;
                        mOwnedWeaponInfo[i].mUpgradeLevel++;
        
						RefreshFavoriteInfoAfterBuyWeapon(aWeaponID, mOwnedWeaponInfo[i].numberOfAmmo);
						
						Flush();
                        EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
                        return true;
                    }
                }
                return false;
            }
        }
        return false;
	}
	
	/// <summary>
	/// Returns the xpLevel of the sItemsForXP row that grants this weapon's next level. For
	/// example, a weapon at level 2 looks for a row with its itemID and amount 3. A locked or
	/// unknown weapon counts as level 0, so the row with amount 1 is sought. Returns -1 at level 5
	/// or when no row matches.
	/// </summary>
	public int FindNextWeaponUpgradeLevel(int weaponId)
	{
		int weaponLevel = -1;
		if (!IsWeaponUnlocked(weaponId))
		{
			weaponLevel = 0;
		}
		else
		{
			weaponLevel = GetWeaponCurrentLevel(weaponId);
		}
		
		if (weaponLevel >= 5)
		{
			return -1;
		}
		
		weaponLevel++;
		
		int length = CommonData.sItemsForXP.GetLength(0);
		for (int i = 0; i < length; i++)
		{
			if (CommonData.sItemsForXP[i].itemID != weaponId)
			{
				continue;
			}
			
			if (CommonData.sItemsForXP[i].amount == weaponLevel)
			{
				return CommonData.sItemsForXP[i].xpLevel;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Fills aUpgradeList with one request per sItemsForXP row whose threshold lies above
	/// sLastReachedXP and at or below currentXP, then moves sLastReachedXP to currentXP. With
	/// thresholds 100, 250 and 500, a last total of 120 and currentXP of 600 yield rows 1 and 2. A
	/// last total of 250 skips row 1, because a threshold equal to it counts as already reached.
	/// </summary>
	public bool CreateListOfUpgradeRequests(int currentXP, ref List<UpgradeRequest> aUpgradeList)
	{
		// try to find the last reached xp level and start from there
		aUpgradeList.Clear();
		int numberOfExpElements = CommonData.sItemsForXP.GetLength(0);
		int xpLevel;
		for (xpLevel = 0; xpLevel < numberOfExpElements; xpLevel++)
		{
			if (sLastReachedXP < CommonData.sItemsForXP[xpLevel].xpThreshold)
			{
				break;
			}
		}
		
		// Every threshold is at or below the last total, so nothing is left to reward.
		// sLastReachedXP stays unchanged on this path.
		if (xpLevel == numberOfExpElements)
		{
			return false;
		}
		
		int moneyAmount = 0;
		int xpTreshold = 0;
		// Row 0 has no previous row, so the starting threshold stays 0.
		if (xpLevel > 0)
		{
			xpTreshold = CommonData.sItemsForXP[xpLevel - 1].xpThreshold;
		}
		
		for (;xpLevel < numberOfExpElements; xpLevel++)
		{
			// The scan treats rows as ordered by rising threshold, so the first row above
			// currentXP ends the walk.
			if (CommonData.sItemsForXP[xpLevel].xpThreshold > currentXP)
			{
				break;
			}
			switch (CommonData.sItemsForXP[xpLevel].itemType)
			{
			// Mission rows carry the level number in amount and the environment in missionEnvID,
			// both counted from 1; UpgradeProfileBaseOnTheRequest subtracts 1 from each.
			case CommonData.E_ITEM_TYPE.MISSION:
				UpgradeRequest missionUpgradeRequest = new UpgradeRequest();
				missionUpgradeRequest.xpLevel = CommonData.sItemsForXP[xpLevel].xpLevel;
				missionUpgradeRequest.weaponID = -2;
				missionUpgradeRequest.missionID = CommonData.sItemsForXP[xpLevel].amount;
				missionUpgradeRequest.missionEnvID = CommonData.sItemsForXP[xpLevel].missionEnvID;
				missionUpgradeRequest.xpTreshold = CommonData.sItemsForXP[xpLevel].xpThreshold;
				missionUpgradeRequest.upgradeType = CommonData.E_ITEM_TYPE.MISSION;
				aUpgradeList.Add(missionUpgradeRequest);
				break;
			case CommonData.E_ITEM_TYPE.MONEY:
				UpgradeRequest moneyUpgradeRequest = new UpgradeRequest();
				moneyUpgradeRequest.xpLevel = CommonData.sItemsForXP[xpLevel].xpLevel;
				moneyUpgradeRequest.weaponID = -1;
				moneyUpgradeRequest.moneyAmount = CommonData.sItemsForXP[xpLevel].amount;
				moneyUpgradeRequest.xpTreshold = CommonData.sItemsForXP[xpLevel].xpThreshold;
				moneyUpgradeRequest.upgradeType = CommonData.E_ITEM_TYPE.MONEY;
				aUpgradeList.Add(moneyUpgradeRequest);
				break;
			// A weapon row is reported only when it grants a higher level than the weapon has now.
			// A weapon already at level 5 is skipped. An id missing from the owned list reports
			// level -1, so its row passes for any amount of 0 or more.
			case CommonData.E_ITEM_TYPE.WEAPON:
			{
				int weaponId = CommonData.sItemsForXP[xpLevel].itemID;
				int currentWeaponLevel = GetWeaponCurrentLevel(weaponId);
                if (currentWeaponLevel < 5 || currentWeaponLevel == 0)
                {
                    xpTreshold = CommonData.sItemsForXP[xpLevel].xpThreshold;
                    if (CommonData.sItemsForXP[xpLevel].amount > currentWeaponLevel)
                    {
                        UpgradeRequest weaponUpgradeRequest = new UpgradeRequest();
                        weaponUpgradeRequest.xpLevel = CommonData.sItemsForXP[xpLevel].xpLevel;
                        weaponUpgradeRequest.weaponID = weaponId;
                        weaponUpgradeRequest.upgradeLevel = CommonData.sItemsForXP[xpLevel].amount;
                        weaponUpgradeRequest.xpTreshold = xpTreshold;
                        weaponUpgradeRequest.upgradeType = CommonData.E_ITEM_TYPE.WEAPON;
                        aUpgradeList.Add(weaponUpgradeRequest);
                    }
                }
    			break;
			}
			}
		}
		if (moneyAmount > 0)
		{
			UpgradeRequest moneyUpgradeRequest = new UpgradeRequest();
			moneyUpgradeRequest.xpLevel = xpLevel + 1;
			moneyUpgradeRequest.weaponID = -1;
			moneyUpgradeRequest.moneyAmount = moneyAmount;
			moneyUpgradeRequest.xpTreshold = xpTreshold;
			moneyUpgradeRequest.upgradeType = CommonData.E_ITEM_TYPE.MONEY;
			aUpgradeList.Add(moneyUpgradeRequest);			
		}
		// Stored only after the walk, so the next call starts from this total.
		sLastReachedXP = currentXP;
		return aUpgradeList.Count > 0;
	}
	
	/// <summary>
	/// Applies one request. A locked weapon is unlocked at level 1 whatever upgradeLevel asks for,
	/// while an owned one jumps to upgradeLevel through UpgradeWeaponToLevel. Money is added to the
	/// balance directly and announced.
	/// </summary>
	public bool UpgradeProfileBaseOnTheRequest(UpgradeRequest _request)
	{
		bool didAppliedUpgrade = false;
		if (_request.IsWeaponUpgrade())
		{
			if (GetWeaponCurrentLevel(_request.weaponID) == 0)
			{
				UnlockWeaponByIdForFree(_request.weaponID);
			}
			else
			{
				UpgradeWeaponToLevel(_request.weaponID, _request.upgradeLevel);
			}
			didAppliedUpgrade = true;
		}
		else if (_request.IsMoneyGrant())
		{
			mUserProfile.iGnomero += _request.moneyAmount;
			EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
			didAppliedUpgrade = true;
		}
		else if (_request.IsMissionUpgrade())
		{
			// Mission ids count from 1 and are turned into array indices here. For example,
			// missionID 2 with missionEnvID 1 unlocks aEnvironmentInfo[1, 0]. unlockLevel saves by
			// itself, so this branch does not set didAppliedUpgrade.
			int iLevelIndex = _request.missionID - 1;
			int iEnvionmentIndex = _request.missionEnvID - 1;
			if (!Instance.isLevelUnlocked(iLevelIndex, iEnvionmentIndex))
			{
				unlockLevel(iLevelIndex, iEnvionmentIndex, true);
				EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.LEVEL_ITEM_NEED_UPDATE_EVENT);
			}
		}
		
		
		// One save covers the weapon or money change. The weapon helpers may already have saved,
		// so a weapon request can write twice.
		if (didAppliedUpgrade)
		{
			Flush();
		}
		
		return false;
	}

    /// <summary>
    /// Threshold of the last row at or below currentExp. With thresholds 100, 250 and 500, an exp
    /// of 300 gives 250, 50 gives 0, and 900 gives 500.
    /// </summary>
    public int FindCurrentXPLevelBase(int currentExp)
    {
        int length = CommonData.sItemsForXP.GetLength(0);
        for (int i = 0; i < length; i++)
        {
            if (currentExp < CommonData.sItemsForXP[i].xpThreshold)
            {
           		if (i == 0)
				{
					return 0;
				}
				return CommonData.sItemsForXP[i - 1].xpThreshold;
            }
        }
        return CommonData.sItemsForXP[CommonData.sItemsForXP.Length - 1].xpThreshold;
    }
	
	/// <summary>
	/// Threshold of the first row above currentExp, capped at the last row. With thresholds 100,
	/// 250 and 500, an exp of 50 gives 100, 150 gives 250, and both 300 and 900 give 500.
	/// </summary>
	public int FindNextXPLevelBase(int currentExp)
	{
        int length = CommonData.sItemsForXP.GetLength(0);
		int returnValue = 0;
		int i = 0;
        for (; i < length; i++)
        {
            if (currentExp < CommonData.sItemsForXP[i].xpThreshold)
                {
					break;
                }
        }
		
		if (i >= length - 1)
		{
			return CommonData.sItemsForXP[length - 1].xpThreshold;
		}
		
		if (i == 0)
		{
			return CommonData.sItemsForXP[0].xpThreshold;
		}
		return CommonData.sItemsForXP[i].xpThreshold;
	}
	
	/// <summary>
	/// Describes the reward of the first row above currentXP without changing any state. xpLevel
	/// receives the row index, not the row's own xpLevel field. Money rows fill moneyAmount and
	/// weapon rows fill weaponID and upgradeLevel; other types leave those fields as the caller
	/// passed them. Returns false once currentXP is at or past the last threshold.
	/// </summary>
	public bool FindNextUpgrade(int currentXP, ref UpgradeRequest aUpgrade)
	{
		// try to find the last reached xp level and start from there
		int numberOfExpElements = CommonData.sItemsForXP.GetLength(0);
		int moneyAmount = 0;
		int xpLevel;
		for (xpLevel = 0; xpLevel < numberOfExpElements; xpLevel++)
		{
			if (currentXP < CommonData.sItemsForXP[xpLevel].xpThreshold)
			{
				break;
			}
		}
		
		if (xpLevel == numberOfExpElements)
		{
			return false;
		}
		
		aUpgrade.xpLevel = xpLevel;
		aUpgrade.xpTreshold = CommonData.sItemsForXP[xpLevel].xpThreshold;
		aUpgrade.upgradeType = CommonData.sItemsForXP[xpLevel].itemType;
		switch(CommonData.sItemsForXP[xpLevel].itemType)
		{
		case CommonData.E_ITEM_TYPE.MONEY:
			aUpgrade.weaponID = -1;
			aUpgrade.moneyAmount = CommonData.sItemsForXP[xpLevel].amount;
			break;
		case CommonData.E_ITEM_TYPE.WEAPON:
			aUpgrade.xpLevel = xpLevel;
			aUpgrade.weaponID = CommonData.sItemsForXP[xpLevel].itemID;
			aUpgrade.upgradeLevel = CommonData.sItemsForXP[xpLevel].amount;
			break;
		}

		return true;
	}

    /// <summary>
    /// xpLevel field of the last row at or below currentXP, or 0 below the first threshold. With
    /// thresholds 100 and 250 on rows of level 1 and 2, 120 XP gives 1 and 300 gives 2.
    /// </summary>
    public int FindXPLevel(int currentXP)
    {
        for (int i = 0; i < CommonData.sItemsForXP.Length; i++)
        {
            if (CommonData.sItemsForXP[i].xpThreshold > currentXP)
            {
				if (i == 0)
				{
					return 0;
				}
				return CommonData.sItemsForXP[i - 1].xpLevel;
            }
        }
        return CommonData.sItemsForXP[CommonData.sItemsForXP.Length - 1].xpLevel;
    }

    public int GetCurrentXPLevel()
    {
        return FindXPLevel(getTotalExp());
    }

    /// <summary>
    /// Binary search on the xpLevel field, so rows are expected to be sorted by it. Values outside
    /// 0 to row count minus 1 return 0. The loop narrows min and max toward the target and returns
    /// the threshold of the row at the final mid. With 5 rows, row 2 is checked first and the
    /// search stops at once if that row's level matches.
    /// </summary>
    public int GetXPPointByXPLevel(int aXPLevel)
    {
        if (aXPLevel < 0 || aXPLevel > CommonData.sItemsForXP.Length - 1)
        {
            return 0;
        }

        int size = CommonData.sItemsForXP.Length - 1;

        int min = 0;
        int max = size;
        int mid = size / 2;

        while (min < max)
        {
            int xpLevel = CommonData.sItemsForXP[mid].xpLevel;

            if (xpLevel == aXPLevel)
            {
                break;
            }
            else if (xpLevel < aXPLevel)
            {
                min = mid + 1;
            }
            else
            {
                max = mid - 1;
            }

            mid = (min + max) / 2;
        }

        return CommonData.sItemsForXP[mid].xpThreshold;
    }

	/// <summary>
	/// Like UpgradeWeaponById but with no charge and no money event. A weapon at level 1 to 4 goes
	/// up by one; locked, maxed or unknown weapons return false.
	/// </summary>
	public bool UpgradeWeaponByIdForFree(int aWeaponID)
	{
        for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == aWeaponID)
			{
                if (mOwnedWeaponInfo[i].mUpgradeLevel < 5 && mOwnedWeaponInfo[i].mUpgradeLevel > 0)
                {
                    mOwnedWeaponInfo[i].mUpgradeLevel++;
       
					RefreshFavoriteInfoAfterBuyWeapon(aWeaponID, mOwnedWeaponInfo[i].numberOfAmmo);
					
					Flush();
                    return true;
                }
                return false;
            }
        }
        return false;
	}
	
	/// <summary>
	/// Sets an owned weapon below level 5 straight to aLevel, for example from level 2 to 4 in one
	/// step. A target at or below the current level, a locked weapon, a level-5 weapon or an
	/// unknown id returns false. aLevel itself is not capped here.
	/// </summary>
	public bool UpgradeWeaponToLevel(int aWeaponID, int aLevel)
	{
        for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			if (mOwnedWeaponInfo[i].weaponId == aWeaponID)
			{
                if (mOwnedWeaponInfo[i].mUpgradeLevel < 5 && mOwnedWeaponInfo[i].mUpgradeLevel > 0)
                {
					if (aLevel <= mOwnedWeaponInfo[i].mUpgradeLevel)
					{
						return false;
					}
                    mOwnedWeaponInfo[i].mUpgradeLevel = aLevel;
					
					RefreshFavoriteInfoAfterBuyWeapon(aWeaponID, mOwnedWeaponInfo[i].numberOfAmmo);
					
					Flush();
                    return true;
                }
                return false;
            }
        }
        return false;
	}

    /// <summary>
    /// Same test as IsWeaponUnlocked: the id is in the owned list with a level above 0.
    /// </summary>
    public bool isWeaponOwned(int weaponId)
    {
        foreach (FavoriteWeaponInfo favWeaponInfo in mOwnedWeaponInfo)
        {
            if (favWeaponInfo.weaponId == weaponId && favWeaponInfo.mUpgradeLevel > 0)
            {
				return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts a weapon into slot 0 to 2 (activatable) or 3 to 5 (draggable). Equipping also raises
    /// the owned entry to at least level 1 and at least one ammo, and the slot takes that ammo
    /// count; an owned weapon with 0 ammo becomes 1 and the slot shows 1. Nothing is saved here.
    /// </summary>
    public void SetFavoriteWeaponForSlot(int _preferslotid, int weaponid)
    {
        int prefersloat = _preferslotid;
        if (prefersloat < 3)
        {
           for(int i=0;i<prefersloat;i++)
            {
                if (mFavoriteActivatableWeapon[i].weaponId == -1)
                {
                    break;
                }
            }
            mFavoriteActivatableWeapon[prefersloat].weaponId = weaponid;
			int numOfAmmo = 0;
			for (int j = 0; j < Instance.mOwnedWeaponInfo.Length; j++)
			{
				if (Instance.mOwnedWeaponInfo[j].weaponId == weaponid)
				{
					if (Instance.mOwnedWeaponInfo[j].mUpgradeLevel == 0)
					{
						Instance.mOwnedWeaponInfo[j].mUpgradeLevel = 1;
					}
					if (Instance.mOwnedWeaponInfo[j].numberOfAmmo == 0)
					{
						Instance.mOwnedWeaponInfo[j].numberOfAmmo = 1;
					}
					mFavoriteActivatableWeapon[prefersloat].numberOfAmmo = Instance.mOwnedWeaponInfo[j].numberOfAmmo;
					// The logged slot id is the index within its group.
					DebugLogger.DEBUG_INFO("For slotid(" + prefersloat + ") -- weapon(" + weaponid + ") will have " + Instance.mOwnedWeaponInfo[j].numberOfAmmo + " ammos");
					break;
				}
			}
        }
        else
        {
            prefersloat = _preferslotid - 3;
            for (int i = 0; i < prefersloat; i++)
            {
                if (mFavoriteDraggableWeapon[i].weaponId == -1)
                {
                    break;
                }
            }
            
            mFavoriteDraggableWeapon[prefersloat].weaponId = weaponid;

			int numOfAmmo = 0;
			for (int j = 0; j < Instance.mOwnedWeaponInfo.Length; j++)
			{
				if (Instance.mOwnedWeaponInfo[j].weaponId == weaponid)
				{
					if (Instance.mOwnedWeaponInfo[j].mUpgradeLevel == 0)
					{
						Instance.mOwnedWeaponInfo[j].mUpgradeLevel = 1;
					}
					if (Instance.mOwnedWeaponInfo[j].numberOfAmmo == 0)
					{
						Instance.mOwnedWeaponInfo[j].numberOfAmmo = 1;
					}
					mFavoriteDraggableWeapon[prefersloat].numberOfAmmo = Instance.mOwnedWeaponInfo[j].numberOfAmmo;
					// For draggable slots the logged index is 0 to 2, not the 3 to 5 id the caller
					// passed.
					DebugLogger.DEBUG_INFO("For slotid(" + prefersloat + ") -- weapon(" + weaponid + ") will have " + Instance.mOwnedWeaponInfo[j].numberOfAmmo + " ammos");
					break;
				}
			}
        }
    }
	
	/// <summary>
	/// Adds kCheatAmmoNumber to every favourite slot, empty ones included, then copies each slot's
	/// new total to the owned entry with the same id. The owned total is replaced, not increased: a
	/// slot at 4 becomes 14 and the owned entry becomes 14 whatever it held. No save is made.
	/// </summary>
	public void CheatWithMoreAmmos()
	{
		for (int i = 0; i < mFavoriteDraggableWeapon.Length; i++)
		{
			mFavoriteDraggableWeapon[i].numberOfAmmo += kCheatAmmoNumber;
			// Update the numbers in Onwed weapons
             for (int j = 0; j < Instance.mOwnedWeaponInfo.Length; j++)
			{
				if (Instance.mOwnedWeaponInfo[j].weaponId == mFavoriteDraggableWeapon[i].weaponId)
				{
					Instance.mOwnedWeaponInfo[j].numberOfAmmo = mFavoriteDraggableWeapon[i].numberOfAmmo;
					DebugLogger.DEBUG_INFO("For slotid(" + i + ") -- weapon(" + mFavoriteDraggableWeapon[i].weaponId + ") will have " + Instance.mOwnedWeaponInfo[j].numberOfAmmo + " ammos");
					break;
				}
			}
		}
		
		for (int i = 0; i < mFavoriteActivatableWeapon.Length; i++)
		{
			mFavoriteActivatableWeapon[i].numberOfAmmo += kCheatAmmoNumber;

			// Update the numbers in Onwed weapons
             for (int j = 0; j < Instance.mOwnedWeaponInfo.Length; j++)
			{
				if (Instance.mOwnedWeaponInfo[j].weaponId == mFavoriteActivatableWeapon[i].weaponId)
				{
					Instance.mOwnedWeaponInfo[j].numberOfAmmo = mFavoriteActivatableWeapon[i].numberOfAmmo;
					DebugLogger.DEBUG_INFO("For slotid(" + i + ") -- weapon(" + mFavoriteActivatableWeapon[i].weaponId + ") will have " + Instance.mOwnedWeaponInfo[j].numberOfAmmo + " ammos");
					break;
				}
			}
		}
	}

    /// <summary>
    /// Uses up ammo during play. If the slot now holds another weapon, the call is ignored. Both
    /// the slot count and the owned count drop by _dropNumber, but only the owned count is clamped;
    /// for example, owned 3 minus 5 becomes 0. Locked weapons keep their owned count. No save is
    /// made.
    /// </summary>
    public void ReduceWeaponForSlot(int _preferslotid, int weaponid, int _dropNumber)
    {
        int prefersloat = _preferslotid;
        if (prefersloat < 3)
        {
			// consider the case that it has been changed
			if (Instance.mFavoriteActivatableWeapon[prefersloat].weaponId != weaponid)
			{
				return;
			}
			
			Instance.mFavoriteActivatableWeapon[prefersloat].numberOfAmmo -= _dropNumber;
			int numOfAmmo = 0;
            for (int i = 0; i < Instance.mOwnedWeaponInfo.Length; i++)
            {
                if (Instance.mOwnedWeaponInfo[i].weaponId == weaponid)
                {
                    if (Instance.mOwnedWeaponInfo[i].mUpgradeLevel > 0)
                    {
                        Instance.mOwnedWeaponInfo[i].numberOfAmmo -= _dropNumber;
                        if (Instance.mOwnedWeaponInfo[i].numberOfAmmo <= 0)
                        {
                            Instance.mOwnedWeaponInfo[i].numberOfAmmo = 0;
                        }
                    }
                    break;
                }
			}
        }
        else
        {
            prefersloat = _preferslotid - 3;
			
			if (Instance.mFavoriteDraggableWeapon[prefersloat].weaponId != weaponid)
			{
				return;
			}
			Instance.mFavoriteDraggableWeapon[prefersloat].numberOfAmmo -= _dropNumber;
            int numOfAmmo = 0;
			for (int i = 0; i < Instance.mOwnedWeaponInfo.Length; i++)
			{                
				if (Instance.mOwnedWeaponInfo[i].weaponId == weaponid)
				{
					if (Instance.mOwnedWeaponInfo[i].mUpgradeLevel > 0)
					{
						Instance.mOwnedWeaponInfo[i].numberOfAmmo -= _dropNumber;
						if (Instance.mOwnedWeaponInfo[i].numberOfAmmo <= 0)
						{
							Instance.mOwnedWeaponInfo[i].numberOfAmmo = 0;
						}
					}
					break;
				}
			}
        }
    }
	
	/// <summary>
	/// Unlocks every environment LevelMetaData reports. Each unlockLevel call writes on its own
	/// unless batching holds the writes back; afterwards a single event asks the level list to
	/// refresh.
	/// </summary>
	public void unlockAllLevels()
	{
		for (int iLevel = 0; iLevel < LevelMetaData.getLevelCount(); iLevel++)
		{
			for (int iEnv = 0; iEnv < LevelMetaData.getEnvironmentsCountForLevel(iLevel); iEnv++)
			{
				unlockLevel(iLevel, iEnv, true);
			}
		}
		EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.LEVEL_ITEM_NEED_UPDATE_EVENT);
	}

	/// <summary>
	/// Keeps the maximum: a lower or equal score neither changes the record nor saves.
	/// </summary>
	public void setLevelHighestScore(int _level, int _env, int _mHiScore)
	{
		if (aEnvironmentInfo[_level, _env].iHighestScore < _mHiScore)
		{
			aEnvironmentInfo[_level, _env].iHighestScore = _mHiScore;
			Flush();
		}
	}

	/// <summary>
	/// Keeps the maximum count of defeated waves and saves only when it rises.
	/// </summary>
	public void setWaveDefeated(int _level, int _env, int defeatedWave)
	{
		if (aEnvironmentInfo[_level, _env].iWavesDefeated < defeatedWave)
		{
			aEnvironmentInfo[_level, _env].iWavesDefeated = defeatedWave;
			Flush();
		}
	}
	
	/// <summary>
	/// Keeps the largest multiplier seen; the default from InitLevelData is 1.
	/// </summary>
	public void setHighestXPMultiplier(int _level, int _env, float _fHighestXPMultiplier)
	{
		if (aEnvironmentInfo[_level, _env].fHighestXPMultiplier < _fHighestXPMultiplier)
		{
			aEnvironmentInfo[_level, _env].fHighestXPMultiplier = _fHighestXPMultiplier;
			Flush();
		}
	}
	
	/// <summary>
	/// Any different value replaces the stored count and saves; the default is 3 waves.
	/// </summary>
	public void setLevelWaves(int _level, int _env, int _mNumWaves)
	{
		if (aEnvironmentInfo[_level, _env].iLevelWaves != _mNumWaves)
		{
			aEnvironmentInfo[_level, _env].iLevelWaves = _mNumWaves;
			Flush();
		}
	}
	
	public bool oneTimeLadybugSpawned(int levelid)
    {
		return true;
	}
	
	/// <summary>
	/// Appends the level to the saved list and saves. Duplicates are kept, and each one is written
	/// to the file.
	/// </summary>
	public void setOneTimeLadybugSpawnedLevel(int levelid)
	{
		mUserProfile.oneTimeLadybugSpawnedLevels.Add(levelid);
		Flush();
	}
           
    /// <summary>
    /// Raises the login counter and saves on every call.
    /// </summary>
    public void loginOpenFeint()
    {
        mUserProfile.iOpenFeintLogin += 1;
        Flush();
    }
    public bool hasloginOpenFeint()
    {
        return mUserProfile.iOpenFeintLogin > 0;       
    }
	
	/// <summary>
	/// The counter is raised first, so only the call that moves it from 0 to 1 grants 1000 coins,
	/// plays the sound and saves. Later calls raise the counter in memory only, and the new count
	/// reaches the file with the next write.
	/// </summary>
	public void loginFacebook()
	{
		mUserProfile.iFacebookLogin += 1;
		if (0 == (mUserProfile.iFacebookLogin - 1))
		{
            AudioManager.Instance.PlayEffect("ScoreCoin");
			mUserProfile.iGnomero += 1000;
			Flush();
            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
		}
	}
	public bool hasloginFacebook()
    {
        return mUserProfile.iFacebookLogin > 0;       
    }
	
	/// <summary>
	/// Same rule as the method above: only the first call grants 1000 coins and saves.
	/// </summary>
	public void loginTwitter()
	{
		mUserProfile.iTwitterLogin += 1;
		if (0 == (mUserProfile.iTwitterLogin - 1))
		{
            AudioManager.Instance.PlayEffect("ScoreCoin");
			mUserProfile.iGnomero += 1000;
			Flush();
            EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
		}
	}
	
	public bool hasloginTwitter()
    {
        return mUserProfile.iTwitterLogin > 0;       
    }
         
    /// <summary>
    /// Raises the login counter and saves on every call, with no reward.
    /// </summary>
    public void loginGameCenter()
    {
        mUserProfile.iGameCenterLogin += 1;
        Flush();
    }
    public bool hasloginGameCenter()
    {
        return mUserProfile.iGameCenterLogin > 0;       
    }
		
	public bool isFirstTimePlayThisGame()
	{
		return mUserProfile.iFirstTimePlayThisGame == 0;
	}
	
	/// <summary>
	/// iFirstTimeToTheWeaponStore works as a stage counter. It is 0 before the first store visit, 1
	/// after ResetFirstTimeToTheWeaponStore, and ResetFirstTimeShowEquipTutorial adds one each
	/// time. This test is true only at stage 0.
	/// </summary>
	public bool isFirstTimeToTheWeaponStore()
	{
		return (mUserProfile.iFirstTimeToTheWeaponStore <= 0);
	}
	
	/// <summary>
	/// True at stages 0 and 1, so it turns false after the first ResetFirstTimeShowEquipTutorial
	/// that follows a store visit.
	/// </summary>
	public bool isFirstTimeHasAnyWeaponInStore()
	{
		return (mUserProfile.iFirstTimeToTheWeaponStore <= 1);
	}
	
	public bool isFirstTimeEnterAnyLevel()
	{
		return mUserProfile.iFirstTimeEnterAnyLevel == 0;
	}

	public bool isFirstTimeKillALadyBug()
	{
		return mUserProfile.iFirstTimeKillALadyBug == 0;
	}
	
	public int getTotalCoin()
	{
		return mUserProfile.iGnomero;
	}	
	
	public int getTotalExp()
	{
		return mUserProfile.iEXPPointInTotal;
	}	
	
	
	public bool isSyncedWithSocialServer()
	{
		return mUserProfile.bSyncedWithSocialServer;
	}

    /// <summary>
    /// Set once and saved. RefreshAchievement calls this after each sync pass.
    /// </summary>
    public void SetSyncedWithSocialServer()
    {
        mUserProfile.bSyncedWithSocialServer = true;
        Flush();
    }
	
	public bool isSyncedWithStore()
	{
		return mUserProfile.bSyncedWithStore;
	}
    
    /// <summary>
    /// Indexes the 17-entry seen list by the enum value; nonzero means seen.
    /// </summary>
    public bool getBugInfoShown(E_LOADING_ITEM_DATA _type)
    {
        return mUserProfile.aiBugSeenList[(int)_type] != 0;
    }
    
    /// <summary>
    /// Saves at once even inside a batch by clearing bInbatch around Flush and restoring it
    /// afterwards.
    /// </summary>
    public void setBugInfoShown(E_LOADING_ITEM_DATA _type)
    {
		mUserProfile.aiBugSeenList[(int)_type] = 1;
		bool originalBatchValue = bInbatch;
		bInbatch = false;
        Flush();
		bInbatch = originalBatchValue;
    }

	/// <summary>
	/// Each Reset method copies the profile, changes one field and hands the copy to
	/// saveUserProfile, which writes because that field now differs. This one also sets the
	/// CommonData flag in memory.
	/// </summary>
	public void ResetFirstTimePlayThisGame()
	{
		UserProfile newUserProfile = new UserProfile();
		getUserProfile(ref newUserProfile);
		newUserProfile.iFirstTimePlayThisGame = 1;
		saveUserProfile(ref newUserProfile);
		CommonData.sbFirstTimeIntoThisGame = true;
    }

    /// <summary>
    /// Moves the store counter to stage 1.
    /// </summary>
    public void ResetFirstTimeToTheWeaponStore()
    {
		UserProfile newUserProfile = new UserProfile();
		getUserProfile(ref newUserProfile);
		newUserProfile.iFirstTimeToTheWeaponStore = 1;
		saveUserProfile(ref newUserProfile);
    }
	
    /// <summary>
    /// Advances the store counter one stage per call, for example from 1 to 2.
    /// </summary>
    public void ResetFirstTimeShowEquipTutorial()
    {
		UserProfile newUserProfile = new UserProfile();
		getUserProfile(ref newUserProfile);
		newUserProfile.iFirstTimeToTheWeaponStore++;
		saveUserProfile(ref newUserProfile);
    }
	
	public void ResetFirstTimeEnterAnyLevel()
	{
		UserProfile newUserProfile = new UserProfile();
		getUserProfile(ref newUserProfile);
		newUserProfile.iFirstTimeEnterAnyLevel = 1;
		saveUserProfile(ref newUserProfile);
	}

	/// <summary>
	/// Forces the save past any batch, in the same way as setBugInfoShown.
	/// </summary>
	public void ResetFirstTimeKillALadyBug()
	{
		bool originalStatus = bInbatch;
		bInbatch = false;
		UserProfile newUserProfile = new UserProfile();
		getUserProfile(ref newUserProfile);
		newUserProfile.iFirstTimeKillALadyBug = 1;
		saveUserProfile(ref newUserProfile);
		bInbatch = originalStatus;
    }
	
	/// <summary>
	/// Copies the persistent profile fields into _profile for saveUserProfile to compare later.
	/// iGnomero, the iNoAds fields and the spawned-level list are neither copied here nor read back
	/// there, so changes to them on a copy are not saved.
	/// </summary>
	public void getUserProfile(ref UserProfile _profile)
	{
		_profile.fGnomero = mUserProfile.fGnomero;
		
		_profile.fHashString = mUserProfile.fHashString;
		
		_profile.iWaveDefeated = mUserProfile.iWaveDefeated;
		_profile.iWaveDefeatedOnGround = mUserProfile.iWaveDefeatedOnGround;
		_profile.iWaveDefeatedOnAerial = mUserProfile.iWaveDefeatedOnAerial;
		_profile.iWaveDefeatedOnUnderground = mUserProfile.iWaveDefeatedOnUnderground;
		
		_profile.iCentipedeKilled = mUserProfile.iCentipedeKilled;
		_profile.iSubterraneanCentipedeKilled = mUserProfile.iSubterraneanCentipedeKilled;
		_profile.iAerialCentipedeKilled = mUserProfile.iAerialCentipedeKilled;

		_profile.iSpideWebDestroyed = mUserProfile.iSpideWebDestroyed;  
		
		_profile.iGrowingGadgetsPlanted = mUserProfile.iGrowingGadgetsPlanted;
		
		_profile.iBeatenLevelWithoutDie = mUserProfile.iBeatenLevelWithoutDie;
		
		_profile.iILoveMushroom = mUserProfile.iILoveMushroom;
		_profile.iGoupGoDown = mUserProfile.iGoupGoDown;
		_profile.iBugFoe = mUserProfile.iBugFoe;
		_profile.iArachnophobesRevenge = mUserProfile.iArachnophobesRevenge;
		_profile.iAntidote = mUserProfile.iAntidote;
		_profile.iMasterOfDelegation = mUserProfile.iMasterOfDelegation;
		_profile.iFollowMe = mUserProfile.iFollowMe;
		_profile.iGreenContinent = mUserProfile.iGreenContinent;		
		_profile.iGardenGnome = mUserProfile.iGardenGnome;
		_profile.iVeteranGnome = mUserProfile.iVeteranGnome;
		_profile.iIReallyHateMushrooms = mUserProfile.iIReallyHateMushrooms;
		_profile.iTempleReflexes = mUserProfile.iTempleReflexes;
		_profile.iGodMode = mUserProfile.iGodMode;
		_profile.iMillichievement = mUserProfile.iMillichievement;
		_profile.iGreenPlanet = mUserProfile.iGreenPlanet;
		
		_profile.iGnomeCharacterID = mUserProfile.iGnomeCharacterID;
		
		
		_profile.iOpenFeintLogin = mUserProfile.iOpenFeintLogin;
		_profile.iFacebookLogin = mUserProfile.iFacebookLogin;
		_profile.iTwitterLogin = mUserProfile.iTwitterLogin;
		_profile.iGameCenterLogin = mUserProfile.iGameCenterLogin;
		
		_profile.iFirstTimePlayThisGame = mUserProfile.iFirstTimePlayThisGame;
		_profile.iFirstTimeToTheWeaponStore = mUserProfile.iFirstTimeToTheWeaponStore;
		_profile.iFirstTimeEnterAnyLevel = mUserProfile.iFirstTimeEnterAnyLevel;
		_profile.iCurrentStoreCategory = mUserProfile.iCurrentStoreCategory;
		_profile.iFirstTimeKillALadyBug = mUserProfile.iFirstTimeKillALadyBug;
		
		_profile.iEXPPointInTotal = mUserProfile.iEXPPointInTotal;
		
		// 17 matches the size the bug-seen list is saved with.
		for (int i = 0; i < 17; i++)
		{
			_profile.aiBugSeenList[i] = mUserProfile.aiBugSeenList[i];
		}
		
		_profile.bSyncedWithSocialServer = mUserProfile.bSyncedWithSocialServer;
		_profile.bSyncedWithStore = mUserProfile.bSyncedWithStore;
		_profile.mdtXPPotionStartTime = mUserProfile.mdtXPPotionStartTime;
		_profile.mdtCoinPotionStartTime = mUserProfile.mdtCoinPotionStartTime;
		_profile.iXPMissionCount = mUserProfile.iXPMissionCount;
		_profile.iCoinMissionCount = mUserProfile.iCoinMissionCount;
		_profile.bFlurryInstalledMessageSent = mUserProfile.bFlurryInstalledMessageSent;
		_profile.bGotNewItems = mUserProfile.bGotNewItems;
	}
	
	public int GetCurrentStoreCategory()
	{
		return mUserProfile.iCurrentStoreCategory;
	}
	
	/// <summary>
	/// Writes only when the category changes.
	/// </summary>
	public void SetCurrentStoreCategory(int currentStore)
	{
		if (mUserProfile.iCurrentStoreCategory != currentStore)
		{
			mUserProfile.iCurrentStoreCategory = currentStore;
			Flush();
		}
	}

	public int GetGnomeCharacterID()
	{
		return mUserProfile.iGnomeCharacterID;
	}
	
	/// <summary>
	/// Merges a profile copy back field by field, marking bHasChanged on any difference, and saves
	/// once at the end. An unchanged copy causes no write and no refresh.
	/// </summary>
	public void saveUserProfile(ref UserProfile _profile)
	{
		bool bHasChanged = false;
		if (mUserProfile.fGnomero != _profile.fGnomero)
		{
			mUserProfile.fGnomero = _profile.fGnomero;
			bHasChanged = true;
		}
		
		if (mUserProfile.fHashString != _profile.fHashString)
		{
			mUserProfile.fHashString = _profile.fHashString;
			bHasChanged = true;
		}
		
		// While a game session exists and the gnome is dead, the copy's iCurrentScore may raise
		// the high score of the current level and environment.
		if (GameLogic.sGameLogic != null)
		{
			if (GameLogic.sGnomeController.IsDead())
			{
				if (aEnvironmentInfo[GameLogic.CurrentLevel, GameLogic.CurrentEnvironment].iHighestScore < _profile.iCurrentScore)
				{
					aEnvironmentInfo[GameLogic.CurrentLevel, GameLogic.CurrentEnvironment].iHighestScore = _profile.iCurrentScore;
					bHasChanged = true;
				}
			}
		}
		
		if (mUserProfile.iWaveDefeated != _profile.iWaveDefeated)
		{
			mUserProfile.iWaveDefeated = _profile.iWaveDefeated;
			bHasChanged = true;
		}
		
		if (mUserProfile.iWaveDefeatedOnGround != _profile.iWaveDefeatedOnGround)
		{
			mUserProfile.iWaveDefeatedOnGround = _profile.iWaveDefeatedOnGround;
			bHasChanged = true;
		}
		
		if (mUserProfile.iWaveDefeatedOnAerial != _profile.iWaveDefeatedOnAerial)
		{
			mUserProfile.iWaveDefeatedOnAerial = _profile.iWaveDefeatedOnAerial;
			bHasChanged = true;
		}
		
		if (mUserProfile.iWaveDefeatedOnUnderground != _profile.iWaveDefeatedOnUnderground)
		{
			mUserProfile.iWaveDefeatedOnUnderground = _profile.iWaveDefeatedOnUnderground;
			bHasChanged = true;
		}
		
		if (mUserProfile.iCentipedeKilled != _profile.iCentipedeKilled)
		{
			mUserProfile.iCentipedeKilled = _profile.iCentipedeKilled;
			bHasChanged = true;
		}

		if (mUserProfile.iSubterraneanCentipedeKilled != _profile.iSubterraneanCentipedeKilled)
		{
			mUserProfile.iSubterraneanCentipedeKilled = _profile.iSubterraneanCentipedeKilled;
			bHasChanged = true;
		}

		if (mUserProfile.iAerialCentipedeKilled != _profile.iAerialCentipedeKilled)
		{
			mUserProfile.iAerialCentipedeKilled = _profile.iAerialCentipedeKilled;
			bHasChanged = true;
		}
				
		if (mUserProfile.iSpideWebDestroyed != _profile.iSpideWebDestroyed)     
		{
			mUserProfile.iSpideWebDestroyed = _profile.iSpideWebDestroyed;     
			bHasChanged = true;
		}
		
		if (mUserProfile.iGrowingGadgetsPlanted != _profile.iGrowingGadgetsPlanted) 
		{
			mUserProfile.iGrowingGadgetsPlanted = _profile.iGrowingGadgetsPlanted;  
			bHasChanged = true;
		}
		
		if (mUserProfile.iBeatenLevelWithoutDie != _profile.iBeatenLevelWithoutDie)  
		{
			mUserProfile.iBeatenLevelWithoutDie = _profile.iBeatenLevelWithoutDie;  
			bHasChanged = true;
		}
		
		if (mUserProfile.iILoveMushroom != _profile.iILoveMushroom)  
		{
			mUserProfile.iILoveMushroom = _profile.iILoveMushroom;  
			bHasChanged = true;
		}

		if (mUserProfile.iGoupGoDown != _profile.iGoupGoDown)  
		{
			mUserProfile.iGoupGoDown = _profile.iGoupGoDown;  
			bHasChanged = true;
		}
		
		if (mUserProfile.iBugFoe != _profile.iBugFoe)  
		{
			mUserProfile.iBugFoe = _profile.iBugFoe;  
			bHasChanged = true;
		}
		
		if (mUserProfile.iArachnophobesRevenge != _profile.iArachnophobesRevenge)  
		{
			mUserProfile.iArachnophobesRevenge = _profile.iArachnophobesRevenge;  
			bHasChanged = true;
		}
		
		if (mUserProfile.iAntidote != _profile.iAntidote)
		{
			mUserProfile.iAntidote = _profile.iAntidote;
			bHasChanged = true;
		}
		
		if (mUserProfile.iMasterOfDelegation != _profile.iMasterOfDelegation)
		{
			mUserProfile.iMasterOfDelegation = _profile.iMasterOfDelegation;
			bHasChanged = true;
		}
		
		if (mUserProfile.iFollowMe != _profile.iFollowMe)
		{
			mUserProfile.iFollowMe = _profile.iFollowMe;
			bHasChanged = true;
		}
		
		if (mUserProfile.iGreenContinent != _profile.iGreenContinent)
		{
			mUserProfile.iGreenContinent = _profile.iGreenContinent;
			bHasChanged = true;
		}
		
		if (mUserProfile.iGardenGnome != _profile.iGardenGnome)
		{
			mUserProfile.iGardenGnome = _profile.iGardenGnome;
			bHasChanged = true;
		}
		
		if (mUserProfile.iVeteranGnome != _profile.iVeteranGnome)
		{
			mUserProfile.iVeteranGnome = _profile.iVeteranGnome;
			bHasChanged = true;
		}
		
		if (mUserProfile.iIReallyHateMushrooms != _profile.iIReallyHateMushrooms)
		{
			mUserProfile.iIReallyHateMushrooms = _profile.iIReallyHateMushrooms;
			bHasChanged = true;
		}
		
		if (mUserProfile.iTempleReflexes != _profile.iTempleReflexes)
		{
			mUserProfile.iTempleReflexes = _profile.iTempleReflexes;
			bHasChanged = true;
		}
		
		if (mUserProfile.iGodMode != _profile.iGodMode)
		{
			mUserProfile.iGodMode = _profile.iGodMode;
			bHasChanged = true;
		}
		
		if (mUserProfile.iMillichievement != _profile.iMillichievement)
		{
			mUserProfile.iMillichievement = _profile.iMillichievement;
			bHasChanged = true;
		}
		
		if (mUserProfile.iGreenPlanet != _profile.iGreenPlanet)
		{
			mUserProfile.iGreenPlanet = _profile.iGreenPlanet;
			bHasChanged = true;
		}
		
		if (mUserProfile.iGnomeCharacterID != _profile.iGnomeCharacterID)
		{
			mUserProfile.iGnomeCharacterID = _profile.iGnomeCharacterID;  
			bHasChanged = true;
		}
		
		
		if (mUserProfile.iOpenFeintLogin != _profile.iOpenFeintLogin)
		{
			mUserProfile.iOpenFeintLogin = _profile.iOpenFeintLogin;
			bHasChanged = true;
		}
		if (mUserProfile.iFacebookLogin != _profile.iFacebookLogin)
		{
			mUserProfile.iFacebookLogin = _profile.iFacebookLogin;
			bHasChanged = true;
		}
		if (mUserProfile.iTwitterLogin != _profile.iTwitterLogin)
		{
			mUserProfile.iTwitterLogin = _profile.iTwitterLogin;
			bHasChanged = true;
		}
		if (mUserProfile.iGameCenterLogin != _profile.iGameCenterLogin)
		{
			mUserProfile.iGameCenterLogin = _profile.iGameCenterLogin;
			bHasChanged = true;
		}
		
		if (mUserProfile.iFirstTimePlayThisGame != _profile.iFirstTimePlayThisGame)
		{
			mUserProfile.iFirstTimePlayThisGame = _profile.iFirstTimePlayThisGame;
			bHasChanged = true;
		}
		
		if (mUserProfile.iFirstTimeToTheWeaponStore != _profile.iFirstTimeToTheWeaponStore)
		{
			mUserProfile.iFirstTimeToTheWeaponStore = _profile.iFirstTimeToTheWeaponStore;
			bHasChanged = true;
		}
		
		if (mUserProfile.iFirstTimeEnterAnyLevel != _profile.iFirstTimeEnterAnyLevel)
		{
			mUserProfile.iFirstTimeEnterAnyLevel = _profile.iFirstTimeEnterAnyLevel;
			bHasChanged = true;
		}
		
		if (mUserProfile.iCurrentStoreCategory != _profile.iCurrentStoreCategory)
		{
			mUserProfile.iCurrentStoreCategory = _profile.iCurrentStoreCategory;
			bHasChanged = true;
		}
		
     	if (mUserProfile.iFirstTimeKillALadyBug != _profile.iFirstTimeKillALadyBug)
		{
			mUserProfile.iFirstTimeKillALadyBug = _profile.iFirstTimeKillALadyBug;
			bHasChanged = true;
		}
		
     	if (mUserProfile.iEXPPointInTotal != _profile.iEXPPointInTotal)
		{
			mUserProfile.iEXPPointInTotal = _profile.iEXPPointInTotal;
			bHasChanged = true;
		}
		
		for (int i = 0; i < 17; i++)
		{
			if (mUserProfile.aiBugSeenList[i] != _profile.aiBugSeenList[i])
			{
				mUserProfile.aiBugSeenList[i] = _profile.aiBugSeenList[i];
				bHasChanged = true;
			}
		}
		
		if (mUserProfile.bSyncedWithSocialServer != _profile.bSyncedWithSocialServer)
		{
			mUserProfile.bSyncedWithSocialServer = _profile.bSyncedWithSocialServer;
			bHasChanged = true;
		}

		if (mUserProfile.bSyncedWithStore != _profile.bSyncedWithStore)
		{
			mUserProfile.bSyncedWithStore = _profile.bSyncedWithStore;
			bHasChanged = true;
		}
		
		if (mUserProfile.mdtXPPotionStartTime != _profile.mdtXPPotionStartTime)
		{
			mUserProfile.mdtXPPotionStartTime = _profile.mdtXPPotionStartTime;
			bHasChanged = true;
		}
		
		if (mUserProfile.mdtCoinPotionStartTime != _profile.mdtCoinPotionStartTime)
		{
			mUserProfile.mdtCoinPotionStartTime = _profile.mdtCoinPotionStartTime;
			bHasChanged = true;
		}
		
		if (mUserProfile.iXPMissionCount != _profile.iXPMissionCount)
		{
			mUserProfile.iXPMissionCount = _profile.iXPMissionCount;
			bHasChanged = true;
		}
		
		if (mUserProfile.iCoinMissionCount != _profile.iCoinMissionCount)
		{
			mUserProfile.iCoinMissionCount = _profile.iCoinMissionCount;
			bHasChanged = true;
		}
		
		if (mUserProfile.bFlurryInstalledMessageSent != _profile.bFlurryInstalledMessageSent)
		{
			mUserProfile.bFlurryInstalledMessageSent = _profile.bFlurryInstalledMessageSent;
			bHasChanged = true;
		}
		
		if (mUserProfile.bGotNewItems != _profile.bGotNewItems)
		{
			mUserProfile.bGotNewItems = _profile.bGotNewItems;
			bHasChanged = true;
		}
		
		// One write and one profile refresh cover every merged field.
		if (bHasChanged)
		{
			Flush();
			GameLogic.RefreshProfileNeeded();
		}
	}

	/// <summary>
	/// The save file is persistentDataPath plus this name. The path is built once, when the class
	/// is first used.
	/// </summary>
	static string _sFileName = "auto_save";
	static string _sSavePath = Application.persistentDataPath + "/";

	/// <summary>
	/// Fixed size of the saved level grid. All 40 × 3 = 120 records are written whatever the real
	/// level count, which is 2400 bytes at 20 bytes each.
	/// </summary>
	private static int kMaxNumberOfLevels = 40;
	private static int kMaxNumberOfEnvs = 3;
	private EnvironmentInfo[,] aEnvironmentInfo = new EnvironmentInfo[kMaxNumberOfLevels, kMaxNumberOfEnvs];
	
	/// <summary>
	/// 40 records are kept in memory, but only the first 16 are saved.
	/// </summary>
	private static int kAchievedSizes = 40;
	private AchievedInfo[] aAchievementInfos = new AchievedInfo[kAchievedSizes];
	/// <summary>
	/// Three slots in each group, with -1 marking an empty slot. The SlotBought arrays hold 1 for a
	/// bought slot and are saved as one byte per slot; ResetFavouriteWeapons marks slot 0 of each
	/// group as bought.
	/// </summary>
	private FavoriteWeaponInfo[] mFavoriteDraggableWeapon = null;
	private FavoriteWeaponInfo[] mFavoriteActivatableWeapon = null;
	private int[] mFavoriteDraggableWeaponSlotBought = null;
	private int[] mFavoriteActivatableWeaponSlotBought = null;

	/// <summary>
	/// Sizes the owned list from the weapon table; InitLevelData fills the entries.
	/// </summary>
	private AutoSaveManager()
	{
        mOwnedWeaponInfo = new FavoriteWeaponInfo[CommonData.kWEAPONInfos.Keys.Count];
	}
	
	/// <summary>
	/// When true, Flush skips writing during a game session; see Flush, SpecialFlush and
	/// BatchModeHandler.
	/// </summary>
	private bool bInbatch = false;
	
	/// <summary>
	/// InitLevelData runs at the start of each pass, so every field has a default before the file is
	/// read. After a corrupt file is deleted, the next pass finds no file and writes those defaults
	/// out. The loop stops after 5 passes, whatever happens.
	/// </summary>
	private void InitStream()
	{
		bool hasLocalSaveFileCorrupted = false;
		int tryLoadFileCounter = 5;
		do
		{
			InitLevelData();
			hasLocalSaveFileCorrupted = false;
			try
			{
				if(!File.Exists(_sSavePath + _sFileName)) 
				{
					// Create save file
					CreateFile();
				}
				else
				{
					// Load data from save file
					ReadData();
				}
			}
		     catch (EndOfStreamException)
		     {
				// The file ended before ReadData reached its last field, so it is shorter than the
				// current layout. It is removed, and the next pass writes the defaults.
				File.Delete(_sSavePath + _sFileName);
				hasLocalSaveFileCorrupted = true;
		     }
		     catch (FileNotFoundException)
		     {
		     }
		     catch (WrongSaveFileVersionException)
		     {
				// ReadData found a version below iAutoSaveFileVersionStart.
				File.Delete(_sSavePath + _sFileName);
				hasLocalSaveFileCorrupted = true;
		     }
		     finally
		     {
				// Counted on every pass, failures included, so at most 5 passes run. A
				// FileNotFoundException ends the loop with the defaults in memory and no retry.
				tryLoadFileCounter--;
		     }
		}while(hasLocalSaveFileCorrupted && tryLoadFileCounter > 0);
		// Runs after loading, so a fresh save gets the two starter weapons. On a save where both
		// are already unlocked, each call returns false and nothing is written.
		InitialWeaponsUnlock();
	}

	public void Init()
	{
	}
	
	/// <summary>
	/// Writes without the profile-changed event and without the forced exit from batching that
	/// Flush applies. BatchModeHandler's finalizer uses it.
	/// </summary>
	public void SpecialFlush()
	{
		if (bInbatch == false)
		{
			WriteData();
		}
	}
	
	/// <summary>
	/// Each call that writes rewrites the whole file and then broadcasts
	/// USER_PROFILE_CHANGED_EVENT. The batching flag cleared below stays cleared after return.
	/// </summary>
	public void Flush()
	{
		if (bInbatch == true && GameLogic.sGameLogic == null)	// outside a game session, switch from batched to single flush by force
		{
			bInbatch = false;
		}
		if (bInbatch == false)
		{
			WriteData();
			EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.USER_PROFILE_CHANGED_EVENT);
		}
	}
	
	/// <summary>
	/// WriteData opens the file with FileMode.Open, which needs an existing file, so an empty one
	/// is created first.
	/// </summary>
	public void CreateFile()
	{
		using (Stream stream = File.Create(_sSavePath + _sFileName))
		{
		}
		WriteData();
	}
	
	/// <summary>
	/// The index must be below 40; any nonzero value counts as achieved.
	/// </summary>
	public bool isAchievementAchieved(int _iAchievementId)
	{
		return (aAchievementInfos[_iAchievementId].achieved == 0) ? false : true;
	}

    /// <summary>
    /// Reads fields into the live state in exactly the order WriteData writes them. A file that
    /// ends early throws EndOfStreamException, and a version that is too old throws before any
    /// field is read; InitStream handles both. The spawned-level list is appended to, which relies
    /// on InitLevelData having replaced it with an empty list first.
    /// </summary>
    public void ReadData()
	{
		using (FileStream stream = new FileStream(_sSavePath + _sFileName, FileMode.Open, FileAccess.Read))
		{
            BinaryReader reader = new BinaryReader(stream);
            // Any version of 0.9 or higher is read with this same layout.
            float iFileVersion = reader.ReadSingle();
			if (iFileVersion < iAutoSaveFileVersionStart)
			{
				throw new WrongSaveFileVersionException();
			}

			mUserProfile.fGnomero = reader.ReadSingle();
			mUserProfile.fHashString = reader.ReadSingle();

			mUserProfile.iWaveDefeated = reader.ReadInt32();
			mUserProfile.iWaveDefeatedOnGround = reader.ReadInt32();
			mUserProfile.iWaveDefeatedOnAerial = reader.ReadInt32();
			mUserProfile.iWaveDefeatedOnUnderground = reader.ReadInt32();
			
			mUserProfile.iCentipedeKilled = reader.ReadInt32();
			mUserProfile.iSubterraneanCentipedeKilled = reader.ReadInt32();
			mUserProfile.iAerialCentipedeKilled = reader.ReadInt32();
			
			mUserProfile.iSpideWebDestroyed = reader.ReadInt32();
			
			mUserProfile.iNoAds1 = reader.ReadInt32();
			
			mUserProfile.iGrowingGadgetsPlanted = reader.ReadInt32();
			
			mUserProfile.iBeatenLevelWithoutDie = reader.ReadInt32();
			
			// A count followed by that many level indices, the only part of the file whose length
			// varies.
			int ionTimeLadybugSpawnedLevelCount = reader.ReadInt32();
			for (int i = 0; i < ionTimeLadybugSpawnedLevelCount; i++)
			{
				int iLevelIndex = reader.ReadInt32();
				mUserProfile.oneTimeLadybugSpawnedLevels.Add(iLevelIndex);
			}
			
			mUserProfile.iNoAds4 = reader.ReadInt32();
			
			for (int i = 0; i < kMaxNumberOfLevels; i++)
			{
				for (int j = 0; j < kMaxNumberOfEnvs; j++)
				{
					int unlockedValue = reader.ReadInt32();
					aEnvironmentInfo[i, j].bUnlocked = unlockedValue == 1 ? true : false;
					
					aEnvironmentInfo[i, j].iHighestScore = reader.ReadInt32();
					aEnvironmentInfo[i, j].iLevelWaves = reader.ReadInt32();
					aEnvironmentInfo[i, j].iWavesDefeated = reader.ReadInt32();
					aEnvironmentInfo[i, j].fHighestXPMultiplier = reader.ReadSingle();		
				}
			}

			mUserProfile.iNoAds2 = reader.ReadInt32();
			
			// Each achieved flag is a 16-bit value; only indices 0 to 15 are stored.
			for (int i = 0; i < kAchievedSizes && i < 16; i++)
			{
				aAchievementInfos[i].achieved = reader.ReadInt16();	
			}
			// weaponId comes from the file and replaces the ids InitLevelData took from the weapon
			// table, so entries keep their saved order.
			for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
			{
				mOwnedWeaponInfo[i].weaponId = reader.ReadInt32();
				mOwnedWeaponInfo[i].numberOfAmmo = reader.ReadInt32();
				mOwnedWeaponInfo[i].mUpgradeLevel = reader.ReadInt32();
			}
			
			// Per slot: one byte for bought, then the weapon id, then the ammo.
			for (int i = 0; i < 3; i++)
			{
				mFavoriteActivatableWeaponSlotBought[i] = reader.ReadByte();
				mFavoriteActivatableWeapon[i].weaponId = reader.ReadInt32();
				mFavoriteActivatableWeapon[i].numberOfAmmo = reader.ReadInt32();
			}

			for (int i = 0; i < 3; i++)
			{
				mFavoriteDraggableWeaponSlotBought[i] = reader.ReadByte();
				mFavoriteDraggableWeapon[i].weaponId = reader.ReadInt32();
				mFavoriteDraggableWeapon[i].numberOfAmmo = reader.ReadInt32(); 
			}
			
			mUserProfile.iNoAds3 = reader.ReadInt32();
			
			mUserProfile.iILoveMushroom = reader.ReadInt32();
			mUserProfile.iGoupGoDown = reader.ReadInt32();
			mUserProfile.iBugFoe = reader.ReadInt32();
			mUserProfile.iArachnophobesRevenge = reader.ReadInt32();
			mUserProfile.iAntidote = reader.ReadInt32();
			mUserProfile.iMasterOfDelegation = reader.ReadInt32();
			mUserProfile.iFollowMe = reader.ReadInt32();
			mUserProfile.iGreenContinent = reader.ReadInt32();		
			mUserProfile.iGardenGnome = reader.ReadInt32();
			mUserProfile.iVeteranGnome = reader.ReadInt32();
			mUserProfile.iIReallyHateMushrooms = reader.ReadInt32();
			mUserProfile.iTempleReflexes = reader.ReadInt32();
			// These two fields take 8 bytes each, as unsigned 64-bit values.
			mUserProfile.iGodMode = reader.ReadUInt64();
			mUserProfile.iMillichievement = reader.ReadInt32();
			mUserProfile.iGreenPlanet = reader.ReadUInt64();

			mUserProfile.iGnomeCharacterID = reader.ReadInt32();
			
			mUserProfile.iOpenFeintLogin = reader.ReadInt32();
			mUserProfile.iFacebookLogin = reader.ReadInt32();
			mUserProfile.iTwitterLogin = reader.ReadInt32();
			mUserProfile.iGameCenterLogin = reader.ReadInt32();
			
			mUserProfile.iFirstTimePlayThisGame = reader.ReadInt32();
			mUserProfile.iFirstTimeToTheWeaponStore = reader.ReadInt32();
			mUserProfile.iFirstTimeEnterAnyLevel = reader.ReadInt32();
			mUserProfile.iCurrentStoreCategory = reader.ReadInt32();
			
       		mUserProfile.iFirstTimeKillALadyBug = reader.ReadInt32();
			
			mUserProfile.iEXPPointInTotal = reader.ReadInt32();
			// Starts the reward scan from the saved total, so XP earned before this launch is not
			// reported again.
			sLastReachedXP = mUserProfile.iEXPPointInTotal;
			
			for (int i = 0; i < 17; i++)
			{
				mUserProfile.aiBugSeenList[i] = reader.ReadByte();
			}
       
      		mUserProfile.bSyncedWithSocialServer = reader.ReadInt32() == 0 ? false : true; 
			mUserProfile.bSyncedWithStore = reader.ReadInt32() == 0 ? false : true;

			// Potion start times round-trip through DateTime.ToBinary and FromBinary, which keeps
			// the DateTime kind.
			Int64 dateText = reader.ReadInt64();
			mUserProfile.mdtXPPotionStartTime = DateTime.FromBinary(dateText);
			
			dateText = reader.ReadInt64();
			mUserProfile.mdtCoinPotionStartTime = DateTime.FromBinary(dateText);
			
			mUserProfile.iXPMissionCount = reader.ReadInt32();
			mUserProfile.iCoinMissionCount = reader.ReadInt32();
			mUserProfile.bFlurryInstalledMessageSent = reader.ReadInt32() == 0 ? false : true;
			
			mUserProfile.bGotNewItems = reader.ReadInt32() == 0 ? false : true;
		}
	}

	/// <summary>
	/// Rewrites the file from its start in the layout ReadData expects. Booleans are 4-byte 1 or 0
	/// values, except the slot-bought flags and bug-seen entries, which are single bytes. The
	/// stream is opened without truncation, but ReadData stops at the last field, so older bytes
	/// left beyond it are not read.
	/// </summary>
	private void WriteData()
	{
		lock (objectForLock)
		{
			using (FileStream stream = new FileStream(_sSavePath + _sFileName, FileMode.Open, FileAccess.Write))
			{
				BinaryWriter writer = new BinaryWriter(stream);
				
				// Every write stamps the current version.
				writer.Write(iAutoSaveFileVersionCurrent);
				
				writer.Write(mUserProfile.fGnomero);
				writer.Write(mUserProfile.fHashString);
			
				writer.Write(mUserProfile.iWaveDefeated);
				writer.Write(mUserProfile.iWaveDefeatedOnGround);
				writer.Write(mUserProfile.iWaveDefeatedOnAerial);
				writer.Write(mUserProfile.iWaveDefeatedOnUnderground);
				
				writer.Write(mUserProfile.iCentipedeKilled);
				writer.Write(mUserProfile.iSubterraneanCentipedeKilled);
				writer.Write(mUserProfile.iAerialCentipedeKilled);

                writer.Write(mUserProfile.iSpideWebDestroyed);
				
				writer.Write(mUserProfile.iNoAds1);
				
				writer.Write(mUserProfile.iGrowingGadgetsPlanted);
				
				writer.Write(mUserProfile.iBeatenLevelWithoutDie);
				
				// Count first, so ReadData knows how many level indices follow.
				int iNumOfSpawnedlevels = mUserProfile.oneTimeLadybugSpawnedLevels.Count;
				writer.Write(iNumOfSpawnedlevels);
				for (int i = 0; i < iNumOfSpawnedlevels; i++)
				{
					int iLevelIndex = mUserProfile.oneTimeLadybugSpawnedLevels[i];
					writer.Write(iLevelIndex);
				}
				
				writer.Write(mUserProfile.iNoAds4);
				
				for (int i = 0; i < kMaxNumberOfLevels; i++)
				{
					for (int j = 0; j < kMaxNumberOfEnvs; j++)
					{
						writer.Write(aEnvironmentInfo[i, j].bUnlocked ? 1 : 0);
						writer.Write(aEnvironmentInfo[i, j].iHighestScore);
						writer.Write(aEnvironmentInfo[i, j].iLevelWaves);
						writer.Write(aEnvironmentInfo[i, j].iWavesDefeated);
						writer.Write(aEnvironmentInfo[i, j].fHighestXPMultiplier);		
					}
				}	

				writer.Write(mUserProfile.iNoAds2);
				
				for (int i = 0; i < kAchievedSizes && i < 16; i++)
				{
					writer.Write(aAchievementInfos[i].achieved);	
				}

				for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
				{
					writer.Write(mOwnedWeaponInfo[i].weaponId);
					writer.Write(mOwnedWeaponInfo[i].numberOfAmmo);
					writer.Write(mOwnedWeaponInfo[i].mUpgradeLevel);
				}

				for (int i = 0; i < 3; i++)
				{
					writer.Write((byte)mFavoriteActivatableWeaponSlotBought[i]);
					writer.Write(mFavoriteActivatableWeapon[i].weaponId);
					writer.Write(mFavoriteActivatableWeapon[i].numberOfAmmo); 
				}

				for (int i = 0; i < 3; i++)
				{
					writer.Write((byte)mFavoriteDraggableWeaponSlotBought[i]);
					writer.Write(mFavoriteDraggableWeapon[i].weaponId);
					writer.Write(mFavoriteDraggableWeapon[i].numberOfAmmo); 
				}
				
				writer.Write(mUserProfile.iNoAds3);
				
				writer.Write(mUserProfile.iILoveMushroom);
				writer.Write(mUserProfile.iGoupGoDown);
				writer.Write(mUserProfile.iBugFoe);
				writer.Write(mUserProfile.iArachnophobesRevenge);
				writer.Write(mUserProfile.iAntidote);
				writer.Write(mUserProfile.iMasterOfDelegation);
				writer.Write(mUserProfile.iFollowMe);
				writer.Write(mUserProfile.iGreenContinent);		
				writer.Write(mUserProfile.iGardenGnome);
				writer.Write(mUserProfile.iVeteranGnome);
				writer.Write(mUserProfile.iIReallyHateMushrooms);
				writer.Write(mUserProfile.iTempleReflexes);
				// Written with the overload for the field's own type. ReadData reads 8 bytes here,
				// so these fields must stay 64-bit.
				writer.Write(mUserProfile.iGodMode);
				writer.Write(mUserProfile.iMillichievement);
				writer.Write(mUserProfile.iGreenPlanet);
				
				writer.Write(mUserProfile.iGnomeCharacterID);
				
				writer.Write(mUserProfile.iOpenFeintLogin);
				writer.Write(mUserProfile.iFacebookLogin);
				writer.Write(mUserProfile.iTwitterLogin);
				writer.Write(mUserProfile.iGameCenterLogin);
				
				writer.Write(mUserProfile.iFirstTimePlayThisGame);
				writer.Write(mUserProfile.iFirstTimeToTheWeaponStore);
				writer.Write(mUserProfile.iFirstTimeEnterAnyLevel);
				writer.Write(mUserProfile.iCurrentStoreCategory);
				
				writer.Write(mUserProfile.iFirstTimeKillALadyBug);

				writer.Write(mUserProfile.iEXPPointInTotal);
				
				for (int i = 0; i < 17; i++)
				{
					writer.Write((byte)mUserProfile.aiBugSeenList[i]);
				}
      			
				writer.Write(mUserProfile.bSyncedWithSocialServer == true ? 1 : 0);
				writer.Write(mUserProfile.bSyncedWithStore == true ? 1 : 0);

				writer.Write(mUserProfile.mdtXPPotionStartTime.ToBinary());
				writer.Write(mUserProfile.mdtCoinPotionStartTime.ToBinary());
				
				writer.Write(mUserProfile.iXPMissionCount);
				writer.Write(mUserProfile.iCoinMissionCount);
				writer.Write(mUserProfile.bFlurryInstalledMessageSent == true ? 1 : 0);

				writer.Write(mUserProfile.bGotNewItems == true ? 1 : 0);
			}
		}
	}
	
	/// <summary>
	/// Puts every saved value at its new-player default before any file is read: coins and counters
	/// 0, character 1, only level 0 environment 0 unlocked, 3 waves and a multiplier of 1 per
	/// environment, potion times 10 days in the past, and every weapon locked with no ammo.
	/// </summary>
	private void InitLevelData()
	{
		mUserProfile.iGnomero = 0; 
		
		mUserProfile.iWaveDefeated = 0;    
		mUserProfile.iWaveDefeatedOnGround = 0;    
		mUserProfile.iWaveDefeatedOnAerial = 0;    
		mUserProfile.iWaveDefeatedOnUnderground = 0;       
		
		mUserProfile.iCentipedeKilled = 0;
		mUserProfile.iSubterraneanCentipedeKilled = 0;
		mUserProfile.iAerialCentipedeKilled = 0;
		
		mUserProfile.iSpideWebDestroyed = 0;
		
		mUserProfile.iGrowingGadgetsPlanted = 0;
		
		mUserProfile.iBeatenLevelWithoutDie = 0;
		
		mUserProfile.iILoveMushroom = 0;
		mUserProfile.iGoupGoDown = 0;
		mUserProfile.iBugFoe = 0;
		mUserProfile.iArachnophobesRevenge = 0;
		mUserProfile.iAntidote = 0;
		mUserProfile.iMasterOfDelegation = 0;
		mUserProfile.iFollowMe = 0;
		mUserProfile.iGreenContinent = 0;		
		mUserProfile.iGardenGnome = 0;
		mUserProfile.iVeteranGnome = 0;
		mUserProfile.iIReallyHateMushrooms = 0;
		mUserProfile.iTempleReflexes = 0;
		mUserProfile.iGodMode = 0;
		mUserProfile.iMillichievement = 0;
		mUserProfile.iGreenPlanet = 0;

		mUserProfile.iGnomeCharacterID = 1;
		
		mUserProfile.iOpenFeintLogin = 0;
		mUserProfile.iFacebookLogin = 0;
		mUserProfile.iTwitterLogin = 0;
		mUserProfile.iGameCenterLogin = 0;
		
		// Positive defaults, so a new profile is not ads-free.
		mUserProfile.iNoAds1 = kiNoAdsValue1;
		mUserProfile.iNoAds2 = kiNoAdsValue2;
		mUserProfile.iNoAds3 = kiNoAdsValue3;
		mUserProfile.iNoAds4 = kiNoAdsValue4;
		
		mUserProfile.iFirstTimePlayThisGame = 0;
		mUserProfile.iFirstTimeToTheWeaponStore = 0;
		mUserProfile.iFirstTimeEnterAnyLevel = 0;
		
		mUserProfile.iFirstTimeKillALadyBug = 0;
		
		mUserProfile.iEXPPointInTotal = 0;
		
		mUserProfile.bSyncedWithSocialServer = false;
		mUserProfile.bSyncedWithStore = false;
		
		for (int i = 0; i < 17; i++)
		{
			mUserProfile.aiBugSeenList[i] = 0;
		}
        mUserProfile.iCurrentStoreCategory = 0;
        mUserProfile.oneTimeLadybugSpawnedLevels = new List<int>();
		
		mUserProfile.fHashString = 0;
		
		for (int i = 0; i < kMaxNumberOfLevels; i++)
		{
			for (int j = 0; j < kMaxNumberOfEnvs; j++)
			{
				aEnvironmentInfo[i, j].bUnlocked = false;
				aEnvironmentInfo[i, j].iHighestScore = 0;
				aEnvironmentInfo[i, j].iLevelWaves = 3;
				aEnvironmentInfo[i, j].iWavesDefeated = 0;
				aEnvironmentInfo[i, j].fHighestXPMultiplier = 1;
			}
		}
		// The first environment of the first level is playable from the start.
		aEnvironmentInfo[0, 0].bUnlocked = true;
		
		// The same past timestamp that the ReduceMission methods write when a multiplier runs out.
		mUserProfile.mdtXPPotionStartTime = DateTime.Now.AddDays(-10);
		mUserProfile.mdtCoinPotionStartTime = DateTime.Now.AddDays(-10);
		mUserProfile.iXPMissionCount = 0;
		mUserProfile.iCoinMissionCount = 0;
		mUserProfile.bFlurryInstalledMessageSent = false;
		
		// New profiles start with the new-items flag set.
		mUserProfile.bGotNewItems = true;
		
		for (int i = 0; i < kAchievedSizes; i++)
		{
			// Indices 0 to 15 keep their own index as id; the rest use 0.
			aAchievementInfos[i].achieveId = (short)(i < 16 ? i : 0);
			aAchievementInfos[i].achieved = 0;
		}
		
		int j1 = 0;
        // Fills the owned entries in the key order of kWEAPONInfos, each one locked with no ammo.
        foreach (int key in CommonData.kWEAPONInfos.Keys)
        {
            mOwnedWeaponInfo[j1] = new FavoriteWeaponInfo(key, 0, 0);    
            j1++;
        }
		ResetFavouriteWeapons();
	}
	
	public void OnNextLevelClicked()
	{
	}
	
	public void OnSelectLevelClicked()
	{
	}
	
	/// <summary>
	/// Grants the two starter weapons through the free unlock, which ignores weapons that are
	/// already unlocked.
	/// </summary>
	void InitialWeaponsUnlock()
	{
        UnlockWeaponByIdForFree((int)E_WEAPON_TYPES.E_CARROT_WEAPON);
		UnlockWeaponByIdForFree((int)E_WEAPON_TYPES.E_PEASHOOTER_WEAPON);
	}
	
	/// <summary>
	/// Clears every favourite slot, keeping only the first slot of each group as bought. Every
	/// owned weapon becomes locked with no ammo. The starter weapons are not unlocked again, and
	/// nothing is saved here.
	/// </summary>
	public void ResetToDefaultWeapons()
	{
		ResetFavouriteWeapons();
		
		for (int i = 0; i < mOwnedWeaponInfo.Length; i++)
		{
			int num = 0;
			int level = 0;
			int id = mOwnedWeaponInfo[i].weaponId;
			
			mOwnedWeaponInfo[i].numberOfAmmo = num;
			mOwnedWeaponInfo[i].mUpgradeLevel = level;
		}
	}
	
    /// <summary>
    /// Replaces both slot arrays with three empty slots each (id -1, no ammo) and marks only slot 0
    /// of each group as bought.
    /// </summary>
    private void ResetFavouriteWeapons()
    {        
        mFavoriteActivatableWeapon = new FavoriteWeaponInfo[3];
		mFavoriteActivatableWeaponSlotBought = new int[3];
        for (int i = 0; i < 3; i++)
        {
            mFavoriteActivatableWeapon[i] = new FavoriteWeaponInfo(-1, 0, 0);
			mFavoriteActivatableWeaponSlotBought[i] = (i == 0) ? 1 : 0;
        }
        
        mFavoriteDraggableWeapon = new FavoriteWeaponInfo[3];
		mFavoriteDraggableWeaponSlotBought = new int[3];
        for (int i = 0; i < 3; i++)
        {
            mFavoriteDraggableWeapon[i] = new FavoriteWeaponInfo(-1, 0, 0);
			mFavoriteDraggableWeaponSlotBought[i] = (i == 0) ? 1 : 0;
        }        
    }

	private int CheckMoneyHash(int iGnomero)
	{
		string strGnomero = string.Format("{0}", iGnomero);
		return strGnomero.GetHashCode();
	}
	
	/// <summary>
	/// Maps an internal achievement index to the external achievement id. Unlisted indices and the
	/// green-planet entry give 0, which setAchievementToSocialServer skips.
	/// </summary>
	private int getOFAchieveId(int id)
	{
		switch (id)
		{
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_I_LOVE_MUSHROOMS:
			return (int)E_OF_ACHIEVEMENT.E_I_LOVE_MUSHROOMS;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_SPLIT_BEAM:
			return (int)E_OF_ACHIEVEMENT.E_SPLIT_BEAM;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_GOINGUP_GOINGDOWN:
			return (int)E_OF_ACHIEVEMENT.E_GOINGUP_GOINGDOWN;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_TURRENT_INVENTOR:
			return (int)E_OF_ACHIEVEMENT.E_TURRENT_INVENTOR;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER:
			return (int)E_OF_ACHIEVEMENT.E_BAGRAIN_HUNTER;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_ARACHNOPHOBES_REVENGE:
			return (int)E_OF_ACHIEVEMENT.E_ARACHNOPHOBES;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_GARDEN_DEFENDER:
			return (int)E_OF_ACHIEVEMENT.E_GARDEN_DEFENDER;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_CENTICHIEVEMENT:
			return (int)E_OF_ACHIEVEMENT.E_CENTICHIEVEMENT;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_ANTIDOTE:
			return (int)E_OF_ACHIEVEMENT.E_ANTIDOTE;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_MASTER_OF_DELEGATION: 
			return (int)E_OF_ACHIEVEMENT.E_MASTER_OF_DELEGATION;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_UNDERMINER:
			return (int)E_OF_ACHIEVEMENT.E_UNDERMINER;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_SKYHUNTER:
			return (int)E_OF_ACHIEVEMENT.E_SKYHUNTER;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_HIGH_ROLLER:
			return (int)E_OF_ACHIEVEMENT.E_HIGH_ROLLER;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_VETERAN_GNOME:
			return (int)E_OF_ACHIEVEMENT.E_VETERAN_GNOME;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_I_REALLY_HATE_MUSHROOMS:
			return (int)E_OF_ACHIEVEMENT.E_HATE_MUSHROOMS;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_MILLICHIEVEMENT: 
			return (int)E_OF_ACHIEVEMENT.E_MILLICHIEVEMENT;
		case (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_GREEN_PLANET:
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Pushes every locally achieved achievement while a user is logged in; nothing happens when
	/// logged out.
	/// </summary>
	public void uploadAchievementsToSocialServer()
	{
		if (UILogic.bUserLoggedIn)
		{
			for (int i = 0; i < (int)ACHIEVEMENT_TYPES.NUMBER_OF_ACHIEVEMENT; i++)
			{
				setAchievementToSocialServer(i);
			}
		}
	}

	/// <summary>
	/// Only entries marked 1 locally and with a positive external id are sent.
	/// </summary>
	public void setAchievementToSocialServer(int _achievementId)
	{
		if (UILogic.bUserLoggedIn)
		{
	        if (aAchievementInfos[_achievementId].achieved == 1)
	        {
		        int ofid = getOFAchieveId(_achievementId);
        		if (ofid > 0)
        		{
       				OpenFeint.UnlockAchievement((int)ofid);
        		}
	        }
		}
	}
	
	/// <summary>
	/// Starts RefreshAchievement as a coroutine on the UILogic component of the main camera,
	/// because this class does not derive from MonoBehaviour and has no StartCoroutine. If that
	/// camera or component is missing, nothing happens.
	/// </summary>
	public void SyncAchievementWithSocialServer()
    {
        if (Camera.mainCamera != null && Camera.mainCamera.gameObject != null && Camera.mainCamera.gameObject.GetComponent<UILogic>() != null)
        {
            DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL, "SyncAchievementWithSocialServer started");
            Camera.mainCamera.gameObject.GetComponent<UILogic>().StartCoroutine(RefreshAchievement());
        }
    }
	
	/// <summary>
	/// Checks one achievement per frame and marks those the server reports unlocked; local
	/// achievements are never cleared. It saves if any changed, then records the sync, which saves
	/// again.
	/// </summary>
	IEnumerator RefreshAchievement()
	{
		// Let see if we can get the achievement info from server
		bool bChanged = false;
		for (int index = 0; index < (int)ACHIEVEMENT_TYPES.NUMBER_OF_ACHIEVEMENT; index++)
		{
            // Yields before each query so the checks spread over frames.
            yield return null;
			if (UILogic.bUserLoggedIn)
			{
 		 		int id = getOFAchieveId(index);       
 		   		if (OpenFeint.IsAchievementUnlocked(id))
        		{
					aAchievementInfos[index].achieved = 1;
					bChanged = true;
				}
			}
		}
		yield return null;
		if (bChanged)
		{
			Flush();
		}
		SetSyncedWithSocialServer();
	}
	
	/// <summary>
	/// Marks the achievement once and saves only on the first call.
	/// </summary>
	public void setAchievement(int _achievementId)
	{
		if (aAchievementInfos[_achievementId].achieved == 0 )
		{
			aAchievementInfos[_achievementId].achieved = 1;
			Flush();
		}
	}
	
	/// <summary>
	/// Linear search of CommonData.kNonAerialWeapons.
	/// </summary>
	public bool ContainedInNonAerialLevelWeapon(int weaponId)
	{
		for (int i = 0; i < CommonData.kNonAerialWeapons.Length; i++)
		{
			if (CommonData.kNonAerialWeapons[i] == weaponId)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Comma-separated names of equipped weapons found in that list, activatable slots first, for
	/// example "A, B". Returns an empty string when none match.
	/// </summary>
	public string getNonAerialLevelNameList()
	{
		string stringList = string.Empty;
		for (int i = 0; i < 3; i++)
		{
			if (ContainedInNonAerialLevelWeapon(mFavoriteActivatableWeapon[i].weaponId))
			{
				if (stringList != string.Empty)
				{
					stringList += ", ";
				}
				stringList += CommonData.GetWeaponName((E_WEAPON_TYPES)mFavoriteActivatableWeapon[i].weaponId);
			}
		}
		
		for (int i = 3; i < 6; i++)
		{
			if (ContainedInNonAerialLevelWeapon(mFavoriteDraggableWeapon[i - 3].weaponId))
			{
				if (stringList != string.Empty)
				{
					stringList += ", ";
				}
				stringList += CommonData.GetWeaponName((E_WEAPON_TYPES)mFavoriteDraggableWeapon[i - 3].weaponId);
			}
		}
		
		return stringList;
	}

	public bool hasNonAerialLevelWeapon()
	{
		for (int i = 0; i < 3; i++)
		{
			if (ContainedInNonAerialLevelWeapon(mFavoriteActivatableWeapon[i].weaponId))
			{
				return true;
			}
		}
		
		for (int i = 3; i < 6; i++)
		{
			if (ContainedInNonAerialLevelWeapon(mFavoriteDraggableWeapon[i - 3].weaponId))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Six entries: matching equipped ids packed from index 0 in slot order, and -1 in the rest.
	/// For example, matches in slots 1 and 4 give [id1, id4, -1, -1, -1, -1].
	/// </summary>
	public int[] NonAerialLevelWeapon()
	{
		int[] retValue = new int[6];
		for (int i = 0; i < 6; i++)
		{
			retValue[i] = -1;
		}
		int mIndex = 0;
		for (int i = 0; i < 3; i++)
		{
			if (ContainedInNonAerialLevelWeapon(mFavoriteActivatableWeapon[i].weaponId))
			{
				retValue[mIndex++] = mFavoriteActivatableWeapon[i].weaponId;
			}
		}
		
		for (int i = 3; i < 6; i++)
		{
			if (ContainedInNonAerialLevelWeapon(mFavoriteDraggableWeapon[i - 3].weaponId))
			{
				retValue[mIndex++] = mFavoriteDraggableWeapon[i - 3].weaponId;
			}
		}
		
		return retValue;
	}
	
	/// <summary>
	/// Writes into _slotId the first bought, empty slot of the weapon's group, as 0 to 2 for
	/// upgrades or 3 to 5 for gadgets. When no slot is free, or the category is neither, _slotId
	/// keeps its incoming value.
	/// </summary>
	public int FindEmptySlotForWeapon(E_WEAPON_TYPES _weaponid, ref int _slotId)
	{
		switch (ShopCategory.I.GetCategory(_weaponid))
		{
		case E_SHOP_CATEGORIES.E_SHOP_UPGRADES:
			for (int i = 0; i < 3; i++)
			{
				if (mFavoriteActivatableWeaponSlotBought[i] == 1 && mFavoriteActivatableWeapon[i].weaponId == -1)
				{
					_slotId = i;
					break;
				}
			}
			return 0;
			
		case E_SHOP_CATEGORIES.E_SHOP_GADGETS:
			for (int i = 0; i < 3; i++)
			{
				if (mFavoriteDraggableWeaponSlotBought[i] == 1 && mFavoriteDraggableWeapon[i].weaponId == -1)
				{
					_slotId = i + 3;
					break;
				}
			}
			return 0;
			
		default:
			break;
		}
		return 0;
	}
	
	/// <summary>
	/// Uses the usual slot id mapping: below 3 is activatable, otherwise draggable at id - 3.
	/// </summary>
	public bool IsSlotBought(int _slotId)
	{
		if (_slotId < 3)
		{
			return (mFavoriteActivatableWeaponSlotBought[_slotId] == 1) ? true : false;
		}	
		else
		{
			return (mFavoriteDraggableWeaponSlotBought[_slotId - 3] == 1) ? true : false;
		}
    }
    
    /// <summary>
    /// The price index equals the number of bought slots minus 2. It starts at 4 and drops by one
    /// for each unbought slot among the six. A new profile owns slot 0 of each group, so it reads
    /// kBuySlotPrice[0]; after one purchase it reads [1], and with all six bought it reads [4].
    /// </summary>
    public int getSlotPrice()
    {
        int iSlotBought = 4;
        
        for (int i = 0; i < 3; i++)
        {
            if (mFavoriteActivatableWeaponSlotBought[i] != 1)
            {
                iSlotBought--;
            }
        }
        
        for (int i = 0; i < 3; i++)
        {
            if (mFavoriteDraggableWeaponSlotBought[i] != 1)
            {
                iSlotBought--;
            }
        }
        
        return CommonData.kBuySlotPrice[iSlotBought];
    }
    
    /// <summary>
    /// The price is taken before the slot is marked, so it reflects the slots owned before this
    /// purchase. Negative ids are ignored.
    /// </summary>
    public void BuyNewSlot(int _slotId)
    {
		if (_slotId < 0)
		{
			return;
		}
				
        int price = getSlotPrice();

		if (_slotId < 3)
		{
			mFavoriteActivatableWeaponSlotBought[_slotId] = 1;
		}
		else
		{
			mFavoriteDraggableWeaponSlotBought[_slotId - 3] = 1;
		}
       
        mUserProfile.iGnomero -= price;
		
		Flush();
		
		EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
    }
    
    /// <summary>
    /// Deducts the amount, or empties the balance when it is not greater than the charge; for
    /// example, 50 charged 80 leaves 0. It then saves at once even inside a batch, and returns true
    /// on every path.
    /// </summary>
    public bool ChargeUserGnomeros(int _amountToCharge)
    {
        if (mUserProfile.iGnomero > _amountToCharge)
        {
            mUserProfile.iGnomero -= _amountToCharge;
			
        }
        else
        {
            mUserProfile.iGnomero = 0;
        }
		
		EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
		bool originalBatchValue = bInbatch;
		bInbatch = false;
        Flush();
		bInbatch = originalBatchValue;
        return true;
	}

	/// <summary>
	/// Sum of the use cost of every occupied favourite slot.
	/// </summary>
	public int GetAllWeaponCostOnInventory()
	{
		int weaponCostOnInventory = 0;
		for (int i = 0; i < 3; i++)
		{
			if (mFavoriteActivatableWeapon[i].weaponId != -1)
			{
				weaponCostOnInventory += WeaponCostData.Instance.GetWeaponUseCost(mFavoriteActivatableWeapon[i].weaponId);
			}
		}
		for (int i = 0; i < 3; i++)
		{
			if (mFavoriteDraggableWeapon[i].weaponId != -1)
			{
				weaponCostOnInventory += WeaponCostData.Instance.GetWeaponUseCost(mFavoriteDraggableWeapon[i].weaponId);
			}			
		}
		return weaponCostOnInventory;
	}
	
	public bool IsXPMultiplierActive()
	{
		return mUserProfile.iXPMissionCount > 0;
	}

	public bool IsCoinMultiplierActive()
	{
		return mUserProfile.iCoinMissionCount > 0;
	}
	
	public int GetXPMultiplierMissionLeft()
	{
		return mUserProfile.iXPMissionCount;
	}

	public int GetCoinMultiplierMissionLeft()
	{
		return mUserProfile.iCoinMissionCount;
	}
	
	/// <summary>
	/// The setter writes only when the value changes.
	/// </summary>
	public bool GotNewItems
	{
		get{return mUserProfile.bGotNewItems;}
		set
		{
			if (mUserProfile.bGotNewItems != value)
			{
				mUserProfile.bGotNewItems = value;
        		Flush();
			}
		}
	}
	
	public bool isFlurryInstallMessageSent()
	{
		return mUserProfile.bFlurryInstalledMessageSent;
	}
	
	/// <summary>
	/// Sets the XP total in memory without saving and without moving sLastReachedXP.
	/// </summary>
	public void HardCodedEXPPoint(int _exp)
	{
		mUserProfile.iEXPPointInTotal = _exp;
	}
	
	public void FlurryInstallMessageSent()
	{
		mUserProfile.bFlurryInstalledMessageSent = true;
		Flush();
	}

	/// <summary>
	/// Uses up one mission. When the count reaches 0, the start time returns to the 10-days-ago
	/// default. Saves even when the count was already 0.
	/// </summary>
	public void ReduceMissionForXPMultiplier()
	{
		if (mUserProfile.iXPMissionCount > 0)
		{
			mUserProfile.iXPMissionCount--;
			if (mUserProfile.iXPMissionCount == 0)
			{
				mUserProfile.mdtXPPotionStartTime = DateTime.Now.AddDays(-10);
			}
		}
		Flush();
	}
	
	/// <summary>
	/// Same rule as the XP counter above, applied to the coin multiplier.
	/// </summary>
	public void ReduceMissionForCoinMultiplier()
	{
		if (mUserProfile.iCoinMissionCount > 0)
		{
			mUserProfile.iCoinMissionCount--;
			if (mUserProfile.iCoinMissionCount == 0)
			{
				mUserProfile.mdtCoinPotionStartTime = DateTime.Now.AddDays(-10);
			}
		}
		Flush();
	}
	
	/// <summary>
	/// Each purchase restarts the time and adds 30 missions to any that are left, so 5 left becomes
	/// 35.
	/// </summary>
	public void BoughtCoinMultiplier()
	{
		mUserProfile.mdtCoinPotionStartTime = DateTime.Now;
		mUserProfile.iCoinMissionCount += kMissionForMultiplier;
		Flush();
	}
	
	public void BoughtXPMultiplier()
	{
		mUserProfile.mdtXPPotionStartTime = DateTime.Now;
		mUserProfile.iXPMissionCount += kMissionForMultiplier;
		Flush();
	}
	
	/// <summary>
	/// Ads-free only when the four fields sum to 0, which happens after setAllowAdsFree.
	/// </summary>
	public bool isAppAdsFree()
	{
		int magicNumber = mUserProfile.iNoAds1 + mUserProfile.iNoAds2 + mUserProfile.iNoAds3 + mUserProfile.iNoAds4;
		return magicNumber == 0;
	}
	
	public void setAllowAdsFree()
	{
		mUserProfile.iNoAds1 = mUserProfile.iNoAds2 = mUserProfile.iNoAds3 = mUserProfile.iNoAds4 = 0;
		Flush();
	}
	
	/// <summary>
	/// Sums the highest scores over the level's environments, leaving out iExcludedEnvId; the
	/// default of -1 leaves none out. For example, scores of 100, 200 and 50 with exclusion 1 give
	/// 150.
	/// </summary>
	public int GetLevelScore(int iLevelId, int iExcludedEnvId = -1)
	{
		int iLevelScore = 0;
		for (int index = 0; index < LevelMetaData.levelsMeta[iLevelId].environments.Count; index++)
		{
			if (iExcludedEnvId != index)
			{
				iLevelScore += aEnvironmentInfo[iLevelId, index].iHighestScore;
			}
		}
		return iLevelScore;
	}
	/// <summary>
	/// Grants coins, saves and announces the money change.
	/// </summary>
	public void giveUserMoreMoney(int iGnomero)
	{
		mUserProfile.iGnomero += iGnomero;
		Flush();
		EventsManager.Instance.InvokeBroadCastEvent(E_EVENT_TYPES.MONEY_CHANGED_EVENT);
	}
	
	
	/// <summary>
	/// Creating one turns batching on. ForceFlush writes once and turns batching back on. The
	/// finalizer runs whenever the garbage collector collects the handler; it turns batching off
	/// and writes without the event.
	/// </summary>
	public class BatchModeHandler
	{
		public BatchModeHandler() { AutoSaveManager.Instance.bInbatch = true; }
		public void ForceFlush() {AutoSaveManager.Instance.bInbatch = false; AutoSaveManager.Instance.Flush(); AutoSaveManager.Instance.bInbatch = true;}
		~BatchModeHandler() 	{AutoSaveManager.Instance.bInbatch = false; AutoSaveManager.Instance.SpecialFlush();}
	}
}
