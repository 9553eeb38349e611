using UnityEngine;

/// <summary>
/// Static description of one playable environment: assets, grid bounds, spawn data and scoring.
/// </summary>
public class EnvironmentInfo
{
	public string environmentName; 		// name of the level asset in the scene
	private bool benvironmentFormalNameInitialized;
	private string _environmentFormalName = string.Empty;			// localized formal name
	private RESOURCE_IDS eEnvironmentFormalNameId;

	public string environmentMetaFilePath; 	// path to level file (MOES)
	public string environmentSourceFBXAssetPath;			// path to the foreground ._clip.FBX
	public string environmentBackgroundTexture;	// name of the texture used for BG

	/// <summary>
	/// Tile on the grid where the player stands at the start, for example (13, 12) in the built-in
	/// environments.
	/// </summary>
	public Vector2Int gridForPlayerToStandsOn;		/* : \12/ :11\\-------upperBound
													* :   ):  %% :/ :
													*  /----:____:--- lowerBound
													/     leftBound   rightBound*/	
	// Boundaries for the level
	public int  upperBound; 		// upper bounds for mice & spider, player can move 1 row higher
	public int  lowerBound; 		// lower bound offset for spider & mice, +1 offset for player
	public int leftBound;			
	public int rightBound;
	public int playerUpperBound;
	/// <summary>
	/// Four underscore-separated integers, for example "1_1_30_20" gives lower-left (1,1) and
	/// upper-right (30,20).
	/// </summary>
	public string spiderLowerLeftUpperRight;	// coordinates for spider range - lower left -upper right : x0_y0_x1_y1
	
	
	
	/// <summary>
	/// Two underscore-separated integers, for example "26_14".
	/// </summary>
	public string centipedeStart;		// position in rights-ranges for centipede spawn,see MiscDataStr.aWaveCentipedeStartPosition

	public int iCountOfCentepedeSpawnPoint;	// npc
	public CentipedeInfo[] centipedeSpawnPoint;
	public LadyBugSpawnData[] aLadybugSpawnData;

	public int iNumberOfWaves; 		// npc
	
	public int iNumberOfPlayerLives;	// special case, can't put 0
	public float fMushroomGrowthPercentage;// not used

	/// <summary>
	/// Five entries; GetHighestScoreForTheLevel reads the last one, index 4, as the top score.
	/// </summary>
	public int[] aStarRequiringScore;

	public string environmentLightmapTexture;
	public Color cLMColor;

	public float centipedeInitialSpeed;
	public float centipedeSpeedIncrement;
	public int iEnvironmentWaveCompleteScore; // how much to add to total score when waves of this environment is completed
	public string sAssetsBundleURL;
	public bool bDownloadableContent;

	public float fInsectSpeedMultiplier;

	public int iQuickLevelTime;

	public bool bLightMapRescaleFromTheScreenSize;		// used to control the light map scale on the level	if true, UV's will be scaled according to device's resolution instead of 720/1080p resolution

	public RESOURCE_IDS midUnlockDesc;

	/// <summary>
	/// Constructor fills only the layout and asset fields; waves, lives, scores and speeds get
	/// fixed defaults below and are meant to be set afterwards.
	/// </summary>
	public EnvironmentInfo (string _environmentName, 
	                        RESOURCE_IDS formalNameId,
	                        RESOURCE_IDS _unlockDesc,
	                        string filePath, 
	                        string assetPath, 
	                        string assetsBundleURL,
	                        string bgName,
	                        Vector2Int playerPosTile,
	                        string centStart,
	                        int upBound,
	                        int lowBound,
	                        int lBound,
	                        int rBound,
	                        int pUBound,
	                        string spiderLLUR,
	                        string lmTexName,
	                        Color lmColor)
	{
		environmentName = _environmentName;
		benvironmentFormalNameInitialized = false;
		_environmentFormalName = string.Empty;
		eEnvironmentFormalNameId = formalNameId;
		midUnlockDesc = _unlockDesc;
		environmentMetaFilePath = filePath;
		environmentSourceFBXAssetPath = assetPath;
		sAssetsBundleURL = assetsBundleURL;
		environmentBackgroundTexture = bgName;
		gridForPlayerToStandsOn = playerPosTile;
		centipedeStart = centStart;
		upperBound = upBound;
		lowerBound = lowBound;
		leftBound = lBound;
		rightBound = rBound;
		playerUpperBound = pUBound;
		// Fixed sizes that match ENVIRONMENT_FILE_SPAWNPOINT_LENGTH (3) and
		// ENVIRONMENT_FILE_LADYBUGSPAWNDATA_SIZE (6) in LevelMetaData.
		centipedeSpawnPoint = new CentipedeInfo[3];
		aLadybugSpawnData = new LadyBugSpawnData[6];
		spiderLowerLeftUpperRight = spiderLLUR;
		environmentLightmapTexture = lmTexName;
		cLMColor = lmColor;
		// hardcorded for now
		iNumberOfWaves = 3;
		iNumberOfPlayerLives = 3;
		fMushroomGrowthPercentage = 0.01f;
		iEnvironmentWaveCompleteScore = 0;

		// An environment counts as downloadable only when a bundle URL is given; assetsBundleURL
		// must not be null or this line throws.
		bDownloadableContent = (sAssetsBundleURL.Length == 0) ? false : true;

		aStarRequiringScore = new int[5];

		fInsectSpeedMultiplier = 1.0f;
		iQuickLevelTime = 0;

		bLightMapRescaleFromTheScreenSize = false;

	}

	/// <summary>
	/// Looked up from resources on first read and cached, so the language in use at the first read
	/// is the one kept.
	/// </summary>
	public string environmentFormalName {
		get {

			if(!benvironmentFormalNameInitialized) {
				_environmentFormalName	= ResourceManager.Instance.GetString(eEnvironmentFormalNameId);
				benvironmentFormalNameInitialized = true;
			}

			return _environmentFormalName;
		}
	}

	public string CentipedeStart {		
		get {
			return centipedeStart;
		}

		set {
			centipedeStart = value;
		}
	}
}//end EnvironmentInfo
