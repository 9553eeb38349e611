/*
 * Shows one owned weapon as a draggable tile with its name and ammo count, and reports drag start
 * and release to listeners. The ItemId setter loads the icon and name, and the ammo count is read
 * from AutoSaveManager into an "X{n}" label. Touch calls from TouchEventManager move the icon by
 * the distance dragged while the name stays in the slot; release raises TouchReleaseHandle with
 * the weapon id and touch point, then resets the tile to its layout position.
 */
using UnityEngine;

public class DraggableWeaponInventoryItem : UILayer
{
	public int itemId=-1;
	
	public Texture2D itemTexture;
	public string sItemName;
	private FavoriteWeaponInfo weaponInfo;
	
	private Rect mlRect;
	
	private string mNumberOfValueString = string.Empty;
	
	private Vector2 v2LocalOffset = new Vector2(0, 0);
	private Vector2 v2StartPosition = new Vector2(0, 0);
	/// <summary>
	/// Where the ammo label sits inside the icon; ResetRect recomputes it whenever the size
	/// changes, e.g. a 128 by 128 tile gives 42.24 and 96.
	/// </summary>
	private Vector2 kAmmoTextOffset = new Vector2(0, 0);
	
	private GUIStyle _mrefWeaponNameStyle = null;
	
	public DraggableWeaponInventoryItem(Rect rect, int weaponId)
	{
		mLayerID = 3;
		mlRect = rect;
		this.ItemId = weaponId;		
		
		TouchEventManager.GetInstance().AddObserver(this);
		kAmmoTextOffset.x = mlRect.width * 0.33f;
		kAmmoTextOffset.y = mlRect.height * 0.75f;
		
		weaponInfo = new FavoriteWeaponInfo();
		// weaponInfo is filled in by ref for this id; an ammo count of 5 yields the label X5.
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos( this.itemId, ref weaponInfo );
		mNumberOfValueString = string.Format( "X{0}" , weaponInfo.numberOfAmmo );
	}
	
	public event System.EventHandler TouchReleaseHandle;
	public event System.EventHandler DragStartEvent;
	
	public int ItemId
	{
		get {return itemId;}
		set
		{
			this.itemId = value;
			string sTextureName = CommonData.GetWeaponTextureNameForStates ((E_WEAPON_TYPES)itemId, 0); 
			this.itemTexture = PlatformUtility.ResourceLoadForPlatform(sTextureName) as Texture2D;
			if (this.itemTexture == null)
			{
				DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Texture for weapon(:"+ itemId +") is bad: " + sTextureName);
			}
			this.sItemName =CommonData.GetWeaponName ((E_WEAPON_TYPES)itemId);
		}
	}
	
	private GUIStyle mrefWeaponNameStyle
	{
		get
		{
			// Built once on first use by copying the skin's WeaponName style, so setting its color
			// and alignment leaves the shared skin style untouched.
			if( _mrefWeaponNameStyle == null )
			{
				_mrefWeaponNameStyle = new GUIStyle( GUI.skin.GetStyle( "WeaponName" ) );
				_mrefWeaponNameStyle.normal.textColor = Color.white;
				_mrefWeaponNameStyle.alignment = TextAnchor.MiddleCenter;
			}
			return _mrefWeaponNameStyle;
		}
	}
	
	public void ResetRect( Rect newRect )
	{
		mlRect = newRect;
		kAmmoTextOffset.x = mlRect.width * 0.33f;
		kAmmoTextOffset.y = mlRect.height * 0.75f;
	}
	
	public void RefreshWeapons()
	{
		AutoSaveManager.Instance.getPlayerOwnedWeaponInfos( this.itemId, ref weaponInfo );
		mNumberOfValueString = string.Format( "X{0}" , weaponInfo.numberOfAmmo );
	}
	
	public override void OnDraw(Rect parentRect, Vector2 v2Offset)
	{
		float fX = parentRect.x + mlRect.x + v2Offset.x + v2LocalOffset.x;
		float fY = parentRect.y + mlRect.y + v2Offset.y + v2LocalOffset.y;
		
		// Skips tiles whose x lies past 708 or whose right edge plus 60 is still left of 0.
		if( fX > 708 || fX + mlRect.width + 60 < 0 )
		{
			return;	
		}
		
		mRect = new Rect(fX, fY, mlRect.width , mlRect.height);
		if( itemTexture != null )
		{
			// The name label uses the position without the drag offset and sits half the tile
			// height lower, so it stays in the slot while the icon moves.
			PlatformUtility.GUI_Label( new Rect(parentRect.x + mlRect.x + v2Offset.x, parentRect.y + mlRect.y + v2Offset.y + mlRect.height * 0.5f , mlRect.width, mlRect.height), sItemName , mrefWeaponNameStyle );
			PlatformUtility.GUI_DrawTexture( mRect, itemTexture );
			Vector2 kNumberOfValueStringSize = mrefWeaponNameStyle.CalcSize( new GUIContent( mNumberOfValueString ) );
			PlatformUtility.GetOriginScreenVector( ref kNumberOfValueStringSize );
			PlatformUtility.GUI_Label( new Rect( mRect.x + kAmmoTextOffset.x, mRect.y + kAmmoTextOffset.y, kNumberOfValueStringSize.x, kNumberOfValueStringSize.y ) , mNumberOfValueString, mrefWeaponNameStyle );
		}
	}

	public override void OnProcess()
	{
		RefreshWeapons();
	}
	
	public override void OnTouchPressed(Vector2 aTouchPosition)
	{
		v2StartPosition = aTouchPosition;
		if( DragStartEvent != null )
		{
			DragStartEvent(this, new WeaponInventoryItemReleasedEventArgs(itemId, aTouchPosition));	
		}
	}
	
	public override void OnTouchHold(Vector2 aTouchPosition)
	{
		v2LocalOffset = aTouchPosition - v2StartPosition;
		// The raw touch delta is converted in place by PlatformUtility before OnDraw adds it to
		// the layout position.
		PlatformUtility.GetOriginScreenVector( ref v2LocalOffset );
	}
	
	public override void OnTouchReleased(Vector2 aTouchPosition)
	{
		if (TouchReleaseHandle != null)
		{
			// Listeners run before the reset below, so during the handler mRect still holds the
			// last dragged position.
			TouchReleaseHandle(this, new WeaponInventoryItemReleasedEventArgs(itemId, aTouchPosition));
		}
		mRect = mlRect;
		v2StartPosition = new Vector2(0, 0);
		v2LocalOffset = new Vector2(0, 0);
	}
	
	public override void OnDestroy()
	{
		itemTexture = null;
		
		base.OnDestroy();
	}
}
