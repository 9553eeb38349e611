using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

/**
* This class holds the type of environment object plus the point in the grid where it resides.
*/
public class EnvironmentBlock
{
    public Vector3 pos;
    public int mushroomCount;
    public int posisoned_mushroom;
    public GameObject[] mushroom;
    public bool occupied;
    /// <summary>
    /// Last move directions recorded for this cell when bugs passed it going up or down.
    /// </summary>
    public BehaviorStructs.MoveDir lastDirUp;
    public BehaviorStructs.MoveDir lastDirDown;
    public E_TILE_TYPE meTileType; // for support environment modifications, this value intended to represent the typed of tile that was stored.  
    //E_TILE_TYPE is an enum contained in CommonData.cs
    public GameObject mGridCellMarkerGameObject;

    // holds visual objects in the tile.  (currently for debug usage only)
    public List<GameObject> destroyableObjects;
    public Vector3 v3OriginPos;

    /// <summary>
    /// Marks a cell whose block can be destroyed; it is false unless set.
    /// </summary>
    public bool mDestructableBlock = false;
    public int nSpiderWeb;
}
