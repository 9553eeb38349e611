/*
 * Declares event argument types for leaderboard level and category changes, plus a two-toggle
 * layer that picks between the Global and Friends categories. LeadboardCategorySelectorLayer reads
 * the current category from LeadboardsLayer.eCatetory_Type every frame. The selected toggle, or
 * both toggles when the layer is disabled, is drawn as plain checkbox images. The other toggle is
 * a button that raises CategoryChange with a LeadboardCategoryChangedEventArgs and plays a click
 * sound.
 */
using System;
using UnityEngine;

#region event
//EventArgs
public class LeadboardLevelChangedEventArgs : EventArgs 
{
   public int miLevelId;
	
   public LeadboardLevelChangedEventArgs(int _iLevelId) 
   {
   		miLevelId = _iLevelId;
   }
}

public class LeadboardCategoryChangedEventArgs : EventArgs 
{
   public int miLeadboardCategory;
	
   public LeadboardCategoryChangedEventArgs(int _iLeadboardCategory) 
   {
   		miLeadboardCategory = _iLeadboardCategory;
   }
}
#endregion

public class LeadboardCategorySelectorLayer: UILayer {
	public event EventHandler CategoryChange;
    const float kToggleBgTextureSize = 48;
    const float kMargin = 20;
  
    Texture2D	aToggleBgTexture;
    Texture2D	aToggleCheckTexture;
    Rect	toggleButton1Rect;
    Rect	toggleButton2Rect;
    Rect	toggleButton1TextRect;
    Rect	toggleButton2TextRect;
    
	private GUIStyle _mrefButtonText;
	private GUIStyle mrefButtonText  {
		get{ 
			if( _mrefButtonText == null){
				_mrefButtonText = new GUIStyle( GUI.skin.GetStyle( "LevelNameTitle" ) );
		
				_mrefButtonText.font = PlatformUtility.LoadFont(10,20,40);
				
				_mrefButtonText.alignment = TextAnchor.MiddleLeft;
			}
			return _mrefButtonText;
		}
		
	}
   
    public LeadboardCategorySelectorLayer(Rect _lrect):base() {
			
        mRect = _lrect;
        
        aToggleBgTexture = PlatformUtility.ResourceLoadForPlatform("FE/toggle_bg") as Texture2D;
        aToggleCheckTexture = PlatformUtility.ResourceLoadForPlatform("FE/checkmark") as Texture2D;
       
        Init();
    }
    
	void	Init () 
	{

		// Each toggle box is 48 units and vertically centered. The Global pair fills the left
		// half; the Friends pair starts at the midpoint plus kMargin, and each label follows its
		// box after another margin.
		toggleButton1Rect = new Rect(
			mRect.x + kMargin,
			mRect.y + mRect.height/2 - kToggleBgTextureSize/2, 
			kToggleBgTextureSize,
			kToggleBgTextureSize );
			
		toggleButton1TextRect = new Rect( 
			mRect.x + kMargin + kToggleBgTextureSize + kMargin, 
			mRect.y + mRect.height/2 - kToggleBgTextureSize/2, 
			mRect.width/2 - kMargin, 
			mRect.height );
								
		
		toggleButton2Rect = new Rect(
			mRect.x + mRect.width/2 + kMargin, 
			mRect.y + mRect.height/2 - kToggleBgTextureSize/2,
			kToggleBgTextureSize,
			kToggleBgTextureSize );
									
		toggleButton2TextRect = new Rect( 
			mRect.x + mRect.width/2 + kMargin + kToggleBgTextureSize + kMargin, 
			mRect.y + mRect.height/2 - kToggleBgTextureSize/2,
			mRect.width/2 - kMargin,
			mRect.height );										
			
	}

	public override void OnDraw (Rect parentRect, Vector2 v2Offset) 
	{
		// Selection is not stored here and this layer never changes eCatetory_Type; the drawn
		// state follows whatever LeadboardsLayer holds each frame.
		bool bIsFriends = LeadboardsLayer.eCatetory_Type == E_LeadboardsCatetory_Type.E_LeadboardsCatetory_Type_FRIDENDS;
	   
		//GLOBAL
		if( bIsFriends == false || IsEnabled() == false) {
			// Static drawing when Global is already selected or input is disabled; the checkmark
			// is overlaid only when it is selected.
			PlatformUtility.GUI_DrawTexture(toggleButton1Rect, aToggleBgTexture);
			   
			if( bIsFriends == false) {
				PlatformUtility.GUI_DrawTexture(toggleButton1Rect, aToggleCheckTexture);
			}
		}
		else {
			
			// Reached only while Friends is selected and the layer is enabled; a press raises
			// CategoryChange with value 1.
			if(  PlatformUtility.GUI_Button(toggleButton1Rect, string.Empty, ref aToggleBgTexture)) {
				// Button was pressed
				if( CategoryChange != null ) {
					CategoryChange(this, new LeadboardCategoryChangedEventArgs(1));
				}  
				AudioManager.Instance.PlayEffect("ButtonSelect");
			}
		}
		   
		PlatformUtility.GUI_Label(toggleButton1TextRect, "Global", mrefButtonText);
		  

		//FRIENDS
		if( bIsFriends == true || IsEnabled() == false  ) 
		{
			PlatformUtility.GUI_DrawTexture(toggleButton2Rect, aToggleBgTexture);
			
			if( bIsFriends == true) {
				PlatformUtility.GUI_DrawTexture(toggleButton2Rect, aToggleCheckTexture);
			}
		}
		else {
			 // Mirrors the Global branch: pressing while Global is selected raises CategoryChange
			 // with value 0.
			 if(PlatformUtility.GUI_Button(toggleButton2Rect, string.Empty, ref aToggleBgTexture)) {
				// Button was pressed
				if( CategoryChange != null ) {
					CategoryChange(this, new LeadboardCategoryChangedEventArgs(0));
				} 
				AudioManager.Instance.PlayEffect("ButtonSelect");
			}
		}   
		
		PlatformUtility.GUI_Label(toggleButton2TextRect, "Friends", mrefButtonText);
	}

	public override void OnDestroy ()
	{	
		aToggleBgTexture = null;
        aToggleCheckTexture = null;

		_mrefButtonText = null;

		base.OnDestroy ();
	}


}
