/*
 * Loads assets either from Resources or from static asset bundles chosen by keywords in the path,
 * falling back to Resources when no bundle supplies the asset. LoadAsyncIfAssetBundle returns a
 * ResLoader component at once; its two public fields act as the result slot, filled either
 * immediately from Resources or later by a coroutine that tries each base URL in turn. Callers
 * poll asyncLoadingFinished and then read asyncLoadedObj, which may be null if every source
 * failed.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

public class ResLoader : MonoBehaviour 
{
	/// <summary>
	/// Result slot for the async load; only meaningful once asyncLoadingFinished is true.
	/// </summary>
	public Object asyncLoadedObj;
	public bool asyncLoadingFinished;
	
	public ResLoader()
	{
		asyncLoadedObj = null;
		asyncLoadingFinished = false;
	}
    /// <summary>
    /// Bundle lookup in Load is enabled only when mainAssetBundle1 is set; the other three bundles
    /// are used only if that one is.
    /// </summary>
    public static AssetBundle mainAssetBundle1 = null;
    public static AssetBundle mainAssetBundle2 = null;
    public static AssetBundle tiledBgAssetBundle = null;
    public static AssetBundle tiledFgAssetBundle = null;

    public static string[] assetBundleBaseUrls = {
        "http://bundles.example/v1_0_0/",
        "http://192.168.1.26/Capsized-test/",
        "http://www.studio.example/test_capsized_ab/20120106a/",
        "file:///sdcard/extStorages/SdCard/capsized/",
        "file:///mnt/sdcard-ext/capsized/",
        "file:///mnt/sdcard/external_sd/capsized/"
    };
    /// <summary>
    /// Inserted between the base URL and the asset path when building a bundle URL.
    /// </summary>
    public static string compressionTypeFolderName = "s3tc/";

    public static Object[] FindObjectsOfTypeAll(Type type)
    {
        return Resources.FindObjectsOfTypeAll(type);
    }

    static IEnumerator LoadResourceFrom1to1AssetBundleCoroutine(ResLoader r, string path)
    {
        int assetBundleBaseUrlI = 0;
        Object obj = null;
        // Base URLs are tried in array order and the loop stops at the first one that yields a
        // main asset.
        while (obj == null && assetBundleBaseUrlI < assetBundleBaseUrls.Length)
        {
            // Start a download of the given URL
            string assetBundleUrlStr = assetBundleBaseUrls[assetBundleBaseUrlI] + compressionTypeFolderName + path + ".ab";
            // Version 1 is passed as the cache version, so a bundle already cached for that URL
            // and version is taken from the cache instead of downloaded again.
            using (WWW w = WWW.LoadFromCacheOrDownload(assetBundleUrlStr, 1))
            {
                // Wait for download to complete
                yield return w;

                // Load and retrieve the AssetBundle
                if (w.error == null)
                {
                    AssetBundle ab = w.assetBundle;

                    obj = ab.mainAsset;

                    // Unload meta content (uncompressed TextAssets, uncompressed Textures)
                    // But we need to keep the TextAsset tmxs...
                    // choices... keeping the texture does not save time
                    // same pixels are still loaded in memory 2x due to these issues in specific platforms:
                    // PVR: crash issue on iPhone due to use of alpha texture with compressed one
                    // DXT: causes error log even if not compatible with hardware platform
                    ab.Unload(false);
                }
                // Both a download error and a bundle without a main asset move on to the next base
                // URL.
                if (obj == null)
                {
                    assetBundleBaseUrlI++;
                }
            }
        }
        // Set even when every URL failed, so a finished load can still carry a null object.
        r.asyncLoadedObj = obj;
        r.asyncLoadingFinished = true;
        yield break;
    }

    /**
     * Load the given resource via the specified file name and file path. 
     * File extension is omitted from file name. 
     * Note that asset bundles are slow to load from uncompressed files meaning async wait can still occur
     */
    public static ResLoader LoadAsyncIfAssetBundle(string path)
    {
        // The created GameObject is not destroyed here; it stays in the scene after loading ends.
        GameObject go = new GameObject("ResLoader");
        ResLoader resLoader = go.AddComponent<ResLoader>();

        // A synchronous Resources hit completes the load immediately, so callers may find it
        // finished on the first check.
        Object result = Resources.Load(path);
        if (result == null)
        {
            resLoader.StartCoroutine(LoadResourceFrom1to1AssetBundleCoroutine(resLoader, path));
        }
        else
        {
            resLoader.asyncLoadedObj = result;
            resLoader.asyncLoadingFinished = true;
        }
        return resLoader;
    }

    public static Object Load(String path)
    {
        Object obj = null;

        String assetName = null;
        if (mainAssetBundle1 != null)
        {
            AssetBundle assetBundle = null;
            // Routing by path: "ground/background" and "ground/foreground" pick the tiled bundles;
            // a path with none of /Hud/, /Items/, /Misc/, /Particles/ or /Projectiles/ goes to
            // mainAssetBundle1; a path with one of them goes to mainAssetBundle2 unless it also
            // contains "/GUI", in which case only Resources is tried. For example "Art/Hud/icon"
            // uses mainAssetBundle2 but "Art/Hud/GUI/icon" uses no bundle.
            if (path.Contains("ground/background"))
            {
                assetBundle = tiledBgAssetBundle;
            }
            else if (path.Contains("ground/foreground"))
            {
                assetBundle = tiledFgAssetBundle;
            }
            else if (!path.Contains("/Hud/") && !path.Contains("/Hud/") && !path.Contains("/Items/") &&
                !path.Contains("/Misc/") && !path.Contains("/Particles/") && !path.Contains("/Projectiles/"))
            {
                assetBundle = mainAssetBundle1;
            }
            else if (!path.Contains("/GUI"))
            {
                assetBundle = mainAssetBundle2;
            }
            if (assetBundle != null)
            {
                // Main bundles are keyed by the full path, tiled bundles by the last path segment:
                // "Level/ground/background/tile07" is looked up as "tile07".
                if (assetBundle == mainAssetBundle1 || assetBundle == mainAssetBundle2)
                    assetName = path;
                else
                    assetName = path.Substring(path.LastIndexOf("/") + 1);

                if (assetBundle.Contains(assetName))
                {
                    obj = assetBundle.Load(assetName);
                }
            }
        }

        // Resources is the fallback for every miss: no bundle chosen, a null bundle, an asset the
        // bundle lacks, or a load returning null.
        if (obj == null)
        {
            obj = Resources.Load(path);
        }
        return obj;
    }

    /// <summary>
    /// Same routing as the untyped Load, but passes the type to both the bundle and the Resources
    /// lookup.
    /// </summary>
    public static Object Load(String path, Type type)
    {
        Object obj = null;
        String assetName = null;
        if (mainAssetBundle1 != null)
        {
            AssetBundle assetBundle = null;
            if (path.Contains("ground/background"))
            {
                assetBundle = tiledBgAssetBundle;
            }
            else if (path.Contains("ground/foreground"))
            {
                assetBundle = tiledFgAssetBundle;
            }
            else if (!path.Contains("/Hud/") && !path.Contains("/Hud/") && !path.Contains("/Items/") &&
                !path.Contains("/Misc/") && !path.Contains("/Particles/") && !path.Contains("/Projectiles/"))
            {
                assetBundle = mainAssetBundle1;
            }
            else if (!path.Contains("/GUI"))
            {
                assetBundle = mainAssetBundle2;
            }
            if (assetBundle != null)
            {
                if (assetBundle == mainAssetBundle1 || assetBundle == mainAssetBundle2)
                    assetName = path;
                else
                    assetName = path.Substring(path.LastIndexOf("/") + 1);

                if (assetBundle.Contains(assetName))
                {
                    obj = assetBundle.Load(assetName, type);
                }
            }
        }

        if (obj == null)
        {
            obj = Resources.Load(path, type);
        }
        return obj;
    }

    /// <summary>
    /// Unlike Load, these only search Resources and never consult the asset bundles.
    /// </summary>
    public static Object[] LoadAll(String path)
    {
        return Resources.LoadAll(path);
    }

    public static Object[] LoadAll(String path, Type type)
    {
        return Resources.LoadAll(path, type);
    }
    
    public static AsyncOperation UnloadUnusedAssets()
    {
        return Resources.UnloadUnusedAssets();
    }

}
