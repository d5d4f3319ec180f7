/*
 * Plain data holder pairing a tile's grid position, transform and character.
 */
using UnityEngine;

/// <summary>
/// 一个可用字块信息，包含位置
/// </summary>
public class AvailableTileInfo
{
    public Vector2Int logicPos;

    public Transform trans;

    public char character;
}
