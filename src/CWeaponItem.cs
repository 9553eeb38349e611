using UnityEngine;


internal class CWeaponItem
{
	private const string ktsDragDisabledOverlayTextureName = @"icondrag_disabled_overlay.png";
	private const string ktsDragHighlightOverlayTextureName = @"icondrag_highlight.png";
	private const string ktsTapDisabledOverlayTextureName = @"icontap_disabled_overlay.png";
	private const string ktsTapHighlightOverlayTextureName = @"icontap_highlight.png";
	

    TouchRegion mTouchRegion; //Touch Region object for this weapon widget
    Rect mOriginalPosition; //Rect of the widget on screen, provided in FLTUnit
    bool mIsBanned; //Tells whether the weapon is banned or not,

    bool mIsNonAerialLevelWeapon; //So that the weapon is not running on NonAerialLevel

    //Parameters for when the widget is showing a power up
    Rect mPowerUpCountRect; //The power up rect
    int mAvailableWeaponCount; //The update count
    public int mWeaponID; //Available weapon id
    public int mUpgradeLevel; //Wepon item's upgrade level, e
	Vector2 kTimerRectOffset = new Vector2(-15, -15);
	
   	public int mWidgetTouchBehaviour;//Depending upon the touch behaviour, the relevant spite will be applied,
	
	Rect mPlaceHolderImageRect;
	Rect mPlacementNotAllowedImageRect;
	
	Texture2D mPlaceHolderImage;
	Texture2D mPlacementNotAllowedImage;
		
	bool mIsItemSelected;
	
	string mtPlaceHolderImage = string.Empty;
	
	//Files to handle the cooling perioid
	float mfCoollingPeroidTimer; //cooling perioid after dropping the weapon item
	
	/*Timer variable*/
	float mTimerValue; //Value of the timer text can be changed by the client depends on his context.
	Rect mTimerRect; // Actual position of Timer rect
	Rect aTimerRect; // Actual position of Timer rect
	
	
	bool mIsRunning; //Weapon is running(not enabled for this)


	bool mAreIconsLoaded;//Check whether the PNG file has been sucessfully loaded
	bool mIsAllowedToBePlaced; //Tells whether the object is allowed to be placed on the screen
	
	
	//
	//State management
	//
	private enum E_SPRITE_STATE
	{
		E_STATE_IDLE = 0,
		E_STATE_PRESSED,
		E_STATE_DISABLED,
		E_STATE_DRAGGING,
		E_STATE_WAITFORMINITIALIZATION,
	}
	
	UIStateSprite mrefUISprite;
	UIStateSprite mrefUIHighlightSprite;
	UIStateSprite mrefUIDisabledSprite;
	UITextInstance mrefTimerText;
	UIStateSprite mrefNoIconUISprite;
	UIStateSprite mrefDragableIconUISprite;
	UITextInstance mComingSoonText;
	
	E_SPRITE_STATE meWeaponItemState = E_SPRITE_STATE.E_STATE_WAITFORMINITIALIZATION;

    float mfCounter;
    
	//
	// Constructor
	//
    public CWeaponItem( Rect aWidgetRect, Texture2D aOnNormalImage, Texture2D aOnPressedImage, Texture2D aOnDisabledImage, int aLayerID, TouchEventHandler aEventHandler, int  aButtonID)
    {
        mTouchRegion = new TouchRegion();
        mTouchRegion.InitTouchRegion(aOnNormalImage, aOnPressedImage, aOnDisabledImage, aWidgetRect, aLayerID, aEventHandler, aButtonID);

        mWeaponID = aButtonID;

        mOriginalPosition = aWidgetRect;

        // The widget starts enabled and visible, but its sprites do not exist until StartNewObject
        // runs.
        EnableAndShowItem();

        mAreIconsLoaded = false;
        mIsNonAerialLevelWeapon = false;
        meWeaponItemState = E_SPRITE_STATE.E_STATE_WAITFORMINITIALIZATION;
    }

    /// <summary>
    /// This unregisters the touch region from the touch event manager, so it no longer receives
    /// touch events.
    /// </summary>
    public void clearTouchRegion()
    {
        TouchEventManager.GetInstance().RemoveObserver(mTouchRegion);
    }

    //
    //To Across the objects
    //
    public void SetItemSelected(bool aIsItemSelected)
    {
        mIsItemSelected = aIsItemSelected;
    }


	//
	//Set and Get Upgrade level information of the weapon
	//
    public void SetWeaponUpgradeLevel( int aUpgradeLevel)
    {
        mUpgradeLevel = aUpgradeLevel;
    }

    public int GetWeaponUpgradeLevel()
    {
        return mUpgradeLevel;
    }


	//Status whether the weapon is runing or not.
    public bool IsRunning()
    {
        return mIsRunning;
    }

    public bool IsNonAerialLevelWeapon()
    {
        // This flag only applies on air levels; on any other level it always reads false.
        if (GameLogic.IsAirLevel)
            return mIsNonAerialLevelWeapon;
        return false;
    }

    public void SetNonAerialLevelWeapon(bool _isNonAerialLevelWeapon)
    {
        // On a non-air level the flag is forced to false, whatever value is passed in.
        if (GameLogic.IsAirLevel)
            mIsNonAerialLevelWeapon = _isNonAerialLevelWeapon;
        else
            mIsNonAerialLevelWeapon = false;
    }


    //
    // Set Running status
    //
    public void SetIsRunning(bool aIsRunning)
    {
        mIsRunning = aIsRunning;
    }


	
	//
	// Set the widget rect and based on the new rect, initialize other related rects
	//
	public void SetWidgetRect(Rect aWidgetRect)
	{
	    int offsetForDividedBackground = 6;
		mTouchRegion.mRect = aWidgetRect;
	    
		mPowerUpCountRect = aWidgetRect;
		// The power-up count is placed 20 units right of the widget and just below its vertical
		// middle. For a widget with y=0 and height=100, y = 0 + 50 + 6 - 15 = 41.
		mPowerUpCountRect.x = aWidgetRect.x + ( 20.0f );
		mPowerUpCountRect.y = aWidgetRect.y + (aWidgetRect.height / 2.0f) + offsetForDividedBackground - (15.0f);
		
		mTimerRect = aWidgetRect;
		// The timer rect is shifted 12 left and 15 up from the widget, so the countdown sits over
		// its top-left corner.
		mTimerRect.x = aWidgetRect.x - (12.0f);
		mTimerRect.y = aWidgetRect.y - (15.0f);
		
	}
	
	//
	//Set the rect with which the drag texture will be drawn
	//
	public void SetPlaceHolderImagePosition(Rect aPlaceHolderImageRect)
	{
		mPlaceHolderImageRect = aPlaceHolderImageRect;
		float halfWidth,halfHeight;
		halfWidth = aPlaceHolderImageRect.width / 2.0f;
		halfHeight = aPlaceHolderImageRect.height / 2.0f;
		// The marker rect is half the placeholder's size and centred on it. For a 100x80
		// placeholder at (0,0), the marker is 50x40 at (25,20).
		mPlacementNotAllowedImageRect.x = aPlaceHolderImageRect.x + halfWidth;
		mPlacementNotAllowedImageRect.y = aPlaceHolderImageRect.y + halfHeight;
		mPlacementNotAllowedImageRect.width = halfWidth;
		mPlacementNotAllowedImageRect.height = halfHeight;
		mPlacementNotAllowedImageRect.x = mPlacementNotAllowedImageRect.x - (mPlacementNotAllowedImageRect.width / 2.0f);
		mPlacementNotAllowedImageRect.y = mPlacementNotAllowedImageRect.y - (mPlacementNotAllowedImageRect.height / 2.0f);
	}
	
	//
	//Check whether the object will be placed on the gameplay area or on the main menu area
	//
	public void SetAllowedToBePlacedOnGamePlayArea(bool aIsAllowed)
	{
		mIsAllowedToBePlaced = aIsAllowed;
	}
	
	
	//
	//Get the actual rect of the widget
	//
    public Rect GetWidgetRect( )
    {
        return mTouchRegion.GetTouchRect();
    }

	//
	//Reset to the original position, that was provided in the constructor
	//
    public void ResetToOriginalPosition()
    {
        DebugLogger.DEBUG_INFO("Reset TO Original called");
        mTouchRegion.SetTouchRect(mOriginalPosition);
    }

	//
	// Check whether the iceons (celected, non select and disabled) are loaded or not
	//
    public bool AreIconsLoaded()
    {
        return mAreIconsLoaded;
    }

	//Set the corresponding texture to the widget when at the time of drag and drop
    public void SetTexture(Texture2D aOnNormalImage, Texture2D aOnPressedImage, Texture2D aOnDisabledImage)
    {
        if (aOnNormalImage != null)
        {
            mTouchRegion.SetTextures( aOnNormalImage, aOnPressedImage, aOnDisabledImage);
            mAreIconsLoaded = true;
        }
        else
        {
            mAreIconsLoaded = false;
        }
    }
    

	//Set the placeholder texture
	public void SetPlaceHolderImage(Texture2D aPlaceHolderImage)
	{
		mPlaceHolderImage = aPlaceHolderImage;
	}


	//Set the object as Visible
    public void Show()
    {
        // A banned weapon cannot be shown; a Show call hides it instead.
        if (IsBanned() == false)
        {
            mTouchRegion.Show();    
        }
        else
        {
            Hide();
        }
    }

	//Hide the weapon	
    public void Hide()
    {
        mTouchRegion.Hide();
    }

	//Enable the object for the corresponding event
    public void Enable()
    {
        DebugLogger.DEBUG_INFO("CWeaponItem Enabling");
        // A weapon that is banned or still running during its cooldown cannot be enabled; an
        // Enable call disables it instead.
        if (IsBanned() == false
			&& IsRunning() == false)
        {
            mTouchRegion.Enable();    
        }
        else
        {
            Disable();
        }
    }

	//Disable the obejct, so as to disable any events reaching this object
    public void Disable()
    {
		
        DebugLogger.DEBUG_INFO("CWeaponItem Disabling: "+ mTouchRegion.mWidgetID);
        mTouchRegion.Disable();
    }

    //Combined function to show and enable a weapon widget
    public void EnableAndShowItem()
    {
        Enable();
        Show();
    }

	//Same as above function for disabling, and hide the widget
    public void DisableAndHideItem()
    {
        Disable();
        Hide();
    }

	
	//
	//Tell whether the layred touch object is enabled or not
	//
    public bool IsEnabled()
    {
        return mTouchRegion.IsEnabled();
    }

	//Tells whether the weapn item is visible on the current screen or not
    public bool IsVisible()
    {
        return mTouchRegion.IsVisible();
    }

	//Tells whether the widget is banned on the screen or not
    public bool IsBanned()
    {
        return mIsBanned;
    }

	//When the weapon has used all powerups, hide
	//			the widget and disable it
    public void SetAsBannedItem()
    {
        mIsBanned = true;
        Hide();
        Disable();
    }

	//Widget is currently not banned
    public void SetAsNotBannedItem()
    {
        mIsBanned = false;
    }

	//Cooling period
    public void StartCollingDown()
    {
        // The cooldown length of 5 seconds must match the 5 used for the colour ramp in
        // SetCoolDownTimerStringValue.
        mfCoollingPeroidTimer = 5.0f;
    }

    public bool isInCollingPeriods()
    {
        return (mfCoollingPeroidTimer > 0.0f);
    }


	//Set the time string value, for the timer to be displayed
	public void SetTimerStringValue(float aTimerValue)
	{
		mTimerValue = aTimerValue;
		if(mrefTimerText != null)
		{
			if(mTimerValue > 0.0f)
			{
				mrefTimerText.color = Color.green;
				// The format "{0:0}" rounds to a whole number, so 2.6 is shown as "3".
				mrefTimerText.text = string.Format("{0:0}",aTimerValue);
			}
			else 
			{
				mrefTimerText.text = string.Empty;
			}
		}
	}

	public void SetCoolDownTimerStringValue()
	{
		if(mrefTimerText != null)
		{
			mrefTimerText.hidden = false;
			
			if(mfCoollingPeroidTimer > 0.0f)
			{
				// r goes from 0 at the start of the cooldown to 1 at its end. The colour therefore
				// fades from orange to yellow; for example, 2.5 seconds left gives r = 0.5.
				float r = (5 - mfCoollingPeroidTimer) / 5.0f;
				mrefTimerText.color = Color.Lerp(new Color(1, 0.3f, 0), Color.yellow, r);
				mrefTimerText.text = string.Format("{0:0}",mfCoollingPeroidTimer);
			}
			else 
			{
				mrefTimerText.text = string.Empty;
			}
		}
	}
	

			
/*	-----------------------------------------------------------------------------------------------------------------------------------*/	
      //MAIN UPATE LOOP
    public void OnUpdate()
    {
		// Per-frame sprite state machine. It does nothing until StartNewObject has created the
		// sprites and set the state to idle, so the sprite references below are only dereferenced
		// after that.
		switch (meWeaponItemState)
		{
			case E_SPRITE_STATE.E_STATE_IDLE:
			{
				// A hidden widget goes back to waiting for initialization and hides all of its
				// overlays. It leaves the sprites allocated, and StartNewObject returns early
				// unless ResetWeaponObject has run first.
				if(IsVisible()==false)
				{
					meWeaponItemState = E_SPRITE_STATE.E_STATE_WAITFORMINITIALIZATION;
					mrefUISprite.hidden = true;
					mrefUIDisabledSprite.hidden = true;
					mrefUIHighlightSprite.hidden = true;
					// Touch behaviour 1 is the drag variant. Only that variant creates the
					// placeholder and "no placement" sprites, so every access to them is guarded
					// by this check.
					if (mWidgetTouchBehaviour == 1)
					{
						mrefDragableIconUISprite.hidden = true;
						mrefNoIconUISprite.hidden = true;
					}
				}
				else if (IsEnabled() == false)
				{
						meWeaponItemState = E_SPRITE_STATE.E_STATE_DISABLED;
						mrefUIDisabledSprite.hidden = false;
						mrefUIHighlightSprite.hidden = true;
					if (mWidgetTouchBehaviour == 1)
					{	
						mrefNoIconUISprite.hidden = true;
						mrefDragableIconUISprite.hidden = true;
					}
				}
				else if(mIsItemSelected == true)
				{
					meWeaponItemState = E_SPRITE_STATE.E_STATE_PRESSED;
					mrefUIDisabledSprite.hidden = true;
					mrefUIHighlightSprite.hidden = false;
					if( mWidgetTouchBehaviour == 1)
					{
						Rect lActualRect = mTouchRegion.GetTouchRect();
						// The height is also converted with WidthOnScreen, so both dimensions use
						// the same screen scaling.
						lActualRect.width = PlatformUtility.WidthOnScreen(lActualRect.width);
						lActualRect.height = PlatformUtility.WidthOnScreen(lActualRect.height);
						// positionFromTopLeft takes fractions of the screen. y is divided by 1024
						// and x by 768, so a rect at x=384, y=512 maps to (0.5, 0.5).
						mrefDragableIconUISprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
						mrefNoIconUISprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
						mrefDragableIconUISprite.hidden = false;
						mrefNoIconUISprite.hidden = true;
					}
				}
			} break;
		
			case E_SPRITE_STATE.E_STATE_PRESSED:
			{
				if(mIsItemSelected == false)
				{
					meWeaponItemState = E_SPRITE_STATE.E_STATE_IDLE;
					mrefUIHighlightSprite.hidden = true;
					if (mWidgetTouchBehaviour == 1)
					{
						mrefNoIconUISprite.hidden = true;
						mrefDragableIconUISprite.hidden = true;
					}
				}
				else if (IsEnabled() == false)
                {
					meWeaponItemState = E_SPRITE_STATE.E_STATE_DISABLED;
					mrefUIDisabledSprite.hidden = false;
					mrefUIHighlightSprite.hidden = true;
					if (mWidgetTouchBehaviour == 1)
					{
						mrefNoIconUISprite.hidden = true;
						mrefDragableIconUISprite.hidden = true;
					}
					// The pressed-to-disabled path is the only one that pushes the state index
					// into the base sprite's state. It casts the enum to int, so the enum order
					// must match the sprite's state order.
					mrefUISprite.state = (int)meWeaponItemState;
					if (mWidgetTouchBehaviour == 1)
					{
						mrefNoIconUISprite.hidden = true;
						mrefDragableIconUISprite.hidden = true;
					}
				}
				else
                {
					if( this.mWidgetTouchBehaviour == 1)
					{
						mrefDragableIconUISprite.hidden = false;
						// While the item is dragged, the placeholder follows the rect set by
						// SetPlaceHolderImagePosition, not the widget rect.
						mrefDragableIconUISprite.positionFromTopLeft(this.mPlaceHolderImageRect.y/1024.0f,this.mPlaceHolderImageRect.x/768.0f);
					
						// The "no placement" marker is shown only while placement is not allowed,
						// at the centred half-size rect.
						if(this.mIsAllowedToBePlaced == false)
						{
							this.mrefNoIconUISprite.hidden = false;
							this.mrefNoIconUISprite.positionFromTopLeft(this.mPlacementNotAllowedImageRect.y/ 1024.0f,this.mPlacementNotAllowedImageRect.x/ 768.0f);
						}
						else
	                    {
	                        mrefNoIconUISprite.hidden = true;
		                }
					}
				}
			} break;
				
			case E_SPRITE_STATE.E_STATE_DISABLED:
			{
				if(IsEnabled())
				{
					meWeaponItemState = E_SPRITE_STATE.E_STATE_IDLE;
					mrefUIDisabledSprite.hidden = true;
					mrefUIHighlightSprite.hidden = true;
					if (mWidgetTouchBehaviour == 1)
					{
						mrefNoIconUISprite.hidden = true;
						mrefDragableIconUISprite.hidden = true;
					}
				}
			}break;
			default:
			{
			}break;
		}
		
        // This counter wraps every 2 seconds and does not drive anything else in this class.
        mfCounter -= Time.deltaTime;
        if( mfCounter <= 0)
        {
            mfCounter = 2.0f;
        }

        // The cooldown counts down by frame time. When it reaches zero it clears the timer text,
        // marks the weapon as not running and re-enables it. Enable still refuses if the weapon is
        // banned.
        if (mfCoollingPeroidTimer > 0.0f)
        {
            mfCoollingPeroidTimer -= Time.deltaTime;
            if (mfCoollingPeroidTimer <= 0.0f)
            {
                mfCoollingPeroidTimer = 0.0f;
                // This assumes the timer text exists, that is, StartNewObject has run, whenever a
                // cooldown is active.
                mrefTimerText.text = string.Empty;
                SetIsRunning(false);
                if (GameLogic.sGameLogic != null)
                {
                    // Re-enabling is skipped while the gnome is dead, so the weapon stays disabled
                    // after a cooldown that ends at death.
                    if (GameLogic.sGnomeController.IsDead() == false)
                        Enable();
                
                }
            }
        }
    }
    
    private Rect rDisabledRect
    {
        get
        {
            // The disabled rect is computed from the touch rect the first time it is read and then
            // cached, so later moves of the touch rect do not change it.
            if ( !bDisableRectSet )
            {
                bDisableRectSet = true;
                _rDisabledRect = mTouchRegion.GetTouchRect();
                _rDisabledRect.y += 10.0f;
                _rDisabledRect.height   -= 10.0f;
            }
            return _rDisabledRect;
        }
    }
    
    
    
    private bool bDisableRectSet = false;
    private Rect _rDisabledRect;
    
    
    /// <summary>
    /// Destroys every sprite and text this item created and returns to waiting for initialization,
    /// so StartNewObject can build them again. It disables the item first.
    /// </summary>
    public void ResetWeaponObject()
    {
		
        Disable();
		
		if(mrefUISprite != null)
		{
			mrefUISprite.destroy();
			mrefUISprite = null;
		}

		if(mrefUIHighlightSprite != null)
		{
			mrefUIHighlightSprite.destroy();
			mrefUIHighlightSprite = null;
		}
		
		if(mrefUIDisabledSprite != null)
		{
			mrefUIDisabledSprite.destroy();
			mrefUIDisabledSprite = null;
		}
		
		if(mrefTimerText != null)
		{
			mrefTimerText.destroy();
			mrefTimerText = null;
		}
		
		if(mrefNoIconUISprite != null)
		{
			mrefNoIconUISprite.destroy();
			mrefNoIconUISprite = null;
		}
		
		if(mrefDragableIconUISprite != null)
		{
			mrefDragableIconUISprite.destroy();
			mrefDragableIconUISprite = null;
		}
		
		if(mComingSoonText != null)
		{
			mComingSoonText.destroy();
			mComingSoonText = null;
		}
		
		meWeaponItemState = E_SPRITE_STATE.E_STATE_WAITFORMINITIALIZATION;
		

    }



	public void StartNewObject(WeaponsManager _manager, string _onIdle, string _placeHolder)
	{
		// This method only runs from the waiting state, so calling it twice does not create
		// duplicate sprites.
		if(meWeaponItemState != E_SPRITE_STATE.E_STATE_WAITFORMINITIALIZATION)
			return;
		
		this.mtPlaceHolderImage = _placeHolder;
		
		mrefUISprite = UIStateSprite.create(_manager.uiImageAtlasManager, _onIdle, 0, 0, 0);
		// The drag and tap variants use different highlight and disabled overlay textures.
		mrefUIHighlightSprite = UIStateSprite.create(_manager.uiImageAtlasManager, (mWidgetTouchBehaviour == 1) ? ktsDragHighlightOverlayTextureName : ktsTapHighlightOverlayTextureName, 0, 0, -1);
		mrefUIDisabledSprite = UIStateSprite.create(_manager.uiImageAtlasManager, (mWidgetTouchBehaviour == 1) ? ktsDragDisabledOverlayTextureName : ktsTapDisabledOverlayTextureName, 0, 0, -1);
		
		Rect lActualRect = mTouchRegion.GetTouchRect();
		lActualRect.width = PlatformUtility.WidthOnScreen(lActualRect.width);
		lActualRect.height = PlatformUtility.WidthOnScreen(lActualRect.height);
		
		mrefUISprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
		UIStateSprite ledAux = mrefUIDisabledSprite;
		// The base sprite is scaled so its drawn size matches the touch rect. The highlight and
		// disabled overlays then copy that scale so they cover it exactly.
		mrefUISprite.scale = new Vector3(mrefUISprite.scale.x * lActualRect.width / mrefUISprite.width, mrefUISprite.scale.y * lActualRect.height / mrefUISprite.height, mrefUISprite.scale.z);
		mrefUIHighlightSprite.scale = ledAux.scale = mrefUISprite.scale;
		mrefUIDisabledSprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
		mrefUIHighlightSprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
		// The disabled overlay is tinted black.
		mrefUIDisabledSprite.color = Color.black;
		
		if( mWidgetTouchBehaviour == 1)
		{
			mrefDragableIconUISprite = UIStateSprite.create(_manager.uiWeaponAtlasmanager, _placeHolder, 0, 0, 1);
			mrefNoIconUISprite = UIStateSprite.create(_manager.uiWeaponAtlasmanager, "grid_no.png", 0, 0, 0);
			
			mrefNoIconUISprite.scale = mrefUISprite.scale;
			mrefDragableIconUISprite.scale = mrefUISprite.scale;
			
			mrefNoIconUISprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
			mrefDragableIconUISprite.positionFromTopLeft(lActualRect.y / 1024.0f,lActualRect.x / 768.0f);
		}
		
		mrefUISprite.hidden = false;
		mrefUIDisabledSprite.hidden = true;
		mrefUIHighlightSprite.hidden = true;
		
		if( mWidgetTouchBehaviour == 1)
		{
			mrefNoIconUISprite.hidden = true;
			mrefDragableIconUISprite.hidden = true;
		}
		
		mrefTimerText = _manager.TextManager.addTextInstance("",0,0,.75f,-2,Color.green);
		// The timer text is centred horizontally on the timer rect, using the text's own width,
		// and placed at the rect's vertical middle.
		mrefTimerText.positionFromTopLeft((mTimerRect.y + mTimerRect.height / 2.0f) / 1024.0f, (mTimerRect.x + mTimerRect.width / 2.0f - mrefTimerText.width / 2.0f) / 768.0f);
		// Any timer value set before the sprites existed is applied here.
		SetTimerStringValue(mTimerValue);
		
		meWeaponItemState = E_SPRITE_STATE.E_STATE_IDLE;
		
            // The item ends initialization disabled, so the state machine moves from idle to
            // disabled on the next update until the item is enabled.
            Disable();
	}
	
}
