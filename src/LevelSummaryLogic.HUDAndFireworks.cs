using UnityEngine;

/// <summary>
/// The summary's HUD strip and the firework camera.
/// </summary>
public partial class LevelSummaryLogic
{
    private const float kHUDTextWidth = 120.0f;
    private const float kHUDTextHeight = 32.0f;

    /// <summary>
    /// Dims the level background, then draws the HUD strip along the top of the screen, above the
    /// 700x800 end-of-level screen: the life icon and the lives left, the score with its three
    /// small stars under it, the centiglyphs earned and, under them, the gnomeros held.
    /// </summary>
    private void RenderHUDElement()
    {
        if (mScoreTextStyleRef == null)
        {
            mScoreTextStyleRef = GUI.skin.GetStyle("ScoreTextStyle");
        }

        PlatformUtility.GUI_DrawTexture(HUDRegion, maBackGroundLayout, ScaleMode.StretchToFill);

        // Lives
        PlatformUtility.GUI_DrawTexture(mPlayerIconImageRect, mPlayerIconImage, ScaleMode.ScaleToFit);
        PlatformUtility.GUI_Label(new Rect(kLiveTextOffX, kLiveTextOffY, kHUDTextWidth, kHUDTextHeight),
            CommonData.skEndLevelStatistics.miLivesCount.ToString(), mScoreTextStyleRef);

        // Score, and the stars earned under it
        PlatformUtility.GUI_Label(new Rect(kScoreTextOffX, kLiveTextOffY, kHUDTextWidth, kHUDTextHeight),
            Widget.NumberFormat(CommonData.skEndLevelStatistics.miGameScore), mScoreTextStyleRef);
        for (int i = 0; i < starRectUnderScore.Length; i++)
        {
            PlatformUtility.GUI_DrawTexture(starRectUnderScore[i],
                (i < CommonData.skEndLevelStatistics.miNumberOfStars) ? aStarFilled : aStarHollow, ScaleMode.ScaleToFit);
        }

        // Centiglyphs
        PlatformUtility.GUI_DrawTexture(CentiglyphTextureOnScreenPos, centiglyphsTexture, ScaleMode.ScaleToFit);
        PlatformUtility.GUI_Label(new Rect(kCentiglyphTextOffX, CentiglyphTextureOnScreenPos.y, kHUDTextWidth, kHUDTextHeight),
            CommonData.skEndLevelStatistics.miEarnedCentiglyph.ToString(), mScoreTextStyleRef);

        // Gnomeros
        PlatformUtility.GUI_DrawTexture(GnomerosTextureOnScreenPos, gnomerosTexture, ScaleMode.ScaleToFit);
        PlatformUtility.GUI_Label(new Rect(kCentiglyphTextOffX, kGnomerosTextOffY, kHUDTextWidth, kHUDTextHeight),
            Widget.NumberFormat(AutoSaveManager.Instance.getTotalCoin()), mScoreTextStyleRef);
    }

    /// <summary>
    /// Makes the camera that renders the fireworks into fullScreenRenderToTexture, which the score
    /// state draws over the whole screen. It takes this camera's view but sees only the firework
    /// prefab's layer, over a clear background, so the rest of the scene shows through. It stays
    /// disabled: RenderFireworkCamera renders it from OnPostRender. Nothing is made when no
    /// firework will be shown.
    /// </summary>
    private void CreateFireworkCamera()
    {
        if (mrefFireworkEffectPrefab == null)
        {
            return;
        }

        Camera lSummaryCamera = GetComponent<Camera>();

        fullScreenRenderToTexture = new RenderTexture(Screen.width, Screen.height, 16);

        mrefRenderFireworkCamera = new GameObject("FireworkCamera", typeof(Camera)).camera;
        mrefRenderFireworkCamera.clearFlags = CameraClearFlags.SolidColor;
        mrefRenderFireworkCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        mrefRenderFireworkCamera.orthographic = lSummaryCamera.orthographic;
        mrefRenderFireworkCamera.orthographicSize = lSummaryCamera.orthographicSize;
        mrefRenderFireworkCamera.fieldOfView = lSummaryCamera.fieldOfView;
        mrefRenderFireworkCamera.nearClipPlane = lSummaryCamera.nearClipPlane;
        mrefRenderFireworkCamera.farClipPlane = lSummaryCamera.farClipPlane;
        mrefRenderFireworkCamera.depth = lSummaryCamera.depth;
        mrefRenderFireworkCamera.transform.position = lSummaryCamera.transform.position;
        mrefRenderFireworkCamera.transform.rotation = lSummaryCamera.transform.rotation;
        mrefRenderFireworkCamera.cullingMask = 1 << mrefFireworkEffectPrefab.layer;
        mrefRenderFireworkCamera.targetTexture = fullScreenRenderToTexture;
        mrefRenderFireworkCamera.enabled = false;
    }
}
