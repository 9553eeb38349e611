/*
 * Shows the frame rate and a short-lived "(GC)" marker. OnProcess adds up the real time since its
 * previous call and counts frames; once more than a second has built up, it turns them into a
 * colored FPS string and starts over. Each call also allocates a throwaway memoryElement. When the
 * collector reclaims it, its finalizer appends the marker and arms a one-second timer that
 * OnProcess counts down before clearing the marker. OnStartUIDraw must create the UIText instance
 * before OnFPSUpdate or OnEndUIDraw use it.
 */
using UnityEngine;

public class GameFPSLayer : UILayer
{
	/// <summary>
	/// Static so that the nested memoryElement, which holds no reference to the layer, can set them
	/// from its finalizer.
	/// </summary>
	private static float 	fpsGCShowTime	= 1.0f;
	private static string 	fpsIsGC			= string.Empty;
	
	private class memoryElement
	{
		public memoryElement(){}
		
		~memoryElement()
		{
			// Stops several collected elements from stacking more than one marker before the
			// marker is cleared.
			if(fpsIsGC.EndsWith("(GC)") == false)
			{
				fpsIsGC		+= " (GC)";
				fpsGCShowTime	= 1.0f;
			}
		}
	}
	
    const float updateInterval = 0.5f;
	
	private static GameFPSLayer _sInstance;
	
	private float accum   = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

	private float lasttime;
	
	private string fpsString		= string.Empty;
	private Color  fpsColor			= Color.white;
	
	private UITextInstance auiFPSCounter = null;
	
	private GameFPSLayer()
	{
		timeleft	= updateInterval;
		lasttime 	= Time.realtimeSinceStartup;
	}
	
	public static GameFPSLayer Instance
	{
		get
		{
			if(_sInstance == null)
			{
				_sInstance = new GameFPSLayer();
			}
			return _sInstance;
		}
	}
	
	public void NullOp()
	{
		accum		= 0;
	 	frames 		= 0; 
		fpsString	= string.Empty;
		fpsColor	= Color.white;
		timeleft	= updateInterval; // Left time for current interval
	}

	public override void OnDraw (Rect parentRect, Vector2 v2Offset)
	{	
		GUIStyle fpsStyle	=	new GUIStyle( GUI.skin.GetStyle("GameStateText"));
		
		fpsStyle.font		= PlatformUtility.LoadFont(10, 16, 40);
		fpsStyle.normal.textColor = fpsColor;
		fpsStyle.alignment	= TextAnchor.UpperLeft;
		
		PlatformUtility.GUI_Label(new Rect(0, 0, 384, 100), fpsString + fpsIsGC, fpsStyle);
		
		if(fpsGCShowTime < 0)
		{
			fpsIsGC = string.Empty;
		}
	}
	
	public void OnStartUIDraw(UIText textToolKit)
	{
		if(auiFPSCounter!=null)
		{
			auiFPSCounter = null;
		}
		
		auiFPSCounter = textToolKit.addTextInstance(string.Empty, 0, 0, 1, 0);
		IPositionablePositioningExtensions.positionFromTopLeft(auiFPSCounter, 0, 0);
		
		auiFPSCounter.hidden = false;
		
	}

	public void OnFPSUpdate()
	{
		auiFPSCounter.text = fpsString + fpsIsGC;
	}
	
	public void OnEndUIDraw()
	{
		auiFPSCounter.hidden = true;
	}
	
	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	public override void OnProcess ()
	{
		if(fpsGCShowTime > 0)
		{
			// Uses Time.deltaTime, which Time.timeScale scales, unlike the FPS timing, so slowed
			// time keeps the marker visible longer.
			fpsGCShowTime -= Time.deltaTime;	
		}
		
		accum += Time.realtimeSinceStartup - lasttime;
        ++ frames;
        
		 // Example: 62 frames over 1.03 s give 60.19 FPS, shown in white; 20 FPS would show in
		 // blue and anything under 10 in red.
		 if( accum > 1.0f )
		 {
			DebugLogger.DEBUG_INFO("accum: " + accum + ", frames: " + frames) ;

			// Display the FPS
			float fps		= frames / accum;
			fpsString 		= System.String.Format("{0:F2} FPS",fps);
			
			if( fps < 10 )
			{
				fpsColor 	= Color.red;	
			}
			else if( fps < 25 )
			{
				fpsColor	= Color.blue;
			}
			else
			{
				fpsColor 	= Color.white;
			}
			
			//Reset
			accum 		= 0; 
		 	frames 		= 0; 
     
		 }
		
		if(fpsGCShowTime < 0)
		{
			fpsIsGC = string.Empty;
		}
		
		lasttime = Time.realtimeSinceStartup;
		
		//update GC
		memoryElement m = new memoryElement();
		m = null;	
	}
}
