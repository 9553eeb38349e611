/*
 * Shows the store detail dialog for one item: a title panel with the description on top, and below
 * it panels chosen from the item's state. An unlocked weapon gets an ammunition panel, plus an
 * upgrade panel while its level is under 5. A locked weapon gets an unlock panel, an item in the
 * first extra-store category gets a purchase panel, and any other item shows only the title.
 * ArrangeNewLayers computes the window and panel rectangles and creates the panels; UnlockWeapon
 * and UpgradeWeapon rerun or adjust that layout when the weapon changes. Closing fades the dialog
 * out over 0.1 seconds: DrawCancelBtn starts the timer, OnDraw lowers the alpha, and OnProcess
 * raises CancelInfoDialog once the timer runs out.
 */
using UnityEngine;

public class StoreItemInfoLayer : UILayer, IItemInfoLayer {
	
	const float kLeftMargin = 10.0f;
	const float kTopMargin = 10.0f;
	
	/// <summary>
	/// These are not constants, because ArrangeNewLayers widens the window and sets its height from
	/// the measured description. Later layout passes start from whatever values these fields hold.
	/// </summary>
	private float kInfoWindowHeight = 400f;
	private float kInfoWindowWidth = 550f;
	

	public StoreItem mrefStoreItem;
	Rect mlRect;
	int itemNumberToBuy;
	
	private static GUIStyle _buttonStyle;
	private static GUIStyle _notEnoughMoneyStyle;

	private StoreItemInfoTitleLayer lStoreItemInfoTitleLayer;
	private StoreItemBuyingAmmunationInfoLayer lStoreItemBuyingAmmunationInfoLayer;
	private StoreItemLockedInfoLayer lStoreItemLockedInfoLayer;
	private StoreItemToUpgradeInfoLayer lStoreItemToUpgradeInfoLayer;
	private ExtraItemPurchaseInfoLayer lExtraItemPurchaseInfoLayer;
	Rect cancelButtonRect;
	private static GUIStyle _cancelButtonStyle;

	private float mfTimer;
	private bool mfStartToClose;
	private Rect mrFullScreenRect;
	
	public StoreItemInfoLayer (StoreItem storeItem) 
	{
		mrefStoreItem = storeItem;
		mLayerID = 4;
		mrFullScreenRect = new Rect (0f, 0f, 768f, 1024f);
		

		// The title layer has to exist before ArrangeNewLayers runs, because that method measures
		// the description with the title's label style.
		lStoreItemInfoTitleLayer = new StoreItemInfoTitleLayer ();
		ArrangeNewLayers ();		
		bool needsUpgrade = AutoSaveManager.Instance.IsWeaponUnlocked (mrefStoreItem.ItemId) && AutoSaveManager.Instance.GetWeaponCurrentLevel (mrefStoreItem.ItemId) < 5;
		float r = 0.6f;
		if (needsUpgrade) {
			// Init gets its own ratio. With an upgrade pending it is 0.6 / 2 = 0.3 on small
			// screens and 0.6 / 0.72, about 0.83, elsewhere; otherwise it stays 0.6.
			r = 0.6f/(PlatformUtility.IsSmallScreen()?(2.0f):(r*1.2f)); //compensate
		} 
		lStoreItemInfoTitleLayer.Init (new Rect (mRect.x, mRect.y, mRect.width, mRect.height * r), mrefStoreItem);
		
		mfTimer = 0;
		mfStartToClose = false;
		// The layer is registered here and unregistered on a weapon purchase, when closing, and in
		// OnDestroy.
		TouchEventManager.GetInstance ().AddObserver (this);
	}

	private static GUIStyle _warningTextStyle = null;
	public static GUIStyle warningTextStyle {
		get { 
			if (_warningTextStyle == null) { 
				_warningTextStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_warningTextStyle.font = PlatformUtility.LoadFont(10,16,40);
				_warningTextStyle.normal.textColor = Color.red;
				_warningTextStyle.alignment = TextAnchor.MiddleCenter;
			}
			return _warningTextStyle;	
		} 
	}

	/// <summary>
	/// The other info layers use this style for their buy buttons too. When pressed, the text turns
	/// red and the highlight texture is shown.
	/// </summary>
	public static GUIStyle ButtonStyle {
		get { 
			if (_buttonStyle == null) { 
				_buttonStyle = new GUIStyle (GUI.skin.GetStyle ("BuyButtonStyle"));
				_buttonStyle.font = PlatformUtility.LoadFont(10,16,40);
				_buttonStyle.alignment = TextAnchor.MiddleCenter;
				_buttonStyle.normal.background = ResourceManager.Instance.BuyButtonTexture;

				_buttonStyle.normal.textColor = CommonData.kBrown;
				_buttonStyle.active.textColor = new Color(1,0,0);
				_buttonStyle.active.background = ResourceManager.Instance.BuyButtonHighlightTexture;

			}
			return _buttonStyle;	
		} 
	} 
	
	public static GUIStyle TextNotEnoughMoneyStyle {
		get { 
			if (_notEnoughMoneyStyle == null) { 
				_notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_notEnoughMoneyStyle.normal.textColor = Color.red;
				_notEnoughMoneyStyle.alignment = TextAnchor.LowerCenter;
			}
			return _notEnoughMoneyStyle;	
		} 
	}
	
	public event System.EventHandler CancelInfoDialog;

	public event System.EventHandler WeaponBuyEvent;
	public void TriggerBuyMoneyItemEvent (int weaponNumbersToBuy)
	{
		AudioManager.Instance.PlayEffect("ButtonSelect");
		// The argument is ignored: the request always asks for one unit of a fixed id and carries
		// this dialog's item.
		WeaponBuyEvent (this, new InfoViewOpenEventArgs (258, 1, mrefStoreItem));
	}
	
	public void TriggerWeaponBuyEvent(int weaponNumbersToBuy)
	{
		itemNumberToBuy = weaponNumbersToBuy;
		AudioManager.Instance.PlayEffect("ButtonSelect");
		// The count is kept and forwarded with the item's id, and the dialog then stops listening
		// for touches.
		WeaponBuyEvent (this, new InfoViewOpenEventArgs (mrefStoreItem.itemId, itemNumberToBuy, mrefStoreItem));
		TouchEventManager.GetInstance().RemoveObserver(this);
	}


	/// <summary>
	/// Estimates the size of text laid out within wrapWidth. Without word wrap, it returns the
	/// single-line size. With wrap, words split at spaces are packed greedily, and a word that does
	/// not fit starts a new line; the size of "H" stands for the gap between words and the height
	/// of one line. With wrapWidth 100, gap 10 and three words 40 wide, the first line holds 40 +
	/// 10 + 40 = 90 and the third word starts line two, giving 90 by two lines. Empty text gives
	/// zero width and one line.
	/// </summary>
	Vector2 CalculateTextSize (GUIStyle style, ref string text, float wrapWidth)
	{
		Vector2 vTextSize;
		if (!style.wordWrap)
		{
			vTextSize = style.CalcSize(new GUIContent(text));
		}
		else
		{
			
			Vector2 vSpaceSize = style.CalcSize(new GUIContent("H"));
			int length = text.Length;
			int i = 0;
			int k = 0;
			float wordWidth;
			float lineWidth = 0;
			float lnwidth = 0;
			int lineCount = 0;
			while (i < length)
			{
				k = text.IndexOf(' ', i);
				if (k < 0)
					k = length;

				wordWidth = style.CalcSize(new GUIContent(text.Substring(i, k - i))).x;

				if (lineWidth + wordWidth > wrapWidth)
				{
					lineCount++;
					lineWidth = wordWidth;
				}
				else
				{
					if (lineWidth == 0)
						lineWidth += wordWidth;
					else
						lineWidth += wordWidth + vSpaceSize.x;
				}

				if (lineWidth > lnwidth)
				{
					lnwidth = lineWidth;
				}

				i = k+1;
			}
			// This counts the last line, which no overflow has closed.
			lineCount++;
			vTextSize.x = lnwidth;
			vTextSize.y = lineCount * vSpaceSize.y;
		}
		return vTextSize;
	}
	
	void ArrangeNewLayers()
	{
		bool needsUpgrade = AutoSaveManager.Instance.IsWeaponUnlocked (mrefStoreItem.ItemId) && AutoSaveManager.Instance.GetWeaponCurrentLevel (mrefStoreItem.ItemId) < 5;

		// Screens that are neither very high resolution nor small get the wider 580-unit window.
		if (!PlatformUtility.IsVeryHighResolution () && !PlatformUtility.IsSmallScreen ()) {
			kInfoWindowWidth = 580f;
		}

		float r = 0.6f;

		if (!needsUpgrade) {

			string theText = mrefStoreItem.sItemDescription;
			Vector2 mpv = new Vector2 (kInfoWindowWidth, kInfoWindowHeight);
			// The window width is converted to platform screen units for measuring, and the
			// measured size is converted back to the 768 by 1024 layout units.
			PlatformUtility.SetPlatformOnScreenVector (ref mpv);
		
			Vector2 textSize = CalculateTextSize (lStoreItemInfoTitleLayer.labelStyle, ref theText, mpv.x);

			PlatformUtility.GetOriginScreenVector (ref textSize);
			// The window grows with the description while the area below the title stays 160 units
			// tall. Text 100 units tall gives a height of 460 and r = 300 / 460, about 0.65. All
			// three branches compute the same value.
			kInfoWindowHeight = textSize.y + 360f;
			if (PlatformUtility.IsSmallScreen ())
				r = (kInfoWindowHeight - 160f) / kInfoWindowHeight;
			else if (PlatformUtility.IsHighResolution ()) {
				r = (kInfoWindowHeight - 160f) / kInfoWindowHeight;
			} else {
				r = (kInfoWindowHeight - 160f) / kInfoWindowHeight;
			}

			mRect = new Rect ((768 - kInfoWindowWidth) / 2f, (1024 - kInfoWindowHeight) / 2f, kInfoWindowWidth, kInfoWindowHeight);
		} else {
			// With an upgrade pending, the window is 1.5 times as tall and the title takes 0.9 / 2
			// = 0.45 of it on small screens, or 0.9 / 1.8 = 0.5 elsewhere. The height used is
			// kInfoWindowHeight as it stands, which an earlier pass may have set from the
			// description.
			float scale = 1.5f;
			r = 0.9f/(PlatformUtility.IsSmallScreen()?(2.0f):(scale*1.2f)); //compensate
			mRect = new Rect ((768 - kInfoWindowWidth) / 2f, (1024- kInfoWindowHeight*scale) / 2f, kInfoWindowWidth, kInfoWindowHeight*scale);
		}
		// mlRect keeps the window rectangle, because OnDraw replaces mRect with the full screen at
		// the end of each frame.
		mlRect = mRect;

		// The id is checked first as a weapon and then as an extra store item.
		if (ShopCategory.I.GetCategory ((E_WEAPON_TYPES)mrefStoreItem.ItemId) != E_SHOP_CATEGORIES.E_SHOP_NOTDEFINED) {
			if (AutoSaveManager.Instance.IsWeaponUnlocked (mrefStoreItem.ItemId)) {
				float imr = 1.0f - r;
				float newUpgradeYr = 0.0f;
				if (needsUpgrade) {
					// The upgrade panel takes 65% of the space below the title and is followed by
					// a gap of 5% of that space. With r = 0.5, it starts at half the height and is
					// 0.325 of it tall.
					float newUpgradeH = imr * 0.65f;
					lStoreItemToUpgradeInfoLayer = new StoreItemToUpgradeInfoLayer (new Rect (mRect.x, mRect.y + mRect.height * r, mRect.width, mRect.height * newUpgradeH), mrefStoreItem, this); //height of the bar
					newUpgradeYr = newUpgradeH + 0.05f * imr;
					imr -= newUpgradeH;
				}
				// The ammo panel takes the rest, below the upgrade panel when there is one.
				lStoreItemBuyingAmmunationInfoLayer = new StoreItemBuyingAmmunationInfoLayer (new Rect (mRect.x, mRect.y + mRect.height * (r + newUpgradeYr), mRect.width, mRect.height * imr), mrefStoreItem, this);
			} else {

				lStoreItemLockedInfoLayer = new StoreItemLockedInfoLayer (new Rect (mRect.x, mRect.y + mRect.height * r, mRect.width, mRect.height * (1.0f - r)), mrefStoreItem, this);
			}
		} else if (ShopCategory.I.GetCategory ((E_EXTRA_STORE_ITEMS_TYPE)mrefStoreItem.ItemId) == E_SHOP_CATEGORIES.E_SHOP_FIRST_CATEGORIES) {
			lExtraItemPurchaseInfoLayer = new ExtraItemPurchaseInfoLayer (new Rect (mRect.x, mRect.y + mRect.height * r, mRect.width, mRect.height * (1.0f - r)), this, mrefStoreItem);
		}

		Vector2 CancelBtnOffset = new Vector2 (-30, 30);
		// The cancel button sits 30 units in from the window's right edge and 30 units down from
		// its top.
		cancelButtonRect = new Rect (mRect.x + mRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x, mRect.y + CancelBtnOffset.y, ResourceManager.kCancelButtonTextureWidth, ResourceManager.kCancelButtonTextureHeight);

		if (lStoreItemInfoTitleLayer != null) {
			lStoreItemInfoTitleLayer.Resize (new Rect (mRect.x, mRect.y, mRect.width, mRect.height * r));
		}
	}
	
	public void UnlockWeapon(int weaponId)
	{
		// The unlock is saved first. The locked panel, which has to exist at this point, is then
		// dropped, and the layout reruns so the ammunition and upgrade panels are created.
		AutoSaveManager.Instance.UnlockWeaponById(weaponId);
		
		lStoreItemLockedInfoLayer.OnDestroy ();
		lStoreItemLockedInfoLayer = null;

		ArrangeNewLayers();
	}
	
	public void UpgradeWeapon(int weaponId)
	{
		if(ShopCategory.I.GetCategory ((E_WEAPON_TYPES)mrefStoreItem.ItemId) == E_SHOP_CATEGORIES.E_SHOP_NOTDEFINED)
		{
			return;
		}

		// The player pays the difference in use cost between the two levels, so going from 300 to
		// 450 charges 150.
		int oldCost = WeaponCostData.Instance.GetWeaponUseCost(weaponId);
		AutoSaveManager.Instance.UpgradeWeaponById(weaponId);
		int newCost = WeaponCostData.Instance.GetWeaponUseCost(weaponId);
		AutoSaveManager.Instance.ChargeUserGnomeros(newCost - oldCost);
		mrefStoreItem.RefreshData ();
		
		// At level 5 the upgrade panel is destroyed and the window returns to its unscaled height,
		// split 0.6 / 0.4 between title and ammunition panel. Below level 5, the existing upgrade
		// panel, which has to exist, is only refreshed.
		if (AutoSaveManager.Instance.GetWeaponCurrentLevel (mrefStoreItem.ItemId) >= 5) {
			mRect = new Rect ((768 - kInfoWindowWidth) / 2f, (1024 - kInfoWindowHeight) / 2f, kInfoWindowWidth, kInfoWindowHeight);
			float r = 0.6f;
			mlRect = mRect;

			Vector2 CancelBtnOffset = new Vector2 (-30, 30);
			cancelButtonRect = new Rect (mRect.x + mRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x, mRect.y + CancelBtnOffset.y, ResourceManager.kCancelButtonTextureWidth, ResourceManager.kCancelButtonTextureHeight);

			lStoreItemInfoTitleLayer.Resize (new Rect (mRect.x, mRect.y, mRect.width, mRect.height * r));

			if (lStoreItemBuyingAmmunationInfoLayer != null) {
				lStoreItemBuyingAmmunationInfoLayer.Resize (new Rect (mRect.x, mRect.y + mRect.height * r, mRect.width, mRect.height * (1.0f - r)));
			}

			lStoreItemToUpgradeInfoLayer.OnDestroy ();
			lStoreItemToUpgradeInfoLayer = null;
		} else {
			lStoreItemToUpgradeInfoLayer.Refresh();
		}
	}

	#region ILayer implementation
	public override void OnDraw (Rect parentRect, Vector2 v2Offset)
	{
		Color oldColor = GUI.color;
		if (mfStartToClose)
		{
			// Alpha falls from 1 to 0 across the 0.1 seconds set in DrawCancelBtn; halfway through
			// it is 0.05 / 0.1 = 0.5.
			GUI.color = new Color (oldColor.r, oldColor.g, oldColor.b, (mfTimer - Time.realtimeSinceStartup) / (0.1f));
		}


		mRect.x = mlRect.x;
		mRect.y = mlRect.y;
		mRect.width = mlRect.width;
		mRect.height = mlRect.height;

		PlatformUtility.GUI_DrawTexture (mRect, ResourceManager.Instance.ShopOverlayTexture);

		
		lStoreItemInfoTitleLayer.OnDraw ();
		if (lStoreItemBuyingAmmunationInfoLayer != null) {
			lStoreItemBuyingAmmunationInfoLayer.OnDraw();
		}

		if (lStoreItemToUpgradeInfoLayer != null)
		{
			lStoreItemToUpgradeInfoLayer.OnDraw();
		}
		
		if (lStoreItemLockedInfoLayer != null)
		{
			lStoreItemLockedInfoLayer.OnDraw();
		}

		if (lExtraItemPurchaseInfoLayer != null)
		{
			lExtraItemPurchaseInfoLayer.OnDraw();
		}

		// The cancel button is drawn last, so it sits above the panels.
		mRect.y -= 14;
		DrawCancelBtn ();

		mRect = mrFullScreenRect;
		// The saved colour is restored unfaded, so the fade does not carry on into later GUI
		// drawing.
		GUI.color = oldColor;
	}
	#endregion

	/// <summary>
	/// The other info layers share this style; the button has no text, and its look comes from the
	/// two cancel textures.
	/// </summary>
	public static GUIStyle cancelButtonStyle {
		get { 
			if (_cancelButtonStyle == null) { 

				_cancelButtonStyle = new GUIStyle(GUI.skin.GetStyle("BuyButtonStyle"));
				_cancelButtonStyle.font = PlatformUtility.LoadFont(10,16,40);
				_cancelButtonStyle.normal.background = ResourceManager.Instance.CancelButtonTexture;
				
				_cancelButtonStyle.active.background = ResourceManager.Instance.CancelButtonTextureHighlight;
				
			}
			return _cancelButtonStyle;	
		} 
	}

	void DrawCancelBtn()
	{
		// The cancel button, or the back key on Android, only starts the fade, and the dialog
		// closes in OnProcess once the fade ends. Pressing again restarts the 0.1-second timer.
		if (PlatformUtility.GUI_Button(cancelButtonRect, string.Empty, cancelButtonStyle) || (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))) { 
			mfTimer = Time.realtimeSinceStartup + 0.1f;
			mfStartToClose = true;
			
		} 
	}

	public override void OnProcess()
	{
		// This fires once the fade has run out. Clearing the flag keeps CancelInfoDialog from
		// being raised again on later frames.
		if ((mfStartToClose) && (Time.realtimeSinceStartup > mfTimer))
		{
			AudioManager.Instance.PlayEffect("ButtonCancel");
			CancelInfoDialog (this, new System.EventArgs ());
			TouchEventManager.GetInstance().RemoveObserver(this);
			mfStartToClose = false;
		}
	}

	/// <summary>
	/// This override is empty, so touch releases do nothing on this layer.
	/// </summary>
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{
	}
	
	public override void OnDestroy()
	{

		// The title layer is destroyed without a null check, so it must still be present; the
		// optional panels are destroyed only if they exist.
		lStoreItemInfoTitleLayer.OnDestroy ();
		lStoreItemInfoTitleLayer = null;
		TouchEventManager.GetInstance().RemoveObserver(this);
		
		if (lStoreItemBuyingAmmunationInfoLayer != null)
		{
			lStoreItemBuyingAmmunationInfoLayer.OnDestroy();
			lStoreItemBuyingAmmunationInfoLayer = null;
		}
		
		if (lStoreItemLockedInfoLayer != null)
		{
			lStoreItemLockedInfoLayer.OnDestroy();
			lStoreItemLockedInfoLayer = null;
		}

		if (lExtraItemPurchaseInfoLayer != null)
		{
			lExtraItemPurchaseInfoLayer.OnDestroy();
			lExtraItemPurchaseInfoLayer = null;
		}
		
		if (lStoreItemToUpgradeInfoLayer != null)
		{
			lStoreItemToUpgradeInfoLayer.OnDestroy();
			lStoreItemToUpgradeInfoLayer = null;
		}
		
		mrefStoreItem = null;

		base.OnDestroy ();
	}
}
