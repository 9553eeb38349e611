/*
 * Offers the next upgrade of a weapon for in-game currency. The constructor prices the upgrade
 * from WeaponCostData at the weapon's current level and formats the prompt and shortfall texts.
 * OnDraw draws nothing once the level reaches 5. Below that, it shows a shortfall message and a
 * currency-purchase button when the balance is below the cost, and otherwise the prompt with an
 * upgrade button. Refresh recomputes the cost and all three cost texts from the current level.
 */
using UnityEngine;

public class StoreItemToUpgradeInfoLayer : UILayer
{
	private const float kButtonMarginX = 60.0f;
	private const float kButtonMarginY = 10.0f;
	private const float kButtonPerc = 0.25f;
	
	private string tButtonConfirmText, tUpgradePrompt;
	private StoreItem mrefStoreItem;
	private StoreItemInfoLayer mrefParent;
	private GUIStyle _labelStyle;
	private string tsNotEnoughMoneyText, tsUpgradeText, tsBuyGnomeroText, tsBuyUpgradeText;

  private Rect unlockTitleRect;
  private Rect unlockButtonRect;
  private Rect notEnoughtMoenyRect;
  private UserProfile userProfile = new UserProfile();
  private int miUpgradeCost = 100000;
	
	public StoreItemToUpgradeInfoLayer(Rect _rect, StoreItem _refStoreItem, StoreItemInfoLayer _parent)
	{
		mRect = _rect;
		mrefStoreItem = _refStoreItem;
		mrefParent = _parent;
		
		tButtonConfirmText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY);

    AutoSaveManager.Instance.getUserProfile(ref userProfile);
    int tempMoney = userProfile.iGnomero;
    int tempCurrentWeaponUpgradeLevel = AutoSaveManager.Instance.GetWeaponCurrentLevel(mrefStoreItem.ItemId);
    // Only levels 1 to 4 are priced here. Level 0 or 5 and above give a cost of 0, which no
    // non-negative balance falls below, so the shortfall branch is not taken.
    if (tempCurrentWeaponUpgradeLevel > 0 && tempCurrentWeaponUpgradeLevel < 5)
    {
      miUpgradeCost = WeaponCostData.Instance.GetWeaponUpgradeCost(
        mrefStoreItem.ItemId,
        AutoSaveManager.Instance.GetWeaponCurrentLevel(mrefStoreItem.ItemId)); 
    }
    else 
    {
      miUpgradeCost = 0;
    }
		
		tsNotEnoughMoneyText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TO_UPGRADE_TEXT),
			miUpgradeCost
		);
		
		tsBuyGnomeroText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GET_GNOMEROS_SHORT),
			2000,
			99
		);
		
		tsUpgradeText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_UPGRADE_PROMPT),
			miUpgradeCost
		);
		
		tsBuyUpgradeText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY_UPGRADE);
		
    // The title is inset 10% on each side, starts 10 units down and is 75% tall. The button starts
    // 5 units above the 75% mark and is 25% tall, so for height 200 the title covers y + 10 to y +
    // 160 and the button covers y + 145 to y + 195.
    unlockTitleRect  = new Rect(mRect.x + mRect.width * 0.1f,
                                mRect.y + kButtonMarginY, 
                                mRect.width * 0.8f,
                                mRect.height * 0.75f);

    unlockButtonRect = new Rect(mRect.x+kButtonMarginX, 
                                mRect.y + mRect.height *0.75f-5.0f,// Start position of the buy upgrade button
                                mRect.width - 120.0f, 
                                mRect.height * kButtonPerc );

    // Rect is a struct, so this is an independent copy of mRect. On very high resolution screens
    // its left edge moves 40 to the right while its right edge stays put.
    notEnoughtMoenyRect = mRect;

    if (PlatformUtility.IsVeryHighResolution())
    {
      notEnoughtMoenyRect.x     += 40.0f;
      notEnoughtMoenyRect.width -= 40.0f;
    }
  }

  private static GUIStyle _notEnoughMoneyStyle = null;

  /// <summary>
  /// Static and built once. The offset is -50 by default, -25 on small screens, -110 on very high
  /// and -80 on high resolution screens. These are checked in that order, so a very high resolution
  /// screen never takes -80.
  /// </summary>
  public static GUIStyle TextNotEnoughMoneyStyle
  {
    get
    {
      if (_notEnoughMoneyStyle == null)
      {
        _notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));

		_notEnoughMoneyStyle.font = PlatformUtility.LoadFont(10, 20, 48);

        _notEnoughMoneyStyle.normal.textColor = Color.red;
        _notEnoughMoneyStyle.alignment = TextAnchor.LowerCenter;

        _notEnoughMoneyStyle.contentOffset = new Vector2(0, -50);

        if (PlatformUtility.IsSmallScreen())
        {
			_notEnoughMoneyStyle.contentOffset = new Vector2(0, -25);
        }
        else if (PlatformUtility.IsVeryHighResolution())
        {
			_notEnoughMoneyStyle.contentOffset = new Vector2(0, -110);
        }
        else if (PlatformUtility.IsHighResolution())
        {
			_notEnoughMoneyStyle.contentOffset = new Vector2(0, -80);
        }      
      }

      return _notEnoughMoneyStyle;
    }
  }

	/// <summary>
	/// A per-instance style built on first draw from the "StoreItemDetail" skin style.
	/// </summary>
	GUIStyle labelStyle
	{
		get
		{			
			if (_labelStyle == null)
			{
				_labelStyle = new GUIStyle (GUI.skin.GetStyle ("StoreItemDetail"));
				_labelStyle.font = PlatformUtility.LoadFont(10, 20, 40);

				_labelStyle.normal.textColor = CommonData.kBrown;
				_labelStyle.alignment = TextAnchor.MiddleLeft;

				_labelStyle.contentOffset = default(Vector2);
			}

			return _labelStyle;
		}
	}
	
	public override void OnDraw ()
	{
		// Level 5 is the cap: at or above it the layer draws nothing at all.
		if (AutoSaveManager.Instance.GetWeaponCurrentLevel (mrefStoreItem.ItemId) >= 5) return;

        AutoSaveManager.Instance.getUserProfile(ref userProfile);
        int tempMoney = userProfile.iGnomero;
        if (tempMoney < miUpgradeCost && !mrefStoreItem.IsAppStoreItem)
		{
			PlatformUtility.GUI_Label (notEnoughtMoenyRect, tsNotEnoughMoneyText, TextNotEnoughMoneyStyle);
			if (PlatformUtility.GUI_Button(unlockButtonRect, tsBuyGnomeroText, StoreItemInfoLayer.ButtonStyle))
			{
				mrefParent.TriggerBuyMoneyItemEvent (mrefStoreItem.ItemId);
				AudioManager.Instance.PlayEffect ("MoneyCountBeep");
			}
		}
		else if(AutoSaveManager.Instance.GetWeaponCurrentLevel(mrefStoreItem.ItemId) < 5)
		{
			PlatformUtility.GUI_Label (unlockTitleRect, tsUpgradeText, labelStyle);
			if (PlatformUtility.GUI_Button (unlockButtonRect, tsBuyUpgradeText, StoreItemInfoLayer.ButtonStyle)) 
			{
				mrefParent.UpgradeWeapon (mrefStoreItem.ItemId);
				// The level is read again after UpgradeWeapon, so if that call raised it, the
				// prompt shows the cost of the following level. Only the prompt is rebuilt here;
				// Refresh also updates miUpgradeCost and the shortfall text.
				tsUpgradeText = string.Format
					(
						ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_UPGRADE_PROMPT),
						WeaponCostData.Instance.GetWeaponUpgradeCost (
							mrefStoreItem.ItemId,
							AutoSaveManager.Instance.GetWeaponCurrentLevel (mrefStoreItem.ItemId))
				);
				AudioManager.Instance.PlayEffect ("MoneyCountBeep");
			}
		}
	}
	
	/// <summary>
	/// Unlike the constructor, this prices the current level without the 1-to-4 check, so the cost
	/// comes straight from WeaponCostData for any level.
	/// </summary>
	public void Refresh()
	{
		miUpgradeCost = WeaponCostData.Instance.GetWeaponUpgradeCost (mrefStoreItem.ItemId,
		                                                         AutoSaveManager.Instance.GetWeaponCurrentLevel(mrefStoreItem.ItemId));
		tsNotEnoughMoneyText = string.Format
			(
				ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_TO_UPGRADE_TEXT),
			 miUpgradeCost
		);
		
		tsBuyGnomeroText = string.Format
			(
				ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_GET_GNOMEROS_SHORT),
				2000,
				99
		);
		
		tsUpgradeText = string.Format
			(
				ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_UPGRADE_PROMPT),
			  miUpgradeCost
		);
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
}
