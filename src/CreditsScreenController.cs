/*
 * Plays a timed credits sequence on a 768 by 1024 layout. Two side curtains drop and a crowd image
 * rises from the bottom. The curtains then slide apart while a top curtain drops, and after that
 * slides and credit texts fade in and out one at a time. The constructor loads the textures,
 * builds the widgets and animators and starts the music. After that, OnProcess runs a state
 * machine once per frame: when a phase's time limit is reached, the next phase's Init method sets
 * up its animators, and its Process method advances them on later frames. OnDraw paints each
 * widget from the rect and alpha those animators change, and raises ScreenClose when a full-screen
 * button is pressed.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////
/*
 * @Summary  This class represents the credits screen. It plays the curtain, crowd and slide animations and closes when the user taps it.
 * 
 * @Properties None
 */

/////////////////////////////////////////////////////////////////////
public class CreditsScreenController : UILayer, ILevelEndedScreen
{
    /// <summary>
    /// Phase lengths, compared in UpdateStateManager against the elapsed time of mAnimationTimer;
    /// the curtain drop, crowd and curtain-opening phases each end once 2 units have passed.
    /// </summary>
    const float kDROP_CURTAIN_TIME_LIMIT = 2.0f;
    const float kSHOW_CROWD_TIME_LIMIT = 2.0f;


    //Curtain Slides
    const float kSLIDE_OPEN_CURTAINS_TIME_LIMIT = 2.0f;
    
    //Image Slides
    const float kFADE_IN_IMAGE_SLIDES_TIME_LIMIT = 40.0f;
    const float kSCROLLING_SLIDES_UPWARDS_ANIMATION_TIME_LIMIT = 30.0f;

    /// <summary>
    /// Holds the current phase as an int, which UpdateStateManager casts back to
    /// E_CREDITS_SCREEN_STATES every frame; Init sets it to DROP_CURTAINS so the first processed
    /// frame sets up the curtain drop.
    /// </summary>
    CreditsScreenStateManager mCreditsScreenStateManager;//WIDGET THAT IS RESPONSIBLE FOR MANAGING THE STATES OF THIS SCREEN.
    /// <summary>
    /// Started when the curtain drop is set up and reset at each later phase change, so each limit
    /// check reads the time spent in the current phase.
    /// </summary>
    TimerUtility mAnimationTimer;//THIS TIMER KEEPS TRACK OF HOW LONG HAS A PARTICULAR ANIMATION BEEN PLAYING.
    
    //IMAGE ANIMATORS
    ImageAnimator mAnimator_LeftCurtain = null;
    ImageAnimator mAnimator_RightCurtain = null;
    ImageAnimator mAnimator_TopCurtain = null;
    ImageAnimator mAnimator_Crowd = null;
    ImageAnimator mAnimator_Slide1 = null;
    ImageAnimator mAnimator_Slide2 = null;
    ImageAnimator mAnimator_Slide3 = null;
    ImageAnimator mAnimator_Slide4 = null;
    ImageAnimator mAnimator_Slide5 = null;
    
    //IMAGE TEXTURES
    public Texture2D mHalf_Curtain_Texture = null;
    public Texture2D mTop_Curtain_Texture = null;
    public Texture2D mCrowd_Texture = null;
    public Texture2D mBackground_Texture = null;
    public Texture2D mCinemascopeBar_Texture = null;
    public Texture2D mSlide1_Texture = null;
    public Texture2D mSlide2_Texture = null;
    public Texture2D mSlide3_Texture = null;
    public Texture2D mSlide4_Texture = null;
    public Texture2D mSlide5_Texture = null;
    public Texture2D mSlide6_Texture = null;
    public Texture2D mSlide7_Texture = null;
    Texture2D mLanlevexLogo_Texture = null;
    Texture2D mNorreTecLogo_Texture = null;
    
    //=======================SETTING THE AREA WHERE COMPONENTS SHOULD BE DRAWN======================================
    Rect mLeftCurtainRect;
    Rect mRightCurtainRect;
    Rect mCrowdRect;
    Rect mTopCurtainRect;
    Rect mBackgroundRect;
    Rect mCinemaScopeTopBarRect;
    Rect mCinemaScopeBottomBarRect;
    Rect mScrollingBoxRect;
    Rect mSlideRect;
    //=======================SETTING THE AREA WHERE COMPONENTS SHOULD BE DRAWN======================================
    
    
    //END VIEW WIDGETS
    Image2DWidget mLeftCurtainImageWidget;
    Image2DWidget mRightCurtainImageWidget;
    Image2DWidget mCrowdImageWidget;
    Image2DWidget mTopCurtainImageWidget;
    Image2DWidget mBackgroundImageWidget;
    Image2DWidget mCinemaScopeBarTopImageWidget;
    Image2DWidget mCinemaScopeBarBottomImageWidget;
    Image2DWidget mSlide1ImageWidget;
    Image2DWidget mSlide2ImageWidget;
    Image2DWidget mSlide3ImageWidget;
    Image2DWidget mSlide4ImageWidget;
    Image2DWidget mSlide5ImageWidget;
    Image2DWidget mSlide6ImageWidget;
    Image2DWidget mSlide7ImageWidget;
    TextBoxWidget mCreditTextBox1;
    TextBoxWidget mCreditTextBox2;
    TextBoxWidget mCreditTextBox3;

    
    //=======================SETTING THE TEXT RECT======================================
    Rect mTextRectForCredits;
    string mCreditsString1;
    string mCreditsString2;
    string mCreditsString3;

    Rect mTextRectForCopyRight;
    string mCopyrightString;
    
    /// <summary>
    /// Label style for the credit texts, looked up on the first DrawCreditsText call and then
    /// reused.
    /// </summary>
    GUIStyle mTextStyle;

    //=======================SETTING THE TEXT RECT======================================
    
    
    Rect mMainMenuButtonRect;
    
    /// <summary>
    /// Runs the timed fades scheduled in InitFadeInImageSlidesState; it is only advanced while the
    /// state is FADE_IN_IMAGE_SLIDES.
    /// </summary>
    ImageAnimationManager mAnimationManager;
    
	/// <summary>
	/// All setup, including starting the music, happens at construction through Init, so the screen
	/// can process and draw as soon as it exists.
	/// </summary>
	public CreditsScreenController()
	{
        Init();
	}
	
	/// <summary>
	/// Raised from OnDraw when the full-screen button reports a press.
	/// </summary>
	public event System.EventHandler ScreenClose;
    
    ////////////////////////////////////////////////////////////////
    /// <summary> Initializes data memebers of class. </summary>
    private void Init()
    {
        DebugLogger.DEBUG_INFO("----------------END GAME SCREEN INIT CALLED -----------------------------");

        // Created and initialised here so InitFadeInImageSlidesState can add animations to it
        // later without further setup.
        mAnimationManager = new ImageAnimationManager();
        mAnimationManager.Init();        
        
        // The button covers the whole 768 by 1024 layout, so a press anywhere on the screen
        // counts.
        mMainMenuButtonRect = new Rect( 0			, 0, 768, 1024 );
        
        // Each animator moves one widget between two points once Init2DAnimation has been called.
        // The curtain animators are set up again in InitSlideOpenCurtainsState, so the same object
        // drives a curtain's drop and then its opening.
        mAnimator_LeftCurtain = new ImageAnimator();
        mAnimator_RightCurtain = new ImageAnimator();
        mAnimator_TopCurtain = new ImageAnimator();
        mAnimator_Crowd = new ImageAnimator();
        mAnimator_Slide1 = new ImageAnimator();
        mAnimator_Slide2 = new ImageAnimator();
        mAnimator_Slide3 = new ImageAnimator();
        mAnimator_Slide4 = new ImageAnimator();
        mAnimator_Slide5 = new ImageAnimator();

        mCreditsScreenStateManager = new CreditsScreenStateManager();
        // Starting in DROP_CURTAINS makes the first OnProcess call set up the curtain animators
        // and start the timer.
        mCreditsScreenStateManager.SetNextState((int)CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.DROP_CURTAINS);

        mAnimationTimer = new TimerUtility();        
        mScrollingBoxRect = new Rect(0, 0, 768, 1024);
        // The side curtains are 500 wide, more than half of the 768 width. When closed, the left
        // one covers x 0 to 500 and the right one, placed at 768 - 500 = 268, covers 268 to 768,
        // so they overlap in the middle.
        mLeftCurtainRect = new Rect(0, 0, 500, 1024);
        mRightCurtainRect = new Rect(0, 0, 500, 1024);
        // A y of -500 puts the crowd, top curtain and slides above the visible area until an
        // animation moves them into place.
        mCrowdRect = new Rect(0, -500, 768, 405);
        mTopCurtainRect = new Rect(0, -500, 768, 154);
        mBackgroundRect = new Rect(0, 0, 768, 1024);
        mSlideRect = new Rect(0, -500, 600, 300);
        mCinemaScopeTopBarRect = new Rect(0, 50, 768, 160);
        mCinemaScopeBottomBarRect = new Rect(0, 600, 768, 500);
        
        // Must run before the widgets below are built, because each Image2DWidget takes one of
        // these texture fields; built earlier, every widget would get a null texture.
        LoadResources();
        
        // Both side curtains use the same half-curtain texture; OnDraw flips the left one
        // horizontally so it mirrors the right one.
        mLeftCurtainImageWidget = new Image2DWidget(mHalf_Curtain_Texture, mLeftCurtainRect);
        mRightCurtainImageWidget = new Image2DWidget(mHalf_Curtain_Texture, mRightCurtainRect);
        mCrowdImageWidget = new Image2DWidget(mCrowd_Texture,mCrowdRect);
        mTopCurtainImageWidget = new Image2DWidget(mTop_Curtain_Texture,mTopCurtainRect);
        mBackgroundImageWidget = new Image2DWidget(mBackground_Texture,mBackgroundRect);
        mCinemaScopeBarTopImageWidget = new Image2DWidget(mCinemascopeBar_Texture,mCinemaScopeTopBarRect);
        mCinemaScopeBarBottomImageWidget = new Image2DWidget(mCinemascopeBar_Texture, mCinemaScopeBottomBarRect);
        // All seven slides start from the same rect, so during the fade phase they share one
        // position and differ only in alpha.
        mSlide1ImageWidget = new Image2DWidget(mSlide1_Texture, mSlideRect);
        mSlide2ImageWidget = new Image2DWidget(mSlide2_Texture, mSlideRect);
        mSlide3ImageWidget = new Image2DWidget(mSlide3_Texture, mSlideRect);
        mSlide4ImageWidget = new Image2DWidget(mSlide4_Texture, mSlideRect);
        mSlide5ImageWidget = new Image2DWidget(mSlide5_Texture, mSlideRect);
        mSlide6ImageWidget = new Image2DWidget(mSlide6_Texture, mSlideRect);
        mSlide7ImageWidget = new Image2DWidget(mSlide7_Texture, mSlideRect);
        
        mTextRectForCredits = new Rect();
        mTextRectForCredits.x = 0;
        mTextRectForCredits.y = 10000;
        mTextRectForCredits.width = 500;
        mTextRectForCredits.height = 1000;
        float lfTextX = 384f - (mTextRectForCredits.width / 2);
        mTextRectForCredits.x = lfTextX;
        // Each credit text comes from ResourceManager by its own string id and is shown in its own
        // text box.
        mCreditsString1 = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CREDITS_TEXT_1);
        mCreditsString2 = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CREDITS_TEXT_2);
        mCreditsString3 = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_CREDITS_TEXT_3);
        
        // The text boxes use the slide rect too, so each credit text fades in at the same spot as
        // the slides.
        mCreditTextBox1 = new TextBoxWidget(mCreditsString1, mSlideRect);
        mCreditTextBox2 = new TextBoxWidget(mCreditsString2, mSlideRect);
        mCreditTextBox3 = new TextBoxWidget(mCreditsString3, mSlideRect);
        
        mCopyrightString = "           © Lanlevex 2012               ";
        mTextRectForCopyRight = new Rect();
        mTextRectForCopyRight.x = 0;
        mTextRectForCopyRight.y = 10000;
        mTextRectForCopyRight.width = 500;
        mTextRectForCopyRight.height = 50;
        
        
        //PLay the music
        AudioManager.Instance.StopMusic();
        AudioManager.Instance.PlayMusic("centipede_front_end");
        
        
    }
    
    private void LoadResources()
    {
        // The as cast gives null when the loaded object is not a Texture2D, and that null is then
        // passed on to the widget built from the field.
        mHalf_Curtain_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/side_curtains") as Texture2D;
        mTop_Curtain_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/top_curtains") as Texture2D;
        mCrowd_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/characters") as Texture2D;
        mBackground_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/backpng") as Texture2D;
        mCinemascopeBar_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/cinemascope_bar") as Texture2D;
        mSlide1_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/slide1") as Texture2D;
        mSlide2_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/slide2") as Texture2D;
        mSlide3_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/slide3") as Texture2D;
        mSlide4_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/slide4") as Texture2D;
        mSlide5_Texture = PlatformUtility.ResourceLoadForPlatform("FE/credits/slide5") as Texture2D;
        mSlide6_Texture = PlatformUtility.ResourceLoadForPlatform("FE/PH-A1") as Texture2D;
        mSlide7_Texture = PlatformUtility.ResourceLoadForPlatform("FE/PH-KH1") as Texture2D;
    }

    /// <summary>
    /// Called once per frame; all per-frame animation work goes through the state machine.
    /// </summary>
    public override void OnProcess()
    {
        UpdateStateManager();
    }
    
    
    /// <summary>
    /// The left curtain starts one full height above the screen, at (0, -1024), and moves down to
    /// (0, 0). The same vectors are then reused for the right curtain.
    /// </summary>
    void InitDropCurtainsState()
    {
        Vector2 lStartYCoordinatesLeftCurtains = new Vector2(0f, -mLeftCurtainImageWidget.mRect.height);
        Vector2 lEndYCoordinatesLeftCurtains = new Vector2(0f, 0f);

        float lfSpeed = 0.1f;
        
        mAnimator_LeftCurtain.Init2DAnimation(mLeftCurtainImageWidget, lStartYCoordinatesLeftCurtains, lEndYCoordinatesLeftCurtains, lfSpeed);

        // The right curtain keeps x = 768 - 500 = 268, so its right edge meets the screen edge,
        // and it drops from -1024 to 0 like the left one.
        lStartYCoordinatesLeftCurtains.x = 768f - mRightCurtainImageWidget.mRect.width;
        lStartYCoordinatesLeftCurtains.y = -mRightCurtainImageWidget.mRect.height;
        lEndYCoordinatesLeftCurtains.x = 768f - mRightCurtainImageWidget.mRect.width;
        lEndYCoordinatesLeftCurtains.y = 0;
        
        mAnimator_RightCurtain.Init2DAnimation(mRightCurtainImageWidget, lStartYCoordinatesLeftCurtains, lEndYCoordinatesLeftCurtains, lfSpeed);
    }

    
    /// <summary>
    /// The crowd starts with its top edge at the bottom of the screen (y 1024) and rises to 1024 -
    /// 405 = 619, where its bottom edge lines up with the bottom of the screen.
    /// </summary>
    void InitShowCrowdState()
    {
        Vector2 lStartYCoordinates = new Vector2(0, 0);
        Vector2 lEndYCoordinates = new Vector2(0, 0);

        float lfSpeed = 1.0f;

        lStartYCoordinates.x = 0;
        lStartYCoordinates.y = 1024f;
        lEndYCoordinates.x = 0;
        lEndYCoordinates.y = 1024f - mCrowdImageWidget.mRect.height;
        
        mAnimator_Crowd.Init2DAnimation(mCrowdImageWidget, lStartYCoordinates, lEndYCoordinates, lfSpeed);
    }

    
    
    void InitSlideOpenCurtainsState()
    {
        // Width of each side curtain that stays on screen after opening. The left curtain moves
        // from x 0 to -500 + 100 = -400, and the right one from 268 to 768 - 100 = 668, so 100
        // pixels of each curtain remain at its edge.
        float lfCurtainOverlapWidth = 100;
        
        Vector2 lStartCoOrds = new Vector2(0, 0);
        Vector2 lEndCoOrds = new Vector2(-(mLeftCurtainImageWidget.mRect.width) + lfCurtainOverlapWidth, 0);//So that the curtain opens slightly at the end

        float lfSpeed = 1.0f;
        
        mAnimator_LeftCurtain.Init2DAnimation(mLeftCurtainImageWidget, lStartCoOrds, lEndCoOrds, lfSpeed);

        lStartCoOrds.x = 768f - mRightCurtainImageWidget.mRect.width;
        lStartCoOrds.y = 0;
        lEndCoOrds.x = 768f - lfCurtainOverlapWidth;
        lEndCoOrds.y = 0;
        
        mAnimator_RightCurtain.Init2DAnimation(mRightCurtainImageWidget, lStartCoOrds, lEndCoOrds, lfSpeed);

        lStartCoOrds.x = 0;
        // The top curtain drops from one full height above the screen (-154) to y 0, in the same
        // phase as the side curtains open.
        lStartCoOrds.y = -mTopCurtainImageWidget.mRect.height;
        lEndCoOrds.x = 0;
        lEndCoOrds.y = 0;

        mAnimator_TopCurtain.Init2DAnimation(mTopCurtainImageWidget, lStartCoOrds, lEndCoOrds, lfSpeed);
    }
    
    void InitFadeInImageSlidesState()
    {
        // Start and end points are equal, at x 384 - 600 / 2 = 84 and y 300, so the slides and
        // texts do not move; only their alpha changes.
        Vector2 lStartCoOrds = new Vector2( (384f - (mSlide1ImageWidget.mRect.width / 2)), 300);
        Vector2 lEndCoOrds = new Vector2((384f - (mSlide1ImageWidget.mRect.width / 2)), 300);
        
        float lfTimeInterval = 2.0f;

        // Fade start times use the absolute Time.time, not the phase timer. Both begin in the same
        // frame, because this method runs at the same transition that resets the timer.
        float lfAnimationStartTime = Time.time;
        
        mAnimationManager.AddNewAnimation(mSlide1ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        // Adding the interval after each entry starts the next fade as the previous one's 2-unit
        // window closes, so only one widget changes at a time. Slides 1 to 3 each alternate with a
        // credit text, and slides 4 to 7 follow one another directly.
        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide1ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mCreditTextBox1, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mCreditTextBox1, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide2ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide2ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mCreditTextBox2, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mCreditTextBox2, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide3ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide3ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mCreditTextBox3, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mCreditTextBox3, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide4ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide4ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide5ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide5ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide6ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        mAnimationManager.AddNewAnimation(mSlide6ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_OUT, lfAnimationStartTime, lfTimeInterval);

        lfAnimationStartTime += lfTimeInterval;

        // This is the 19th entry, scheduled 18 × 2 = 36 after the first, and it is the only
        // fade-in without a matching fade-out.
        mAnimationManager.AddNewAnimation(mSlide7ImageWidget, lStartCoOrds, lEndCoOrds, (int)E_ANIMATION_STYLES.E_FADE_IN, lfAnimationStartTime, lfTimeInterval);
    }

    void InitStopCreditsAnimation()
    {
      
    }

    /// <summary>
    /// Both curtains advance by the same frame time, so they drop together.
    /// </summary>
    void ProcessDropCurtainsState()
    {
        mAnimator_LeftCurtain.PlayAnimation(Time.deltaTime);
        mAnimator_RightCurtain.PlayAnimation(Time.deltaTime);
    }

    /// <summary>
    /// Only the crowd is advanced in this phase; the curtain animators are not played, so the
    /// curtains stay where the drop left them.
    /// </summary>
    void ProcessShowCrowdState()
    {
        mAnimator_Crowd.PlayAnimation(Time.deltaTime);
    }

    /// <summary>
    /// The side curtains open and the top curtain drops in step, each by the frame time.
    /// </summary>
    void ProcessSlideOpenCurtainsState()
    {
        mAnimator_LeftCurtain.PlayAnimation(Time.deltaTime);
        mAnimator_RightCurtain.PlayAnimation(Time.deltaTime);
        mAnimator_TopCurtain.PlayAnimation(Time.deltaTime);
    }

    void ProcessFadeInImageSlidesState()
    {
        // The manager gets the frame time and uses each animation's scheduled start time to decide
        // which fades are running.
        mAnimationManager.UpdateAnimations(Time.deltaTime);
    }

    bool ProcessScrollingSlidesUpwardsState()
    {
        bool lbEnd = false;

        float lfScrollingSpeed = 100;

        //CALL EACH ANIMATORS PLAY ANIMATION
        mAnimator_Slide1.PlayAnimationUsingSpeed(lfScrollingSpeed);
        mAnimator_Slide2.PlayAnimationUsingSpeed(lfScrollingSpeed);
        mAnimator_Slide3.PlayAnimationUsingSpeed(lfScrollingSpeed);
        mAnimator_Slide4.PlayAnimationUsingSpeed(lfScrollingSpeed);
        lbEnd = mAnimator_Slide5.PlayAnimationUsingSpeed(lfScrollingSpeed);

        Vector2 lvec2CurrentCoOrds = Vector2.zero;
        lvec2CurrentCoOrds.x = mTextRectForCredits.x;
        lvec2CurrentCoOrds.y = mTextRectForCredits.y;

        float lfFrameScrollSpeed = lfScrollingSpeed * Time.deltaTime;

        mTextRectForCredits.x = lvec2CurrentCoOrds.x;
        mTextRectForCredits.y = lvec2CurrentCoOrds.y - lfFrameScrollSpeed;

        return lbEnd;
    }

    void ProcessStopCreditsAnimation()
    {
                
    }
    
    /// <summary>
    /// Update states and their transitions.
    /// </summary>
    void UpdateStateManager()
    {
       // The manager stores the state as an int, so it is cast back here to switch on the enum.
       CreditsScreenStateManager.E_CREDITS_SCREEN_STATES lCurrentState = (CreditsScreenStateManager.E_CREDITS_SCREEN_STATES)mCreditsScreenStateManager.GetCurrentState();

        switch (lCurrentState)
        {
                
            // This setup state lasts one frame: it sets up the curtain animators, starts the timer
            // and moves on to PROCESS_DROP_CURTAINS.
            case CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.DROP_CURTAINS:
                InitDropCurtainsState();
                mAnimationTimer.StartTimer();
                mCreditsScreenStateManager.SetNextState((int)CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.PROCESS_DROP_CURTAINS);
                break;

            case CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.PROCESS_DROP_CURTAINS:
                ProcessDropCurtainsState();
                // Once the limit is reached, the next phase's Init runs in this same frame and the
                // timer is reset, so the next phase starts with its animator ready and its own
                // time count.
                if(mAnimationTimer.GetElapsedTimeFromStart() >= kDROP_CURTAIN_TIME_LIMIT)
                {
                    InitShowCrowdState();
                    mCreditsScreenStateManager.SetNextState((int)CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.SHOW_CROWD);
                    mAnimationTimer.ResetTimer();
                }
                break;
                
                
            // There is no separate setup state for this phase, because InitShowCrowdState already
            // ran at the transition into it.
            case CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.SHOW_CROWD:
                ProcessShowCrowdState();
                if(mAnimationTimer.GetElapsedTimeFromStart() >= kSHOW_CROWD_TIME_LIMIT)
                {
                    InitSlideOpenCurtainsState();
                    mCreditsScreenStateManager.SetNextState((int)CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.PROCESS_SLIDE_OPEN_CURTAINS);
                    mAnimationTimer.ResetTimer();                    
                }
                break;
                
                
            case CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.PROCESS_SLIDE_OPEN_CURTAINS:
                ProcessSlideOpenCurtainsState();
                if(mAnimationTimer.GetElapsedTimeFromStart() >= kSLIDE_OPEN_CURTAINS_TIME_LIMIT)
                {
                    InitFadeInImageSlidesState();
                    mCreditsScreenStateManager.SetNextState((int)CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.FADE_IN_IMAGE_SLIDES);
                    mAnimationTimer.ResetTimer();                    
                }
                break;
                
            case CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.FADE_IN_IMAGE_SLIDES:
                ProcessFadeInImageSlidesState();
                // The fade schedule's last window ends 36 + 2 = 38 after it started, so a limit of
                // 40 lets every scheduled fade finish before the state changes.
                if(mAnimationTimer.GetElapsedTimeFromStart() >= kFADE_IN_IMAGE_SLIDES_TIME_LIMIT)
                {
                    InitStopCreditsAnimation();
                    mCreditsScreenStateManager.SetNextState((int)CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.STOP_CREDITS_ANIMATION);
                    mAnimationTimer.ResetTimer();                    
                }
                break;
                
            case CreditsScreenStateManager.E_CREDITS_SCREEN_STATES.STOP_CREDITS_ANIMATION:
                
                ProcessStopCreditsAnimation();
                if(mAnimationTimer.GetElapsedTimeFromStart() >= kSLIDE_OPEN_CURTAINS_TIME_LIMIT)
                {
                }
                break;
                
            // Only logs; the state is left as it was, so an unknown value is logged again on every
            // frame.
            default://ERROR!! Cannot be here ever!
                DebugLogger.DEBUG_INFO("ERROR: Cannot be in this State EVER!!");
                break;
        }
    }
    
    /// <summary>
    /// Draw order sets the layering, because each later call paints over earlier ones. The
    /// background comes first, then the slides and credit texts, then the side curtains, the crowd
    /// and the top curtain. This keeps the slides hidden until the curtains open, with the crowd in
    /// front of the curtains and the button handled last.
    /// </summary>
    public override void OnDraw()
    {
        // The background is drawn without alpha, so it is always fully opaque.
        PlatformUtility.GUI_DrawTexture(mBackgroundImageWidget.mRect, mBackgroundImageWidget.mTexture, ScaleMode.StretchToFill);
        // Each slide is drawn with the alpha that the fade manager last set on its widget, so
        // slides that have not faded in are drawn with whatever alpha they currently hold.
        PlatformUtility.GUI_DrawTexture(mSlide1ImageWidget.mRect, mSlide1ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide1ImageWidget.mAlphaValue);
        PlatformUtility.GUI_DrawTexture(mSlide2ImageWidget.mRect, mSlide2ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide2ImageWidget.mAlphaValue);
        PlatformUtility.GUI_DrawTexture(mSlide3ImageWidget.mRect, mSlide3ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide3ImageWidget.mAlphaValue);
        PlatformUtility.GUI_DrawTexture(mSlide4ImageWidget.mRect, mSlide4ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide4ImageWidget.mAlphaValue);
        PlatformUtility.GUI_DrawTexture(mSlide5ImageWidget.mRect, mSlide5ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide5ImageWidget.mAlphaValue);
        PlatformUtility.GUI_DrawTexture(mSlide6ImageWidget.mRect, mSlide6ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide6ImageWidget.mAlphaValue);
        PlatformUtility.GUI_DrawTexture(mSlide7ImageWidget.mRect, mSlide7ImageWidget.mTexture, ScaleMode.StretchToFill, mSlide7ImageWidget.mAlphaValue);

        DrawCreditsText();
        // The left curtain is flipped horizontally so that the one half-curtain texture can serve
        // both sides.
        PlatformUtility.GUI_DrawTexture(mLeftCurtainImageWidget.mRect, mLeftCurtainImageWidget.mTexture, ScaleMode.StretchToFill, E_FLIP_STYLE.E_HORIZONTAL_FLIP);
        PlatformUtility.GUI_DrawTexture(mRightCurtainImageWidget.mRect, mRightCurtainImageWidget.mTexture, ScaleMode.StretchToFill);
        PlatformUtility.GUI_DrawTexture(mCrowdImageWidget.mRect, mCrowdImageWidget.mTexture, ScaleMode.StretchToFill);
        PlatformUtility.GUI_DrawTexture(mTopCurtainImageWidget.mRect, mTopCurtainImageWidget.mTexture, ScaleMode.StretchToFill);
        
        // The button has an empty label, and its rect covers the full layout.
        if(PlatformUtility.GUI_Button(mMainMenuButtonRect, ""))
        {
            ScreenClose(this, new System.EventArgs());
        }
    }
    
    void ImageFadeIn()
    {
           
    }
    
    void ImageFadeOut()
    {
            
    }
    

    /// <summary>
    /// All three credit texts are drawn every frame with the shared style, each with its own alpha
    /// from the fade manager.
    /// </summary>
    void DrawCreditsText()
    {
        // The style is fetched from the skin only on the first draw and kept in mTextStyle after
        // that.
        if (mTextStyle == null)
        {
            mTextStyle = PlatformUtility.GetFESkin().GetStyle("CreditsStyle");
        }

        PlatformUtility.GUI_Label(mCreditTextBox1.mRect, mCreditTextBox1.mText, mTextStyle, mCreditTextBox1.mAlphaValue);
        PlatformUtility.GUI_Label(mCreditTextBox2.mRect, mCreditTextBox2.mText, mTextStyle, mCreditTextBox2.mAlphaValue);
        PlatformUtility.GUI_Label(mCreditTextBox3.mRect, mCreditTextBox3.mText, mTextStyle, mCreditTextBox3.mAlphaValue);
    }
    
    /// <summary>
    /// Releases this screen's references to the loaded textures, then hands off to the base class
    /// cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        //CLEAR TEXTURE RESOURCES
        mHalf_Curtain_Texture = null;
        mTop_Curtain_Texture = null;
        mCrowd_Texture = null;
        mBackground_Texture = null;
        mCinemascopeBar_Texture = null;
        mSlide1_Texture = null;
        mSlide2_Texture = null;
        mSlide3_Texture = null;
        mSlide4_Texture = null;
        mSlide5_Texture = null;
        
        mLanlevexLogo_Texture = null;
        mNorreTecLogo_Texture = null;
        
        base.OnDestroy();
    }
}
