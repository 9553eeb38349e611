/*
 * Builds a horizontally scrolling picker with one GnomeItem page per icon path, laid side by side
 * one panel width apart. It starts on the page saved in the user profile, draws a shadowed
 * heading, arrows and all pages inside a clipped GUI group, and in OnProcess writes the page now
 * showing back to the profile as a one-based id. Destroy releases the pages, textures, touch
 * observer and the shared heading string.
 */
using System.Collections;
using UnityEngine;
using System.Text;

public class GnomeSelectorLayer : UIHorizontalScrollScreen
{

    #region Data Members

    // Screens data
    ArrayList gnomeItems;
    /// <summary>
    /// Holds the zero-based page after Init, then the one-based id once OnProcess runs.
    /// </summary>
    int iCurrentGnome = 1;

    // Scroll arrow png
    Texture2D aArrowLeft;
    Texture2D aArrowRight;

    // Rect information
    Rect rectLeft;
    Rect rectRight;
    Rect mlRect;
    Rect tmpRect;

    /// <summary>
    /// Order sets each page's gnome id: index 0 is the first path, and GnomeItem greys every id
    /// above 1.
    /// </summary>
    string[] gnomeIconsResourcePath = { "FE/icon_gnome2", "FE/icon_gnome1", "FE/icon_gnome5", "FE/icon_gnome4", "FE/icon_gnome3" };

    private const float kBorderWidth = 10.0f;
    private const float arrowSize = 10.0f;
    #endregion

    static string STR_SELECT_GNOME;

    private Rect mRelativeRect;

    public GnomeSelectorLayer(Rect _rect, int _defaultSelectID) : base(new Rect(), 0, 0)
    {
        // The base scroller is built with an empty rect; setting the scroll step to the panel
        // width makes one step move exactly one page.
        this.offDistance = (int) _rect.width;
        this.mlRect = new Rect(_rect);
        this.mLayerID = 1;

        Init(_defaultSelectID);
    }

    private void Init(int _defaultSelectID)
    {
        // Arrows and touch handling exist only when there is more than one page to scroll to.
        if (this.gnomeIconsResourcePath.Length > 1)
        {
            this.aArrowLeft = PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_left") as Texture2D;
            this.aArrowRight = PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_right") as Texture2D;
        }

        this.gnomeItems = new ArrayList();
        this.miTotalPages = 0;

        float sposx = 0;            
        float sposy = 0;

        int i = 0;

        for (int j = 0; j < this.gnomeIconsResourcePath.Length ; ++j)            
        {
            // Each page gets the full panel size and sits one width further right, so page j
            // starts at j times the width.
            GnomeItem item = new GnomeItem(new Rect(sposx, sposy, 
                                                    this.mlRect.width,
                                                    this.mlRect.height), 
                                                    j,
                                                    this.gnomeIconsResourcePath[j]);
            this.gnomeItems.Add(item);
            sposx += this.mlRect.width;

            this.miTotalPages++;
            i++;
        }
        
        // Draw arrows to indicate scrolling
        rectLeft = new Rect(mlRect.x + kBorderWidth - 5, mlRect.y + (mlRect.height - arrowSize) / 2, arrowSize, arrowSize);
        rectRight = new Rect(mlRect.x + mlRect.width - kBorderWidth, mlRect.y + (mlRect.height - arrowSize) / 2, arrowSize, arrowSize);

        if (this.gnomeIconsResourcePath.Length > 1)
        {
            TouchEventManager.GetInstance().AddObserver(this);
        }

        this.iCurrentGnome = AutoSaveManager.Instance.mUserProfile.iGnomeCharacterID;

        // Converts the saved one-based id to a zero-based page, e.g. saved 3 opens page 2;
        // anything outside 1 to 5 opens the first page.
        if (this.iCurrentGnome <= 5 && this.iCurrentGnome >= 1)
        {
            this.iCurrentGnome--;
        }
        else
        {
            this.iCurrentGnome = 0;
        }
        this.SetNextPage(this.iCurrentGnome, false);

        // Static, so all selectors share it, and Destroy clearing it affects every instance until
        // Init runs again.
        GnomeSelectorLayer.STR_SELECT_GNOME = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_SELECT_GNOME);

    }

    #region Overrides

    public override void GUI_DrawScreen(Vector2 v2Offset)
    {
        this.mRect.x = this.mlRect.x + v2Offset.x;
        this.mRect.y = this.mlRect.y + v2Offset.y;
        this.mRect.width = this.mlRect.width;
        this.mRect.height = this.mlRect.height;
        // A fresh style is built every frame for the heading.
        GUIStyle tmpStyle = new GUIStyle(GUI.skin.GetStyle("LevelDescription"));
        tmpStyle.font = PlatformUtility.LoadFont(10, 16, 40);
        tmpStyle.normal.textColor = Color.gray;
        // The heading is drawn twice, grey 2 pixels right and down and then white on top, giving a
        // drop shadow.
        this.tmpRect.x = this.mRect.x + 2;
        this.tmpRect.y = this.mRect.y - 28;
        this.tmpRect.width = this.mRect.width;
        this.tmpRect.height = 40;
        PlatformUtility.GUI_Label(tmpRect, STR_SELECT_GNOME, tmpStyle);

        tmpStyle.normal.textColor = Color.white;
        this.tmpRect.x = this.mRect.x;
        this.tmpRect.y = this.mRect.y - 30;
        this.tmpRect.width = this.mRect.width;
        this.tmpRect.height = 40;
        PlatformUtility.GUI_Label(tmpRect, STR_SELECT_GNOME, tmpStyle);

        // draw level group
        GUI.BeginGroup(PlatformUtility.GetPlatformRect(this.mRect));
        
        // left arrow
        this.tmpRect.x = rectLeft.x + v2Offset.x - this.mRect.x;
        // Inside the group, positions are relative to the group origin; subtracting mRect.x
        // cancels the offset, leaving the left arrow 5 pixels from the group's left edge.
        this.tmpRect.y = rectLeft.y + v2Offset.y - this.mRect.y;
        this.tmpRect.width = rectLeft.width;
        this.tmpRect.height = rectLeft.height;
        if (this.gnomeIconsResourcePath.Length > 1)
        {
            PlatformUtility.GUI_DrawTexture(this.tmpRect,aArrowLeft);
        }
        // right arrow
        this.tmpRect.x = rectRight.x + v2Offset.x - this.mRect.x;
        this.tmpRect.y = rectRight.y + v2Offset.y - this.mRect.y;
        this.tmpRect.width = rectRight.width;
        this.tmpRect.height = rectRight.height;
        if (this.gnomeIconsResourcePath.Length > 1)
        {
            PlatformUtility.GUI_DrawTexture(this.tmpRect,aArrowRight);
        }


        // Pages draw relative to the group origin and shift by the current page offset, so only
        // the scrolled-to page falls inside the clipped area.
        this.mRelativeRect.x = 0;
        this.mRelativeRect.y = 0;
        this.mRelativeRect.width = this.mRect.width;
        this.mRelativeRect.height = this.mRect.height;
        foreach (UILayer g in this.gnomeItems)
        {
            g.OnDraw(mRelativeRect, this.getCurrentPageOffset());
        }
        
        GUI.EndGroup();
    }

    public override void OnProcess()
    {
        // Compares against page+1 and stores page+1. The stored id is therefore one
        // higher than the page, matching the decrement in Init; the value written to iCurrentGnome
        // also makes the next check false while the page is unchanged.
        if (this.iCurrentGnome != this.getCurrentPage() + 1)
        {
            this.iCurrentGnome = this.getCurrentPage() + 1;
            DebugLogger.DEBUG_INFO("Pick up gnome: " + this.iCurrentGnome);
            AutoSaveManager.Instance.mUserProfile.iGnomeCharacterID = this.iCurrentGnome;
        }
        base.OnProcess();
    }
    #endregion

    public int GetCurrentCharacterIdx()
    {
        // Zero-based, one less than the id OnProcess stores in the profile.
        return this.getCurrentPage();
    }

    public void Destroy()
    {
        foreach (UILayer i in this.gnomeItems)
        {
            i.OnDestroy();
        }

        this.gnomeItems.Clear();
        this.gnomeItems = null;

        this.aArrowLeft = null;
        this.aArrowRight = null;
        GnomeSelectorLayer.STR_SELECT_GNOME = null;

        // Stops touch input reaching the selector before the base class tears down.
        TouchEventManager.GetInstance().RemoveObserver(this);

        base.Destroy();
    }
}
