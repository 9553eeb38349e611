/*
 * Draws one row: a player portrait, a second icon, and the formatted iGnomero value from the saved
 * user profile. The row sits right of the parent rect's center unless it is wider than half the
 * parent. Each OnDraw reloads the profile and re-measures the label.
 */
using UnityEngine;

public class GameProfileLayer : UILayer
{	
	private const float kGapSize = 10;
	
	public GameProfileLayer()   {
	    Init(); 
	}

	private void Init()
	{
        
        
	}
    
    public override void OnDraw( Rect _parentRect, Vector2 v2Offset )
    {
		GUIStyle textStyle 	= GUI.skin.GetStyle("StoreItemTitle");
		if(textStyle == null)
		{
			textStyle 	= GUI.skin.GetStyle ("ScoreTextStyle");
		}
		if(textStyle != null)
		{
			// Works on a copy so the font, colour and alignment changes below stay off the skin's
			// shared style.
			textStyle 	= new GUIStyle(textStyle);
		}
		textStyle.font	= PlatformUtility.LoadFont((int)10, (int)16, (int)40);
		
		
	    UserProfile userProfile = new UserProfile();
	    AutoSaveManager.Instance.getUserProfile(ref userProfile);
		string userNameStr 		= Widget.NumberFormat(userProfile.iGnomero);
		GUIContent userContent 	= new GUIContent(userNameStr);
		Vector2 labelNameSize 	= textStyle.CalcSize(userContent);
		PlatformUtility.GetOriginScreenVector(ref labelNameSize);
		// Row width is the offsets to the label (32+10+32+32+10 = 116), plus the label and
		// kGapSize; a 50-wide label gives 176.
		float thirdWidth = ( 32 + 10 + 32 + 32 + 10) + labelNameSize.x + kGapSize; 
		
		float startY 		= _parentRect.y + 40;
		mRect				= new Rect( _parentRect.x + _parentRect.width / 2, startY, 32, thirdWidth );
		
		float startX 		= _parentRect.x + _parentRect.width / 2;
		// Rows wider than half the parent start at its left edge instead; a 300-wide parent keeps
		// rows up to 150 on the right.
		if(thirdWidth > _parentRect.width / 2)
		{
			startX			= _parentRect.x;
		}
			
		Color originColor	= textStyle.normal.textColor;
		textStyle.normal.textColor = Color.white;
		TextAnchor originAnchor  = textStyle.alignment;
		textStyle.alignment = TextAnchor.MiddleLeft;
		
		textStyle.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 0.9f);
		// The portrait is 64 high and raised 16, so it is centred on the 32-high icon row.
		PlatformUtility.GUI_DrawTexture( new Rect( startX, startY - 16, 64, 64), ResourceManager.Instance.GnomePlayerTexture);
		startX += 32 + 10 + 32;
		PlatformUtility.GUI_DrawTexture( new Rect( startX, startY, 32, 32 ), ResourceManager.Instance.GnomeroTexture);
		startX += 32 + 10;
		
		textStyle.alignment	= TextAnchor.MiddleLeft;
		PlatformUtility.GUI_Label( 
			new Rect( startX, startY + 2, labelNameSize.x, 32),
			userNameStr, textStyle);
	}
	
	public override void OnProcess ()
	{

	}
	
	public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
