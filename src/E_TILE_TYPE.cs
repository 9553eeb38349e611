/// <summary>
/// Tile kind codes fall in three separate ranges: 1 to 8, then 21 to 24 for mushrooms, and 254 for
/// an empty tile; no member is zero, so a default value names no tile.
/// </summary>
public enum E_TILE_TYPE
{
    TILE_HOLE                   = 1,
    TILE_WATER                  = 2,
    TILE_MUD                    = 3,
    TILE_SOLID_ROCK             = 4,
    TILE_BROWN_CLOUDS           = 5,
    TILE_FLOWER_TOP             = 6,
    TILE_CENTIPEDE_SPAWNPOINT   = 7,
    TILE_TEMP2                  = 8, 

    TILE_MUSHROOM               = 21,
    TILE_TOWER_MUSHROOM         = 22,
    TILE_GLOWING_MUSHROOM       = 23,
    TILE_POISONED_MUSROOM       = 24,
    TILE_EMPTY                  = 254
}
