/*
 * Shows a locked weapon's warning and either an unlock button or, when the player's balance is
 * below the unlock cost and the item is not an app store item, a red shortfall message with a
 * button that asks the parent to start a currency purchase. The constructor fetches the unlock
 * cost from WeaponCostData, formats the texts and sizes the button from the balance at that
 * moment. OnDraw re-reads the balance each frame to choose the branch, while the button rect keeps
 * its construction-time size.
 */
using UnityEngine;

public class StoreItemLockedInfoLayer : UILayer
{	
	private const float kButtonMarginX = 60.0f;
	private const float kButtonMarginY = 10.0f;
	private const float kButtonPerc = 0.75f;
	
	private string tButtonConfirmText, tsBuyGnomeroText, tsNotEnoughMoneyText, tsWeaponLocked;
	private StoreItem mrefStoreItem;
	private StoreItemInfoLayer mrefParent;
	private string tsUnlockText;

  /// <summary>
  /// Replaced in the constructor by the cost from WeaponCostData.
  /// </summary>
  private int unlockCost = 100000;
  private UserProfile userProfile = new UserProfile();

  private Rect unlockTitleRect;
  private Rect unlockButtonRect;
	
	public StoreItemLockedInfoLayer(Rect _rect, StoreItem _refStoreItem, StoreItemInfoLayer _parent)
	{
		mRect = _rect;
		mrefStoreItem = _refStoreItem;
		mrefParent = _parent;
		tButtonConfirmText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY);

    unlockCost = WeaponCostData.Instance.GetWeaponUnlockCost(mrefStoreItem.ItemId);

    AutoSaveManager.Instance.getUserProfile(ref userProfile);
    int tempMoney = userProfile.iGnomero;
	  
		tsUnlockText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TO_UNLOCK_TEXT),
			unlockCost
		);
    tsNotEnoughMoneyText = string.Format
      (
      ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_NOT_ENOUGH_MONEY),
      unlockCost
      );
		tsBuyGnomeroText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GET_GNOMEROS),
			2000,
			99
		);
    // When the player is short of money, the button's top moves down and its height shrinks by the
    // same amount, so its bottom stays at mRect.y + mRect.height - 30. The amount is 20 on small
    // screens, 40 otherwise and 60 on any high-resolution screen. For height 300 and an adjustment
    // of 40, the button runs from y 105 to 270 with a height of 165.
    float additionalAdjustMent = 0.0f;
    if (tempMoney < unlockCost && !mrefStoreItem.IsAppStoreItem)
    {
      additionalAdjustMent        = 20.0f;
      if (!PlatformUtility.IsSmallScreen())
      {
        additionalAdjustMent = 40.0f;
      }

      if (PlatformUtility.IsHighResolution())
        additionalAdjustMent = 60.0f;
    }
    unlockTitleRect  = new Rect(mRect.x, 
                                mRect.y,
                                mRect.width, 
                                mRect.height * 0.25f);
  
    unlockButtonRect = new Rect(mRect.x+kButtonMarginX, 
                                mRect.y + mRect.height * 0.25f - kButtonMarginY + additionalAdjustMent, 
                                mRect.width - 120.0f, 
                                mRect.height * kButtonPerc - 20.0f - additionalAdjustMent);

		tsWeaponLocked = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WEAPON_ISLOCKED);
	}

  private static GUIStyle _notEnoughMoneyStyle = null;

  /// <summary>
  /// Static and built once. The offset is -80 by default, -50 on small screens (checked first), and
  /// -100 or -130 on high and very high resolution screens.
  /// </summary>
  public static GUIStyle TextNotEnoughMoneyStyle {
    get {
      if (_notEnoughMoneyStyle == null)
      {
        _notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));

        _notEnoughMoneyStyle.font = PlatformUtility.LoadFont(10, 16, 40);

        _notEnoughMoneyStyle.normal.textColor = Color.red;
        _notEnoughMoneyStyle.alignment = TextAnchor.LowerCenter;
		_notEnoughMoneyStyle.contentOffset = new Vector2(0, -80);

        if (PlatformUtility.IsSmallScreen())
        {
			_notEnoughMoneyStyle.contentOffset = new Vector2(0, -50);
        }
        else if (PlatformUtility.IsHighResolution())
        {
          if (PlatformUtility.IsVeryHighResolution())
          {
			  _notEnoughMoneyStyle.contentOffset = new Vector2(0, -130);
          }
          else
          {
            _notEnoughMoneyStyle.contentOffset = new Vector2(0, -100);
          }
        }
      }
      
      return _notEnoughMoneyStyle;
    }
  }

	public override void OnDraw ()
	{
        PlatformUtility.GUI_Label(unlockTitleRect, tsWeaponLocked, StoreItemInfoLayer.warningTextStyle);

        // The balance is re-read each frame, so earning enough switches the layer to the unlock
        // button without rebuilding it.
        AutoSaveManager.Instance.getUserProfile(ref userProfile);
        int tempMoney = userProfile.iGnomero;
        if (tempMoney < unlockCost && !mrefStoreItem.IsAppStoreItem)
		{
			PlatformUtility.GUI_Label (mRect, tsNotEnoughMoneyText, TextNotEnoughMoneyStyle);
			if (PlatformUtility.GUI_Button(unlockButtonRect, tsBuyGnomeroText, StoreItemInfoLayer.ButtonStyle))
			{
				mrefParent.TriggerBuyMoneyItemEvent (mrefStoreItem.ItemId);
				AudioManager.Instance.PlayEffect ("MoneyCountBeep");//store moneycountbeep
			}
		}
		else 
		{
		    if (PlatformUtility.GUI_Button(unlockButtonRect, tsUnlockText, StoreItemInfoLayer.ButtonStyle))
		    {
				// Unlocking is left to the parent; this layer only passes the item id and keeps
				// showing the same texts.
				mrefParent.UnlockWeapon (mrefStoreItem.ItemId);
				AudioManager.Instance.PlayEffect ("MoneyCountBeep");
		    }
		}
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
}
