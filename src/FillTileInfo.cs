/*
 * Plain data for one grid cell that may need filling and can link to an available tile.
 */
using UnityEngine;

/// <summary>
/// 填字游戏的一个空格信息，包含位置
/// </summary>
public class FillTileInfo
{
    public Vector2Int logicPos;

    public Transform trans;

    public char character;

    public bool isNeedFill = false;

    public int idiomIndex;

    public AvailableTileInfo linkedAvailableTile;    //链接到的可用字块

    public void Init()
    {
        // Replaces any existing link with a fresh, empty tile object.
        linkedAvailableTile = new AvailableTileInfo();
    }
}
