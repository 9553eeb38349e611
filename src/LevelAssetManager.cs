/*
 * Loads an optional high-resolution texture bundle and the bundle for the current level
 * environment, keeping both in static fields that IsLoaded checks. miLevelID and miEnvID must be
 * set before the coroutine starts, because they pick the environment whose name forms the level
 * bundle path. The Instance getter uses the same GameObject name as AssetBundleLoader, so both
 * components end up on one persistent object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelAssetManager : MonoBehaviour {
	#region Singleton
	private static LevelAssetManager _instance;
	/// <summary>
	/// Both default to -1, which getEnvironment rejects by throwing a LevelDataException.
	/// </summary>
	public int miLevelID = -1;
	public int miEnvID = -1;
	
	public static LevelAssetManager Instance {

        get {
            if (_instance == null) {
				GameObject go = GameObject.Find("AssetBundleLoader");
				if (go == null) {
					go = new GameObject("AssetBundleLoader");
					DontDestroyOnLoad (go);
				}
				
				_instance = go.GetComponent<LevelAssetManager>();
				
				if (_instance == null) {
					// Add model component
					_instance = go.AddComponent<LevelAssetManager>() as LevelAssetManager;
				}
            }
            return _instance;
        }
    }

	#endregion

	public static AssetBundle sHiresAssetBundle = null;
	public static AssetBundle sLevelAssetBundle = null;
	public static bool sIsLoadingAssetBundle = false;


	public IEnumerator LoadHiresAssetBundleCoroutine()
	{
		// The hi-res bundle is loaded only on high-performance devices, and only once; it is then
		// kept across level loads.
		if(PlatformUtility.IsHighPerformanceDevice() && sHiresAssetBundle == null) 
		{
			string path = string.Empty;

			if(PlatformUtility.s_IsUsingOBB) {
				string expPath = GooglePlayDownloader.GetExpansionFilePath();
				if (expPath == null)
				{
					DebugLogger.DEBUG_INFO(" ERROR : External storage is not available!");
					yield break;
				}
				string checkpath = GooglePlayDownloader.GetMainOBBPath(expPath);
				path = "jar:file://" + checkpath + "/!/HiresTextures.assetbundle";
				DebugLogger.DEBUG_INFO(" Application.obb data path :" + path);
			}else {
				string checkpath = Application.dataPath + "!/assets/HiresTextures.assetbundle";
				path = "jar:file://" + checkpath;
			}

			WWW www = new WWW(path);
			while (!www.isDone) 
			{
				yield return www;
			} 
			
			if(www.error == null)
			{
				sHiresAssetBundle = www.assetBundle;
				
				DebugLogger.DEBUG_INFO("(" + path + ") --- successfully get Assetbundle loaded! ");
				
				www.Dispose();
			} 
			else
			{
				DebugLogger.DEBUG_INFO(www.error);
			}
			
			yield return 0;	// required
		}

		// clear the current bundle ?
		if (sLevelAssetBundle != null)
		{
			// Unload(false) releases the previous level bundle but leaves assets already loaded
			// from it alive. The field is cleared before the new load starts.
			sLevelAssetBundle.Unload(false);
			sLevelAssetBundle = null;
		}

		// For example, an environment named English_Ground gives the file English_Ground.unity.ab.
		string levelName		= LevelMetaData.getEnvironment(miLevelID, miEnvID).environmentName;

		string path1 = string.Empty;
		if(PlatformUtility.s_IsUsingOBB) {
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				DebugLogger.DEBUG_INFO(" ERROR : External storage is not available!");
				yield break;
			}
			string checkpath = GooglePlayDownloader.GetMainOBBPath(expPath);
			path1 = "jar:file://" + checkpath + "/!/"	+ levelName + ".unity.ab";
			DebugLogger.DEBUG_INFO(" Application.obb data path :" + path1);
		}else {
			string checkpath = Application.dataPath + "!/assets/" + levelName + ".unity.ab";
			path1 = "jar:file://" + checkpath;
		}

		WWW www1 = new WWW(path1);
		while (!www1.isDone) 
		{
			yield return www1;
		} 
		
		if(www1.error == null)
		{
			sLevelAssetBundle = www1.assetBundle;
			
			DebugLogger.DEBUG_INFO("(" + path1 + ") --- successfully get Assetbundle loaded! ");
			
			www1.Dispose();
		} 
		else
		{
			DebugLogger.DEBUG_INFO(www1.error);
		}

		sIsLoadingAssetBundle = false;
	}
	
	public static bool IsLoaded()
	{
		bool loaded = sLevelAssetBundle != null;
		// On high-performance devices both bundles must be present; on other devices only the
		// level bundle counts.
		if (PlatformUtility.IsHighPerformanceDevice())
		{
			loaded = loaded && sHiresAssetBundle != null;
		}
		return loaded;
	}
	
	private void NullOp()
	{
		
	}
	
	void OnDestroy()
	{
		// Unloading with false keeps objects already taken from the bundles.
		if (sHiresAssetBundle != null)
			sHiresAssetBundle.Unload (false);
		sHiresAssetBundle = null;
		if (sLevelAssetBundle != null)
			sLevelAssetBundle.Unload (false);
		sLevelAssetBundle = null;
	}
}
