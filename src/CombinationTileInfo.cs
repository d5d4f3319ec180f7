/*
 * Plain data record tying a tile's index and character to its grid position and transform.
 */
using UnityEngine;

public class CombinationTileInfo
{
    public int tileIndex;
    public char character;
    public Vector2Int logicPos;
    public Transform trans;
}
