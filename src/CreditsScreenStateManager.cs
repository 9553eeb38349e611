using UnityEngine;

/// <summary>
/// Keeps the current state and the one before it. Both start at 0.
/// </summary>
public class CreditsScreenStateManager {
		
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
