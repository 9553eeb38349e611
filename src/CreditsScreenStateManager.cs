using UnityEngine;

/// <summary>
/// Keeps the current state and the one before it. Both start at 0.
/// </summary>
public class CreditsScreenStateManager {
		
	/// <summary>
	/// The credits steps, in the order CreditsScreenController runs them. They start at 1, so the
	/// initial state 0 is none of them.
	/// </summary>
	public enum E_CREDITS_SCREEN_STATES
	{
		DROP_CURTAINS = 1,
		PROCESS_DROP_CURTAINS,
		SHOW_CROWD,
		PROCESS_SLIDE_OPEN_CURTAINS,
		FADE_IN_IMAGE_SLIDES,
		STOP_CREDITS_ANIMATION,
	}

	private int mState;
	private int mPreviousSate;
	
	public CreditsScreenStateManager () {
		
	}
	
	public void SetNextState( int aNextState)
	{
		// The previous state is overwritten even when the next state equals the current one.
		mPreviousSate = mState;
		mState = aNextState;
	}
	
	public int GetPreviousState()
	{
		return mPreviousSate;
	}
	
	public int GetCurrentState()
	{
		return mState;
	}
}
