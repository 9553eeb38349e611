/*
 * Holds the game's tuning values (centipede speed, projectile speed, camera zoom, gnome, centipede
 * and mushroom sizes) and pushes them into other objects. Start caches the scene objects it needs
 * and loads the zoomed-in presets, which sets mNeedsUpdate. The next Update sees that flag and
 * runs ApplyChangesToGameObjects once, which writes the values out and clears the flag. Any later
 * change to the values must set mNeedsUpdate again for it to take effect.
 */
using UnityEngine;

public class OnScreenController : MonoBehaviour 
{
	/// <summary>
	/// Z scale used for every sprite, so the objects stay flat while their x and y follow the
	/// chosen size.
	/// </summary>
	private const float thickness = 0.001f;
	private GameObject				player 				= null;
	private bool 					mNeedsUpdate 		= false;
	private bool					mNeedsFetch			= false;
	/// <summary>
	/// Public values are overwritten by SetDefaultsZoomedIn in Start, so values set in the
	/// inspector do not survive into play.
	/// </summary>
	public float					mSliderCentipedeSpeed		= 0.0f;
	public float					mSliderBulletSpeed			= 0.0f;
	public float					mSliderCameraDistance		= 0.0f;
	public float					mGnomeSize					= 0.0f;
	public float					mCentipedeSize				= 0.0f;
	public float					mMushroomSize				= 0.0f;
	private float 					kCENTIPEDE_SPEED_CHANGE_PER_CLICK = 0.01f;
	private float 					kCENTIPEDE_SIZE_CHANGE_PER_CLICK = 0.01f;
	private float 					kMUSHROOM_SIZE_CHANGE_PER_CLICK = 0.01f;
	private float 					kGNOME_SIZE_CHANGE_PER_CLICK = 0.01f;
	private float 					kBULLET_SPEED_CHANGE_PER_CLICK = 0.01f;
	private Vector3					mCameraPosition = new Vector3( );
	private float					mPreviousValue				= 0.0f;
	private GameObject				mPlayerGnomeGameObject		= null;
	private GameObject				mMainCameraGameObject		= null;
	private GameObject				mCentipedeGameObject		= null;
	private GameObject				mMushroomGameObject			= null;
	private Texture2D				aPlayerDragIcon;
	private Vector2					kDragButtonSize				= new Vector2( 64.0f, 64.0f );
	
	/// <summary>
	/// Three 100x40 buttons in one row, starting at x = 10, 120 and 230, with 10 pixels between
	/// them.
	/// </summary>
	private Rect buttonJoyStickPOS					= new Rect( 10, 10, 100, 40 );
	private Rect buttonTrackBallPOS					= new Rect( 10 + 100 + 10, 10, 100, 40 );
	private Rect buttonDragPlayerPOS					= new Rect( 10 + 100 + 10 + 100 + 10 , 10, 100, 40 );
	
	/// <summary>
	/// A 768x1024 portrait screen area.
	/// </summary>
	private Rect screenRect							= new Rect(0, 0, 768, 1024);
	
	/// <summary>
	/// Each setting has a label row, with minus at x 0 and plus at x 200 twenty pixels below it.
	/// </summary>
	private Rect mCentipedeSpeedLabelRect				= new Rect(0, 100, 200, 20);
	private Rect mCentipedeSpeedMinueTextRect			= new Rect(0, 120, 100, 20);
	private Rect mCentipedeSpeedPlusTextRect			= new Rect(200, 120, 100, 20);
	private Rect mProjectileSpeedLabelRect			= new Rect(0, 150, 200, 20);
	private Rect mProjectileSpeedMinueTextRect		= new Rect(0, 170, 100, 20);
	private Rect mProjectileSpeedPlusTextRect			= new Rect(200, 170, 100, 20);
	
	/// <summary>
	/// These vectors are updated in place by ApplyChangesToGameObjects rather than rebuilt.
	/// </summary>
	private Vector3					mVectorGnomeScale 			= new Vector3();
	private Vector3					mCentipedeScale 			= new Vector3();
	private Vector3					mMushroomScale 				= new Vector3();

    private void Awake() 
	{
		// Turning this off makes Unity skip the GUILayout pass before OnGUI.
		useGUILayout = false;
	}
	
	private void Start( )
	{
		// player is only assigned in Update, so here it is still null and the call does nothing.
		setUsingDraggingPlayer(false);
		
		{
			mVectorGnomeScale		= new Vector3( 1.0f, 1.0f, OnScreenController.thickness );
			mCentipedeScale			= new Vector3( 1.0f, 1.0f, OnScreenController.thickness );
			mMushroomScale			= new Vector3( 1.0f, 1.0f, OnScreenController.thickness );
			
			mPlayerGnomeGameObject	= GameLogic.Gnome;
			mMainCameraGameObject	= Camera.mainCamera.gameObject;
			mCentipedeGameObject 	= GameObject.FindGameObjectWithTag("centipede");
			// Takes the first object with the tag at index 2, the same tag ProjectileController
			// handles as a mushroom.
			mMushroomGameObject 	= GameObject.FindGameObjectWithTag(CommonData.ENTITY_TAGS[2]);
			
			aPlayerDragIcon = PlatformUtility.ResourceLoadForPlatform("HUD/gnometouch_zone") as Texture2D;
			
			// This also sets mNeedsUpdate, so the first Update applies the presets.
			SetDefaultsZoomedIn();
		}
	}
	
	/// <summary>
	/// Projectile speed becomes 1.8 times ProjectileSpeedConst, so with the constant at 7.2 it is
	/// 12.96.
	/// </summary>
	private void SetDefaultsZoomedIn()
	{
		mSliderCentipedeSpeed						= 1.8f;
		mSliderBulletSpeed							= 1.8f;
		mSliderCameraDistance						= 3.0f;
		mGnomeSize									= 0.49358f;
		mCentipedeSize								= 0.17342f;
		mMushroomSize								= 0.4669f;
		 
		mNeedsUpdate								= true;
	}
	/// <summary>
	/// Wider-view presets: a bigger camera size with larger sprites and faster speeds.
	/// </summary>
	private void SetDefaultsZoomedOut()
	{
		mSliderCentipedeSpeed						= 2.0f;
		mSliderBulletSpeed							= 2.0f;
		mSliderCameraDistance						= 7.5f;
		mGnomeSize									= 0.667f;
		mCentipedeSize								= 0.30014998f;
		mMushroomSize								= 0.56695f;
		 
		mNeedsUpdate								= true;
	}

	private void ApplyChangesToGameObjects() 
	{
		// SPEED change on projectiles
		ProjectileController.ProjectileSpeed = mSliderBulletSpeed * ProjectileController.ProjectileSpeedConst;
		
		// CAMERA Distance
		Camera CameraController 									= mMainCameraGameObject.GetComponent( "Camera" ) as Camera;
		// For an orthographic camera this is half the visible height, so 3.0 shows 6 world units
		// from top to bottom.
		CameraController.orthographicSize 							= mSliderCameraDistance;
		
		// GNOME SIZE
		mVectorGnomeScale.x											= mGnomeSize;
		mVectorGnomeScale.y											= mGnomeSize;
		mVectorGnomeScale.z											= OnScreenController.thickness;
		
		Transform transformPlayerGnome 								= mPlayerGnomeGameObject.GetComponent( "Transform" ) as Transform;
		transformPlayerGnome.transform.localScale 					= mVectorGnomeScale;
		
		// CENTIPEDE Scale
		mCentipedeScale.x 											= mCentipedeSize;
		mCentipedeScale.y											= mCentipedeSize;
		mCentipedeScale.z											= OnScreenController.thickness;
		
		// The centipede size goes into the static MoveControl.universalScale, not onto the cached
		// centipede object.
		MoveControl.universalScale 									= mCentipedeScale;
		
		// Cleared here so the values are applied only once for each change.
		mNeedsUpdate 												= false;
	}
	
	private void setUsingDraggingPlayer( bool usingDragging )
	{
		if( player != null ) {
			// If the object has no GnomeController, GetComponent returns null and the next call
			// throws.
			GnomeController gCon = player.GetComponent<GnomeController>(); 
			gCon.SetUseDragging( usingDragging );	
		}
	}
	
	private void Update( ){
		// Set again every frame, so player is always this controller's own object.
		player = this.gameObject;
	
		if( mNeedsUpdate )
		{
			ApplyChangesToGameObjects( );
		}
	}
}
