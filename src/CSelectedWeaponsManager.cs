/*
 * Tracks up to _maxCount selected weapon IDs, each with a 2-second slow-motion timer and a shadow
 * slot taken from a stack of free slot indexes. Entries stay packed in the first mCount array
 * cells; Remove fills a gap by moving the last entry into it. mSloMoObjectsCount counts entries
 * whose timer is still running. When UpdateTime expires the last running timer, or Remove drops
 * the last entry that still had time left, the handler passed to the constructor is called.
 */
using UnityEngine;

class CSelectedWeaponsManager
{
	private WeaponData[] mWeaponArray;
	int mCount;
	int mMaxCount;
	SloMoTimeExpiredHandler OnSloMoTimeExpiredFunc;
	int mSloMoObjectsCount;
	/// <summary>
	/// A stack of free slot indexes. Its top is at mFreeShadowSlotsCount - 1.
	/// </summary>
	int[] mFreeShadowSlots;
	int mFreeShadowSlotsCount;

	public delegate void SloMoTimeExpiredHandler();

	public CSelectedWeaponsManager(SloMoTimeExpiredHandler _OnSloMoTimeExpiredFunc, int _maxCount)
    {
		
		mMaxCount = _maxCount;
		mWeaponArray = new WeaponData[mMaxCount];

		mFreeShadowSlots = new int[mMaxCount];
		for (int i = 0; i < mMaxCount; i++)
        {
			// Filled in reverse so that the first Add pops slot 0. With a max of 3 the array is
			// [2,1,0], and Adds hand out slots 0, 1, then 2.
			mFreeShadowSlots[mMaxCount - i - 1] = i;
        }
		mFreeShadowSlotsCount = mMaxCount;

		mCount = 0;
		OnSloMoTimeExpiredFunc = _OnSloMoTimeExpiredFunc;
		mSloMoObjectsCount = 0;
	}

	public void Add(int weaponID)
	{

		// Adding when full does nothing. The ID is not checked for duplicates.
		if (mCount < mMaxCount)
		{
			mWeaponArray[mCount].mID = weaponID;
			mWeaponArray[mCount].mTimer = 2.0f;
			mWeaponArray[mCount].mShadowSlotID = mFreeShadowSlots[mFreeShadowSlotsCount - 1];
			mFreeShadowSlotsCount--;
			mCount++;
			mSloMoObjectsCount++;
		}
	}


	public void Remove(int weaponID)
	{
		for (int i = 0; i < mCount; i++)
		{
			if (mWeaponArray[i].mID == weaponID)
			{
				// Only an entry whose timer is still positive counts as slow-mo. An expired entry
				// (-1) was already subtracted in UpdateTime.
				if (mWeaponArray[i].mTimer > 0.0f)
				{
					mSloMoObjectsCount--;
					if (mSloMoObjectsCount == 0)
					{
						OnSloMoTimeExpiredFunc();
					}
				}

				// Pushes the slot back so that the next Add reuses it first.
				mFreeShadowSlots[mFreeShadowSlotsCount] = mWeaponArray[i].mShadowSlotID;
				mFreeShadowSlotsCount++;

				// Copies the last entry over the removed one, so order is not kept. If i is the
				// last entry, it copies onto itself.
				mWeaponArray[i].mID = mWeaponArray[mCount - 1].mID;
				mWeaponArray[i].mTimer = mWeaponArray[mCount - 1].mTimer;
				mWeaponArray[i].mShadowSlotID = mWeaponArray[mCount - 1].mShadowSlotID;
				mCount--;
				break;
			}
		}
	}

	public int Count
	{
		get
		{
			return mCount;
		}
	}

	public bool Contains(int weaponID)
	{
		for (int i = 0; i < mCount; i++)
		{
			if (mWeaponArray[i].mID == weaponID)
			{
				return true;
			}
		}
		return false;

	}

	public int GetShadowSlot(int weaponID)
	{
		for (int i = 0; i < mCount; i++)
		{
			if (mWeaponArray[i].mID == weaponID)
			{
				return mWeaponArray[i].mShadowSlotID;
			}
		}

		DebugLogger.DEBUG_INFO("Too many weapons are used simultaneously!");

		return 0;
	}

	public void UpdateTime(float deltaTime)
	{
		if (mSloMoObjectsCount == 0)
			return;

		for (int i = 0; i < mCount; i++)
		{
			float cachedTime = mWeaponArray[i].mTimer;
			if (cachedTime > 0.0f)
			{
				if (cachedTime <= deltaTime)
				{
					// Setting -1 keeps the expired entry from being counted again. For example, a
					// timer at 0.05 with a delta of 0.02 drops to 0.03; on the next step a delta
					// of 0.04 expires it.
					mWeaponArray[i].mTimer = -1.0f;
					
					mSloMoObjectsCount--;
					if (mSloMoObjectsCount == 0)
					{
						OnSloMoTimeExpiredFunc();
						// Reaching zero means no positive timers remain, so the rest of the loop
						// has nothing to do.
						break;
					}
				}
				else
				{
					mWeaponArray[i].mTimer -= deltaTime;
				}
			}
		}

	}

	public struct WeaponData
	{
		public int mID;
		public float mTimer;
		public int mShadowSlotID;
	}
}
