/*
 * Thrown for out-of-range level or environment IDs; it logs its reason when constructed.
 */
using System;

public class LevelDataException : Exception
{
	private string reason = string.Empty;

	public LevelDataException(string _reason)
	{
		reason = _reason;
		DebugLogger.DEBUG_INFO("Exception Reason: " + _reason);
	}

}//end LevelDataException
