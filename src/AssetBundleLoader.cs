/*
 * Loads the platform-specific UI asset bundle in a coroutine and keeps it in a static field that
 * other code reads. The Instance getter finds or creates a persistent GameObject named
 * AssetBundleLoader and attaches this component, so static callers can start with nothing in the
 * scene. OnDestroy unloads the bundle and clears the field.
 */
using UnityEngine;
using System.Collections;


public class AssetBundleLoader : MonoBehaviour {
	#region Singleton
	private static AssetBundleLoader _instance;
	
	public static AssetBundleLoader Instance {

        get {
            if (_instance == null) {
				GameObject go = GameObject.Find("AssetBundleLoader");
				if (go == null) {
					go = new GameObject("AssetBundleLoader");
					DontDestroyOnLoad (go);
				}
				
				_instance = go.GetComponent<AssetBundleLoader>();
				
				if (_instance == null) {
					// Add model component
					_instance = go.AddComponent<AssetBundleLoader>() as AssetBundleLoader;
				}
            }
            return _instance;
        }
    }

	#endregion
	
	public static bool sIsLoadingAssetBundle = false;
	public static AssetBundle sUIAssetBundle = null;
	

	public IEnumerator LoadUIAssetBundleCoroutine()
	{
		// The bundle name is "UI", then the platform resource name, then ".assetbundle"; screen
		// width and height are passed only as format arguments {0} and {1}.
		string resString = string.Format("UI" + PlatformUtility.GetPlatformResourceName() + ".assetbundle", Screen.width, Screen.height);
		string path = string.Empty;
		
		// With expansion files the bundle is read from inside the main OBB archive; otherwise it
		// is read from the APK's assets folder through a jar:file URL.
		if(PlatformUtility.s_IsUsingOBB) {
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				DebugLogger.DEBUG_INFO(" ERROR : External storage is not available!");
				yield break;
			}
			string checkpath = GooglePlayDownloader.GetMainOBBPath(expPath);
			path = "jar:file://" + checkpath + "/!/" + resString;
			DebugLogger.DEBUG_INFO(" Application.obb data path :" + path);
		}else {
			string checkpath = Application.dataPath + "!/assets/" + resString;
			path = "jar:file://" + checkpath;
		}

		// Version 1 lets a cached copy stored under that version be reused instead of read again.
		WWW www = WWW.LoadFromCacheOrDownload(path, 1);
		while (!www.isDone) 
		{
			yield return www;
		} 
		
		if(www.error == null)
		{
			sUIAssetBundle = www.assetBundle;
			
			DebugLogger.DEBUG_INFO("(" + path + ") --- successfully get Assetbundle loaded! ");
			
			www.Dispose();
		} 
		else
		{
			DebugLogger.DEBUG_INFO("(Error found while loading UI assets bundle):" + www.error);
		}

		yield return 0;	// required
		sIsLoadingAssetBundle = false;
	}
	
	public static bool IsLoaded()
	{
		// Reading Instance creates the loader GameObject if none exists yet.
		Instance.NullOp();
		return sUIAssetBundle != null;
	}
	
	private void NullOp()
	{
		
	}
	
	void OnDestroy()
	{
		if (sUIAssetBundle != null)
			sUIAssetBundle.Unload (false);
		sUIAssetBundle = null;
	}
}
