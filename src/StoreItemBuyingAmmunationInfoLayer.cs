/*
 * Lets the player pick how many of a store item to buy with in-game currency and then confirm the
 * purchase. Each OnDraw reads the item's unit cost (iGnomero) and the player's balance.
 * DrawPlusMinus then draws the minus button, count bubble, plus button and total cost for items
 * whose itemId is below 256, and OnDraw finishes with either a not-enough-money label or
 * DrawBuyBtn. The public itemNumberToBuy persists between frames and is the value DrawBuyBtn hands
 * to the parent's TriggerWeaponBuyEvent. Resize replaces mRect and recomputes the title and button
 * rects through ReposBuyButton.
 */
using UnityEngine;

public class StoreItemBuyingAmmunationInfoLayer : UILayer
{
	//Button variables
	public int itemNumberToBuy;
	
	private string tButtonConfirmText;//use the message box info and the item info together
	//Member data
	private StoreItem mrefStoreItem;
	private StoreItemInfoLayer mrefParent;
	
  private Rect buyTitleRect;
  private string tPurchaseAmmoPrompt;
  private Rect buyButtonRect;

	public StoreItemBuyingAmmunationInfoLayer(Rect _rect, StoreItem _refStoreItem, StoreItemInfoLayer _parent)
	{
		mRect = _rect;
		mrefStoreItem = _refStoreItem;
		mrefParent = _parent;

		tButtonConfirmText = ResourceManager.Instance.GetString (RESOURCE_IDS.IDS_BUY_AMMO);
    tPurchaseAmmoPrompt = ResourceManager.Instance.GetString(PlatformUtility.IsSmallScreen() ? RESOURCE_IDS.IDS_PURCHASE_AMMO_SHORT : RESOURCE_IDS.IDS_PURCHASE_AMMO_LONG); 

    ReposBuyButton();
	}

  private static GUIStyle _titleTextStyle = null;

  private void ReposBuyButton()
  {
    const float kInnerMargin = 20.0f;

    // The title strip is 40 tall at the top. The button is centred horizontally: for mRect.width
    // 400 its x is 200 - 77.5 - 20 = 102.5, and with its width of 195 it spans 102.5 to 297.5
    // around the centre at 200. It sits 90 below mRect.y and is 55 tall.
    buyTitleRect = new Rect(mRect.x, mRect.y, mRect.width, 40.0f);
    Vector2 margin_pos = new Vector2(0, -30);
    // Buy Button Rect
    buyButtonRect = new Rect(mRect.x+mRect.width/2-155.0f/2-kInnerMargin,
                             mRect.y+90,
                             195, 
                             55);
  }

  public void Resize(Rect _rect)
  {
    mRect = _rect;

    ReposBuyButton();
  }

  /// <summary>
  /// Static and built once, so every instance shares one title style.
  /// </summary>
  public static GUIStyle titleTextStyle {
    get {
      if (_titleTextStyle == null)
      {
		  _titleTextStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
		  _titleTextStyle.normal.textColor = CommonData.kBrown;
		  _titleTextStyle.alignment = TextAnchor.MiddleCenter;
          _titleTextStyle.font = PlatformUtility.LoadFont(10, 16, 40);
          _titleTextStyle.contentOffset = new Vector2(0, -10);
      }

      return _titleTextStyle;
    }
  }

	public override void OnDraw ()
	{
		int tempCost = mrefStoreItem.iGnomero;

		UserProfile tempUserProfile = new UserProfile();
		AutoSaveManager.Instance.getUserProfile(ref tempUserProfile);
		
		int tempGnomero = tempUserProfile.iGnomero;
		
    PlatformUtility.GUI_Label(buyTitleRect, tPurchaseAmmoPrompt, titleTextStyle); 

		// Fresh styles are made every frame because DrawPlusMinus overwrites their backgrounds,
		// text colours and alignment.
		GUIStyle theMoneyTextStyle = new GUIStyle(GUI.skin.GetStyle ("StoreItemDetail"));
		GUIStyle theTextStyle   = new GUIStyle(GUI.skin.GetStyle ("StoreItemDetail"));

    theMoneyTextStyle.font = PlatformUtility.LoadFont(8, 12, 40);
    theTextStyle.font      = PlatformUtility.LoadFont(8, 12, 40);

		bool bIsWeaponOwned = true;

		DrawPlusMinus(tempCost, ref bIsWeaponOwned, tempGnomero < tempCost * itemNumberToBuy, theMoneyTextStyle, theTextStyle);
		//The purchase / equip button
		if (tempGnomero < tempCost * itemNumberToBuy && !mrefStoreItem.IsAppStoreItem) 
		{//You don't have enough cash
      // The offset is set right before each draw, so whatever offset the style held before does
      // not apply here.
      StoreItemInfoLayer.TextNotEnoughMoneyStyle.contentOffset = new Vector2(0, -47);
			PlatformUtility.GUI_Label(mRect, GnomeShoppe.tNotEnoughGnomerosText, StoreItemInfoLayer.TextNotEnoughMoneyStyle);
		} 
		else 
		{//Draw the confirm buy button
			DrawBuyBtn(bIsWeaponOwned);
		}
	}

  void DrawPlusMinus(int iCost, ref bool bIsWeaponOwned, bool bNotEnoughMoney, GUIStyle labelStyle, GUIStyle titleStyle) 
	{
		// Items with itemId 256 or above are bought one at a time. The count is forced to 1 every
		// frame and the selector row below is skipped.
		if(mrefStoreItem.itemId >= 256) 
		{	//Is ammo just set to 1
			itemNumberToBuy = 1;
		}
		
		if (bIsWeaponOwned && mrefStoreItem.itemId < 256) 
		{
			//This is the minus button
			
			const float kButtonPosX = 70.0f;

			float kMinusPlusPosY = mRect.y + 30.0f;
			float kLeftPlusPositionX = 244.0f;
			
			Vector2 tempminusStart = new Vector2(kButtonPosX, -85.0f);
			float fButtonWidth = 50.0f;
			
			titleStyle.normal.background = GnomeShoppe.aStoreMinusSignTexture;
			titleStyle.hover.background = GnomeShoppe.aStoreMinusSignHighlightTexture;
			titleStyle.active.background = GnomeShoppe.aStoreMinusSignHighlightTexture;
			
			Rect minusRect = new Rect(mRect.x + tempminusStart.x, kMinusPlusPosY, fButtonWidth, fButtonWidth);
			if(PlatformUtility.GUI_Button(minusRect, string.Empty, titleStyle)) 
			{
				AudioManager.Instance.PlayEffect ("MoneyCountBeep");
				// The count never drops below 0, though the beep still plays at 0.
				if (itemNumberToBuy > 0) {
					itemNumberToBuy --;
				}
			}
			
			//This is the number display
			
			Vector2 tempNumberPos = new Vector2(100, 50);//force it to be 100 wide
			// Centres a 100-wide slot between the minus button's right edge and the plus button's
			// left edge: (244 + 70 + 50) / 2 - 100 / 2 = 132. With the base offset of 17, the
			// 60-wide bubble starts at mRect.x + 149.
			float fCenteredPosition = ((kLeftPlusPositionX + tempminusStart.x + fButtonWidth) / 2) - (tempNumberPos.x/2);
			
			titleStyle.normal.background = null;
			titleStyle.hover.background = null;
			titleStyle.active.background = null;
			
			if(bNotEnoughMoney)
				titleStyle.normal.textColor = Color.red;
			
			Rect amountRect = new Rect(17, -7, 60, 60);
			amountRect.x += mRect.x + fCenteredPosition;
			amountRect.y += kMinusPlusPosY;
			
			PlatformUtility.GUI_DrawTexture(amountRect, mrefStoreItem.itemAmountBubble);//draw background
			
			titleStyle.normal.textColor = CommonData.kBrown;
			titleStyle.alignment = TextAnchor.MiddleCenter;
			
			PlatformUtility.GUI_Label(amountRect, string.Format("{0}", itemNumberToBuy), titleStyle);
			
			//This is the plus button
			
			titleStyle.normal.background = GnomeShoppe.aStorePlusSignTexture;
			titleStyle.hover.background = GnomeShoppe.aStorePlusSignHighlightTexture;
			titleStyle.active.background = GnomeShoppe.aStorePlusSignHighlightTexture;
			
			minusRect = new Rect(mRect.x + kLeftPlusPositionX, kMinusPlusPosY, fButtonWidth, fButtonWidth);
			if (PlatformUtility.GUI_Button(minusRect, string.Empty, titleStyle))
			{
				// Plus is blocked only once the current total already exceeds the balance. With
				// balance 120 and cost 50, a count of 2 (100) still allows a press to 3 (150),
				// after which OnDraw shows the not-enough label.
				if (!bNotEnoughMoney)
				{
					AudioManager.Instance.PlayEffect ("MoneyCountBeep");
					itemNumberToBuy ++;
				}
			}
			
			
			//Gnomero cost meter
			
      Rect tempImageRect = new Rect(270 + 45, 11, 23, 23);


			tempImageRect.x += mRect.x;
			tempImageRect.y += kMinusPlusPosY;
			PlatformUtility.GUI_DrawTexture(tempImageRect, ResourceManager.Instance.EqualTexture);
			
      // Positioned relative to minusRect, which now holds the plus button: x = mRect.x + 244 + 50
      // + 110 = mRect.x + 404, and height = -20 + 50 = 30.
      Rect gnomeroRect = new Rect(110, 7, 75, -20);
			labelStyle.alignment = TextAnchor.MiddleLeft;
			labelStyle.normal.textColor = CommonData.kBrown;
			
			labelStyle.normal.background = null;
			gnomeroRect.y += minusRect.y;
			gnomeroRect.x += minusRect.x + minusRect.width;
			gnomeroRect.height += minusRect.height;
			
			PlatformUtility.GUI_Label(gnomeroRect, string.Format("{0}", iCost * itemNumberToBuy), labelStyle);
			
			const float kGnomeroIconSize = 32.0f;
			Vector2 kGnomeroIconMargins = new Vector2(-9, 0);
      
			// The currency icon sits 9 units left of the cost text and is 32 square, so its x is
			// mRect.x + 404 - 9 - 32 = mRect.x + 363.
			Rect rGnomeroIconLocalRect = new Rect(gnomeroRect.x + kGnomeroIconMargins.x - kGnomeroIconSize, 
			                                      gnomeroRect.y + kGnomeroIconMargins.y, 
			                                      kGnomeroIconSize,
			                                      kGnomeroIconSize);
			
			PlatformUtility.GUI_DrawTexture(rGnomeroIconLocalRect, ResourceManager.Instance.GnomeroTexture);
		}
	}
	
	void DrawBuyBtn(bool isWeaponOwned)
	{
		//Disable the button while nothing is selected
		if(isWeaponOwned && itemNumberToBuy <= 0)
		{
			GUI.enabled = false;
		}

		if (PlatformUtility.GUI_Button(buyButtonRect, tButtonConfirmText, StoreItemInfoLayer.ButtonStyle))
		{
			mrefParent.TriggerWeaponBuyEvent (itemNumberToBuy);
		}
		
		GUI.enabled = true;
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
}
