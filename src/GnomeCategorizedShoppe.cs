/*
 * Builds and shows one category of the shop as a horizontally paged grid of store items, and
 * decides what a tap on an item's info does. Init, run from the constructor, sets this layer's
 * rect, tile mode and background for the category. It also creates one item per matching weapon or
 * extra store entry at precomputed positions, counts the pages and sets up the scroll indicator.
 * OnDraw rebuilds mlRect from the draw offset and draws the items in a clipped group shifted by
 * the page offset; the parent reads that rect through GetRefOfMlRect and DrawBackground. Info taps
 * come back through OnInfo, which opens an info layer, offers a currency purchase or equips a
 * weapon and charges for it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GnomeCategorizedShoppe : UIHorizontalScrollLayer, EventListener
{
    public event EventHandler NeedRefreshWeapon;
    public event EventHandler GnomeShoppeCloseEvent;

    private const float kItemWidth = 100f;
    private const float kItemHeight = 100f;
    private const float kItemGapWidth = 10f;
    private const float kItemGapHeight = 20f;
    /// <summary>
    /// Vertical step between item rows; two rows (420) also give the height of the upper
    /// categories.
    /// </summary>
    public const float kRowSpacing = 210f;
    private const float kSpinWheelSize = 64f;
    private const float kBGTileHeight = 63f;

    // Store
    private const float kStoreBGMargin = 15f;
    private const float kStoreBGHeight = 30f;
    /// <summary>
    /// Set in Init; its height only serves to position the bottom gradient in
    /// DrawSmallTileBackground.
    /// </summary>
    private Vector2 kStoreDividerSize;

    private GnomeShoppe mrefParent;
    private List<UILayer> storeItems;

    private ScrollIndicator lScrollIndicator;
    private bool mbRenderSmallTile;
    private E_SHOP_CATEGORIES meCategories = E_SHOP_CATEGORIES.E_SHOP_NOTDEFINED;

    private IGnomeInventoryWeaponDraggerTarget dragTarget;
    private int iTotalPages;

    /// <summary>
    /// Starts with an empty rect because Init replaces mRect per category. offDistance is read from
    /// mRect after Init, so one page scroll moves by the category's width (382 or 768).
    /// </summary>
    public GnomeCategorizedShoppe(GnomeShoppe _parent, IGnomeInventoryWeaponDraggerTarget dragTarget, E_SHOP_CATEGORIES _category)
        : base(new Rect(0, 0, 0, 0), 0, 768)
    {
        mrefParent = _parent;
        meCategories = _category;
        this.dragTarget = dragTarget;
        mLayerID = (int)E_UI_LAYER.E_UI_LAYER_MID;
        Init();
        this.offDistance = (int)mRect.width;
        mfArrowsOffset = 35;
        mvArrowSize = new Vector2(50, 50);
    }
    /// <summary>
    /// Item area in draw coordinates: mRect plus the draw offset, moved 40 down. It is rebuilt on
    /// every OnDraw and stays all zero until the first draw.
    /// </summary>
    private Rect mlRect = new Rect();

    private Texture aTextureBackground;

    /// <summary>
    /// Detaches every item from touch handling without destroying it; OnDestroy does both.
    /// </summary>
    public void unregisterAllItems()
    {
        foreach (UILayer item in storeItems)
        {
            TouchEventManager.GetInstance().RemoveObserver(item);
        }
    }

    public void OnInfo(object sender, System.EventArgs e)
    {
        InfoViewOpenEventArgs args = (InfoViewOpenEventArgs)e;
        // Ignores info taps while the pages are being dragged, so a swipe that ends on an item
        // does not open it.
        if (this.dragOffset != 0)
        {
            return;
        }
        // Ids with no shop category just open the info layer, with no sound.
        if (ShopCategory.I.GetCategory((E_WEAPON_TYPES)args.weaponid) == E_SHOP_CATEGORIES.E_SHOP_NOTDEFINED)
        {
            mrefParent.AddInfoLayer(args.weaponid, args.storeItem);
        }
        else
        {
            // Weapons at level 0 or below, or already equipped, open the info layer. Any other
            // weapon is equipped directly for its use cost.
            if (AutoSaveManager.Instance.GetWeaponCurrentLevel(args.weaponid) <= 0 || AutoSaveManager.Instance.isWeaponEquipped(args.weaponid))
            {
                AudioManager.Instance.PlayEffect("ButtonOK");
                mrefParent.AddInfoLayer(args.weaponid, args.storeItem);
            }
            else
            {
                UserProfile userProfile = new UserProfile();
                AutoSaveManager.Instance.getUserProfile(ref userProfile);
                // Too few gnomeros for the use cost: the parent opens a layer for buying more.
                if (userProfile.iGnomero < WeaponCostData.Instance.GetWeaponUseCost(args.weaponid))
                {
                    AudioManager.Instance.PlayEffect("ButtonOK");
                    mrefParent.AddBuyMoneyInfoLayer(args.weaponid);
                }
                else
                {
                    // slotIndex stays -1 when there is no free slot; then nothing is equipped and
                    // nothing is charged.
                    int slotIndex = -1;
                    AutoSaveManager.Instance.FindEmptySlotForWeapon((E_WEAPON_TYPES)args.weaponid, ref slotIndex);
                    if (slotIndex != -1)
                    {
                        AudioManager.Instance.PlayEffect("ButtonOK");
                        // The slot is set before the cost is charged, and the parent refreshes its
                        // weapon display afterwards.
                        AutoSaveManager.Instance.SetFavoriteWeaponForSlot(slotIndex, args.weaponid);
                        AutoSaveManager.Instance.ChargeUserGnomeros(WeaponCostData.Instance.GetWeaponUseCost(args.weaponid));
                        mrefParent.RefreshWeapons();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Picks the layout for the category, then places items column by column. Each column stacks
    /// itemCountPerColumn items vertically, and further columns continue past the visible width
    /// into later pages.
    /// </summary>
    private void Init()
    {
        storeItems = new List<UILayer>();
        int itemCountPerColumn = 2;
        int itemCountPerRow = 2;
        kStoreDividerSize = new Vector2(44, 430);
        float _offsetY = kRowSpacing;
        switch (meCategories)
        {
            case E_SHOP_CATEGORIES.E_SHOP_UPGRADES:
                itemCountPerColumn = 2;
                itemCountPerRow = 2;
                mRect = new Rect(0, 200, 382, _offsetY * 2);
                mbRenderSmallTile = true;
                aTextureBackground = PlatformUtility.ResourceLoadForPlatform("FE/storebg_mid") as Texture2D;
                break;
            case E_SHOP_CATEGORIES.E_SHOP_GADGETS:
                mRect = new Rect(385, 200, 382, _offsetY * 2);
                itemCountPerColumn = 2;
                itemCountPerRow = 2;
                mbRenderSmallTile = true;
                aTextureBackground = PlatformUtility.ResourceLoadForPlatform("FE/storebg_mid") as Texture2D;
                break;
            case E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES:
                // Placed below the upper categories: on small screens y = 180+420+2 = 602,
                // otherwise 210+420+2 = 632.
                mRect = new Rect(0, PlatformUtility.IsSmallScreen() ? (180 + _offsetY * 2 + 2) : (kRowSpacing + _offsetY * 2 + 2), 768, 260);
                itemCountPerColumn = 1;
                itemCountPerRow = 4;
                mbRenderSmallTile = false;
                aTextureBackground = PlatformUtility.ResourceLoadForPlatform("FE/storebg_btm") as Texture2D;
                break;
            // Any other category keeps the zero rect from the constructor and gets no items.
            default:
                mbRenderSmallTile = false;
                break;
        }
        float offsetX = mRect.x;
        float _offsetX = 0.0f;
        int _iStorageIndex = 0;
        int _itemCountPerPage = itemCountPerColumn * itemCountPerRow;
        // Width of one item column: 382/2 = 191 for the upper categories and 768/4 = 192 for the
        // first categories.
        float _fPageWIDTH = mRect.width / itemCountPerRow;
        float _fRowHEIGHT = (float)itemCountPerColumn * _offsetY;

        // Stays equal to kRowSpacing (420/2 = 210) and serves as the vertical step between items
        // in a column.
        _offsetY = _fRowHEIGHT / itemCountPerColumn;

        float _fStoreBgMargin = kStoreBGMargin;

        if (meCategories == E_SHOP_CATEGORIES.E_SHOP_UPGRADES ||
            meCategories == E_SHOP_CATEGORIES.E_SHOP_GADGETS)
        {
            // A weapon is listed only if it appears in kAvailableWeapons and its shop category is
            // this one.
            foreach (E_WEAPON_TYPES _weaponType in CommonData.kWEAPONInfos.Keys)
            {
                bool _bMeetsRequirement = false;
                for (int _iIndex = 0; _iIndex < CommonData.kAvailableWeapons.Length; _iIndex++)
                {
                    if (CommonData.kAvailableWeapons[_iIndex] == (int)_weaponType)
                    {
                        _bMeetsRequirement = true;
                        break;
                    }
                }
                E_SHOP_CATEGORIES _frmCat = ShopCategory.I.GetCategory(_weaponType);

                if (!_bMeetsRequirement || _frmCat != meCategories)
                {
                    continue;
                }

                // The vertical position goes into _offsetX. For upgrades (191-wide columns, two
                // items each): index 0 is at (45.5, 15), index 1 at (45.5, 225), index 2 at
                // (236.5, 15) and index 4 at (427.5, 15), which lies past the 382 width on page
                // two.
                offsetX = _iStorageIndex / itemCountPerColumn * _fPageWIDTH + (_fPageWIDTH - kItemWidth) / 2;
                _offsetX = _iStorageIndex % itemCountPerColumn * _offsetY + (mRect.height - _fRowHEIGHT) / 2 + _fStoreBgMargin;
                InventoryStoreItem _item = new InventoryStoreItem(new Rect(offsetX, _offsetX, kItemWidth, kItemHeight), E_STORE_ITEM_TYPE.E_STORE_ITEM_REGULAR_WEAPON, (int)_weaponType, this, dragTarget);
                _item.InvokingInfoLayer += new EventHandler(this.OnInfo);
                storeItems.Add(_item);
                _iStorageIndex++;
            }
        }
        else if (meCategories == E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES)
        {
            // Subscribes to the no-ads purchase event only while ads are still shown.
            if (AutoSaveManager.Instance.isAppAdsFree() == false)
            {
                EventsManager.Instance.AddListener(this, E_EVENT_TYPES.NO_ADS_BOUGHT_EVENT);
            }

            string _strAppStoreMarketIntialString = "";
            // Store entries are added only when the billing wrapper reports that payments can be
            // made; otherwise this category stays empty and draws no items.
            if (AndroidMarketBillingWrapper.CanMakePayments())
            {
                // Walks the extra store enum from FIRST through CENTIGLYPH_PACK_6 inclusive and
                // keeps the entries assigned to this category. With 192-wide columns of one item,
                // x runs 46, 238, 430, 622 and y = (260-210)/2+15 = 40.
                for (E_EXTRA_STORE_ITEMS_TYPE i = E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_FIRST; i <= E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_6; i++)
                {
                    E_SHOP_CATEGORIES _frmCat = ShopCategory.I.GetCategory(i);
                    if (_frmCat != meCategories)
                    {
                        continue;
                    }
                    offsetX = _iStorageIndex / itemCountPerColumn * _fPageWIDTH + (_fPageWIDTH - kItemWidth) / 2;
                    _offsetX = _iStorageIndex % itemCountPerColumn * _offsetY + (mRect.height - _fRowHEIGHT) / 2 + _fStoreBgMargin;
                    InventoryStoreItem _item = new InventoryStoreItem(new Rect(offsetX, _offsetX, kItemWidth, kItemHeight), E_STORE_ITEM_TYPE.E_STORE_ITEM_APPSTORE_ITEM, (int)i, this, dragTarget);
                    if (_strAppStoreMarketIntialString.Length > 0)
                    {
                        _strAppStoreMarketIntialString += ",";
                    }
                    _strAppStoreMarketIntialString += ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[i]).msIdentifier;
                    _item.InvokingInfoLayer += new EventHandler(this.OnInfo);
                    _item.Disable();
                    storeItems.Add(_item);
                    _iStorageIndex++;
                }
            }
        }
        miTotalPages = 0;
        // Rounds up: 5 items at 4 per page give (5+4)/4 = 2 pages by integer division, 8 items
        // give 2, and no items give 0.
        if ((storeItems.Count % _itemCountPerPage) != 0)
        {
            miTotalPages = (int)Mathf.Floor((storeItems.Count + _itemCountPerPage) / _itemCountPerPage);
        }
        else
        {
            miTotalPages = storeItems.Count / _itemCountPerPage;
        }

        DebugLogger.DEBUG_INFO("For category[" + meCategories + "] has: " + miTotalPages + " page(s)");

        // The indicator is centred horizontally, 24 above the bottom of the category rect, and
        // follows page changes through OnPageChanged.
        lScrollIndicator = new ScrollIndicator(miTotalPages, new Vector2(mRect.x + mRect.width / 2, mRect.y + mRect.height - 24));
        OnPageChanged += new System.EventHandler(lScrollIndicator.OnPageChanges);

        // Swipe input is registered only when there is more than one page.
        if (miTotalPages > 1)
        {
            TouchEventManager.GetInstance().AddObserver(this);
        }
    }

    public bool hasMoreThanOnePage()
    {
        return miTotalPages > 1;
    }

    public E_SHOP_CATEGORIES CurrentCategory
    {
        get
        {
            return meCategories;
        }
    }

    //so that parent view can get top most item
    public void GetRefOfMlRect(ref Rect _rect)
    {
        // Reflects the mlRect of the last OnDraw, shifted to where the current page's items sit.
        Vector2 offset = getCurrentPageOffset();
        _rect.x = mlRect.x + offset.x;
        _rect.y = mlRect.y + offset.y;
        _rect.width = mlRect.width;
        _rect.height = mlRect.height;
    }

    public void DrawBackground(Rect parentRect, Vector2 v2Offset)
    {
        DrawSmallTileBackground(parentRect, v2Offset);
    }

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        DrawScrollingArrows();

        if (miTotalPages > 1)
        {
            lScrollIndicator.OnDraw(mRect, v2Offset);
        }

        // Rebuilt every frame, so GetRefOfMlRect and the background follow the parent's current
        // offset.
        mlRect.x = mRect.x + v2Offset.x;
        mlRect.y = mRect.y + v2Offset.y + 40;
        mlRect.width = mRect.width;
        mlRect.height = mRect.height;

        if (storeItems.Count > 0)
        {
            // Each item gets the page offset plus the draw offset, and the group clips anything
            // drawn outside mlRect.
            GUI.BeginGroup(PlatformUtility.GetPlatformRect(mlRect));
            foreach (UILayer item in storeItems)
            {
                item.OnDraw(mlRect, getCurrentPageOffset() + v2Offset);
            }
            GUI.EndGroup();
        }
        else if (meCategories != E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES)
        {
            PlatformUtility.GUI_Label(mRect, "Need more XP\nto unlock items", labelStyle);
        }
    }

    /************************************ Draw Store ************************************/
    GUIStyle _labelStyle;
    GUIStyle labelStyle
    {
        get
        {
            if (_labelStyle == null)
            {
                _labelStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
                _labelStyle.font = PlatformUtility.LoadFont(10, 20, 40);
                labelStyle.alignment = TextAnchor.MiddleCenter;
            }
            return _labelStyle;
        }
    }

    public void DrawSmallTileBackground(Rect parentRect, Vector2 v2Offset)
    {
        Rect _storeBgRect = mlRect;

        // Returns early until OnDraw has filled mlRect.
        if (mlRect.width == 0 || mlRect.height == 0)
        {
            return;
        }

        if (mbRenderSmallTile)
        {
            // Snaps the tile to the left or right half of the 768 width: upgrades (x 0) use 0 and
            // gadgets (x 385) use 384. The tile also reaches 80 above the items.
            if (_storeBgRect.x < (384 - 192))
            {
                _storeBgRect.x = 0;
            }
            else
            {
                _storeBgRect.x = 384;
            }
            _storeBgRect.width = 384;
            _storeBgRect.y -= 80;
            _storeBgRect.height += 80;

            PlatformUtility.GUI_DrawTexture(_storeBgRect, aTextureBackground);
        }
        else
        {
            // The background runs from 28 above the items to the bottom of the 1024 layout. It is
            // drawn on the left half, then mirrored onto the right half by anchoring at 768 with a
            // negative width.
            _storeBgRect.y -= 28;
            _storeBgRect.height = 1024 - _storeBgRect.y;
            _storeBgRect.width /= 2;
            PlatformUtility.GUI_DrawTexture(_storeBgRect, aTextureBackground);

            _storeBgRect.x = 768;
            _storeBgRect.width *= -1;
            PlatformUtility.GUI_DrawTexture(_storeBgRect, aTextureBackground);

            // The gradient starts 30+430+45 = 505 below the background's top and runs to y 1024.
            // Its x and width are moved by 100 and 200 from the mirrored rect.
            Rect _mrRect3 = _storeBgRect;
            _mrRect3.height = kStoreBGHeight;

            Rect _storeDividerRect = new Rect((768 - kStoreDividerSize.x) / 2, 0, kStoreDividerSize.x, kStoreDividerSize.y);
            _storeDividerRect.y = _mrRect3.y + _mrRect3.height;
            _mrRect3.y = _storeDividerRect.y + _storeDividerRect.height;
            _mrRect3.height = 45;
            _mrRect3.x -= 100;
            _mrRect3.width += 200;
            _mrRect3.y += _mrRect3.height;
            _mrRect3.height = 1024 - _mrRect3.y;

            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, _mrRect3, (int)FE_AtlasTEXTURES_IDS.IDT_STORE_BOTTOM_GRADIENT);
        }
    }

    public override void OnProcess()
    {
        // Items are processed before the base scroll logic.
        foreach (UILayer item in storeItems)
        {
            item.OnProcess();
        }
        base.OnProcess();
    }

    // this is called when we PURCHASE A WEAPON, if and only if _itemId is of a purchasable weapon
    public void RefreshData(int itemId)
    {
        // Every entry is cast to StoreItem, so storeItems must hold only StoreItem items; every
        // item with a matching id is refreshed.
        foreach (UILayer item in storeItems)
        {
            StoreItem _item = (StoreItem)item;
            if (_item.itemId == itemId)
            {
                _item.RefreshData();
            }
        }
    }

    /// <summary>
    /// Returns the first item with that id, or null when none matches.
    /// </summary>
    public StoreItem FindStoreItem(int _itemId)
    {
        foreach (UILayer item in storeItems)
        {
            StoreItem _item = (StoreItem)item;
            if (_item.itemId == _itemId)
            {
                return _item;
            }
        }
        return null;
    }

    public override void OnTouchReleased(Vector2 aTouchPosition)
    {
        base.OnTouchReleased(aTouchPosition);
    }

    public void HandleEvent(EventArgs arg)
    {
    }

    public override void OnDestroy()
    {
        // Uses the same ads-free check that guarded the listener registration in Init.
        if (AutoSaveManager.Instance.isAppAdsFree() == false)
        {
            EventsManager.Instance.RemoveListener(this);
        }

        // Each item is unregistered from touches before it is destroyed.
        foreach (UILayer item in storeItems)
        {
            TouchEventManager.GetInstance().RemoveObserver(item);
            item.OnDestroy();
        }

        storeItems = null;
        TouchEventManager.GetInstance().RemoveObserver(this);

        // A new delegate for the same target and method compares equal to the one added in Init,
        // so this removes that subscription.
        OnPageChanged -= new System.EventHandler(lScrollIndicator.OnPageChanges);
        lScrollIndicator.OnDestroy();
        aTextureBackground = null;
        base.OnDestroy();
    }
}
