/*
 * Runs the store screen of the gnome inventory editor. It holds three category windows (first
 * category, upgrades, gadgets) and passes every draw, process, enable and disable call to each of
 * them. It opens modal layers on top of them: one item info layer at a time and one warning or
 * waiting dialog at a time. Opening a layer disables the category windows, and closing one enables
 * them again and raises InfoClosed so the parent can refresh. Weapon ids below 256 are bought with
 * in-game currency through AutoSaveManager. Other ids go through AndroidMarketBillingWrapper
 * callbacks, with a spinning wheel and a five-second timeout shown meanwhile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GnomeShoppe : UILayer, EventListener
{
	private const float kItemWidth = 100.0f;
	private const float kItemHeight = 100.0f;
	private const float kItemGapWidth = 10.0f;
	private const float kItemGapHeight = 20.0f;
	
	public const float kStorePlusMinusSignSize = 50.0f;
	private const float kSpinWheelSize = 64.0f;
	
	private const float kTopYPerc = 0.14648438f;
	private const float kTopYItemsPerc = 0.048828125f;
	
    /// <summary>
    /// Offsets for the back button. Init overwrites them depending on screen size, so these initial
    /// values only hold until Init runs.
    /// </summary>
    private float kBackButtonOffsetX = 50.0f;
    private float kBackButtonOffsetY = -50.0f;

    private const float kRotatingSpeed = 50.0f;

    /// <summary>
    /// Shared static textures, loaded by each constructor and cleared in OnDestroy, so every
    /// instance shares the most recently loaded set.
    /// </summary>
    public static Texture2D aShopBackgroundTexture;
    public static Texture2D aStoreMinusSignTexture;
    public static Texture2D aStorePlusSignTexture;
    public static Texture2D aStoreMinusSignHighlightTexture;
    public static Texture2D aStorePlusSignHighlightTexture;
    public static Texture2D aItemBackground = null;
	
	/// <summary>
	/// Resource name of the music track that Init starts playing through AudioManager.
	/// </summary>
	public String storeMusic = "centipede_store";

    /// <summary>
    /// The single open item info dialog, or null. While it is set, the Add*InfoLayer methods do
    /// nothing and the category windows stay disabled.
    /// </summary>
    private IItemInfoLayer infoLayer;
    /// <summary>
    /// The single open warning or waiting dialog, or null. The Popup* methods replace it, while
    /// AddInfoLayer and OnWeaponBought only create one when none is open.
    /// </summary>
    private WarningDialog warningLayer;
    private string tCannotBuyText;
    private string tWeaponRelysText;

    public static string tNotEnoughGnomerosText;
    private string tNotEnoughGnomerosDetailText;

    private string tCongratulationText;
    private string tPDLUnlockedMessageText;

    public static string tNotEnoughCentiglyphsText;
    private string tNotEnoughCentiglyphsDetailText;

    private string tCentiglyphsTransferredMessageText;
    private string tButtonBackText;

    private GnomeInventoryEditor mrefParent;
	
	private Texture2D aSpinWheelTexture;
	
	private GameXPProfileLayer lGameProfileLayer;
	
    /// <summary>
    /// One window per shop category, filled in Init. Every foreach in this class looks items up
    /// across all three entries, so a new category must be added here to take part.
    /// </summary>
    private Dictionary<E_SHOP_CATEGORIES, GnomeCategorizedShoppe> maShoppeWindows;

    /// <summary>
    /// InfoPopup fires when an info layer opens. InfoClosed fires when a layer closes or a purchase
    /// completes, which tells listeners to refresh. GnomeShoppeCloseEvent is never raised in this
    /// class.
    /// </summary>
    public event EventHandler InfoPopup;
    public event EventHandler InfoClosed;
    public event EventHandler GnomeShoppeCloseEvent;
	
	static GUIStyle _mrefStoreItemTitleStyle;
	static Font _mrefStoreTitleFont;
	static GUIStyle _mrefStoreTitleStyle;
	
	private static Texture2D  _mrefDragEquipped;
	private static Texture2D  _mrefTapEquipped;
	
	E_SHOP_CATEGORIES currentCategory;
	private String tsStoreText;

    private IGnomeInventoryWeaponDraggerTarget dragTarget;

    /// <summary>
    /// Counts down the purchase timeout while a transaction is in progress; it is reset to 5
    /// seconds when an in-app purchase starts.
    /// </summary>
    private float mfRealTimer;

    /// <summary>
    /// Fixed screen rectangle for the store title text, drawn with right alignment by DrawHeader.
    /// </summary>
    Rect storeTextRect = new Rect(261, 163, 488, 39);

    /// <summary>
    /// Init dereferences _parent to subscribe to weapon-refresh events, so the parent must not be
    /// null here even though OnHelpButtonClick checks for null.
    /// </summary>
    public GnomeShoppe(IGnomeInventoryWeaponDraggerTarget dragTarget, GnomeInventoryEditor _parent)
    {
        this.dragTarget = dragTarget;
        mrefParent = _parent;

        aShopBackgroundTexture = PlatformUtility.ResourceLoadForPlatform("FE/store_panelbg") as Texture2D;
        aStoreMinusSignTexture = PlatformUtility.ResourceLoadForPlatform("FE/Btn_minus") as Texture2D;
        aStorePlusSignTexture = PlatformUtility.ResourceLoadForPlatform("FE/Btn_plus") as Texture2D;
        aStoreMinusSignHighlightTexture = PlatformUtility.ResourceLoadForPlatform("FE/Btn_minushighlight") as Texture2D;
        aStorePlusSignHighlightTexture = PlatformUtility.ResourceLoadForPlatform("FE/Btn_plushighlight") as Texture2D;

        tButtonBackText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BACK);

        // Layer id is set before Init. The two listener registrations below are undone by
        // RemoveListener in OnDestroy.
        mLayerID = 1;
        Init();

        EventsManager.Instance.AddListener(this, E_EVENT_TYPES.BUY_SLOT_EVENT);
        EventsManager.Instance.AddListener(this, E_EVENT_TYPES.GAME_RESUMED_EVENT);
    }
	
	/// <summary>
	/// Wired to the profile layer's OnHelpClicked in Init; the help sound still plays when there is
	/// no parent to show the hint dialog.
	/// </summary>
	private void OnHelpButtonClick()
	{
		if(mrefParent != null)
		{
			mrefParent.PopupEquipHintDialog();	
		}
		
		AudioManager.Instance.PlayEffect("help_sound");
	}
	
	/// <summary>
	/// Forwards to every category window so none of them keeps items registered.
	/// </summary>
	public void unregisterAllItems()
	{
		foreach(var shopCategory in maShoppeWindows.Keys)
		{
			maShoppeWindows[shopCategory].unregisterAllItems();
		}
	}
	
	/// <summary>
	/// Lazily builds one shared style from the skin's StoreItemTitle style with its own font and
	/// centered text. Because the style is static, changes made by any caller affect every user.
	/// </summary>
	public static GUIStyle mrefStoreItemTitleStyle
	{
		get
		{
			if(_mrefStoreItemTitleStyle == null)
			{
				_mrefStoreItemTitleStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemTitle"));
				_mrefStoreItemTitleStyle.font = PlatformUtility.LoadFont(10, 16, 40);
				_mrefStoreItemTitleStyle.alignment = TextAnchor.MiddleCenter;
			}
			return _mrefStoreItemTitleStyle;	
		}
	}
	
	/// <summary>
	/// The font and the style are cached separately, so the style is rebuilt with the same cached
	/// font if only the style was reset.
	/// </summary>
	public static GUIStyle mrefStoreTitleStyle
	{
		get
		{
			if(_mrefStoreTitleFont == null)
			{
				_mrefStoreTitleFont = PlatformUtility.LoadFont(12, 20, 40);
			}
			
			if(_mrefStoreTitleStyle == null)
			{
				_mrefStoreTitleStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemTitle"));
				_mrefStoreTitleStyle.alignment = TextAnchor.MiddleCenter;
				_mrefStoreTitleStyle.font = _mrefStoreTitleFont;
			}
			
			return _mrefStoreTitleStyle;	
		}
	}
	
	/// <summary>
	/// Lazily loads and caches the glow icon; the cache is static and survives OnDestroy.
	/// </summary>
	public static Texture2D  mrefDragEquipped
	{
		get
		{
			if(_mrefDragEquipped == null)
			{
				_mrefDragEquipped = PlatformUtility.ResourceLoadForPlatform("HUD/icondrag_empty_glow") as Texture2D;
			}
			return _mrefDragEquipped;	
		}
	}
	
	public static Texture2D mrefTapEquipped
	{
		get
		{
			if(_mrefTapEquipped == null)
			{
				_mrefTapEquipped = PlatformUtility.ResourceLoadForPlatform("HUD/icontap_empty_glow") as Texture2D;
			}
			return _mrefTapEquipped;	
		}
	}

    /// <summary>
    /// Reports only the info layer; an open warning dialog alone returns false.
    /// </summary>
    public bool isOnInfoPanel()
    {
        if (infoLayer == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Asks each category in turn whether it owns ItemId and copies the first owner's rect. If no
    /// category has the item, the result stays a zero Rect.
    /// </summary>
    public Rect GetDragItemParentRect(int ItemId)
    {
        Rect result = new Rect();
        foreach (var shopCategory in maShoppeWindows.Keys)
        {
            if (maShoppeWindows[shopCategory].FindStoreItem(ItemId) != null)
            {
                maShoppeWindows[shopCategory].GetRefOfMlRect(ref result);
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Removes all three billing callbacks. Every path that ends a transaction (success, cancel,
    /// failure, timeout) calls this, so handlers do not pile up over repeated purchases.
    /// </summary>
    private void CloseGoogleBilling()
    {
        AndroidMarketBillingWrapper.purchaseSuccessful -= HandleGoogleBillingManagerpurchaseSuccessful;
        AndroidMarketBillingWrapper.purchaseCancelled -= HandleGoogleBillingManagerpurchaseCancelled;
        AndroidMarketBillingWrapper.purchaseFailed -= HandleGoogleBillingManagerpurchaseFailed;
    }

    /// <summary>
    /// Called by the billing wrapper after a successful purchase. Only a product with a registered
    /// handler gets its action executed, a confirmation dialog and a refresh of the first category.
    /// The unsubscribe, achievement check, analytics and end of transaction run in every case.
    /// </summary>
    void  HandleGoogleBillingManagerpurchaseSuccessful(string productIdentifier, string receipt, int quantity)
    {
        CommonData.AppStoreItemInfoHandler reselectItemHandler = CommonData.AppStoreItemInfoHandler.GetHandler(productIdentifier);
        if (reselectItemHandler != null)
        {
            CommonData.AppStoreItemInfo aas = CommonData.FindAppStoreItemById(productIdentifier);
            reselectItemHandler.msItemName = aas.msItemName;
            reselectItemHandler.ActionExecute(new IAPEventArgs(productIdentifier));

            PopupWarningDialog(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_TRANSACTION_FINISHED), 
                string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_TRANSACTION_FINISHED_PROMPT), "a", reselectItemHandler.msItemName));

            // The indexer throws if the key is missing, so this relies on Init having added the
            // first category.
            if (maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES] != null)
            {
                maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES].RefreshData(aas.itemType);
            }
        }

        CloseGoogleBilling();

        if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER) == false)
        {
            AchievementManager.unlockFEAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER, 0.0f);            
        }

        string dataTime = DateTime.Now.ToString();
        FlurryManager.SendItemPurchaseStatisticsCompleted(productIdentifier, dataTime);

        // Goes through the setter, which re-enables the layer because it was disabled while the
        // purchase was pending.
        InTransaction = false;
    }

    /// <summary>
    /// Ends the transaction before the dialog opens. The setter's Enable is then paired with the
    /// Disable in PopupWarningDialog, so the dialog still ends up modal.
    /// </summary>
    void  HandleGoogleBillingManagerpurchaseCancelled(string error)
    {
        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_NORMAL, "Transaction canceled");
        InTransaction = false;
        CloseGoogleBilling();

        PopupWarningDialog(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_CANCELLED), 
            ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_CANCELLED_PROMPT));
    }

    void  HandleGoogleBillingManagerpurchaseFailed(string error)
    {
        InTransaction = false;
        CloseGoogleBilling();
        PopupWarningDialog(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_FAILED), 
            string.Format(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_FAILED_PROMPT), error));
    }  

    /// <summary>
    /// Called only from the constructor. It reads the saved store category, starts the music, lays
    /// out the layer at (0, 200, 768, 740), builds the three category windows and caches localized
    /// strings.
    /// </summary>
    private void Init()
    {
		currentCategory = (E_SHOP_CATEGORIES)AutoSaveManager.Instance.GetCurrentStoreCategory();
    	AudioManager.Instance.PlayMusic(storeMusic);
		
        mRect = new Rect(0, 200, 768, 740);
		if(PlatformUtility.IsSmallScreen())
		{
			kBackButtonOffsetX = 50.0f;
			kBackButtonOffsetY = -50.0f;
		}
		else
		{
			kBackButtonOffsetX = kItemGapWidth;
			kBackButtonOffsetY = -30;
		}

        maShoppeWindows = new Dictionary<E_SHOP_CATEGORIES, GnomeCategorizedShoppe>();

        // Only the upgrades and gadgets windows forward NeedRefreshWeapon to the parent; the first
        // category does not.
        maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES] = new GnomeCategorizedShoppe(this, dragTarget,
                                                                                               E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES);
        maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_UPGRADES] = new GnomeCategorizedShoppe(this, dragTarget,
                                                                                        E_SHOP_CATEGORIES.E_SHOP_UPGRADES);
        maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_UPGRADES].NeedRefreshWeapon += mrefParent.OnNeedWeaponRefresh;

        maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_GADGETS] = new GnomeCategorizedShoppe(this, dragTarget,
                                                                                       E_SHOP_CATEGORIES.E_SHOP_GADGETS);
        maShoppeWindows[E_SHOP_CATEGORIES.E_SHOP_GADGETS].NeedRefreshWeapon += mrefParent.OnNeedWeaponRefresh;

        // A trailing space is added because AddInfoLayer appends the weapon name directly to this
        // text.
        tCannotBuyText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CANNOT_BUY) + " ";
        tWeaponRelysText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WEAPON_RELYS);
        tNotEnoughGnomerosText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOT_ENOUGH_GNOMEROS);
        tNotEnoughGnomerosDetailText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOT_ENOUGH_GNOMEROS_DETAIL);
        tCongratulationText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CONGRATULATIONS);
        tPDLUnlockedMessageText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_PDL_UNLOCK_PROMPT);
        tNotEnoughCentiglyphsText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOT_ENOUGH_CENTIGLYPHS);
        tNotEnoughCentiglyphsDetailText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOT_ENOUGH_CENTIGLYPHS_DETAIL);
        tCentiglyphsTransferredMessageText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TRANSFER_CENTIGLYPHS_SUCCEEDED);
		
		lGameProfileLayer = new GameXPProfileLayer();
        lGameProfileLayer.OnHelpClicked += OnHelpButtonClick;
        
        aSpinWheelTexture = PlatformUtility.ResourceLoadForPlatform("FE/beachball") as Texture2D;
        
        mbInTransaction = false;
        
		aSpinWheelRect = new Rect(352, 480, kSpinWheelSize, kSpinWheelSize);
		// The pivot is the wheel's center. For the rect (352, 480, 64, 64) that is (352 + 32, 480
		// + 32) = (384, 512) before the platform adjusts it to screen space.
		mv2RotaingPivot = new Vector2(aSpinWheelRect.x + aSpinWheelRect.width/2, aSpinWheelRect.y + aSpinWheelRect.height/2);
		PlatformUtility.SetPlatformOnScreenVector(ref mv2RotaingPivot);
		
		AudioManager.Instance.LoadEffect("help_sound");
    }

    /// <summary>
    /// Raises InfoClosed so listeners run the same refresh they perform after an info dialog
    /// closes.
    /// </summary>
    public void RefreshWeapons()
    {
        if (InfoClosed != null)
        {
            InfoClosed(this, new EventArgs());
        }
    }
    
    /// <summary>
    /// Children are disabled first, then the layer itself. Every modal dialog below relies on this
    /// to block input to the category windows.
    /// </summary>
    public override void Disable()
	{
        // Disable everything below.
		foreach (var shopCategory in maShoppeWindows.Keys)
        {
            maShoppeWindows[shopCategory].Disable();
        }

        base.Disable();
	}
	
	public override void Enable()
	{
        foreach (var shopCategory in maShoppeWindows.Keys)
        {
            maShoppeWindows[shopCategory].Enable();
        }

        base.Enable();
	}
	
    /// <summary>
    /// Replaces any open dialog. The old one is destroyed and Enable is called to balance its
    /// Disable before the new one disables the layer again. A waiting dialog gets no close handler,
    /// so only PopupWarningDialog or the billing callbacks replace it.
    /// </summary>
    public void PopupWaitingDialog(string title, string content)
    {
        if (warningLayer != null)
        {
            warningLayer.OnDestroy();
            warningLayer = null;
            Enable();
        }

        warningLayer = new WarningDialog(title, content);
        warningLayer.isWaiting = true;
        Disable();
        GnomeInventoryEditor.sbShowGrayLayout = true;
    }

    /// <summary>
    /// Replaces any existing dialog the same way as PopupWaitingDialog. OnWarningDialogClosed is
    /// subscribed so closing it re-enables the layer, clears the gray overlay and reopens any
    /// pending dialog.
    /// </summary>
    public void PopupWarningDialog(string title, string content)
    {
        if (warningLayer != null)
        {
            warningLayer.OnDestroy();
            warningLayer = null;
            Enable();
        }
        warningLayer = new WarningDialog(title, content);
        warningLayer.CancelWarningDialog += OnWarningDialogClosed;
        Disable();
        GnomeInventoryEditor.sbShowGrayLayout = true;
    }
	
	/// <summary>
	/// True while an in-app purchase is pending. It drives the spinning wheel and the timeout in
	/// OnProcess.
	/// </summary>
	bool mbInTransaction = false;
	/// <summary>
	/// Write-only. It calls Enable only on a true-to-false change while the layer is disabled, so
	/// setting false when no purchase is pending leaves the enabled state alone.
	/// </summary>
	public bool InTransaction
	{
		set
		{
			bool inTransaction = value;
			if(mbInTransaction && !inTransaction && !IsEnabled())
			{				
				Enable();
			}
			mbInTransaction = inTransaction;
		}
	}
	
	/// <summary>
	/// Current wheel angle in degrees, kept in the range 0 to 360 by OnProcess.
	/// </summary>
	float mrRotatingAngle;
	Rect aSpinWheelRect;
	/// <summary>
	/// The title style is static and shared, so its alignment is saved, switched to right alignment
	/// for this label and restored.
	/// </summary>
	public void DrawHeader(Vector2 v2Offset)
	{
		TextAnchor currentAlignment = mrefStoreTitleStyle.alignment;
		mrefStoreTitleStyle.alignment = TextAnchor.MiddleRight;
		PlatformUtility.GUI_Label(storeTextRect, tsStoreText, mrefStoreTitleStyle);
		mrefStoreTitleStyle.alignment = currentAlignment;	
	}

    /// <summary>
    /// Draws the profile at the layer origin plus a fixed offset. With a zero v2Offset, mRect (0,
    /// 200) and offset (-445, 390) give a rect at (-445, 590) of size 768 x 1024.
    /// </summary>
    public void DrawProfile(Vector2 v2Offset)
    {
		Rect storeProfileRect = new Rect(v2Offset.x + offset.x + mRect.x, v2Offset.y + offset.y + mRect.y, 768f, 1024f);
        lGameProfileLayer.OnDraw(storeProfileRect, Vector2.zero);
    }
	
	/// <summary>
	/// Drawn after the category windows so the info layer, then the warning dialog, then the wheel
	/// appear on top.
	/// </summary>
	public void DrawPopups(Vector2 v2Offset)
	{
        if (infoLayer != null)
        {
            infoLayer.OnDraw(mRect, v2Offset);
        }

        if (warningLayer != null)
        {
            warningLayer.OnDraw(mRect, v2Offset);
        }
		
		if(mbInTransaction)
		{
			// Rotates the GUI matrix around the wheel center, draws, then rotates back by the same
			// angle so later GUI drawing is not rotated.
			GUIUtility.RotateAroundPivot(mrRotatingAngle,mv2RotaingPivot);
			PlatformUtility.GUI_DrawTexture(aSpinWheelRect , aSpinWheelTexture);
			GUIUtility.RotateAroundPivot(-mrRotatingAngle , mv2RotaingPivot);
		}
	}

    public void DrawAllBackground(Rect parentRect, Vector2 v2Offset)
    {
        foreach (var shopCategory in maShoppeWindows.Keys)
        {
            maShoppeWindows[shopCategory].DrawBackground(parentRect, v2Offset);
        }

    }

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        foreach (var shopCategory in maShoppeWindows.Keys)
        {
            maShoppeWindows[shopCategory].OnDraw(parentRect, v2Offset);
        }
    }
	
	Vector2 mv2RotaingPivot = new Vector2();
	float mfTimer = 5.0f;
	/// <summary>
	/// Offset added to the layer position when placing the profile in DrawProfile.
	/// </summary>
	Vector2 offset = new Vector2(-445, 390);
	
    /// <summary>
    /// Called once per frame. It spins and times out a pending purchase, processes the category
    /// windows only while enabled, and always processes the info layer and profile so dialogs stay
    /// responsive.
    /// </summary>
    public override void OnProcess()
    {
		
		if(mbInTransaction)
		{
			// Advances the wheel by a fixed step per call rather than per second: 360 / 7.2 = 50
			// calls make one full turn.
			mrRotatingAngle += 7.2f;
		    if(mrRotatingAngle > 360)
		    {
	             mrRotatingAngle -= 360;
		    }
			
			// Timeout
			mfTimer -= Time.deltaTime;
			// After 5 seconds of frames the purchase is treated as cancelled. The flag is cleared
			// directly, bypassing the setter's Enable, so the layer stays disabled until the
			// warning dialog is closed.
			if(mfTimer < 0)
			{
				if (mbInTransaction)
	            {
	                CloseGoogleBilling();
	                PopupWarningDialog(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_CANCELLED),
	                    ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_CANCELLED_PROMPT));
	                mbInTransaction = false;
	            }
			}
		}

        if (IsEnabled())
        {
            foreach (var shopCategory in maShoppeWindows.Keys)
            {
                maShoppeWindows[shopCategory].OnProcess();
            }
        }
        
        if (infoLayer != null)
        {
            infoLayer.OnProcess();
        }
        lGameProfileLayer.OnProcess();

        base.OnProcess();
    }
	
    /// <summary>
    /// Ids of a dialog to reopen after the next warning dialog closes; -1 means none.
    /// OnWarningDialogClosed checks the item id before the slot id.
    /// </summary>
    private int needPopupTheOldDialogItemId = -1;
    private int needPopupTheOldDialogSlotId = -1;
    
    /// <summary>
    /// Opens the slot purchase dialog unless an info layer is already open. Its WeaponBuyEvent
    /// comes back to OnWeaponBought.
    /// </summary>
    public void AddBuySlotInfoLayer(int _slotToBuy)
    {
        if (infoLayer == null)
        {
            infoLayer = new WeaponSlotItemInfoLayer(_slotToBuy);
            infoLayer.CancelInfoDialog += OnInfoLayerClosed;
            infoLayer.WeaponBuyEvent += OnWeaponBought;
            Disable();
            if (InfoPopup != null)
            {
                InfoPopup(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Casts every argument to BroadCastEventArgs first, so any other EventArgs type throws. A
    /// buy-slot event opens the slot dialog, and a lock event opens a warning dialog.
    /// </summary>
    public void HandleEvent(EventArgs e)
    {
        BroadCastEventArgs regular = (BroadCastEventArgs)e;

        if (regular.mtype == E_EVENT_TYPES.BUY_SLOT_EVENT)
        {
            BuyWeaponSlotEventArgs args = (BuyWeaponSlotEventArgs)e;
            if (args.mtype == E_EVENT_TYPES.BUY_SLOT_EVENT)
            {
                AddBuySlotInfoLayer(args.miSlotid);
            }
        }
        else if (regular.mtype == E_EVENT_TYPES.NEED_LOCK_WEAPON_SLOT_EVENT)
        {
            PopupWarningDialog(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CANNOT_EQUIP_TITLE), 
                ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CANNOT_EQUIP_CONTENT));
        }
    }

    /// <summary>
    /// Same pattern as AddBuySlotInfoLayer, but shows the dialog for buying more money for
    /// weaponId, sized to this layer's rect.
    /// </summary>
    public void AddBuyMoneyInfoLayer(int weaponId)
    {
        if (infoLayer == null)
        {
            infoLayer = new NeedMoreMoneyPurchaseInfoLayer(mRect, weaponId);
            infoLayer.CancelInfoDialog += OnInfoLayerClosed;
            infoLayer.WeaponBuyEvent += OnWeaponBought;
            Disable();
            if (InfoPopup != null)
            {
                InfoPopup(this, new EventArgs());
            }
        }
    }
	
    /// <summary>
    /// For weapon ids below 256, the weapon's relyOnWeapon entry names a required weapon, where -1
    /// means none. If that weapon is not owned, a cannot-buy warning is shown instead and the
    /// method returns.
    /// </summary>
    public void AddInfoLayer(int weaponId, StoreItem storeItem)
    {
        if (weaponId < 256)
        {
            int upgradeType = 0;
            int relyOnId = ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)weaponId]).relyOnWeapon;
            if (relyOnId != -1)
            {
                FavoriteWeaponInfo weaponInfo = new FavoriteWeaponInfo(relyOnId, 0, upgradeType);
                AutoSaveManager.Instance.getPlayerOwnedWeaponInfos(relyOnId, ref weaponInfo);
                if (!AutoSaveManager.Instance.isWeaponOwned(relyOnId))
                {
                    // If a warning dialog is already open, nothing new is shown, but the method
                    // still returns without opening the info layer.
                    if (warningLayer == null)
                    {
                        warningLayer = new WarningDialog(tCannotBuyText + ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)weaponId]).sNameItOnce,
                                                         string.Format(tWeaponRelysText, 
                            ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)relyOnId]).sNameItOnce, ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)weaponId]).sNameItOnce));
                        warningLayer.CancelWarningDialog += OnWarningDialogClosed;
                        Disable();
                    }
                    return;
                }
            }
        }
        
        // Reached when the id is 256 or above, when there is no required weapon, or when the
        // required weapon is owned. It does nothing if an info layer is already open.
        if (infoLayer == null)
        {
            infoLayer = new StoreItemInfoLayer(storeItem);
            infoLayer.CancelInfoDialog += OnInfoLayerClosed;
            infoLayer.WeaponBuyEvent += OnWeaponBought;
            Disable();
            if (InfoPopup != null)
            {
                InfoPopup(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Unsubscribes before destroying the layer, so a late event from it cannot call back into this
    /// class. It then re-enables the category windows and clears the field.
    /// </summary>
    private void CloseInfoLayer()
    {
        if (infoLayer == null)
        {
            return;
        }
        infoLayer.CancelInfoDialog -= OnInfoLayerClosed;
        infoLayer.WeaponBuyEvent -= OnWeaponBought;
        infoLayer.OnDestroy();
        Enable();
        
        infoLayer = null;
    }
	
    /// <summary>
    /// Handler for an info layer's cancel. It closes the layer and notifies listeners.
    /// </summary>
    public void OnInfoLayerClosed(object sender, EventArgs e)
    {
        CloseInfoLayer();
        if (InfoClosed != null)
        {
            InfoClosed(this, new EventArgs());
        }
    }
	
    /// <summary>
    /// Handles a confirmed purchase from an info layer. Argument type 0 is an item purchase: a null
    /// storeItem is a slot, an id below 256 is a currency weapon purchase, and anything else is an
    /// in-app purchase. Argument type 1 buys a weapon slot.
    /// </summary>
    public void OnWeaponBought(object sender, EventArgs e)
    {
        InfoViewOpenEventArgs args = (InfoViewOpenEventArgs)e;

        CloseInfoLayer();

        // Cleared by branches that leave a dialog open. The layer is then re-enabled, and
        // InfoClosed raised, only when that dialog closes, not here.
        bool enableCatergoryView = true;
        if (args.miArgumentType == 0)
        {
            int weaponId = args.weaponid;
            if (args.storeItem == null)
            {
                // That will be a slot buy.
                needPopupTheOldDialogSlotId = args.slotid;

                if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER) == false)
                {
                    AchievementManager.unlockFEAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER, 0.0f);                    
                }
            }
            else if (weaponId < 256)
            {
                int ammoToAdd = args.iNumberOfItem;
                // Returns false when the purchase cannot be paid for. The weapon's
                // defaultIncrementalOfAmmo is passed along with the requested amount.
                bool bBought = AutoSaveManager.Instance.BuyWeaponWithId(
                    weaponId, ammoToAdd, ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)weaponId]).defaultIncrementalOfAmmo);
                if (bBought == false)
                {
                    // Returning here leaves the layer disabled with the warning on top; closing
                    // the warning enables it and raises InfoClosed.
                    if (warningLayer == null)
                    {
                        warningLayer = new WarningDialog(tNotEnoughGnomerosText,
                                                         tNotEnoughGnomerosDetailText);
                        warningLayer.CancelWarningDialog += OnWarningDialogClosed;
                        Disable();
                        return;
                    }
                }

                // Every category is refreshed because the same weapon id may be shown in more than
                // one window.
                foreach (var shopCategory in maShoppeWindows.Keys)
                {
                    maShoppeWindows[shopCategory].RefreshData(weaponId);
                }

                CommonData.WeaponInfo wInfo = ((CommonData.WeaponInfo)CommonData.kWEAPONInfos[(E_WEAPON_TYPES)weaponId]);
                int ammoCosts = WeaponCostData.Instance.GetWeaponAmmoCost(weaponId);
                // The achievement and purchase analytics are recorded only when the purchase
                // succeeded and the weapon has a positive ammo cost.
                if (bBought && ammoCosts > 0)
                {
                    if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER) == false)
                    {
                        AchievementManager.unlockFEAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER, 0.0f);                    
                    }
                    string weaponName = wInfo.sWeaponName;
                    int numberOfitem = ammoToAdd;
                    DateTime dataTime = DateTime.Now;
                    FlurryManager.SendWeaponsPurchaseStatistics(weaponName, numberOfitem, dataTime);
                    
                    string flurryTimeString = dataTime.ToString();
                    FlurryManager.SendItemPurchaseStatistics(weaponName, flurryTimeString);
                }

                AudioManager.Instance.PlayEffect("StoreItemBuy");
            }
            else
            {
                // When the product differs from the item whose dialog was open, that item's dialog
                // is queued to reopen after the result dialog closes.
                if (weaponId != args.storeItem.ItemId)
                {
                    needPopupTheOldDialogItemId = args.storeItem.ItemId;
                }
                string tProductIndentifier = ((CommonData.AppStoreItemInfo)CommonData.kAppStopItems[(E_EXTRA_STORE_ITEMS_TYPE)weaponId]).msIdentifier;

                // Callbacks are subscribed before PurchaseItem so a result that arrives at once is
                // not missed; CloseGoogleBilling removes them afterwards.
                AndroidMarketBillingWrapper.purchaseSuccessful += HandleGoogleBillingManagerpurchaseSuccessful;
                AndroidMarketBillingWrapper.purchaseCancelled += HandleGoogleBillingManagerpurchaseCancelled;
                AndroidMarketBillingWrapper.purchaseFailed += HandleGoogleBillingManagerpurchaseFailed;

                AndroidMarketBillingWrapper.PurchaseItem(tProductIndentifier);

                PopupWaitingDialog("Purchasing", "Waiting for server...");
                // Set directly rather than through the setter. The timer is reset so OnProcess
                // times out 5 seconds from now.
                mbInTransaction = true;
                Disable();
                mfTimer = 5.0f;
                enableCatergoryView = false;
                
                string dataTime = DateTime.Now.ToString();
                FlurryManager.SendItemPurchaseStatistics(tProductIndentifier, dataTime);
            }
        }
	    else if (args.miArgumentType == 1)
	    {
	           // Slot purchase. The confirmation dialog keeps the layer disabled until it is
	           // closed.
	           AutoSaveManager.Instance.BuyNewSlot(args.slotid);
	           PopupWarningDialog(ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WEAPON_BOUGHT_TITLE), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WEAPON_BOUGHT_PROMPT));
	           enableCatergoryView = false;
				
				string dataTime = DateTime.Now.ToString();
                FlurryManager.SendItemPurchaseStatistics(string.Format("WeaponSlot{0}", args.slotid), dataTime);
				
				if (AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER) == false)
            	{
                	AchievementManager.unlockFEAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_BARGAIN_HUNTER, 0.0f);                    
            	}

	    }
        if (enableCatergoryView)
        {
            Enable();
        }

        if (enableCatergoryView && InfoClosed != null)
        {
            InfoClosed(this, new EventArgs());
        }
    }

    /// <summary>
    /// Ends the modal state: re-enables the layer, hides the gray overlay and notifies listeners.
    /// It then reopens a queued item dialog, or failing that a queued slot dialog, and clears the
    /// id it used.
    /// </summary>
    public void OnWarningDialogClosed(object sender, EventArgs e)
    {
        warningLayer.CancelWarningDialog -= OnWarningDialogClosed;
        warningLayer.OnDestroy();
        warningLayer = null;
        Enable();
		
		GnomeInventoryEditor.sbShowGrayLayout = false;
		
        if (InfoClosed != null)
        {
            InfoClosed(this, new EventArgs());
        }

        // If the item cannot be found in any category, nothing reopens but the id is still
        // cleared. A queued slot id is left for a later close.
        if (needPopupTheOldDialogItemId != -1)
        {
            StoreItem tempItem = null;
            foreach (var shopCategory in maShoppeWindows.Keys)
            {
                tempItem = maShoppeWindows[shopCategory].FindStoreItem(needPopupTheOldDialogItemId);
                if (tempItem != null)
                {
                    break;
                }
            }
            if (tempItem != null)
            {
                // Popup upgrade info
                AddInfoLayer(needPopupTheOldDialogItemId, tempItem);
            }

            needPopupTheOldDialogItemId = -1;
        }
        else if (needPopupTheOldDialogSlotId != -1)
        {
            // Popup buy slot.
            AddBuySlotInfoLayer(needPopupTheOldDialogSlotId);
            needPopupTheOldDialogSlotId = -1;
        }
    }
	
	/// <summary>
	/// -1 means no slot; otherwise it opens the slot dialog as if the user had chosen it.
	/// </summary>
	public void PopupSlotItemInfoAutomatic(int slotId)
	{
        if (slotId != -1)
        {
            AddBuySlotInfoLayer(slotId);
        }
	}
	
	/// <summary>
	/// Searches the categories in turn and opens the info dialog of the first match. An unknown id
	/// or -1 does nothing.
	/// </summary>
	public void PopupItemInfoAutomatic(int weaponId)
	{
        if (weaponId != -1)
        {
            StoreItem tempItem = null;
            foreach (var shopCategory in maShoppeWindows.Keys)
            {
                tempItem = maShoppeWindows[shopCategory].FindStoreItem(weaponId);
                if (tempItem != null)
                {
                    break;
                }
            }

            if (tempItem != null)
            {
                AddInfoLayer(weaponId, tempItem);
            }
        }
	}
	
	
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{
        base.OnTouchReleased(aTouchPosition);
	}
	
	/// <summary>
	/// Stops event delivery, clears the shared static textures and strings, and destroys the
	/// profile and every category window. The dictionary ends up null, so the instance must not be
	/// drawn or processed afterwards.
	/// </summary>
	public override void OnDestroy() 
	{
        EventsManager.Instance.RemoveListener(this);
		
        aItemBackground = null;
        aShopBackgroundTexture = null;
        aStoreMinusSignTexture = null;
        aStorePlusSignTexture = null;

        tCannotBuyText = null; 
        tWeaponRelysText = null;
        tNotEnoughGnomerosText = null;
        tNotEnoughGnomerosDetailText = null;
        tCongratulationText = null;
        tPDLUnlockedMessageText = null;
        tNotEnoughCentiglyphsText = null;
        tNotEnoughCentiglyphsDetailText = null;
        tCentiglyphsTransferredMessageText = null;
        tButtonBackText = null;
        tsStoreText = null;
        lGameProfileLayer.OnHelpClicked -= OnHelpButtonClick;
        lGameProfileLayer.OnDestroy();

        foreach (var shopCategory in maShoppeWindows.Keys)
        {
            maShoppeWindows[shopCategory].OnDestroy();
        }
        maShoppeWindows.Clear();
        maShoppeWindows = null;

        base.OnDestroy();
	}

}
