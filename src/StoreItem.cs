/*
 * Draws one tile of the shop grid for either a weapon or an in-app purchase item: the icon with an
 * upgrade-level bubble, a lock or equipped marker, the item name and a price. Assigning ItemId
 * fills the display fields from the CommonData tables according to mStoreItemType and, for
 * weapons, reads ownership from the AutoSaveManager save. OnProcess calls RefreshWeapons on each
 * pass to enable or disable the tile. OnDraw lays the tile out from its local rect plus a scroll
 * offset and ends with an invisible button over the icon that raises InvokingInfoLayer. The static
 * icon-and-bubble helpers are also used by the info header layer.
 */
using UnityEngine;

public class StoreItem : UILayer
{
    /// <summary>
    /// Starts at -1, the id the icon helper treats as having no level bubble.
    /// </summary>
    public int itemId=-1;					//	id
	public Texture2D itemTexture;			//	UI image for item
	/// <summary>
	/// Weapon tiles load the state-1 texture here; app store tiles get a shared highlight texture
	/// from ResourceManager.
	/// </summary>
	public Texture2D itemTextureHighlight;
	/// <summary>
	/// Backdrop for the upgrade-level number, chosen by the weapon's touch behaviour: green for
	/// select-drag-release, blue for select-and-release.
	/// </summary>
	public Texture2D itemAmountBubble;
	public Texture2D itemEquipped;
	public string sItemName;				//	Name for Item
	public string sItemDescription;			//	Description for Item
    /// <summary>
    /// In OnDraw this is used only as the vertical offset of the extra-string label.
    /// </summary>
    private const float kPanelBoundaryX = 20.0f;

    public E_STORE_ITEM_TYPE mStoreItemType;

	/// <summary>
	/// Set by the ItemId setter from the saved upgrade level; an app store tile's button responds
	/// only while this is true.
	/// </summary>
	private bool mbEnabled = true;
	
	/// <summary>
	/// Position relative to the parent; OnDraw adds the parent origin and offset to it to get the
	/// absolute mRect.
	/// </summary>
	protected Rect mlRect = new Rect();

    /// <summary>
    /// Ammo count from the save, or from the weapon this one relies on.
    /// </summary>
    private int  miNumberOwned  = 0;

    /// <summary>
    /// Price in the in-game currency; a price of zero switches the cost icon and makes OnDraw
    /// compare against the player's balance.
    /// </summary>
    public int iGnomero;
    public float fRealMoney;
    public bool IsAppStoreItem;
    public string currencySymbol = string.Empty;
    public string msIdentifier;

    /// <summary>
    /// Drawn in red beside the icon when non-empty; OnDraw reads its Length, so it must not be
    /// null.
    /// </summary>
    public string sExtraString = string.Empty;

    /// <summary>
    /// While true, OnDraw hides the level bubble.
    /// </summary>
    public bool IsTouchPressed;

    /// <summary>
    /// Used to bind shop.OnInfo as the default info handler when nothing has subscribed.
    /// </summary>
    private GnomeCategorizedShoppe shop;

    /// <summary>
    /// The type is stored before ItemId is assigned because the setter switches on it; weaponInfo
    /// is created before RefreshWeapons because that method fills it by reference. mRect is seeded
    /// from the local rect until OnDraw recomputes it.
    /// </summary>
    public StoreItem(Rect rect, E_STORE_ITEM_TYPE eWeaponType, int weaponId, GnomeCategorizedShoppe shop)
    {
        this.shop = shop;

		mStoreItemType = eWeaponType;
		mlRect = rect;

		mbEnabled = true;

        miNumberOwned   = 0;

        ItemId = weaponId;

		mLayerID=2;
        // Static flag that every newly constructed item overwrites with the billing wrapper's
        // result.
        appStoreItemDataAvailable = AndroidMarketBillingWrapper.CanMakePayments();

        weaponInfo = new FavoriteWeaponInfo();

        RefreshWeapons();

        mRect = mlRect;
    }

    public static bool appStoreItemDataAvailable = false;

    /// <summary>
    /// Raised when the icon button is pressed, carrying the item id and this tile in
    /// InfoViewOpenEventArgs.
    /// </summary>
    public event System.EventHandler InvokingInfoLayer;

    private FavoriteWeaponInfo weaponInfo;

    /// <summary>
    /// Setting the id reloads textures, name, description, price and ownership for the current
    /// mStoreItemType; RefreshData reassigns it to force a reload. For any other type only the id
    /// is stored.
    /// </summary>
    public int ItemId
    {
        get
        {
            return itemId;
        }
        set
        {
            itemId = value;

            switch (mStoreItemType)
            {
                case E_STORE_ITEM_TYPE.E_STORE_ITEM_REGULAR_WEAPON:
                    string sTextureName = CommonData.GetWeaponTextureNameForStates((E_WEAPON_TYPES)itemId, 0);
                    itemTexture = PlatformUtility.ResourceLoadForPlatform(sTextureName) as Texture2D;
                    if (null == itemTexture)
                    {
                        DebugLogger.DEBUG_INFO("Texture for weapon(:" + itemId + ") is bad: " + sTextureName);
                    }
                    sTextureName = CommonData.GetWeaponTextureNameForStates((E_WEAPON_TYPES)itemId, 1);
                    itemTextureHighlight = PlatformUtility.ResourceLoadForPlatform(sTextureName) as Texture2D;

                    // For a touch behaviour other than these two, the bubble and equipped marker
                    // keep their previous values.
                    E_TOUCH_BEHAVIOUR refEWeaponTransitionType = ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)itemId]).eTouchBehaviour;

                    if (E_TOUCH_BEHAVIOUR.E_SELECT_DRAG_RELEASE == refEWeaponTransitionType)
                    {
                        itemAmountBubble = ResourceManager.Instance.mrefGreenBubble;
                        itemEquipped     = GnomeShoppe.mrefDragEquipped;
                    }
                    else if (E_TOUCH_BEHAVIOUR.E_SELECT_AND_RELEASE == refEWeaponTransitionType)
                    {
                        itemAmountBubble = ResourceManager.Instance.mrefBlueBubble;
                        itemEquipped     = GnomeShoppe.mrefTapEquipped;
                    }
                    iGnomero            = WeaponCostData.Instance.GetWeaponUseCost(itemId);
                    sItemName           = CommonData.GetWeaponName((E_WEAPON_TYPES)itemId);
                    sItemDescription    = ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)itemId]).sWeaponDescription;
                    IsAppStoreItem = false;

                    // sp starts with an upgrade level of 0 before the save lookup fills it by
                    // reference.
                    int tempUpgradeLevel    = 0;
                    FavoriteWeaponInfo sp   = new FavoriteWeaponInfo(itemId,0,tempUpgradeLevel);
                    AutoSaveManager.Instance.getPlayerOwnedWeaponInfos(itemId, ref sp);

                    mbEnabled               = sp.mUpgradeLevel > 0;
                    miNumberOwned           = sp.numberOfAmmo;

                    // A weapon that relies on another takes its enabled state and ammo count from
                    // that weapon's save record, overriding the values just read.
                    int relyOnWeapon      = ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)itemId]).relyOnWeapon;

                    if (relyOnWeapon != -1)
                    {
                        AutoSaveManager.Instance.getPlayerOwnedWeaponInfos(relyOnWeapon, ref sp);

                        mbEnabled = sp.mUpgradeLevel > 0;
                        miNumberOwned = sp.numberOfAmmo;
                    }

                    break;
                case E_STORE_ITEM_TYPE.E_STORE_ITEM_APPSTORE_ITEM:
                    // App store entries are keyed by the id cast to E_EXTRA_STORE_ITEMS_TYPE; the
                    // texture, price, currency symbol, name and product identifier all come from
                    // that one entry.
                    string sTextureResourcePath = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[
                                                       (E_EXTRA_STORE_ITEMS_TYPE)itemId]).sTextureResourcePath;
                    itemTexture = PlatformUtility.ResourceLoadForPlatform(sTextureResourcePath) as Texture2D;
                    if (null == itemTexture)
                    {
                        DebugLogger.DEBUG_INFO("Texture for extra item(:" + itemId + ") is bad: " + sTextureResourcePath);
                    }

                    itemTextureHighlight = ResourceManager.Instance.OtherItemHighlightTexture;
                    // The description is the base text followed by any additional text the entry
                    // supplies.
                    sItemDescription = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).msItemDesp +
                                       ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).GetAdditionalTextIfAny();
                    IsAppStoreItem = true;

                    iGnomero = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).iGnomeros;
                    currencySymbol = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).currencySymbol;
                    fRealMoney = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).mfRealMoney;
                    sItemName = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).msItemName;
                    msIdentifier = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)itemId]).msIdentifier;
                    break;
                default:
                    break;

            }
		
        }
	}

    /// <summary>
    /// Balance snapshot shared by every tile; OnDraw compares it with the cost of zero-priced
    /// items.
    /// </summary>
    public static int sOldUserMoneyGnomero = 0;
    /// <summary>
    /// Copies the current saved balance into the shared snapshot, which tiles drawn afterwards
    /// treat as the old balance.
    /// </summary>
    public static void UpdateOldUserMoney()
    {
        UserProfile up = new UserProfile();
        AutoSaveManager.Instance.getUserProfile(ref up);
        

        sOldUserMoneyGnomero = up.iGnomero;
       

    }

    public virtual void OnDebugDraw()
    {

    }

    private GUIStyle _extraStringStyle;
    /// <summary>
    /// Built once on first use from the shop's title style with a smaller font and red text; used
    /// for the lock label and the extra string.
    /// </summary>
    private GUIStyle extraStringStyle
    {
        get
        {

            if (_extraStringStyle == null)
            {
                _extraStringStyle = new GUIStyle(GnomeShoppe.mrefStoreItemTitleStyle);
                _extraStringStyle.font = PlatformUtility.LoadFont(8, 12, 24);
                _extraStringStyle.normal.textColor = Color.red;
            }
            return _extraStringStyle;
        }
    }

    /// <summary>
    /// mRect receives the absolute position, while drawing uses the local start point plus the
    /// offset. Drawing order matters: the tinted icon comes first, then the labels, and the button
    /// last so that it sits on top.
    /// </summary>
    public override void OnDraw(Rect parentRect,Vector2 v2Offset)
	{
        mRect.x = parentRect.x + mlRect.x + v2Offset.x;
        mRect.y = parentRect.y + mlRect.y + v2Offset.y;

        float startx = mlRect.x + v2Offset.x;
        float starty = mlRect.y + v2Offset.y;

        // Horizontal culling: with a width of 200 and a startx of -250 the right edge is at -50,
        // so the tile is skipped and is neither drawn nor clickable.
        if (startx > CommonData.kSCREEN_WIDTH || startx + mlRect.width < 0)
        {
            return;
        }


        //	Record original state
		bool oldState = GUI.enabled;
		Color oldColor = GUI.color;


        if (!IsAppStoreItem && !AutoSaveManager.Instance.IsWeaponUnlocked(ItemId))
        {
            GUI.color = Color.gray;
        }

        // The level bubble shows only while the tile is enabled and not being pressed.
        Rect RectIcon = RenderIconNBubble(startx, starty, mlRect.width, itemTexture, (IsEnabled() == true && IsTouchPressed == false) ? itemAmountBubble : null, ItemId);

        Vector2 iconSize = new Vector2(RectIcon.width, RectIcon.height);
        //	Restore state
		GUI.enabled = oldState;
		GUI.color = oldColor;

        //	Show the level at which a locked weapon unlocks
        if (!IsAppStoreItem && !AutoSaveManager.Instance.IsWeaponUnlocked(ItemId))
        {
            // The unlock label appears only when the save manager returns a positive level.
            int iLockedAt = AutoSaveManager.Instance.FindNextWeaponUpgradeLevel(ItemId);
            if (iLockedAt > 0)
            {
                PlatformUtility.GUI_Label(RectIcon, string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_UNLOCKE_AT_XPLEVEL), iLockedAt) ,extraStringStyle);
            }
        }

        if (!IsAppStoreItem && AutoSaveManager.Instance.isWeaponEquipped(ItemId))
        {
            PlatformUtility.GUI_NonGraphicalDrawTexture(RectIcon, itemEquipped);
        }

        // The extra string sits 30 pixels right of the icon's corner and kPanelBoundaryX pixels
        // down.
        if (sExtraString.Length > 0)
        {
            Rect r = RectIcon;
            r.x += 30;
            r.y += (kPanelBoundaryX);
            PlatformUtility.GUI_Label(r, sExtraString, extraStringStyle);
        }

        //	Display title of the Item
        const float contentWidth = 180;

        // Moves the start point into a 180-wide title column below the icon. With the 94.5-pixel
        // icon from RenderIconNBubble, x shifts left by 42.75 and y moves down by 62.5.
        startx -= (contentWidth - iconSize.x) / 2;
        starty += iconSize.y - 32;

        GUIStyle _titleStyle = new GUIStyle(GnomeShoppe.mrefStoreItemTitleStyle);
        _titleStyle.font = PlatformUtility.LoadFont(8, 16, 40);
        // The name is drawn twice: first in gray one pixel up and left as a shadow, then in white
        // on top.
        Rect r2 = new Rect(startx-1, starty-1, contentWidth, 58);
       
        _titleStyle.normal.textColor = Color.gray ;
        PlatformUtility.GUI_Label(r2, sItemName, _titleStyle);

        _titleStyle.normal.textColor = Color.white;
        r2 = new Rect(startx, starty, r2.width, r2.height);
        PlatformUtility.GUI_Label(r2, sItemName, _titleStyle);

        // Draw Gnomero
        Vector2 gnomeroOffset = new Vector2(70, 40);
        int i = iGnomero;
        string currencyStr = (Widget.NumberFormat(i));

        UserProfile up = new UserProfile();
        AutoSaveManager.Instance.getUserProfile(ref up);

        // Only a zero price is compared with the current and snapshot balances; for any other
        // price both values equal the price, the colour checks below never fire, and the text
        // stays white.
        int newUserMoney = (iGnomero == 0) ? up.iGnomero : iGnomero;
        int oldUserMoney = (iGnomero == 0) ? sOldUserMoneyGnomero : iGnomero;

        // App store items show the currency symbol plus the real-money amount instead of the
        // in-game price.
        if(IsAppStoreItem)
        {
            currencyStr = currencySymbol+ Widget.NumberFormat(fRealMoney);
        }

        // The cost is hidden for locked weapons.
        if (IsAppStoreItem || AutoSaveManager.Instance.IsWeaponUnlocked(ItemId))
        {
            GUIStyle costFont = new GUIStyle(_titleStyle);
            costFont.font = PlatformUtility.LoadFont(8, 16, 40);
            Vector2 size = costFont.CalcSize(new GUIContent(currencyStr));
            PlatformUtility.GetOriginScreenVector(ref size);
            // In-game prices get a 32-pixel currency icon (the Centiglyph one for a zero price),
            // and their text starts 42 pixels further right. App store prices have no icon.
            if (!IsAppStoreItem)
            {

                PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(startx + gnomeroOffset.x, starty + gnomeroOffset.y, 32, 32),
                                                    iGnomero == 0 ? ResourceManager.Instance.CentiglyphTexture : ResourceManager.Instance.GnomeroTexture);
                r2 = new Rect(startx + gnomeroOffset.x + 32 + 10, starty + gnomeroOffset.y, size.x, 32);
            }
            else
            {
                r2 = new Rect(startx + gnomeroOffset.x, starty + gnomeroOffset.y, size.x, 32);

            }

            costFont.alignment = TextAnchor.MiddleLeft;

            // Red when the current balance is below the price; otherwise green when only the
            // snapshot balance was below it.
            if (newUserMoney < i)
            {
                costFont.normal.textColor = Color.red;
            }
            else if (oldUserMoney < i)
            {
                costFont.normal.textColor = Color.green;
            }
            PlatformUtility.GUI_Label(r2, currencyStr, costFont);
        }
        ItemIconButton(RectIcon);

    }

    /// <summary>
    /// Draws a button with no background over the icon and raises InvokingInfoLayer when it is
    /// pressed. App store items respond only while enabled and play a sound; other types always
    /// respond, without a sound. Nothing is drawn while the gray inventory layout is shown.
    /// </summary>
    virtual protected void ItemIconButton(Rect buttonRect)
    {
        if (GnomeInventoryEditor.sbShowGrayLayout)
        {
            return;
        }
        GUIStyle uiStyle = new GUIStyle();
        uiStyle.normal.background = null;
        uiStyle.active.background = null;
        uiStyle.font = PlatformUtility.LoadFont(8, 16, 40);

        // Falls back to the shop's OnInfo handler the first time no subscriber exists.
        if (InvokingInfoLayer == null && shop != null)
        {
            InvokingInfoLayer = new System.EventHandler(shop.OnInfo);
        }
        if (E_STORE_ITEM_TYPE.E_STORE_ITEM_APPSTORE_ITEM == mStoreItemType && mbEnabled)
        {
            if (PlatformUtility.GUI_Button(mLayerID, buttonRect, string.Empty, uiStyle))
            {
                AudioManager.Instance.PlayEffect("ButtonOK");
                InvokingInfoLayer(this, new InfoViewOpenEventArgs(itemId, 0, this));

            }
        }
        else if (E_STORE_ITEM_TYPE.E_STORE_ITEM_APPSTORE_ITEM == mStoreItemType && !mbEnabled)
        {
            // nothing
        }
        else if (E_STORE_ITEM_TYPE.E_STORE_ITEM_APPSTORE_ITEM != mStoreItemType)
        {
            if (PlatformUtility.GUI_Button(mLayerID, buttonRect, string.Empty, uiStyle))
            {
                InvokingInfoLayer(this, new InfoViewOpenEventArgs(itemId, 0, this));

            }
        }
    }

	/// <summary>
	/// Passes -1 as the id, so no level lookup happens and no bubble is drawn.
	/// </summary>
	public static Rect RenderIconNBubble(float startx, float starty, float rectWidth, Texture2D iconTex, Texture2D bubbleTex)
	{
		return RenderIconNBubble(startx, starty, rectWidth, iconTex, bubbleTex, -1);
	}

    /// <summary>
    /// Draws the icon in the caller's rect and scales the bubble by the rect width over 135. A
    /// 135-wide rect draws the bubble at texture size, and a 67.5-wide rect draws it at half size.
    /// The id is not range-checked here, and the bubble is anchored at the rect's top-left corner.
    /// </summary>
    public static Rect RenderIconNBubbleWithSize(Rect iconRect, Texture2D iconTex, Texture2D bubbleTex, int weaponItemId)
    {
        Vector2 imgSize = new Vector2(135, 135);
        string bubbleStr = string.Empty;
        if (null != iconTex)
        {
            PlatformUtility.GUI_NonGraphicalDrawTexture(iconRect, iconTex);
        }

        float startx = iconRect.x;
        float starty = iconRect.y;

        int upgradeLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(weaponItemId);

        bubbleStr = string.Format("{0}", upgradeLevel);


        // A level of 0 shows no bubble.
        if (null != bubbleTex && bubbleStr.Length > 0 && bubbleStr != "0")
        {
            Vector2 sizeStr = GnomeShoppe.mrefStoreItemTitleStyle.CalcSize(new GUIContent(bubbleStr));
            PlatformUtility.GetOriginScreenVector(ref sizeStr);

            float scaleRef = iconRect.width / imgSize.x;
            Rect bubbleRect = new Rect(0, 0, bubbleTex.width * scaleRef, bubbleTex.height * scaleRef);
            bubbleRect.x += startx;
            bubbleRect.y += starty;

            // Small screens double the bubble size after scaling.
            if (PlatformUtility.IsSmallScreen())
            {
                bubbleRect.width *= 2;
                bubbleRect.height *= 2;
            }

            GUIStyle costFont = new GUIStyle(GnomeShoppe.mrefStoreItemTitleStyle);
            costFont.normal.textColor = Color.black;

            PlatformUtility.GUI_NonGraphicalDrawTexture(bubbleRect, bubbleTex);

            PlatformUtility.GUI_Label(bubbleRect, bubbleStr, costFont);
            costFont.font = PlatformUtility.LoadFont(8, 16, 40);
        }


        return iconRect;
    }

    /// <summary>
    /// Draws a 94.5-pixel square icon (135 scaled by 0.7), centred across rectWidth and raised by
    /// an eighth of its height. For rectWidth 200 and startx 0 it spans x 52.75 to 147.25. The
    /// bubble, at 0.7 of its texture size, sits at the start point rather than on the icon. Returns
    /// the icon rect so callers can place labels and buttons.
    /// </summary>
    public static Rect RenderIconNBubble(float startx, float starty, float rectWidth, Texture2D iconTex, Texture2D bubbleTex, int weaponItemId)
    {
        Vector2 imgSize = new Vector2(135, 135);
        string bubbleStr = string.Empty;
        imgSize *= 0.7f;
        Rect iconRect = new Rect( startx + rectWidth/2 - imgSize.x/2, starty - imgSize.y / 8, imgSize.x, imgSize.y);
        if (null != iconTex)
        {
            PlatformUtility.GUI_NonGraphicalDrawTexture(iconRect, iconTex);
        }

        // An id of -1, or of 256 and above, skips the level lookup; the bubble string stays empty,
        // so no bubble is drawn.
        if (weaponItemId != -1 && weaponItemId < 256)
        {
            int upgradeLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(weaponItemId);

            bubbleStr = string.Format("{0}", upgradeLevel);

        }

        if (null != bubbleTex && bubbleStr.Length > 0 && bubbleStr != "0")
        {
            Vector2 sizeStr = GnomeShoppe.mrefStoreItemTitleStyle.CalcSize(new GUIContent(bubbleStr));
            PlatformUtility.GetOriginScreenVector(ref sizeStr);
            Rect bubbleRect = new Rect(0, 0, bubbleTex.width * 0.7f, bubbleTex.height * 0.7f);
            bubbleRect.x += startx;
            bubbleRect.y += starty;

            if (PlatformUtility.IsSmallScreen())
            {
                bubbleRect.width *= 2;
                bubbleRect.height *= 2;
            }

            GUIStyle costFont = new GUIStyle(GnomeShoppe.mrefStoreItemTitleStyle);
            costFont.normal.textColor = Color.black;

            PlatformUtility.GUI_NonGraphicalDrawTexture(bubbleRect, bubbleTex);
            PlatformUtility.GUI_Label(bubbleRect, bubbleStr, costFont);
            costFont.font = PlatformUtility.LoadFont(8, 16, 40);
        }
        return iconRect;
    }

    /// <summary>
    /// Both rects take the new value; OnDraw recomputes mRect from mlRect on the next draw.
    /// </summary>
    public void RePosition(Rect _rect)
    {
        mRect = _rect;
        mlRect = _rect;
    }

    /// <summary>
    /// Reassigning the id reruns the setter, which reloads textures, text, price and ownership.
    /// </summary>
    public void RefreshData()
    {
        ItemId = ItemId;
    }

    /// <summary>
    /// Reads the saved record into weaponInfo and builds the X-count string. A regular weapon tile
    /// with no ammo, or one that is equipped, is disabled; every other case enables the tile.
    /// </summary>
    public void RefreshWeapons()
    {
        AutoSaveManager.Instance.getPlayerOwnedWeaponInfos(ItemId, ref weaponInfo);
        mNumberOfValueString = string.Format("X{0}", weaponInfo.numberOfAmmo);

        if (weaponInfo.numberOfAmmo == 0 || AutoSaveManager.Instance.isWeaponEquipped(ItemId))
        {
            if (E_STORE_ITEM_TYPE.E_STORE_ITEM_REGULAR_WEAPON == mStoreItemType)
            {
                Disable();
            }
            else
            {
                Enable();
            }
        }
        else
        {
            Enable();
        }
    }

    public string mNumberOfValueString = string.Empty;

	/// <summary>
	/// Refreshes the enabled state from the save on every process pass.
	/// </summary>
	public override void OnProcess()
    {
        RefreshWeapons();
    }

    public override void OnDestroy()
    {
        // Drops the texture reference before the base cleanup.
        itemTexture = null;
        base.OnDestroy();
    }
}
