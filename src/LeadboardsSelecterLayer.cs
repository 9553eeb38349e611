/*
 * Shows the selected level's formal name on a centered background bar. Setting CurrentLevelId
 * clamps the id into the range of LevelMetaData.levelsMeta and caches that level's name, which
 * OnDraw renders every frame. Init precomputes the bar rect and two arrow rects from the layer
 * rect.
 */
using System;
using UnityEngine;

public class LeadboardsSelecterLayer: UILayer {
	public event EventHandler LevelChange;
	
    const float kLevelBackgroundTextureWidth = 352;
    const float kLevelBackgroundTextureHeight = 49;
	
	
	public int CurrentLevelId { 
		get { 
		  return _msCurrentLevelId; 
		}
		
		// Clamps into 0..Count-1 before indexing: with 5 levels, -2 becomes 0 and 7 becomes 4. The
		// cached name is refreshed on every set.
		set { 	
			_msCurrentLevelId = value;

			if (_msCurrentLevelId < 0) {
				_msCurrentLevelId = 0;
			}
			else if (_msCurrentLevelId > (LevelMetaData.levelsMeta.Count - 1)) {
				 _msCurrentLevelId =  LevelMetaData.levelsMeta.Count - 1;
			}
			
			msCurrentLevelName = LevelMetaData.levelsMeta[_msCurrentLevelId].levelFormalName;
		}
	}
   
    private int _msCurrentLevelId;
    private Texture2D	aLevelBackgroundTexture;
    private Rect	aLevelBackgroundRect;
    private Rect	aLeftArrowRect;
    private Rect	aRightArrowRect;
    private string msCurrentLevelName = string.Empty;
   
    public LeadboardsSelecterLayer(Rect _lrect, int _currentLevelId):base() 
	{
        mRect = _lrect;
        
        aLevelBackgroundTexture = PlatformUtility.ResourceLoadForPlatform("FE/themeselect_bg") as Texture2D;
        // Set through the property so the constructor's id is clamped and its name cached.
        CurrentLevelId = _currentLevelId;
        Init();
    }
    
    private GUIStyle _mrRightButtonStyle;
	private GUIStyle mrRightButtonStyle  {
		get{
			if( _mrRightButtonStyle == null ){
				_mrRightButtonStyle = new GUIStyle( GUI.skin.GetStyle( "Button" ) );
				_mrRightButtonStyle.normal.background = ResourceManager.Instance.ArrowFlashyTexture;
				_mrRightButtonStyle.active.background = ResourceManager.Instance.PressedArrowFlashyTexture;
			}
			
			return _mrRightButtonStyle;
		}
		
	}
	
	private GUIStyle _mrLeftButtonStyle;
	private GUIStyle mrLeftButtonStyle  {
		get{
			if( _mrLeftButtonStyle == null ){
				_mrLeftButtonStyle = new GUIStyle( GUI.skin.GetStyle( "Button" ) );
				_mrLeftButtonStyle.normal.background = ResourceManager.Instance.ArrowLeftFlashyTexture;
				_mrLeftButtonStyle.active.background = ResourceManager.Instance.PressedArrowLeftFlashyTexture;
			}
			return _mrLeftButtonStyle;
		}
		
	}
   
	 void Init () 
	 {
		 // The bar is 352x49, centered horizontally on the reference screen width and vertically
		 // within the layer rect.
		 aLevelBackgroundRect = new Rect( PlatformUtility.cREF_SCREEN_WIDTH/2 - kLevelBackgroundTextureWidth/2, mRect.y + mRect.height / 2 - kLevelBackgroundTextureHeight/2, 
				kLevelBackgroundTextureWidth, kLevelBackgroundTextureHeight );
	
			
		// Arrow rects are 22x30, placed at a fixed x of 117 and at screen width minus 139, and
		// vertically centered like the bar.
		aLeftArrowRect = new Rect( 117, mRect.y + mRect.height / 2 - 15, 22, 30 );
		aRightArrowRect = new Rect( PlatformUtility.cREF_SCREEN_WIDTH - 139, mRect.y + mRect.height / 2 - 15, 22, 30 );
	
	 }

	public override void OnDraw (Rect parentRect, Vector2 v2Offset) 
	{
		PlatformUtility.GUI_DrawTexture(aLevelBackgroundRect, aLevelBackgroundTexture);

		
		// A new style with a freshly loaded font is built on every draw rather than cached.
		GUIStyle _mrefTitleStyle = new GUIStyle(GUI.skin.GetStyle("LevelNameTitle"));
		_mrefTitleStyle.font = PlatformUtility.LoadFont(10, 16, 40);	
		
		PlatformUtility.GUI_Label(aLevelBackgroundRect, msCurrentLevelName, _mrefTitleStyle);
		
	}
	
	public override void OnDestroy ()
	{	
		aLevelBackgroundTexture = null;
		
		base.OnDestroy ();
	}
	
}
