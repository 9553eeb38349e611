/*
 * Loads, caches and looks up a Unity game's UI textures, localized strings, texture path and size
 * tables, and texture atlas sub-rectangles. The first read of Instance constructs the object,
 * creates the texture cache and runs Init. Init parses four XML text assets under LevelData into
 * hashtables and a per-atlas dictionary of normalized rectangles, which the lookup methods then
 * read. Fixed textures are fetched lazily through PlatformUtility.ResourceLoadForPlatform and held
 * in private fields until ClearUnusedAssets nulls or destroys them, while arbitrary paths go
 * through LoadTexture and UnloadTexture, which share mResourceArray. Atlas rectangles are stored
 * as fractions of the atlas size with a flipped Y axis and are converted back to pixels on
 * request.
 */
using System;
using System.Collections;
using System.Xml;

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The constructor is private and only Instance calls it, so the class is used through that single
/// lazily created object.
/// </summary>
public class ResourceManager
{

    /// <summary>
    /// Fixed pixel sizes for laying out UI elements; of these constants, only
    /// kPostButtonTextureHeight is read inside this class, by the cancel button size properties.
    /// </summary>
    public const float kRopeStartWidth = 36.0f;
    public const float kRopeStartHeight = 171.0f;

    // View options
    public const float kOptionBGWidth = 547.0f;
    public const float kOptionBGHeight = 708.0f;

    // UI Constant Size
    public const float kfPauseButtonTextureWidth = 128.0f;
    public const float kfPauseButtonTextureHeight = 128.0f;

    public const float kfRankTextureWidth = 32.0f;
    public const float kfRankTextureHeight = 64.0f;

    public const float kfIconXPSizeX = 64.0f;
    public const float kfIconXPSizeY = 48.0f;

    public const float kGnomePlayerTextureSize = 64;
    public const float kWeaponItemTextureWidth = 135.0f;
    public const float kWeaponItemTextureHeight = 135.0f;

    public const float kGnomeroTextureSize = 32;

    public const float kBuyButtonTextureWidth = 155.0f;
    public const float kBuyButtonTextureHeight = 65.0f;

    public const float kBuyButtonHighlightTextureWidth = 155.0f;
    public const float kBuyButtonHighlightTextureHeight = 65.0f;

    public const float kEqualTextureWidth = 23.0f;
    public const float kEqualTextureHeight = 23.0f;

    public const float kOtherItemHighlightTextureWidth = 135.0f;
    public const float kOtherItemHighlightTextureHeight = 135.0f;

    public const float kaSmallHArrowWidth = 30.0f;
    public const float kaSmallHArrowHeight = 22.0f;
    public const float kaFlashyArrowSize = 128.0f;

    public const float kHelpButtonSize = 96.0f;

    public const float kaSmallArrowWidth    = 22.0f;
    public const float kaSmallArrowHeight    = 30.0f;

    public const float kStoreCategoryWidth        = 160.0f;
    public const float kStoreCategoryHeight        = 74.0f;

    public const float kPostButtonTextureWidth = 140.0f;
    public const float kPostButtonTextureHeight = 50.0f;
    /// <summary>
    /// Pairs a resource path with its pixel size. The constructor converts the integer width and
    /// height to floats, and Width and Height just read the vector back.
    /// </summary>
    public struct tTEXTURESIZE
    {
        public string mtsTexturePath;
        public Vector2 mv2TextureSize;

        public tTEXTURESIZE(string _tsTexturePath, int width, int height)
        {
            this.mtsTexturePath = _tsTexturePath;
            this.mv2TextureSize.x = (float)width;
            this.mv2TextureSize.y = (float)height;
        }
        
        public float Width
        {
            get { return this.mv2TextureSize.x; }
        }
        public float Height
        {
            get { return this.mv2TextureSize.y; }
        }
    }
    
    /// <summary>
    /// Describes one texture atlas. The meta path is a format string whose {0} is filled with the
    /// platform resource name, the assets path names the atlas texture, and mrAtlasRect holds the
    /// atlas pixel size once InitTextureAtlasRectDictionaryForType has run; until then its width
    /// and height are zero.
    /// </summary>
    private class tAtlasInfo
    {
        public E_ATLAS_TYPES meAtlasType;
        public string mtsAtlasMetaPath;
        public string mtsAtlasAssetsPath;
        public Rect mrAtlasRect;
        public tAtlasInfo( E_ATLAS_TYPES _type, string _metaPath, string _srcAssetPath)
        {
            meAtlasType = _type;
            mtsAtlasMetaPath = _metaPath;
            mtsAtlasAssetsPath = _srcAssetPath;
            mrAtlasRect = new Rect();
        }

        /// <summary>
        /// Stores the atlas pixel size with the origin at zero. GetOriginAtlasTextureTypedRectById
        /// multiplies normalized rects by this width and height, so it must be set before that call
        /// or every result collapses to zero size.
        /// </summary>
        public void setSize( ref Vector2 _v2 )
        {
            mrAtlasRect.x = mrAtlasRect.y = 0f;
            mrAtlasRect.width = _v2.x;
            mrAtlasRect.height = _v2.y;
        }
    }
        
    #region Variables

    /// <summary>
    /// Holds the single instance; it stays null until Instance is first read.
    /// </summary>
    static private ResourceManager mInstance = null;

    /// <summary>
    /// Starts as an empty rect and is set to 768 by 1024 at the end of Init.
    /// </summary>
    public Rect kaFullScreenRect = new Rect();

    /// <summary>
    /// Cache used by LoadTexture and UnloadTexture, keyed by resource path. It is assigned in
    /// Instance right after construction and before Init, not in the constructor.
    /// </summary>
    private Hashtable mResourceArray;

    private Texture2D aGnomePlayerTexture = null;
    private Texture2D aGnomeroTexture = null;
    private Texture2D aCentiglyphTexture = null;
    private Texture2D _refPauseButtonTexture = null;
    private Texture2D _refPauseButtonHeightTexture = null;
    private Texture2D _refWeaponLevelOneTexture = null;
    private Texture2D _refWeaponLevelTwoTexture = null;
    private Texture2D _refWeaponLevelThreeTexture = null;
    /// <summary>
    /// These three fields are static, unlike the other texture fields, so their cached textures
    /// live on the type rather than on the instance; ClearUnusedAssets still resets them.
    /// </summary>
    static private Texture2D _mrefGreenBubble = null;
    static private Texture2D _mrefBlueBubble = null;
    static private Texture2D _mrefIconXP = null;
    private Texture2D _refWeaponLevelFourTexture = null;
    private Texture2D _refWeaponLevelFiveTexture = null;
    private Texture2D aBuyButtonTexture = null;
    private Texture2D aBuyButtonHighlightTexture = null;
    private Texture2D aCancelButtonTexture = null;
    private Texture2D aCancelButtonTextureHighlight = null;
    private Texture2D aEqualTexture = null;
    private Texture2D aOtherItemHighlightTexture = null;
    private Texture2D aShopOverlayTexture = null;
    private Texture2D aVerticalBarTop = null;
    private Texture2D aVerticalBarBottom = null;
    private Texture2D aVerticalBar = null;
    private Texture2D aLadybugBubbleIconTexture = null;
    private Texture2D aArrowSmallUpTexture = null;
    private Texture2D aArrowSmallDownTexture = null;
    private Texture2D aArrowFlashyTexture = null;
    private Texture2D aPressedArrowFlashyTexture = null;

    private Texture2D aHelpButtonTexture = null;
    private Texture2D aHelpButtonPressedTexture = null;

    private Texture2D aArrowLeftFlashyTexture = null;
    private Texture2D aPressedArrowLeftFlashyTexture = null;

    private Texture2D aArrowSmallLeftTexture = null;
    private Texture2D aArrowSmallRightTexture = null;
    private Texture2D aStoreCategoryBackgroundTexture = null;
    private Texture2D aStoreCategoryBackgroundHighlightedTexture = null;

    // localized strings
    static SystemLanguage kSystemLanguage = SystemLanguage.English;
    /// <summary>
    /// Empty until LanguageCode is first read; any length other than two makes that getter
    /// recompute it.
    /// </summary>
    static string kLanguageCode = string.Empty;
    static string defaultLanguageCode = "en";

    /// <summary>
    /// Maps integer string ids, stored as boxed int keys, to text in the current language; filled
    /// by InitHashList.
    /// </summary>
    private Hashtable localizedStrings;
    /// <summary>
    /// Resource names under LevelData for the strings, texture path and texture size XML files.
    /// </summary>
    static string _sFileName = "ResourceStrings";
    static string _sTexturePathFileName = "IngameTexturePath";
    static string _sTextureSizeFileName = "UITextureSize";
    /// <summary>
    /// Texture name to full path string, filled by InitHashIngameTexturePathDictionary.
    /// </summary>
    private Hashtable mArrayTexturePathTables;
    /// <summary>
    /// Source path exactly as written in the size XML, mapped to a boxed tTEXTURESIZE.
    /// </summary>
    private Hashtable mArrayTextureSizeTables;
    
    /// <summary>
    /// Per atlas type, texture id to a rect in normalized 0 to 1 coordinates with a bottom-left
    /// origin. An inner dictionary exists only after the atlas XML yields an entry with a
    /// non-negative id; lookups for a type without one throw KeyNotFoundException from the outer
    /// dictionary.
    /// </summary>
    private Dictionary<E_ATLAS_TYPES, Dictionary<int, Rect>> mArrayOfTextureAtlasCategories = new Dictionary<E_ATLAS_TYPES, Dictionary<int, Rect>>();
    private Texture2D aTexture1RedPixel;
    private Texture2D aTexture1BlackPixel;
    private Texture2D aFadedTexture1x1;
    private Texture2D aLadybugTexture;
    private Texture2D aOnePixelTextureBlank;

    /// <summary>
    /// Static table from atlas type to its tAtlasInfo, with only the FE atlas registered. A type
    /// missing here returns null from the Hashtable, so the casts below that read fields from it
    /// throw NullReferenceException.
    /// </summary>
    private static Hashtable kAtlasInfos = new Hashtable()
    {{ E_ATLAS_TYPES.E_ATLAS_FE, new tAtlasInfo( E_ATLAS_TYPES.E_ATLAS_FE, "{0}FE_AtlasTexturesID", "FE/FE_Atlas")},};
    #endregion

    /// <summary>
    /// Creates the string and table hashtables; mResourceArray and the parsed content are filled
    /// afterwards by Instance and Init.
    /// </summary>
    private ResourceManager()
    {
        localizedStrings = new Hashtable();
        mArrayTextureSizeTables = new Hashtable();
        mArrayTexturePathTables = new Hashtable();
    }

    #region Variables_Getter_Setter
    /// <summary>
    /// Lazy getter: the first read loads the resource and caches it in the field, and later reads
    /// return the field until ClearUnusedAssets nulls it. The as cast leaves null when the load
    /// fails or yields something other than a Texture2D, so a missing asset is retried on every
    /// read. The texture getters below follow the same pattern.
    /// </summary>
    public Texture2D PauseButtonTexture
    {
        get
        {
            if (_refPauseButtonTexture == null)
            {
                _refPauseButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/Icon-restart") as Texture2D;
            }

            return _refPauseButtonTexture;
        }
    }
    /// <summary>
    /// Reset by ClearUnusedAssets together with PauseButtonTexture, so both reload on their next
    /// read.
    /// </summary>
    public Texture2D PauseButtonHeightTexture
    {
        get
        {
            if (_refPauseButtonHeightTexture == null)
            {
                _refPauseButtonHeightTexture = PlatformUtility.ResourceLoadForPlatform("FE/Icon-restart_highlight") as Texture2D;
            }

            return _refPauseButtonHeightTexture;
        }
    }
    public Texture2D WeaponLevelOneTexture
    {
        get
        {
            if (_refWeaponLevelOneTexture == null)
            {
                _refWeaponLevelOneTexture = PlatformUtility.ResourceLoadForPlatform("FE/LevelOne") as Texture2D;
            }
            
            return _refWeaponLevelOneTexture;
        }
    }
    public Texture2D WeaponLevelTwoTexture
    {
        get
        {
            if (_refWeaponLevelTwoTexture == null)
            {
                _refWeaponLevelTwoTexture = PlatformUtility.ResourceLoadForPlatform("FE/LevelTwo") as Texture2D;
            }
            
            return _refWeaponLevelTwoTexture;
        }
    }
    public Texture2D WeaponLevelThreeTexture
    {
        get
        {
            if (_refWeaponLevelThreeTexture == null)
            {
                _refWeaponLevelThreeTexture = PlatformUtility.ResourceLoadForPlatform("FE/LevelThree") as Texture2D;
            }
            
            return _refWeaponLevelThreeTexture;
        }

    }
    /// <summary>
    /// Backed by a static field, so the cached texture is shared beyond this instance, yet it is
    /// still cleared by ClearUnusedAssets.
    /// </summary>
    public Texture2D mrefGreenBubble
    {
        get
        {
            if (_mrefGreenBubble == null)
            {
                _mrefGreenBubble = PlatformUtility.ResourceLoadForPlatform("HUD/amount_bggreen") as Texture2D;
            }

            return _mrefGreenBubble;
        }
    }
    public Texture2D mrefBlueBubble
    {
        get
        {
            if (_mrefBlueBubble == null)
            {
                _mrefBlueBubble = PlatformUtility.ResourceLoadForPlatform("HUD/amount_bgred") as Texture2D;
            }
            
            return _mrefBlueBubble;
        }
    }
    public Texture2D mrefIconXP
    {
        get
        {
            if (_mrefIconXP == null)
            {
                _mrefIconXP = PlatformUtility.ResourceLoadForPlatform("FE/icon_XP") as Texture2D;
            }

            return _mrefIconXP;
        }
    }
    public Texture2D WeaponLevelFourTexture
    {
        get
        {
            if (_refWeaponLevelFourTexture == null)
            {
                _refWeaponLevelFourTexture = PlatformUtility.ResourceLoadForPlatform("FE/LevelThree") as Texture2D;
            }
            
            return _refWeaponLevelFourTexture;
        }
    }
    public Texture2D WeaponLevelFiveTexture
    {
        get
        {
            if (_refWeaponLevelFiveTexture == null)
            {
                _refWeaponLevelFiveTexture = PlatformUtility.ResourceLoadForPlatform("FE/LevelThree") as Texture2D;
            }
            
            return _refWeaponLevelFiveTexture;
        }
    }
    public Texture2D GnomePlayerTexture
    {
        get
        {
            if (aGnomePlayerTexture == null)
            {
                aGnomePlayerTexture = PlatformUtility.ResourceLoadForPlatform("FE/icon_player") as Texture2D;
            }
            
            return aGnomePlayerTexture;
        }
    }
    public Texture2D GnomeroTexture
    {
        get
        {
            if (aGnomeroTexture == null)
            {
                aGnomeroTexture = PlatformUtility.ResourceLoadForPlatform("HUD/gnomeros") as Texture2D;
            }
            
            return aGnomeroTexture;
        }
    }
    public Texture2D CentiglyphTexture
    {
        get
        {
            if (aCentiglyphTexture == null)
            {
                aCentiglyphTexture = PlatformUtility.ResourceLoadForPlatform("HUD/centiglyphs") as Texture2D;
            }
            
            return aCentiglyphTexture;
        }
    }
    public Texture2D BuyButtonTexture
    {
        get
        {
            if (aBuyButtonTexture == null)
            {
                aBuyButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/btn_buy") as Texture2D;
            }

            return aBuyButtonTexture;
        }
    }
    public Texture2D BuyButtonHighlightTexture
    {
        get
        {
            if (aBuyButtonHighlightTexture == null)
            {
                aBuyButtonHighlightTexture = PlatformUtility.ResourceLoadForPlatform("FE/btn_buy_highlight") as Texture2D;
            }
            return aBuyButtonHighlightTexture;
        }
    }
    /// <summary>
    /// Static and recomputed on every read: 64 on a small screen, otherwise 50 from
    /// kPostButtonTextureHeight.
    /// </summary>
    static public float kCancelButtonTextureWidth
    {
        get
        {
            return ( PlatformUtility.IsSmallScreen() ? 64.0f : kPostButtonTextureHeight);
        }
    }

    /// <summary>
    /// Same rule as the width: 64 on a small screen, otherwise 50 from kPostButtonTextureHeight.
    /// </summary>
    static public float kCancelButtonTextureHeight
    {
        get
        {
            return ( PlatformUtility.IsSmallScreen() ? 64.0f : kPostButtonTextureHeight );
        }
    }

    public Texture2D CancelButtonTexture
    {
        get
        {
            if (aCancelButtonTexture == null)
            {
                aCancelButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/btn_cancel") as Texture2D;
            }
            
            return aCancelButtonTexture;
        }
    }
    public Texture2D CancelButtonTextureHighlight
    {
        get
        {
            if (aCancelButtonTextureHighlight == null)
            {
                aCancelButtonTextureHighlight = PlatformUtility.ResourceLoadForPlatform("FE/btn_cancel_highlight") as Texture2D;
            }
            
            return aCancelButtonTextureHighlight;
        }
    }
    public Texture2D EqualTexture
    {
        get
        {
            if (aEqualTexture == null)
            {
                aEqualTexture = PlatformUtility.ResourceLoadForPlatform("FE/equalto") as Texture2D;
            }
            
            return aEqualTexture;
        }
    }
    public Texture2D OtherItemHighlightTexture
    {
        get
        {
            if (aOtherItemHighlightTexture == null)
            {
                aOtherItemHighlightTexture = PlatformUtility.ResourceLoadForPlatform("FE/icons_highlight") as Texture2D;
            }
            
            return aOtherItemHighlightTexture;
        }
    }
    public Texture2D ShopOverlayTexture
    {
        get
        {
            if (aShopOverlayTexture == null)
            {
                aShopOverlayTexture = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;
            }
            
            return aShopOverlayTexture;
        }
    }
    /// <summary>
    /// Loaded from the resources root rather than the FE folder, like the other two vertical bar
    /// getters.
    /// </summary>
    public Texture2D VerticalBarTopTexture
    {
        get
        {
            if (aVerticalBarTop == null)
            {
                aVerticalBarTop = PlatformUtility.ResourceLoadForPlatform("verticalBarHeader") as Texture2D;
            }
            
            return aVerticalBarTop;
        }
    }
    public Texture2D VerticalBarBottomTexture
    {
        get
        {
            if (aVerticalBarBottom == null)
            {
                aVerticalBarBottom = PlatformUtility.ResourceLoadForPlatform("verticalBarTail") as Texture2D;
            }
            
            return aVerticalBarBottom;
        }
    }
    public Texture2D VerticalBarTexture
    {
        get
        {
            if (aVerticalBar == null)
            {
                aVerticalBar = PlatformUtility.ResourceLoadForPlatform("verticalBar") as Texture2D;
            }

            return aVerticalBar;
        }
    }
    public Texture2D LadybugBubbleIconTexture
    {
        get
        {
            if (aLadybugBubbleIconTexture == null)
            {
                aLadybugBubbleIconTexture = PlatformUtility.ResourceLoadForPlatform("FE/ladybug_bubble") as Texture2D;
            }
            
            return aLadybugBubbleIconTexture;
        }
    }
    public Texture2D ArrowSmallUpTexture
    {
        get
        {
            if (aArrowSmallUpTexture == null)
            {
                aArrowSmallUpTexture = PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_up") as Texture2D;
            }
            
            return aArrowSmallUpTexture;
        }
    }
    public Texture2D ArrowSmallDownTexture
    {
        get
        {
            if (aArrowSmallDownTexture == null)
            {
                aArrowSmallDownTexture = PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_down") as Texture2D;
            }
            
            return aArrowSmallDownTexture;
        }
    }
    public Texture2D ArrowFlashyTexture
    {
        get
        {
            if (aArrowFlashyTexture == null)
            {
                aArrowFlashyTexture = PlatformUtility.ResourceLoadForPlatform("FE/arrow") as Texture2D;
            }
            
            return aArrowFlashyTexture;
        }
    }
    public Texture2D PressedArrowFlashyTexture
    {
        get
        {
            if (aPressedArrowFlashyTexture == null)
            {
                aPressedArrowFlashyTexture = PlatformUtility.ResourceLoadForPlatform("FE/arrow_pressed") as Texture2D;
            }
            
            return aPressedArrowFlashyTexture;
        }
    }
    public Texture2D HelpButtonTexture
    {
        get
        {
            if (aHelpButtonTexture == null)
            {
                aHelpButtonTexture = PlatformUtility.ResourceLoadForPlatform("FE/help_icon") as Texture2D;
            }
            
            return aHelpButtonTexture;
        }
    }
    public Texture2D HelpButtonPressedTexture
    {
        get
        {
            if (aHelpButtonPressedTexture == null)
            {
                aHelpButtonPressedTexture = PlatformUtility.ResourceLoadForPlatform("FE/help_iconpressed") as Texture2D;
            }
            
            return aHelpButtonPressedTexture;
        }
    }
    public Texture2D ArrowLeftFlashyTexture
    {
        get
        {
            if (aArrowLeftFlashyTexture == null)
            {
                aArrowLeftFlashyTexture = PlatformUtility.ResourceLoadForPlatform("FE/arrowleft") as Texture2D;
            }
            
            return aArrowLeftFlashyTexture;
        }
    }
    public Texture2D PressedArrowLeftFlashyTexture
    {
        get
        {
            if (aPressedArrowLeftFlashyTexture == null)
            {
                aPressedArrowLeftFlashyTexture = PlatformUtility.ResourceLoadForPlatform("FE/arrowleft_pressed") as Texture2D;
            }
            
            return aPressedArrowLeftFlashyTexture;
        }
    }
    public Texture2D ArrowSmallLeftTexture
    {
        get
        {
            if (aArrowSmallLeftTexture == null)
            {
                aArrowSmallLeftTexture = PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_left") as Texture2D;
            }
            
            return aArrowSmallLeftTexture;
        }
    }
    public Texture2D ArrowSmallRightTexture
    {
        get
        {
            if (aArrowSmallRightTexture == null)
            {
                aArrowSmallRightTexture = PlatformUtility.ResourceLoadForPlatform("FE/smallarrow_right") as Texture2D;
            }
            
            return aArrowSmallRightTexture;
        }
    }
    public Texture2D StoreCategoryBackgroundTexture
    {
        get
        {
            if (aStoreCategoryBackgroundTexture == null)
            {
                aStoreCategoryBackgroundTexture = PlatformUtility.ResourceLoadForPlatform("FE/store_tab") as Texture2D;
            }
            
            return aStoreCategoryBackgroundTexture;
        }
    }
    public Texture2D StoreCategoryBackgroundHighlightedTexture
    {
        get
        {
            if (aStoreCategoryBackgroundHighlightedTexture == null)
            {
                aStoreCategoryBackgroundHighlightedTexture = PlatformUtility.ResourceLoadForPlatform("FE/store_tab_highlight") as Texture2D;
            }
            
            return aStoreCategoryBackgroundHighlightedTexture;
        }
    }

    /// <summary>
    /// Creates the singleton on first read: construct, create the LoadTexture cache, then run Init.
    /// mInstance is assigned before Init, so a reentrant read of Instance during Init gets the
    /// partly built object instead of recursing. If Init throws, for example because a text asset
    /// is missing and its text cannot be read, mInstance stays set, and later reads return the
    /// partly filled object without retrying Init.
    /// </summary>
    static public ResourceManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ResourceManager();
                mInstance.mResourceArray = new Hashtable();
                // load texture info
                mInstance.Init();
            }

            return mInstance;
        }
    }

    #endregion

    #region GetTextureResources
    /// <summary>
    /// Loads the level end background and, for each weapon type key in CommonData.kWEAPONInfos, its
    /// texture for state 0. The returned objects are not kept in any field or in mResourceArray.
    /// </summary>
    public void PreLoadAllInGameWeaponTextures()
    {
        PlatformUtility.ResourceLoadForPlatform("FE/levelend_bg");

        /* -- WEAPON Textures-- */
        foreach (E_WEAPON_TYPES eweap in CommonData.kWEAPONInfos.Keys)
        {
            string tempTexture = CommonData.GetWeaponTextureNameForStates(eweap, 0);
            PlatformUtility.ResourceLoadForPlatform(tempTexture);
        }
    }

    /// <summary>
    /// Returns the cached texture for the path, or loads and caches it. A failed load stores null
    /// under the key, and because ContainsKey then succeeds, later calls return that null without
    /// retrying until UnloadTexture removes the entry.
    /// </summary>
    public Texture2D LoadTexture(string aTexturePath)
    {
        if (mResourceArray.ContainsKey(aTexturePath))
            return (Texture2D)mResourceArray[aTexturePath];
        
        Texture2D tx2d = PlatformUtility.ResourceLoadForPlatform(aTexturePath) as Texture2D;
        mResourceArray[aTexturePath] = tx2d;
        return tx2d;
    }

    /// <summary>
    /// Unknown paths do nothing. Otherwise the entry is removed first so no later LoadTexture call
    /// returns the destroyed object. The texture is then destroyed, and Unity is asked to unload
    /// unreferenced assets. Callers still holding the texture are left with a destroyed object,
    /// which Unity's overloaded == reports as null.
    /// </summary>
    public void UnloadTexture(string aTexturePath)
    {
        if (mResourceArray.ContainsKey(aTexturePath))
        {
            Texture2D aTexture = (Texture2D)mResourceArray[aTexturePath];
            mResourceArray.Remove(aTexturePath);
            UnityEngine.Object.Destroy(aTexture);
            Resources.UnloadUnusedAssets();// this will be expensive, rarely be called, try to implement LRU queue instead if slow.
        }
    }
    
    /// <summary>
    /// Computed once and then cached: while the stored code is not exactly two characters long it
    /// is set to defaultLanguageCode, "en", and later reads return that cached value.
    /// </summary>
    static public string LanguageCode
    {
        get
        {
            if (kLanguageCode.Length != 2)
            {
                kSystemLanguage = Application.systemLanguage;
                switch (kSystemLanguage)
                {
                    case SystemLanguage.English:
                        {
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                kLanguageCode = defaultLanguageCode;
            }
            else
            {
                // use the cached value
            }

            return kLanguageCode;
        }
    }

    /// <summary>
    /// Returns null for an unknown name, because the Hashtable indexer yields null for missing
    /// keys.
    /// </summary>
    public string GetIngameTexturePath(string textureName)
    {
        string returnString = (string)mArrayTexturePathTables[textureName];
        return returnString;
    }

    /// <summary>
    /// Walks the top-level nodes of the IngameTexturePath XML. For each child of a TEXTURES
    /// element, matched case-insensitively, it reads the NAME and PATH children. Entries with an
    /// empty name are skipped, a missing PATH leaves the stored value as just the name, and a
    /// repeated name overwrites the earlier one.
    /// </summary>
    private void InitHashIngameTexturePathDictionary()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("LevelData/" + _sTexturePathFileName);

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);

        // FirstChild may be the XML declaration rather than the root element, so the loop checks
        // every top-level sibling for the TEXTURES element.
        XmlNode currentNode = xmlDoc.FirstChild;
        while (currentNode != null)
        {
            if (currentNode.Name.ToUpper() == "TEXTURES")
            {
                foreach (XmlNode dataNode in currentNode.ChildNodes)
                {
                    XmlNode xmlSiblingNode = dataNode.FirstChild;

                    string path = string.Empty;
                    string name = string.Empty;
                    while (xmlSiblingNode != null)
                    {
                        if (xmlSiblingNode.Name.ToUpper() == "NAME")
                        {
                            name = xmlSiblingNode.InnerText;
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "PATH")
                        {
                            path = xmlSiblingNode.InnerText;
                        }
                        xmlSiblingNode = xmlSiblingNode.NextSibling;
                    }
                    if (name.Length > 0)
                    {
                        // No separator is inserted, so PATH must end with a slash or backslash for
                        // the name to form its own segment; for example, PATH "UI\Icons\" and NAME
                        // "coin" give "UI/Icons/coin", while PATH "UI\Icons" would give
                        // "UI/Iconscoin".
                        mArrayTexturePathTables[name] = path.Replace('\\', '/') + name;
                    }
                }
            }

            currentNode = currentNode.NextSibling;
        }
    }

    /// <summary>
    /// The key is the PATH text exactly as written in the XML, backslashes included, not the
    /// "Textures/"-prefixed path kept inside the struct. An unknown key yields null, and unboxing
    /// null to the struct throws NullReferenceException.
    /// </summary>
    public Vector2 GetTextureSize(string textureSource)
    {
        return ((tTEXTURESIZE)mArrayTextureSizeTables[textureSource]).mv2TextureSize;
    }

    /// <summary>
    /// Parses each child of a FILES element into PATH, WIDTH and HEIGHT. int.Parse throws
    /// FormatException on non-numeric or fractional text, which aborts Init before the later tables
    /// are loaded.
    /// </summary>
    private void InitHashTextureSizeDictionary()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("LevelData/" + _sTextureSizeFileName);

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);

        XmlNode currentNode = xmlDoc.FirstChild;
        while (currentNode != null)
        {
            if (currentNode.Name.ToUpper() == "FILES")
            {
                foreach (XmlNode dataNode in currentNode.ChildNodes)
                {
                    XmlNode xmlSiblingNode = dataNode.FirstChild;

                    string path = string.Empty;
                    int width = 0;
                    int height = 0;
                    while (xmlSiblingNode != null)
                    {
                        if (xmlSiblingNode.Name.ToUpper() == "PATH")
                        {
                            path = xmlSiblingNode.InnerText;
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "WIDTH")
                        {
                                width = int.Parse(xmlSiblingNode.InnerText);
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "HEIGHT")
                        {
                                    height = int.Parse(xmlSiblingNode.InnerText);
                        }
                        xmlSiblingNode = xmlSiblingNode.NextSibling;
                    }
                    // An entry is stored only when width and height are both positive and the path
                    // is non-empty, so WIDTH 0 or a missing HEIGHT drops it silently.
                    if ((width > 0) && (height > 0) && (path.Length > 0))
                    {
                        tTEXTURESIZE aTextureSizeInfo = new tTEXTURESIZE();
                        // For example, PATH "UI\bar" with size 64 by 32 is stored under the key
                        // "UI\bar" with struct path "Textures/UI/bar" and size (64, 32).
                        aTextureSizeInfo = new tTEXTURESIZE("Textures/" + path.Replace('\\', '/'), width, height);


                        // A repeated PATH overwrites the earlier entry.
                        mArrayTextureSizeTables[path] = aTextureSizeInfo;
                    }
                    
                }
            }

            currentNode = currentNode.NextSibling;
        }
    }

    /// <summary>
    /// Reads each child of a LOCALIZATIONS element: the ID child gives the integer key, and the
    /// child whose name matches the current language code case-insensitively (EN for "en") gives
    /// the text. Entries without an ID keep index -1 and are skipped. An entry with an ID but no
    /// matching language child stores an empty string, and a repeated ID overwrites the earlier
    /// one.
    /// </summary>
    private void InitHashList()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("LevelData/" + _sFileName);

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);

        XmlNode currentNode = xmlDoc.FirstChild;
        while (currentNode != null)
        {
            if (currentNode.Name.ToUpper() == "LOCALIZATIONS")
            {
                foreach (XmlNode dataNode in currentNode.ChildNodes)
                {
                    XmlNode xmlSiblingNode = dataNode.FirstChild;

                    int index = -1;
                    string value = string.Empty;
                    while (xmlSiblingNode != null)
                    {
                        if (xmlSiblingNode.Name.ToUpper() == "ID")
                        {
                            index = int.Parse(xmlSiblingNode.InnerText);
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == LanguageCode.ToUpper())
                        {
                            value = xmlSiblingNode.InnerText;
                        }
                        xmlSiblingNode = xmlSiblingNode.NextSibling;
                    }
                    if (index >= 0)
                    {
                        localizedStrings[index] = value;// add to hash so it's faster to find.
                    }

                }
            }

            currentNode = currentNode.NextSibling;
        }
    }
    /// <summary>
    /// The three table loaders write separate hashtables and can run in any order. The atlas step
    /// also fetches the atlas texture through PlatformUtility to learn its size. An exception at
    /// any step leaves the later steps unrun.
    /// </summary>
    private void Init()
    {
        // do things that needs to be done when the single instance of the resource manager is instantiated
        InitHashList();

        InitHashTextureSizeDictionary();
        
        InitHashIngameTexturePathDictionary();

        // load atlas
        InitTextureAtlasRectDictionaryForType(E_ATLAS_TYPES.E_ATLAS_FE);

        // Fixed 768 by 1024 reference rect, set regardless of the actual screen size.
        kaFullScreenRect = new Rect( 0, 0, 768, 1024 );
    }

    /// <summary>
    /// Returns null for an id that was not loaded.
    /// </summary>
    public string GetString(int stringId)
    {
        string returnString = (string)localizedStrings[stringId];
        return returnString;
    }

    /// <summary>
    /// The enum is cast to int before lookup because a boxed enum key does not equal the boxed int
    /// keys stored by InitHashList.
    /// </summary>
    public string GetString(RESOURCE_IDS stringId)
    {
        string returnString = (string)localizedStrings[(int)stringId];
        return returnString;
    }
    #endregion

    /// <summary>
    /// Built in code rather than loaded: a 1x1 texture is created, its pixel set, and Apply uploads
    /// the change to the GPU so it appears when drawn. ClearUnusedAssets destroys such created
    /// textures instead of only dropping the reference.
    /// </summary>
    public Texture2D Texture1RedPixel
    {
        get
        {
            if (aTexture1RedPixel == null)
            {
                aTexture1RedPixel = new Texture2D(1, 1);
                aTexture1RedPixel.SetPixel(0, 0, Color.red);
                aTexture1RedPixel.Apply();
            }

            return aTexture1RedPixel;
        }
    }

    public Texture2D Texture1BlackPixel
    {
        get
        {
            if (aTexture1BlackPixel == null)
            {
                aTexture1BlackPixel = new Texture2D(1, 1);
                aTexture1BlackPixel.SetPixel(0, 0, Color.black);
                aTexture1BlackPixel.Apply();
            }
            
            return aTexture1BlackPixel;
        }
    }
    /// <summary>
    /// Black at alpha 0.7, a translucent dimming colour stretched from a single pixel.
    /// </summary>
    public Texture2D FadedTexture1x1
    {
        get
        {
            if (aFadedTexture1x1 == null)
            {
                aFadedTexture1x1 = new Texture2D(1, 1);
                aFadedTexture1x1.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, 0.7f));
                aFadedTexture1x1.Apply();
            }
            
            return aFadedTexture1x1;
        }
    }
    public Texture2D LadybugTexture
    {
        get
        {
            if (aLadybugTexture == null)
            {
                aLadybugTexture = PlatformUtility.ResourceLoadForPlatform("FE/levelend_ladybug") as Texture2D;
            }
            
            return aLadybugTexture;
        }
    }

    /// <summary>
    /// Alpha is 0, so the pixel is fully transparent whatever its grey RGB value.
    /// </summary>
    public Texture2D OnePixelTextureBlank
    {
        get
        {
            if (aOnePixelTextureBlank == null)
            {
                aOnePixelTextureBlank = new Texture2D(1, 1);
                aOnePixelTextureBlank.SetPixel(0, 0, new Color(0.2f, 0.2f, 0.2f, 0.0f));
                aOnePixelTextureBlank.Apply();
            }
            
            return aOnePixelTextureBlank;
        }
    }

    #region GnomeRosCalculation
    /// <summary>
    /// Maps ranks 1 to 5 to the weapon level getters through Instance; any other rank, including 0
    /// and negatives, returns null.
    /// </summary>
    static public Texture2D RankTexture( int rank )
    {
        switch ( rank )
        {
            case 1: return Instance.WeaponLevelOneTexture;
            case 2: return Instance.WeaponLevelTwoTexture;
            case 3: return Instance.WeaponLevelThreeTexture;
            case 4: return Instance.WeaponLevelFourTexture;
            case 5: return Instance.WeaponLevelFiveTexture;
        }
        return null;
    }
    #endregion

    #region ClearUnusedAssets
    /// <summary>
    /// Textures this class created with new Texture2D are destroyed because nothing else owns them.
    /// The loaded resource fields listed are only set to null, so their getters reload on the next
    /// read. mResourceArray, the string and size tables and the atlas data are not touched.
    /// </summary>
    public void ClearUnusedAssets()
    {
        if (aFadedTexture1x1 != null)
        {
            UnityEngine.Object.Destroy(aFadedTexture1x1);
            aFadedTexture1x1 = null;
        }

        _refPauseButtonTexture = null;
        _refPauseButtonHeightTexture = null;
        aGnomePlayerTexture = null;
        aGnomeroTexture = null;
        aCentiglyphTexture = null;

        if (aOnePixelTextureBlank != null)
        {
            UnityEngine.Object.Destroy(aOnePixelTextureBlank);
            aOnePixelTextureBlank = null;
        }

        if (aTexture1BlackPixel != null)
        {
            UnityEngine.Object.Destroy(aTexture1BlackPixel);
            aTexture1BlackPixel = null;
        }

        if (aTexture1RedPixel != null)
        {
            UnityEngine.Object.Destroy(aTexture1RedPixel);
            aTexture1RedPixel = null;
        }

        aStoreCategoryBackgroundTexture = null;
        aStoreCategoryBackgroundHighlightedTexture = null;
        aVerticalBarTop = null;
        aVerticalBarBottom = null;
        aVerticalBar = null;
        aArrowFlashyTexture = null;
        aPressedArrowFlashyTexture = null;

        aArrowLeftFlashyTexture = null;
        aPressedArrowLeftFlashyTexture = null;

        aHelpButtonTexture = null;
        aHelpButtonPressedTexture = null;
        aArrowSmallLeftTexture = null;
        aArrowSmallRightTexture = null;
        aLadybugBubbleIconTexture = null;
        aLadybugTexture = null;
        _refWeaponLevelOneTexture = null;
        _refWeaponLevelTwoTexture = null;
        _refWeaponLevelThreeTexture = null;
        _refWeaponLevelFourTexture = null;
        _refWeaponLevelFiveTexture = null;
        _mrefGreenBubble = null;
        _mrefBlueBubble = null;
        _mrefIconXP = null;
        aArrowSmallUpTexture = null;
        aArrowSmallDownTexture = null;
        aShopOverlayTexture = null;
        aBuyButtonTexture = null;
        aCancelButtonTexture = null;
    }
    #endregion

    #region Getting and initializing texture atlas rectangle dictionary
    
    /// <summary>
    /// Returns true and copies the normalized rect into _resultRect when the id exists; on a miss
    /// it returns false and leaves _resultRect as passed in.
    /// </summary>
    public bool GetFEAtlasRectForTexture( int textureId, ref Rect _resultRect )
    {
        return GetAtlasRectForTexture( E_ATLAS_TYPES.E_ATLAS_FE, textureId, ref _resultRect ); 
    }
    
    /// <summary>
    /// The rect handed back is the normalized bottom-left form stored by
    /// InitTextureAtlasRectDictionaryForType, not pixels.
    /// </summary>
    public bool GetAtlasRectForTexture( E_ATLAS_TYPES _type, int _id, ref Rect _resultRect )
    {
        bool result = false;
        if ( mArrayOfTextureAtlasCategories[ E_ATLAS_TYPES.E_ATLAS_FE ].ContainsKey( _id ) )
        {
            _resultRect = mArrayOfTextureAtlasCategories[ E_ATLAS_TYPES.E_ATLAS_FE ][ _id ];
            result = true;
        }
        return result;
    }

    public string GetAtlasTextureResourcePathForType( E_ATLAS_TYPES _type )
    {
        // Throws NullReferenceException for a type not registered in kAtlasInfos.
        return ( (tAtlasInfo) kAtlasInfos[ _type ]).mtsAtlasAssetsPath;
    }

    /// <summary>
    /// Converts a stored normalized rect back to pixel coordinates with a top-left origin, using
    /// the atlas size saved by setSize. An unknown id returns an all-zero Rect, and an unknown type
    /// throws KeyNotFoundException. For example, on a 1024 by 512 atlas, the stored (0.09765625,
    /// 0.70703125, 0.1953125, 0.1953125) becomes x 100, width 200, height 100, and y 50.
    /// </summary>
    public Rect GetOriginAtlasTextureTypedRectById( E_ATLAS_TYPES _type, int _id )
    {
        Rect _resultRect = new Rect();
        if (mArrayOfTextureAtlasCategories[_type].ContainsKey(_id))
        {
            _resultRect = mArrayOfTextureAtlasCategories[_type][_id];

            tAtlasInfo _inf = (tAtlasInfo)kAtlasInfos[_type];

            _resultRect.x = _resultRect.x*_inf.mrAtlasRect.width;
            _resultRect.width = _resultRect.width*_inf.mrAtlasRect.width;
            _resultRect.height = _resultRect.height*_inf.mrAtlasRect.height;
            // Height is converted first because the flip needs the pixel height: 512 * (1 -
            // 0.70703125) - 100 = 150 - 100 = 50, recovering the original top edge.
            _resultRect.y = _inf.mrAtlasRect.height * ( 1.0f - _resultRect.y ) - _resultRect.height;
        }
        return _resultRect;
    }

    /// <summary>
    /// Returns the stored normalized rect, or an all-zero Rect for an unknown id; an unknown type
    /// throws KeyNotFoundException.
    /// </summary>
    public Rect GetAtlasTextureTypedRectById( E_ATLAS_TYPES _type, int _id )
    {
        Rect _resultRect = new Rect();
        if ( mArrayOfTextureAtlasCategories[_type].ContainsKey( _id ) )
        {
            _resultRect = mArrayOfTextureAtlasCategories[ _type ][ _id ];
        }
        return _resultRect;
    }
    
    /// <summary>
    /// Fills the table for one atlas type. It formats the meta path with the platform resource
    /// name, loads that XML from LevelData and records the atlas pixel size in the shared
    /// tAtlasInfo. It then converts each RECTANGLES entry from top-left pixel coordinates to
    /// normalized bottom-left ones. Calling it again overwrites entries with matching ids and keeps
    /// the others.
    /// </summary>
    public void InitTextureAtlasRectDictionaryForType( E_ATLAS_TYPES _type )
    {
        string path = string.Format(((tAtlasInfo)kAtlasInfos[_type]).mtsAtlasMetaPath, PlatformUtility.GetPlatformResourceName());
        
        TextAsset textAsset = (TextAsset)Resources.Load("LevelData/" + path);

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAsset.text);

        // get the texture size
        Texture2D _atlasResource = PlatformUtility.getTextureFromAtlas( _type );
        // The size must be known before the loop because every rect is divided by it; a zero
        // dimension would turn the divisions into infinities or NaN.
        Vector2 v2Size = new Vector2( _atlasResource.width, _atlasResource.height );
        _atlasResource = null;
        ((tAtlasInfo)kAtlasInfos[ _type ]).setSize( ref v2Size );
        
        XmlNode currentNode = xmlDoc.FirstChild;
        while (currentNode != null)
        {
            if (currentNode.Name.ToUpper() == "RECTANGLES")
            {
                foreach (XmlNode dataNode in currentNode.ChildNodes)
                {
                    XmlNode xmlSiblingNode = dataNode.FirstChild;
                    int index = -1;
                    Rect rect = new Rect();
                    while (xmlSiblingNode != null)
                    {
                        if (xmlSiblingNode.Name.ToUpper() == "ID")
                        {
                            index = int.Parse(xmlSiblingNode.InnerText);
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "X")
                        {
                            // Coordinates go through int.Parse, so fractional values in the XML
                            // throw FormatException.
                            rect.x = int.Parse(xmlSiblingNode.InnerText);
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "Y")
                        {
                            rect.y = int.Parse(xmlSiblingNode.InnerText);
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "WIDTH")
                        {
                            rect.width = int.Parse(xmlSiblingNode.InnerText);
                        }
                        else if (xmlSiblingNode.Name.ToUpper() == "HEIGHT")
                        {
                            rect.height = int.Parse(xmlSiblingNode.InnerText);
                        }
                        
                        xmlSiblingNode = xmlSiblingNode.NextSibling;
                    }
                    // Entries without an ID are dropped, and missing X, Y, WIDTH or HEIGHT
                    // children leave those fields at 0.
                    if (index >= 0)
                    {
                        // The inner dictionary is created here on the first valid entry, so a file
                        // with no valid entries leaves the type absent from the outer dictionary.
                        if (!mArrayOfTextureAtlasCategories.ContainsKey(_type))
                        {
                            mArrayOfTextureAtlasCategories[_type] = new Dictionary<int, Rect>();
                        }
                        // cant store a directory of dictionary, lets at least convert it
                        rect.x = rect.x / v2Size.x;
                        // For example, with an atlas height of 512, a rect at y 50 with height 100
                        // has its bottom edge at 150 from the top, giving (512 - 150) / 512 =
                        // 0.70703125.
                        rect.y = ((v2Size.y - (rect.y + rect.height)) / v2Size.y);// reverse it since atlas gives from top left
                        
                        // Width and height become fractions of the atlas size; for example, width
                        // 200 on a 1024-wide atlas gives 0.1953125.
                        rect.width /= v2Size.x;
                        rect.height = rect.height / v2Size.y;
                        
                        // A repeated id overwrites the earlier rect.
                        mArrayOfTextureAtlasCategories[_type][index] = rect;
                    }

                }
            }
            
            currentNode = currentNode.NextSibling;
        }
    }
    #endregion
}
