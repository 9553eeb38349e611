/*
 * Supplies the draggable store item and the paged, two-row weapon list of the inventory screen.
 * InventoryStoreItem raises a drag-start event on press and a release event on touch-up. Once a
 * finger moves past a small threshold, it drops its own press and hands the gesture to its shop so
 * a multi-page shop can scroll. GnomeInventoryWeaponListLayer builds one
 * DraggableWeaponInventoryItem for each available, owned and unequipped weapon, and wires its
 * events to the parent drag target. It lays items out in columns of two and rebuilds or re-lays
 * the list when the count of equipped weapons changes or an item is dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Immutable result holder; StartGame is fixed at construction.
/// </summary>
public class StoreCloseEventArgs : EventArgs {
	private bool _startGame;
	public StoreCloseEventArgs(bool _lStartGame) {
		_startGame = _lStartGame;
	}
	public bool StartGame {
		get {
			return _startGame;
		}
	}
}

public class InventoryStoreItem : StoreItem {

	
	/// <summary>
	/// Shared by all items; each constructor and each press resets it.
	/// </summary>
	public static bool bPassedDragThreshold = false;
	private Vector2 v2StartPosition = Vector2.zero;
	private Vector2 v2LocalOffset = Vector2.zero;
	private float fDragThreshold;
	private GnomeCategorizedShoppe mrefShop;
	private bool mbParentMoving;

	/// <summary>
	/// Set to the item while it is held within the drag threshold, and cleared once the threshold
	/// is passed or on release.
	/// </summary>
	public static InventoryStoreItem sDraggedItem;

	public event EventHandler DragStartEvent;
	public event EventHandler TouchReleaseHandle;

	public InventoryStoreItem(UnityEngine.Rect rect, E_STORE_ITEM_TYPE eWeaponType, int weaponId, GnomeCategorizedShoppe shop, IGnomeInventoryWeaponDraggerTarget dragTarget)
		: base(rect, eWeaponType, weaponId, shop)
	{
		mrefShop = shop;
		
		// Only small items report drag start and release to the drag target.
		if (eWeaponType == E_STORE_ITEM_TYPE.ITEM_SMALL_ITEM)
		{
			DragStartEvent += dragTarget.itemDragStarted;
			TouchReleaseHandle += dragTarget.itemTouchReleased;
		}
		TouchEventManager.GetInstance().AddObserver(this);
		
		IsTouchPressed = false;
		bPassedDragThreshold = false;
		// A squared distance of 10^2 + 10^2 = 200, about 14.1 units of travel.
		fDragThreshold = new Vector2(10, 10).SqrMagnitude();

		mbParentMoving = false;
	}
	
	public override void OnDraw( UnityEngine.Rect parentRect, Vector2 v2Offset)
	{
		base.OnDraw(parentRect, v2Offset);
	
		float buttonWidth = mlRect.width;
		float buttonHeight = mlRect.height;
		float buttonX = mlRect.x + v2Offset.x;
		float buttonY = mlRect.y + v2Offset.y;
		

		Rect r = new Rect(buttonX, buttonY, buttonWidth, buttonHeight);

		if ((bPassedDragThreshold) && mStoreItemType == E_STORE_ITEM_TYPE.ITEM_SMALL_ITEM) {
			r.x += v2LocalOffset.x;
			r.y += v2LocalOffset.y;
		}
	}

	protected override void ItemIconButton(Rect buttonRect)
	{
		// Skips drawing the icon of a small item while it is being dragged.
		if (bPassedDragThreshold && mStoreItemType == E_STORE_ITEM_TYPE.ITEM_SMALL_ITEM)
			return;
		base.ItemIconButton(buttonRect);
	}

	public override void OnDebugDraw()
	{
		base.OnDebugDraw ();
	}

	public void RePosition ( Rect _rect)
	{
		base.RePosition ( _rect);
	}

	public void RefreshData()
	{
		ItemId = ItemId;
	}

	public override void OnTouchPressed(Vector2 aTouchPosition)
	{
		v2StartPosition = aTouchPosition;
		if (DragStartEvent != null)
			DragStartEvent(this, new WeaponInventoryItemReleasedEventArgs(ItemId, aTouchPosition));
		IsTouchPressed = true;
		bPassedDragThreshold = false;
		mbParentMoving = false;

	}
	
	public override void OnTouchHold(Vector2 aTouchPosition)
	{
		// The offset from touch-down, converted to reference-screen units.
		v2LocalOffset = aTouchPosition - v2StartPosition;
		PlatformUtility.GetOriginScreenVector(ref v2LocalOffset);//res UI fix

		if (!bPassedDragThreshold)
		{
			
			
			// Compares squared lengths to avoid a square root.
			bPassedDragThreshold = (v2LocalOffset.SqrMagnitude() >= fDragThreshold);
			if (bPassedDragThreshold)
			{
				// Past the threshold the item drops its press. The flag is reset at once, so every
				// later hold is tested again, and while the shop has more than one page the first
				// such hold presses the shop and the following ones hold it, letting the finger
				// page the shop.
				sDraggedItem = null;
				IsTouchPressed = false;
				bPassedDragThreshold = false;
				if (mrefShop.hasMoreThanOnePage()) {
					if (!mbParentMoving)
					{
						mrefShop.OnTouchPressed( aTouchPosition);
						mbParentMoving = true;
					}
					else
					{
						mrefShop.OnTouchHold(aTouchPosition);
					}
				}
			}
			else
			{
				sDraggedItem = this;
			}
		}
	}
	
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{
		// A release while another layer is top-most is ignored, leaving the press state as it was.
		if (!TouchEventManager.GetInstance().IsLayerTheTopMost(mLayerID))
		{
			return;
		}

		if (TouchReleaseHandle != null)
			TouchReleaseHandle(this, new WeaponInventoryItemReleasedEventArgs(ItemId, aTouchPosition));

		v2StartPosition = Vector2.zero;
		v2LocalOffset = Vector2.zero;
		sDraggedItem = null;
		IsTouchPressed = false;
		bPassedDragThreshold = false;
		// Ends the shop gesture only if this item had started one.
		if (mrefShop.hasMoreThanOnePage() && mbParentMoving) {
			mrefShop.OnTouchReleased(aTouchPosition);
		}
		mbParentMoving = false;
		
	}
	
	public override void OnDestroy()
	{
		itemTexture = null;
		TouchEventManager.GetInstance().RemoveObserver(this);

		base.OnDestroy();
	}
}

/// <summary>
/// Scrolling list of unequipped owned weapons.
/// </summary>
public class GnomeInventoryWeaponListLayer : UIHorizontalScrollLayer
{
	public const float kItemWidth = 128.0f;
	public const float kItemHeight = 128.0f;
	public const float kItemGapWidth = 60.0f;
	public const float kItemGapHeight = 10.0f;
	public const float kSlotStartY = 30;
	
	private const int kRows = 2;
	private const int kColumns = 6;

	private const float kArrowToBoardEdge = 20;

	/// <summary>
	/// Eight items make four two-item columns per page; 4 x 188 = 752, which fits within the
	/// 768-wide reference.
	/// </summary>
	private const int kiItemPerPage = 8;

	List<UILayer> weaponItems;
	ScrollIndicator lScrollIndicator;

	/// <summary>
	/// Row y positions: 30 and 30 + 128 + 20 = 178.
	/// </summary>
	float[] twoYOffset = new float[kRows];

	string tDragItemPromptText;	// will always exist as is used to clearly indicate the page is scrollable


	private UnityEngine.Rect mlRect;
	private UnityEngine.Rect mrLeftArrowRect;
	private UnityEngine.Rect mrRightArrowRect;

	private const float kPromptOffsetTop = 10;

	IGnomeInventoryWeaponDraggerTarget mpParent;

	public GnomeInventoryWeaponListLayer(UnityEngine.Rect _rect, IGnomeInventoryWeaponDraggerTarget _parent) : base(_rect, 0, 0)
	{
		offDistance = 768;
		mlRect = _rect;
		mLayerID = (int)TouchLayerManager.TouchLayerType.TopLayer;
		Init(_parent);
	
	
	}

	private void Init(IGnomeInventoryWeaponDraggerTarget _parent)
	{
		weaponItems = new List<UILayer>();
		
		float ystart = kSlotStartY;
		twoYOffset[0] = ystart;
		twoYOffset[1] = ystart + 128.0f + 20.0f;

		float itemX = kItemGapWidth;
		float itemY = twoYOffset[0];

		int count = 0;

		TouchEventManager.GetInstance().AddObserver(this);
		


		// Filters in order: the undefined entry, weapons missing from kAvailableWeapons, weapons
		// in an equipped slot, then weapons not owned.
		foreach (E_WEAPON_TYPES itemid in CommonData.kWEAPONInfos.Keys) {

			bool isInList = false;

			//exclude not defined types
			if (itemid == E_WEAPON_TYPES.E_WEAPON_NOTDEFINED)
			{
				continue;
			}
			
			for (int i = 0; i < CommonData.kAvailableWeapons.Length; i++)
			{
				if (CommonData.kAvailableWeapons[i] == (int)itemid)
				{
					isInList = true;
					break;
				}
			}
			
			if (!isInList)
			{
				continue;
			}
			// Exclude equipment using
			int[] aName = AutoSaveManager.AllPlayerPreferenceWeapons;
			
			
			
			isInList = false;
			for (int i = 0; i < aName.Length; ++i) {
				if (aName[i] == (int)itemid) {
					isInList = true;
					break;					
				}
			}

			if (isInList)
			{
				continue;
			}
			
			
			//Exclude which is not owned
			if (!AutoSaveManager.Instance.isWeaponOwned((int)itemid))
			{
				continue;
			}
			
			
			DraggableWeaponInventoryItem lItem = new DraggableWeaponInventoryItem(new Rect(itemX, itemY, 
			                                                                               kItemWidth, kItemHeight), (int)itemid);
			
			lItem.DragStartEvent += _parent.itemDragStarted;
			lItem.TouchReleaseHandle += _parent.itemTouchReleased;
			
			weaponItems.Add(lItem);
			
			
			count++;
			// Fills the top row, then the bottom row, then moves right. Items 0-3 land at (60,30),
			// (60,178), (248,30), (248,178).
			itemY = twoYOffset[count % twoYOffset.Length];
			if (count % 2 == 0 && count > 0)
			{
				itemX += 128.0f + 60.0f;
			}
		}
		
		TouchEventManager.GetInstance().RemoveObserver(this);
		
		registerAllItems();
		
		mpParent = _parent;
		
		// Rounds up, so 9 items give (9 + 7) / 8 = 2 pages; zero items still give one page.
		miTotalPages = (weaponItems.Count + kiItemPerPage - 1) / kiItemPerPage;
		if (miTotalPages == 0)
		{
			miTotalPages = 1;
		}
		
		tDragItemPromptText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_DRAG_ITEM_PROMPT);
		
		
		
		// Places the page indicator 40 above the list's bottom edge.
		lScrollIndicator = new ScrollIndicator(miTotalPages, new Vector2(0, mlRect.y + mlRect.height - 40));
		OnPageChanged += lScrollIndicator.OnPageChanges;
		
		// 22-wide arrows, 20 in from each side edge and centred vertically.
		mrLeftArrowRect = new Rect(kArrowToBoardEdge, mRect.y + (mRect.height - kSlotStartY)/2, 22 , kSlotStartY);
		mrRightArrowRect = new Rect(PlatformUtility.cREF_SCREEN_WIDTH - kArrowToBoardEdge - 22, mRect.y + (mRect.height - kSlotStartY)/2, 22, kSlotStartY);
	}

	public override void Disable()
	{
		// Children are toggled before the base layer.
		foreach (UILayer lItem in weaponItems)
		{
			lItem.Disable();
		}
		
		base.Disable();
	}
	
	public override void Enable()
	{
		foreach (UILayer lItem in weaponItems)
		{
			lItem.Enable();
		}
		
		base.Enable();
	}

	public void RefreshWeapons()
	{
		// Counts filled slots; -1 marks an empty slot.
		int[] iExistWeaponIDs = AutoSaveManager.AllPlayerPreferenceWeapons;
		
		int iExisitngWeaponCount = 0;

		for (int i = 0; i < iExistWeaponIDs.Length; ++i)
		{
			if (iExistWeaponIDs[i] != -1)
			{
				iExisitngWeaponCount++;
			}
		}
		// The list should hold the available weapons minus the equipped ones, for example 10 - 3 =
		// 7. Any other count triggers a rebuild that adds missing weapons.
		if (weaponItems.Count != CommonData.kAvailableWeapons.Length -iExisitngWeaponCount)
		{
			RefreshItemList(true);
		} 
		
		foreach (UILayer item in weaponItems)
		{
			DraggableWeaponInventoryItem inventory = item as DraggableWeaponInventoryItem;
			inventory.RefreshWeapons();
		}

		lScrollIndicator.ChangeTotalPages(miTotalPages);
	}

	public void OnDraw( UnityEngine.Rect parentRect, Vector2 v2Offset)
	{	
		// instantiate myself, so abrupt change to # of items don't crash shiz
		int[] iExistWeaponIDs = AutoSaveManager.AllPlayerPreferenceWeapons;
		
		int iExisitngWeaponCount = 0;
		
		
		for (int i = 0; i < iExistWeaponIDs.Length; ++i)
		{
			if (iExistWeaponIDs[i] != -1)
			{
				iExisitngWeaponCount++;
			}
		}
		if (weaponItems.Count != CommonData.kAvailableWeapons.Length - iExisitngWeaponCount)
		{
			RefreshItemList(true);
		} 
		
		// The on-screen rect is rebuilt each draw from the parent rect, the local rect and the
		// offset.
		float pRectX = parentRect.x + mlRect.x + v2Offset.x;
		float pRectY = parentRect.y + mlRect.y + v2Offset.y;
		mRect = new Rect(pRectX, pRectY, mlRect.width, mlRect.height);
		
		GUIStyle labelStyle = GUI.skin.GetStyle( "WeaponName" );
		
		Font lFont = PlatformUtility.LoadFont(PlatformUtility.eFontType.Eurostile, 16, 40);
		Color lColor = labelStyle.normal.textColor;
		// The named style is shared, so its color and alignment are saved and restored around the
		// prompt.
		labelStyle.normal.textColor = Color.white;
		TextAnchor lAnchor = labelStyle.alignment;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		labelStyle.font = lFont;
		
		
		PlatformUtility.GUI_Label(new Rect(pRectX, pRectY + kPromptOffsetTop, mlRect.width, kArrowToBoardEdge), tDragItemPromptText, labelStyle);
		
		labelStyle.normal.textColor = lColor;
		labelStyle.alignment = lAnchor;
		
		DrawScrollingArrows();
		
		foreach (UILayer lI in weaponItems)
		{
			// Items receive the current page offset, which is how horizontal scrolling moves them.
			lI.OnDraw(new Rect(pRectX, pRectY, mRect.x, mRect.y), getCurrentPageOffset());
		}
		
		// Raised by its own height so it sits above the given position.
		lScrollIndicator.OnDraw(mRect, v2Offset + new Vector2(0, -lScrollIndicator.Size.y));
		
		
	}
	
	public void unregisterAllItems()
	{
		foreach (UILayer lItem in weaponItems)
		{
			TouchEventManager.GetInstance().RemoveObserver(lItem);
		}
	}
	
	public void registerAllItems()
	{
		foreach (UILayer lItem in weaponItems)
		{
			TouchEventManager.GetInstance().AddObserver(lItem);
		}
	}

	/// <summary>
	/// Removes the item and re-lays out the rest without adding any.
	/// </summary>
	public void RemoveThisWeapon(UILayer item)
	{
		weaponItems.Remove(item);
		RefreshItemList(false);
	}
	
	/// <summary>
	/// With bCheckAdd, appends items for weapons that pass the same filters as Init and are not
	/// already listed. It never removes items, and in all cases it reflows every item and recounts
	/// pages.
	/// </summary>
	public void RefreshItemList(bool bCheckAdd)
	{
		float itemX = kItemGapWidth;
		float itemY = twoYOffset[0];

		int count = 0;
		
		if (bCheckAdd)
		{
			
			int[] iExistWeaponIDs = AutoSaveManager.AllPlayerPreferenceWeapons;			
			
			
			foreach(E_WEAPON_TYPES itemid in CommonData.kWEAPONInfos.Keys) {
				bool isInList = false;
				for (int i = 0; i < CommonData.kAvailableWeapons.Length; i++)
				{
					if (CommonData.kAvailableWeapons[i] == (int)itemid)
					{
						isInList = true;
						break;				
					}
				}
				
				if (!isInList)
				{
					continue;
				}
				isInList = false;
				foreach (UILayer item in weaponItems)
				{
					DraggableWeaponInventoryItem lExistingItem = (DraggableWeaponInventoryItem)item;
					if (lExistingItem.itemId == (int)itemid)
					{
						isInList = true;
						break;
					}
				}
				if (isInList)
				{
					continue;
				}
				
				isInList = false;
				for (int i = 0; i < iExistWeaponIDs.Length; ++i)
				{
					if (iExistWeaponIDs[i] == (int)itemid)
					{
						isInList = true;
						break;					
					}
				}
				
				if (isInList)
				{
					continue;
				}
				
				
				//Exclude which is not owned
				if (!AutoSaveManager.Instance.isWeaponOwned((int)itemid))
				{
					continue;
				}
				
				
				// This placeholder rect is replaced by ResetRect in the reflow loop below.
				DraggableWeaponInventoryItem lItem = new DraggableWeaponInventoryItem(new Rect(itemX, itemX, 
				                                                                               kItemWidth, kItemHeight), (int)itemid);
				
				lItem.DragStartEvent += mpParent.itemDragStarted;
				lItem.TouchReleaseHandle += mpParent.itemTouchReleased;
				
				weaponItems.Add(lItem);
			}
		}
	
		// Reflows in list order, so removing an item closes its gap.
		foreach (UILayer item in weaponItems)
		{
			DraggableWeaponInventoryItem lItem = (DraggableWeaponInventoryItem)item;
			
			lItem.ResetRect(new Rect(itemX, itemY, kItemWidth, kItemHeight));
			
			
			
			count++;
			itemY = twoYOffset[count % twoYOffset.Length];
			if (count % 2 == 0 && count > 0)
			{
				itemX += 128.0f + 60.0f;
			}
			

		}
		
		// Rounds up, for example 9 gives 17 / 8 = 2 and 16 gives 2; zero items give one page.
		miTotalPages = ((weaponItems.Count % kiItemPerPage) == 0) ? (weaponItems.Count / kiItemPerPage) : ((weaponItems.Count + kiItemPerPage) / kiItemPerPage);
		
		if (miTotalPages == 0)
		{
			miTotalPages = 1;
		}
		lScrollIndicator.ChangeTotalPages(miTotalPages);
	}
	
	public override void OnProcess()
	{
		foreach (UILayer item in weaponItems)
		{
			item.OnProcess();
		}

		base.OnProcess();
	}

	public override void OnDestroy()
	{
		// Unregisters the items and unhooks the parent's handlers before destroying them, so no
		// callbacks reach destroyed items.
		unregisterAllItems();
		foreach (UILayer item in weaponItems)
		{
			DraggableWeaponInventoryItem lItem = (DraggableWeaponInventoryItem) item;
			
			
			lItem.DragStartEvent -= mpParent.itemDragStarted;
			lItem.TouchReleaseHandle -= mpParent.itemTouchReleased;
			
			lItem.OnDestroy();
		}
		weaponItems = null;
		base.OnDestroy();
	}
}
