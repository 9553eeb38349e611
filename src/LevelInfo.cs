using UnityEngine;
using System.Collections.Generic;

// class is here to support data information, no functionality is involved
public class LevelInfo {

	public string levelName; 			// level name
	private bool bLevelFormalNameInitialized = false;
	private string _levelFormalName = string.Empty;		// formal level name (localized)
	
	private RESOURCE_IDS elevelFormalNameId;
	
	public IList<EnvironmentInfo> environments;			// reference to level's all environments


	public LevelInfo(string _levelName, 
	                 RESOURCE_IDS _levelFormalNameId,
	                 IList<EnvironmentInfo> _environments)
	{
		levelName = _levelName;

		elevelFormalNameId = _levelFormalNameId;
		bLevelFormalNameInitialized = false;
		_levelFormalName = string.Empty;

		environments = _environments;
	}

	/// <summary>
	/// Resolved on first read and cached like the environment formal name.
	/// </summary>
	public string levelFormalName {
		get {
			if(!bLevelFormalNameInitialized) {
				_levelFormalName	= ResourceManager.Instance.GetString(elevelFormalNameId);
				bLevelFormalNameInitialized = true;
			}

			return _levelFormalName;
		}
	}

}//end LevelInfo
