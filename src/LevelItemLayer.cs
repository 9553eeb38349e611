/*
 * Draws one level panel: a 686-pixel-wide background from the FE atlas with one
 * EnvironmentItemLayer column per environment and divider textures between columns. The last panel
 * also gets two rope textures along its bottom. setCurrentLevel builds the columns and wires the
 * caller's handler to each, so pressing an environment name reaches that handler. Enable and
 * Disable pass down to every column, and OnDraw skips panels lying outside the 768-pixel-wide
 * view.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelItemLayer : UILayer
{
    private const float kTitleHeight = 40f;
    private const float kLevelDividerTextureWidth = 10f;
    private const float kLevelDividerTextureHeight = 138f;
    private const float kTextGapWidth = 10f;
    private const float kBorderHeight = 8f;
    private const float kLevelTextureWidth = 686f;
    private const float kLevelTextureHeight = 243f;

    private int miCurrentLevelId;

    private Rect mRect;
    private string msLevelFormalName;
    private string msLevelName;

    private ArrayList envsList = new ArrayList();
    public bool isLastItem = false;
    private Texture2D levelDivider;

    private Rect tmpRect = new Rect();
    private int totalEnvs;
    private Rect[] dividerRect;


    private Vector2 v2TempVector = new Vector2();


    private Vector2 mv2EndRopeTextureSize;
    private string tRankText;
    private string tWaveDefeatedText;
    private string tHighestScoreText;
    private GUIStyle aButtonGrassStyleRef;
	private GUIStyle aLevelNameTitleStyleRef;
    private GUIStyle _mrefLevelNameTitleStyle;

    private Rect screenRect;

    public LevelItemLayer(Rect location, int _level, EventHandler _onEnvSelectedEventHandler)
    {
        mRect = new Rect(location);
        this.tRankText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RANK) + ": ";
        this.tWaveDefeatedText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WAVE_DEFEATED);
        this.tHighestScoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_HIGHEST_SCORE) + ": ";

        levelDivider = 
            PlatformUtility.ResourceLoadForPlatform("FE/leveldivider")
            as Texture2D;

        setCurrentLevel(_level, _onEnvSelectedEventHandler);

        // is last item
        isLastItem = false;
        
    }

    public void setCurrentLevel(int _level, EventHandler _onEnvSelectedEventHandler)
    {
        miCurrentLevelId = _level;
        // The code needs at least one environment here; zero makes the divider array size
        // negative, and that allocation throws.
        totalEnvs = LevelMetaData.getEnvironmentsCountForLevel(_level);

        // Columns start at the left edge of the background, which is centred in the panel.
        float sposx = (mRect.width - kLevelTextureWidth) / 2;
        float sposy = kTitleHeight; 

        // Equal shares of the background: 3 environments give about 228.7 each, and each step
        // below advances one share plus 2.
        float width = kLevelTextureWidth / totalEnvs;
        dividerRect = new Rect[totalEnvs - 1];
        for (int i = 0; i < totalEnvs; i++)
        {
            float moveLeft = 0;
            if (PlatformUtility.IsSmallScreen())
            {
                // On small screens only the last column is nudged 10 pixels left.
                if (i == totalEnvs - 1)
                {
                    moveLeft = 10;
                }
            }
            EnvironmentItemLayer env = new EnvironmentItemLayer(new Rect(sposx - moveLeft, sposy, width, mRect.height - kTitleHeight), _level, i);
            // Each column forwards its name press straight to the caller's handler.
            env.LevelButtonInvokeHandler += _onEnvSelectedEventHandler;
            envsList.Add(env);

            if (i != totalEnvs - 1)
                dividerRect[i] = new Rect(sposx + width - 3f, sposy, kLevelDividerTextureWidth, mRect.height - kTitleHeight);
            sposx += width + 2;
        }

        // Read once here; OnDraw uses it to size both rope textures.
        mv2EndRopeTextureSize = ResourceManager.Instance.GetTextureSize("FE/endrope");
        TouchEventManager.GetInstance().AddObserver(this);
    }

    public void unlockAllEnvs()
    {
        // Only reloads each column's saved unlock state; nothing is unlocked here.
        foreach (EnvironmentItemLayer env in envsList )
        {
            env.RefreshLevelData();
        }
    }

    #region Overrides

    public override void Disable()
    {
        // Children are switched before the panel itself, so a disabled panel shows names as plain
        // labels.
        foreach (UILayer i in envsList)
        {
            i.Disable();
        }

        base.Disable();
    }

    public override void Enable()
    {
        foreach (UILayer i in envsList)
        {
            i.Enable();
        }

        base.Enable();
    }


	private GUIStyle mrefLevelNameTitleStyle
	{
		get
		{
			if( _mrefLevelNameTitleStyle == null)
				{
				this._mrefLevelNameTitleStyle = new GUIStyle(UnityEngine.GUI.skin.GetStyle("LevelNameTitle"));
                    _mrefLevelNameTitleStyle.font = PlatformUtility.LoadFont(10, 24, 40);

                    // Divides by 256 rather than 255, giving a dark red-brown.
                    this._mrefLevelNameTitleStyle.normal.textColor = new Color(117f / 256f, 26f / 256f, 0f);
				
				}
				return _mrefLevelNameTitleStyle;
		}
	}

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {

        float startScreenX  = this.mRect.x;
        float endScreenX    = this.mRect.x + 768f;

        float itemMaxWidth = 384;
			
		// Skips panels entirely outside the 768-wide view: a panel at x 1536 with no scroll offset
		// is not drawn, while one at x 768 still is.
		if(startScreenX + v2Offset.x > 768f || endScreenX + v2Offset.x < 0)
		{
			return ;
		}

        // Only the horizontal scroll offset is applied; the vertical offset is not added.
        screenRect.x = this.mRect.x + v2Offset.x;
        screenRect.y = this.mRect.y ;
        screenRect.width = this.mRect.width;
        screenRect.height = this.mRect.height;

        // draw level background
        float textureHeight = kLevelTextureHeight;
        // 686 / 2 is 343, half the background width, which centres the background in the panel.
        this.tmpRect.x = screenRect.x + screenRect.width / 2 - 686 / 2;
        this.tmpRect.y = screenRect.y;
        this.tmpRect.width = kLevelTextureWidth;
        this.tmpRect.height = kLevelTextureHeight;
        PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, tmpRect, 2);

        // level name
        string sLevelName = LevelMetaData.levelsMeta[miCurrentLevelId].levelFormalName;
		Vector2 textSize = mrefLevelNameTitleStyle.CalcSize(new GUIContent(sLevelName));
        PlatformUtility.GetOriginScreenVector(ref textSize);
		this.tmpRect.x = screenRect.x + this.mRect.width / 2 - 686 / 2 + kTextGapWidth;
    	this.tmpRect.y = screenRect.y + kBorderHeight + 2;
    	this.tmpRect.width = kLevelTextureWidth / 2;
    	this.tmpRect.height = textSize.y;
        if (PlatformUtility.IsSmallScreen())
        {
        	this.tmpRect.y += kBorderHeight + 2;
        }


        // draw environment
        int i;
        // Columns get a zero offset because screenRect already includes the scroll offset.
        v2TempVector.x = v2TempVector.y = 0;
        foreach (EnvironmentItemLayer env in this.envsList)
        {
            env.OnDraw(screenRect, v2TempVector);
        }

        // draw divider line between environments
        for (i = 0; i < totalEnvs; i++)
        {
            if (i != totalEnvs - 1)
            {
                // The +343 and -343 cancel along with the two half widths, so this is screenRect.x
                // plus the divider's stored x, the same position the columns use.
                this.tmpRect.x = screenRect.x - screenRect.width / 2 + 343 + dividerRect[i].x + this.mRect.width / 2 - 686 / 2;
                this.tmpRect.y = screenRect.y + kTitleHeight + 4;
                this.tmpRect.width = dividerRect[i].width;
                this.tmpRect.height = dividerRect[i].height - 4;
                PlatformUtility.GUI_DrawTexture(this.tmpRect, levelDivider);
            }
        }

        // draw ends divider line
        if (isLastItem)
        {
            // The two ropes sit 88 and 590 pixels from the background's left edge, 43 pixels above
            // its bottom.
            this.tmpRect.x = screenRect.x + screenRect.width / 2 - 686 / 2 + 88;
            this.tmpRect.y = screenRect.y + kLevelTextureHeight - 43;
            this.tmpRect.width = mv2EndRopeTextureSize.x;
            this.tmpRect.height = mv2EndRopeTextureSize.y;
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, tmpRect, 0);

            this.tmpRect.x = screenRect.x + screenRect.width / 2 - 686 / 2 + 590;
            this.tmpRect.y = screenRect.y + kLevelTextureHeight - 43;
            this.tmpRect.width = mv2EndRopeTextureSize.x;
            this.tmpRect.height = mv2EndRopeTextureSize.y;
            PlatformUtility.GUI_DrawAtlasTexture(E_ATLAS_TYPES.E_ATLAS_FE, tmpRect, 0);
        }
    }

    #endregion

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
