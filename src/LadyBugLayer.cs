/*
 * Shows the session's ladybug weapon rewards as a row of animated icons on the end-of-level
 * screen. LadyBugLayer reads the reward list once and fills up to six slots, each with a texture
 * path and a screen rect. Once the parent EndOfLevelScreen reaches the required state, it creates
 * one LadyBugWeaponIconLayer per second, left to right. Each icon layer runs its own timed steps:
 * the ladybug fades in, its bubble shakes, then the weapon texture takes its place. The owner must
 * call OnProcess each frame to advance the timers and OnDraw to render them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LadyBugWeaponIconLayer : UILayer
{


    /// <summary>
    /// Step boundaries in seconds since an icon was created: 0.3, 0.8 and 1.3.
    /// </summary>
    private const float kaFadingInTimer = 0.3f;
    private const float kaExplodingTimer = kaFadingInTimer + 0.5f;
    private const float kaWeaponFadingInTimer = kaExplodingTimer + 0.5f;
    private const float kaWeaponShownTimer = kaWeaponFadingInTimer + 0.5f;

    /// <summary>
    /// Start time of each step, indexed by miShowingStep; step 3 has no entry, which is why
    /// OnProcess stops once the step passes 2.
    /// </summary>
    private float[] mfTimerForStep = new float[] { 
		0,
		kaFadingInTimer,
		kaExplodingTimer,
		kaWeaponFadingInTimer
	};

    private Texture2D maWeaponTexture;

    /// <summary>
    /// 0 is fade-in, 1 is the shaking bubble, 2 shows the weapon, 3 means finished.
    /// </summary>
    private int miShowingStep;

    private float mfDuration;
    private Rect tmpRect;

    public LadyBugWeaponIconLayer(Rect _rect, string _texturesPath)
    {
        mRect = _rect;

        // An empty path leaves maWeaponTexture null, so OnProcess skips the bubble step and OnDraw
        // keeps showing the ladybug.
        if (_texturesPath.Length > 0)
        {
            maWeaponTexture = PlatformUtility.ResourceLoadForPlatform(_texturesPath) as Texture2D;
        }

        Init();
    }

    private void Init()
    {
        mfDuration = 0;
        tmpRect = mRect;
    }

    public void drawLadybugAndBubble(float _alpha )
    {
        if (miShowingStep == 1)
        {
            // In step 1 _alpha is ignored and the bubble is scaled by 0 to 10 percent. Example: a
            // 64 px rect with randomy 0.05 gives a 67.2 px bubble at mRect.x + 32 - 33.6 plus up
            // to 4 px of jitter, so it wobbles around the ladybug's centre each frame.
            float randomy = UnityEngine.Random.Range(0f, 0.1f);

            tmpRect.width = mRect.width * (1 + randomy);
            tmpRect.height = mRect.height * (1 + randomy);
            tmpRect.x = mRect.x + mRect.width / 2 - tmpRect.width / 2 + UnityEngine.Random.Range(-4.0f, 4.0f );
            tmpRect.y = mRect.y + mRect.height / 2 - tmpRect.height / 2 + UnityEngine.Random.Range(-4.0f, 4.0f );
            PlatformUtility.GUI_NonGraphicalDrawTexture(mRect, (Texture)ResourceManager.Instance.LadybugTexture);
            PlatformUtility.GUI_NonGraphicalDrawTexture(tmpRect, (Texture)ResourceManager.Instance.LadybugBubbleIconTexture);
        }
        else
        {
            Color k = GUI.color;
            // Replaces the caller's alpha, including LadyBugLayer's state tint, and keeps the RGB.
            GUI.color = new Color(k.r, k.g, k.b, _alpha);
            PlatformUtility.GUI_NonGraphicalDrawTexture(mRect, (Texture)ResourceManager.Instance.LadybugTexture);
            PlatformUtility.GUI_NonGraphicalDrawTexture(mRect, (Texture)ResourceManager.Instance.LadybugBubbleIconTexture);
            GUI.color = k;
        }

    }

	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
        switch (miShowingStep)
        {
            case 0:
            case 1:
                // Progress through the current step; in step 0 at 0.15 s this is 0.15 / 0.3 = 0.5.
                drawLadybugAndBubble((mfDuration - mfTimerForStep[miShowingStep]) / (mfTimerForStep[miShowingStep + 1] - mfTimerForStep[miShowingStep]));
                break;
            case 2:
            default:
                // Step 3 also lands here, so the final image stays on screen.
                if ( maWeaponTexture == null )
                {
                    drawLadybugAndBubble(1);
                }
                else
                {
                    PlatformUtility.GUI_DrawTexture(mRect, (Texture)maWeaponTexture);
                }
                break;

        }
	}

	public override void OnProcess()
	{
        if ( miShowingStep > 2)
        {
            return;
        }

        // Driven by frame delta time, not by Time.time.
        mfDuration += UnityEngine.Time.deltaTime;

        // At most one step is advanced per frame, and the duration snaps to the new step's start,
        // so any overshoot is dropped.
        if (miShowingStep < mfTimerForStep.Length - 1 && mfDuration > mfTimerForStep[ miShowingStep+1 ] )
        {
            miShowingStep++;

            // With no weapon texture, at 0.3 s the icon jumps to step 2 with duration 0.8. The
            // ladybug then stays at full alpha until 1.3 s moves it to step 3.
            if (maWeaponTexture == null && miShowingStep == 1)
            {
                miShowingStep = 2;
            }

            mfDuration = mfTimerForStep[miShowingStep];
        }

	}

	public override void OnDestroy()
	{
		maWeaponTexture = null;
		
		base.OnDestroy();
	}

}

public class LadyBugLayer : UILayer
{
	private enum E_LADYBUG_LOGIC_STATES
	{
		E_LADYBUG_LOGIC_STATE_START = -1,
		E_LADYBUG_LOGIC_STATE_FIRSTWEAPON,
		E_LADYBUG_LOGIC_STATE_SECONDWEAPON,
		E_LADYBUG_LOGIC_STATE_THIRDWEAPON,
		E_LADYBUG_LOGIC_STATE_FORTHWEAPON,
		E_LADYBUG_LOGIC_STATE_FIFTHWEAPON,
		E_LADYBUG_LOGIC_STATE_SIXTHWEAPON,
		E_LADYBUG_LOGIC_STATE_END,
		
	}

	// -------------------------------------------------------------------------
	private float kLadybugImagePerc = 0.50f;
	private float kLadyBugTextureWidth = 128f;
	private float kLadyBugTextureHeight = 102f;
	private const float kWeaponIconSize = 64;
	private const float kWeaponIconGap = 10f;
	
	private const int kSlotCount = 6;

	private Texture2D maLadyBugTexture;
	/// <summary>
	/// Slots filled from negative reward entries keep 0 here and an empty texture path.
	/// </summary>
	private int[] aWeaponArray = new int[kSlotCount];
    private string[] aWeaponTexturesPath = new string[kSlotCount];

	private int miNeededState;

    private UILayer mrefParent;

    private Rect mrLadyBugRect;
    private Rect[] mrWeaponFromLadybugRect = new Rect[kSlotCount];
	/// <summary>
	/// -1 before any icon exists, then the slot index of the last icon created, or END once every
	/// slot has been shown.
	/// </summary>
	private E_LADYBUG_LOGIC_STATES miLadybugLogicCount = E_LADYBUG_LOGIC_STATES.E_LADYBUG_LOGIC_STATE_START;
	private List<LadyBugWeaponIconLayer> iconsLayer = new List<LadyBugWeaponIconLayer>();

	private int miTotalWeapons = 0;
	private GUIStyle _mRefStyleRefGameState;
	private GUIStyle mRefStyleRefGameState
	{
		get
		{
			if (_mRefStyleRefGameState == null)
			{
				_mRefStyleRefGameState = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
				_mRefStyleRefGameState.font = PlatformUtility.LoadFont(10, 16, 40);
			}
			
			return _mRefStyleRefGameState;
		}
	}

	private int iCurrentWeaponIdx = 0;
	private bool bInternalAnimationStarted = false;
	private float kfLadybugAnimationDuration = 1.0f; 
	private float mfTimeupCounter;
	private float mfDuration;
	private float mfPreviousTimer;
    public LadyBugLayer(Rect _rect, int _neededState, UILayer _parent)
	{
		mRect = _rect;
		miNeededState = _neededState;
        mrefParent = _parent;
        Init();
    }
	
	private void Init()
	{
		maLadyBugTexture = PlatformUtility.ResourceLoadForPlatform("FE/levelend_ladybug") as Texture2D;
		
		int[] daWeaponArray = AchievementManager.Instance.aLadybugRewardForSessionArray;

        for ( int i = 0; i < kSlotCount; ++i )
        {
            aWeaponTexturesPath[i] = string.Empty;
        }

        // limit to 6 weapons
        int iIteration = 0;
        miTotalWeapons = 0;
        // Stops after six slots. Each iteration fills at most one slot, so miTotalWeapons never
        // exceeds the array length. Negative entries take a slot with no texture, and ids from
        // E_WT_TRIPLE upward take none; the two explicit continue branches act the same as falling
        // through.
        for ( ; iIteration < daWeaponArray.Length && miTotalWeapons < kSlotCount; ++iIteration )
        {
			if ( daWeaponArray[iIteration] < 0 )
			{
				miTotalWeapons++;
				
			}
			else if ( daWeaponArray[iIteration] < (int)E_WEAPON_TYPES.E_WT_TRIPLE )
			{
                string sPath = CommonData.GetWeaponTextureNameForStates((E_WEAPON_TYPES)daWeaponArray[iIteration], (int)E_WEAPON_BUTTON_STATE.E_WEAPON_BUTTON_ON_IDLE);
                aWeaponTexturesPath[miTotalWeapons] = sPath;
                               
				aWeaponArray[miTotalWeapons] = daWeaponArray[iIteration];
                miTotalWeapons++;
            }else if ( daWeaponArray[iIteration] == (int)E_WEAPON_TYPES.E_WT_SHOTGUNL )
            {
                continue;
            }else if ( daWeaponArray[iIteration] == (int)E_WEAPON_TYPES.E_WT_BOTTLELAUNCHER )
            {
                continue;
            }
		}

        float fX = mRect.x;
        // Centres the icon row vertically in the upper half of mRect, then moves it down by 3% of
        // the height; a height of 200 gives (100 - 64) * 0.5 + 6 = 24 below mRect.y.
        float fY = mRect.y + (mRect.height * 0.5f - kWeaponIconSize) * 0.5f + (mRect.height * 0.03f);

        for (int i = 0; i < kSlotCount && i < daWeaponArray.Length; i++)
        {
            // Slots are 74 px apart (64 icon plus 10 gap). Rects are built only for indices below
            // the array length, which covers every slot counted in miTotalWeapons.
            mrWeaponFromLadybugRect[i] = new Rect(fX + i * (kWeaponIconSize + kWeaponIconGap), fY, kWeaponIconSize, kWeaponIconSize);
           
        }
		           
    }
    
    
    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        // Nothing is drawn until the parent reaches miNeededState; while the parent is exactly on
        // that state, its timer scale becomes the fade alpha.
        if (miNeededState > ((EndOfLevelScreen)mrefParent).GetState())
		{
			return;
		}

		Color k = GUI.color;
		if (miNeededState == ((EndOfLevelScreen)mrefParent).GetState())
		{
			GUI.color = new Color(1, 1, 1, ((EndOfLevelScreen)mrefParent).GetStateTimerScale());
		}
		//Draw weapons
        foreach ( LadyBugWeaponIconLayer icon in iconsLayer )
		{
            icon.OnDraw(mRect, v2Offset);
		}
		GUI.color = k;
		
	}

    public override void OnProcess()
	{
        if (!bInternalAnimationStarted)
		{
			// The first qualifying frame only records the start time and returns, so the first
			// icon appears one animation duration later.
			if (miNeededState <= ((EndOfLevelScreen)mrefParent).GetState())
			{
				bInternalAnimationStarted = true;
				mfDuration = 0;
				miLadybugLogicCount = E_LADYBUG_LOGIC_STATES.E_LADYBUG_LOGIC_STATE_START;
				mfPreviousTimer = Time.time;
			}
			return;
		}

        UpdateTimer();
		
		foreach (UILayer iconLayer in iconsLayer)
		{
			iconLayer.OnProcess();
		}

	}

    private void UpdateTimer()
	{
		// Uses wall-clock Time.time, while each icon advances by delta time.
		bool bTimeup = Time.time - mfPreviousTimer > kfLadybugAnimationDuration;
		
		if (bTimeup)
		{
			mfPreviousTimer = Time.time;
			// Example with three weapons: icons for slots 0, 1 and 2 appear after about 1, 2 and 3
			// s, and the next timeout sets END. END is 6, and 7 is never below miTotalWeapons, so
			// no more icons are created.
			if ( (int)miLadybugLogicCount+1 < miTotalWeapons)
			{
				miLadybugLogicCount = (E_LADYBUG_LOGIC_STATES) ((int)miLadybugLogicCount +1);
				// One-based count of icons created so far.
				iCurrentWeaponIdx = (int)miLadybugLogicCount + 1;
                LadyBugWeaponIconLayer icon_layer = new LadyBugWeaponIconLayer(mrWeaponFromLadybugRect[(int)miLadybugLogicCount], aWeaponTexturesPath[(int)miLadybugLogicCount]);
                iconsLayer.Add(icon_layer);
            }
			else
			{
				miLadybugLogicCount = E_LADYBUG_LOGIC_STATES.E_LADYBUG_LOGIC_STATE_END;
			}

		}

	}
    


    public override void OnDestroy()
    {

        // Each icon is destroyed before the list is cleared, so no icon layer is left without its
        // OnDestroy call.
        foreach (UILayer iconLayer in iconsLayer)
        {
            iconLayer.OnDestroy();
        }
        iconsLayer.Clear();

        maLadyBugTexture = null;
		_mRefStyleRefGameState = null;
		
		base.OnDestroy();
	}
}
