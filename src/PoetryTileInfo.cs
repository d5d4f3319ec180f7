/*
 * Plain data for a poetry board tile: its character, grid position and transform, plus a linked
 * available-tile record that Init replaces with a fresh one.
 */
using UnityEngine;

public class PoetryTileInfo
{
    public char character;
    public bool isFillArea;
    public Vector2Int logicPos;
    public Transform trans;
    public PoetryAvailableTileInfo linkedAvailableTile;

    public void Init()
    {
        linkedAvailableTile = new PoetryAvailableTileInfo();
    }
}

public class PoetryAvailableTileInfo
{
    public Vector2Int logicPos;
    public char character;
    public Transform trans;
}
