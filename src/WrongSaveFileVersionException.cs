using System;

/// <summary>
/// Thrown by AutoSaveManager.ReadData when the save file's version is older than it can read.
/// </summary>
public class WrongSaveFileVersionException : Exception
{
}
