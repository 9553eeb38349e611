/*
 * Builds and lays out a scrollable grid of owned weapons that appear in
 * CommonData.kAvailableWeapons but not in the player's preference slots. Init creates one
 * DraggableWeaponInventoryItem per such weapon, wires its drag start and release events to the
 * parent FEWeaponInventoryLayer, and unregisters every item from touch input until
 * registerAllItems is called. OnDraw and RefreshWeapons compare the item count with an expected
 * count and, on a mismatch, RefreshItemList adds missing weapons, relays out every item in columns
 * of three and updates the ScrollIndicator's page count.
 */
using System.Collections.Generic;
using UnityEngine;


public class FEWeaponListLayer : UIHorizontalScrollLayer
{
	public const float kItemWidth = 128;
	public const float kItemHeight = 128;
	public const float kItemGapWidth = 60;
	public const float kItemGapHeight = 30;
	public const float kSlotStartY = 50;
	
	private const int kiItemPerPage = 12;
	
	private List<UILayer> weaponItems;
	private ScrollIndicator lScrollIndicator;
	
	private string tDragItemPromptText;
	
	private Rect mlRect;
	
	/// <summary>
	/// Y positions of the three rows, cycled by item index modulo 3.
	/// </summary>
	private float[] twoYOffset;
	private FEWeaponInventoryLayer mpParent;
	
	public FEWeaponListLayer(Rect _rect, UIScreen _parent) : base(_rect, 0, 0)
	{
		this.offDistance = 768;
		mlRect = _rect;
		this.mLayerID = 1;
		Init(_parent);
	}
	
	public void unregisterAllItems()
	{
		foreach (UILayer item in weaponItems)
		{
			TouchEventManager.GetInstance().RemoveObserver(item);
		}
	}
	/// <summary>
	/// Items register themselves on creation but Init unregisters them, so this must be called
	/// before the list responds to touches.
	/// </summary>
	public void registerAllItems()
	{
		foreach (UILayer item in weaponItems)
		{
			TouchEventManager.GetInstance().AddObserver(item);
		}
	}
	
	public void RemoveThisWeapon(UILayer item)
	{
		weaponItems.Remove(item);
		// Passing false only relays out the remaining items and recomputes pages; no weapons are
		// re-added.
		RefreshItemList(false);
	}
	
	public void RefreshItemList(bool bCheckAdd)
	{
		float fCurrItemX = kItemGapWidth;
		float fCurrItemY = twoYOffset[0];
		int iTotalIndex = 0;
		
		if (bCheckAdd)
		{
			//refresh item list
			int[] iPlayerPreferenceIds = AutoSaveManager.AllPlayerPreferenceWeapons;
			
			foreach(E_WEAPON_TYPES defWeaponType in CommonData.kWEAPONInfos.Keys)
			{
				bool bSkip = false;
				for (int j=0; j<CommonData.kAvailableWeapons.Length ; j++)
				{
					if (CommonData.kAvailableWeapons[j] == (int) defWeaponType)
					{
						bSkip = true;
						break;
					}
				}
				
				// Unlike the two checks below, a match here means keep: only weapons found in
				// kAvailableWeapons go on.
				if (!bSkip) continue;
				
				bSkip = false;
				foreach (UILayer item in weaponItems)
				{
					DraggableWeaponInventoryItem dt = (DraggableWeaponInventoryItem) item;
					if (dt.itemId == (int) defWeaponType)
					{
						bSkip = true;
						break;
					}
				}
				
				if (bSkip) continue;
				
				bSkip = false;
				//check if its not in the favorite weapons
				for (int j=0; j<iPlayerPreferenceIds.Length; j++)
				{
					if (iPlayerPreferenceIds[j] == (int) defWeaponType)
					{
						bSkip = true;
						break;
					}
				}	
				
				if (bSkip) continue;
				if (!AutoSaveManager.Instance.isWeaponOwned((int)defWeaponType)) continue;
				
				DraggableWeaponInventoryItem item2 = new DraggableWeaponInventoryItem(new Rect(fCurrItemX, fCurrItemX, kItemWidth, kItemHeight), (int)defWeaponType);
				
				// Uses mpParent, which Init sets, so this branch relies on Init having run.
				item2.DragStartEvent += new System.EventHandler(mpParent.itemDragStarted);
				item2.TouchReleaseHandle += new System.EventHandler(mpParent.itemTouchReleased);
				
				weaponItems.Add(item2);
			}
		}
		
		// Column-major layout: item i goes to x = 60 + 188 * (i / 3) and y = twoYOffset[i % 3];
		// e.g. item 4 lands at x 248, y 410.
		foreach (UILayer item in weaponItems)
		{
			DraggableWeaponInventoryItem dt = (DraggableWeaponInventoryItem) item;
		
			dt.ResetRect(new Rect(fCurrItemX, fCurrItemY, kItemWidth, kItemHeight));
			
			iTotalIndex ++;
			
			fCurrItemY = twoYOffset[iTotalIndex % twoYOffset.Length];
			if (iTotalIndex % 3 == 0 && iTotalIndex > 0)
			{
				fCurrItemX += (kItemWidth+60);
			}
		}

		// Rounds up to whole pages of 12 through the non-divisible branch: 13 items give (13 + 12)
		// / 12 = 2 pages, 24 give 2; an empty list gives 0, lifted to 1.
		miTotalPages = (weaponItems.Count % kiItemPerPage == 0 ? weaponItems.Count / kiItemPerPage :  (weaponItems.Count + kiItemPerPage) / kiItemPerPage);
		if (miTotalPages == 0) miTotalPages = 1;
		lScrollIndicator.ChangeTotalPages(miTotalPages);
	}
	
	private void Init(UIScreen _parent)
	{	    
		weaponItems = new List<UILayer>();
	
		float m_fLayoutHeight = 222;
		// Rows are 188 apart, item height plus kItemGapWidth: 222, 410 and 598.
		twoYOffset = new float[]{m_fLayoutHeight, m_fLayoutHeight+(kItemHeight+kItemGapWidth), m_fLayoutHeight+(kItemHeight+kItemGapWidth)*2};
		
		float fCurrItemX = kItemGapWidth;
		float fCurrItemY = twoYOffset[0];
		int iTotalIndex = 0;
		
		TouchEventManager.GetInstance().AddObserver(this);
		//refresh item list
		foreach(E_WEAPON_TYPES defWeaponType in CommonData.kWEAPONInfos.Keys)
		{
			if (defWeaponType == E_WEAPON_TYPES.E_WEAPON_NOTDEFINED)
			{
				continue;
			}	
			bool bSkip = false;
			for (int i=0; i<CommonData.kAvailableWeapons.Length ; i++)
			{
				if (CommonData.kAvailableWeapons[i] == (int) defWeaponType)
				{
					bSkip = true;
					break;
				}
			}
			if (!bSkip) continue;
			
			int[] iPlayerPreferenceIds = AutoSaveManager.AllPlayerPreferenceWeapons;
			bSkip = false;
			//check if its not in the favorite weapons
			for (int i=0; i<iPlayerPreferenceIds.Length; i++)
			{
				if (iPlayerPreferenceIds[i] == (int) defWeaponType)
				{
					bSkip = true;
					break;
				}
			}	
			
			if (bSkip) continue;
			if (!AutoSaveManager.Instance.isWeaponOwned((int)defWeaponType)) continue;
			
			DraggableWeaponInventoryItem item = new DraggableWeaponInventoryItem(new Rect(fCurrItemX, fCurrItemY, kItemWidth, kItemHeight), (int)defWeaponType);
			
			item.DragStartEvent += new System.EventHandler(((FEWeaponInventoryLayer)_parent).itemDragStarted);
			item.TouchReleaseHandle += new System.EventHandler(((FEWeaponInventoryLayer)_parent).itemTouchReleased);
			
			weaponItems.Add(item);
			
			iTotalIndex ++;
			
			fCurrItemY = twoYOffset[iTotalIndex % twoYOffset.Length];
			if (iTotalIndex % 3 == 0 && iTotalIndex > 0)
			{
				fCurrItemX += (kItemWidth+60);
			}
		}
		
		// The layer is observed only during construction; removing it and every item from
		// TouchEventManager leaves the list deaf to touches until registerAllItems.
		TouchEventManager.GetInstance().RemoveObserver(this);
		
		unregisterAllItems();
		this.mpParent = (FEWeaponInventoryLayer) _parent;
				
		miTotalPages = (weaponItems.Count % kiItemPerPage == 0 ? weaponItems.Count / kiItemPerPage :  (weaponItems.Count + kiItemPerPage) / kiItemPerPage);
		if (miTotalPages == 0) miTotalPages = 1;
		
		tDragItemPromptText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_DRAG_ITEM_PROMPT);
		
		lScrollIndicator = new ScrollIndicator(miTotalPages, new Vector2(0, mlRect.y+mlRect.height));
		mfArrowsOffset = 10.0f;
		mvArrowSize = new Vector2(40, 40);
	}
	
	public void RefreshWeapons()
	{
		int[] iAvailableWeapons = AutoSaveManager.AllPlayerPreferenceWeapons;
		
		int iNumberOfIDLE = 0;
		for(int i = 0; i < iAvailableWeapons.Length; ++ i)
		{
			if(iAvailableWeapons[i] != -1)
			{
				++ iNumberOfIDLE;	
			}
		}
		// Counts preference entries that are not -1 and expects one item per remaining available
		// weapon; any mismatch triggers a rebuild that adds missing owned weapons.
		if (weaponItems.Count != CommonData.kAvailableWeapons.Length-iNumberOfIDLE)
		{
			RefreshItemList(true);
		}
		
		foreach (UILayer item in weaponItems)
		{
			DraggableWeaponInventoryItem dt = item as DraggableWeaponInventoryItem;
			
			dt.RefreshWeapons();
		}
	}
	
	new public void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		int[] iAvailableWeapons = AutoSaveManager.AllPlayerPreferenceWeapons;
		int iNumberOfIDLE = 0;
		for(int i = 0; i < iAvailableWeapons.Length; ++ i)
		{
			if(iAvailableWeapons[i] != -1)
			{
				++ iNumberOfIDLE;	
			}
		}
		// Same count check as RefreshWeapons, run on every draw so the list is rebuilt as soon as
		// the preference entries change the expected count.
		if (weaponItems.Count != CommonData.kAvailableWeapons.Length-iNumberOfIDLE)
		{
			RefreshItemList(true);
		}
		
		float fX = parentRect.x + mlRect.x + v2Offset.x;
		float fY = parentRect.y + mlRect.y + v2Offset.y;
		
		mRect = new Rect(fX, fY, mlRect.width, mlRect.height);
		
		GUIStyle tStyle = GUI.skin.GetStyle("WeaponName");
		// The shared skin style is changed only for the prompt and restored right after, so other
		// users of WeaponName keep their color and alignment.
		Color oldFontColor = tStyle.normal.textColor;
		tStyle.normal.textColor = Color.white;
		
		TextAnchor anchor = tStyle.alignment;
		tStyle.alignment = TextAnchor.MiddleCenter;
		
		PlatformUtility.GUI_Label( new Rect(fX, fY+202-5, mlRect.width, 20) , tDragItemPromptText , tStyle);
		
		tStyle.normal.textColor = oldFontColor;
		tStyle.alignment = anchor;
		
		foreach (UILayer item in weaponItems)
		{
			// Items read only the x and y of the passed rect; the current page offset shifts them
			// for the visible page.
			item.OnDraw(new Rect(fX, fY, mRect.x, mRect.y), getCurrentPageOffset());
		}
		
		lScrollIndicator.OnDraw(mRect, v2Offset + new Vector2(0.0f, -lScrollIndicator.Size.y));
	}

	public override void OnProcess()
	{
		base.OnProcess();
		
	}
	
	public override void OnDestroy()
	{
		foreach (UILayer item in weaponItems)
		{
			DraggableWeaponInventoryItem draggableItem = (DraggableWeaponInventoryItem) item;
			TouchEventManager.GetInstance().RemoveObserver(item);
			// Removing freshly made delegates works because C# delegate equality compares target
			// and method, so these undo the subscriptions made at creation.
			draggableItem.DragStartEvent -= new System.EventHandler(mpParent.itemDragStarted);
			draggableItem.TouchReleaseHandle -= new System.EventHandler(mpParent.itemTouchReleased);
			draggableItem.OnDestroy();	
		}
		// After this the list is null, so no other method of this layer may be called.
		weaponItems = null;
		base.OnDestroy();
	}
}
