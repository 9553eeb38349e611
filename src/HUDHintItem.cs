/*
 * Draws one illustrated hint page: a title above a picture, plus extra labels over the picture for
 * some hints. Per-hint data sits in static tables indexed by the hint id: texture path, title
 * string, title colour, and a Hashtable of label arrays for ids 1 and 2. The constructor loads the
 * texture, takes a per-instance copy of the labels shifted by the item's x, and prepares the
 * title. OnDraw then places everything relative to the draw offset.
 */
using UnityEngine;
using System.Collections;

public class HUDHintItem : UILayer
{
    private const float kfTitleYOffset = -40.0f;

    /// <summary>
    /// Indexed by hint id; the id given to the constructor must be 0 to 5 for this array and the
    /// two below.
    /// </summary>
    private static string[] mArrayOfHintItemResourceNames =
    {
        "FE/Ingame_Score_asset",
        "FE/coins_assets",
        "FE/xp_assets",
        "FE/Store_Leftside_asset",
        "FE/Store_Rightside_asset",
        "FE/hint_freeladybug"
    };

    /// <summary>
    /// Resolved through ResourceManager when the type is first used, because static field
    /// initializers run before the static constructor body.
    /// </summary>
    private static string[] mArrayOfHintItemNames =
    {
        ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_GET_HIGHER_SCORE_TO_BEAT_FRIEND),
        ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_COLLECT_COINS_TO_SPEND),
        ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_EARN_XP_TO_UNLOCK_ITEMS),
        ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LOAD_BOOST_ITEMS),
        ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_LOAD_DRAG_GADGETS),
        "Freed ladybug"
    };

    static HUDHintItem() {
        HUDHintItem.mArrayOfHintItemTextColors = new Color[]{
            new Color(141f/255f, 91f/255f, 15f/255f),
            new Color(141f/255f, 91f/255f, 15f/255f),
            new Color(141f/255f, 91f/255f, 15f/255f),
            new Color(141f/255f, 91f/255f, 15f/255f),
            new Color(141f/255f, 91f/255f, 15f/255f),
            new Color(141f/255f, 91f/255f, 15f/255f)
        };

        Hashtable kaTemp = new Hashtable();
        // Label positions: x is later shifted by the item's rect x, and y is used as is plus the
        // draw offset.
        kaTemp.Add(1,
            new HUDHintItem.kaSpecialText[] {
                new HUDHintItem.kaSpecialText(new Vector2(160, 300), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_COINS)),
                new HUDHintItem.kaSpecialText(new Vector2(140, 460), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_COLLECT_THESE)),
                new HUDHintItem.kaSpecialText(new Vector2(440, 460), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_SPEND_ON_THESE))
            }
        );
        kaTemp.Add(2,
            new HUDHintItem.kaSpecialText[] {
                new HUDHintItem.kaSpecialText(new Vector2(160, 300), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_XP)),
                new HUDHintItem.kaSpecialText(new Vector2(140, 460), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_EARN_THESE)),
                new HUDHintItem.kaSpecialText(new Vector2(440, 460), ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_TO_UNLOCK_THESE))
            }
        );
        HUDHintItem.kaSpecialTexts = kaTemp;
    }

    private static Color[] mArrayOfHintItemTextColors;
    public static Hashtable kaSpecialTexts;
    private Texture2D maCurrentHintTexture;
    private Rect mlRect;

    private int miHudId;
    private kaSpecialText[] mTextes;
    public HUDHintItem(Rect _rect, int _iHUDHitId)
    {
        mRect = _rect;
        mlRect = _rect;
        miHudId = _iHUDHitId;
        Init(_iHUDHitId);
    }

    private void Init(int _iHudHitId)
    {
        // Ids other than 1 and 2 have no Hashtable entry, so mTextes is null and those hints draw
        // no labels.
        maCurrentHintTexture = PlatformUtility.ResourceLoadForPlatform(HUDHintItem.mArrayOfHintItemResourceNames[_iHudHitId]) as Texture2D;
        // These arrays are shared by every instance, so each instance copies them and adds its
        // own rect x to the copy.
        mTextes = HUDHintItem.kaSpecialTexts[_iHudHitId] as kaSpecialText[];
        if (mTextes != null)
        {
            mTextes = (kaSpecialText[])mTextes.Clone();
            for (int _iIndex = 0; _iIndex < mTextes.Length; _iIndex++)
            {
                if (!mTextes[_iIndex].bSet)
                {
                    // For example, a label at x 160 on an item whose rect x is 768 ends up at 928.
                    mTextes[_iIndex].v2Pos.x += mlRect.x;
                    mTextes[_iIndex].bSet = true;
                }
            }

        }
        titleString = mArrayOfHintItemNames[miHudId];
        // Titles longer than 20 characters are passed to Widget.SplitLines.
        if (20 < titleString.Length)
        {
            titleString = Widget.SplitLines(titleString);
        }
    }

    GUIStyle _mrefHintTitleStyle;
    /// <summary>
    /// One style serves both the title and the extra labels: no wrapping, upper-centred, in the
    /// hint's colour.
    /// </summary>
    private GUIStyle mrefHintTitleStyle
    {
        get
        {
            if (_mrefHintTitleStyle == null)
            {
                _mrefHintTitleStyle = new GUIStyle(GUI.skin.GetStyle ("AchievementDesp"));
                _mrefHintTitleStyle.wordWrap = false;
                _mrefHintTitleStyle.font = PlatformUtility.LoadFont(12, 24, 48);
                _mrefHintTitleStyle.normal.textColor = HUDHintItem.mArrayOfHintItemTextColors[miHudId];
                _mrefHintTitleStyle.alignment = TextAnchor.UpperCenter;
            }
            return _mrefHintTitleStyle;
        }
    }
    private Rect tempRect;
    string titleString;
    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        mRect.x = mlRect.x + v2Offset.x;
        mRect.y = mlRect.y + v2Offset.y;

        // The title is drawn 40 above the rect, then y is restored so the picture uses the rect
        // itself.
        mRect.y += kfTitleYOffset;
        PlatformUtility.GUI_Label(mRect, titleString, mrefHintTitleStyle);
        mRect.y -= kfTitleYOffset;

        PlatformUtility.GUI_NonGraphicalDrawTexture(mRect, maCurrentHintTexture);

        if (mTextes != null)
        {
            for (int _iIndex = 0; _iIndex < mTextes.Length; _iIndex++)
            {
                // The size is measured with the title style, passed through GetOriginScreenVector,
                // and the label is centred on its position plus the draw offset. A 100×30 label at
                // (260, 300) with zero offset spans x 210 to 310 and y 285 to 315.
                Vector2 _textSize = mrefHintTitleStyle.CalcSize(new GUIContent(mTextes[_iIndex].tText));
                PlatformUtility.GetOriginScreenVector(ref _textSize);
                Rect _textRect = new Rect(mTextes[_iIndex].v2Pos.x - (_textSize.x) / 2, mTextes[_iIndex].v2Pos.y - (_textSize.y) / 2, _textSize.x, _textSize.y);
                _textRect.x += v2Offset.x;
                _textRect.y += v2Offset.y;
                PlatformUtility.GUI_Label(_textRect, mTextes[_iIndex].tText, mrefHintTitleStyle);
            }
        }
    }

    public override void OnProcess() 
    {
        base.OnProcess();
    }

    public override void OnDestroy()
    {
        maCurrentHintTexture = null;
        base.OnDestroy();
    }

    /// <summary>
    /// bSet marks a position that already carries the x shift, so Init applies the shift at most
    /// once per copy.
    /// </summary>
    private struct kaSpecialText
    {
        public Vector2 v2Pos;
        public string tText;
        public bool bSet;

        public kaSpecialText(Vector2 _v2Pos, string _s)
        {
            v2Pos = _v2Pos;
            tText = _s;
            bSet = false;
        }
    }
}
