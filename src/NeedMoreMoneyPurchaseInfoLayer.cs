/*
 * Shows a fixed-size dialog telling the player how many coins they are short for a weapon, with
 * one buy button and a cancel button. The constructor reads the saved user profile once and works
 * out the shortfall text and every rectangle, so OnDraw only draws. The buy button raises
 * WeaponBuyEvent through TriggerBuyMoneyItemEvent, and the cancel button raises CancelInfoDialog.
 * Both events are invoked without a null check, so whoever opens the layer must subscribe to both.
 */
using UnityEngine;

public class NeedMoreMoneyPurchaseInfoLayer : UILayer, IItemInfoLayer {

	UserProfile userProfile = new UserProfile();

	private const float kInfoWindowHeight = 400f;
	private const float kInfoWindowWidth = 512f;

	private const float kButtonMarginX = 60f;
	private const float kButtonMarginY = 10f;
	private const float kButtonPerc = 0.4f;
	private string tButtonConfirmText;
	private string tUpgradePrompt;
	private GUIStyle _labelStyle;
	string tsNotEnoughMoneyText;
	string tsMissingMoneyText;
	string tsBuyGnomeroText;
	Rect cancelButtonRect;
	Rect unlockTitleRect;
	Rect unlockButtonRect;
	Rect notEnoughMoneyRect;
	Rect tmpRect;
	Rect mlRect;
	Rect mrFullScreenRect;
	int miUpgradeCost = 100000;
	int miWeaponId = -1;

	public NeedMoreMoneyPurchaseInfoLayer (Rect _rect, int _weaponid) {

		// The 512 by 400 window is centred on the 768 by 1024 reference screen: (768 - 512) / 2 =
		// 128 and (1024 - 400) / 2 = 312.
		mlRect = new Rect(128, 312, kInfoWindowWidth, kInfoWindowHeight);

		miWeaponId = _weaponid;

		mrFullScreenRect = new Rect (0f, 0f, 768f, 1024f);

		tButtonConfirmText = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_BUY);

		AutoSaveManager.Instance.getUserProfile (ref userProfile);	
		int iUserGnomeros = userProfile.iGnomero;
		miUpgradeCost = 500;

		tsNotEnoughMoneyText = string.Format (ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_TO_UPGRADE_TEXT), miUpgradeCost);

		tsBuyGnomeroText = string.Format (ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_GET_GNOMEROS_SHORT), 2000, 99);

		UserProfile lUP = new UserProfile ();
		AutoSaveManager.Instance.getUserProfile (ref lUP);	

		// The shortfall is the weapon's use cost plus the cost of every weapon already in the
		// inventory, minus the coins held; for example 300 + 500 - 600 gives 200.
		int theCost = WeaponCostData.Instance.GetWeaponUseCost (miWeaponId) + AutoSaveManager.Instance.GetAllWeaponCostOnInventory () - lUP.iGnomero;

		tsMissingMoneyText = string.Format (ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_NOT_ENOUGH_COINS), theCost);

		unlockTitleRect = new Rect(mlRect.x+mlRect.width*0.1f, mlRect.y, mlRect.width*0.8f, mlRect.height*0.6f);

		// Each button is 400 * 0.4 * 0.5 = 80 units tall and sits 50 units above the window's
		// bottom edge, at y = 312 + 400 - 80 - 50 = 582.
		float theButtonH = mlRect.height*kButtonPerc*0.5f;

		unlockButtonRect = new Rect(mlRect.x + kButtonMarginX,mlRect.y + mlRect.height - theButtonH - 50,mlRect.width-120,theButtonH);

		Vector2 CancelBtnOffset = new Vector2(-30,30);

		notEnoughMoneyRect = new Rect(unlockTitleRect.x,unlockButtonRect.y - 40,unlockTitleRect.width,mlRect.height*0.1f);

		cancelButtonRect = new Rect(mlRect.x + mlRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x, mlRect.y + CancelBtnOffset.y, ResourceManager.kCancelButtonTextureWidth, ResourceManager.kCancelButtonTextureHeight);

	}

	private static GUIStyle _notEnoughMoneyStyle = null;

	public event System.EventHandler CancelInfoDialog;

	public event System.EventHandler WeaponBuyEvent;

	/// <summary>
	/// Built on first use and then shared by every instance; like any GUI.skin access, the first
	/// use must happen during GUI drawing. The text is lifted by 25 units on small screens and by
	/// 50 units otherwise.
	/// </summary>
	public static GUIStyle TextNotEnoughMoneyStyle {
		get { 
			if (_notEnoughMoneyStyle == null) { 
				_notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
				_notEnoughMoneyStyle.font = PlatformUtility.LoadFont(10,20,48);
				_notEnoughMoneyStyle.normal.textColor = Color.red;
				_notEnoughMoneyStyle.alignment = TextAnchor.LowerCenter;
				int theOffset = PlatformUtility.IsSmallScreen() ? -25 : -50;
				_notEnoughMoneyStyle.contentOffset = new Vector2(0, theOffset);
			}
			return _notEnoughMoneyStyle;	
		} 
	}

	private GUIStyle labelStyle { 
		get { 
			if (_labelStyle == null) {
				_labelStyle = new GUIStyle (GUI.skin.GetStyle ("StoreItemDetail"));
				_labelStyle.font = PlatformUtility.LoadFont(10,20,48);
				_labelStyle.normal.textColor = CommonData.kBrown;
				_labelStyle.alignment = TextAnchor.MiddleLeft;
				_labelStyle.contentOffset = new Vector2(0,0);
			}
			return _labelStyle;
		} 
	} 

	private void DrawCancelBtn()
	{
		if (PlatformUtility.GUI_Button(cancelButtonRect, string.Empty, StoreItemInfoLayer.cancelButtonStyle)) {
			
			AudioManager.Instance.PlayEffect("ButtonCancel");
		// Closing happens at once, with no fade, and the layer also stops listening for touches.
		CancelInfoDialog (this, new System.EventArgs ());
		TouchEventManager.GetInstance ().RemoveObserver (this);
		} 

	}

	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		// mRect holds the window only while drawing, because the last step widens it back to the
		// full screen. Each frame therefore restores it from mlRect first.
		mRect.x = mlRect.x;
		mRect.y = mlRect.y;
		mRect.width = mlRect.width;
		mRect.height = mlRect.height;

		PlatformUtility.GUI_DrawTexture (mRect, ResourceManager.Instance.ShopOverlayTexture);

		PlatformUtility.GUI_Label(unlockTitleRect,tsMissingMoneyText,labelStyle);

		if (PlatformUtility.GUI_Button(unlockButtonRect, tsBuyGnomeroText, StoreItemInfoLayer.ButtonStyle)) {
			// The argument is not used, so -1 only fills the parameter.
			TriggerBuyMoneyItemEvent (-1);
		}

		mRect.y -= 14;
		DrawCancelBtn ();

		mRect = mrFullScreenRect;
	}

	public void TriggerBuyMoneyItemEvent(int weaponNumbersToBuy)
	{
		AudioManager.Instance.PlayEffect("ButtonSelect");
		// The request carries fixed values and no store item, whatever argument is passed.
		WeaponBuyEvent (this, new InfoViewOpenEventArgs (258, 1, null));
	}

	public override void OnDestroy()
	{
		base.OnDestroy ();
	}
}
