/*
 * Keeps a bounded list of recent log lines and draws them one below another inside a screen
 * rectangle. GetInstance lazily creates the single logger on its own GameObject and initialises
 * it. AppendLog numbers each line, drops the oldest when over capacity and also echoes it through
 * DebugLogger. OnGUI reads the shared instance's lines and rectangle on every GUI pass.
 */
using UnityEngine;
using System.Collections;

public class OnScreenLogger : MonoBehaviour 
{
    private System.Collections.ArrayList 
    mArrayofLoggerStrings;
    
   private Rect mWindowRect;

   int kGAP_BETWEEN_TWO_LINES;

   int mMaxNumberOfLines;

   private int mStringCounter;

   private static OnScreenLogger mInstance;

   void Awake() 
   {
        // Turning off GUI layout lets Unity skip the layout pass, since OnGUI only draws with
        // fixed rectangles.
        useGUILayout = false;
   }

	// Use this for initialization
   void Start () 
   {
	
   }

   public static OnScreenLogger GetInstance()
   {
      if (mInstance == null)
      {
         mInstance = new GameObject("OnScreenLogger").AddComponent<OnScreenLogger>();
         // A 200-pixel-high window with 20 pixels per line holds 200/20 = 10 lines.
         mInstance.Init(new Rect(10,10,300,200));
      }
      return mInstance;
   }
	
   // Inits the OnScreenLogger 
   public void Init(Rect aWindowRect) 
   {
      mArrayofLoggerStrings = new ArrayList();
      mWindowRect = aWindowRect;

      kGAP_BETWEEN_TWO_LINES = 20;
      mMaxNumberOfLines = (int) (aWindowRect.height / kGAP_BETWEEN_TWO_LINES);

      mStringCounter = 0;
   }

   // Append new Debug Log 
   public void AppendLog(string aString)
   {
      // The running counter makes repeated messages distinguishable: the first call with "Hello"
      // stores "Hello-- 0".
      aString  =   aString + "-- " + mStringCounter;
      mStringCounter++;

      mArrayofLoggerStrings.Add (aString);
      if (mArrayofLoggerStrings.Count > mMaxNumberOfLines)
      {
         // Only one line is added per call, so removing a single entry from the front keeps the
         // count at the maximum.
         mArrayofLoggerStrings.RemoveAt(0);
      }
      DebugLogger.DEBUG_INFO(aString);
   }

   private void OnGUI ()
   {
      Rect aRect = OnScreenLogger.GetInstance().mWindowRect;
      
      string aDebugString = string.Empty;
      for (int aCounter = 0; aCounter < OnScreenLogger.GetInstance().mArrayofLoggerStrings.Count; aCounter++)
      {
         aDebugString = (OnScreenLogger.GetInstance().mArrayofLoggerStrings[aCounter] as string);
         PlatformUtility.GUI_Label(aRect, aDebugString);
         // Each line is drawn 20 pixels below the previous one, starting at the window's top.
         aRect.y +=  kGAP_BETWEEN_TWO_LINES;
      }
   }

}
