/*
 * Shows one gnome portrait as a 128-pixel image centred in its slot; gnome ids above 1 are greyed
 * and captioned "Coming Soon".
 */
using UnityEngine;

public class GnomeItem : UILayer
{
    private const float kImageSize = 128;
    private Texture2D aGnomeImage;

    private int miGnomeId;
    private Rect mRect;
    private Rect tmpRect = new Rect();
    private GUIStyle _mrefTextStyle = null;

    public GnomeItem(Rect location, int gnomeId, string assetPath)
    {
        this.miGnomeId = gnomeId;
        aGnomeImage = PlatformUtility.ResourceLoadForPlatform(assetPath) as Texture2D;
        this.mRect = location;
        // 64 is half of kImageSize, so this centres the 128-pixel image vertically in the given
        // slot.
        this.mRect.y = this.mRect.y + this.mRect.height/2 - 64;
    }

    public Rect DrawRect
    {
        set
        {
            // Replaces the rectangle as given, without the vertical centring the constructor
            // applies.
            this.mRect = value;
        }
    }

    private GUIStyle refTextStyle
    {
        get
        {
            if (this._mrefTextStyle == null)
            {
                this._mrefTextStyle = new GUIStyle(GUI.skin.FindStyle("LeaderBoardTitle"));
                _mrefTextStyle.font = PlatformUtility.ResourceLoadForPlatform("Font/SAF_16") as UnityEngine.Font;
                this._mrefTextStyle.alignment = TextAnchor.MiddleCenter;
                this._mrefTextStyle.normal.textColor = Color.white;
            }
            return this._mrefTextStyle;
        }
    }

    #region Overrides

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        // Centres horizontally the same way, subtracting half the image size from the slot's
        // middle.
        this.tmpRect.x = parentRect.x + mRect.x + v2Offset.x + this.mRect.width / 2 - 64;
        this.tmpRect.y = parentRect.y + mRect.y + v2Offset.y;
        this.tmpRect.width = this.tmpRect.height = kImageSize;
        Color old = GUI.color;
        if (this.miGnomeId > 1) GUI.color = Color.grey;
        PlatformUtility.GUI_NonGraphicalDrawTexture (this.tmpRect, aGnomeImage);
        // The colour is restored before the caption so only the image is greyed and the "Coming
        // Soon" text keeps its style colour.
        GUI.color = old;
        if (this.miGnomeId > 1)
          PlatformUtility.GUI_Label(this.tmpRect, "Coming Soon", this.refTextStyle);
    }

    #endregion

    public override void OnDestroy()
    {
        this.aGnomeImage = null;
        
        base.OnDestroy();
    }
}
