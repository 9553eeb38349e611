/*
 * Runs a bottom-edge inventory panel that is dragged up to show a weapon list above the
 * equipped-slot strip and dragged back down to close. Touch callbacks turn vertical finger motion
 * into dragOffset. Release adds it into currentOffset and picks mfTargetOffset, and OnProcess then
 * slides currentOffset toward that target each frame. On arriving open, the list's and strip's
 * items are registered for touch. On arriving closed after an upward drag switched to the
 * inventory state, FEWeaponInventoryClose fires and the remembered UI state is restored. Item drag
 * events from the list are relayed to the strip, and a drop on a slot saves that weapon as the
 * slot's favorite.
 */
using System;
using UnityEngine;


public class FEWeaponInventoryLayer : UIScreen
{
	public event EventHandler FEWeaponInventoryClose;
	public event EventHandler WeaponItemStartDragEvent;
	public event EventHandler WeaponItemDragEndedEvent;

	private const int kTextureAtlasCnt = 4;
	private const float kArrowTextureWidth = 832f;
	private const float kArrowTextureHeight = 55f;
	private const float kBoarderSize = 20f;
	private const float kUpArrowOffsetY = 5f;

	private const float kDownArrowPosYPerc = 292f / 1024f;
	private const float kDownArrow2PosYPerc = 530f / 768f;
	private const float kDownArrowWidthPerc = 40f / 768f;

	private const float kRefreshAnimationFrameTimer = 0.05f;
	private const float kNonBlinkFirstAnimationFrameTimer = 0f;

	private const float kSwipeTimeThreshold = 0.03f;

	/// <summary>
	/// Static, so every instance shares it: each Init replaces it with a new texture, and OnDestroy
	/// destroys it.
	/// </summary>
	public static Texture2D aItemBackground = null;
	public static Texture2D aTitleRectBackgroundOverlay;
	Texture2D aItemUpArrow;
	Texture2D aItemDownArrow;

	private float kUIScreenHeight = 1024;
	private float kUIScreenWidth = 768;


	/// <summary>
	/// Taken from the static currentClassIs counter, so successive instances get 0, 1, 2 and so on.
	/// </summary>
	private int myClassid = -1;

	private static int currentClassIs;

	/// <summary>
	/// Fractions of a 768 x 187 panel. GUI_DrawScreen scales x and width by kUIScreenWidth, and y
	/// and height by the strip's height. With a 202-high strip the left label starts at x 29 and
	/// about 40 below the strip top.
	/// </summary>
	private Rect kRectLeftButton = new Rect(29f / 768f, 37f / 187f, 152f / 768f, 27f / 187f);		// POWER UP Button - don't set center, that will be done by text draw

	private Rect kRectRightButton = new Rect(610f / 768f, 36f / 187f, 127f / 768f, 30f / 187f);		// GADGET Button - don't set center, that will be done by text draw

	private Rect kRectCenterButton = new Rect(275f / 768f, 11f / 187f, 234f / 768f, 30f / 187f);	// Drag item, Inventory instructions - don't set center, that will be done by text draw

	private Rect mFullScreenRect = new Rect(0, 0, 768, 1024);	// full screen is same size as main game, for dragging calibration.

	private SimpleInventoryLayer inventoryLayer;
	private FEWeaponListLayer weaponListLayer;

	Rect[] aTextureRect;

	/// <summary>
	/// Closed (resting) and fully open panel offsets. kInitialOffset is 120 only when no GameLogic
	/// exists at construction, otherwise it stays 0; kPoppedUpOffset is negative, so opening moves
	/// the panel up.
	/// </summary>
	private int kInitialOffset;
	private int kPoppedUpOffset;

	string tGadgetsText;
	string tPowerUpsText;
	string tDragToPlaceText;
	string tInventoryText;

	/// <summary>
	/// Arrow atlas frame 0-3, advanced by OnProcess.
	/// </summary>
	private int miAnimCounter;

	/// <summary>
	/// True while OnProcess is sliding currentOffset toward mfTargetOffset.
	/// </summary>
	private bool mbInTransmit;
	/// <summary>
	/// Uncommitted finger displacement. The drawn position is currentOffset + dragOffset, and
	/// release adds dragOffset into currentOffset and zeroes it.
	/// </summary>
	private int dragOffset;
	private int currentOffset;
	private bool isDragging;
	/// <summary>
	/// Where the slide ends: kInitialOffset when closed, kPoppedUpOffset when open.
	/// </summary>
	private int mfTargetOffset;

	private float tpStartTime;

	private float mfRefreshTimer = kRefreshAnimationFrameTimer;

	/// <summary>
	/// Touch-down position that drag distances are measured from.
	/// </summary>
	private Vector2 tpStart = new Vector2 ();

	GUIStyle _mLevelDescriptionStyle;
	/// <summary>
	/// A private copy of the skin style, so the per-draw text color changes don't alter the skin's
	/// shared style. Its first access is in GUI_DrawScreen, where GUI.skin is available.
	/// </summary>
	GUIStyle mLevelDescriptionStyle
	{
		get
		{
			if(_mLevelDescriptionStyle == null) {
				_mLevelDescriptionStyle = new GUIStyle(GUI.skin.GetStyle( "LevelDescription" ) );
				_mLevelDescriptionStyle.normal.textColor = new Color( 117f / 255f, 27f/255f, 0f, 1f );
			}
			return _mLevelDescriptionStyle;
		}
	}
	/// <summary>
	/// Scaled to screen height. getOffsetForFrame uses it to size slide steps.
	/// </summary>
	private int offDistance = 600;
	/// <summary>
	/// UI state to return to on closing; -1 means there is nothing to restore.
	/// </summary>
	private int miOldState = -1;

	public FEWeaponInventoryLayer()
	{
		offDistance = PlatformUtility.HeightOnScreen ( offDistance);
		kUIScreenWidth = 768;
		kUIScreenHeight = 1024;
		if(GameLogic.sGameLogic == null) {
			kInitialOffset = (int)(120.0f);
		}
		dragOffset = 0;
		currentOffset = mfTargetOffset = kInitialOffset;
		myClassid = currentClassIs++;
		// A 202-high strip whose top sits at 822 plus the resting offset, matching the bottom of
		// the 1024-high reference screen.
		mRect = new Rect(0, 822 + kInitialOffset, 768, 202);
		
		mLayerID = (int)TouchLayerManager.TouchLayerType.CenterScreenMenu;
		
		
		aTitleRectBackgroundOverlay = PlatformUtility.ResourceLoadForPlatform("FE/store_overlay") as Texture2D;

		inventoryLayer = new SimpleInventoryLayer(mRect);

		WeaponItemStartDragEvent += inventoryLayer.OnWeaponItemStartDrag;
		WeaponItemDragEndedEvent += inventoryLayer.OnWeaponItemEndDrag;

		float fHeight = 439.6f;

		// The list area starts 30 below the strip top and is 1024 - 439.6 = 584.4 high.
		Rect lInvRect = new Rect(mRect.x, mRect.y + 30, kUIScreenWidth, kUIScreenHeight - fHeight);

		weaponListLayer = new FEWeaponListLayer(lInvRect, this);
		
		
		Init ();
		// Takes the strip layer itself out of touch dispatch after Init. Its items are added
		// separately through registerAllItems, only in the inventory state.
		TouchEventManager.GetInstance().RemoveObserver(inventoryLayer);
	}

	public bool isFullyOpened()
	{
		// True as soon as the target is the open offset and no finger drag is pending, even while
		// the slide is still running.
		return (mfTargetOffset != kInitialOffset) && dragOffset == 0;
	}

	public void unregisterAllItems()
	{
		weaponListLayer.unregisterAllItems();

		TouchEventManager.GetInstance().RemoveObserver(weaponListLayer);

		inventoryLayer.unregisterAllItems();
		
	}

	public void enableWeaponInventory(bool bEnabled)
	{
		if(bEnabled) {
			TouchEventManager.GetInstance().AddObserver(this);
		} else {
			TouchEventManager.GetInstance().RemoveObserver(this);
		}
	}

	/// <summary>
	/// Strip items take touches only while the inventory screen state is current; list items are
	/// always registered here.
	/// </summary>
	public void registerAllItems()
	{
		TouchEventManager.GetInstance().AddObserver(weaponListLayer);
		weaponListLayer.registerAllItems();
		if(StateManager.GetInstance().GetCurrentState() == (int)E_UI_STATES.E_STATE_WEAPON_INVENTORY_SCREEN)
		{
			inventoryLayer.registerAllItems();
		}

	}

	private void Init()
	{
		// A 1x1 dark translucent pixel, stretched by GUI_DrawScreen to dim the screen and back the
		// panel.
		aItemBackground = new Texture2D(1, 1);
		aItemBackground.SetPixel(0,0, new Color(0.1f, 0.1f, 0.1f, 0.9f));
		aItemBackground.Apply();

		aItemUpArrow = PlatformUtility.ResourceLoadForPlatform("FE/inventory_bigarrow") as Texture2D;
		aItemDownArrow = PlatformUtility.ResourceLoadForPlatform("FE/inventory_bigarrow_down") as Texture2D;

		tGadgetsText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GADGETS);
		tPowerUpsText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_POWER_UPS);
		tDragToPlaceText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_DRAG_TO_PLACE);
		tInventoryText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_INVENTORY);

		// Four frames side by side in an 832-wide arrow texture. Each posx step is 208 px, so
		// frame i's UV x is i x 0.25 and its width is 0.25, matching the 208-wide arrow draw.
		aTextureRect = new Rect[kTextureAtlasCnt];
		
		float posx = 0;
		float posy = 0;

		Vector2 sizeInPixel = new Vector2(kArrowTextureWidth, kArrowTextureHeight);

		for (int i = 0; i < kTextureAtlasCnt; ++i)
		{
			aTextureRect[i] = new Rect(posx / sizeInPixel.x, posy / sizeInPixel.y, 1f/kTextureAtlasCnt, 1.0f);
			posx += sizeInPixel.x / kTextureAtlasCnt;
		}

		
		// Keeps list items out of touch dispatch while closed; OnProcess registers them again when
		// the panel arrives open.
		unregisterAllItems();

		miAnimCounter = 0;

		// With a 202-high strip: -1024 + 202 + 55 - 10 = -777, which lifts the strip so the arrow
		// stays on screen.
		kPoppedUpOffset = (int)(-kUIScreenHeight + inventoryLayer.mRect.height + kArrowTextureHeight - 10);	// 10 is padding value


		TouchEventManager.GetInstance().AddObserver(this);
	}
	


	public int GetOffset()
	{
		// Current plus drag, which is the drawn position of the panel.
		return currentOffset + dragOffset;
	}


	public override void GUI_DrawScreen ( Vector2 v2Offset)
	{
		GUIStyle styleTitle = GUI.skin.GetStyle( "StoreItemTitle" );

		if (currentOffset + dragOffset != kInitialOffset)
		{
			Color origColor = GUI.color;
			// Alpha grows with distance from rest. With a rest of 0 and an open offset of -777, a
			// panel at -388 gives 0.2 + 0.5 = 0.7, and fully open gives 1.2.
			float fDarkness = 0.2f + (float)((currentOffset + dragOffset) - kInitialOffset) / (float)kPoppedUpOffset;
			GUI.color = new Color(origColor.r, origColor.g, origColor.b, fDarkness);
			PlatformUtility.GUI_NonGraphicalDrawTexture(mFullScreenRect, aItemBackground);
			GUI.color = origColor;
		}

		float fOrigY;
		float fOrigHeight;

		float ayofs = 0;
		// Borrows the strip's rect, raised and grown by 50 so the arrow sits above the strip top.
		// fOrigY and fOrigHeight keep the unextended values for label placement.
		mRect = inventoryLayer.mRect;
		fOrigY = inventoryLayer.mRect.y;
		fOrigHeight = inventoryLayer.mRect.height;
		mRect.y -= 50;
		mRect.height += 50;

		if (currentOffset + dragOffset != kInitialOffset)
		{
			PlatformUtility.GUI_DrawTexture(new Rect(0f, mRect.y + mRect.height, kUIScreenWidth, kUIScreenHeight), aItemBackground);
		}

		// Everything in the panel is shifted by the committed plus the live drag offset.
		Vector2 newOffset = v2Offset + new Vector2(0, currentOffset + dragOffset);
		
		inventoryLayer.GUI_DrawScreen(newOffset);

		mLevelDescriptionStyle.normal.textColor = Color.white;	//	set text color to white on arrows
		// drag inventory arrow
		// leave inventory arrow
		if (dragOffset > 0 || mfTargetOffset != kInitialOffset)
		{
			PlatformUtility.GUI_DrawTexture(new Rect(280f+newOffset.x,	mRect.y,	208,	kArrowTextureHeight + ayofs), aItemDownArrow, aTextureRect[(isDragging ? 0: miAnimCounter)]);

			PlatformUtility.GUI_Label(new Rect(kRectCenterButton.x * kUIScreenWidth + newOffset.x, fOrigY + kRectCenterButton.y * fOrigHeight, kRectCenterButton.width * kUIScreenWidth, kRectCenterButton.height * fOrigHeight), tDragToPlaceText, mLevelDescriptionStyle);
		}
		// drag page arrow
		// in inventory arrow
		else if (dragOffset < 0 || mfTargetOffset == kInitialOffset)
		{
			PlatformUtility.GUI_DrawTexture(new Rect(280.0f + newOffset.x, mRect.y, 208, kArrowTextureHeight ), aItemUpArrow, aTextureRect[(isDragging ? 0 : miAnimCounter)]);
			
			PlatformUtility.GUI_Label(new Rect(kRectCenterButton.x * kUIScreenWidth + newOffset.x, fOrigY + kRectCenterButton.y * fOrigHeight, kRectCenterButton.width * kUIScreenWidth, kRectCenterButton.height * fOrigHeight), tInventoryText, mLevelDescriptionStyle);
		}

		// The same style object serves both label groups, so its color is switched between them.
		mLevelDescriptionStyle.normal.textColor = Color.black;	//	set text color to black on category texts

		PlatformUtility.GUI_Label(new Rect(kRectLeftButton.x * kUIScreenWidth + newOffset.x, fOrigY + kRectLeftButton.y * fOrigHeight, kRectLeftButton.width * kUIScreenWidth, kRectLeftButton.height * fOrigHeight), tPowerUpsText, mLevelDescriptionStyle);
		PlatformUtility.GUI_Label(new Rect(kRectRightButton.x * kUIScreenWidth + newOffset.x, fOrigY + kRectRightButton.y * fOrigHeight, kRectRightButton.width * kUIScreenWidth, kRectRightButton.height * fOrigHeight), tGadgetsText, mLevelDescriptionStyle);
		
		// At rest the list is not drawn at all.
		if (currentOffset + dragOffset != kInitialOffset)
		{
			weaponListLayer.OnDraw(new Rect(0, 0, 0, 0), v2Offset + new Vector2(0, currentOffset + dragOffset));
		}
	}

	public void RefreshWeapons()
	{
		inventoryLayer.RefreshWeapons();
		weaponListLayer.RefreshWeapons();
	}

	/// <summary>
	/// Expects e to be WeaponInventoryItemReleasedEventArgs, and passes a fresh copy of its weapon
	/// and position to the strip.
	/// </summary>
	public void itemDragStarted(object sender, EventArgs e)
	{
		WeaponInventoryItemReleasedEventArgs itemDragArgs = e as WeaponInventoryItemReleasedEventArgs;
		if (WeaponItemStartDragEvent != null)
			WeaponItemStartDragEvent(sender, new WeaponInventoryItemReleasedEventArgs(itemDragArgs.weaponID, itemDragArgs.touchReleasePosition));
	}
	
	public void itemTouchReleased(object sender, EventArgs e)
	{
		WeaponInventoryItemReleasedEventArgs itemArgs = e as WeaponInventoryItemReleasedEventArgs;
		if (WeaponItemDragEndedEvent != null)
			WeaponItemDragEndedEvent(sender, new WeaponInventoryItemReleasedEventArgs(itemArgs.weaponID, itemArgs.touchReleasePosition));
		

		int iTargetWeaponId = itemArgs.weaponID;
		// Hit-tests the drop point against the strip using the dropped weapon's touch behaviour
		// from kWEAPONInfos. A negative result means no slot was hit, and nothing is saved.
		int iSlotId = inventoryLayer.getSlotIdFromPosition(itemArgs.touchReleasePosition, ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)iTargetWeaponId]).eTouchBehaviour);
		DebugLogger.DEBUG_INFO("select slot is:" + iSlotId);
		if (iSlotId >= 0)
		{
			//	remove item from WeaponListLayer
			weaponListLayer.RemoveThisWeapon((UILayer)sender);
			

			AutoSaveManager.Instance.SetFavoriteWeaponForSlot(iSlotId, itemArgs.weaponID);	
			
			RefreshWeapons();
		}
		
		
	}

	public override void OnTouchPressed ( Vector2 aTouchPosition)
	{
		isDragging = false;
		tpStart = aTouchPosition;
	}
	
	/// <summary>
	/// Moving toward smaller y switches to the inventory state once, remembering the state to
	/// return to when the panel closes.
	/// </summary>
	private void UpdatePage(Vector2 _tpCurrent)
	{
		if (_tpCurrent.y < tpStart.y)
		{
			if (StateManager.GetInstance().GetCurrentState() != (int)E_UI_STATES.E_STATE_WEAPON_INVENTORY_SCREEN)
			{
				AudioManager.Instance.PlayEffect("ScreenInventory");
				miOldState = StateManager.GetInstance().GetCurrentState();
				StateManager.GetInstance().SetNextState((int)E_UI_STATES.E_STATE_WEAPON_INVENTORY_SCREEN);
			}
		}
	}

	private void TouchMovingUpdate(Vector2 _tpCurrent)
	{
		// Needs more than 15 units of vertical travel before a drag begins. After that isDragging
		// stays set until release, even if the finger moves back.
		if (Math.Abs(tpStart.y - _tpCurrent.y) > 15)
		{
			isDragging = true;
			UpdatePage(_tpCurrent);
		}

		if (isDragging)
		{
			dragOffset = (int)PlatformUtility.OriginHeightOnScreen(_tpCurrent.y - tpStart.y);
		}
	}
	
	public override void OnTouchHold ( Vector2 aTouchPosition)
	{		
		TouchMovingUpdate(aTouchPosition);
		return;
	}
	
	public override void OnTouchReleased ( Vector2 aTouchPosition)
	{
		// A tap with the panel settled at its target hit-tests the strip, trying
		// select-and-release first and then select-drag-release.
		if (!isDragging)
		{
			if (currentOffset + dragOffset == mfTargetOffset)
			{

				int weaponSlotHit = inventoryLayer.getSlotIdFromPosition(aTouchPosition, E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE);
				int[] weaponIDs = AutoSaveManager.AllPlayerPreferenceWeapons;
				if (weaponSlotHit == -1)
				{
					weaponSlotHit = inventoryLayer.getSlotIdFromPosition(aTouchPosition, E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE);
				}
			}
		}
		
		if (isDragging)
		{
			TouchMovingUpdate(aTouchPosition);
			
			// Commits open or closed only past 100 units of drag. For example, at rest with a 0
			// offset, dragging -150 targets the open offset and the panel slides on from -150;
			// dragging -60 keeps the target at rest and the panel slides back.
			if (mfTargetOffset == kInitialOffset)
			{
				if (dragOffset < -100)
				{
					mfTargetOffset = kPoppedUpOffset;
				}
			}
			else if (mfTargetOffset != 0)
			{
				if (dragOffset > 100)
				{
					mfTargetOffset = kInitialOffset;				
				}
			}

			// The drag is folded into currentOffset, and OnProcess finishes the motion.
			mbInTransmit = true;
			currentOffset += dragOffset;
			dragOffset = 0;
			isDragging = false;
		}

	}


	private int getOffsetForFrame()
	{
		// The step shrinks as the remaining distance grows, with a floor of 8. With offDistance
		// 600, 777 away gives 30 per frame and 100 away gives 240, which snaps straight to the
		// target.
		int offset = (int)(40.0f * offDistance / Mathf.Abs(mfTargetOffset - currentOffset));
		if (offset < 8)
		{
			offset = 8;
		}
		return offset;
	}
	
	public override void OnProcess()
	{

		mfRefreshTimer -= Time.deltaTime;
		
		// Advances the arrow frame every 0.05 s, wrapping 3 to 0. Since
		// kNonBlinkFirstAnimationFrameTimer is 0, frame 0 gets no extra time.
		if (mfRefreshTimer < 0)
		{
			miAnimCounter = (miAnimCounter+1) % 4;
			
			mfRefreshTimer = kRefreshAnimationFrameTimer;
			
			if (miAnimCounter == 0)
			{
				mfRefreshTimer += kNonBlinkFirstAnimationFrameTimer;
			}
		}
		int offsetChange = getOffsetForFrame();
		if (mbInTransmit)
		{
			// Moves one step toward the target and clamps to it, so it never overshoots.
			if (mfTargetOffset < currentOffset)
			{
				if (currentOffset - mfTargetOffset > offsetChange)
				{
					currentOffset -= offsetChange;
				}
				else
				{
					currentOffset = mfTargetOffset;
				}
				
			}
			else if (mfTargetOffset > currentOffset)
			{
				if (mfTargetOffset - currentOffset > offsetChange)
				{
					currentOffset += offsetChange;
				}
				else
				{
					currentOffset = mfTargetOffset;
				}				
			}
			
			if (mfTargetOffset == currentOffset)
			{
				currentOffset = mfTargetOffset;
				
				mbInTransmit = false;
				// Closing after an upward drag changed the state: listeners are told, list items
				// stop taking touches, and the remembered state is requested again. Any other
				// arrival registers items instead.
				if (mfTargetOffset == kInitialOffset && miOldState >= 0 && StateManager.GetInstance().GetCurrentState() == (int)E_UI_STATES.E_STATE_WEAPON_INVENTORY_SCREEN)
				{
					if (FEWeaponInventoryClose != null)
						FEWeaponInventoryClose(this, new EventArgs());
					unregisterAllItems();
					StateManager.GetInstance().SetNextState(miOldState);
				}
				else
				{
					registerAllItems();
				}
			}
		}
		else if (StateManager.GetInstance().GetCurrentState() == (int)E_UI_STATES.E_STATE_WEAPON_INVENTORY_SCREEN)
		{
			weaponListLayer.OnProcess();
		}
		inventoryLayer.OnProcess();
	}

	public override void OnDestroy()
	{
		// Unhooks the strip's handlers before the strip is destroyed and released.
		WeaponItemStartDragEvent -= inventoryLayer.OnWeaponItemStartDrag;
		WeaponItemDragEndedEvent -= inventoryLayer.OnWeaponItemEndDrag;

		inventoryLayer.OnDestroy();
		weaponListLayer.OnDestroy();
		inventoryLayer = null;
		weaponListLayer = null;
		
		// Because this texture is static, destroying it also removes the one other instances draw
		// with.
		UnityEngine.Object.Destroy(aItemBackground);
		aItemBackground = null;
		
		aTitleRectBackgroundOverlay = null;
		
		base.OnDestroy ();
	}
}
