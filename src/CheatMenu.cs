/*
 * Draws a debug panel whose buttons grant weapons, money and ammo, reset weapons, toggle the god,
 * peaceful and slow-motion flags in CommonData, unlock all levels, or close the panel. Instance
 * builds the single panel lazily, with a translucent backdrop and a GameProfileLayer that OnDraw
 * paints before the buttons. Each button updates saved data through AutoSaveManager and, while a
 * gnome exists, the running game too. bShowCheat saves GameLogic.SpeedScaleFactor when the panel
 * opens and restores it when it closes.
 */
using UnityEngine;

public class CheatMenu : UILayer
{
	const int kTotalHeight = 520;
	const int kiGnomeroIncreamentalValue = 10000;
	private Texture2D 		aBoxTexture;
	
	/// <summary>
	/// Written back when the panel closes. If no GameLogic exists when it opens, it keeps its
	/// previous value, which starts at 1.0.
	/// </summary>
	public static float gameSpeedBeforeCheat = 1.0f;
	
	private static bool		_bShowCheat = false;
	public static bool bShowCheat
	{
		get	{ return _bShowCheat;}
		// Opening twice overwrites the saved speed with the current one. While
		// GameLogic.sGameLogic is null, neither opening nor closing touches the speed.
		set	{ 
				_bShowCheat = value; 
				if(value)
				{
					if(GameLogic.sGameLogic != null)
					{
						gameSpeedBeforeCheat = GameLogic.SpeedScaleFactor;
					}
				}
				else
				{
					if(GameLogic.sGameLogic != null)
					{
						GameLogic.SpeedScaleFactor = gameSpeedBeforeCheat;
					}
				}
			}
	}
	
	//Singleton pattern
	private static CheatMenu mInstance;
	private CheatMenu()
	{
		mRect		= cheatRect;
		
		if(aBoxTexture == null)
		{
			aBoxTexture 			=  new Texture2D(1, 1);
			// One pixel at 80% opacity, stretched over mRect in OnDraw, forms the dark backdrop;
			// Apply makes the SetPixel change take effect.
			aBoxTexture.SetPixel(0,0, new Color(0.2f, 0.2f, 0.2f, 0.8f));
			aBoxTexture.Apply();
		}
	}
	
	public static CheatMenu Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = new CheatMenu();
				mInstance.Init();
			}
			return mInstance;
		}
	}
	
	/// <summary>
	/// The height equals kTotalHeight, so each button's y, mRect.y + mRect.height - kTotalHeight +
	/// offset, reduces to mRect.y + offset: 252 + 100 = 352 for the first button and 252 + 420 =
	/// 672 for the last.
	/// </summary>
	Rect cheatRect = new Rect(20, 252, 470, 520);
	
	private GameProfileLayer gameProfileLayer = null;
	
	private GUIStyle _mrefButtonStyle;

	private GUIStyle mrefButtonStyle
	{
		get
		{
			// Built on first use inside OnDraw, after the FE skin is installed, so the copied
			// Button style comes from that skin. OnDestroy clears the cache so the style is
			// rebuilt on the next access.
			if(_mrefButtonStyle == null)
			{
				_mrefButtonStyle			= new GUIStyle(GUI.skin.GetStyle("Button"));
				_mrefButtonStyle.font		= PlatformUtility.LoadFont(10, 16, 40);
				_mrefButtonStyle.normal.textColor	= Color.yellow;
				_mrefButtonStyle.active.background	= ResourceManager.Instance.OnePixelTextureBlank;
				_mrefButtonStyle.active.textColor	= Color.white;
			}
			return _mrefButtonStyle;
		}
	}
	
	private void Init()
	{
		gameProfileLayer = new GameProfileLayer();
	}

	public override void OnDraw (Rect parentRect, Vector2 v2Offset)
	{	
		//Set default normal style textColor
		GUISkin tempStyle = GUI.skin;
		GUI.skin = PlatformUtility.GetFESkin();
		
		PlatformUtility.GUI_DrawTexture(mRect, aBoxTexture);
		
		gameProfileLayer.OnDraw(mRect, new Vector2());

		bool isInGameState =  GameLogic.Gnome != null;
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 100, mRect.width, 50),"All mighty", mrefButtonStyle))
		{
			AutoSaveManager.Instance.OwnAllWeapons();
			
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 140, mRect.width, 50),"Show Me Money", mrefButtonStyle))
		{
			AutoSaveManager.Instance.giveUserMoreMoney(kiGnomeroIncreamentalValue);
			if(isInGameState == true)
			{
				GameLogic.sGameLogic.GenericUserProfile.iGnomero  += kiGnomeroIncreamentalValue;
			}

			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		// The label names what a press will do, so it reads "Die as a hero" while god mode is on.
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 180, mRect.width, 50),
			CommonData.mIsGodMode? "Die as a hero" :"Want To Be God", mrefButtonStyle))
		{
			CommonData.mIsGodMode = !CommonData.mIsGodMode;
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 220, mRect.width, 50),"More ammos", mrefButtonStyle))
		{
			AutoSaveManager.Instance.CheatWithMoreAmmos();
			if(isInGameState == true)
			{
				// The loop reads six entries, so the array must hold at least six weapon ids.
				// Refreshing is skipped when the main camera has no WeaponsManager.
				int[] weaponArray = AutoSaveManager.AllPlayerPreferenceWeapons;
				int maxWeaponSlots = 6;
				
				//refresh weapon if possible
				WeaponsManager tempWeaponsManager = Camera.mainCamera.GetComponent<WeaponsManager>();
				if(tempWeaponsManager != null)
				{
					for(int i = 0; i < maxWeaponSlots; i++ )
					{
						tempWeaponsManager.RefreshWeaponForWeaponid(weaponArray[i]);
					}
				}
			}
		
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		//Reset Weapon back to default
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 260, mRect.width, 50),"Reset Weapons", mrefButtonStyle))
		{
			AutoSaveManager.Instance.ResetToDefaultWeapons();
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 300, mRect.width, 50),
			CommonData.mPeacefulMe? "Darksiders" :"Peaceful me", mrefButtonStyle))
		{
			CommonData.mPeacefulMe = !CommonData.mPeacefulMe;
			
			if(isInGameState == true && GameLogic.sGnomeController != null)
			{
				GameObject projectileInstance = GameLogic.sGnomeController.GetProjectileInstance();
				if(projectileInstance != null)
				{
					// Hides the gnome's projectile object while peaceful mode is on and shows it
					// again when the mode turns off.
					projectileInstance.SetActiveRecursively(!CommonData.mPeacefulMe);	
				}
			}

			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 340, mRect.width, 50),
			CommonData.mSlowEverything? "Normal world" :"Slow Everything", mrefButtonStyle))
		{
			CommonData.mSlowEverything = !CommonData.mSlowEverything;
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 380, mRect.width, 50),"Fight Everywhere", mrefButtonStyle))
		{
			//Unlock all level
			AutoSaveManager.Instance.unlockAllLevels();
			
			//Update UI
			if(isInGameState == false)
			{
				// Only outside gameplay is the UI told to show the unlocked levels; during
				// gameplay only the saved data changes.
				UILogic tempUILogic = Camera.mainCamera.GetComponent<UILogic>();	
				if(tempUILogic != null)
				{
					tempUILogic.OnUnlockAllLevel();
				}
			}
			
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		if( PlatformUtility.GUI_Button(new Rect(mRect.x, mRect.y + mRect.height - kTotalHeight + 420, mRect.width, 50),"Quit", mrefButtonStyle))
		{
			if(isInGameState == true)
			{
				//resume game play entities
				GameLogic.resumeGamePlayEntities();
			}
			
			// Going through the property restores the game speed that was saved when the panel
			// opened.
			bShowCheat = false;
			AudioManager.Instance.PlayEffect("ButtonSelect");
		}
		
		//End of set back skin
		GUI.skin = tempStyle;
	}
	
	public override void OnDestroy ()
	{
		// Textures created in code are not freed by the garbage collector, so the backdrop is
		// destroyed explicitly.
		Object.Destroy(aBoxTexture);
		aBoxTexture 	= null;
		
		_mrefButtonStyle	= null;
		base.OnDestroy ();
	}
}
