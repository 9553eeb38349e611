using UnityEngine;

/// <summary>
/// Shows frames per second in a GUIText, coloured red below 10, blue below 25, black otherwise.
/// </summary>
public class HUDFPS : MonoBehaviour 
{
	public 	float 	updateInterval = 0.5F;
	
	private float 	accum 		= 0; // Time accumulated over the interval
	private int 	frames 		= 0; // Frames drawn over the interval
	private float 	timeleft; 		 // Left time for current interval
	private float 	lasttime;
	
	private void Start()
	{
		if( ! guiText )
		{
			DebugLogger.DEBUG_INFO("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		
		timeleft = updateInterval;  
		
		// Modify the GUIText Position on Android
		guiText.pixelOffset = new Vector2( -384, 512 );
		
		// init
		lasttime = Time.realtimeSinceStartup;
	}
	
	private void Update()
	{
		// Uses real time so the reading is unaffected by Time.timeScale.
		accum += Time.realtimeSinceStartup - lasttime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
	    if ( accum > 1 )
		{
			// display two fractional digits (f2 format)
			float fFPS = frames / accum;
			string sFormatResult = string.Format("{0:F2} FPS",fFPS);
			guiText.text = sFormatResult;
			
			if(fFPS < 10)
				guiText.material.color = Color.red;
			else if(fFPS < 25)
				guiText.material.color = Color.blue;
				
			else
				guiText.material.color = Color.black;
			
			accum = 0.0f;
			frames = 0;
			
		}
		
		// Taken after the update so the next frame measures only its own duration.
		lasttime = Time.realtimeSinceStartup;
	}
}
