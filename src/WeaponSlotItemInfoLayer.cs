/*
 * Shows a fixed 512 by 400 window, centred on the 768 by 1024 screen, that wraps a
 * WeaponSlotPurchaseInfoLayer for buying one weapon slot. The layer registers for touches when
 * built and unregisters on cancel and in OnDestroy. Purchases reach the owner through
 * WeaponBuyEvent and closing through CancelInfoDialog; both are invoked without a null check, so
 * both need a subscriber.
 */
using UnityEngine;
using System;

public class WeaponSlotItemInfoLayer : UILayer, IItemInfoLayer
{
	private const float kInfoWindowHeight = 400f;
	private const float kInfoWindowWidth = 512f;

	private Rect mrFullScreenRect;

	Rect cancelButtonRect;
	Rect mlRect;

	WeaponSlotPurchaseInfoLayer lWeaponSlotPurchaseInfoLayer;

	Vector2 CancelBtnOffset = new Vector2(-30,30);

	public WeaponSlotItemInfoLayer (int _slotId)
	{

		mLayerID = 5;
		mrFullScreenRect = new Rect (0f, 0f, 768f, 1024f);

		float r = 0.6f;
		mRect = new Rect (128, 312, kInfoWindowWidth, kInfoWindowHeight);
		mlRect = mRect;

		// The cancel button sits 30 units in from the window's right edge and 30 units down from
		// its top.
		cancelButtonRect = new Rect (mRect.x + mRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x, mRect.y + CancelBtnOffset.y, ResourceManager.kCancelButtonTextureWidth, ResourceManager.kCancelButtonTextureHeight);


		// The slot panel covers the whole window and is given this layer along with the slot id.
		lWeaponSlotPurchaseInfoLayer = new WeaponSlotPurchaseInfoLayer (mRect, this, _slotId);

		TouchEventManager.GetInstance().AddObserver(this);
	}
	
	public event EventHandler CancelInfoDialog;
	public event EventHandler WeaponBuyEvent;
	#region IItemInfoLayer implementation
	public void TriggerBuyWeaponSlotEvent (int _slotId)
	{
		// Passes 0 as the first argument and the slot id as the second.
		WeaponBuyEvent (this, new InfoViewOpenEventArgs (0, _slotId));
	}
	#endregion
	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		mRect.x = mlRect.x;
		mRect.y = mlRect.y;
		mRect.width = mlRect.width;
		mRect.height = mlRect.height;
		PlatformUtility.GUI_DrawTexture (mRect, ResourceManager.Instance.ShopOverlayTexture);

		lWeaponSlotPurchaseInfoLayer.OnDraw ();
		mRect.y -= 14;
		DrawCancelBtn ();
		// Between frames mRect covers the full screen, so each draw first restores the window from
		// mlRect.
		mRect = mrFullScreenRect;
	}

	void DrawCancelBtn()
	{
		// On Android the back key closes the dialog the same way the cancel button does. GetKeyUp
		// stays true for the whole frame of the release, so it is checked on the repaint pass only.
		if (PlatformUtility.GUI_Button(cancelButtonRect, string.Empty, StoreItemInfoLayer.cancelButtonStyle) || (Application.platform == RuntimePlatform.Android && Event.current.type == EventType.Repaint && Input.GetKeyUp(KeyCode.Escape))) { 
			
			AudioManager.Instance.PlayEffect("ButtonCancel");
			CancelInfoDialog (this, new System.EventArgs ());
			TouchEventManager.GetInstance().RemoveObserver(this);
			
		} 
	}
	#region IItemInfoLayer implementation
	public void TriggerBuyMoneyItemEvent (int weaponNumbersToBuy)
	{
		AudioManager.Instance.PlayEffect("ButtonSelect");
		// Asks for one unit of the same fixed id the other info layers use, with no store item.
		WeaponBuyEvent (this, new InfoViewOpenEventArgs (258, 1, null));
	}
	#endregion

	public override void OnDestroy()
	{
		// Unregisters from touches even if cancel already did, then destroys the slot panel.
		TouchEventManager.GetInstance().RemoveObserver(this);
		lWeaponSlotPurchaseInfoLayer.OnDestroy ();
		lWeaponSlotPurchaseInfoLayer = null;
		
		base.OnDestroy ();
	}
}
