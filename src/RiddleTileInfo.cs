/*
 * Plain data holders for riddle cells; a RiddleTileInfo can reference one RiddleAvaInfo.
 */
using UnityEngine;
using TMPro;
using BrameTo;

public class RiddleTileInfo
{
    public char character;
    public int tileIndex;
    public RiddleAvaInfo linkedAvaInfo;
    public Transform trans;
}

public class RiddleAvaInfo
{
    public char character;
    public Vector2Int logicPos;
    public Transform trans;
}
