/*
 * Shows the build number and language code as a label at the top right of a 768-wide layout. The
 * text is static, so the most recently constructed layer sets it for all layers.
 */
using UnityEngine;
using System;

/// <summary>
/// Version number layer
/// </summary>
public class VersionNumberLayer : UILayer
{
	public VersionNumberLayer(string versionNumber)
	{
		mRect		= new Rect(768 - ( PlatformUtility.OriginWidthOnScreen(200) ), 0, PlatformUtility.OriginWidthOnScreen(200), PlatformUtility.OriginHeightOnScreen(20));
	
		sVersionNumber = "Build Number: " + versionNumber + "(" + ResourceManager.LanguageCode + ")";
	}

	private static string sVersionNumber = "Build Number: unknown";
	
	public override void OnDraw (UnityEngine.Rect parentRect, UnityEngine.Vector2 v2Offset)
	{
		GUI.Label(mRect, sVersionNumber);
	}
}
