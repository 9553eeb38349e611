/*
 * Draws one environment tile inside a level panel: the environment name as a tappable button, the
 * best score, the best XP multiplier, a waves-defeated line and, when the environment is still
 * locked, a lock icon with a buy-with-coins caption. setCurrentEnvironment loads the names and
 * saved progress into fields, and OnDraw only reads those fields plus the live high score. The
 * lazy style getters also fill the cached text sizes titleSize and wsize, so OnDraw must touch
 * them before it uses those sizes. HandleEvent and RefreshLevelData reload the saved unlock state
 * after the tile is built.
 */
using System;
using UnityEngine;

public class EnvironmentItemLayer : UILayer, EventListener
{
    private const float buttonSizeX = 320f;
    private const float buttonSizeY = 164f;
    private const float kFirstColumnGapOffsetX = 5f;
    private const float kLeftBoard = 40f;
    private const float kTextGapWidth = 10f;
    private const float kTextGapHeight = 14f;
    private const float kStartOffsetX = 0f;
    private const float kStartOffsetY = 40f;
    private const float kThirdColumnOffsetY = 30f;
    private const float kTextureOffY = 0f;
    private const float kStarSize = 48f;
    private const float kStarGap = 5f;
    private const float kLockSize = 80f;
    private int miCurrentLevelId;
    private int miEnvironmentId;
    private Rect mRect;
    private string msEnvFormalName;
    private string msEnvName;
    private bool mbIsValidEnv;
    private int waveCount;
    private string tRankText;
    private string tWaveDefeatedText;
    private string tHighestScoreText;
    /// <summary>
    /// Created once and refilled by reference from AutoSaveManager each time the saved state is
    /// reloaded; OnDraw reads its bUnlocked flag.
    /// </summary>
    private AutoSaveManager.EnvironmentInfo envInfo = new AutoSaveManager.EnvironmentInfo();
    /// <summary>
    /// One scratch rectangle reused for every element OnDraw places, so each block sets every field
    /// it needs before drawing.
    /// </summary>
    private Rect tmpRect = new Rect();
    private Vector2 titleSize = new Vector2();
    private GUIStyle _mrefEnvNameStyle = null;
    private GUIStyle _mrefLevelTextStyle = null;
    private string sWaveDefeatedtext = string.Empty;
    /// <summary>
    /// Height of the waves-defeated text, measured inside the refLevelTextStyle and
    /// refBuyWithCoinTextStyle getters rather than in OnDraw.
    /// </summary>
    private Vector2 wsize = new Vector2();
    /// <summary>
    /// Inset on both sides of the name button; a 128-wide tile leaves 108 for the button, or 96 on
    /// a small screen, where this becomes 16.
    /// </summary>
    private float kNameBoundary = 10f;
    private Color mrefTransparentColor = Color.white;
    private string tsBuyWithCoinText;
    private GUIStyle _refBuyWithCoinTextStyle = null;
    private Color kBuyWithCoinTextColor = new Color (141f / 255f, 91f / 255f, 15f / 255f);
    private float mfHighestXPMultiplier = 1f;

    /// <summary>
    /// Raised with a null sender and an EnvironmentTouchEventArgs carrying the level and
    /// environment ids when the name button is pressed.
    /// </summary>
    public event EventHandler LevelButtonInvokeHandler;

    public EnvironmentItemLayer(Rect location, int _level, int _env)
    {
        this.mRect = new Rect(location);
        this.mLayerID = 1;

        if (PlatformUtility.IsSmallScreen())
        {
            this.kNameBoundary = 16f;
        }

        this.tRankText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_RANK) + ": ";
        this.tWaveDefeatedText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_WAVE_DEFEATED);
        this.tHighestScoreText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_HIGHEST_SCORE) + ": ";
        this.tsBuyWithCoinText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUY_WITH_COIN);

        // register event handler
        EventsManager.Instance.AddListener(this, E_EVENT_TYPES.LEVEL_ITEM_NEED_UPDATE_EVENT);
        
        // get level data
        setCurrentEnvironment(_level, _env);
    }

    /// <summary>
    /// Call when lock/unlock level clicked.
    /// </summary>
    /// <param name="_level"></param>
    public void setCurrentEnvironment(int _level, int _env)
    {
        miCurrentLevelId = _level;
        miEnvironmentId = _env;

        EnvironmentInfo tEnvInfo = LevelMetaData.getEnvironment(_level, _env);
        msEnvName = tEnvInfo.environmentName;
        msEnvFormalName = tEnvInfo.environmentFormalName;
        // A count of zero or less leaves the waves line empty, so the later label draws nothing.
        int deaths = AutoSaveManager.Instance.getWavesDefeated(miCurrentLevelId, miEnvironmentId);
        if (deaths > 0)
        {
          // Chooses singular or plural by count: 1 gives "1 wave defeated", 3 gives "3 waves
          // defeated".
          sWaveDefeatedtext = string.Format(deaths <= 1 ? "{0} wave defeated" : "{0} waves defeated", deaths);
        }
        else
        {
          sWaveDefeatedtext = string.Empty;
        }
        // The observer is added on every call, not just once from the constructor.
        TouchEventManager.GetInstance().AddObserver(this);
        waveCount = AutoSaveManager.Instance.getLevelWaves(miCurrentLevelId, miEnvironmentId);
        mfHighestXPMultiplier = AutoSaveManager.Instance.getHighestXPMultiplier(miCurrentLevelId, miEnvironmentId);
        // Unlock state and validity are loaded last; HandleEvent reloads only these two and leaves
        // the name, waves text and multiplier untouched.
        AutoSaveManager.Instance.getEnvironmentInfo(miCurrentLevelId, miEnvironmentId, ref envInfo);
        mbIsValidEnv = LevelMetaData.isValidEnvironment(miCurrentLevelId, miEnvironmentId);
    }

    /// <summary>
    /// Handles the event.
    /// </summary>
    /// <param name="arg">Arg.</param>
    public void HandleEvent(EventArgs arg)
    {
        // Runs for LEVEL_ITEM_NEED_UPDATE_EVENT, the only event type the constructor registers
        // for.
        AutoSaveManager.Instance.getEnvironmentInfo(miCurrentLevelId, miEnvironmentId, ref envInfo);
        mbIsValidEnv = LevelMetaData.isValidEnvironment(miCurrentLevelId, miEnvironmentId);
    }

	private GUIStyle refEnvNameStyle{
		get{
			if( _mrefEnvNameStyle == null)
			{
				_mrefEnvNameStyle= new GUIStyle (GUI.skin.FindStyle("LeaderBoardTitle"));
                // The title is measured before the font is replaced below, so titleSize reflects
                // the skin's font, not the loaded one.
                this.titleSize = _mrefEnvNameStyle.CalcSize(new GUIContent(this.msEnvFormalName));
                PlatformUtility.GetOriginScreenVector(ref this.titleSize);
				_mrefEnvNameStyle.font= PlatformUtility.LoadFont(12,24,48);
				_mrefEnvNameStyle.alignment = TextAnchor.UpperCenter;
				_mrefEnvNameStyle.normal.textColor = Color.white;

                // add background texture so the text has more space to be touched
                _mrefEnvNameStyle.normal.background = CommonData.get1x1TextureNoAlpha();

				// Red text while pressed gives touch feedback; the background is set again for the
				// active state so the tappable area stays the same.
				_mrefEnvNameStyle.active.textColor = new Color(1,0,0);
                _mrefEnvNameStyle.active.background = CommonData.get1x1TextureNoAlpha();

			}
			return _mrefEnvNameStyle;
		}
	}
    
	private GUIStyle refLevelTextStyle{
		get{
			if( _mrefLevelTextStyle == null)
			{
				_mrefLevelTextStyle= new GUIStyle (GUI.skin.FindStyle("LevelDescription"));
				_mrefLevelTextStyle.alignment = TextAnchor.MiddleCenter;
				_mrefLevelTextStyle.font= PlatformUtility.LoadFont(10, 16, 40);
                // wsize is measured from the waves text as it stands on first access and is not
                // measured again when setCurrentEnvironment changes that text.
                this.wsize = _mrefLevelTextStyle.CalcSize(new GUIContent(this.sWaveDefeatedtext));
                PlatformUtility.GetOriginScreenVector(ref this.wsize);
			}
			return _mrefLevelTextStyle;
		}
	}


    #region LockHandler

    /// <summary>
    /// Reloads only the saved environment info, and with it the locked or unlocked look, without
    /// rebuilding names or scores.
    /// </summary>
    public void RefreshLevelData()
    {
        AutoSaveManager.Instance.getEnvironmentInfo(miCurrentLevelId, miEnvironmentId, ref envInfo);
    }

    #region Overrides
    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        float itemWidth = 384f;
        float startX = parentRect.x + this.mRect.x + v2Offset.x;
        float startY = parentRect.y + this.mRect.y;

        Color bkColor = GUI.color;
        // A copy of the current GUI colour at 0.7 alpha; locked tiles draw everything below faded,
        // and the original colour is restored at the end of OnDraw so later GUI calls are not
        // faded.
        this.mrefTransparentColor = bkColor;
        this.mrefTransparentColor.a = 0.7f;
        if (!envInfo.bUnlocked)
        {
            GUI.color = this.mrefTransparentColor;
        }

        // environment name
        Vector2 textSize = this.refLevelTextStyle.CalcSize(new GUIContent(this.msEnvFormalName));
        PlatformUtility.GetOriginScreenVector(ref textSize);
        // The name rectangle starts kTextGapHeight (14) below the tile top and is inset by
        // kNameBoundary on each side.
        this.tmpRect.x = startX + this.kNameBoundary;
    	this.tmpRect.y = startY + kTextGapHeight;
    	this.tmpRect.width = this.mRect.width - this.kNameBoundary * 2;
    	this.tmpRect.height = this.mRect.height - kTextGapHeight;
        this.refEnvNameStyle.alignment = TextAnchor.UpperCenter;
        // A disabled tile still shows its name, but as a plain label that cannot be pressed.
        if (this.IsEnabled())
        {
            GUI.depth = 2;

            if( PlatformUtility.GUI_Button(this.mLayerID,this.tmpRect,
			  this.msEnvFormalName,this.refEnvNameStyle))  
			{		
                if (LevelButtonInvokeHandler != null)
                {
                    // Null check so a tile with no subscribers can still be pressed without
                    // throwing.
                    LevelButtonInvokeHandler(null, new EnvironmentTouchEventArgs(miCurrentLevelId, miEnvironmentId));
                }

				AudioManager.Instance.PlayEffect("ButtonSelect");
			}
        }
        else
        {
            PlatformUtility.GUI_Label(this.tmpRect, this.msEnvFormalName, this.refEnvNameStyle);
        }

        // high score
        int iEnvHighScore = AutoSaveManager.Instance.getLevelHighestScore(this.miCurrentLevelId, this.miEnvironmentId);
        string sEnvHighScore = "Highest Score:" + iEnvHighScore;
        Vector2 highScoreSize = this.refLevelTextStyle.CalcSize(new GUIContent(sEnvHighScore));
        PlatformUtility.GetOriginScreenVector(ref highScoreSize);
        // Moves down by the name height plus one high-score line, leaving a blank line between the
        // name and the score.
        this.tmpRect.y += textSize.y + highScoreSize.y;
        this.tmpRect.height = highScoreSize.y;
        // The line's space is reserved even when the score is zero, so the rows below keep their
        // positions.
        if (iEnvHighScore > 0)
        {
            PlatformUtility.GUI_Label(this.tmpRect, sEnvHighScore, this.refLevelTextStyle);
        }

        this.tmpRect.y += highScoreSize.y;
        string sHighestXPMultiplier = string.Format("Highest Multiplier: {0:0.0}", this.mfHighestXPMultiplier);
        Vector2 hxpSize = this.refLevelTextStyle.CalcSize(new GUIContent(sHighestXPMultiplier));
        PlatformUtility.GetOriginScreenVector(ref hxpSize);
        this.tmpRect.height = hxpSize.y;
        // Shown only above 1; for example 2.5 prints "Highest Multiplier: 2.5" with one decimal
        // place.
        if (this.mfHighestXPMultiplier > 1f)
        {
            PlatformUtility.GUI_Label(this.tmpRect, sHighestXPMultiplier, this.refLevelTextStyle);
        }

        // waves defeated text
        float itemHeight = mRect.width;
        // tmpRect.height is the multiplier line height here, so the block below is pushed down two
        // such lines from the tile top.
        startY += this.tmpRect.height * 2;
        // Leaves room for a 48-pixel star row plus 8 pixels before the waves text.
        float defeatedTextY = startY + kStarSize + 8f;

        this.tmpRect.x = startX;
        this.tmpRect.y = defeatedTextY;
        this.tmpRect.width = itemHeight;
        // wsize is already set, because refLevelTextStyle was read earlier in this method to
        // measure the name.
        this.tmpRect.height = this.wsize.y;
        PlatformUtility.GUI_Label(this.tmpRect, this.sWaveDefeatedtext, this.refLevelTextStyle);
        defeatedTextY += this.wsize.y;

    	float lockLabelY = startY;
        startX = parentRect.x + this.mRect.x + v2Offset.x;
    	float lockLabelX= startX;

	    startX +=  mRect.width/2 - 79.5f;

		float _endsizey = titleSize.y * 3;

    	// Level is not unlocked ?
        if (!envInfo.bUnlocked)
        {
            // show lock icon and price or show unlock icon and price
            float labelSize = kLockSize;
            if (PlatformUtility.IsSmallScreen())
            {
                // The lock shrinks to 72 on small screens.
                labelSize *= 0.9f;
            }
            // Centres the lock horizontally in the tile; vertically its top sits a quarter of its
            // size above the tile's middle, e.g. 20 above for an 80 icon.
            tmpRect.x = lockLabelX + mRect.width / 2 - labelSize / 2;
            tmpRect.y = parentRect.y + this.mRect.y + mRect.height / 2 - labelSize / 4;
            tmpRect.width = labelSize;
            tmpRect.height = labelSize;

            PlatformUtility.GUI_DrawTexture(
                tmpRect,
                UILogic.aLevelLockedTexture);
            // The caption shares the lock's rectangle and relies on the LowerCenter alignment of
            // its style to sit along the icon's bottom edge.
            PlatformUtility.GUI_Label(tmpRect, this.tsBuyWithCoinText, this.refBuyWithCoinTextStyle);
        }

        // Restores the colour saved at the start, undoing the locked-tile fade.
        GUI.color = bkColor;
    }
    #endregion
    #endregion


    private GUIStyle refBuyWithCoinTextStyle
    {
        get
        {
            if (this._refBuyWithCoinTextStyle == null)
            {
                this._refBuyWithCoinTextStyle = new GUIStyle(UnityEngine.GUI.skin.FindStyle("LevelDescription"));
                this._refBuyWithCoinTextStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
                this._refBuyWithCoinTextStyle.font = PlatformUtility.LoadFont(10, 16, 40);
                this._refBuyWithCoinTextStyle.wordWrap = false;
                // This assignment replaces the MiddleCenter set three lines above.
                this._refBuyWithCoinTextStyle.alignment = TextAnchor.LowerCenter;

                // Measuring here also overwrites wsize, using this style's font.
                this.wsize = this._refBuyWithCoinTextStyle.CalcSize(new GUIContent(this.sWaveDefeatedtext));
                PlatformUtility.GetOriginScreenVector(ref this.wsize);
            }
            return this._refBuyWithCoinTextStyle;
        }
    }

    public override void OnDestroy()
    {
        // Unregisters from the event manager so the tile no longer receives update events after it
        // is destroyed.
        EventsManager.Instance.RemoveListener(this);
        base.OnDestroy();
    }
}
