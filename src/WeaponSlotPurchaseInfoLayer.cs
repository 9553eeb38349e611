/*
 * Offers a weapon slot for in-game currency, for the slot number given to the constructor. The
 * price comes from AutoSaveManager.getSlotPrice and is formatted into the title and shortfall
 * texts. OnDraw always draws the title, then either a shortfall message with a currency-purchase
 * button or a buy-slot button, and both buttons pass miSlotId to the parent
 * WeaponSlotItemInfoLayer. No app store exemption applies here, so the branch depends only on the
 * balance. Refresh re-reads the price and rebuilds the texts.
 */
using UnityEngine;

public class WeaponSlotPurchaseInfoLayer : UILayer
{

	private const float kButtonMarginX = 60.0f;
	private const float kButtonMarginY = 10.0f;
	private const float kButtonPerc = 0.4f;
	
	private string tButtonConfirmText, tUpgradePrompt;
	private StoreItem mrefStoreItem;
	private WeaponSlotItemInfoLayer mrefParent;
	private GUIStyle _labelStyle;
	private string tsNotEnoughMoneyText, tsUpgradeText, tsBuyGnomeroText, tsBuySlotText;

  private Rect unlockTitleRect;
  private Rect unlockButtonRect;
  private Rect notEnoughMoneyRect;
  private Rect tmpRect;
  private UserProfile userProfile = new UserProfile();
  private int miUpgradeCost = 100000;
  /// <summary>
  /// Holds -1 until the constructor stores the slot passed in.
  /// </summary>
  private int miSlotId = - 1;
	public WeaponSlotPurchaseInfoLayer(Rect _rect, WeaponSlotItemInfoLayer _parent, int _slot)
	{
		mRect = _rect;
		mrefParent = _parent;
    miSlotId = _slot;

		tButtonConfirmText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY);

    AutoSaveManager.Instance.getUserProfile(ref userProfile);
    int tempMoney = userProfile.iGnomero;

    miUpgradeCost = AutoSaveManager.Instance.getSlotPrice();
		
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

		tsBuySlotText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY_SLOT);
		
		tsUpgradeText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_UNLOCK_SLOT),
			miUpgradeCost
		);

    unlockTitleRect  = new Rect(mRect.x + mRect.width * 0.1f,
                                mRect.y,
                                mRect.width * 0.8f,
                                mRect.height * 0.6f);
    // The button is 20% of the layer height tall and ends 50 units above the bottom, so for height
    // 300 it is 60 tall at y + 190.
    float fHeightAdjustment = mRect.height * kButtonPerc * 0.5f;
    unlockButtonRect = new Rect(mRect.x+kButtonMarginX, 
                                mRect.y + mRect.height - fHeightAdjustment - 50.0f, 
                                mRect.width - 120.0f, 
                                fHeightAdjustment );

    // Sits 40 units above the button's top and is 10% of the height tall, so for height 300 it
    // covers y + 150 to y + 180.
    notEnoughMoneyRect = new Rect(unlockTitleRect.x, 
                                    unlockButtonRect.y - 40.0f, 
                                    unlockTitleRect.width, 
                                    mRect.height * 0.1f);
  }

  private static GUIStyle _notEnoughMoneyStyle = null;

  /// <summary>
  /// Static and built once, so every instance shares one style with an offset of -25.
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

        _notEnoughMoneyStyle.contentOffset = new Vector2(0, PlatformUtility.IsSmallScreen() ? -25 : -25);
      }
      
      return _notEnoughMoneyStyle;
    }
  }

	GUIStyle labelStyle
	{
		get
		{			
			if (_labelStyle == null)
			{
				_labelStyle = new GUIStyle (GUI.skin.GetStyle ("StoreItemDetail"));
				_labelStyle.font = PlatformUtility.LoadFont(10, 20, 48);

				_labelStyle.normal.textColor = CommonData.kBrown;
				_labelStyle.alignment = TextAnchor.MiddleLeft;

				_labelStyle.contentOffset = default(Vector2);
			}

			return _labelStyle;
		}
	}
	
	public override void OnDraw ()
	{
        PlatformUtility.GUI_Label(unlockTitleRect, tsUpgradeText, labelStyle);

    AutoSaveManager.Instance.getUserProfile(ref userProfile);
    int tempMoney = userProfile.iGnomero;
    // The balance is re-read each frame, and a balance exactly equal to the price counts as
    // enough.
    if (tempMoney < miUpgradeCost)
		{
			PlatformUtility.GUI_Label (notEnoughMoneyRect, tsNotEnoughMoneyText, TextNotEnoughMoneyStyle);
			if (PlatformUtility.GUI_Button(unlockButtonRect, tsBuyGnomeroText, StoreItemInfoLayer.ButtonStyle))
			{
        mrefParent.TriggerBuyMoneyItemEvent(miSlotId);
				AudioManager.Instance.PlayEffect ("MoneyCountBeep");
			}
		}
    else 
    {
      if (PlatformUtility.GUI_Button(unlockButtonRect, tsBuySlotText, StoreItemInfoLayer.ButtonStyle))
      {
        AudioManager.Instance.PlayEffect ("MoneyCountBeep");

        // The beep plays before the parent handles the slot purchase.
        mrefParent.TriggerBuyWeaponSlotEvent(miSlotId);
      }
    }
	}
	
	/// <summary>
	/// Re-reads the slot price and rebuilds the title, shortfall and currency-button texts. The
	/// rects are left as the constructor built them.
	/// </summary>
	public void Refresh()
	{
		miUpgradeCost = AutoSaveManager.Instance.getSlotPrice();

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
				ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_UNLOCK_SLOT),
			  miUpgradeCost
		);
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
}
