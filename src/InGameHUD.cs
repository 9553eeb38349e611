using UnityEngine;

/// <summary>
/// Sets up the in-game HUD layout for a 768x1024 reference screen with a 100-pixel bar along the
/// bottom.
/// </summary>
public class InGameHUD : MonoBehaviour 
{
	public Rect mHUDBackGroundImageRect;
	private Vector2 mTouchPosition;
	private int mMouseTouchCountOnPC;

	private WeaponsManager mWeaponsManager;
	private bool mIsWeaponSlotInFocus;

    public GUISkin GUISkin_HUDElement;

	// Use one-pixel texture to make the mask
	private Texture2D layoutTexture; 

	// See if the GUI Mask covers the whole screen
	private Rect fullScreenRect;

	// Toggle the static layout
	private bool bShowStaticLayout;

	private Color _color = new Color(0, 0, 0, 0);
	
	private void Awake()
	{
		//Reduce the overhead of GUI layout by disabling useGUILayout
		this.useGUILayout = false;
	}
	
	// Use this for initialization
	void Start() 
	{
		mTouchPosition = new Vector2(0.0f,0.0f);
		mMouseTouchCountOnPC = 0;
		this.mIsWeaponSlotInFocus = false;
        this.GUISkin_HUDElement = PlatformUtility.GetHUDSkin();
		// The bar starts at y 904 so it ends at the bottom edge of the 1024-high reference screen.
		mHUDBackGroundImageRect = new Rect(0, 904, 768, 100);
		
		GameObject gameObjectMainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		// Assumes an object tagged MainCamera exists; without one this throws.
		mWeaponsManager = gameObjectMainCamera.gameObject.GetComponent<WeaponsManager>();

		// Create a texture with one pixel
		layoutTexture = new Texture2D (1, 1);
		fullScreenRect = new Rect (0, 0, 768, 1024);
		// A fully transparent single pixel, stretched over fullScreenRect as a mask.
		layoutTexture.SetPixel (0, 0, _color);
		layoutTexture.Apply ();
	}

	public void ShowGraylayout(bool _showLayout)
	{
		bShowStaticLayout = _showLayout;

		
	}

}
