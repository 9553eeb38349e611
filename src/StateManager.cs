/*
 * Keeps one shared integer UI state and the state before it, reachable through a lazily created
 * single instance. SetNextState raises HandleBeforeStateChange while the old state is still
 * current. It then shifts current into previous, stores the new value, zeroes mfStateTimer and
 * raises HandleStateChanged. Both events send a null sender and empty arguments, so listeners read
 * the states back through the getters.
 */
using System;

public class StateManager
{
	private int mState;

    private int mPreviousSate;

	static private StateManager mInstance;

	// use this in here to do some of the manager code thingy.
	public float mfStateTimer;

	public event EventHandler HandleBeforeStateChange;
	public event EventHandler HandleStateChanged;

	private StateManager()
	{
	}

	static public StateManager GetInstance()
	{
		if( mInstance == null )
		{
			mInstance = new StateManager();
		}

		return mInstance;
	}

	// get current state
	public int GetCurrentState()
	{
		return mState;
	}

	// set next state
	public void SetNextState(int aNextState)
	{
        if (HandleBeforeStateChange != null)
        {
            HandleBeforeStateChange(null, new EventArgs());
        }

		DebugLogger.DEBUG_INFO("Setting Next State: (" + ((E_UI_STATES)mState) + "(previous: (" + ((E_UI_STATES)mPreviousSate)+ "))) to (" + ((E_UI_STATES)aNextState) + ")");

        if (aNextState == (int)E_UI_STATES.E_STATE_MAIN_MENU_SCREEN)
        {
            DebugLogger.DEBUG_INFO("Next state is main menu");
        }

        mPreviousSate = mState;
		mState = aNextState;
		mfStateTimer = 0;

        if (HandleStateChanged != null)
        {
            HandleStateChanged(null, new EventArgs());
        }
        
    }

    public int GetPreviousState()
    {
        return mPreviousSate;
    }
}
