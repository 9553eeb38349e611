/*
 * Keeps a static 52 by 52 grid of EnvironmentBlock cells for the current level. Each cell holds a
 * world position, a tile type, up to two mushroom references, occupancy and destructible flags,
 * and scene objects to destroy. resetAll must run first, because checkBounds rejects null cells
 * and row or column 0. initialWaypoint then lays positions on a diagonal lattice, initalLevelData
 * parses the level's binary file into tile types, mushrooms, spawn strategies and level stats, and
 * UpdateObjectsMap registers decorations and mushrooms under the plane. Gameplay code then reads
 * and edits this one shared grid through calls such as addMushroom, deleteMushroom,
 * isPlacableBlock and hasObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

public class Environment  
{
    /// <summary>
    /// Overlays four bytes on one float at offset 0. Writing Byte0 to Byte3 and then reading
    /// floatValue reinterprets the bytes in the host's byte order; on a little-endian host Byte0 is
    /// the least significant byte, which is how initalLevelData decodes the four-byte floats in
    /// level files.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct LBytesToFloat
    {
        [FieldOffset(0)]public byte Byte0;
        [FieldOffset(1)]public byte Byte1;
        [FieldOffset(2)]public byte Byte2;
        [FieldOffset(3)]public byte Byte3;

        [FieldOffset(0)] public float floatValue;
    }
    /// <summary>
    /// Same overlay for a 32-bit int. Filling Byte0 to Byte3 from consecutive file bytes and
    /// reading intValue gives, on a little-endian host, the same result as summing the bytes times
    /// 1, 256, 65536 and 16777216, as setTotalWaves does by hand.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct LBytesToLongInt
    {
        [FieldOffset(0)]public byte Byte0;
        [FieldOffset(1)]public byte Byte1;
        [FieldOffset(2)]public byte Byte2;
        [FieldOffset(3)]public byte Byte3;

        [FieldOffset(0)] public int intValue;
    }
    
    /// <summary>
    /// Only a value below 1.0 has any effect in initalLevelData: spawn counts are floored and kept
    /// at least 1, speed values are divided by it, and centipede segment counts are rounded up. At
    /// 1.0 or above the file values pass through unchanged.
    /// </summary>
    public static float BugNumberMultiplier = 1.0f;
    /// <summary>
    /// Grid dimensions. blocksPos is allocated from these once, during static initialization, so
    /// they must keep matching the array's size if they are ever reassigned.
    /// </summary>
    public static int width = 52; 
    public static int height = 52;

    public static int smBlockEq = 1;  //half of a big block
    public static float medBlkSize = 0.3f;
    /// <summary>
    /// Static initializers run in textual order, so medBlkSize and smBlockEq must stay declared
    /// above these. With the values shown, halfBlkSize is 0.3 / 2 = 0.15, which is the lattice step
    /// initialWaypoint uses on each axis.
    /// </summary>
    public static float halfBlkSize = Environment.medBlkSize / (2*smBlockEq);
    /// <summary>
    /// sqrt(2) * 0.3 / 2 ≈ 0.2121 is the straight-line distance between neighbouring lattice cells,
    /// which lie 0.15 apart in both x and z; InitGridCellMarkers sizes each marker quad to it.
    /// </summary>
    public static float gridBlkSize = Mathf.Sqrt(2.0f)*medBlkSize / (2 * smBlockEq);

    public static int mushroomGridSpace = 0;
    /// <summary>
    /// Set by initialWaypoint to the world position it gives cell (1, 1); UpdateObjectsMap only
    /// logs it.
    /// </summary>
    public static Vector3 blkOrig; 
    /// <summary>
    /// A cell whose pos equals this zero vector is treated as outside the playfield. It gets no
    /// marker, isBlockEmpty and canMushroomGrowIgnoreMushrooms reject it, and hole tiles are set to
    /// it.
    /// </summary>
    private static Vector3 mZeroVector = new Vector3(0, 0, 0);

    /// <summary>
    /// Rows 1 through 18 inclusive count as the player field; addMushroom and deleteMushroom keep
    /// numberOfMushsInPlayerField in step with mushrooms anchored in those rows.
    /// </summary>
    public static int playerUpperBound = 18;
    private static int numberOfMushsInPlayerField = 0;

    /// <summary>
    /// Cells start null and only resetAll creates them. Until then checkBounds fails for every
    /// index, so every guarded query returns its out-of-range answer.
    /// </summary>
    private static EnvironmentBlock[,] blocksPos = new EnvironmentBlock[width, height];

    public static Material mSharedMaterial_GridCellValidQuad = null;
    public static Material mSharedMaterial_GridCellInvalidQuad = null;

    /// <summary>
    /// Cells whose markers ShowSelectedGridArea turned on, kept so the next call can turn exactly
    /// those off again.
    /// </summary>
    private static List<Vector2Int> mArrayOfVisibleGridCells = new List<Vector2Int>();

    /// <summary>
    /// Maps an insect id from the level file to its reward percentage as a whole number; for
    /// example, a stored 0.25 becomes 25. It is cleared and refilled on each initalLevelData run.
    /// </summary>
    public static Dictionary<int, int> mCoinDropPercentage = new Dictionary<int, int>();
    /// <summary>
    /// Counts each mushroom added through addMushroom once, even though it is also recorded in the
    /// cell above. deleteMushroom lowers it only when the anchor cell held a mushroom.
    /// </summary>
    public static int nMushrooms = 0;

    /// <summary>
    /// Assigned only by the runtime pass of initalLevelData, when the file has a centipede or
    /// botfly egg record; otherwise these keep their previous value.
    /// </summary>
    private static InsectSpawningStatistics mCentipedeSpawningData;
    private static InsectSpawningStatistics mBotflyEggSpawningData;

    public static InsectSpawningStatistics sCentipedeSpawningData
    {
        get
        {
            return mCentipedeSpawningData;
        }
    }

    public static InsectSpawningStatistics sBotflyEggSpawningData
    {
        get
        {
            return mBotflyEggSpawningData;
        }
    }

#region private static functions for environment initialization
    /// <summary>
    /// Scale and rotation that UpdateGridCellMarkersAt applies to every marker. Both are filled in
    /// by InitGridCellMarkers, so that method must run first.
    /// </summary>
    private static Vector3 mGridSizeIn3D;
    private static Quaternion mGridCellRotationQuaternion;

    /// <summary>
    /// Creates one hidden marker object for each positioned cell from the GridCell prefab, and
    /// loads the two shared materials that mark a cell as placeable or not. Positions must already
    /// be set by initialWaypoint: cells still at the zero vector get a null marker, and the show,
    /// hide and update methods skip null markers.
    /// </summary>
    private static void InitGridCellMarkers()
    {
        DebugLogger.DEBUG_INFO("--------InitGridCellMarkers---------"); 

        GameObject gridcell_prefab = Resources.Load("Prefabs/GridCell") as GameObject;
        mSharedMaterial_GridCellValidQuad = Resources.Load("Materials/GridCell_Valid_Material") as Material;
        mSharedMaterial_GridCellInvalidQuad = Resources.Load("Materials/GridCell_InValid_Material") as Material;

        // Flat box the size of one diagonal lattice step; the tiny z depth keeps it a thin plate.
        mGridSizeIn3D = new Vector3(gridBlkSize, gridBlkSize, 0.0001f);
        // Tipped 90° about x and turned 45° about y, which lines the quad up with the diagonal
        // axes along which initialWaypoint steps cells.
        mGridCellRotationQuaternion = Quaternion.Euler(90.0f, 45.0f, 0.0f);

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (blocksPos[x, y].pos != mZeroVector)
                {
                    // Placed at the cell's x and z but at a fixed height of 0.3, whatever the
                    // cell's own y. Its scale and rotation stay the prefab's until
                    // UpdateGridCellMarkersAt runs.
                    blocksPos[x, y].mGridCellMarkerGameObject = UnityEngine.Object.Instantiate(gridcell_prefab,
                                                                                               new Vector3(blocksPos[x,
                                                                                                                     y]
                                                                                                  .pos.x,
                                                                                                           0.3f,
                                                                                                           blocksPos[x, y]
                                                                                                              .pos.
                                                                                                               z),
                                                                                               Quaternion.identity) as
                                                           GameObject;
                    blocksPos[x, y].mGridCellMarkerGameObject.SetActiveRecursively(true);
                    // Kept active but with its renderer off, so ShowGridCellMarkerAt and
                    // ShowSelectedGridArea can toggle visibility through the renderer alone.
                    blocksPos[x, y].mGridCellMarkerGameObject.renderer.enabled = false;
                }
                else
                {
                    blocksPos[x, y].mGridCellMarkerGameObject = null;
                }
            }
        }
        // All newly made markers are hidden, so the list of shown cells starts empty.
        mArrayOfVisibleGridCells.Clear();
    }

    /// <summary>
    /// Reapplies size, rotation and the valid or invalid material to every marker, for use after
    /// many cells change at once. It visits every one of the 52 by 52 cells.
    /// </summary>
    private static void UpdateAllGridCellMarkers()
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                UpdateGridCellMarkersAt(x, y);
            }
        }
    }

    /// <summary>
    /// Destroys every GameObject registered in the cell by UpdateObjectsMap and empties the list,
    /// returning true only when at least one was there. pos is written with each object's position
    /// in turn, so it ends with the last one's; on a false return it is left untouched.
    /// </summary>
    public static bool destroyDestroyableObjects(int x, int y, ref Vector3 pos)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }
        if (blocksPos[x, y].destroyableObjects == null)
        {
            return false;
        }

        int nCount = blocksPos[x, y].destroyableObjects.Count;
        if (nCount > 0)
        {
            for (int i = 0; i < nCount; i++)
            {
                GameObject obj = blocksPos[x, y].destroyableObjects[i] as GameObject;
                pos = obj.transform.position;

                UnityEngine.Object.Destroy(obj);
            }

            // Clearing after the loop leaves no references to destroyed objects behind, so a
            // second call on the same cell returns false.
            blocksPos[x, y].destroyableObjects.Clear();
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when the cell's spider web count is above zero. Out-of-range cells report none, and
    /// resetAll sets every count to zero.
    /// </summary>
    public static bool hasSpiderWeb(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }
        return (blocksPos[x, y].nSpiderWeb > 0);
    }
#endregion

    /// <summary>
    /// Sets one marker's size and rotation and picks its material from isPlacableBlock, so a cell
    /// turns valid or invalid as mushrooms, objects and destructible flags change. Out-of-range
    /// cells and cells without a marker are skipped.
    /// </summary>
    private static void UpdateGridCellMarkersAt(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return;
        }

        if (blocksPos[x, y].mGridCellMarkerGameObject != null)
        {
            blocksPos[x, y].mGridCellMarkerGameObject.transform.localScale = mGridSizeIn3D;
            blocksPos[x, y].mGridCellMarkerGameObject.transform.localRotation = mGridCellRotationQuaternion;

            GameObject obj = blocksPos[x, y].mGridCellMarkerGameObject;
            MeshRenderer meshRenderer = null;
            // Unity's bool conversion is false for a destroyed object, so a marker destroyed
            // elsewhere leaves meshRenderer null and its material is not touched.
            if (obj)
            {
                meshRenderer = obj.GetComponent<MeshRenderer>() as MeshRenderer;
            }

            if (meshRenderer != null)
            {
                if (isPlacableBlock(x, y))
                {
                    // Assigning sharedMaterial gives every marker the one loaded material instead
                    // of making a per-object copy.
                    meshRenderer.sharedMaterial = mSharedMaterial_GridCellValidQuad;
                }
                else if (meshRenderer != null)
                {
                    meshRenderer.sharedMaterial = mSharedMaterial_GridCellInvalidQuad;
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides every marker in the grid; ShowGridCellMarkerAt skips cells without a marker.
    /// This does not update mArrayOfVisibleGridCells.
    /// </summary>
    public static void ShowAllGridCellMarkers(bool bshow)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                ShowGridCellMarkerAt(x, y, bshow);
            }
        }
    }

    /// <summary>
    /// Only changes the renderer's enabled flag; the material stays as the last
    /// UpdateGridCellMarkersAt call set it.
    /// </summary>
    public static void ShowGridCellMarkerAt(int x, int y, bool bshow)
    {
        if (!checkBounds(x, y))
        {
            return;
        }
        if (blocksPos[x, y].mGridCellMarkerGameObject != null)
        {
            blocksPos[x, y].mGridCellMarkerGameObject.renderer.enabled = bshow;
        }
    }

    /// <summary>
    /// Shows the markers of the w by h rectangle whose lower-left corner is (x, y), and hides those
    /// the previous call showed. For x = 10, y = 5, w = 2, h = 3 the cells are x 10..11 and y 5..7,
    /// six in all. A w or h of zero or less only hides the old selection. Off-grid cells are
    /// dropped rather than failing the call.
    /// </summary>
    public static void ShowSelectedGridArea(int x, int y, int w, int h)
    {
        Vector2Int vec2 = new Vector2Int();
        // The previous selection is hidden first. Its cells were bounds-checked before being
        // stored, so they index the grid directly.
        foreach (Vector2Int vCell in mArrayOfVisibleGridCells)
        {
            if (blocksPos[vCell.x, vCell.y].mGridCellMarkerGameObject)
            {
                blocksPos[vCell.x, vCell.y].mGridCellMarkerGameObject.renderer.enabled = false;
            }
        }
        mArrayOfVisibleGridCells.Clear();
        for (int j = 0; j < h; j++)
        {
            for (int i = 0; i < w; i++)
            {
                vec2.x = i + x;
                vec2.y = j + y;
                if (!checkBounds(vec2.x, vec2.y))
                {
                    continue;
                }

                // Stored even when the cell has no marker; the hide loop above checks for a marker
                // before touching it.
                mArrayOfVisibleGridCells.Add(new Vector2Int(vec2.x, vec2.y));

                if (blocksPos[vec2.x, vec2.y].mGridCellMarkerGameObject != null)
                {
                    blocksPos[vec2.x, vec2.y].mGridCellMarkerGameObject.renderer.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Poisons the cell's newest mushroom, the one in slot 0.
    /// </summary>
    public static bool labelPoisonedMushroom(int x, int y)
    {
        return labelPoisonedMushroom(x, y, blocksPos[x, y].mushroom[0]);
    }

    /// <summary>
    /// Marks mush as poisoned and raises the poisoned counter in (x, y), and in whichever of the
    /// rows just below and above also holds mush in either slot. This mirrors how addMushroom
    /// records one mushroom in two cells. Returns false without changes when the cell is out of
    /// range, mush is null or the cell holds no mushroom.
    /// </summary>
    public static bool labelPoisonedMushroom(int x, int y, GameObject mush)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }
        if (mush == null)
        {
            return false;
        }

        if (hasMushroom(x, y))
        {
            // The anchor cell's counter is raised as soon as the cell holds any mushroom; only the
            // neighbour rows check that mush itself is there.
            blocksPos[x, y].posisoned_mushroom++;

            MushroomBehavior mb = mush.GetComponent<MushroomBehavior>() as MushroomBehavior;
            if (mb != null)
            {
                // When mush has no MushroomBehavior the counters are still raised; only
                // becomePoisoned is skipped.
                mb.becomePoisoned();
            }

            // j covers only y - 1 and y + 1, skipping rows outside 0..height - 1.
            for (int j = y - 1; j <= y + 1; j++)
            {
                if (j < 0 || j >= height)
                {
                    continue;
                }
                if (j == y)
                {
                    continue;
                }

                if (blocksPos[x, j].mushroom[0] == mush ||blocksPos[x,j].mushroom[1]==mush)
                {
                    blocksPos[x, j].posisoned_mushroom++;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether a centipede may not enter (x, y). Hole tiles always block. With
    /// considerMushrooms set, a mushroom the centipede reports at the cell, or the cell's occupied
    /// flag, also blocks. An out-of-range cell comes back from getBlock as a fresh block, so its
    /// result depends on that block's default tile type.
    /// </summary>
    public static bool centIsOccupied(int x, int y, bool considerMushrooms, MoveControl cent)
    {
        EnvironmentBlock aBlock = Environment.getBlock(x, y);

        if (aBlock.meTileType == E_TILE_TYPE.TILE_HOLE)
        {
            return true;
        }

        // Without considerMushrooms only holes count, so mushrooms and occupied cells are
        // passable.
        if (considerMushrooms)
        {
            if (cent.isMushroom(x, y) || aBlock.occupied)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Flags the 5 by 5 square centred on (x, y) as destructible; for example, centre (10, 10)
    /// covers x and y 8 through 12. Flagged cells refuse mushroom growth and placement, and cells
    /// off the grid are skipped.
    /// </summary>
    public static void addDestructableBlocks(int x, int y)
    {
        int ddx = 1;
        int ddy = 0;

        // These overwrite the initial 1 and 0, so the reach is 2 cells in each direction on both
        // axes.
        ddx = 2;
        ddy = 2;
        for (int i = x - ddx; i <= x + ddx; i++)
        {
            for (int j = y - ddy; j <= y + ddy; j++)
            {
                if (checkBounds(i, j))
                {
                    blocksPos[i, j].mDestructableBlock = true;
                }
            }
        }
    }

    /// <summary>
    /// Clears the flag on the same 5 by 5 square that addDestructableBlocks sets. The flag is a
    /// plain bool, not a count, so clearing one square also clears the cells it shares with any
    /// other flagged square.
    /// </summary>
    public static void removeDestructableBlocks(int x, int y)
    {
        int ddx = 1;
        int ddy = 0;

        ddx = 2;
        ddy = 2;
        for (int i = x - ddx; i <= x + ddx; i++)
        {
            for (int j = y - ddy; j <= y + ddy; j++)
            {
                if (checkBounds(i, j))
                {
                    blocksPos[i, j].mDestructableBlock = false;
                }
            }
        }
    }

    /// <summary>
    /// Valid cells have x in 1..width - 1 and y in 1..height - 1, which is 1..51 on the default
    /// grid. They must also have been created by resetAll. Most grid accessors call this first and
    /// return a neutral answer when it fails.
    /// </summary>
    private static bool checkBounds(int x, int y)
    {
        //condition updated to make all block around screen bounds unavaialble for mushroom drop
        if (x >= width || x < 1 || y >= height || y < 1)
        {
            return false;
        }
        // Before resetAll has run, every cell is null, so the test fails here even for in-range
        // indices.
        if (blocksPos[x, y] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Number of mushrooms anchored in rows up to playerUpperBound, as kept by addMushroom and
    /// deleteMushroom and zeroed by resetAll.
    /// </summary>
    public static int getPlayerFieldMushs()
    {
        return numberOfMushsInPlayerField;
    }

    /// <summary>
    /// True when the given mushroom sits in either slot of (x, y) or of the cell directly above or
    /// below. Because addMushroom stores a mushroom in its anchor cell and the one above, this
    /// finds it from either of its two cells or their neighbours.
    /// </summary>
    public static bool hasBeenThere(int x, int y, GameObject mushroom)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }

        if (blocksPos[x, y].mushroom[0] == mushroom || blocksPos[x, y].mushroom[1] == mushroom)
        {
            return true;
        }
        if (y + 1 < height)
        {
            if (blocksPos[x, y + 1].mushroom[0] == mushroom || blocksPos[x, y + 1].mushroom[1] == mushroom)
            {
                return true;
            }
        }
        if (y - 1 >= 0)
        {
            if (blocksPos[x, y - 1].mushroom[0] == mushroom || blocksPos[x, y - 1].mushroom[1] == mushroom)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least one of the two mushroom slots is empty; out-of-range cells report no
    /// space.
    /// </summary>
    public static bool hasSpaceForMushroom(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }
        if (blocksPos[x, y].mushroom[0] == null || blocksPos[x, y].mushroom[1] == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records mushroom in (x, y) and in the cell above, so each mushroom spans two rows. When the
    /// anchor cell accepts it, the newest mushroom sits in slot 0, and any earlier one moves to
    /// slot 1. For example, adding A at (5, 7) to empty cells gives (5, 7) = [A] and (5, 8) = [A].
    /// Adding B at (5, 8) then gives (5, 8) = [B, A] and (5, 9) = [B].
    /// </summary>
    public static void addMushroom(int x, int y, GameObject mushroom)
    {
        if (!checkBounds(x, y))
        {
            return;
        }
        if (mushroom == null)
        {
            return;
        }
        // mushroomCount must stay in 0..2. A full anchor cell returns before any cell or counter
        // is touched.
        if (blocksPos[x, y].mushroomCount > 1 || blocksPos[x, y].mushroomCount < 0)
        {
            return;
        }

        if (blocksPos[x, y].mushroomCount == 1)
        {
            blocksPos[x, y].mushroom[1] = blocksPos[x, y].mushroom[0];
        }

        blocksPos[x, y].mushroom[0] = mushroom;
        blocksPos[x, y].mushroomCount++;


        // Counted once per mushroom, whether or not the cell above accepts it.
        nMushrooms++;

        // The cell above gets the mushroom appended in its next free slot rather than in slot 0.
        // If that cell already holds two, it is left out while the anchor cell keeps the mushroom.
        if (y + 1 < height)
        {
            if (blocksPos[x, y + 1].mushroomCount < 2 && blocksPos[x, y + 1].mushroomCount >= 0)
            {
                blocksPos[x, y + 1].mushroom[blocksPos[x, y + 1].mushroomCount] = mushroom;
                blocksPos[x, y + 1].mushroomCount++;
            }
        }
        // The anchor row decides the player-field count: y = 18 counts and y = 19 does not.
        if (y <= playerUpperBound)
        {
            numberOfMushsInPlayerField++;
        }
    }


    /// <summary>
    /// Marks one cell as taken by a placed object. Occupied cells fail isBlockEmpty,
    /// canMushroomGrowIgnoreMushrooms and placement, report true from hasObject, and block a
    /// centipede that considers mushrooms.
    /// </summary>
    public static void addOneGridCellObject(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return;
        }

        blocksPos[x,y].occupied = true;
    }

    /// <summary>
    /// Clears the occupied flag. The flag is a bool, so one call frees the cell however many adds
    /// set it.
    /// </summary>
    public static void DeleteOneGridCellObject(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return;
        }

        blocksPos[x, y].occupied = false;
    }

    /// <summary>
    /// Marks (x, y), and with fourTimes also (x, y + 1) and (x + 1, y + 1). Nothing is marked when
    /// (x, y) itself is out of range, while the extra cells are each bounds-checked on their own.
    /// </summary>
    public static void addObject(int x, int y, bool fourTimes)
    {
        if (!checkBounds(x, y))
        {
            return;
        }
        addOneGridCellObject(x, y);

        if (fourTimes)
        {
            addOneGridCellObject(x+1, y+1);
            addOneGridCellObject(x, y+1);
        }
    }

	/// <summary>
	/// Undoes addObject for the same cells; callers pass the same flag they added with so that
	/// every marked cell is cleared.
	/// </summary>
	public static void DeleteObject(int x, int y, bool aFourTimes)
	{
		if (!checkBounds(x, y))
		{
			return;
		}
		DeleteOneGridCellObject(x, y);

        if (aFourTimes)
        {
            DeleteOneGridCellObject(x + 1, y + 1);
            DeleteOneGridCellObject(x, y + 1);
        }
	}
    
	/// <summary>
	/// Creates any missing cells with two empty mushroom slots and an empty destroyable list. It
	/// then zeroes every cell's mushrooms, poison and web counts, position and occupied flag, along
	/// with the mushroom counters. Tile type, destructible flag, origin position, direction fields
	/// and marker references are not reset. Because positions return to zero, every cell reads as
	/// off the playfield until initialWaypoint or setPos runs again.
	/// </summary>
	public static void resetAll()
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Cells are created once and reused on later resets, so getBlock hands out the
                // same objects across resets.
                if (blocksPos[x, y] == null)
                {
                    blocksPos[x, y] = new EnvironmentBlock();
                    blocksPos[x, y].mushroom = new GameObject[2];
                    blocksPos[x, y].destroyableObjects = new List<UnityEngine.GameObject>();
                    blocksPos[x, y].pos = new Vector3();
                }

                blocksPos[x, y].mushroomCount = 0;
                blocksPos[x, y].posisoned_mushroom = 0;
                blocksPos[x, y].mushroom[0] = null;
                blocksPos[x, y].mushroom[1] = null;
                blocksPos[x, y].pos.x = 0f;
                blocksPos[x, y].pos.y = 0f;
                blocksPos[x, y].pos.z = 0f;
                blocksPos[x, y].nSpiderWeb = 0;

                blocksPos[x, y].occupied = false;

                // Only the list is cleared; the objects in it are not destroyed here.
                blocksPos[x, y].destroyableObjects.Clear();

                // Zeroed together with the grid, so player-field counting starts over.
                numberOfMushsInPlayerField = 0;
            }
        }
        nMushrooms = 0;
    }

    /// <summary>
    /// Removes mush from the cells just below and above (x, y) wherever it sits, then drops slot 0
    /// of (x, y) and shifts slot 1 down. Slot 0 is dropped without being compared to mush, so
    /// callers pass the cell the mushroom was added at, with the mushroom last added there.
    /// GetComponent&lt;MushroomBehavior&gt;() is dereferenced directly, so mush must carry that
    /// component; poison counters fall in each cell that held a poisoned mush.
    /// </summary>
    public static void deleteMushroom(int x, int y, GameObject mush)
    {
        if (!checkBounds(x, y) || mush == null)
        {
            return;
        }

        bool bNeedSubtractActiveMushrooms = false;

        for (int j = y - 1; j <= y + 1; j++)
        {
            if (j < 0 || j >= height)
                continue;
            if (j == y)
                continue;

            // Removing slot 0 shifts slot 1 down so the occupied slots stay packed from index 0,
            // which addMushroom and hasPoisonedMushroom rely on.
            if (blocksPos[x, j].mushroom[0] == mush)
            {
                blocksPos[x, j].mushroom[0] = blocksPos[x, j].mushroom[1];
                blocksPos[x, j].mushroom[1] = null;
                blocksPos[x, j].mushroomCount -= 1;

                if (mush.GetComponent<MushroomBehavior>().poisoned)
                    blocksPos[x, j].posisoned_mushroom -= 1;
            }
            else if (blocksPos[x, j].mushroom[1] == mush)
            {
                blocksPos[x, j].mushroom[1] = null;
                blocksPos[x, j].mushroomCount -= 1;
                
                if (mush.GetComponent<MushroomBehavior>().poisoned)
                    blocksPos[x, j].posisoned_mushroom -= 1;
            }
        }

        // nMushrooms and the player-field count fall only if the anchor cell held a mushroom
        // before removal.
        if ((blocksPos[x, y].mushroom[0] != null))
        {
            bNeedSubtractActiveMushrooms = true;
        }

        blocksPos[x, y].mushroom[0] = blocksPos[x, y].mushroom[1];
        blocksPos[x, y].mushroom[1] = null;
        blocksPos[x, y].mushroomCount--;

        if (bNeedSubtractActiveMushrooms)
        {
            nMushrooms--;
        }

        if (mush.GetComponent<MushroomBehavior>().poisoned)
            blocksPos[x, y].posisoned_mushroom--;

        // Uses the anchor row, matching addMushroom, and never lets the count go below zero.
        if (y <= playerUpperBound)
        {
            if (numberOfMushsInPlayerField > 0 && bNeedSubtractActiveMushrooms)
            {
                numberOfMushsInPlayerField--;
            }
        }
    }

    /// <summary>
    /// Reads the count rather than the slots, so it agrees with the bookkeeping in addMushroom and
    /// deleteMushroom.
    /// </summary>
    public static bool hasMushroom(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }

        if (blocksPos[x, y].mushroomCount > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the poisoned flag on each mushroom actually in the cell rather than the
    /// posisoned_mushroom counter; slot 1 is only read when the count is at least 2. Each mushroom
    /// in the cell must carry MushroomBehavior.
    /// </summary>
    public static bool hasPoisonedMushroom(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }

        if (blocksPos[x, y].mushroomCount > 0)
        {
            if (blocksPos[x, y].mushroom[0].GetComponent<MushroomBehavior>().poisoned)
            {
                return true;
            }
            if (blocksPos[x, y].mushroomCount > 1)
            {
                if (blocksPos[x, y].mushroom[1].GetComponent<MushroomBehavior>().poisoned)
                {
                    return true;
                }
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Total kept by addMushroom and deleteMushroom and zeroed by resetAll.
    /// </summary>
    public static int getNumberOfActiveMushrooms()
    {
        return nMushrooms;
    }

    /// <summary>
    /// Like the ground-level test in isPlacableBlock, except that existing mushrooms are ignored.
    /// The cell must be positioned, unoccupied, not rock, water or mud, and not flagged
    /// destructible. UpdateObjectsMap uses this to cull mushrooms that stand where none may grow.
    /// </summary>
    public static bool canMushroomGrowIgnoreMushrooms(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }

        if (blocksPos[x, y].pos != Vector3.zero && blocksPos[x, y].occupied == false && getBlock(x,y).meTileType != E_TILE_TYPE.TILE_SOLID_ROCK && 
            getBlock(x,y).meTileType != E_TILE_TYPE.TILE_WATER && getBlock(x,y).meTileType != E_TILE_TYPE.TILE_MUD && getBlock(x,y).mDestructableBlock ==false)
        {
            return true;            
        }
        return false;
    }

    /// <summary>
    /// Decides whether the player may place something at (x, y). On an air level only a flower-top
    /// tile with no mushroom qualifies, whatever its position or occupied flag. Elsewhere the cell
    /// must pass isBlockEmpty and must not be rock, water, mud or flagged destructible.
    /// UpdateGridCellMarkersAt picks each marker's material from this result.
    /// </summary>
    public static bool isPlacableBlock(int x, int y)
    {
        bool bret = false;

        if (!checkBounds(x, y))
        {
            bret = false;
        }
        else if (GameLogic.IsAirLevel)
        {
            if (hasMushroom(x, y)==false && getBlock(x,y).meTileType == E_TILE_TYPE.TILE_FLOWER_TOP)
            {
                bret = true;
            }
        }
        else if (isBlockEmpty(x, y) && getBlock(x, y).meTileType != E_TILE_TYPE.TILE_SOLID_ROCK && getBlock(x, y).meTileType != E_TILE_TYPE.TILE_WATER && getBlock(x,y).meTileType != E_TILE_TYPE.TILE_MUD  && !getBlock(x, y).mDestructableBlock)
        {
            bret = true;          
        }

        return bret;
    }

    /// <summary>
    /// Unlike most checks here, an out-of-range or not yet created cell counts as having an object,
    /// so edge rows and columns read as blocked.
    /// </summary>
    public static bool hasObject(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return true;
        }

        if (blocksPos[x, y].occupied)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Empty means positioned, free of mushrooms and not occupied; tile type is not considered
    /// here.
    /// </summary>
    public static bool isBlockEmpty(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return false;
        }

        if (blocksPos[x, y].pos == mZeroVector)
        {
            return false;
        }

        if (hasMushroom(x, y))
        {
            return false;
        }

        if (blocksPos[x, y].occupied)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stores a movement direction on the cell; out-of-range calls do nothing, as in
    /// setLastDirDown.
    /// </summary>
    public static void setLastDirUp(int x, int y, BehaviorStructs.MoveDir dir)
    {
        if (!checkBounds(x, y))
        {
            return;
        }
        blocksPos[x, y].lastDirUp = dir;
    }

    public static void setLastDirDown(int x, int y, BehaviorStructs.MoveDir dir)
    {
        if (!checkBounds(x, y))
        {
            return;
        }
        blocksPos[x, y].lastDirDown = dir;
    }

    /// <summary>
    /// Copies the cell's position into _result. On an out-of-range cell, _result is zeroed and
    /// false is returned, so callers can test the return value instead of comparing with zero.
    /// </summary>
    public static bool getBlockPos(int x, int y, ref Vector3 _result)
    {
        if (!checkBounds(x, y))
        {
            _result.x = 0.0f;
            _result.y = 0.0f;
            _result.z = 0.0f;
            return false;
        }

        _result.x = blocksPos[x, y].pos.x;
        _result.y = blocksPos[x, y].pos.y;
        _result.z = blocksPos[x, y].pos.z;

        return true;
    }

    /// <summary>
    /// Returns the live grid cell, so changes to it alter the grid. An out-of-range request gets a
    /// new block that is not stored, so changes to that block are lost.
    /// </summary>
    public static EnvironmentBlock getBlock(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            EnvironmentBlock aBlock = new EnvironmentBlock();
            aBlock.pos.x = 0.0f;
            aBlock.pos.y = 0.0f;
            aBlock.pos.z = 0.0f;
            return aBlock;
        }
        return blocksPos[x, y];
    }
    
    public static void setBlockTileType(int x, int y, E_TILE_TYPE _type)
    {
        if(checkBounds(x,y))
        {
            blocksPos[x,y].meTileType = _type;
        }
    }

    /// <summary>
    /// Off-grid cells read as holes here, while isTileType returns false for them whatever type is
    /// asked, even TILE_HOLE.
    /// </summary>
    public static E_TILE_TYPE getBlockTileType(int x, int y)
    {
        if (!checkBounds(x, y))
        {
            return E_TILE_TYPE.TILE_HOLE;
        }

        return blocksPos[x,y].meTileType;
    }

    public static bool isTileType(int x, int y, E_TILE_TYPE _type)
    {
        if(checkBounds(x,y))
        {
            return blocksPos[x,y].meTileType == _type;
        }

        return false;
    }

    /// <summary>
    /// Estimates where the bottom of a tilted model sits. It takes the first child whose
    /// upper-cased name starts with childNamePrefix, so the prefix must be upper case; if none
    /// matches, the last child is left in meshChild. For a child whose name also starts with M2D_,
    /// half the mesh height is pushed back along the tilt. In any other case the object's own
    /// position is returned, so the result is always a world position.
    /// </summary>
    public static Vector3 GetObjectRotationOffsetOnBottom(GameObject obj, string childNamePrefix)
    {
        Vector3 eulerAngleRotation = obj.transform.rotation.eulerAngles;

        GameObject meshChild = null;
        for(int i=0;i<obj.transform.childCount;i++)
        {
           meshChild = obj.transform.GetChild(i).gameObject;
           if (meshChild.name.ToUpper().StartsWith(childNamePrefix))
           {
               break;
           }
        }
       
        // Only children whose names start with "M2D_" get the bottom offset; the angles are
        // converted to radians.
        if (meshChild != null && meshChild.name.ToUpper().StartsWith("M2D_"))
        {
            Mesh mMeshdata = meshChild.GetComponent<MeshFilter>().sharedMesh;
            Bounds meshBounds = mMeshdata.bounds;

            // Half the mesh's local height, scaled by both the child's and the object's y scale.
            float height = mMeshdata.bounds.size.y / 2.0f * meshChild.transform.localScale.y * obj.transform.localScale.y;
        
            // Splits the half-height into a part tilted away by the x rotation and an upright
            // part; for example, a half-height of 0.1 at 30° gives 0.05 and about 0.0866.
            float shortLength = height*Mathf.Sin(eulerAngleRotation.x * Mathf.Deg2Rad);
            float vertLength = height * Mathf.Cos(eulerAngleRotation.x * Mathf.Deg2Rad);

            // The tilted part is divided across x and z by the y rotation. At 45° both divisors
            // are cos 45° ≈ 0.7071, so 0.05 becomes about -0.0707 on each axis and the offset is
            // about (-0.0707, -0.0866, -0.0707). With no x rotation, the offset points straight
            // down by the half-height.
            Vector3 newOffset = new Vector3(-shortLength/Mathf.Cos(eulerAngleRotation.y * Mathf.Deg2Rad), -vertLength, 
                                            -shortLength / Mathf.Cos((90.0f - eulerAngleRotation.y) * Mathf.Deg2Rad));

            DebugLogger.DEBUG_INFO("Mushroom " + obj.name + "old_pos: " + meshChild.transform.position + " enulerAngle:" + eulerAngleRotation.ToString() + 
                                   "   height: " + height.ToString() + "    offsetLength: " + shortLength.ToString() + 
                                   " newpos:" + newOffset.ToString());
            
            // Offset from the mesh child's world position, not the parent's.
            return meshChild.transform.position + newOffset;
        }
        return obj.transform.position;
    }
    
    /// <summary>
    /// Single entry point for registering the plane's child objects in the grid; restarting skips
    /// the mushroom registration pass.
    /// </summary>
    public static void initializeAndUpdateObjectsMap(bool restarting)
    {
		UpdateObjectsMap(restarting);
    }

    /// <summary>
    /// Walks the children of GameLogic.Plane twice. The first pass flags destructible areas around
    /// rock-like decorations, lists plants as destroyable in their cell and, unless restarting,
    /// adds mushrooms using the grid indices at the end of their names. The second pass kills
    /// mushrooms that stand on cells where none may grow, except on air levels.
    /// </summary>
    private static void UpdateObjectsMap(bool restarting)
    {
        int nWaveNum = 0;
        
        GameObject plane = GameLogic.Plane;

        DebugLogger.DEBUG_INFO(string.Format( "blkOrig: ({0:0.0000}, {1:0.0000}, {2:0.0000}", blkOrig.x, blkOrig.y, blkOrig.z));
        for (int i = 0; i < plane.transform.childCount; i++)
        {
            GameObject obj = plane.transform.GetChild(i).gameObject;
            // Name tests run on the upper-cased name with Contains, so these words may appear
            // anywhere in the name.
            if ((obj.name.ToUpper().Contains("STALAGMITE_")) || (obj.name.ToUpper().Contains("SPINE_")) || (obj.name.ToUpper().Contains("SKULL_SIGN")) ||
                (obj.name.ToUpper().Contains("LANTERN")) || (obj.name.ToUpper().Contains("WOODEN_BARREL")))
            {
                // A name that also contains COLLISION skips this block and falls through to the
                // plant and mushroom tests below.
                if (!(obj.name.ToUpper().Contains("COLLISION")))
                {
                    int offX = 0;
                    // The 5 by 5 destructible square is centred two rows above the object's own
                    // grid index; for example, an object at index (10, 20) flags x 8..12 and y
                    // 20..24.
                    int offY = 2;
                    Vector2Int objIndex = BehaviorStructs.pointToIndexInt(obj.transform.position);
                    addDestructableBlocks(objIndex.x + offX, objIndex.y + offY);
                    continue;
                }
            }

            if (obj.name.ToUpper().Contains("PLANT_") || obj.name.ToUpper().Contains("FLOWERS_") || obj.name.ToUpper().Contains("FORESTFLOWER_")
                || obj.name.ToUpper().Contains("FERN_") || obj.name.ToUpper().Contains("TALLGRASS_") || obj.name.ToUpper().Contains("JUNGLEPLANT_")
                || obj.name.ToUpper().Contains("JUNGLE_FLOWER_") || obj.name.ToUpper().Contains("_MAGNOLIA") || obj.name.ToUpper().Contains("_WEEDS"))
            {
                // Plants are listed in their own cell, where destroyDestroyableObjects can later
                // remove them; plants off the grid are ignored.
                Vector2Int objIndex = BehaviorStructs.pointToIndexInt(obj.transform.position);
                if (checkBounds(objIndex.x, objIndex.y))
                {
                    blocksPos[objIndex.x, objIndex.y].destroyableObjects.Add(obj);
                }
            } 
            else if (!restarting && (obj.name.ToUpper().StartsWith("MUSHROOM_") || obj.name.ToUpper().StartsWith("GLOWING_MUSHROOM_")))
            {
                // Mushroom names end in their grid indices: the last two underscore-separated
                // parts are x and y, so a name ending in _12_30 gives (12, 30). int.Parse throws
                // if either part is not a number. initalLevelData prefixes poisoned and glowing
                // mushrooms with poison_ and glowing_, the same words these prefix tests look for.
                Vector2Int _result = new Vector2Int();
                string[] strMushroomIndex = obj.name.Split(new char[1] { '_' });
                _result.x = int.Parse(strMushroomIndex[strMushroomIndex.Length - 2]);
                _result.y = int.Parse(strMushroomIndex[strMushroomIndex.Length - 1]);
                // The indices are stored on MushroomBehavior, where the second pass reads them
                // back. On a restart this pass is skipped and the values stored earlier are used.
                obj.GetComponent<MushroomBehavior>().x = _result.x;
                obj.GetComponent<MushroomBehavior>().y = _result.y;

                addMushroom(_result.x, _result.y, obj);
            }
            else if (!restarting && (obj.name.ToUpper().StartsWith("POISON_MUSHROOM_")))
            {
                Vector2Int _result = new Vector2Int();
                string[] strMushroomIndex = obj.name.Split(new char[1] { '_' });

                _result.x = int.Parse(strMushroomIndex[strMushroomIndex.Length - 2]);
                _result.y = int.Parse(strMushroomIndex[strMushroomIndex.Length - 1]);
                obj.GetComponent<MushroomBehavior>().x = _result.x;
                obj.GetComponent<MushroomBehavior>().y = _result.y;

                addMushroom(_result.x, _result.y, obj);
                // Poison is applied after addMushroom because labelPoisonedMushroom does nothing
                // to a cell that holds no mushroom.
                labelPoisonedMushroom(_result.x, _result.y, obj);
            }
        }

        //Kill mushrooms that are no longer in a legit field; this has to happen after all mushrooms are added
        for (int i = 0; i < plane.transform.childCount; i++)
        {
            GameObject obj = plane.transform.GetChild(i).gameObject;

            if (obj.name.ToUpper().StartsWith("MUSHROOM_") || obj.name.ToUpper().StartsWith("GLOWING_MUSHROOM_"))
            {
                Vector2Int _result = new Vector2Int();

                _result.x = obj.GetComponent<MushroomBehavior>().x;
                _result.y = obj.GetComponent<MushroomBehavior>().y;

                // Cells are judged while ignoring their mushrooms, so a mushroom is culled only
                // for its cell's terrain, object or destructible flag, never for sharing space
                // with another mushroom.
                if (!canMushroomGrowIgnoreMushrooms(_result.x, _result.y) && !GameLogic.IsAirLevel)
                {
                    MushroomBehavior.killMushroom(obj, false);
                }
            }
            else if (obj.name.ToUpper().StartsWith("POISON_MUSHROOM_"))
            {
                Vector2Int _result = new Vector2Int();

                _result.x = obj.GetComponent<MushroomBehavior>().x;
                _result.y = obj.GetComponent<MushroomBehavior>().y;
                
                if (!canMushroomGrowIgnoreMushrooms(_result.x, _result.y) && !GameLogic.IsAirLevel)
                {
                    MushroomBehavior.killMushroom(obj, false);
                }
            }
        }
    }
    
    public static GameObject CreateABugInstance(int i)
    {
        return null;
    }

    /// <summary>
    /// Parent for the instances made by InstantiateObjectInstanceInactive. It is created on first
    /// use, and again if Unity's null check reports it destroyed.
    /// </summary>
    private static GameObject _inactiveGameObjectGroupDummy = null;

    private static GameObject inactiveGameObjectGroupDummy
    {
        get
        {
            if(_inactiveGameObjectGroupDummy == null)
            {
                _inactiveGameObjectGroupDummy = new GameObject("DummyObjects");
            }

            return _inactiveGameObjectGroupDummy;
        }
    }

    /// <summary>
    /// Instantiates the prefab under the dummy parent; the copy stays active until initalLevelData
    /// deactivates the whole group. A null prefab only logs.
    /// </summary>
    public static void InstantiateObjectInstanceInactive(UnityEngine.Object _objPrefab)
    {
        if (_objPrefab == null)
        {
            DebugLogger.DEBUG_INFO("Not prefab defined!!!!*(S&^");
            return;
        }

        GameObject aboj = (GameObject)UnityEngine.Object.Instantiate(_objPrefab);
        aboj.transform.parent = inactiveGameObjectGroupDummy.transform;
    }

    /// <summary>
    /// Makes one instance of each weapon prefab held by the WeaponsManager on the main camera, all
    /// under the inactive group. Without that component nothing is made, and null prefab fields are
    /// only logged.
    /// </summary>
    public static void CreateWeaponObjectInstanceInactive()
    {
        WeaponsManager mgr = Camera.main.gameObject.GetComponent<WeaponsManager>() as WeaponsManager;
        if(mgr == null)
        {
            return;
        }

        InstantiateObjectInstanceInactive(mgr.mMiniMeTurret_Prefab);
        InstantiateObjectInstanceInactive(mgr.mSeedsAC_Prefab);
        InstantiateObjectInstanceInactive(mgr.mGMSunflower_Prefab);
        InstantiateObjectInstanceInactive(mgr.mGMSnapDragon_Prefab);
        InstantiateObjectInstanceInactive(mgr.mGMBramblePatch_Prefab);
        InstantiateObjectInstanceInactive(mgr.mSnowPlant_Prefab);
        InstantiateObjectInstanceInactive(mgr.mGnomeBeamTurret_Prefab);
        InstantiateObjectInstanceInactive(mgr.mClockNotWork_Prefab);
        InstantiateObjectInstanceInactive(mgr.mMaxiMe_Prefab);
        InstantiateObjectInstanceInactive(mgr.mMercuryFlyTrap_Prefab);

        InstantiateObjectInstanceInactive(mgr.mMushroomMan_Prefab);
        InstantiateObjectInstanceInactive(mgr.mWellOiledLoader_Prefab);
        InstantiateObjectInstanceInactive(mgr.mVolatilePowerSupply_Prefab);
        InstantiateObjectInstanceInactive(mgr.mBeamSplitter_Prefab);
        InstantiateObjectInstanceInactive(mgr.mRubberBullets_Prefab);
        InstantiateObjectInstanceInactive(mgr.mFireSpewer_Prefab);
        InstantiateObjectInstanceInactive(mgr.mGrenadeBomb_Prefab);
        InstantiateObjectInstanceInactive(mgr.mDDTAirstrike_Prefab);
        InstantiateObjectInstanceInactive(mgr.mPheonixStone_Prefab);
        InstantiateObjectInstanceInactive(mgr.mFireTosserGrenade_Prefab);
        InstantiateObjectInstanceInactive(mgr.mGrenadeRS_Prefab);
    }

    /// <summary>
    /// Maps an index of initalLevelData's insect flag array back to a bug type and instantiates its
    /// prefab into the inactive group. Index 0 is the centipede, and any i &gt; 0 is BUG_TYPE_START
    /// + i - 1, so 1 is BUG_TYPE_START, the spider. Types without a case make nothing, and neither
    /// does a main camera without GameLogic.
    /// </summary>
    public static void CreateBugInstanceInactive(int insectId)
    {
        GameLogic _gameLogic = Camera.main.gameObject.GetComponent<GameLogic>();
        if(_gameLogic == null)
        {
            return;
        }

        E_BUG_TYPE _eBugType = E_BUG_TYPE.BUG_CENTIPEDE;
        if (insectId > 0)
        {
            _eBugType = (E_BUG_TYPE)(insectId - 1 + (int)E_BUG_TYPE.BUG_TYPE_START);
        }

        switch (_eBugType)
        {
            case E_BUG_TYPE.BUG_CENTIPEDE:
                InstantiateObjectInstanceInactive(_gameLogic.CentipedePrefab);
                break;
            case E_BUG_TYPE.BUG_TYPE_START:
                InstantiateObjectInstanceInactive(_gameLogic.Spider);
                break;

            case E_BUG_TYPE.BUG_FLEA:
                InstantiateObjectInstanceInactive(_gameLogic.Flea);
                break;

            case E_BUG_TYPE.BUG_BEETLE:
                InstantiateObjectInstanceInactive(_gameLogic.Beetle);
                break;

            case E_BUG_TYPE.BUG_ASSASSIN_BUG:
                InstantiateObjectInstanceInactive(_gameLogic.AssissanBugPrefab);
                break;

            case E_BUG_TYPE.BUG_MOSQUITO:
                InstantiateObjectInstanceInactive(_gameLogic.Mosquito);
                break;

            case E_BUG_TYPE.BUG_BOTFLY:
                InstantiateObjectInstanceInactive(_gameLogic.Botfly);
                break;

            case E_BUG_TYPE.BUG_INCHWORM:
                InstantiateObjectInstanceInactive(_gameLogic.Inchworm);
                break;
 
            case E_BUG_TYPE.BUG_MOLECRICKET:
                InstantiateObjectInstanceInactive(_gameLogic.MoleCricket);
                break;

            case E_BUG_TYPE.BUG_EARWIG:
                InstantiateObjectInstanceInactive(_gameLogic.Earwig);
                break;

            case E_BUG_TYPE.BUG_BEE:
                InstantiateObjectInstanceInactive(_gameLogic.Bee);
                break;
            
            case E_BUG_TYPE.BUG_FLY:
                InstantiateObjectInstanceInactive(_gameLogic.Fly);
                break;

            case E_BUG_TYPE.BUG_DRAGONFLY:
                InstantiateObjectInstanceInactive(_gameLogic.DragonFly);
                break;

            case E_BUG_TYPE.BUG_LADYBUG:
                InstantiateObjectInstanceInactive(_gameLogic.LadyBug);
                break;

            case E_BUG_TYPE.BUG_BOTFLY_EGG:
                InstantiateObjectInstanceInactive((GameObject) Resources.Load("Prefabs/BotFlyEgg", typeof(GameObject)));
                break;
        
            case E_BUG_TYPE.BUG_BOTFLY_LARVA:
                InstantiateObjectInstanceInactive((GameObject)Resources.Load("Prefabs/larva.prefab", typeof(GameObject)));
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// Loads the level's binary file and applies it in one of two modes. With bRuntime false it
    /// places mushrooms and pre-creates inactive bug and weapon instances, then returns after the
    /// insect section. With bRuntime true it skips mushrooms and instead registers spawn strategies
    /// and fills EnvironmentInfo from the later sections. resetAll and initialWaypoint must have
    /// run first, so the cells exist and have positions.
    /// </summary>
    public static void initalLevelData(int levelId, int environmentId, bool bRuntime)
    {
        int _numberOfAreaSegmentsForEachMap = 0;

        EnvironmentInfo aeInfo = LevelMetaData.getEnvironment(levelId, environmentId);
        string mapPath = aeInfo.environmentMetaFilePath;

        GameLogic.sbRuntime = bRuntime;

        // Resources.Load returns null for a missing asset, so a wrong path fails here when bytes
        // is read.
        TextAsset binAsset = Resources.Load(aeInfo.environmentMetaFilePath, typeof(TextAsset)) as TextAsset;
        byte[] dataArray = binAsset.bytes;

        int offset = 0;
        int dataLength = dataArray.Length;

        // Tile records start right after the 16-byte header.
        int currentIndex = 16;

        // Header words are little-endian 16-bit, low byte first; for example, bytes 0x2C, 0x01
        // give 300. The first word is the whole file's length and must equal the asset's byte
        // count, or a plain Exception is thrown, so files over 65535 bytes cannot pass.
        int dataSize = dataArray[1] * 256 + dataArray[0];
        if (dataLength != dataSize) throw new Exception();

        // bugSpawnLen, spawnLen and nSmallGridCount size later sections, and nSpiders gives the
        // number of tile records; the remaining words are only logged or unused here.
        int dataCheck = dataArray[3] * 256 + dataArray[2];
        int LevelDataLen = dataArray[5] * 256 + dataArray[4];
        int bugSpawnLen = (dataArray[7] * 256 + dataArray[6]);
        int spawnLen = dataArray[9]*256 + dataArray[8];
        int smallGridLen = dataArray[11]*256 + dataArray[10];
        int nSmallGridCount = dataArray[13] * 256 + dataArray[12];
        int nSpiders = dataArray[15] * 256 + dataArray[14];

        DebugLogger.DEBUG_INFO(string.Format("FileSize: {0} - 0x{5:X}:0x{6:X}; DataSize: {1}; LevelData: {2}, InsectData: {3}, MISC Data: {4}", 
            dataSize, dataCheck, LevelDataLen, bugSpawnLen, spawnLen, dataArray[0], dataArray[1]));
        
        // Each tile record is 3 bytes, so 100 records, for example, end at 16 + 300 = 316.
        int readPos = 16 + nSpiders*3;
        int nWaveNum = 0;
        while (currentIndex < readPos)
        {
            int blockType = dataArray[currentIndex++];
            int row = dataArray[currentIndex++];
            int col = dataArray[currentIndex++];

            // File rows count the other way from grid rows: envRow = 51 - row, so file row 1 lands
            // on grid row 50 and file row 50 on grid row 1.
            int envRow = 50 - row + 1;
            int envCol = col;
            
            // Off-grid cells are silently dropped by checkBounds inside setBlockTileType and the
            // calls below.
            setBlockTileType(envCol, envRow, (E_TILE_TYPE) blockType);
            if (bRuntime)
            {
                // At runtime, whenever GetScreenWHRadio is not exactly 0.75, columns 6 and 26
                // become holes whatever the file says, and the switch below then handles those
                // cells as holes.
                if (PlatformUtility.Instance.GetScreenWHRadio() != 0.75f)
                {
                    if ((envCol == 6) || (envCol == 26))
                    {
                        setBlockTileType(envCol, envRow, E_TILE_TYPE.TILE_HOLE);
                        blockType = (int) E_TILE_TYPE.TILE_HOLE;
                    }
                }
            }
            switch ((E_TILE_TYPE) blockType)
            {
                        case E_TILE_TYPE.TILE_CENTIPEDE_SPAWNPOINT:
                            MoveControl.addSpawnPoint(envCol, envRow);
                            break;
                        // Water and mud both forbid growth around the cell through
                        // MushroomBehavior, and their tile types also fail the checks in
                        // isPlacableBlock and canMushroomGrowIgnoreMushrooms.
                        case E_TILE_TYPE.TILE_WATER:
                            MushroomBehavior.forbidMushroomGrowthInArea(envCol, envRow, 1, 1, 0);
                            break;

                        // Rock occupies its cell, so it blocks placement and reports an object, on
                        // top of failing the tile check.
                        case E_TILE_TYPE.TILE_SOLID_ROCK:
                            addObject(envCol, envRow, false);
                            break;

                        case E_TILE_TYPE.TILE_HOLE:
                            // Only pos is zeroed; the origin position is kept because
                            // bResetInitialValue is false. The cell then reads as off the
                            // playfield, which needs initialWaypoint to have run before this, or
                            // it would overwrite the zero.
                            setPos(new Vector3(), envCol, envRow, false);
                            break;

                        case E_TILE_TYPE.TILE_MUSHROOM:
                            // Mushrooms are dropped only in the non-runtime pass and only on a
                            // cell that holds none yet. A break inside the nested if leaves the
                            // switch, which skips the rest when dropMushroom returns null.
                            if (!bRuntime)
                            {
                                if (!hasMushroom(envCol, envRow))
                                {
                                    GameObject aMush = MushroomBehavior.dropMushroom(
                                       envCol, envRow, CommonData.GetQuaternionRotationFacingTowardsCamera());
                                    // nWaveNum counts drop attempts, including those that return
                                    // null, and is only logged.
                                    ++nWaveNum;
                                    if (aMush == null)
                                    {
                                        break;
                                    }
                                    DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO,
                                                                   aeInfo.environmentName + "(" + levelId + ", " + environmentId + ")");
                                    // Air levels are recognised by _AIR in the environment name,
                                    // and their mushrooms get updateMat called.
                                    if (aeInfo.environmentName.ToUpper().Contains("_AIR"))
                                    {
                                        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Is air level");
                                        MushroomBehavior aMusBehavior = aMush.GetComponent<MushroomBehavior>();
                                        aMusBehavior.updateMat();
                                    }
                                    else
                                    {
                                        DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "IsNot air level");
                                    }
                                }
                            }
                            break;

                        case E_TILE_TYPE.TILE_POISONED_MUSROOM:
                            if (!bRuntime)
                            {
                                if (!hasMushroom(envCol, envRow))
                                {
                                    GameObject aMush = MushroomBehavior.dropMushroom(envCol, envRow, CommonData.GetQuaternionRotationFacingTowardsCamera());
                                    ++nWaveNum;
                                    if (aMush == null)
                                    {
                                        break;
                                    }
                                    // The poison_ prefix is what UpdateObjectsMap checks for when
                                    // it later handles this mushroom.
                                    aMush.name = "poison_" + aMush.name;
                                    labelPoisonedMushroom(envCol, envRow, aMush);
                                }
                            }
                            break;

                        case E_TILE_TYPE.TILE_TOWER_MUSHROOM:

                            break;

                        case E_TILE_TYPE.TILE_GLOWING_MUSHROOM:
                            if (!bRuntime)
                            {
                                if (!hasMushroom(envCol, envRow))
                                {
                                    GameObject aMush =
                                        MushroomBehavior.dropMushroom(envCol, envRow, CommonData.GetQuaternionRotationFacingTowardsCamera());
                                    ++nWaveNum;
                                    if (aMush == null)
                                    {
                                        break;
                                    }

                                    aMush.name = "glowing_" + aMush.name; //just for identification purpose
                                    aMush.GetComponent<MushroomBehavior>().becomeGlowing(true);
                                }
                            }
                            break;

                        case E_TILE_TYPE.TILE_BROWN_CLOUDS:
                            break;

                        case E_TILE_TYPE.TILE_FLOWER_TOP:
                            break;
                        case E_TILE_TYPE.TILE_MUD:
                            MushroomBehavior.forbidMushroomGrowthInArea(envCol, envRow, 1, 1, 0);
                            break;
                        case E_TILE_TYPE.TILE_EMPTY:
                        default:
                            break;
            }
        }
       
        DebugLogger.DEBUG_INFO( "This map has " + nWaveNum + " mushrooms");

        // One flag per insect-array index used by CreateBugInstanceInactive. There is room for 15,
        // with index 0 for the centipede.
        bool[] _envListArray = new bool[15];
        for (int i = 1; i < _envListArray.Length; ++i)
        {
            _envListArray[i] = false;
        }
        // The centipede's instance is always pre-created, whatever the file's insect records say.
        _envListArray[0] = true;

        mCoinDropPercentage.Clear();//should be cleared if starting a new mission multiple times.

        // True whenever the tile loop ran to completion, since it advances exactly 3 bytes per
        // record from 16 up to readPos.
        if (currentIndex == readPos)
        {
            // Two-byte little-endian count of centipede spawn points, stored on EnvironmentInfo.
            aeInfo.iCountOfCentepedeSpawnPoint = dataArray[currentIndex ++]; //numberOFSpawnPoint
            aeInfo.iCountOfCentepedeSpawnPoint += dataArray[currentIndex ++] * 256;

            // The two count bytes are part of this section's span.
            readPos += 2 + bugSpawnLen;

            // Each insect record is 16 bytes: id, speed float, per-group count, group count, delay
            // float, per-wave count and reward float. The dataLength - 4 bound stops the loop near
            // the end of the file.
            while (currentIndex < readPos && currentIndex < dataLength - 4)
            {
                int insectId = dataArray[currentIndex ++];

                LBytesToFloat aBytes2Float = new LBytesToFloat();
                aBytes2Float.Byte0 = dataArray[currentIndex ++];
                aBytes2Float.Byte1 = dataArray[currentIndex ++];
                aBytes2Float.Byte2 = dataArray[currentIndex ++];
                aBytes2Float.Byte3 = dataArray[currentIndex ++];
                float fSpeed = aBytes2Float.floatValue;

                int numOfSpawnPerGroup = dataArray[currentIndex ++];
                int numOfSpawnGroups = dataArray[currentIndex ++];

                aBytes2Float.Byte0 = dataArray[currentIndex ++];
                aBytes2Float.Byte1 = dataArray[currentIndex ++];
                aBytes2Float.Byte2 = dataArray[currentIndex ++];
                aBytes2Float.Byte3 = dataArray[currentIndex ++];
                float fnextGroupDelayTime = aBytes2Float.floatValue;

                int nCountPerWave = dataArray[currentIndex ++];

                aBytes2Float.Byte0 = dataArray[currentIndex ++];
                aBytes2Float.Byte1 = dataArray[currentIndex ++];
                aBytes2Float.Byte2 = dataArray[currentIndex ++];
                aBytes2Float.Byte3 = dataArray[currentIndex ++];
                float fRewardPercentage = aBytes2Float.floatValue;
        
                DebugLogger.DEBUG_INFO( E_DEBUG_LEVEL.E_DEBUG_INFO, "Bug logic: " + insectId + ":" + numOfSpawnPerGroup + ":" + numOfSpawnGroups + ":" +
                                       numOfSpawnPerGroup + ":" + fSpeed + ":" + fnextGroupDelayTime + ":" + nCountPerWave + ":" + fRewardPercentage);
        
                // Recorded before the multiplier and test-level overrides below, so those never
                // change the coin drop table. Dictionary.Add throws if the file lists the same
                // insect id twice in one load.
                mCoinDropPercentage.Add(insectId, (int) (fRewardPercentage*100.0f));

                // Example with a multiplier of 0.5: a per-group count of 3 becomes floor(1.5) = 1,
                // and a group count of 1 becomes floor(0.5) = 0, which is raised back to 1. A
                // speed of 2 becomes 4, and zero counts stay zero.
                if (BugNumberMultiplier < 1.0f)
                {
                    if (numOfSpawnPerGroup > 0)
                    {
                        numOfSpawnPerGroup = Mathf.FloorToInt(numOfSpawnPerGroup * BugNumberMultiplier);
                        if (numOfSpawnPerGroup <= 0)
                        {
                            numOfSpawnPerGroup = 1;
                        }
                    }

                    if (numOfSpawnGroups > 0)
                    {
                        numOfSpawnGroups = Mathf.FloorToInt(numOfSpawnGroups*BugNumberMultiplier);
                        if (numOfSpawnGroups <= 0)
                        {
                            numOfSpawnGroups = 1;
                        }
                    }

                    if (fSpeed > 0.0f)
                    {
                        fSpeed /= BugNumberMultiplier;
                    }
                }

                // Test levels replace every value with fixed ones after scaling, so the multiplier
                // has no effect there.
                if (CommonData.IsTestLevel)
                {
                    numOfSpawnPerGroup = 2; //set all enemies spawn everywhere always ( for testing )

                    numOfSpawnGroups = 2;
                    fSpeed = 1.0f;
                    fnextGroupDelayTime = 0.0f;
                    nCountPerWave = 1;
                    fRewardPercentage = 0.1f;
                }

                // The non-runtime pass only notes which insects need a pre-made instance.
                if (!bRuntime)
                {
                    switch ((E_BUG_TYPE)insectId)
                    {
                        case E_BUG_TYPE.BUG_CENTIPEDE:
                        case E_BUG_TYPE.BUG_BOTFLY_EGG:
                            break;
                        default:
                            // The index is insectId - BUG_TYPE_START + 1, the inverse of the
                            // mapping in CreateBugInstanceInactive; for example, BUG_TYPE_START +
                            // 2 goes to index 3, which maps back to BUG_TYPE_START + 2.
                            _envListArray[insectId - (int)E_BUG_TYPE.BUG_TYPE_START + 1] = numOfSpawnPerGroup > 0;
                            break;
                    }
                }
                else
                {
                    // In the runtime pass, most insects get a spawn strategy only when their
                    // per-group count is positive.
                    switch ((E_BUG_TYPE) insectId)
                    {
                        case E_BUG_TYPE.BUG_TYPE_START: //Spider
                            if (numOfSpawnPerGroup > 0)
                            {
                                GameLogic.sGameLogic.AddingNewStrategy(new SpiderSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage ));
                            }
                            break;
                        // Fleas and mole crickets are gated by level type instead of by count, so
                        // their strategies are added even with a zero per-group count.
                        case E_BUG_TYPE.BUG_FLEA:
                            if (!GameLogic.IsUndergroundLevel && !GameLogic.IsAirLevel)
                            {
                                GameLogic.sGameLogic.AddingNewStrategy(new FleaSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                            }
                            break;

                        case E_BUG_TYPE.BUG_BEETLE:
                            if (numOfSpawnPerGroup > 0)
                            {
                                GameLogic.sGameLogic.AddingNewStrategy(new BeetleSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                            }
                            break;

                        case E_BUG_TYPE.BUG_ASSASSIN_BUG:
                                // Assassin bugs, inchworms and earwigs add their per-group counts
                                // to the total that is later passed to setMaxPoisoningBus.
                                _numberOfAreaSegmentsForEachMap += numOfSpawnPerGroup;
                                if (numOfSpawnPerGroup > 0)
                                {
                                    GameLogic.sGameLogic.AddingNewStrategy(new AssassinBugSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_MOSQUITO:
                                if (numOfSpawnPerGroup > 0)
                                {
                                GameLogic.sGameLogic.AddingNewStrategy(new MosquitoSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_BOTFLY:
                                if (numOfSpawnPerGroup > 0)
                                {
                                GameLogic.sGameLogic.AddingNewStrategy(new BotflySpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_BOTFLY_LARVA:
                            if (numOfSpawnPerGroup > 0)
                            {
                                GameLogic.sGameLogic.AddingNewStrategy(new BotflyLarvaSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                            }
                            break;

                        case E_BUG_TYPE.BUG_INCHWORM:
                            _numberOfAreaSegmentsForEachMap += numOfSpawnPerGroup;
                                if (numOfSpawnPerGroup > 0)
                                {
                                    GameLogic.sGameLogic.AddingNewStrategy(new InchwormSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_MOLECRICKET:
                            if (GameLogic.IsUndergroundLevel)
                            {
                                GameLogic.sGameLogic.AddingNewStrategy(new MoleCricketSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                            }
                            break;

                        case E_BUG_TYPE.BUG_BEE:
                                if (numOfSpawnPerGroup > 0)
                                {
                                   GameLogic.sGameLogic.AddingNewStrategy(new BeeSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_FLY:
                                if (numOfSpawnPerGroup > 0)
                                {
                                    GameLogic.sGameLogic.AddingNewStrategy(new FlySpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_EARWIG:
                            _numberOfAreaSegmentsForEachMap += numOfSpawnPerGroup;
                                if (numOfSpawnPerGroup > 0)
                                {
                                    GameLogic.sGameLogic.AddingNewStrategy(new EarwigSpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        case E_BUG_TYPE.BUG_DRAGONFLY:
                                if (numOfSpawnPerGroup > 0)
                                {
                                    GameLogic.sGameLogic.AddingNewStrategy(new DragonFlySpawnStrategy(numOfSpawnPerGroup, numOfSpawnGroups, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage));
                                }
                            break;

                        // Centipede and botfly egg records are kept as statistics rather than
                        // strategies. The constructor receives the group count before the
                        // per-group count, the reverse of the strategy constructors.
                        case E_BUG_TYPE.BUG_CENTIPEDE:
                            mCentipedeSpawningData = new InsectSpawningStatistics((int)E_BUG_TYPE.BUG_CENTIPEDE, 
                                numOfSpawnGroups, numOfSpawnPerGroup, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage);
                            break;
                        case E_BUG_TYPE.BUG_BOTFLY_EGG:
                            mBotflyEggSpawningData = new InsectSpawningStatistics((int)E_BUG_TYPE.BUG_BOTFLY_EGG,
                                numOfSpawnGroups, numOfSpawnPerGroup, fSpeed, fnextGroupDelayTime, nCountPerWave, fRewardPercentage);
                            break;
                        default:
                            break;
                    }
                }

            }
            


            // The non-runtime pass ends here. It creates the flagged bug instances and the weapon
            // instances, deactivates their shared parent and returns, never reaching the later
            // sections or setMaxPoisoningBus.
            if (!bRuntime)
            {
                for (int i = 0; i < _envListArray.Length; i++)
                {
                    if (_envListArray[i])
                    {
                        CreateBugInstanceInactive(i);
                    }
                }

                CreateWeaponObjectInstanceInactive();

                // Deactivating the parent hides every instance made under it in one call.
                inactiveGameObjectGroupDummy.SetActiveRecursively(false);

                return;
            }
      

            if (currentIndex == readPos)
            {
                // Up to three 13-byte centipede spawn records follow: segment count, x, flipped y,
                // 16-bit delay, initial speed float and speed increment float.
                readPos += spawnLen;
                for (int i = 0; (i < 3) && (currentIndex < readPos) && (currentIndex < dataLength - 3); i++)
                {
                    aeInfo.centipedeSpawnPoint[i].iSegments = dataArray[currentIndex ++];

                    if (BugNumberMultiplier < 1.0f)
                    {
                        // Segment counts round up, so 7 at 0.5 gives 4 and a positive count never
                        // drops to zero.
                        aeInfo.centipedeSpawnPoint[i].iSegments = Mathf.CeilToInt(aeInfo.centipedeSpawnPoint[i].iSegments * Environment.BugNumberMultiplier);
                    }

                    if (CommonData.IsTestLevel)
                    {
                        aeInfo.centipedeSpawnPoint[i].iSegments = 15;
                    }

                    aeInfo.centipedeSpawnPoint[i].iSpawnPoint.x = dataArray[currentIndex ++];
                    aeInfo.centipedeSpawnPoint[i].iSpawnPoint.y = 50 - dataArray[currentIndex ++] + 1; //bottom left is (1, 1)

                    aeInfo.centipedeSpawnPoint[i].iDelayInMilliseconds = dataArray[currentIndex ++];
                    aeInfo.centipedeSpawnPoint[i].iDelayInMilliseconds += dataArray[currentIndex ++]*256;

                    
                    LBytesToFloat aBytes2Float = new LBytesToFloat();
                    aBytes2Float.Byte0 = dataArray[currentIndex ++];
                    aBytes2Float.Byte1 = dataArray[currentIndex ++];
                    aBytes2Float.Byte2 = dataArray[currentIndex ++];
                    aBytes2Float.Byte3 = dataArray[currentIndex ++];

                    // The level-wide speed, increment and CentipedeStart are overwritten by each
                    // record, so the last one read wins.
                    aeInfo.centipedeSpawnPoint[i].fInitialSpeed = aBytes2Float.floatValue;
                    aeInfo.centipedeInitialSpeed = aBytes2Float.floatValue;
                    aBytes2Float.Byte0 = dataArray[currentIndex ++];
                    aBytes2Float.Byte1 = dataArray[currentIndex ++];
                    aBytes2Float.Byte2 = dataArray[currentIndex ++];
                    aBytes2Float.Byte3 = dataArray[currentIndex ++];

                    aeInfo.centipedeSpawnPoint[i].fSpeedIncrementalBetweenWaves = aBytes2Float.floatValue;
                    aeInfo.centipedeSpeedIncrement = aBytes2Float.floatValue;
                    // Written as x_y; for example, x 12 with file row 1 gives 12_50.
                    aeInfo.CentipedeStart = aeInfo.centipedeSpawnPoint[i].iSpawnPoint.x + "_" + aeInfo.centipedeSpawnPoint[i].iSpawnPoint.y;
                }

                DebugLogger.DEBUG_INFO(E_DEBUG_LEVEL.E_DEBUG_INFO, "Last section: " + currentIndex + "/" + readPos);
                if (currentIndex == readPos)
                {
                    // The settings block is 36 bytes: waves and lives as 16-bit values, a growth
                    // percentage float, five 32-bit star scores, a 32-bit quick-level time and an
                    // insect speed multiplier float.
                    readPos += 36;
                    aeInfo.iNumberOfWaves = dataArray[currentIndex ++];
                    aeInfo.iNumberOfWaves += dataArray[currentIndex ++] * 256;

                    aeInfo.iNumberOfPlayerLives = dataArray[currentIndex ++];
                    aeInfo.iNumberOfPlayerLives += dataArray[currentIndex ++] * 256;

                    LBytesToFloat aBytes2Float = new LBytesToFloat();
                    aBytes2Float.Byte0 = dataArray[currentIndex ++];
                    aBytes2Float.Byte1 = dataArray[currentIndex ++];
                    aBytes2Float.Byte2 = dataArray[currentIndex ++];
                    aBytes2Float.Byte3 = dataArray[currentIndex ++];
                    // Stored as a percentage in the file and as a fraction here, so 25 becomes
                    // 0.25.
                    aeInfo.fMushroomGrowthPercentage = aBytes2Float.floatValue / 100f;

                    LBytesToLongInt aBytes2LongInt = new LBytesToLongInt();
                    //0
                    aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                    aeInfo.aStarRequiringScore[0] = aBytes2LongInt.intValue;

                    //1
                    aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                    aeInfo.aStarRequiringScore[1] = aBytes2LongInt.intValue;

                    //2
                    aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                    aeInfo.aStarRequiringScore[2] = aBytes2LongInt.intValue;

                    //3
                    aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                    aeInfo.aStarRequiringScore[3] = aBytes2LongInt.intValue;

                    //4
                    aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                    aeInfo.aStarRequiringScore[4] = aBytes2LongInt.intValue;                    
                    
                    aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                    aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                    aeInfo.iQuickLevelTime = aBytes2LongInt.intValue; //Long Intger

                    aBytes2Float.Byte0 = dataArray[currentIndex ++];
                    aBytes2Float.Byte1 = dataArray[currentIndex ++];
                    aBytes2Float.Byte2 = dataArray[currentIndex ++];
                    aBytes2Float.Byte3 = dataArray[currentIndex ++];
                    aeInfo.fInsectSpeedMultiplier = aBytes2Float.floatValue;

                    // The wave completion score depends only on the wave count: 4 waves give 4500,
                    // 5 give 5500 and any other count gives 3500.
                    switch (aeInfo.iNumberOfWaves)
                    {
                        case 4:
                            {
                                aeInfo.iEnvironmentWaveCompleteScore = 4500;
                                break;
                            }

                        case 5:
                            {
                                aeInfo.iEnvironmentWaveCompleteScore = 5500;
                                break;
                            }

                        default:
                            {
                                aeInfo.iEnvironmentWaveCompleteScore = 3500;
                                break;
                            }
                    }
                    // Saved under GameLogic's current level and environment, not under the levelId
                    // and environmentId passed in.
                    AutoSaveManager.Instance.setLevelWaves(GameLogic.CurrentLevel, GameLogic.CurrentEnvironment, aeInfo.iNumberOfWaves);                    
                }

                DebugLogger.DEBUG_INFO( "Lady bug section: " + currentIndex + "/" + readPos);

                if (currentIndex == readPos)
                {   
                    // Two bytes before the ladybug records are skipped, and the section runs
                    // nSmallGridCount + 2 bytes from there.
                    currentIndex += 2;
                    readPos += nSmallGridCount + 2; //unit data + section data

                    // Up to six 9-byte records: 16-bit spawn time, one-byte style, 32-bit reward
                    // count and 16-bit reward type.
                    for (int i = 0; i < 6 && currentIndex < readPos; ++i)
                    {
                        aeInfo.aLadybugSpawnData[i].mSpawnTime = dataArray[currentIndex ++];
                        aeInfo.aLadybugSpawnData[i].mSpawnTime += dataArray[currentIndex ++]*256;

                        aeInfo.aLadybugSpawnData[i].mSpawnStyle = dataArray[currentIndex ++];

                        LBytesToLongInt aBytes2LongInt = new LBytesToLongInt();
                        aBytes2LongInt.Byte0 = dataArray[currentIndex ++];
                        aBytes2LongInt.Byte1 = dataArray[currentIndex ++];
                        aBytes2LongInt.Byte2 = dataArray[currentIndex ++];
                        aBytes2LongInt.Byte3 = dataArray[currentIndex ++];
                        aeInfo.aLadybugSpawnData[i].mRewardCount = aBytes2LongInt.intValue;

                        aeInfo.aLadybugSpawnData[i].mRewardType = dataArray[currentIndex ++];
                        aeInfo.aLadybugSpawnData[i].mRewardType += dataArray[currentIndex ++]*256;

                        DebugLogger.DEBUG_INFO("READING Ladybug Data Time: " + aeInfo.aLadybugSpawnData[i].mSpawnTime + " Type: " + aeInfo.aLadybugSpawnData[i].mRewardType);

                    }
                }

                // Added whenever ladybugs are enabled, even if the section above was not read,
                // using whatever aLadybugSpawnData already holds.
                if (CommonData.sbLadybugEnabled)
                {
                    LadyBugSpawnStrategy aLadybugStr = new LadyBugSpawnStrategy(aeInfo.aLadybugSpawnData);
                    GameLogic.sGameLogic.AddingNewStrategy(aLadybugStr);
                }
            }
        }

        // The non-runtime pass returns before this line whenever the insect section was read, and
        // only the runtime pass adds to the sum.
        MushroomBehavior.setMaxPoisoningBus(_numberOfAreaSegmentsForEachMap);
        
    }

    /// <summary>
    /// Reverses the order of the four overlaid bytes in place, swapping 0 with 3 and 1 with 2,
    /// which turns a little-endian float into big-endian and back.
    /// </summary>
    private static void Little2Big(ref LBytesToFloat l)
    {
        byte tmp = l.Byte0;
        l.Byte0 = l.Byte3;
        l.Byte3 = tmp;

        tmp = l.Byte1;
        l.Byte1 = l.Byte2;
        l.Byte2 = tmp;
    }

		/// <summary>
		/// Assigns world positions to a 30 by 50 block of cells, x 1..30 and y 1..50, on a diagonal
		/// lattice in the XZ plane at height 0.6. A step of +1 in y moves (+0.15, 0, +0.15) and +1
		/// in x moves (+0.15, 0, -0.15), so neighbours lie about 0.2121 apart, the marker size.
		/// Cells outside that block keep their old position, zero after resetAll.
		/// </summary>
		public static void initialWaypoint(){
			const int countX = 50;
			const int countY = 30;
			const float initY = 0.6f;
			
			Vector3 vec = new Vector3(0f,initY,0f);

			// With halfBlkSize at 0.15 the two shifts are (-2.25, 0, 2.25) and (-6.1875, 0,
			// -6.1875), which puts cell (1, 1) at (-8.4375, 0.6, -3.9375).
			vec += new Vector3( halfBlkSize* (-countY*0.5f),0f, halfBlkSize* countY*0.5f );
			vec+= new Vector3(halfBlkSize* (-countX *0.825f),0f,halfBlkSize* -countX *0.825f);

            for (int k = 0; k < countX; k++)
            {
                Vector3 v = vec + new Vector3(halfBlkSize * k, 0f, halfBlkSize * k);
				// setPos with its default flag also records each position as the cell's origin.
				setPos(v, 1, k+1 );

                for (int i = 1; i < countY; i++)
                {
                    // For example, k = 0 and i = 1 put cell (2, 1) at (-8.2875, 0.6, -4.0875).
                    Vector3 v1 = v + new Vector3( halfBlkSize * i, 0, -halfBlkSize * i );
                    setPos(v1, i+1, k+1  );
                }

            }

            // blkOrig is the position just given to cell (1, 1).
            blkOrig = vec;
        }

    /// <summary>
    /// Reads only the settings block of the level file. It stores the wave count, lives, growth
    /// fraction and star scores on EnvironmentInfo and saves the wave count, without touching the
    /// grid. It checks the same file-length word as initalLevelData and throws on a mismatch.
    /// </summary>
    public static void setTotalWaves(int levelId, int environmentId)
    {
        EnvironmentInfo aeInfo = LevelMetaData.getEnvironment(levelId, environmentId);
        string mapPath = aeInfo.environmentMetaFilePath;

        TextAsset binAsset = Resources.Load(aeInfo.environmentMetaFilePath, typeof(TextAsset)) as TextAsset;
        byte[] dataArray = binAsset.bytes;

        int offset = 0;
        int dataLength = dataArray.Length;

        int currentIndex = 0;

        int dataSize = dataArray[1] * 256 + dataArray[0];
        if (dataLength != dataSize) throw new Exception();

        int dataCheck = dataArray[3] * 256 + dataArray[2];
        int LevelDataLen = dataArray[5] * 256 + dataArray[4];
        int bugSpawnLen = (dataArray[7] * 256 + dataArray[6]);
        int spawnLen = dataArray[9] * 256 + dataArray[8];
        int smallGridLen = dataArray[11] * 256 + dataArray[10];

        // Jumps over the header and the three sections sized by the header's level data, bug spawn
        // and spawn lengths, straight to the settings block.
        currentIndex = 16 +  LevelDataLen + bugSpawnLen + spawnLen;
        aeInfo.iNumberOfWaves = dataArray[currentIndex ++];
        aeInfo.iNumberOfWaves += dataArray[currentIndex ++] * 256;

        aeInfo.iNumberOfPlayerLives = dataArray[currentIndex ++];
        aeInfo.iNumberOfPlayerLives += dataArray[currentIndex ++] * 256;

        LBytesToFloat aBytes2Float = new LBytesToFloat();        
        aBytes2Float.Byte0 = dataArray[currentIndex ++];
        aBytes2Float.Byte1 = dataArray[currentIndex ++];
        aBytes2Float.Byte2 = dataArray[currentIndex ++];
        aBytes2Float.Byte3 = dataArray[currentIndex ++];
        aeInfo.fMushroomGrowthPercentage = aBytes2Float.floatValue / 100f;

        // Star scores are 32-bit little-endian ints, as initalLevelData reads them.
        aeInfo.aStarRequiringScore[0] = dataArray[currentIndex ++];
        // For example, bytes 0x10, 0x27, 0x00, 0x00 give 16 + 39 * 256 = 10000.
        aeInfo.aStarRequiringScore[0] += dataArray[currentIndex ++] * 256;
        aeInfo.aStarRequiringScore[0] += dataArray[currentIndex ++] * 65536;
        aeInfo.aStarRequiringScore[0] += dataArray[currentIndex ++] * 16777216;

        aeInfo.aStarRequiringScore[1] = dataArray[currentIndex ++];
        aeInfo.aStarRequiringScore[1] += dataArray[currentIndex ++] * 256;
        aeInfo.aStarRequiringScore[1] += dataArray[currentIndex ++] * 65536;
        aeInfo.aStarRequiringScore[1] += dataArray[currentIndex ++] * 16777216;

        aeInfo.aStarRequiringScore[2] = dataArray[currentIndex ++];
        aeInfo.aStarRequiringScore[2] += dataArray[currentIndex ++] * 256;
        aeInfo.aStarRequiringScore[2] += dataArray[currentIndex ++] * 65536;
        aeInfo.aStarRequiringScore[2] += dataArray[currentIndex ++] * 16777216;

        aeInfo.aStarRequiringScore[3] = dataArray[currentIndex ++];
        aeInfo.aStarRequiringScore[3] += dataArray[currentIndex ++] * 256;
        aeInfo.aStarRequiringScore[3] += dataArray[currentIndex ++] * 65536;
        aeInfo.aStarRequiringScore[3] += dataArray[currentIndex ++] * 16777216;

        aeInfo.aStarRequiringScore[4] = dataArray[currentIndex ++];
        aeInfo.aStarRequiringScore[4] += dataArray[currentIndex ++] * 256;
        aeInfo.aStarRequiringScore[4] += dataArray[currentIndex ++] * 65536;
        aeInfo.aStarRequiringScore[4] += dataArray[currentIndex ++] * 16777216;

        // Unlike initalLevelData, this saves under the levelId and environmentId passed in; the
        // quick-level time and insect speed multiplier that follow are not read.
        AutoSaveManager.Instance.setLevelWaves(levelId, environmentId, aeInfo.iNumberOfWaves);       
    }

    /// <summary>
    /// Sets a cell's current position, and by default its origin too; off-grid cells are ignored.
    /// </summary>
    public static void setPos(Vector3 vec, int x, int y, bool bResetInitialValue = true)
    {
        if (!checkBounds(x, y))
        {
            return;
        }
        // Hole tiles pass false, so only the current position goes to zero while the origin keeps
        // the lattice position.
        if(bResetInitialValue)
        {
          blocksPos[x,y].v3OriginPos.x = vec.x;
          blocksPos[x,y].v3OriginPos.y = vec.y;
          blocksPos[x,y].v3OriginPos.z = vec.z;
        }
        blocksPos[x,y].pos.x = vec.x;
        blocksPos[x,y].pos.y = vec.y;
        blocksPos[x,y].pos.z = vec.z;
    }
}
