using System;
using UnityEngine;

/////////////////////////////////////////////////////////////////////
/*
 * @Summary   CustomEventArgs class
 */
////////////////////////////////////////////////////////////////////
public class EnvironmentTouchEventArgs : System.EventArgs
{
    /// <summary> Level selected. </summary>
    public int miSelectedLevel = -1;
    
    /// <summary> Env selected. </summary>
    public int miSelectedEnv = -1;
	  
	/// <summary> Constructs instance of this class. </summary>
    public EnvironmentTouchEventArgs( int _level, int _env )
    {
		// The only constructor always overwrites the -1 defaults, so callers must pass level and
		// environment explicitly.
		miSelectedLevel = _level;
        miSelectedEnv = _env;
    }
}
