/*
 * Shows a real-money purchase prompt for one store item and a buy button that asks the parent
 * StoreItemInfoLayer to fire its buy event for a quantity of 1. The constructor reads the
 * localized strings, formats the item's fRealMoney price into the prompt and computes every rect
 * from mRect once. OnDraw only draws them, so a later change to mRect does not move anything.
 */
using UnityEngine;

public class ExtraItemPurchaseInfoLayer : UILayer
{
	
	private const float kButtonMarginX = 60.0f;
	private const float kButtonMarginY = 10.0f;
	private const float kButtonPerc = 0.4f;
	
	private string tButtonConfirmText, tUpgradePrompt;
	private StoreItem mrefStoreItem;
	private float mfPrice;
	private GUIStyle _labelStyle;
	private string tsByIAPItemText;
  private StoreItemInfoLayer mrefParent;

  private Rect unlockTitleRect;
  private Rect unlockButtonRect;
  private Rect notEnoughMoneyRect;
  private Rect tmpRect;
  private UserProfile userProfile = new UserProfile();

  private int miSlotId = - 1;
	private string tBuyItemString = string.Empty;
	public ExtraItemPurchaseInfoLayer(Rect _rect, StoreItemInfoLayer _parent, StoreItem _item)
	{
		mRect = _rect;
		mrefStoreItem = _item;
    mrefParent = _parent;

		tButtonConfirmText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY);

    AutoSaveManager.Instance.getUserProfile(ref userProfile);
    int tempMoney = userProfile.iGnomero;
    
    mfPrice = mrefStoreItem.fRealMoney;
		
		tsByIAPItemText = string.Format
		(
			ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_IAP_PURCHASE_ITEM_PROMPT),
			mfPrice
		);

    // The title is inset 10% of the width on each side and takes the top 60% of the height, so for
    // mRect (0, 0, 400, 300) it is (40, 0, 320, 180).
    unlockTitleRect  = new Rect(mRect.x + mRect.width * 0.1f,
                                mRect.y, 
                                mRect.width * 0.8f,
                                mRect.height * 0.6f);
		tBuyItemString = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY_ITEM);
    // The button height reuses the 60-unit horizontal margin, so for mRect (0, 0, 400, 300) the
    // button is (60, 300 - 60 - 50 = 190, 280, 60) and ends 50 units above the bottom.
    float fHeightAdjustment = kButtonMarginX;
    unlockButtonRect = new Rect(mRect.x+kButtonMarginX, 
                                mRect.y + mRect.height - fHeightAdjustment - 50.0f, 
                                mRect.width - 120.0f, 
                                fHeightAdjustment);

    // Shares the title's x and width, starts at the button's top and is 10% of the layer height
    // tall.
    notEnoughMoneyRect = new Rect(unlockTitleRect.x, 
                                    unlockButtonRect.y, 
                                    unlockTitleRect.width, 
                                    mRect.height * 0.10f);
  }

  /// <summary>
  /// Static, so one style is shared by every layer of this type, and the small-screen offset is
  /// chosen on first access and kept afterwards.
  /// </summary>
  private static GUIStyle _notEnoughMoneyStyle = null;

  public static GUIStyle TextNotEnoughMoneyStyle
  {
    get
    {
      if (_notEnoughMoneyStyle == null)
      {
        _notEnoughMoneyStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));

		_notEnoughMoneyStyle.font = PlatformUtility.LoadFont(10, 20, 48);

        _notEnoughMoneyStyle.normal.textColor = Color.red;
        _notEnoughMoneyStyle.alignment = TextAnchor.UpperCenter;

		_notEnoughMoneyStyle.contentOffset = new Vector2(0, PlatformUtility.IsSmallScreen() ? -25 : -50);
      }
      
      return _notEnoughMoneyStyle;
    }
  }

	/// <summary>
	/// Built on first use from the "StoreItemDetail" skin style and kept per instance, so the skin
	/// is read while drawing rather than in the constructor.
	/// </summary>
	GUIStyle labelStyle
	{
		get
		{			
			if (_labelStyle == null)
			{
				_labelStyle = new GUIStyle (GUI.skin.GetStyle ("StoreItemDetail"));
				_labelStyle.font = PlatformUtility.LoadFont(10, 20, 48);

				_labelStyle.normal.textColor = CommonData.kBrown;
				_labelStyle.alignment = TextAnchor.UpperLeft;

				_labelStyle.contentOffset = default(Vector2);
			}

			return _labelStyle;
		}
	}
	
	public override void OnDraw ()
	{
    AutoSaveManager.Instance.getUserProfile(ref userProfile);
    int tempMoney = userProfile.iGnomero;

    PlatformUtility.GUI_Label(unlockTitleRect, tsByIAPItemText, labelStyle);
      // A press asks the parent for a purchase of exactly one item, since this layer keeps no
      // count of its own.
      if (PlatformUtility.GUI_Button(unlockButtonRect, tBuyItemString, StoreItemInfoLayer.ButtonStyle))
      {
        mrefParent.TriggerWeaponBuyEvent(1);
      }
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
}
