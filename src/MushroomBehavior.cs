/*
 * Manages mushrooms on a grid: placing them in cells, pooling them for reuse, tracking damage and
 * visual state, and removing them. Static members hold shared state: the object pool, the
 * forbidden growth rectangles, the prefab and its mesh height, and cached projectile screen
 * positions. Each instance tracks its own cell, health and poisoned or glowing flags. dropMushroom
 * checks forbidden areas and Environment, reuses a pooled object or instantiates the prefab,
 * registers it with Environment under its cell and parents it to the plane; killMushroom reverses
 * this and returns the object to the pool. setMushroomPrefab must run before any drop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
public class MushroomBehavior : MonoBehaviour {
    /// <summary>
    /// Render queue value of the standard transparent queue; the glow children use one above it, so
    /// they draw after ordinary transparent geometry.
    /// </summary>
    private static int Transparent = 3000;
    /// <summary>
    /// Also serves as the index into the four-entry sprite lists. Drawing happens only while it is
    /// zero or more, and isDead reports true once it falls below zero.
    /// </summary>
    private int health = CommonData.kMushroomInitialHealth;
	/// <summary>
	/// Screen-space projectile position with z forced to 0, shared by every mushroom and set
	/// through setProjNextPos.
	/// </summary>
	private static Vector3 projectilePosOnScreen = new Vector3();
	private Vector3 mushroomPosOnScreen = new Vector3();
	
	/// <summary>
	/// Target of the grow animation started in OnEnable, and the scale applied directly when
	/// spawning outside runtime; z is kept tiny.
	/// </summary>
	static public Vector3 mOriginalMushroomScale = new Vector3(0.3f, 0.3f, 0.001f);
		
	/// <summary>
	/// One rectangle of cells where dropMushroom refuses to place mushrooms. idx is its minimum
	/// corner, dimensions its width and height in cells, and startTime identifies it for removal.
	/// </summary>
	private struct MushroomForbiddenArea
	{
		public Vector2Int	idx;
		public Vector2Int	dimensions;
		public float		startTime;
	}
	
	/// <summary>
	/// Each list has four file names, one per health value from 0 to 3. initialize looks each name
	/// up in the atlas and stores the result in the matching Inf array.
	/// </summary>
	public string[] mNormalMushroom = new string[]{"mushroom_qtrstem.png", "mushroom_halfstem.png", "mushroom_fullstem.png","Mushroom.png"};
    public string[] mPoisonedMushroom = new string[]{"mushroom_blue_qtrstem.png", "mushroom_blue_halfstem.png", "mushroom_blue_fullstem.png",  "mushroom_blue.png"};
    public string[] mGlowMushroom = new string[]{"glow-mushroom-qtrstem.png", "glow-mushroom-halfstem.png", "glow-mushroom-fullstem.png",  "glow-mushroom.png"};
    public string[] mCloudMushroom = new string[]{"black_cloud4.png", "black_cloud3.png", "black_cloud2.png",  "black_cloud.png"};
    
    /// <summary>
    /// Atlas UV regions resolved in initialize, in the same order as the name lists. They keep
    /// default entries when the HUD toolkit is missing.
    /// </summary>
    protected UITextureInfo[] mmNormalMushroomInf = new UITextureInfo[4];
    protected UITextureInfo[] mPoisonedMushroomInf = new UITextureInfo[4];
    protected UITextureInfo[] mGlowMushroomInf = new UITextureInfo[4];
    protected UITextureInfo[] mCloudMushroomInf = new UITextureInfo[4];
        
    protected UIToolkit				mInGameAtlas;
    protected Material				mSharedAtlasMat;
    /// <summary>
    /// Per-state materials, used only outside play mode. In play mode initialize nulls the entries
    /// of mats, poisoned_mats, glow_mats and CloudMats up to mats.Length, so the other three must
    /// be at least as long as mats.
    /// </summary>
    public Material[] mats;
    public Material[] poisoned_mats;
    public Material[] glow_mats;
    /// <summary>
    /// Indexed by health for the glow children in both play and edit mode.
    /// </summary>
    public Material[] glow_LM_mats;
    public Material[] glow_LMAREA_mats;
    public GameObject MushroomExplosionPrefab;
    public Material[] CloudMats;
    public bool poisoned = false;
    public bool botflyPoisoned = false;
    public bool mGlowing = false;
    public float mGlowMushroomSize = 6f;
	/// <summary>
	/// Grid cell of this mushroom. dropMushroom and moveMeDownOneRow write it, and killMushroom
	/// reads it to unregister the mushroom from Environment.
	/// </summary>
	public int x = 0;
	public int y = 0;
    private Vector3 personalScale;
	
	private static Vector3 lastProjectilePosOnScreen;
	private static ProjectileController projectileController = null;
	/// <summary>
	/// Deactivated mushrooms ready for reuse; addToMushroomPool keeps the entries unique.
	/// </summary>
	private static List<GameObject> mushroomPool = new List<GameObject>();
    private static List<MushroomForbiddenArea> forbiddenAreas = new List<MushroomForbiddenArea>();

    private static GameObject mushroom_prefab;
    private static MeshFilter mMeshFilterObject;
    /// <summary>
    /// Height of the prefab's m2d_ child mesh, measured once in setMushroomPrefab.
    /// </summary>
    private static float mMushRoomOriginalMeshHeight;
 
    /// <summary>
    /// The m2d_ child whose mesh UVs are rewritten to change the displayed art.
    /// </summary>
    private GameObject mushroom;
    private GameObject glowLightMapObj;
    private GameObject glowLightAreaObj;
     
    /// <summary>
    /// Cached from GameLogic in initialize; Update uses it for the timed health loss.
    /// </summary>
    private bool IsAirLevel;
    private bool flip = false;
    private bool initialized = false;
    private bool animStart = false;
    private Vector3 targetScale;
    /// <summary>
    /// Per-frame step of animScaleFac. 0.1 finishes growth in ten frames; the regrow after
    /// poisoning uses 0.2.
    /// </summary>
    private float growSpeed = 0.1f;
    /// <summary>
    /// Fraction of targetY the mushroom sits at even at zero scale; see Update.
    /// </summary>
    private float staticScalePortion = 0.6f;
    private float lastScaleUpdateTime = 0.0f;
    private bool poisoningAnim = false;
    /// <summary>
    /// Spawn-check timer shared by all mushrooms: UpdateMushrooms acts once more than lTime seconds
    /// have passed since lastUpdateTime.
    /// </summary>
    private static float lastUpdateTime = -1f;
    private static float lTime = 2f;
    /// <summary>
    /// Per-instance timer for the air-level health loss in Update.
    /// </summary>
    private float lastTime = 0f;
    /// <summary>
    /// Grow progress from 0 to 1; it also runs down during the poisoning shrink.
    /// </summary>
    private float animScaleFac = 0f;
	
	public static int maxPoisoningBugs = 0;
	private static GameObject planeobj;
	
	private static int mushroomIndex = 0;
	/// <summary>
	/// Set when a player kills a mushroom in game. OnWaveStarted clears it and OnWaveEnds reads it.
	/// </summary>
	public static bool sMushroomKilled = false;
 
    /// <summary>
    /// The object is deactivated first, so pooled mushrooms never run Update. The Contains check
    /// stops a mushroom killed twice, for example by removeAllMushroom reaching an already pooled
    /// child, from being pooled twice.
    /// </summary>
    public static void addToMushroomPool(GameObject mushroom) 
    {
        mushroom.SetActiveRecursively(false);
        if (!mushroomPool.Contains(mushroom))
        {
            mushroomPool.Add(mushroom);
        }
    }
 
    /// <summary>
    /// Returns the first pooled object whatever cell is passed, or null when the pool is empty, in
    /// which case dropMushroom instantiates a new one. The caller must reposition and reactivate
    /// it.
    /// </summary>
    public static GameObject getMushroomFromPool(int xx, int yy) {
        if (mushroomPool.Count > 0) {
            GameObject mushroom = mushroomPool[0];
            mushroomPool.Remove(mushroom);
            return mushroom;
        }
        return null;
    }
 
    /// <summary>
    /// Destroys only pooled, inactive mushrooms; active ones in the scene are untouched.
    /// </summary>
    public static void DestroyMushroomPool() {
        foreach (GameObject mush in mushroomPool) {
            Destroy(mush);
        }
        mushroomPool.Clear();
    }
    
	/// <summary>
	/// Adds a rectangle of width by height cells starting at (x, y). For example (3, 7, 2, 3)
	/// blocks columns 3 to 4 and rows 7 to 9. Duplicates are kept as separate entries.
	/// </summary>
	public static void forbidMushroomGrowthInArea(int x, int y, int width, int height, float startTime)
	{
		MushroomForbiddenArea area = new MushroomForbiddenArea();
		area.idx.x = x;
		area.idx.y = y;
		area.dimensions.x = width;
		area.dimensions.y = height;
		area.startTime = startTime;
		
		forbiddenAreas.Add(area);
	}  
	
	/// <summary>
	/// Removes only the first area whose corner and startTime both match. The times are compared
	/// with exact float equality, so the caller must pass the same startTime it used when
	/// forbidding; width and height are not compared. If nothing matches, the list is unchanged.
	/// </summary>
	public static void allowMushroomGrowthInArea(int x, int y, float startTime)
	{
		for(int i=0; i<forbiddenAreas.Count;i++)
		{
			if(	forbiddenAreas[i].idx.x == x &&
				forbiddenAreas[i].idx.y == y)
			{
				if(forbiddenAreas[i].startTime == startTime)
				{
					forbiddenAreas.RemoveAt(i);
					break;
				}
			}
		}		
	}  
    
    /// <summary>
    /// A cell is refused if it lies inside any area, with bounds inclusive from idx to
    /// idx+dimensions-1. With no areas, every cell is allowed.
    /// </summary>
    public static bool isMushroomGrowthAllowed(int x, int y)
    {
        foreach (MushroomForbiddenArea item in forbiddenAreas)
        {
			if (	x >= item.idx.x && x <= (item.idx.x + item.dimensions.x - 1)
				&&	y >= item.idx.y && y <= (item.idx.y + item.dimensions.y - 1))
			{
				return false;
			}
        }
        return true;
    }
 
    /// <summary>
    /// Instantiates a throwaway copy to read the mesh height of its first m2d_ child, then destroys
    /// the copy. If no child matches, the stored height keeps its previous value.
    /// </summary>
    public static void setMushroomPrefab(GameObject mush) {
        mushroom_prefab = mush;
        GameObject testObj = Instantiate(mushroom_prefab) as GameObject;
        
        for (int i = 0; i < testObj.transform.childCount; i++) {

            GameObject childObj = testObj.transform.GetChild(i).gameObject;
            if (childObj.name.StartsWith("m2d_")) {
                mMeshFilterObject = childObj.GetComponent<MeshFilter>();
                mMushRoomOriginalMeshHeight = mMeshFilterObject.sharedMesh.bounds.size.y;
                break;
            }
 
        }
        Destroy(testObj);
    }
    
    public static void initialMushrooms() {
    }

    public void becomePoisoned() {
        poisoningAnim = true;
        poisoned = true;
    }
 
    public void becomeGlowing(bool b) {
        mGlowing = b;
        updateMat();
    }
 
    public bool isGlowing()
	{
		return mGlowing;
	}
 
    public void becomeBotflyPoisoned() {
        botflyPoisoned = true;
    }
 
	/// <summary>
	/// Drops n mushrooms on a diagonal stepping down and left. For example (10, 20, 3) tries
	/// (10,20), (9,19) and (8,18). dropMushroom can refuse any of these cells, so fewer than n may
	/// appear.
	/// </summary>
	public static void generateMushrooms(int topGridX, int topGridY, int n)
	{
		for(int i=0;i<n;i++)
		{
			dropMushroom(topGridX - i, topGridY - i, CommonData.GetQuaternionRotationFacingTowardsCamera());
		}
    }
 
    public static void UpdateMushrooms() {	
        // With OptimizeEnemies set, the wait is forced to five seconds before each check,
        // overriding the random interval chosen last time.
        if (CommonData.OptimizeEnemies) {
            lTime = 5f;
        } 
        if (Time.time - lastUpdateTime > lTime)
        {
            int nBlankblock = 0;
            // Samples ten random cells in columns 6 to 15 and rows 1 to 49, since the int form of
            // Random.Range excludes its upper bound.
            for (int i = 0; i < 10; ++i)
            {
                int iX, iY;
                {
                    iX = UnityEngine.Random.Range(6, 16);
                    iY = UnityEngine.Random.Range(1, 50);
                    if (Environment.hasMushroom(iX, iY)) {
                        nBlankblock++;
                    }
                }
            }
            float percentage = (nBlankblock / 1000);
            if (percentage <= 0.2f) {
                GenericEffectRoutines.Instance.SpawnRandomMushroom();
            }
            lastUpdateTime = Time.time;
            // The next check waits a random 2 to 6 seconds.
            lTime = UnityEngine.Random.Range(2f, 6f);
        }
    }
    
   	public static void setMaxPoisoningBus(int max) { 
		maxPoisoningBugs = max;
	}
    private static float targetY = 0.42f;

	/// <summary>
	/// Sets only y, to the prefab mesh height scaled by 0.325 minus 0.6. For example, a mesh 4
	/// units tall gives 1.3 - 0.6 = 0.7. The position is left unchanged when no gnome exists.
	/// </summary>
	private static void FixMushRoomPosition(ref Vector3 aPosition)
	{
		GameObject pGnome = GameLogic.Gnome;
		if (pGnome == null)
		{
			return;
		}
				
        Vector3 vScale = new Vector3(1f, 1f,0.0001f);
        float fRandScale = UnityEngine.Random.Range(0.325f, 0.39f) ;
        fRandScale = 0.325f;
        vScale.x = fRandScale;
        vScale.y = fRandScale;
        vScale.z = 0.0001f;
		
		// the following calculation is for a mushroom_prefab with uniform scale.
		float aHeightInY = (mMushRoomOriginalMeshHeight * vScale.y) - 0.6f;

		DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "aHeightInY== " + aHeightInY);
		
		aPosition.y = aHeightInY;
	}

	/// <summary>
	/// Does nothing until Awake or resetState has found a projectile controller.
	/// </summary>
	private static void createExplosion(Vector3 pos)
	{
		if(projectileController != null)
		{
			projectileController.CreateExplosion(pos);
		}
	}
 
    /// <summary>
    /// This overload treats the kill as player-caused.
    /// </summary>
    public static void killMushroom(GameObject mushroom, bool explosion) {
        killMushroom(mushroom, explosion, true);
    }
 
    /// <summary>
    /// Removal order: explosion effect at the current position, unregister from Environment using
    /// the stored x and y, deactivate, then pool. The object stays parented to the plane. In game,
    /// every kill advances the achievement counter, but only player kills set sMushroomKilled.
    /// </summary>
    public static void killMushroom(GameObject mushroom, bool explosion, bool isKilledByPlayer) {
        if (mushroom != null)
		{
			if (explosion)
			{
                MushroomBehavior behavior = mushroom.GetComponent<MushroomBehavior>();
                if (behavior != null && behavior.MushroomExplosionPrefab != null) {
                    GenericEffectRoutines.Instance.enqueueExplosion(mushroom.transform.position, behavior.MushroomExplosionPrefab);
                }
			}
            int x = mushroom.GetComponent<MushroomBehavior>().x;
            int y = mushroom.GetComponent<MushroomBehavior>().y;
            Environment.deleteMushroom(x, y, mushroom);
			mushroom.SetActiveRecursively(false);
            addToMushroomPool(mushroom);
            if (GameLogic.sGameLogic.isIngame() ) {
                AchievementManager.tryAchievementIReallyHateMushrooms(1);
                if (isKilledByPlayer) {
                    sMushroomKilled = true;
                }
            }
        }
    }
 
    /// <summary>
    /// Cells below row 5 are refused. The cell must also be accepted by Environment when mushrooms
    /// are ignored, and must not already hold one.
    /// </summary>
    private static bool canMushroomGrow(int x, int y) {
        if (y >= 5
            && Environment.canMushroomGrowIgnoreMushrooms(x, y)
            && !Environment.hasMushroom(x, y))
        {
            return true; 
        }
        return false;
    }
 
    /// <summary>
    /// Returns null when the cell is forbidden or cannot grow; otherwise returns the placed
    /// mushroom. Requires setMushroomPrefab to have run and GameLogic.Plane to exist.
    /// </summary>
    public static GameObject dropMushroom(int cordX, int cordY, Quaternion rot) {
        if (!isMushroomGrowthAllowed(cordX, cordY))
        {
            return null;
        }
        GameObject newMushroom = null;
 
        Vector3 pos = Environment.getBlock(cordX, cordY).pos;
        if (!MushroomBehavior.canMushroomGrow(cordX, cordY)) {
            return null;
        }
        MushroomBehavior.FixMushRoomPosition(ref pos);
        // The start position keeps the block's x and z, but its height is replaced by targetY, the
        // resting height the grow animation in Update ends at.
        Vector3 vStartPos = pos;
        vStartPos.y = targetY;
		
        if(planeobj == null){
            planeobj = GameLogic.Plane;
        }
		MushroomBehavior mushBehavior = null;
        // A pooled object is moved before it is activated, so OnEnable's grow animation starts at
        // the new spot. resetState then clears the health and the poison and glow flags left from
        // its previous use. A new instance sets itself up in Awake and Start.
        newMushroom = getMushroomFromPool(cordX, cordY);
		if(newMushroom == null){
			newMushroom = Instantiate(mushroom_prefab, vStartPos, rot) as GameObject;
			mushBehavior = newMushroom.GetComponent<MushroomBehavior>();
		}
		else{
			newMushroom.transform.position = vStartPos;
			newMushroom.transform.rotation = rot;
			newMushroom.SetActiveRecursively(true);
			
			mushBehavior = newMushroom.GetComponent<MushroomBehavior>();
			mushBehavior.resetState();
		}
        
        if( GameLogic.sbRuntime == false )
		{
			// Outside runtime, the final scale is applied at once.
			newMushroom.transform.localScale = MushroomBehavior.mOriginalMushroomScale;
		}
		
		// The name encodes the cell; moveMeDownOneRow parses its last two underscore-separated
		// parts back into x and y.
		newMushroom.name = "mushroom_med_" + cordX + "_" + cordY;
		mushroomIndex++;
  
  		// add it to the plane
        newMushroom.transform.parent = planeobj.transform;
 		
        // Registering makes Environment.hasMushroom report the cell as occupied, so later drops
        // there fail canMushroomGrow.
        Environment.addMushroom(cordX, cordY, newMushroom);
		// The tag and layer 10 go on the root and on every m2d_ child; each m2d_ child is also
		// turned to face the camera.
		newMushroom.tag = CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM];
		newMushroom.layer = 10;
		for (int i = 0; i < newMushroom.transform.childCount; i++)
		{
			GameObject childObj = newMushroom.transform.GetChild(i).gameObject;
			if(childObj.name.StartsWith("m2d_"))
			{
				childObj.tag = CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM];
				childObj.layer = 10;
				childObj.transform.rotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
			}
		}
	    
		// In air levels at runtime, an immediate redraw makes the cloud art show at once.
		if(GameLogic.sbRuntime && GameLogic.IsAirLevel)
		{
			mushBehavior.updateMat();
		}
		
		if(newMushroom != null)
		{		
			// Set last; killMushroom reads these to unregister the right cell.
			mushBehavior.x = cordX;
			mushBehavior.y = cordY;
		}
 		
        return newMushroom;
    }
	
	/// <summary>
	/// Ignores both arguments and copies the cached next screen position into the last one.
	/// </summary>
	public static void resetProjectilepos(Vector3 last, Vector3 next)
	{
		lastProjectilePosOnScreen = projectilePosOnScreen;  
	}
	
	/// <summary>
	/// Stored in screen pixels with z zeroed, so positions compare in 2D.
	/// </summary>
	public static void setProjLastPos(Vector3 last)
	{	
		lastProjectilePosOnScreen = Camera.mainCamera.WorldToScreenPoint(last);
		lastProjectilePosOnScreen.z = 0;
	}
	
	public static void setProjNextPos(Vector3 next)
	{
		projectilePosOnScreen = Camera.mainCamera.WorldToScreenPoint(next);
		projectilePosOnScreen.z = 0; 		
	}
	
	/// <summary>
	/// Runs once per instance: resolves the atlas entries and child objects, then draws the current
	/// state.
	/// </summary>
	void Start()
	{
		initialize();
        updateMat();
	}
	
	/// <summary>
	/// Prepares a pooled mushroom for reuse: recomputes its screen position, fetches the shared
	/// projectile controller if it is still missing, and restores full health and plain visuals.
	/// initialize is not rerun, so the cloned mesh and the flip from first use remain.
	/// </summary>
	public void resetState()
	{
		mushroomPosOnScreen = Camera.mainCamera.WorldToScreenPoint(gameObject.transform.position);
		mushroomPosOnScreen.z = 0; 
		
		if(projectileController == null && GameLogic.sGnomeController.GetProjectileInstance() != null)
		{
			projectileController = GameLogic.sGnomeController.GetProjectileInstance().GetComponent<ProjectileController>();
		}
		health = CommonData.kMushroomInitialHealth;
        poisoned = false;
        botflyPoisoned = false;
        mGlowing = false;
        updateMat();
	}
	
	/// <summary>
	/// The same screen-position and controller setup as resetState, run once when an instance is
	/// created. GameLogic.sGnomeController must already exist.
	/// </summary>
	public void Awake()
	{
		mushroomPosOnScreen = Camera.mainCamera.WorldToScreenPoint(gameObject.transform.position);
		mushroomPosOnScreen.z = 0; 
		
		if(projectileController == null && GameLogic.sGnomeController.GetProjectileInstance() != null)
		{
			projectileController = GameLogic.sGnomeController.GetProjectileInstance().GetComponent<ProjectileController>();
		}
	}
 
    /// <summary>
    /// Also sets initialized, so updateMat and updateOnlyMaterial do not call it again.
    /// </summary>
    public void initialize() {
 		
        IsAirLevel = GameLogic.IsAirLevel;
        initialized = true;
 		mSharedAtlasMat = null;
        // Without the HUD toolkit, the Inf arrays keep default entries and the shared atlas
        // material is not applied.
        if(GameLogic.s_HUDElementInst!=null && GameLogic.s_HUDElementInst.aUIIconToolkit != null)
        {
	        mInGameAtlas = GameLogic.s_HUDElementInst.aUIIconToolkit;	          
	        
	        mSharedAtlasMat = mInGameAtlas.material;
	        
	        for (int j=0; j<mmNormalMushroomInf.Length; j++)
	        {
	            mmNormalMushroomInf[ j ] = mInGameAtlas.textureInfoForFilename( mNormalMushroom[j] );
	            mPoisonedMushroomInf[ j ] = mInGameAtlas.textureInfoForFilename( mPoisonedMushroom[j] );
                mGlowMushroomInf[j] = mInGameAtlas.textureInfoForFilename(mGlowMushroom[j]);
                mCloudMushroomInf[j] = mInGameAtlas.textureInfoForFilename(mCloudMushroom[j]);
	        }
        }
	        
        for (int i = 0; i < this.transform.childCount; i++) {
 
            GameObject childObj = this.transform.GetChild(i).gameObject;
            if (childObj.name.StartsWith("m2d_")) {
                mushroom = childObj;
 
				if( mSharedAtlasMat != null && Application.isPlaying)
				{
 					mushroom.renderer.sharedMaterial = mSharedAtlasMat;
				}
               
				// Each mushroom gets its own copy of the mesh, so rewriting its UVs changes only
				// this mushroom and not every object sharing the original mesh.
				if(Application.isPlaying)
				{
	                Mesh mesh = mushroom.renderer.GetComponent<MeshFilter>().sharedMesh;
  	                Mesh newmesh = (Mesh)Instantiate(mesh);
	                mushroom.renderer.GetComponent<MeshFilter>().sharedMesh = newmesh;
				}
            }
            else if (childObj.name.StartsWith("glowlightmap_")) {
                glowLightMapObj = childObj;
            }
            else if (childObj.name.StartsWith("glowlightArea_")) {
                glowLightAreaObj = childObj;
            }
        }
        

        // Half the mushrooms are mirrored on x. updateMat later reads the sign of the sprite's x
        // scale to mirror the glow children the same way. An m2d_ child must exist, because
        // mushroom is used here without a check.
        flip = false;
        flip = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f;
        if (flip) {
            Vector3 scale = mushroom.transform.localScale;
            scale.x *= -1;
            mushroom.transform.localScale = scale;
            if(glowLightAreaObj != null){
                scale = glowLightAreaObj.transform.localScale;
                scale.x *= -1;
                glowLightAreaObj.transform.localScale = scale;
            }
            if (glowLightMapObj != null) {
                scale = glowLightMapObj.transform.localScale;
                scale.x *= -1;
                glowLightMapObj.transform.localScale = scale;
            }
        }
		
		// In play mode the visuals come from atlas UVs, so the per-state material references are
		// dropped.
		if(Application.isPlaying)
		{
			for (int i = 0; i < mats.Length; i++) {
	            mats[i] = null;
	            poisoned_mats[i] = null;
	            glow_mats[i] = null;
				CloudMats[i] = null;		
	        }
        }
    }
	
	public static void setProjectile(GameObject proj)
	{		
	}
 
	public void decreaseHealth() {
		decreaseHealth(false);
	}
	
    /// <summary>
    /// Each hit removes 2 health and redraws through updateOnlyMaterial. For example, from 3 one
    /// hit leaves 1; a second leaves -1, isDead turns true, and nothing is redrawn.
    /// </summary>
    public void decreaseHealth(bool showParticle) {
        health -= 2;
        updateOnlyMaterial();
		
		if(showParticle)
		{
			GenericEffectRoutines.Instance.enqueueExplosion(transform.position, MushroomExplosionPrefab);
		}
    }
	
	/// <summary>
	/// Returns kMushroomRehealScore and restores full health only when the mushroom is damaged. An
	/// undamaged mushroom returns 0 and is left untouched.
	/// </summary>
	public int resetHealth()
	{
		int iScore = 0;
		if(health < CommonData.kMushroomInitialHealth)
		{
			iScore = CommonData.kMushroomRehealScore;
		}
		
		if(iScore > 0)
		{
			health = CommonData.kMushroomInitialHealth;
	        updateMat();		
		}
		return iScore;
	}

	/// <summary>
	/// The cell is read from the object name, not from x and y, which are set to the new cell here. Row
	/// 1 is the lowest a mushroom moves to.
	/// </summary>
	public void moveMeDownOneRow() {
		Vector2Int index  = new Vector2Int();
		
		string[] pNames = this.name.Split ('_');
		index.x = int.Parse(pNames[pNames.Length - 2]);
		index.y = int.Parse(pNames[pNames.Length - 1]);
			
		Environment.deleteMushroom(index.x, index.y, this.gameObject);
		if(index.y > 1)
		{
			index.y--;
		}
		Environment.addMushroom(index.x, index.y, this.gameObject);
   
		Vector3 newpos = Environment.getBlock(index.x, index.y).pos;
		// The height is fixed at 0.44 rather than derived from the mesh.
		newpos.y = 0.44f;
	    this.gameObject.transform.position = newpos;
		// Renaming keeps the name in step with the new cell, so a later call parses the updated
		// row.
		this.gameObject.name = "mushroom_med_" + index.x + "_" + index.y;
		x = index.x;
		y = index.y;
	}
 	
    /// <summary>
    /// Writes four UVs in the order bottom-right, bottom-left, top-right, top-left, one per vertex,
    /// so the mesh must have exactly four vertices. For example, lowerLeft (0.5, 0.25) with size
    /// (0.25, 0.25) gives (0.75,0.25), (0.5,0.25), (0.75,0.5) and (0.5,0.5).
    /// </summary>
    public static void updateUVForRect(Mesh meshObj, ref UITextureInfo texInf) {
        meshObj.uv = new Vector2[] { 
            new Vector2( texInf.uvRect.lowerLeftUV.x+texInf.uvRect.uvDimensions.x, texInf.uvRect.lowerLeftUV.y), 
            new Vector2( texInf.uvRect.lowerLeftUV.x, texInf.uvRect.lowerLeftUV.y), 
            new Vector2( texInf.uvRect.lowerLeftUV.x+texInf.uvRect.uvDimensions.x, texInf.uvRect.lowerLeftUV.y+texInf.uvRect.uvDimensions.y), 
            new Vector2( texInf.uvRect.lowerLeftUV.x, texInf.uvRect.lowerLeftUV.y+texInf.uvRect.uvDimensions.y) 
        };
    }
 
    /// <summary>
    /// Full redraw. It re-tags, re-layers and turns the sprite to face the camera, then picks the
    /// art by priority: poisoned, then glowing, then normal. Air levels use the cloud art for both
    /// poisoned and normal. In play mode it moves the mesh UVs within the shared atlas; otherwise
    /// it swaps in the per-state material. Health indexes every list here, so it must stay within
    /// their bounds.
    /// </summary>
    public void updateMat() {
		if(Application.isPlaying && !initialized)
		{
            initialize();
			initialized = true;
		}
 
        if( health >= 0 )
        {
            if (mushroom)
            {
                flip = (mushroom.transform.localScale.x < 0);
                mushroom.tag = CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM];
		        mushroom.layer = 10;
		        mushroom.transform.rotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
                if (this.poisoned) {
                    if (GameLogic.IsAirLevel) {
						if(Application.isPlaying)
						{
	                        updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref mCloudMushroomInf[health]);
						}
						else
						{
                            mushroom.renderer.sharedMaterial = CloudMats[health];
						}
                    }
                    else {
						if(Application.isPlaying)
						{
	                        updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref mPoisonedMushroomInf[health]);
						}
						else
						{
                            mushroom.renderer.sharedMaterial = poisoned_mats[health];
						}
                    }
                }
                else if (isGlowing())
                {
					if(Application.isPlaying)
					{
	                    updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref mGlowMushroomInf[health]);
					}
					else
					{
			            mushroom.renderer.sharedMaterial = glow_mats[health];
					}
                }
                else {
                    UITextureInfo inf = GameLogic.IsAirLevel?mCloudMushroomInf[health]:mmNormalMushroomInf[health];
					if(Application.isPlaying)
					{
                        updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref inf);
					}
					else
					{
	                    mushroom.renderer.sharedMaterial = GameLogic.IsAirLevel ? CloudMats[health] : mats[health];
	                    
					}
                }
            }
 
            // Glow children show only while glowing, on layer 20, with their scale mirrored to
            // match the sprite: 2 for the light map, and mGlowMushroomSize (6 by default) for the
            // area.
            if (glowLightMapObj)
            {
                if (isGlowing())
                {
                    glowLightMapObj.renderer.enabled = true;
                    glowLightMapObj.layer = 20;
                    glowLightMapObj.transform.rotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
                    glowLightMapObj.renderer.sharedMaterial = glow_LM_mats[health];
                    // renderQueue is set on the shared material, so it applies to every renderer
                    // using that material; 3001 draws after the default transparent queue.
                    glowLightMapObj.renderer.sharedMaterial.renderQueue = Transparent + 1;
                    if (flip) {
                        glowLightMapObj.transform.localScale = new Vector3(-2f, 2f, 0.0001f);
                    }
                    else {
                        glowLightMapObj.transform.localScale = new Vector3(2f, 2f, 0.0001f);
                    }
                }
                else
                {
                    glowLightMapObj.renderer.enabled = false;
                }
            }
            if (glowLightAreaObj)
            {
                if (isGlowing())
                {
                    glowLightAreaObj.renderer.enabled = true;
                    glowLightAreaObj.layer = 20;
                    glowLightAreaObj.transform.rotation = CommonData.GetQuaternionRotationFacingTowardsCamera();
                    glowLightAreaObj.renderer.sharedMaterial = glow_LMAREA_mats[health];
                    glowLightAreaObj.renderer.sharedMaterial.renderQueue = Transparent + 1;
                    if (flip)
                    {
                        glowLightAreaObj.transform.localScale = new Vector3(-mGlowMushroomSize, mGlowMushroomSize, 0.0001f);
                    }
                    else
                    {
                        glowLightAreaObj.transform.localScale = new Vector3(mGlowMushroomSize, mGlowMushroomSize, 0.0001f);
                    }
                }
                else
                {
                    glowLightAreaObj.renderer.enabled = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Runs whenever the object is activated, including reuse from the pool. It collapses the
    /// object to zero scale and restarts the grow animation at normal speed.
    /// </summary>
    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        targetScale = mOriginalMushroomScale;
        animStart = true;
        animScaleFac = 0f;
        growSpeed = 0.1f;
    }
 
    /// <summary>
    /// Lighter redraw used after damage. It makes the same art choice as updateMat but always
    /// through UVs, and skips re-tagging, rotating and rescaling the glow children. It initializes
    /// even outside play mode.
    /// </summary>
    private void updateOnlyMaterial() {
		if(!initialized)
		{
            initialize();
			initialized = true;
		}
        if( health >= 0 )
        {
            if (mushroom)
            {
                if (this.poisoned) {
                    if (GameLogic.IsAirLevel) {
                        updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref mCloudMushroomInf[health]);
                    }
                    else {
                        updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref mPoisonedMushroomInf[health]);
                    }
                }
                else if (isGlowing())
                {
                    updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref mGlowMushroomInf[health]);
                }
                else {
                    UITextureInfo inf = GameLogic.IsAirLevel?mCloudMushroomInf[health]:mmNormalMushroomInf[health];
                    updateUVForRect(mushroom.GetComponent<MeshFilter>().sharedMesh, ref inf);
                }
            }
            
            if (glowLightMapObj) {
                if (isGlowing()) {
                    glowLightMapObj.renderer.enabled = true;
                    glowLightMapObj.renderer.sharedMaterial = glow_LM_mats[health];
                    glowLightMapObj.renderer.sharedMaterial.renderQueue = Transparent + 1;
                }
                else {
                    glowLightMapObj.renderer.enabled = false;
                }
            }
            if (glowLightAreaObj) {
                if (isGlowing()) {
                    glowLightAreaObj.renderer.enabled = true;
                    glowLightAreaObj.renderer.sharedMaterial = glow_LMAREA_mats[health];
                    glowLightAreaObj.renderer.sharedMaterial.renderQueue = Transparent + 1;
                }
                else {
                    glowLightAreaObj.renderer.enabled = false;
                }
            }
        }
    }
    
	public bool isDead() {return health < 0;}
    
    public static void OnWaveStarted(object sender, System.EventArgs e) {
        sMushroomKilled = false;
    }

	/// <summary>
	/// After resetting and requesting a new spawn wave, a wave ending without a player kill adds
	/// one to the profile counter, as long as achievement 0 is not yet achieved. At 5 such waves
	/// the I Love Mushrooms achievement is unlocked.
	/// </summary>
	public static void OnWaveEnds(object sender, System.EventArgs e) {
        DebugLogger.DEBUG_INFO("OnWaveEnds : before resetting : (" + GameLogic.CurrentWave);

        MushroomBehavior.resetAllMushroom();
        MushroomBehavior.spawnNewMushroomForNewWave(0f);
        if (!sMushroomKilled && !AutoSaveManager.Instance.isAchievementAchieved(0))
        {
            GameLogic.sGameLogic.GenericUserProfile.iILoveMushroom++;
            if (GameLogic.sGameLogic.GenericUserProfile.iILoveMushroom >= 5)
            {
                AchievementManager.unlockAchievement(string.Empty, ACHIEVEMENT_TYPES.ACHIEVEMENT_I_LOVE_MUSHROOMS, 0f);
            }
        }
	}
	
	// this function will pop all existing mushrooms in the game
	public static void removeAllMushroom()
	{
		// killMushroom leaves each object parented to the plane, so the child count stays fixed
		// during the loop. Because the two-argument overload is used, every removal counts as
		// player-caused.
		for (int i = 0; i < GameLogic.Plane.transform.childCount; i++)
		{
			GameObject childObj = GameLogic.Plane.transform.GetChild(i).gameObject;
			if(childObj.tag != CommonData.ENTITY_TAGS[(int)CommonData.TAGS.TAG_MUSHROOM])
			{
				continue;	
			}

			MushroomBehavior.killMushroom(childObj, false);
		}
	}
	public static void resetAllMushroom()
	{
		int iScore = 0;
		
		if(iScore > 0)
		{
			GameLogic.sGnomeController.AddDirectoryScoreToPlayer(GameLogic.Gnome.transform.position, iScore);
		}
	}
	
	public static void spawnNewMushroomForNewWave(float _percentage)
	{
		GenericEffectRoutines.Instance.spawMushroomWave(_percentage);
	}
	
    /// <summary>
    /// Throttled to once every 0.2 seconds; snaps the scale back to the original.
    /// </summary>
    private void updateMushroomScale() {
        if (Time.time - lastScaleUpdateTime > 0.2f) {
            lastScaleUpdateTime = Time.time;
            this.transform.localScale = mOriginalMushroomScale;
        }
    }
    
// scale mushroom to original scale when dropped.
    void Update() {

        // Growth: the factor rises by growSpeed each frame up to 1. Height is 0.6·targetY +
        // 0.4·factor·targetY, so with targetY 0.42 the mushroom rises from 0.252 to 0.42 while its
        // scale goes from 0 to targetScale.
        if (animStart) {
            animScaleFac += growSpeed ;
            if (animScaleFac >= 1.0f) {
                animStart = false;
                animScaleFac = 1.0f;
            }
            
            Vector3 newpos = this.transform.position;
            newpos.y = staticScalePortion * targetY + (1.0f - staticScalePortion) * animScaleFac * targetY;
            this.transform.position = newpos;
            this.transform.localScale = targetScale * animScaleFac;
        }

        // Poisoning waits for growth to finish, then shrinks by 0.2 per frame. From 1.0 it reaches
        // about 0 after five frames, swaps to the poisoned art with glow cleared, and regrows at
        // 0.2 per frame from that value.
        if (poisoningAnim && !animStart)
        {
            animScaleFac += -0.2f;
            if (animScaleFac <= 0.1f) {
                animStart = true;
                poisoningAnim = false;
                mGlowing = false;
                updateMat();
                growSpeed = 0.2f;
            }

            Vector3 newpos = this.transform.position;
            newpos.y = staticScalePortion * targetY + (1.0f - staticScalePortion) * animScaleFac * targetY;
            this.transform.position = newpos;
            this.transform.localScale = targetScale * animScaleFac;
        }

        // In air levels the mushroom loses 2 health every four seconds. Once that makes health
        // negative, it is pooled without an explosion and counted as a player kill.
        if (IsAirLevel && Time.time - lastTime > 4.0f) {
            decreaseHealth();
            lastTime = Time.time;
            if (isDead())
            {
                killMushroom(this.gameObject, false);
            }
        }
    }
    
    public void RefineMushroomTextures(){
    }
}
