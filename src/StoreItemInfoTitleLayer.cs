/*
 * Draws the header of an item's info view from a referenced StoreItem. It shows the icon and level
 * bubble through StoreItem.RenderIconNBubble, the name with a drop shadow, the real-money price
 * for app store items, and the description below. Init must run before OnDraw because drawing
 * reads the item reference; Resize only moves the layer. Both styles are built lazily and are
 * changed during each draw, then restored or overwritten before their next use.
 */
using UnityEngine;

public class StoreItemInfoTitleLayer : UILayer {

    private StoreItem _mrefStoreItem;

    private GUIStyle _labelStyle;
    /// <summary>
    /// Built once from the skin's StoreItemDetail style; OnDraw sets its colour and alignment on
    /// every draw.
    /// </summary>
    public GUIStyle labelStyle
    {
        get
        {
            if (_labelStyle == null)
            {
                _labelStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
                _labelStyle.font = PlatformUtility.LoadFont(10, 20, 40);
            }
            return _labelStyle;
        }
    }

    private GUIStyle _titleStyle;
    /// <summary>
    /// Built once from StoreItemSubTitle with lower-left alignment and no content offset; OnDraw
    /// shifts the offset and resets it to zero.
    /// </summary>
    private GUIStyle titleStyle
    {
        get
        {
            if (_titleStyle == null)
            {
                _titleStyle = new GUIStyle(GUI.skin.GetStyle("StoreItemSubTitle"));
                _titleStyle.font = PlatformUtility.LoadFont(12, 20, 40);
                _titleStyle.alignment = TextAnchor.LowerLeft;
                _titleStyle.contentOffset = Vector2.zero;
            }
            return _titleStyle;
        }
    }

    public StoreItemInfoTitleLayer()
    {

    }

    public void Init(Rect _rect, StoreItem _refStoreItem)
    {
        mRect = _rect;
        _mrefStoreItem = _refStoreItem;
    }

    public void Resize(Rect _rect)
    {
        mRect = _rect;
    }

    public override void OnDraw()
    {
        // Init for icons
        float fBorderSize = 14;
        Vector2 imgSize = new Vector2(26, 36);

        // The icon start is 26 right and 36 down from the layer's corner, and centring uses the
        // item's own tile width.
        float startx = mRect.x + imgSize.x;
        float starty = mRect.y + imgSize.y;

        Rect RectIcon = StoreItem.RenderIconNBubble(startx, starty, _mrefStoreItem.mRect.width, _mrefStoreItem.itemTexture, _mrefStoreItem.itemAmountBubble, _mrefStoreItem.ItemId);
        startx += RectIcon.x;

        // A 400 by 97 title box; its upper half holds the name and its lower half the price.
        Rect titleRect = new Rect(-50, -14, 400, 97);
        float titleXOffset = 52;
        float titleYOffset = 46;

        titleRect.x += startx + 30;
        titleRect.y += starty;

        Rect r2 = new Rect(titleRect.x, titleRect.y, titleRect.width, titleRect.height / 2);

        //	Draw Title
        Color oldColor = titleStyle.normal.textColor;
        TextAnchor olgAnchor = titleStyle.alignment;
        // Shadow pass: the offset moves from zero to (-1,-1) for the gray copy, then back for the
        // white copy.
        titleStyle.contentOffset -= new Vector2(1, 1);
        titleStyle.normal.textColor = Color.gray;
        PlatformUtility.GUI_Label(r2, _mrefStoreItem.sItemName, titleStyle);
        titleStyle.contentOffset += new Vector2(1, 1);
        titleStyle.normal.textColor = Color.white;
        PlatformUtility.GUI_Label(r2, _mrefStoreItem.sItemName, titleStyle);
        titleStyle.alignment = olgAnchor;
        titleStyle.contentOffset = Vector2.zero;

        //	Draw Gnomero
        r2.y += titleRect.height/ 2;
        oldColor = labelStyle.normal.textColor;
        labelStyle.normal.textColor = CommonData.kBrown;
        int i = _mrefStoreItem.iGnomero;
        string currencyStr = (Widget.NumberFormat(i));

        // Weapons show no price here; app store items show the symbol plus the real-money amount.
        if (_mrefStoreItem.IsAppStoreItem)
        {
            currencyStr = _mrefStoreItem.currencySymbol +Widget.NumberFormat(_mrefStoreItem.fRealMoney );
        }else{
            currencyStr = "";
        }
       

        Vector2 size = labelStyle.CalcSize(new GUIContent(currencyStr));
        PlatformUtility.GetOriginScreenVector(ref size);

        titleStyle.alignment = TextAnchor.MiddleLeft;

        float offsetY = 0;
        // On small screens the price is indented 25 pixels instead of 52 and dropped 4 pixels.
        if (PlatformUtility.IsSmallScreen())
        {
            titleXOffset = 25;
            offsetY = 4;
        }
        titleStyle.contentOffset = new Vector2(titleXOffset, offsetY);
        PlatformUtility.GUI_Label(r2, currencyStr, titleStyle);
        titleStyle.contentOffset = Vector2.zero;

        // The description box is 80% of the layer width and 25% of its height, centred, and 140
        // pixels below the top. For a width of 500 it is 400 wide and starts 50 pixels in. Small
        // screens widen it to 90% and nudge it 4 pixels right.
        Vector2 descriptionRectsize = new Vector2(mRect.width * 80 / 100, mRect.height*25/100);
        Vector2 descriptionRectOffset = new Vector2(mRect.x, 140);
        descriptionRectOffset.x += (mRect.width - descriptionRectsize.x) / 2;
        descriptionRectOffset.y += mRect.y;

        if (PlatformUtility.IsSmallScreen())
        {
            descriptionRectsize.x = mRect.width* 90 / 100;
            descriptionRectOffset.x = mRect.x + (mRect.width - descriptionRectsize.x) / 2 + 4;
        }
        labelStyle.alignment = TextAnchor.UpperLeft;
        Rect descRect = new Rect(descriptionRectOffset.x, descriptionRectOffset.y, descriptionRectsize.x, descriptionRectsize.y);
        
        PlatformUtility.GUI_Label(descRect, _mrefStoreItem.sItemDescription, labelStyle);

    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
