/*
 * Routes touch input to registered widgets. Update must be called by outside code each frame,
 * since the class has no base type; it reads Unity's touches, flips their y into top-left screen
 * coordinates and dispatches them by phase. A new touch is bound to the topmost enabled, visible,
 * unbound widget under it, stored in a dictionary keyed by finger id, and later move and end
 * phases go to that same widget. Each widget's mTouchIndex marks which finger holds it, with -1
 * meaning free, and all bindings are dropped once no finger is down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TouchEventManager
{
    //--------------------------------------------------------------------------
    // Private member variables

    private Dictionary<int, Widget> mArrayOfCurrentFocussedWidget = new Dictionary<int,Widget>();
    // this is the maximum number of possible touches in 
    // order to track multiple times.
    private const int kMAX_NUMBER_OF_POSSIBLE_TOUCHES = 5;
    private int mMouseTouchCountOnPC = 0;
    private Vector2 mTouchPosition;
	
    // hold the list of widgets
    private ArrayList mObserverList;
    // hold the list of possible target list
    private ArrayList mPossibleTargetWidgets; 

	// singleton
	static TouchEventManager mInstance = null;

    /// <summary>
    /// Set while any finger is down, so that the frame after the last finger lifts clears all
    /// bindings once instead of every frame.
    /// </summary>
    private bool bTouchesHappens = false;
    //--------------------------------------------------------------------------
    // Private member functions

    private TouchEventManager()
    {
        mTouchPosition = new Vector2(0.0f, 0.0f);
    }

    private void Start()
    {
    }

    //--------------------------------------------------------------------------
    // Public member functions
    public void Update()
    {
        HandleMouseOrTouch();
    }

    // for debug porpuse
    public void NullOp()
    {
    }

    /// <summary>
    /// Drops the lists and the shared instance; a later GetInstance call builds a fresh manager
    /// with no observers, so widgets must register again.
    /// </summary>
    public void OnDestory()
    {
        mPossibleTargetWidgets = null;
        mObserverList = null;
        mArrayOfCurrentFocussedWidget = null;

        mInstance = null;
    }
    // static singleton retrieval
	static public TouchEventManager GetInstance()
    {
        if( mInstance == null)
		{
            // The constructor leaves the observer and target lists unset, so an instance is usable
            // only when it is created here; multitouch is switched on at the same time.
            mInstance = new TouchEventManager();

            mInstance.mPossibleTargetWidgets = new ArrayList();
            mInstance.mObserverList = new ArrayList();
            mInstance.mArrayOfCurrentFocussedWidget = new Dictionary<int, Widget>();

            Input.multiTouchEnabled = true;
        }
		
		return mInstance;
    }

	public void OnDisable() {
		DebugLogger.DEBUG_INFO("Logger on OnDisable");
	}
    // destroy TouchEventManager
	static public void UnInstanceTouchEventManager()
    {
		// Unlike OnDestory, this leaves the old instance's lists in place and only clears the
		// shared reference.
		mInstance = null;
    }

    // add a widget into the observer list.
    private bool CheckIfWidgetIsAlreadyAdded(Widget aTouchRegion)
    {
        // Duplicates are judged by mWidgetID, not by reference.
        for (int i = 0; i < mObserverList.Count; i++)
        {
            if (((Widget)mObserverList[i]).mWidgetID == aTouchRegion.mWidgetID)
            {
                return true;
            }
        }

        return false;
    }
	public void AddObserver (Widget aTouchRegion) {
        if (CheckIfWidgetIsAlreadyAdded(aTouchRegion))
        {
            return;
        }
        
        // Registration starts the widget free of any finger so that the next press can choose it.
        aTouchRegion.mTouchIndex = -1;

        mObserverList.Add(aTouchRegion);
	}

    // remove Widget
    public void RemoveObserver(Widget aTouchRegion)
    {
        // The widget is left free even if it was still bound to a finger; its entry in the finger
        // dictionary is not removed here.
        aTouchRegion.mTouchIndex = -1;

        mObserverList.Remove(aTouchRegion);
    }

    public void RemoveAllObserver()
    {
        foreach (Widget widget in mObserverList)
        {
            widget.mTouchIndex = -1;
        }

        mObserverList.Clear();
    }

    /// <summary>
    /// Frees every widget without unregistering it; HandleMouseOrTouch calls this when the last
    /// finger lifts.
    /// </summary>
    public void ResetAllObservers()
    {
        foreach (Widget widget in mObserverList)
        {
            widget.mTouchIndex = -1;
        }
    }

    void ProcessTouch(Touch aTouch)
    {
        mTouchPosition = aTouch.position;
        // Unity reports touch y from the bottom of the screen while widget rects are measured from
        // the top; with a real screen height of 1920, a touch at y 100 becomes 1820.
        mTouchPosition.y = PlatformUtility.GetRealScreenHeight() - mTouchPosition.y;
        // Stationary and Canceled phases fall through the switch, so a finger held still sends no
        // hold event and a canceled touch sends no release.
        switch (aTouch.phase)
        {
            case TouchPhase.Began:
                OnTouchPressed(mTouchPosition, aTouch.fingerId);

                break;
            case TouchPhase.Moved:
                OnTouchHoldAndOrMove(mTouchPosition, aTouch.fingerId);

                break;
            case TouchPhase.Ended:
                OnTouchReleased(mTouchPosition, aTouch.fingerId);

                break;
        }
    }

    // handle either a mouse event or the regular touch event
    private void HandleMouseOrTouch()
    {
        if (Input.touchCount <= 0)
        {
            // Runs once after the last finger lifts: frees every widget and forgets all finger
            // bindings, including any left behind by canceled touches.
            if (bTouchesHappens == true)
            {
                ResetAllObservers();
                mArrayOfCurrentFocussedWidget.Clear();
                bTouchesHappens = false;
            }
            return;
        }

        bTouchesHappens = true;
        // Without a GameLogic instance only the first touch is handled; otherwise every active
        // touch is processed in Unity's order.
        if( GameLogic.sGameLogic == null)
        {
            ProcessTouch(Input.GetTouch(0));
            return;
        }

        foreach (Touch t in Input.touches)
        {
            ProcessTouch(t);
        }
    }

    private void OnTouchPressed(Vector2 aTouchPosition, int aTouchFingerIndex)
    {
        // The search writes the chosen widget into the dictionary under this finger id, so the
        // lookup below finds it.
        bool bAssigned = FindCurrentFocussedWidget(aTouchPosition, aTouchFingerIndex);
        if (bAssigned == true)
        {
            if( mArrayOfCurrentFocussedWidget == null)
            {
                DebugLogger.DEBUG_INFO("Something wrong here");
                return;
            }
            if ( mArrayOfCurrentFocussedWidget.ContainsKey( aTouchFingerIndex) )
            {
                // Binding the widget to this finger hides it from later searches until it is
                // released or reset.
                mArrayOfCurrentFocussedWidget[aTouchFingerIndex].mTouchIndex = aTouchFingerIndex;
                mArrayOfCurrentFocussedWidget[aTouchFingerIndex].OnTouchPressed(aTouchPosition);
            }
        }
        
    }

	private void OnTouchHoldAndOrMove(Vector2 aTouchPosition, int aTouchFingerIndex)
    {
        if (mArrayOfCurrentFocussedWidget == null)
        {
            DebugLogger.DEBUG_INFO("Something wrong here");
            return;
        }
        // The bound widget keeps receiving moves even after the finger leaves its rectangle.
        if (mArrayOfCurrentFocussedWidget.ContainsKey(aTouchFingerIndex) )
        {
            mArrayOfCurrentFocussedWidget[aTouchFingerIndex].OnTouchHold(aTouchPosition);
        }
	}

    private void OnTouchReleased(Vector2 aTouchPosition, int aTouchFingerIndex)
    {
        if (mArrayOfCurrentFocussedWidget == null)
        {
            DebugLogger.DEBUG_INFO("Something wrong here");
            return;
        }
        if (mArrayOfCurrentFocussedWidget.ContainsKey(aTouchFingerIndex) )
        {
            mArrayOfCurrentFocussedWidget[aTouchFingerIndex].OnTouchReleased(aTouchPosition);
            // Only the widget is freed here; the dictionary entry stays until this finger's next
            // press misses or until all fingers lift.
            mArrayOfCurrentFocussedWidget[aTouchFingerIndex].mTouchIndex = -1;
        }
    }

    /// <summary>
    /// Returns the highest mLayerID among enabled, visible observers, or -1 when there are none.
    /// </summary>
    public int GetTopLayerId()
    {
        ArrayList arrayOfAllFindWidgets = new ArrayList();
        for (int i = 0; i < mObserverList.Count; i++)
        {
            Widget widget = mObserverList[i] as Widget;

            if( widget.IsEnabled() && widget.IsVisible())
            {
                arrayOfAllFindWidgets.Add(widget);
            }
        }

        int topLayerID = -1;
        for( int i = 0; i < arrayOfAllFindWidgets.Count; i++)
        {
            Widget widget = arrayOfAllFindWidgets[i] as Widget;
            if (topLayerID < widget.mLayerID)
            {
                topLayerID = widget.mLayerID;
            }
        }
        arrayOfAllFindWidgets.Clear();

        return topLayerID;
    }

    public bool IsLayerTheTopMost(int layer)
    {
        ArrayList arrayOfAllFindWidgets = new ArrayList();
        for (int i = 0; i < mObserverList.Count; i++)
        {
            Widget widget = mObserverList[i] as Widget;

            if (widget.IsEnabled() && widget.IsVisible())
            {
                arrayOfAllFindWidgets.Add(widget);
            }
        }

        int topLayerID = -1;
        for (int i = 0; i < arrayOfAllFindWidgets.Count; i++)
        {
            Widget widget = arrayOfAllFindWidgets[i] as Widget;
            if (topLayerID < widget.mLayerID)
            {
                topLayerID = widget.mLayerID;
            }
        }
        arrayOfAllFindWidgets.Clear();

        // Uses the same top-layer scan as GetTopLayerId; a layer that ties or beats the top
        // counts, so with no enabled visible observers every layer from -1 up returns true.
        return (layer >= topLayerID);
    }

    public void DebugLogAllObservers()
    {
        for (int i = 0; i < mObserverList.Count; i++)
        {
            Widget widget = mObserverList[i] as Widget;
            // Lists only widgets that are free, enabled and visible, together with their index in
            // the observer list.
            if (widget.mTouchIndex == -1 && widget.IsEnabled() && widget.IsVisible())
            {
                DebugLogger.DEBUG_INFO("Item [" + i + "]:" + mObserverList[i].GetType().ToString() + " - layerid: " + widget.mLayerID);
            }
        }
    }
    // search the focussed widget and remove and recently focussed widget.
	private bool FindCurrentFocussedWidget (Vector2 aTouchPosition, int aTouchFingerIndex)
    {
        // Returns true when some free, enabled, visible observer contains the point, after storing
        // the one on the highest layer for this finger.
        bool returnValue = false;
        if (mObserverList == null)
        {
            return false;
        }

        for (int i = 0; i < mObserverList.Count; i++)
        {
            Widget tmpMouseRegion = mObserverList[i] as Widget;

            Vector2 pt = aTouchPosition;
            // A widget already held by another finger is skipped, so one widget never follows two
            // fingers.
            if( tmpMouseRegion.mTouchIndex == -1)
            if (tmpMouseRegion.IsEnabled() && tmpMouseRegion.IsVisible())
            {
                // The hit test uses the rect as mapped by PlatformUtility, not mRect as stored.
                if (PlatformUtility.GetPlatformRect(tmpMouseRegion.mRect).Contains(pt) == true)
                {
                    mPossibleTargetWidgets.Add(tmpMouseRegion);
                }
            }
        }

        int currentLayerInUsed = -1;
        for (int i = 0; i < mPossibleTargetWidgets.Count; i++)
        {
            Widget tmpMouseRegion = mPossibleTargetWidgets[i] as Widget;

            // Strictly greater keeps the earliest widget on a tied layer: candidates on layers 1,
            // 3 and 3 pick the first layer-3 one in observer order.
            if (currentLayerInUsed < tmpMouseRegion.mLayerID)
            {
                currentLayerInUsed = tmpMouseRegion.mLayerID;

                mArrayOfCurrentFocussedWidget[aTouchFingerIndex] = tmpMouseRegion;

                returnValue = true;
            }
        }

        // The candidate list is scratch space shared across calls and must be empty before the
        // next search.
        mPossibleTargetWidgets.Clear();

        // cleanup process to remove obsolete data
        if (returnValue == false)
        {
            // A press on empty space clears any binding this finger id kept from an earlier touch.
            mArrayOfCurrentFocussedWidget.Remove(aTouchFingerIndex);
        }
		return returnValue;
	}
}
