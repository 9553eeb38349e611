using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelMetaData {

	public const int ENVIRONMENT_FILE_HEADER_LENGTH = 16;
	public const int ENVIRONMENT_FILE_SPAWNPOINT_LENGTH = 3;
	public const int ENVIRONMENT_FILE_LADYBUGSPAWNDATA_SIZE = 6;
	public const int AMAZON_LEVEL_ID = 9;

	/// <summary>
	/// Fixed table of levels; the list position is the level id used by every lookup below, so
	/// reordering entries changes mission indices and leaderboard mapping.
	/// </summary>
	public static readonly IList<LevelInfo> levelsMeta  = new System.Collections.ObjectModel.ReadOnlyCollection<LevelInfo>(new LevelInfo[]{
						// Env 1 -----------------------		
							 	new   LevelInfo("EnglishCountry",
						                 RESOURCE_IDS.IDS_BUMPKINPATCH_GARDENS,
						                 new System.Collections.ObjectModel.ReadOnlyCollection<EnvironmentInfo>(new EnvironmentInfo[]{
						               	  //DO NOT CHANGE - Built-in environment
										  new EnvironmentInfo("English_Ground", 
												      RESOURCE_IDS.IDS_BUMPKINPATCH_GARDENS,
												      RESOURCE_IDS.IDS_PERMINANT_MISSION02,
												                      "LevelData/English_Ground",
								                       				  "Assets/LEVELS/English_Ground.fbx",
												                      string.Empty,
										              				  "BG",
												                      new Vector2Int(13, 12),
												                      "26_14",
											                          50,
											                          3,
											                          1,
											                          30,	// right bound although we got only 26 columns
										               				  10,
											                          "1_1_30_20",
												                      "Assets/Resources/Textures/Environment/English_Ground_LM.pvr",
												                      new Color((float)(0x64)/255.0f, (float)(0x64)/255.0f, (float)(0x64)/255.0f))
									                    //end DO NOT CHANGE - Built-in environment

						                   
						                         })),

						// Env 2 -----------------------	Islands		
						              			new   LevelInfo("EnglishCountry2",
					                 			RESOURCE_IDS.IDS_BUMPKINPATCH_AERIAL_VIEW,
						                 new System.Collections.ObjectModel.ReadOnlyCollection<EnvironmentInfo>(new EnvironmentInfo[]{
						               	  //DO NOT CHANGE - Built-in environment										 
										  new EnvironmentInfo("English_Air", 
						              	                      RESOURCE_IDS.IDS_BUMPKINPATCH_AERIAL_VIEW,
						              	                      RESOURCE_IDS.IDS_PERMINANT_MISSION02,
												                      "LevelData/English_Aerial",
								       							      "Assets/LEVELS/English_Aerial.fbx",
												                      string.Empty,
												                      "English_Air_BG",
												                      new Vector2Int(13, 12),
												                      "26_14",
											                          50,
											                          3,
											                          1,
											                          30,	// right bound although we got only 26 columns
										               				  10,
											                          "1_1_30_20",
												                      "Assets/Resources/Textures/Environment/English_Aerial_LM.pvr",
												                      new Color((float)(0x64)/255.0f, (float)(0x64)/255.0f, (float)(0x64)/255.0f))
									                    //end DO NOT CHANGE - Built-in environment
						                         })),

						// Env 3 -----------------------		
						              			new   LevelInfo("MadagascarIsland",
													 RESOURCE_IDS.IDS_TARPIT_EXCAVATION,
						                 new System.Collections.ObjectModel.ReadOnlyCollection<EnvironmentInfo>(new EnvironmentInfo[]{
						             	  //DO NOT CHANGE - Built-in environment
										  new EnvironmentInfo("Madagascar_Underground", 
						              	                      RESOURCE_IDS.IDS_TARPIT_EXCAVATION,
												              RESOURCE_IDS.IDS_PERMINANT_MISSION03,
												                      "LevelData/Madagascar_Underground",
		                       										  "Assets/LEVELS/Madagascar_Underground.fbx",
												                      string.Empty,
		              														  "underground_bg",
												                      new Vector2Int(13, 10),
												                      "33_13",
											                          50,
											                          3,
											                          1,
											                          30,	// right bound although we got only 26 columns
						                     						  22,
											                          "1_1_30_20",
												                      "Assets/Resources/Textures/Environment/Madagascar_Underground_LM.pvr",
												                      new Color((float)(0xFF)/255.0f, (float)(0xFF)/255.0f, (float)(0xFF)/255.0f))
									                    //end DO NOT CHANGE - Built-in environment
						                    })), 

						// Env 4 -----------------------	Counrty mountain		
						              			new   LevelInfo("HimalayaMountain",
											 		RESOURCE_IDS.IDS_VALLEY_OF_FLOWERS,
						 				    new System.Collections.ObjectModel.ReadOnlyCollection<EnvironmentInfo>(new EnvironmentInfo[]{
						             	  //DO NOT CHANGE - Built-in environment    								  
										  new EnvironmentInfo("Himalaya_Ground", 
						              	                      RESOURCE_IDS.IDS_VALLEY_OF_FLOWERS,
						              	                      RESOURCE_IDS.IDS_PERMINANT_MISSION08,
												                      "LevelData/Himalaya_Ground",
		                       										  "Assets/LEVELS/Himalaya_Ground.fbx",
												                      "",
		              														  "BG",
												                      new Vector2Int(13, 12),
												                      "26_14",
											                          50,
											                          3,
											                          1,
											                          30,	// right bound although we got only 26 columns
						                     								10,
											                          "1_1_30_20",
												                      "Assets/Resources/Textures/Environment/Himalaya_Ground_LM.pvr",
												                      new Color((float)(0x64)/255.0f, (float)(0x64)/255.0f, (float)(0x64)/255.0f))
									                    //end DO NOT CHANGE - Built-in environment
						                         }))

						                 
						                 });




	public static int totalScoreLeaderBoardId = 1058537;
	/// <summary>
	/// Indexed by level id, so this needs one entry per level, in the same order as levelsMeta.
	/// </summary>
	public static int[] leaderBoardIds = new int[]{1066147, 1164007, 1164017, 1164027};
	/// <summary>
	/// Also indexed by level id, parallel to leaderBoardIds.
	/// </summary>
	public static string[] kGameCenterLeaderBoardIds = new string[]{"Level_1",
		"Level_2",
		"Level_3",
		"Level_8"};
	// public fields to hold data for levels & enviroments in them
	
	#region public_members_and_methods

	public static int GetHighestScoreForTheLevel(int _level, int _env)
	{
		// Throws LevelDataException for an invalid level or environment id.
		EnvironmentInfo env = getEnvironment(_level, _env);

		return env.aStarRequiringScore[4];
	}

	public static int GetUnlockMissionCost(int _level, int _env)
	{
		return 500;
	}

	/// <summary>
	/// Gets the environment data by level ID and environment ID
	/// </summary>
	/// <returns>The environment.</returns>
	/// <param name="levelId">Level I.</param>
	/// <param name="environmentId">Environment I.</param>
	public static EnvironmentInfo getEnvironment(int levelId, int environmentId) {
		if(levelId < 0 || levelId >= levelsMeta.Count) {
			throw new  LevelDataException("Level ID " + levelId + " goes out or array range: " + levelsMeta.Count);
		}

		if(environmentId < 0 || environmentId >= levelsMeta[levelId].environments.Count) {
			throw new LevelDataException("Environment ID " + environmentId + " goes out or array range["+levelId+", "+environmentId+"]");
		}
		return levelsMeta[levelId].environments[environmentId];
	}

	public static string getEnvironmentUnlockText(int levelId, int environmentId) {
		if (levelId < 0 || levelId >= levelsMeta.Count) {
			throw new LevelDataException("Level ID " + levelId + " goes out or array range: " + levelsMeta.Count);
		}
		
		if(environmentId < 0 || environmentId >= levelsMeta[levelId].environments.Count) {
			throw new LevelDataException("Environment ID " + environmentId + " goes out or array range["+levelId+", "+environmentId+"]");	
		}

		EnvironmentInfo environment = levelsMeta[levelId].environments[environmentId];
		return ResourceManager.Instance.GetString(environment.midUnlockDesc);
	}


	/// <summary>
	/// Gets mission number
	/// </summary>
	/// <returns>The mission index.</returns>
	/// <param name="levelId">Level identifier.</param>
	/// <param name="environmentId">Environment identifier.</param>
	public static int getMissionIndex(int levelId, int environmentId) {
		int index = 0;

		for(int i = 0; i < levelId; ++i) {
			index += levelsMeta[i].environments.Count;
		}

		index += environmentId;
		return index;
	}

	/// <summary>
	/// Reverse of getMissionIndex. An index at or past the total environment count runs levelId
	/// past the table and throws from the list indexer.
	/// </summary>
	public static void getMissionFromIndex(int index, ref int levelId, ref int environmentId) {
		int missionIndex = index;
		levelId = 0;
		environmentId = 0;
		// Subtracts whole levels until the remainder fits within the current level.
		while (missionIndex >= levelsMeta[levelId].environments.Count) {
			missionIndex -= levelsMeta[levelId++].environments.Count;
		}
		environmentId = missionIndex;
	}

	/// <summary>
	/// Gets the name of the environment scene depending on the game state
	/// </summary>
	/// <returns>The environment scenename.</returns>
	/// <param name="_levelType">Level type.</param>
	/// <param name="_levelId">Level identifier.</param>
	/// <param name="_environmentId">Environment identifier.</param>
	public static string getEnvironmentScenename(int _levelType, int _levelId, int _environmentId) {
		// default return, if invalid id fetched
		if((int)SPL_GAME_STATE.MENU == _levelType) {
			return CommonData.ksMainMenuScene;
		}else
			if((int)SPL_GAME_STATE.LEVEL_SUMMARY == _levelType) {
				return CommonData.ksLevelSummaryScene;
			}
		
		if(_levelId < 0 || _levelId >= levelsMeta.Count) {
			return CommonData.ksMainMenuScene;
		}
		
		if(_environmentId < 0 || _environmentId >= levelsMeta[_levelId].environments.Count) {
			return CommonData.ksMainMenuScene;
		}
		
		DebugLogger.DEBUG_INFO(string.Format("Trying to get scene name: {0}:{1} - {2}", _levelId, _environmentId, levelsMeta[_levelId].environments[_environmentId].environmentName));
		
		return levelsMeta[_levelId].environments[_environmentId].environmentName;
	}

	/// <summary>
	/// Determines whether the environment is an aerial level
	/// </summary>
	/// <returns><c>true</c> if the environment is an aerial level; otherwise, <c>false</c>.</returns>
	/// <param name="_levelId">Level identifier.</param>
	/// <param name="_environmentId">Environment identifier.</param>
	public static bool isEnvironmentAerialLevel(int _levelId, int _environmentId) {

		if(_levelId < 0 || _levelId >= levelsMeta.Count) {
			return false;
		}
		
		if(_environmentId < 0 || _environmentId >= levelsMeta[_levelId].environments.Count) {
			return false;
		}
		
		DebugLogger.DEBUG_INFO(string.Format("Trying to get scene name: {0}:{1} - {2}", _levelId, _environmentId, levelsMeta[_levelId].environments[_environmentId].environmentName));
		
		// Aerial environments are recognized only by a name ending in "_AIR", case-insensitive,
		// for example "English_Air".
		return levelsMeta[_levelId].environments[_environmentId].environmentName.ToUpper().EndsWith("_AIR");
	}

	/// <summary>
	/// Determines whether this instance is valid environment the specified _levelId _environmentId.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid environment the specified _levelId _environmentId; otherwise, <c>false</c>.</returns>
	/// <param name="_levelId">Level identifier.</param>
	/// <param name="_environmentId">Environment identifier.</param>
	public static bool isValidEnvironment(int _levelId, int _environmentId) {

		if(_levelId < 0 || _levelId >= levelsMeta.Count) {
			return false;
		}
		
		if(_environmentId < 0 || _environmentId >= levelsMeta[_levelId].environments.Count) {
			return false;
		}

		return true;
	}


	/// <summary>
	/// Gets next environment if it exists, assumes that environment structure is not jagged, pads to the next level if corrent level has not environments
	/// </summary>
	/// <returns><c>true</c>, if next environment existed, <c>false</c> otherwise.</returns>
	/// <param name="_levelId">Level identifier.</param>
	/// <param name="_environmentId">Environment identifier.</param>
	/// <param name="_nextleveid">Nextleveid.</param>
	/// <param name="_nextEnvironmentId">Next environment identifier.</param>
	public static bool getNextEnvironment(int _levelId, int _environmentId, ref int _nextleveid, ref int _nextEnvironmentId) {
		

		_nextleveid = _nextEnvironmentId = -1;
		// we still have levels left and we dont need to go to the next one
		if(_levelId >=0 && _levelId < levelsMeta.Count) {
			// Moves on inside the same level while another environment exists.
			if(_environmentId >= 0 && _environmentId+1 < levelsMeta[_levelId].environments.Count) {
				_nextleveid = _levelId;
				_nextEnvironmentId = _environmentId + 1;
				return true;
			}else
				if(_environmentId >= 0 && _levelId+1 < levelsMeta.Count) {
					// we exceeded the environments in this level, pad it
					_nextleveid = _levelId + 1;
					_nextEnvironmentId = 0;
					if(isValidEnvironment(_nextleveid, _nextEnvironmentId)) {
						return true;
					}else {
						// bad level may exist padded before
						_nextleveid = _nextEnvironmentId = -1;
						return false;
					}
				}
		}

		return false;
	}

	public static int getAllEnvironmentCount() {

		int counter = 0;

		for(int i = 0; i < levelsMeta.Count; ++i)
			counter += levelsMeta[i].environments.Count;
		return counter;
	}

	/// <summary>
	/// Gets the level count.
	/// </summary>
	/// <returns>The level count.</returns>
	public static int getLevelCount() {
		return levelsMeta.Count;
	}

	/// <summary>
	/// Gets the environments count for the level.
	/// </summary>
	/// <returns>The environments count for the level.</returns>
	/// <param name="levelId">Level identifier.</param>
	public static int getEnvironmentsCountForLevel(int levelId) {
		if(levelId < 0 || levelId >= levelsMeta.Count) {
			throw new  LevelDataException("Level ID out or array range");
		}

		return levelsMeta[levelId].environments.Count;
	}	

	/// <summary>
	/// Falls back to a general leaderboard id for -1 or any id past the table.
	/// </summary>
	public static string GetGameCenterLeaderBoardID(int _levelId = -1)
	{
		if(_levelId >= 0 && _levelId < kGameCenterLeaderBoardIds.Length)
		{
			return kGameCenterLeaderBoardIds[_levelId];
		}

		return "Mission_1";
	}

	/// <summary>
	/// Falls back to the total-score board for -1 or any id past the table.
	/// </summary>
	public static int GetOpenFeintLeaderboardId(int _levelId = -1)
	{
		if(_levelId >= 0 && _levelId < leaderBoardIds.Length)
		{
			return leaderBoardIds[_levelId];
		}

		return totalScoreLeaderBoardId;
	}



	#endregion

}//end LevelMetaData
