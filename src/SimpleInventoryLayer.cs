/*
 * The inventory bar screen: it builds one InventoryItem per weapon slot and registers each as a
 * touch observer. It draws the background and section titles, then draws the items in two passes.
 * Slots below kMaxBoosterSlot use tap behaviour and the rest use drag behaviour, and
 * getSlotIdFromPosition hit-tests only the group that matches a given behaviour. Drag start and
 * end notifications fan out through its events to every item, and swipe gestures raise open and
 * close events. OnDestroy unhooks and destroys all items and clears their shared textures.
 */
using System;
using System.Collections;
using UnityEngine;
using WeaponID = System.Int32;

// Renders the inventory items
public class SimpleInventoryLayer : UIScreen
{
	public event EventHandler InventoryOpenEvent;
	public event EventHandler InventoryCloseEvent;
	/// <summary>
	/// Each slot's drag handlers are subscribed in Init and removed in OnDestroy.
	/// </summary>
	public event EventHandler WeaponItemDragStart;
	public event EventHandler WeaponItemDragEnd;
	
	/// <summary>
	/// Scaled by PlatformUtility.kiPadFactorHeight when the layer rect is laid out.
	/// </summary>
	public const float mfHeight = 202;//64 height layer
	
	private float mfButtonSize = 128.0f;
	
	private const float kGnomeWidth = 128.0f;
	private const float kGnomeHeight = 128.0f;
	
	private const float kGapBetweenItems = 20.0f;
	
	private float kWeaponButtonWidth = 100.0f;
	private float kWeaponButtonHeight = 100.0f;
	
	private Texture2D aInventoryLayerBackground;
	
	/// <summary>
	/// Keyed by integer slot ID from 0 to kMaxWeaponSlot − 1, and every value is an InventoryItem.
	/// </summary>
	private Hashtable aInventoryItems = new Hashtable();
	
	private Rect layerRect;
	
	public static Texture2D aEmptySlotBackgroundImage = null;
	
	/// <summary>
	/// Static flag read by InventoryItem.RenderItem to choose which slots draw in the current pass.
	/// </summary>
	public static bool renderBackplates = false;
	string tsMyGadgets = null;
	string tsMyBoosts = null;
	
	public SimpleInventoryLayer(Rect _rect)
	{
		aInventoryLayerBackground = PlatformUtility.ResourceLoadForPlatform("HUD/Textures/Controls-BG") as Texture2D;
		mLayerID = 1;
		Init (_rect);
	}
	
	public void unregisterAllItems()
	{
		for (int i = 0; i< PlatformUtility.kMaxBoosterSlot; ++i)
		{
			TouchEventManager.GetInstance().RemoveObserver((Widget)aInventoryItems[i]);
		}
		for (int i = PlatformUtility.kMaxBoosterSlot; i< PlatformUtility.kMaxWeaponSlot; ++i)
		{
			TouchEventManager.GetInstance().RemoveObserver((Widget)aInventoryItems[i]);
		}
	}
	
	public void registerAllItems()
	{
		for (int i = 0; i< PlatformUtility.kMaxBoosterSlot; ++i)
		{
			TouchEventManager.GetInstance().AddObserver((Widget)aInventoryItems[i]);
		}
		for (int i = PlatformUtility.kMaxBoosterSlot; i< PlatformUtility.kMaxWeaponSlot; ++i)
		{
			TouchEventManager.GetInstance().AddObserver((Widget)aInventoryItems[i]);
		}
	}
	
	public void Init(Rect _rect)
	{
		layerRect = new Rect(_rect);
		
		mRect.x = layerRect.x;
		mRect.y = layerRect.y;
		mRect.width = layerRect.width;
		mRect.height = layerRect.height;


		float fButtonAreaWidth = 118.0f;
		tsMyGadgets = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_MY_GADGETS );
		tsMyBoosts = ResourceManager.Instance.GetString( RESOURCE_IDS.IDS_MY_BOOSTS );
		
		
		// With the 118 area width this never shrinks the 100-point buttons; it only caps them if
		// that width is lowered.
		if(fButtonAreaWidth < kWeaponButtonWidth)
		{
			kWeaponButtonWidth = fButtonAreaWidth;
			kWeaponButtonHeight = fButtonAreaWidth;
		}

		float currentXPos = kGapBetweenItems;
		int [] weapons = AutoSaveManager.AllPlayerPreferenceWeapons;
		for (int i = 0; i < PlatformUtility.kMaxBoosterSlot; ++i)
		{
			// Booster slot i sits at x = 20 + 118·i and y = 139 − 50 + 20 = 109 within the layer.
			InventoryItem item = new InventoryItem(i, 
			                                       new Rect(currentXPos
			                                                , 139.0f - kWeaponButtonHeight / 2 + kGapBetweenItems
			                                                , kWeaponButtonWidth
			                                                , kWeaponButtonHeight));
			// Behaviour is set before CurrentWeaponItem because the setter's empty image depends
			// on it.
			item.eTouchBehaviour = E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE;
			item.CurrentWeaponItem = -1;
			
			WeaponItemDragStart += new EventHandler(item.OnWeaponItemDragStart);
			WeaponItemDragEnd += new EventHandler(item.OnWeaponItemDragEnd);
			aInventoryItems[i] = item;
			currentXPos += fButtonAreaWidth;
		}
		// An extra 40-point gap separates the tap slots from the drag slots.
		currentXPos += 40;
		for (int i = PlatformUtility.kMaxBoosterSlot; i < PlatformUtility.kMaxWeaponSlot; ++i)
		{
			InventoryItem item = new InventoryItem(i,
			                                       new Rect(currentXPos
			                                                , 139.0f - kWeaponButtonHeight / 2 + kGapBetweenItems
			                                                , kWeaponButtonWidth
			                                                , kWeaponButtonHeight));
			item.eTouchBehaviour = E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE;
			item.CurrentWeaponItem = -1;
			
			WeaponItemDragStart += new EventHandler(item.OnWeaponItemDragStart);
			WeaponItemDragEnd += new EventHandler(item.OnWeaponItemDragEnd);
			aInventoryItems[i] = item;
			currentXPos += fButtonAreaWidth;
		}
		
		registerAllItems();
	}
	
	public void RefreshWeapons()
	{
		foreach (IUILayer item in aInventoryItems.Values)
		{
			InventoryItem inventoryItem = item as InventoryItem;
			inventoryItem.RefreshWeapons();
		}
	}
	
	public void SetWeaponNotAllowedToRemoved()
	{
		foreach (IUILayer item in aInventoryItems.Values)
		{
			InventoryItem inventoryItem = item as InventoryItem;
			inventoryItem.SetWeaponNotAllowedToRemoved();
		}
	}
	
	/// <summary>
	/// Only the group for the given behaviour is searched, using each item's rect as last set by
	/// its OnDraw. Returns the first slot containing the position, or -1 when none does or the
	/// behaviour is neither.
	/// </summary>
	public int getSlotIdFromPosition(Vector2 position, E_TOUCH_BEHAVIOUR _behaviour)
	{
		int id = -1;
		if(_behaviour == E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE)
		{
			for (int i = 0; i < PlatformUtility.kMaxBoosterSlot; ++i)
			{
				InventoryItem item = aInventoryItems[i] as InventoryItem;
				if(PlatformUtility.GetPlatformRect(item.mRect).Contains( position))
				{
					id = i;
					break;
				}
			}
			DebugLogger.DEBUG_INFO ( "slot id: " + id + " for pos:" + position );
			return id;
		}
		else if(_behaviour == E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE)
		{
			if(id == -1)
			{
				for (int i = PlatformUtility.kMaxBoosterSlot; i < PlatformUtility.kMaxWeaponSlot; ++i)
				{
					InventoryItem item = aInventoryItems[i] as InventoryItem;
					if(PlatformUtility.GetPlatformRect(item.mRect).Contains( position))
					{
						id = i;
						break;
					}
				}
			}
			DebugLogger.DEBUG_INFO ( "slot id: " + id + " for pos:" + position );
			return id;
		}
		return id;
	}
	
	#region Render
	public void GUI_DrawScreen(Vector2 v2LayerOffset)
	{
		mRect.x = layerRect.x;
		mRect.y = layerRect.y;
		mRect.width = layerRect.width;
		mRect.height = layerRect.height;

		// Both branches set the same y, width and height, and only x differs: it takes the offset
		// when that is non-zero. y is kiPadFactorHeight · 784 + offset.y.
		if(v2LayerOffset.x == 0)
		{
			mRect.x = layerRect.x;
			mRect.y = (PlatformUtility.kiPadFactorHeight * 784) + v2LayerOffset.y;
			mRect.width = PlatformUtility.cREF_SCREEN_WIDTH;
			mRect.height = (PlatformUtility.kiPadFactorHeight * mfHeight);
		}
		else
		{
			mRect.x = v2LayerOffset.x;
			mRect.y = (PlatformUtility.kiPadFactorHeight * 784) + v2LayerOffset.y;
			mRect.width = PlatformUtility.cREF_SCREEN_WIDTH ;
			mRect.height = (PlatformUtility.kiPadFactorHeight * mfHeight);
		}

		Rect rect = mRect;
		// The background is drawn 240 high, independent of the scaled layer height.
		rect.height = 240.0f;
		PlatformUtility.GUI_DrawTexture(rect, aInventoryLayerBackground, ScaleMode.StretchToFill);


		const int kW = 384;
		Rect leftToRight = new Rect(0, 0, kW, 60.0f );
		PlatformUtility.GUI_Label(leftToRight, tsMyBoosts, labelInventoryTitleStyle);
		// The gadgets title starts at 384 + 10 = 394.
		leftToRight.x = leftToRight.x + leftToRight.width + (kGapBetweenItems/2);
		PlatformUtility.GUI_Label(leftToRight, tsMyGadgets, labelInventoryTitleStyle);
	}
	
	private GUIStyle _labelInventoryTitleStyle = null;
	private GUIStyle labelInventoryTitleStyle
	{
		get
		{
			if(_labelInventoryTitleStyle == null)
			{
				_labelInventoryTitleStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_labelInventoryTitleStyle.font = PlatformUtility.LoadFont(10, 20, 40);
				_labelInventoryTitleStyle.alignment = TextAnchor.MiddleCenter;
				_labelInventoryTitleStyle.normal.textColor = new Color(117.0f / 255.0f, 26.0f/255.0f, 0.0f);
			}
			return _labelInventoryTitleStyle;
		}
	}
	
	public void GUI_DrawItems(Vector2 v2LayerOffset)
	{
		// Pass one draws empty slots and pass two filled ones, so filled and dragged icons land on
		// top. Each item positions itself against this layer's current mRect.
		renderBackplates = true;
		foreach (IUILayer item in aInventoryItems.Values)
		{
			item.OnDraw(mRect, v2LayerOffset);
		}
		renderBackplates = false;
		foreach (IUILayer item in aInventoryItems.Values)
		{
			item.OnDraw(mRect, v2LayerOffset);
		}
	}
	#endregion
	
	#region UIScreen
	public override void OnProcess()
	{
	}
	#endregion
	
	
	#region My implementation
	
	public void OnSwipeGestureDown()
	{
		DebugLogger.DEBUG_INFO("Simple inventory: " + "OnSwipeGestureDown");
		if(InventoryCloseEvent != null)
		{
			InventoryCloseEvent(this, new EventArgs());
		}
	}
	
	public void OnSwipeGestureUp()
	{
		DebugLogger.DEBUG_INFO("Simple inventory: " + "OnSwipeGestureUp");
		if(InventoryOpenEvent != null)
		{
			InventoryOpenEvent(this, new EventArgs());
		}
	}
	
	public void OnWeaponItemStartDrag(object sender, EventArgs e)
	{
		// Sender and args pass through unchanged to every item.
		if(WeaponItemDragStart != null)
			WeaponItemDragStart(sender, e);
	}
	
	public void OnWeaponItemEndDrag(object sender, EventArgs e)
	{
		if(WeaponItemDragEnd != null)
			WeaponItemDragEnd(sender, e);
	}
	#endregion
	
	public override void OnDestroy()
	{
		unregisterAllItems();
		aInventoryLayerBackground = null;
		aEmptySlotBackgroundImage = null;
		
		for (int i = 0; i < PlatformUtility.kMaxBoosterSlot; ++i)
		{
			// A new delegate on the same item and method compares equal, so this removes the one
			// added in Init.
			WeaponItemDragStart -= new EventHandler(((InventoryItem)aInventoryItems[i]).OnWeaponItemDragStart);
			WeaponItemDragEnd -= new EventHandler(((InventoryItem)aInventoryItems[i]).OnWeaponItemDragEnd);
			
			TouchEventManager.GetInstance().RemoveObserver((Widget)aInventoryItems[i]);
			((Widget)aInventoryItems[i]).OnDestroy();
		}
		
		for (int i = PlatformUtility.kMaxBoosterSlot; i < PlatformUtility.kMaxWeaponSlot; ++i)
		{
			WeaponItemDragStart -= new EventHandler(((InventoryItem)aInventoryItems[i]).OnWeaponItemDragStart);
			WeaponItemDragEnd -= new EventHandler(((InventoryItem)aInventoryItems[i]).OnWeaponItemDragEnd);
			
			TouchEventManager.GetInstance().RemoveObserver((Widget)aInventoryItems[i]);
			((Widget)aInventoryItems[i]).OnDestroy();
		}
		
		// After this the table is null, so no other method here may run on this instance.
		aInventoryItems.Clear();
		aInventoryItems = null;
		
		// Clearing the shared textures makes the next EmptySlotImage access reload them.
		InventoryItem.aEmptySlotDrag = null;
		InventoryItem.aEmptySlotTap = null;
		
		base.OnDestroy();
	}
}
