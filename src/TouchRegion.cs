/*
 * Makes a rectangle on screen respond to touches as a button. InitTouchRegion stores the textures,
 * rect, layer and button id, registers the region with TouchEventManager and enables it. The
 * manager then calls the press, hold and release overrides. While the region is enabled, each of
 * these records a state and passes it, with mButtonID and the position, to mTouchEventHandler.
 * DrawButton picks the texture that matches the recorded state.
 */
using UnityEngine;

// the class for the button associated with touch/press.

public class TouchRegion : Widget
{
    /// <summary>
    /// Touch states as a handler receives them. From STATE_TOUCH_START on they take the values of
    /// E_TOUCHREGION_EVENT_STATES: START = IDLE (1), CONT = PRESSED (2), DRAGGING = HOLD (3),
    /// END = RELEASED (4).
    /// </summary>
    public enum ETouchStates
    {
        STATE_IDLE,
        STATE_TOUCH_START,
        STATE_TOUCH_CONT,
        STATE_TOUCH_DRAGGING,
        STATE_TOUCH_END,
    }

    /// <summary>
    /// Holds E_TOUCHREGION_EVENT_STATES values as an int; it stays zero until a touch event or
    /// SetState sets it.
    /// </summary>
    private int mState;

    // current implementation will assume 4 different images to represent different state
    public Texture2D mOnIdleImage;
    public Texture2D mOnPressedImage;
    public Texture2D mOnHoldImage;
    public Texture2D mOnDisabledImage;

    /// <summary>
    /// Passed to every handler call so that one handler can tell several buttons apart.
    /// </summary>
    public int mButtonID;

    public event TouchEventHandler mTouchEventHandler;
	
	public TouchRegion()
	{
	}

    // API

    public void InitTouchRegion( Texture2D aOnIdleImage,
                                Texture2D aOnPressedImage,
                                Texture2D aOnDisabledImage,
		                        Rect aButtonRect,
                                int aLayerID,
		                        TouchEventHandler aEventHandler,
                                int aButtonID)
    {
        // A new delegate is added on each call, so initialising twice makes every touch event
        // reach the handler twice.
        mTouchEventHandler += new TouchEventHandler(aEventHandler.Invoke);
     
		mButtonID = aButtonID;
        mOnIdleImage = aOnIdleImage;
        mOnPressedImage = aOnPressedImage;
        // The hold texture is set to the pressed texture here; no separate hold image is taken.
        mOnHoldImage = aOnPressedImage;
        mOnDisabledImage = aOnDisabledImage;
        mRect = aButtonRect;
        mLayerID = aLayerID;

        // Registration frees the region from any finger, and EnableAndShow then makes it eligible
        // for the manager's hit search.
        TouchEventManager.GetInstance().AddObserver(this);
        EnableAndShow();
    }

    /// <summary>
    /// Changes only the idle, pressed and disabled textures; the hold texture keeps whatever value
    /// it had.
    /// </summary>
    public void SetTextures(Texture2D aOnIdleImage, Texture2D aOnPressedImage, Texture2D aOnDisabledImage)
    {
        mOnIdleImage = aOnIdleImage;
        mOnPressedImage = aOnPressedImage;
        mOnDisabledImage = aOnDisabledImage;
    }

    public void SetTouchRect(Rect aRect)
    {
        mRect = aRect;
    }

    public Rect GetTouchRect()
    {
        return mRect;
    }

    public void SetState(int aState)
    {
        mState = aState;
    }

    public int GetState()
    {
        return mState;
    }

    public override void OnTouchPressed(Vector2 aTouchPosition)
    {
        // A disabled region neither changes state nor calls the handler.
        if (IsEnabled())
        {
            SetState((int)E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_PRESSED);
            mTouchEventHandler(mState, mButtonID, aTouchPosition);
        }
    }

    public override void OnTouchHold(Vector2 aTouchPosition)
    {
        if (IsEnabled())
        {
            SetState((int)E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_HOLD);
            mTouchEventHandler(mState, mButtonID, aTouchPosition);
        }
    }

    public override void OnTouchReleased(Vector2 aTouchPosition)
    {
        if (IsEnabled())
        {
            SetState((int)E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_RELEASED);
            // The handler sees the released state, then the region goes back to idle so the next
            // draw shows the idle texture.
            mTouchEventHandler(mState, mButtonID, aTouchPosition);
            SetState((int)E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_IDLE);
        }
    }

    private void DrawButton()
    {
        Texture2D buttonImage = mOnIdleImage;

        // When the region is disabled its state is ignored and the disabled texture is drawn.
        if (IsEnabled())
        { 
            // select the approppriate image
            E_TOUCHREGION_EVENT_STATES state = (E_TOUCHREGION_EVENT_STATES)mState;
            // Any state other than idle, pressed and hold, including the initial zero and
            // released, keeps the idle texture.
            switch (state)
            {
                case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_IDLE:
                    buttonImage = mOnIdleImage;
                    break;
                case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_PRESSED:
                    buttonImage = mOnPressedImage;
                    break;
                case E_TOUCHREGION_EVENT_STATES.E_TOUCHREGION_HOLD:
                    buttonImage = mOnHoldImage;
                    break;
            }
        }
        else
        {
            buttonImage = mOnDisabledImage;
        }

        PlatformUtility.GUI_DrawTexture(mRect, buttonImage, UnityEngine.ScaleMode.ScaleToFit);
    }

}
