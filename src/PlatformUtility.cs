/*
 * Maps a fixed 768x1024 reference layout onto the real screen and wraps Unity's immediate-mode GUI
 * and resource loading around that mapping. A lazily created singleton runs Init once, which sets
 * the static width and height scale rates, loads the menu and HUD skins and clears the atlas
 * cache. Every static helper that reads those rates or skins first touches Instance, so the first
 * call from anywhere performs the setup. Draw and button wrappers convert reference rectangles
 * with GetPlatformRect, which also adds the offset set by BeginDrawGroup until EndDrawGroup clears
 * it. Loaders pick a resolution folder, Resources or an asset bundle from the asset path.
 */
using UnityEngine;

public class PlatformUtility
{
    public static bool s_IsUsingOBB = true;
    /// <summary>
    /// Reference layout size; every scale rate is the real screen size divided by these.
    /// </summary>
    public const float cREF_SCREEN_WIDTH = 768.0f;
    public const float cREF_SCREEN_HEIGHT = 1024.0f;
    /// <summary>
    /// Height factor of the layout against the 768x1024 (iPad) reference. Layouts are in reference
    /// units, which GetPlatformRect scales to the screen, so it is 1.
    /// </summary>
    public const float kiPadFactorHeight = 1.0f;
    /// <summary>
    /// Inventory slots: the tap (booster) slots come first, then the drag slots up to
    /// kMaxWeaponSlot.
    /// </summary>
    public const int kMaxBoosterSlot = CommonData.kMaxNumOfActivatableWeaponUnlockedSlots;
    public const int kMaxWeaponSlot = kMaxBoosterSlot + CommonData.kMaxNumOfDraggableWeaponUnlockedSlots;

    public enum eFontType
    {
        Eurostile,
    }
    /// <summary>
    /// Scale rates and width/height ratio stay at 1, 1 and 0.75 until Init or Update overwrites
    /// them, so code that reads them without touching Instance sees the reference screen.
    /// </summary>
    private static float cREF_ScrW_Rate = 1.0f;
    private static float cREF_ScrH_Rate = 1.0f;
    private static float cREF_Scr_WHRatio = 768.0f / 1024.0f;
    private static GUISkin mPlatformFESkin = null ;
    private static GUISkin mPlatformHUDSkin = null ;
    private static PlatformUtility _instance = null ;
    /// <summary>
    /// Font sizes BestFitFont can return, in ascending order; the nearest-size search relies on
    /// this order to prefer the smaller size on a tie.
    /// </summary>
    private static int[] mFontSizeArray = new int[] { 8, 10, 12, 16, 20, 24, 28, 30, 40, 48 } ;
    
    /// <summary>
    /// Unlike most helpers, this getter does not touch Instance, so it returns 0.75 until something
    /// else has triggered Init.
    /// </summary>
    public static float REF_Scr_WHRATIO
    {
        get
        {
            return cREF_Scr_WHRatio;
        }
    }
    
    /// <summary>
    /// Current aspect ratio relative to the 0.75 reference: a 1080x1920 screen gives 0.5625 / 0.75
    /// = 0.75, and a 768x1024 screen gives 1.
    /// </summary>
    public static float REF_Scr_WIDTH_ASPECTRATIO_Factor
    {
        get
        {
            return ((float)Screen.width/(float)Screen.height)/0.75f;
        }
    }
    
    /// <summary>
    /// Creates and initializes the singleton on first access; later accesses return the same
    /// object. Creating it also resets mbTestingDebug to false.
    /// </summary>
    public static PlatformUtility Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new PlatformUtility();
                _instance.Init();
                mbTestingDebug = false;
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// Lets the device rotate only between the two portrait orientations; both landscape
    /// orientations are disabled.
    /// </summary>
    public static void SetScreenOrientation( ) {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
    }
    
    public float GetScreenWHRadio()
    {
        return cREF_Scr_WHRatio;
    }
    
    /// <summary>
    /// Computes the static rates from the current screen. Example: on 1080x1920, the width rate is
    /// 1080 / 768 = 1.40625, the height rate is 1920 / 1024 = 1.875, and the ratio is 0.5625.
    /// </summary>
    private void Init( )
    {
        SetScreenOrientation( );
        
        cREF_ScrW_Rate = (float)Screen.width / cREF_SCREEN_WIDTH;
        cREF_ScrH_Rate = (float)Screen.height / cREF_SCREEN_HEIGHT;
        cREF_Scr_WHRatio = (float)Screen.width / (float)Screen.height;
        
        DebugLogger.DEBUG_INFO("Screen size: (" + Screen.width + "," + Screen.height + ")" +
            "Screen W/H rate :" + cREF_ScrW_Rate + " " + cREF_ScrH_Rate + "Screen W/H Ratio:" + cREF_Scr_WHRatio);
        // Screens narrower than 400 pixels get the low-detail skins. A failed load leaves the skin
        // null and only logs, so GetFESkin and GetHUDSkin can return null.
        if( Screen.width < 400 )
        {
            mPlatformFESkin = Resources.Load("MainMenuSkin_low") as GUISkin;
            mPlatformHUDSkin = Resources.Load("InGameHUDSkin2_low") as GUISkin;
        }
        else
        {
            mPlatformFESkin = Resources.Load("MainMenuSkin") as GUISkin;
            mPlatformHUDSkin = Resources.Load("InGameHUDSkin2") as GUISkin;
        }
        
        
        if(mPlatformFESkin == null)
        {
            DebugLogger.DEBUG_INFO("Failed to load FESkin!");
        }
        if(mPlatformHUDSkin == null)
        {
            DebugLogger.DEBUG_INFO("Failed to load HUDSkin!");
        }
        
        for ( int i = 0; i < 3; ++i )
        {
            mArrayOfAtlasLoadedTextures[i] = null ;
        }
        
        // Screens narrower than the 3:4 reference, such as 0.5625, widen the visible column range
        // stored in CommonData.
        if( cREF_Scr_WHRatio < 0.75f )
        {
            CommonData.MOST_RIGHT_COLUMN_ON_SCREEN = 25;
            CommonData.MOST_LEFT_COLUMN_ON_SCREEN = 7;
        }
    }

    private void Start () {
    }
    
    /// <summary>
    /// Recomputes the same rates as Init from the current screen. Nothing in this file calls it.
    /// </summary>
    private void Update () {
        cREF_ScrW_Rate = (float)Screen.width / cREF_SCREEN_WIDTH;
        cREF_ScrH_Rate = (float)Screen.height / cREF_SCREEN_HEIGHT;
        cREF_Scr_WHRatio = (float)Screen.width / (float)Screen.height;
        if( cREF_Scr_WHRatio < 0.75f )
        {
            CommonData.MOST_RIGHT_COLUMN_ON_SCREEN = 26;
            CommonData.MOST_LEFT_COLUMN_ON_SCREEN = 7;
        }
    }
    
    /// <summary>
    /// Does nothing; callers invoke it through Instance only so that the singleton, and therefore
    /// Init, exists before they read static state.
    /// </summary>
    private void NullOp() {}
    
    public static float GetRealScreenHeight()
    {
        Instance.NullOp();
        return Screen.height;
    }
    
    public static bool IsIphoneAspectRatio()
    {
        // Truncates width/height to a whole percentage. For example, 640x960 gives 66.66, which
        // floors to 66 and matches here; 1080x1920 gives 56, which IsAndroid58AspectRatio accepts
        // as below 66.
        int aspect_rate = Mathf.FloorToInt((float)Screen.width / (float)Screen.height * 100);
        
        return (aspect_rate == 66);   //if the aspect is 66, it could be the iPhone series
    }
    
    public static bool IsAndroid58AspectRatio()
    {
        int aspect_rate = Mathf.FloorToInt((float)Screen.width / (float)Screen.height * 100);
        
        return (aspect_rate < 66);
    }
    
    public static bool IsSmallScreen()
    {
        return Screen.width < 400;
    }
    
    /// <summary>
    /// Matches 540x960 in either orientation.
    /// </summary>
    public static bool IS540X960Device()
    {
        return ( ( Screen.width == 960 && Screen.height == 540 ) || ( Screen.height == 960 && Screen.width == 540 ) );
    }
    
    public static bool IsVeryHighResolution()
    {
        return Screen.width > 1500 || Screen.height > 1500;
    }
    
    public static bool IsHighResolution()
    {
        return Screen.width > 950 || Screen.height > 950;
    }
    
    /// <summary>
    /// Uses BestFitFont against an 800-pixel sample as the very-large size, so on screens above
    /// 1500 pixels the medium size is rescaled. For example, medium 20 on a 1920-pixel screen gives
    /// 48.
    /// </summary>
    public static Font LoadFont(int smallSize, int mediumSize, int largeSize)
    {
        return LoadFont (smallSize, mediumSize, BestFitFont (800, mediumSize), largeSize);
    }
    
    /// <summary>
    /// Loads "Font/<fontType>_<size>": the large size on high-resolution screens, else the small
    /// one.
    /// </summary>
    public static Font LoadFont(eFontType fontType, int smallSize, int largeSize)
    {
        // High resolution means either dimension is above 950; the path is built from the enum
        // name and the chosen size.
        int fontSize = IsHighResolution () ? largeSize : smallSize;
        return ResourceLoadForPlatform ("Font/" + fontType.ToString () + "_" + fontSize.ToString ()) as Font;
    }

    /// <summary>
    /// Picks a size by resolution tier. Example: 1024x768 is high but not very high, so it gets
    /// largeSize; 320x480 is neither high nor 400 wide, so it gets smallSize; 480x800 gets
    /// mediumSize.
    /// </summary>
    private static Font LoadFont(int smallSize, int mediumSize, int largeSize, int veryLargeSize)
    {
        int fontSize = mediumSize;
        if (IsHighResolution ())
        {
            if (IsVeryHighResolution ())
            {
                fontSize = veryLargeSize;
            }
            else
            {
                fontSize = largeSize;
            }
        }
        else if (IsSmallScreen ())
        {
            fontSize = smallSize;
        }
        Font fontToLoad = ResourceLoadForPlatform ("Font/SAF_" + fontSize.ToString ()) as Font;
        return fontToLoad;
    }
    
    // Interpolate a value based on the screen resolution
    public static int InterpolateByResolution(int resolution0, int value0, int resolution1, int value1)
    {
        // Linear interpolation on the longer screen side using integer arithmetic. Example: (800,
        // 20, 1600, 40) on 1920x1080 gives 20 + 1120 * 20 / 800 = 48. Equal resolutions make span
        // zero, and the integer division then throws.
        int span = resolution1 - resolution0;
        int delta = value1 - value0;
        int targetResolution = Screen.height > Screen.width ? Screen.height : Screen.width;
        int result = value0 + (targetResolution - resolution0) * delta / span;
        return result;
    }
    
    // Given a sample resolution and font size combination, find the font size most suited to the current resolution
    public static int BestFitFont (int sampleVercicalResolution, int sampleFontSize)
    {
        // Scales the sample size by the longer screen side, rounded to the nearest integer by
        // adding half the divisor. Example: sample 800/24 on 1920 gives (46080 + 400) / 800 = 58,
        // and the nearest table size is 48.
        int verticalResolution = Screen.height > Screen.width ? Screen.height : Screen.width;
        int fontSize = (sampleFontSize * verticalResolution + sampleVercicalResolution / 2) / sampleVercicalResolution;
        int result = mFontSizeArray[0];
        int distance = System.Math.Abs (fontSize - result);

        for (int idx = 1; idx < mFontSizeArray.GetLength (0); ++idx)
        {
            // The strict less-than keeps the earlier, smaller entry on a tie; a computed size of
            // 14 stays at 12 rather than 16.
            if (System.Math.Abs (fontSize - mFontSizeArray[idx]) < distance)
            {
                result = mFontSizeArray[idx];
                distance = System.Math.Abs (fontSize - result);
            }
        }
        return result;
    }
    
    
    public static float GetRealScreenWidth()
    {
        Instance.NullOp();
        return Screen.width;
    }

    public static GUISkin GetFESkin()
    {
        Instance.NullOp();
        return mPlatformFESkin;
    }

    public static GUISkin GetHUDSkin()
    {
        Instance.NullOp();
        return mPlatformHUDSkin;
    }
    
    public static Rect GetPlatformRect( Rect refValue )
    {
        Instance.NullOp();
        // Square reference rectangles stay square: the side uses the larger of the two scaled
        // lengths, and the square is centered on the scaled center. Example on 1080x1920:
        // Rect(100,100,50,50) gives side max(70.3125, 93.75) = 93.75, x = 125 * 1.40625 - 46.875 =
        // 128.90625, and y = 125 * 1.875 - 46.875 = 187.5.
        if ( refValue.width == refValue.height )
        {
            float size = 1;
            size = refValue.width * cREF_ScrW_Rate;
            if ( size < refValue.height * cREF_ScrH_Rate )
            {
                size = refValue.height * cREF_ScrH_Rate;
            }
            
            // The group offset is added in reference units before scaling, so it moves with the
            // screen scale.
            return new Rect( ( refValue.left + refValue.width / 2.0f + sbGroupOffset.x) * cREF_ScrW_Rate - size / 2.0f,
                            (refValue.top + refValue.height / 2.0f + sbGroupOffset.y) * cREF_ScrH_Rate - size / 2.0f,
                            size,
                            size );
        }
        else
        {
            // Non-square rectangles are stretched per axis, so their aspect changes when the
            // screen aspect differs from 3:4.
            return new Rect((refValue.left + sbGroupOffset.x) * cREF_ScrW_Rate,
                            (refValue.top + sbGroupOffset.y) * cREF_ScrH_Rate,
                            refValue.width * cREF_ScrW_Rate,
                            refValue.height * cREF_ScrH_Rate );
        }
    }

    /// <summary>
    /// Inverse of the non-square branch of GetPlatformRect. It does not subtract the group offset
    /// and does not undo the square-centering case.
    /// </summary>
    public static Rect GetOriginRect( Rect refValue)
    {
        Instance.NullOp();
        return new Rect(refValue.left / cREF_ScrW_Rate,
                        refValue.top / cREF_ScrH_Rate,
                        refValue.width / cREF_ScrW_Rate,
                        refValue.height / cREF_ScrH_Rate);
    }
    
    /// <summary>
    /// Only x and y are scaled; for the Vector3 overload, z is left unchanged.
    /// </summary>
    public static void SetPlatformOnScreenVector( ref Vector2 refValue )
    {
        Instance.NullOp();
        
        refValue.x *= cREF_ScrW_Rate;
        refValue.y *= cREF_ScrH_Rate;
    }
    
    public static void SetPlatformOnScreenVector( ref Vector3 refValue )
    {
        Instance.NullOp();
        
        refValue.x *= cREF_ScrW_Rate;
        refValue.y *= cREF_ScrH_Rate;
    }
    
    public static void GetOriginScreenVector( ref Vector2 refValue )
    {
        Instance.NullOp();
        
        refValue.x /= cREF_ScrW_Rate;
        refValue.y /= cREF_ScrH_Rate;
    }
    
    public static void GetOriginVector3( ref Vector3 refValue )
    {
        Instance.NullOp();
        
        refValue.x /= cREF_ScrW_Rate;
        refValue.y /= cREF_ScrH_Rate;
    }

    public static float OriginWidthOnScreen( float _width)
    {
        Instance.NullOp();
        
        return _width / cREF_ScrW_Rate;
    }
    
    public static float OriginHeightOnScreen( float _height )
    {
        Instance.NullOp();
        
        return _height / cREF_ScrH_Rate;
    }
    
    public static float WidthOnScreen( float _width)
    {
        Instance.NullOp();
        
        return _width * cREF_ScrW_Rate;
    }
    
    /// <summary>
    /// Floors the scaled value; for example, 100 at rate 1.40625 gives 140.
    /// </summary>
    public static int WidthOnScreen(int _width)
    {
        Instance.NullOp();

        return Mathf.FloorToInt(_width * cREF_ScrW_Rate);
    }

    public static float HeightOnScreen( float _height )
    {
        Instance.NullOp();
        
        return _height * cREF_ScrH_Rate;
    }
    
    public static int HeightOnScreen( int _height )
    {
        Instance.NullOp();
        
        return Mathf.FloorToInt(_height * cREF_ScrH_Rate);
    }
    
    /// <summary>
    /// Group state read by GetPlatformRect and the GUI_Button overloads; it stays in force until
    /// EndDrawGroup or the next BeginDrawGroup.
    /// </summary>
    private static bool sbGroupControlDisable = false;
    private static Vector2 sbGroupOffset = new Vector2(0,0);
    /// <summary>
    /// While bDisableInput is true, every GUI_Button draws its text as a label and returns false.
    /// This overload also clears any previous offset.
    /// </summary>
    public static void BeginDrawGroup( bool bDisableInput )
    {
        sbGroupControlDisable = bDisableInput;
        sbGroupOffset.x = 0;
        sbGroupOffset.y = 0;
    }
    
    public static void BeginDrawGroup( bool bDisableInput, Vector2 v2offset )
    {
        sbGroupControlDisable = bDisableInput;
        sbGroupOffset.x = v2offset.x;
        sbGroupOffset.y = v2offset.y;
    }
    
    public static void EndDrawGroup()
    {
        sbGroupControlDisable = false;
        sbGroupOffset.x = sbGroupOffset.y = 0;
    }
    
    public static void GUI_Label(Rect position, GUIContent content, GUIStyle style)
    {
        Instance.NullOp();

        GUI.Label(GetPlatformRect(position), content, style);
    }

    public static void GUI_Label(Rect position, string text, GUIStyle style)
    {
        Instance.NullOp();

        GUI.Label(GetPlatformRect(position), text, style);
    }
    
    /// <summary>
    /// Temporarily sets the alpha of the style's normal text color, draws, then restores the saved
    /// color. The caller's style object is the one being changed during the draw.
    /// </summary>
    public static void GUI_Label(Rect position, string text, GUIStyle style, float aAlphaValue )
    {
        Instance.NullOp();
        
        Color _tempColor = style.normal.textColor ;
        Color _textColor = style.normal.textColor ;
        _textColor.a = aAlphaValue ;
        style.normal.textColor = _textColor ;
        
        GUI.Label(GetPlatformRect(position), text, style);
        
        style.normal.textColor = _tempColor ;
    }

    public static void GUI_Label(Rect position, string text)
    {
        Instance.NullOp();

        GUI.Label(GetPlatformRect(position), text);
    }

    public static void GUI_Label(Rect position, GUIContent content)
    {
        Instance.NullOp();

        GUI.Label(GetPlatformRect(position), content);
    }
    
    public static void GUI_DrawTexture( Rect position, Texture image, ScaleMode scaleMode )
    {
        Instance.NullOp();

        GUI.DrawTexture(GetPlatformRect(position), image, scaleMode );
    }
    
    public static void GUI_DrawTexture( Rect aOriginalRect, Texture aImage, ScaleMode aScaleMode, E_FLIP_STYLE aFlipStyle )
    {
        Instance.NullOp() ;
        
        Rect _rect = aOriginalRect ;
        // Mirrors the rectangle by negating one dimension and moving its origin to the opposite
        // edge. For example, Rect(10,0,100,50) flipped horizontally becomes x 110 with width -100,
        // covering the same area.
        if ( aFlipStyle == E_FLIP_STYLE.E_HORIZONTAL_FLIP )
        {
            _rect.width = -_rect.width ;
            _rect.x = _rect.x + aOriginalRect.width ;
        }
        else if ( aFlipStyle == E_FLIP_STYLE.E_VERTICAL_FLIP )
        {
            _rect.height = -_rect.height ;
            _rect.y = _rect.y + aOriginalRect.height ;
        }
        
        GUI.DrawTexture(GetPlatformRect(_rect), aImage, aScaleMode ) ;
    }
    
    
    public static void GUI_DrawTexture( Rect aOriginalRectangle,
                                        Texture aImage,
                                        ScaleMode aScaleMode,
                                        float aAlphaValue )
    {
        Instance.NullOp();
        
        // Keeps the current GUI tint's RGB, replaces only its alpha, draws, then puts the previous
        // GUI.color back.
        Color _tempColor = GUI.color ;
        Color _textColor = Color.black ;
        _textColor.r = _tempColor.r ;
        _textColor.g = _tempColor.g ;
        _textColor.b = _tempColor.b ;
        _textColor.a = aAlphaValue ;
        GUI.color = _textColor ;
        GUI.DrawTexture( GetPlatformRect(aOriginalRectangle), aImage, aScaleMode ) ;
        GUI.color = _tempColor ;
    }

    public static void GUI_DrawTexture(Rect position, Texture image)
    {
        Instance.NullOp();

        // Graphics.DrawTexture is issued only on the Repaint pass of OnGUI; on the other event
        // passes this draws nothing.
        if(Event.current.type.Equals(EventType.Repaint))
        {
            Graphics.DrawTexture(GetPlatformRect(position), image);
        }
    }
    
    /// <summary>
    /// Lazily filled cache of atlas textures, indexed by the E_ATLAS_TYPES value, so valid type
    /// values are 0 to 2.
    /// </summary>
    private static Texture2D[] mArrayOfAtlasLoadedTextures = new Texture2D[3] ;
    
    /// <summary>
    /// Loads the atlas on first request and returns the cached texture afterwards. If the load
    /// yields no Texture2D, it logs the type and path and throws a plain exception, so callers get
    /// either a texture or an exception, never null.
    /// </summary>
    public static Texture2D getTextureFromAtlas( E_ATLAS_TYPES _type )
    {
        if ( mArrayOfAtlasLoadedTextures[(int)_type] == null )
        {
            string _atlasResource = ResourceManager.Instance.GetAtlasTextureResourcePathForType( _type ) ;
            mArrayOfAtlasLoadedTextures[(int)_type] = ResourceLoadForPlatform(_atlasResource) as Texture2D ; 
            if ( mArrayOfAtlasLoadedTextures[(int)_type] == null )
            {
                DebugLogger.DEBUG_INFO("Atlas is not loaded for the type: " + _type + "(" + _atlasResource + "), Check the settings" ) ;
                System.Exception _exceptionNotFound = new System.Exception ( ) ;
                throw _exceptionNotFound ;
            }
        }
        
        return mArrayOfAtlasLoadedTextures[(int)_type] ;
    }
    
    /// <summary>
    /// Drops only the cached reference, so the next getTextureFromAtlas call loads the atlas again.
    /// </summary>
    public static void ReleaseTextureFromAtlas( E_ATLAS_TYPES _type )
    {
        if ( mArrayOfAtlasLoadedTextures[(int)_type] != null )
        {
            mArrayOfAtlasLoadedTextures[(int)_type] = null ;
            DebugLogger.DEBUG_INFO("Atlas texture for type: " + _type + " released" ) ;
        }
    }
    
    public static void GUI_DrawAtlasTextureWithRect( E_ATLAS_TYPES _type,
                                                   Rect position,
                                                   Rect _sourceRect )
    {
        Instance.NullOp();
        
        if ( Event.current.type.Equals(EventType.Repaint) )
        {
            // _sourceRect is passed as Graphics.DrawTexture's source rectangle into the atlas, and
            // the four zeros mean no border insets.
            Graphics.DrawTexture( GetPlatformRect(position), getTextureFromAtlas( _type ), _sourceRect, 0,0,0,0 );
        }
    }
    
    public static void GUI_DrawAtlasTexture( E_ATLAS_TYPES _type,
                                               Rect position,
                                               int textureid  )
    {
        Instance.NullOp();
        
        if ( Event.current.type.Equals(EventType.Repaint) )
        {
            // The source rectangle for textureid comes from ResourceManager.
            Graphics.DrawTexture( GetPlatformRect(position), getTextureFromAtlas( _type ),
                                ResourceManager.Instance.GetAtlasTextureTypedRectById(_type, textureid), 0,0,0,0 );
        }
    }
    
    public static void GUI_DrawTexture(Rect position, Texture image, Rect sourceRect )
    {
        Instance.NullOp();
        
        if ( Event.current.type.Equals(EventType.Repaint) )
        {
            Graphics.DrawTexture( GetPlatformRect(position), image, sourceRect, 0,0,0,0 );
        }
    }

    /// <summary>
    /// Unlike GUI_DrawTexture(Rect, Texture), this draws through GUI.DrawTexture on every event
    /// pass without the Repaint check.
    /// </summary>
    public static void GUI_NonGraphicalDrawTexture(Rect position, Texture image, ScaleMode _scaleMode)
    {
    Instance.NullOp();

    GUI.DrawTexture(GetPlatformRect(position), image, _scaleMode);
    }

    public static void GUI_NonGraphicalDrawTexture(Rect position, Texture image)
    {
        Instance.NullOp();
        
        GUI.DrawTexture(GetPlatformRect(position), image );
    }

    public static void GUI_DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
    {
        Instance.NullOp();

        GUI.DrawTexture(GetPlatformRect(position), image, scaleMode, alphaBlend);
    }

    public static void setTestingDebug()
    {
        mbTestingDebug = true ;
    }
    
    /// <summary>
    /// One-shot flag: setTestingDebug arms it, and the next click on a layered GUI_Button logs all
    /// touch observers, then clears it.
    /// </summary>
    public static bool mbTestingDebug = false ;
    
    /// <summary>
    /// Shared scratch rectangle that the gap-inset GUI_Button overload overwrites on each call.
    /// </summary>
    private static Rect tempRect = new Rect();
    
    public static bool GUI_Button(int layer, Rect position, string buttonText)
    {
        Instance.NullOp();
        
        if ( sbGroupControlDisable )
        {
            GUI_Label( position, buttonText);
            return false;
        }
        
        // A click counts only if TouchEventManager reports the given layer as top-most. Any click
        // clears mbTestingDebug, whether or not it logged.
        bool result = GUI.Button(GetPlatformRect(position), buttonText);
        if (result)
        {
            if ( mbTestingDebug )
            {
                TouchEventManager.GetInstance().DebugLogAllObservers() ;
            }
            mbTestingDebug = false ;
            return TouchEventManager.GetInstance().IsLayerTheTopMost(layer);
        }

        return result;
    }
    
    public static bool GUI_Button(int layer, Rect position, string buttonText, GUIStyle style)
    {
        Instance.NullOp();
        if ( sbGroupControlDisable )
        {
            GUI_Label( position, buttonText, style);
            return false;
        }
        bool result = GUI.Button(GetPlatformRect(position), buttonText, style);
        if (result)
        {
            if ( mbTestingDebug )
            {
                TouchEventManager.GetInstance().DebugLogAllObservers() ;
            }
            mbTestingDebug = false ;
            return TouchEventManager.GetInstance().IsLayerTheTopMost(layer);
        }
        return result;
    }

    
    public static bool GUI_Button(Rect position, string buttonText)
    {
        Instance.NullOp();
        if ( sbGroupControlDisable )
        {
            GUI_Label( position, buttonText);
            return false;
        }

        return GUI.Button(GetPlatformRect(position), buttonText);
    }
    
    public static bool GUI_Button(Rect position, string buttonText, GUIStyle style)
    {
        Instance.NullOp();
        if ( sbGroupControlDisable )
        {
            GUI_Label( position, buttonText, style);
            return false;
        }
            


        return GUI.Button(GetPlatformRect(position), buttonText, style);
    }

    public static bool GUI_Button(Rect position, string buttonText, ref Texture2D backgroundTexture)
    {
        Instance.NullOp();

        // The background is drawn over the full rectangle before the disabled check, so it still
        // shows when group input is disabled.
        GUI_NonGraphicalDrawTexture( position, backgroundTexture);
        
        if ( sbGroupControlDisable )
        {
            GUI_Label( position, buttonText );
            return false;
        }

        return GUI.Button(GetPlatformRect(position), buttonText);
    }

    public static bool GUI_Button(Rect position, string buttonText, ref Texture2D backgroundTexture, float buttonGap)
    {
        Instance.NullOp();

        GUI_NonGraphicalDrawTexture( position, backgroundTexture);
        
        // Insets the clickable area by the gap on every side, in reference units. For example,
        // (0,0,200,80) with gap 10 becomes (10,10,180,60).
        tempRect.x = position.x + buttonGap;
        tempRect.y = position.y + buttonGap;
        tempRect.width = position.width - buttonGap*2;
        tempRect.height = position.height - buttonGap * 2;
        
        if ( sbGroupControlDisable )
        {
            GUI_Label( position, buttonText);
            return false;
        }
        
        return GUI.Button(GetPlatformRect(tempRect), buttonText);
    }

    /// <summary>
    /// Not affected by BeginDrawGroup's input disabling; it returns the edited text.
    /// </summary>
    public static string GUI_TextArea(Rect position, string text)
    {
        Instance.NullOp();

        return GUI.TextArea(GetPlatformRect(position), text);
    }
    
    private static bool sbPlatformResourceNameInitialized = false ;
    private static string sbPlatformResourceNameString = string.Empty ;
    /// <summary>
    /// Decides once and caches the result. Screens under 500 pixels on both sides use the "320X480"
    /// pack; all others use "768X1024", formatted from the reference constants.
    /// </summary>
    public static string GetPlatformResourceName()
    {
        Instance.NullOp();
        
        if ( !sbPlatformResourceNameInitialized )
        {
            // just 480x320
            if ( Screen.width < 500 && Screen.height < 500 )
            {
                sbPlatformResourceNameString = "320X480" ;
            }
            else
            {
                sbPlatformResourceNameString = string.Format( "{0}X{1}", cREF_SCREEN_WIDTH, cREF_SCREEN_HEIGHT ) ;  
            }
            DebugLogger.DEBUG_INFO("The app will use the resource pack: " + sbPlatformResourceNameString ) ;
            sbPlatformResourceNameInitialized = true ;
        }

        return sbPlatformResourceNameString ;
    }
    
    public static string GetPlatformResourceFolderName()
    {
        return GetPlatformResourceName() + "/" ;
    }


#region LoadResources
    /// <summary>
    /// Paths starting with "Font/" always load from Resources. Otherwise, any path containing "FE"
    /// or "HUD" anywhere (case-sensitive) counts as UI. Without bundles, a UI path gets the
    /// resolution folder prefix, for example "FE/Shop" becomes "768X1024/FE/Shop".
    /// </summary>
    public static Object ResourceLoadForPlatform(string pathToAsset)
    {
        Instance.NullOp();

        if ( pathToAsset.StartsWith( "Font/" ) )
        {
            return Resources.Load(pathToAsset);
        }
        
        if( !CommonData.kbUsingAssetsBundle )
        {
            if( pathToAsset.Contains( "FE" ) || pathToAsset.Contains( "HUD" ) ) // it's a uiprefab
            {
                return Resources.Load( GetPlatformResourceFolderName() + pathToAsset );
            }
            else
            {
                return Resources.Load(pathToAsset);
            }
        }
        else if( pathToAsset.Contains( "FE" ) || pathToAsset.Contains( "HUD" ) ) // it's a uiprefab
        {
            Object _obj = null;
            // With bundles, UI assets are looked up by the name after the last '/'. A path with no
            // '/' gives index -1, so the whole string is used. A missing bundle or asset returns
            // null after logging.
            int nIsResolutionWithFolder = pathToAsset.LastIndexOf('/');
            string pathWithoutResolution = pathToAsset.Substring( nIsResolutionWithFolder + 1 );
            if( AssetBundleLoader.sUIAssetBundle != null )
                _obj = AssetBundleLoader.sUIAssetBundle.Load(pathWithoutResolution, typeof (Object));
            if( _obj == null )
                DebugLogger.DEBUG_INFO( "Failed to load :<" + pathWithoutResolution + "> from assetbundle");

            return _obj;
        }
        else
        {
            return Resources.Load( pathToAsset );
        }
    }

    // hires only for textures
    public static Object HiresResourceLoadForPlatform(string pathToAsset)
    {
        Instance.NullOp();
        
        if( !CommonData.kbUsingAssetsBundle )
        {
            return Resources.Load( pathToAsset );
        }
        else if( pathToAsset.StartsWith( "2XTextures" ) )
        {
            Object _obj = null;
            int nIsResolutionWithFolder = pathToAsset.LastIndexOf('/');
            string pathWithoutResolution = pathToAsset.Substring( nIsResolutionWithFolder + 1 );
            if( LevelAssetManager.sHiresAssetBundle != null )
                _obj = LevelAssetManager.sHiresAssetBundle.Load( pathWithoutResolution, typeof (Object) );
            if( _obj == null )
                DebugLogger.DEBUG_INFO( "Failed to load :<" + pathWithoutResolution + "> from assetbundle" );
            
            return _obj;
        }
        else
        {
            return Resources.Load( pathToAsset );
        }
    }

    /// <summary>
    /// Always loads from Resources and logs whether the asset was found. A missing file returns
    /// null instead of throwing.
    /// </summary>
    public static Object LoadAudioResources(string pathToAsset)
    {
        Instance.NullOp();

        Object _obj = null;
        _obj = Resources.Load(pathToAsset);
        if( _obj == null )
        {
            DebugLogger.DEBUG_INFO("----------------------------- ERROR!! LoadAudioResources :: SOUND FILE NOT FOUND ==" + pathToAsset );
        }
        else
        {
            DebugLogger.DEBUG_INFO("----------------------------- LoadAudioResources :: SOUND FILE FOUND ==" + pathToAsset );
        }
        return _obj;
    }
#endregion
    
    public static bool IsHighPerformanceDevice()
    {
        Instance.NullOp();
        
        // On iPhone, only the listed early generations count as low performance; on Android the
        // answer comes from isCrappyPhone; every other platform returns true.
        if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            if ( iPhoneSettings.generation == iPhoneGeneration.iPhone
                 || iPhoneSettings.generation == iPhoneGeneration.iPhone3G
                 || iPhoneSettings.generation == iPhoneGeneration.iPodTouch1Gen
                 || iPhoneSettings.generation == iPhoneGeneration.iPodTouch2Gen )
            {
                return false ;
            }
        }
        else if( Application.platform == RuntimePlatform.Android )
        {
            return !PlatformUtility.isCrappyPhone() ;
        }
        return true ;
    }
    
    public static bool is2xDevices()
    {
        return false ;
    }
    
    public static bool isPhone()
    {
        return ( !isTablet() ) ;
    }
    
    /// <summary>
    /// Both sides must exceed 650 pixels: 768x1024 is a tablet and 640x960 is a phone.
    /// </summary>
    public static bool isTablet()
    {
        if ( Screen.width > 650 && Screen.height > 650 )
        {
            return true ;
        }
        
        return false ;
    }
    
    /// <summary>
    /// Banner size in pixels, 728x90 on tablets and 320x50 otherwise.
    /// </summary>
    public static Vector2 GetAdsBannerSize()
    {
        if ( isTablet() )
        {
            return new Vector2( 728, 90 ) ;
        }
        
        return new Vector2( 320, 50 ) ;
    }
    
    public static bool IsIPhoneSmallResolution()
    {
        if ( (Screen.width == 320 && Screen.height == 480) ||  (Screen.height == 320 && Screen.width == 480))
        {
            return true ;
        }
        return false ;
    }
    
    // only for phone
    public static void AdjustSpritePosition( UISprite _object )
    {
        if ( IsSmallScreen() )
        {
            return ;
        }

        Vector3 _scale = _object.scale;
        bool _bEqualScale = (_scale.x == _scale.y);
        SetPlatformOnScreenVector( ref _scale );
        if(_bEqualScale)
        {
            _scale.y = _scale.x;
        }
        _object.scale = _scale;
    }
    
    /// <summary>
    /// Multiplies the text scale by the width rate only, and skips screens narrower than 400
    /// pixels.
    /// </summary>
    public static void AdjustTextScale(UITextInstance _text)
    {
        if (IsSmallScreen())
        {
            return;
        }
        
        _text.textScale = WidthOnScreen(_text.textScale);
    }
    
    private static bool bShowDebugInfo = false ;
    /// <summary>
    /// Logs the device model and OS only on the first call, then matches one exact model string.
    /// </summary>
    public static bool isCrappyPhone()
    {
        if ( !bShowDebugInfo )
        {
            DebugLogger.DEBUG_INFO( E_DEBUG_LEVEL.E_DEBUG_NORMAL, "This device model is: " + SystemInfo.deviceModel ) ;
            DebugLogger.DEBUG_INFO( E_DEBUG_LEVEL.E_DEBUG_NORMAL, "This device OS is: " + SystemInfo.operatingSystem ) ;
            bShowDebugInfo = true;
        }
        
        if( SystemInfo.deviceModel == "Motorola Droid" ) 
        {
            return true ;
        }
        return false ;
    }
}

#region PlatformStructureInitialization
/// <summary>
/// Per-insect spawn settings with running spawn and kill counters.
/// </summary>
public struct InsectSpawningStatistics
{
    public int iInsectId ;
    public int iMaxCount ;
    public int iStartCount ;
    public float fSpawnPercentage ;
    public float fIncPercentage ;
    public int iBugSpawned ;
    public int iBugKilled;
    public int iExpForKilling;
    public float fDropPercentage;
    
    /// <summary>
    /// Spawn and increment percentages are given as whole percents and stored as fractions (25
    /// becomes 0.25). The drop percentage is stored unchanged, and both counters start at zero.
    /// </summary>
    public InsectSpawningStatistics( int _insectId, int _startCount, int _maxCount, float spawnPercentage, float incPercentage, int expForKilling, float dropPercentage )
    {
        iInsectId = _insectId ;
        iStartCount = _startCount ;
        iMaxCount = _maxCount ;
        fSpawnPercentage = spawnPercentage/100 ;
        fIncPercentage = incPercentage/100 ;
        iExpForKilling = expForKilling;
        fDropPercentage = dropPercentage;
        iBugSpawned = iBugKilled = 0;
    }
}

#endregion
#region MessageSystem
/// <summary>
/// Event payload carrying a bug count.
/// </summary>
public class BugEventArgs : System.EventArgs
{
    public int numberOfBugs;

    public BugEventArgs(int _numberOfBugs)
    {
        numberOfBugs = _numberOfBugs;
    }
}
#endregion
