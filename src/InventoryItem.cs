/*
 * A single weapon slot in the inventory bar, drawn as a UI layer and handled as a touch observer.
 * Assigning CurrentWeaponItem does one of two things: a weapon ID loads that weapon's idle and
 * pressed textures and bubble, and a negative value loads the shared empty-slot image. Either way
 * it then reloads the slot's saved ammo count for the caption. OnDraw rebuilds the screen rect
 * from the parent each frame. An enabled slot is then rendered through two passes driven by
 * SimpleInventoryLayer.renderBackplates, and a slot that is not enabled gets a greyed Buy Slot
 * button that raises a purchase event. A touch release removes the weapon and refunds its use
 * cost, unless the slot has been locked.
 */
using System;
using UnityEngine;
using WeaponID = System.Int32;

public class InventoryItem : UILayer
{
	// Public rect
	public E_TOUCH_BEHAVIOUR	eTouchBehaviour;
	
	// Private
	private int miSlotid = 0;
	private string sComingSoonText;
	/// <summary>
	/// Starts at -2. The setter treats any negative value as empty, while removal and the Empty
	/// property test for -1 exactly.
	/// </summary>
	private int miCurrentWeaponItem = -2;
	
	FavoriteWeaponInfo weaponInfo = new FavoriteWeaponInfo();
	
	private GUIStyle _mrefTextStyle = null;
	
	Vector2 v2StartPosition = new Vector2();
	Vector2 v2LocalOffset = new Vector2();
	bool mbNotAllowRemoved = false;	// flag to not allow to remove
	
	// Static
	public static int[] isSlotDisabled = new int[PlatformUtility.kMaxWeaponSlot];
	
	public static Texture2D aEmptySlotDrag = null;
	public static Texture2D aEmptySlotTap = null;

	/// <summary>
	/// Static, so one pressed item sets it for every slot; release clears it again.
	/// </summary>
	public static bool sbRenderOnTop = false;	//to stop drag item become front upon rendering
	
	public int SlotId
	{
		get
		{
			return miSlotid;
		}
	}
	/// <summary>
	/// Locks removal only when Empty is true. Nothing after the constructor resets the flag.
	/// </summary>
	public void SetWeaponNotAllowedToRemoved()
	{
		if(Empty==true)
			mbNotAllowRemoved = true;

	}
	
	/// <summary>
	/// True whenever the slot value is anything other than -1, including -2 and any weapon ID.
	/// </summary>
	public bool Empty
	{
		get
		{
			return (-1) != miCurrentWeaponItem;
		}
	}
	
	private Texture2D weaponImage;
	
	private Texture2D itemTexture = null;
		
	private Texture2D itemTextureHighlight = null;
	private Texture2D itemAmountBubble = null;
	
	private Rect mlRect = new Rect();
	private Rect mlOriginRect = new Rect();
	// Text
	private Vector2 kAmmoTextOffset = new Vector2();
	
	/// <summary>
	/// Built once, on first access, which comes from OnDraw during GUI rendering when GUI.skin is
	/// available.
	/// </summary>
	private GUIStyle refTextStyle
	{
		get
		{
			if(_mrefTextStyle == null)
			{
				_mrefTextStyle = new GUIStyle(GUI.skin.FindStyle("LeaderBoardTitle"));
				_mrefTextStyle.font = PlatformUtility.LoadFont(10, 16, 40);
				_mrefTextStyle.alignment = TextAnchor.MiddleCenter;
				_mrefTextStyle.contentOffset = new Vector2(0, -10);
				_mrefTextStyle.normal.textColor = Color.white;
			}
			return _mrefTextStyle;
		}
	}
	
	private string mWeaponNumberOfAmmoText = null;
	private bool mbInactivedDropZone = false;
	
	/// <summary>
	/// Loads both empty-slot textures once into statics shared by all items, then picks drag or tap
	/// by this slot's eTouchBehaviour. That field must therefore be set before the first negative
	/// assignment.
	/// </summary>
	public Texture2D EmptySlotImage
	{
		get
		{
			if(aEmptySlotDrag == null)
				aEmptySlotDrag = PlatformUtility.ResourceLoadForPlatform("HUD/icondrag_empty") as Texture2D;
			if(aEmptySlotTap == null)
				aEmptySlotTap = PlatformUtility.ResourceLoadForPlatform("HUD/icontap_empty") as Texture2D;
			if(eTouchBehaviour == E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
				return aEmptySlotDrag;
			else
				return aEmptySlotTap;
		}
	}
	public int CurrentWeaponItem
	{
		get { return miCurrentWeaponItem; }
		set
		{
			int oldItem = miCurrentWeaponItem;
			miCurrentWeaponItem = value;
			if(miCurrentWeaponItem < 0)
			{
				weaponImage = EmptySlotImage;
				itemAmountBubble = null;
			}
			else
			{
				
				DebugLogger.DEBUG_INFO("Slot(" + miSlotid + "): " + miCurrentWeaponItem + " - " + 0);
				string sTextureName = CommonData.GetWeaponTextureNameForStates((E_WEAPON_TYPES)miCurrentWeaponItem, (int)E_WEAPON_BUTTON_STATE.E_WEAPON_BUTTON_ON_IDLE);
				itemTexture = PlatformUtility.ResourceLoadForPlatform(sTextureName) as Texture2D;
				
				sTextureName = CommonData.GetWeaponTextureNameForStates((E_WEAPON_TYPES)miCurrentWeaponItem, (int)E_WEAPON_BUTTON_STATE.E_WEAPON_BUTTON_ON_PRESS);
				itemTextureHighlight = PlatformUtility.ResourceLoadForPlatform(sTextureName) as Texture2D;
				
				weaponImage = itemTexture;
				
				// This local takes the weapon's own behaviour and shadows the field, so the slot's
				// eTouchBehaviour is unchanged. Behaviours other than the two tested leave
				// itemAmountBubble as it was.
				E_TOUCH_BEHAVIOUR eTouchBehaviour = (((CommonData.WeaponInfo)(CommonData.kWEAPONInfos[(E_WEAPON_TYPES)miCurrentWeaponItem]))).eTouchBehaviour;
				

				if(eTouchBehaviour == E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
					itemAmountBubble = ResourceManager.Instance.mrefGreenBubble;
				else if(eTouchBehaviour == E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)
					itemAmountBubble = ResourceManager.Instance.mrefBlueBubble;
			}
			// Runs for empty and filled values alike. The saved entry for this slot supplies the
			// caption, e.g. 3 ammo gives X3, while a negative value shows the coming-soon text.
			weaponInfo = new FavoriteWeaponInfo();
			AutoSaveManager.Instance.getPlayerPreferenceWeaponInfos(miSlotid, ref weaponInfo);
			mWeaponNumberOfAmmoText = miCurrentWeaponItem >= 0 ? string.Format("X{0}", weaponInfo.numberOfAmmo) : sComingSoonText;
		}
	}
	
	public InventoryItem(int slotid, Rect location)
	{
		mLayerID = 2;
		mlRect = location;
		miSlotid = slotid;
		
		mbInactivedDropZone = false;
		mbSomethingisDragging = false;
		
		// Caption offset at a third of the width and three quarters of the height, e.g. (33, 75)
		// for a 100×100 slot.
		kAmmoTextOffset = new Vector2(mlRect.width * 0.33f , mlRect.height * 0.75f );

		sComingSoonText = "Coming soon";
		mWeaponNumberOfAmmoText = sComingSoonText;
		// Slots not bought start disabled; RefreshWeapons checks this again later.
		if(!AutoSaveManager.Instance.IsSlotBought(miSlotid)) 
		{
			Disable();
		}
		mbNotAllowRemoved = false;
	}
	public void RefreshWeapons()
	{
		if(AutoSaveManager.Instance.IsSlotBought(miSlotid))
			Enable();
		else
			Disable();
		// Assigning through the property reruns the texture and ammo loading for the saved weapon.
		CurrentWeaponItem = AutoSaveManager.AllPlayerPreferenceWeapons[miSlotid];
		
	}
	
	#region UILayer
	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		mlOriginRect.x = parentRect.x + mlRect.x;
		mlOriginRect.y = parentRect.y + mlRect.y;
		mlOriginRect.width = mlRect.width;
		mlOriginRect.height = mlRect.height;

		// Rebuilt from the parent each frame, so the drag offset added in RenderItem never
		// accumulates.
		mRect.x = parentRect.x + mlRect.x;
		mRect.y = parentRect.y + mlRect.y;
		mRect.width = mlRect.width;
		mRect.height = mlRect.height;
		
		int upgradeCount = 0;
		// Slots below 3 count upgradable activating weapons and the rest count dragging ones. When
		// this count is zero, a disabled slot draws nothing at all.
		if(SlotId<3)
			upgradeCount = AutoSaveManager.Instance.GetUpgradableActivatingWeaponCount();
		else
			upgradeCount = AutoSaveManager.Instance.GetUpgradableDraggingWeaponCount();
		
		
		if(IsEnabled())
		{
			RenderItem(SimpleInventoryLayer.renderBackplates);
		}
		else if(upgradeCount != 0)
		{
			GUI.enabled = false;
			Color cacheColor = GUI.color;
			// Render another overlay by its own 
			GUI.color = Color.grey;
			
			StoreItem.RenderIconNBubble(mRect.x, mRect.y, mRect.width
			                             , EmptySlotImage, null, CurrentWeaponItem);
			GUI.color = cacheColor;
			GUI.enabled = true;
			// Clicking raises BUY_SLOT_EVENT carrying this slot's ID.
			if ( PlatformUtility.GUI_Button( mLayerID, mRect, "Buy\nSlot", refTextStyle ) )
			{
				//buyslot event
				EventArgs inventoryEventArgs = new BuyWeaponSlotEventArgs(E_EVENT_TYPES.BUY_SLOT_EVENT, SlotId );	
				EventsManager.Instance.InvokeEvent( E_EVENT_TYPES.BUY_SLOT_EVENT, inventoryEventArgs );
			}
		}
	}
	public void RenderItem(bool renderBackplates)
	{
		// Called twice per frame. With renderBackplates true only empty slots draw, and with false
		// only filled ones. A filled slot first draws the empty image in place, then the pressed
		// texture at the touch offset.
		if(miCurrentWeaponItem >= 0)
		{
			if(renderBackplates)
				return;
			StoreItem.RenderIconNBubble( mRect.x, mRect.y
							            , mRect.width
							            , EmptySlotImage, null, CurrentWeaponItem);	// Render the thing itself first, to detect dropzone
			
			// weaponImage stays the pressed texture until the setter runs again.
			weaponImage = itemTextureHighlight;
		}
		else if(!renderBackplates)
			return;
			
		mRect.x += v2LocalOffset.x;
		mRect.y += v2LocalOffset.y;
		
		if(weaponImage != null)
		{
			// An inactive drop zone is drawn grey with GUI input off, and both settings are
			// restored afterwards.
			GUI.enabled = !mbInactivedDropZone;
			Color cacheColor = GUI.color;
			if (mbInactivedDropZone)
			{
				GUI.color = Color.grey;
			}
			if(miCurrentWeaponItem < 0 && mbSomethingisDragging && !mbInactivedDropZone)
			{
				StoreItem.RenderIconNBubble( mRect.x, mRect.y
							            , mRect.width
							            , EmptySlotImage, null, CurrentWeaponItem);
			}
			else
			{
				StoreItem.RenderIconNBubble( mRect.x, mRect.y
							            , mRect.width
							            , weaponImage, itemAmountBubble, CurrentWeaponItem);
			}
			GUI.color = cacheColor;
			GUI.enabled = true;
		}
	}
	public override void OnProcess()
	{
	}
	#endregion
	
	#region My implementation
	public void OnWeaponItemDragEnd(object sender, EventArgs e)
	{
	}

	public void OnWeaponItemDragStart(object sender, EventArgs e)
	{
		WeaponInventoryItemReleasedEventArgs iitem = (WeaponInventoryItemReleasedEventArgs)e;
		E_TOUCH_BEHAVIOUR behaviour = ((CommonData.WeaponInfo)(CommonData.kWEAPONInfos[(E_WEAPON_TYPES)iitem.weaponID])).eTouchBehaviour;
		if(behaviour != eTouchBehaviour)
		{
		}
	}
	
	#endregion
	
	#region TouchEvent Overriding
	public override void OnTouchPressed(Vector2 aTouchPosition)
	{
		DebugLogger.DEBUG_INFO("Debug -- InventoryItem - OnTouchPressed:" + aTouchPosition);

		v2StartPosition = aTouchPosition;		
		// Sets a static flag on InventoryStoreItem, which release clears again.
		InventoryStoreItem.bPassedDragThreshold = true;

		IsTouchPressed = true;
		sbRenderOnTop = true;
	}
	
	public override void OnTouchHold(Vector2 aTouchPosition)
	{
		if(miCurrentWeaponItem != -1)
		{
		}
	}
	
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{	
		DebugLogger.DEBUG_INFO("Debug -- InventoryItem - OnTouchReleased:" + aTouchPosition);

		v2LocalOffset = aTouchPosition - v2StartPosition;

		if(mbNotAllowRemoved==false)
		{
			// Removing a weapon resets the save entry, then refunds its use cost, whose write saves
			// both; the layer must be topmost so touches through an overlay do nothing.
			if(miCurrentWeaponItem != -1 && TouchEventManager.GetInstance().IsLayerTheTopMost(mLayerID))
			{
				AutoSaveManager.Instance.ResetFavouriteWeapon(miSlotid);
				AutoSaveManager.Instance.giveUserMoreMoney(WeaponCostData.Instance.GetWeaponUseCost(miCurrentWeaponItem));
				// Assigning -1 last makes the setter reread the save entry that was just reset.
				CurrentWeaponItem = -1;
			}
		}
		else// when this weapon item is from Seedsac default
		{
			EventsManager.Instance.InvokeBroadCastEvent( E_EVENT_TYPES.NEED_LOCK_WEAPON_SLOT_EVENT );
		}

		// All drag state is reset whether or not anything was removed.
		v2StartPosition = new Vector2();
		v2LocalOffset = new Vector2();
		InventoryStoreItem.bPassedDragThreshold = false;
		IsTouchPressed = false;	
		sbRenderOnTop = false;
	}
	
	public bool mbSomethingisDragging;
	public bool IsTouchPressed = false;
	#endregion
	
	public override void OnDestroy()
	{
		// Drops the texture references before the base teardown.
		weaponImage = null;
		itemTexture = null;
		itemTextureHighlight = null;
		itemAmountBubble = null;
		
		base.OnDestroy();
	}
}
