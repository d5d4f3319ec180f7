/*
 * Runs a board puzzle in which the characters of a level's idioms sit on an 8x8 grid, and the
 * player drags across a straight run of adjacent tiles to clear a run that spells a remaining
 * idiom. Level data is loaded from JSON, and one position layout for the idiom count is chosen at
 * random. SetAllList ties each layout number to the next character of the idiom list. After each
 * clear, tiles fall, column gaps close, and the tile parent slides to centre the occupied columns.
 * A star multiplier rises with each match and decays on a timed bar. SetParent and
 * SetStarObjsTrans must run before any build, because layout, text and star display read those
 * transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using BrameTo;
using BrameToUtil;
using TMPro;
public class CombinationGameViewController : Singleton<CombinationGameViewController>
{
    /// <summary>
    /// Every tile still on the board. SetAllList sorts it by tileIndex, so list order follows
    /// character order across the idiom list, and ReplaceAllTilesPos relies on that order. Matched
    /// tiles are removed, so an empty list means the level is finished.
    /// </summary>
    private List<CombinationTileInfo> AllTiles;
    //按字顺记录所有Tile
    private List<List<CombinationTileInfo>> IdiomTiles;
    //每组成语仍在存在的有的Tile
    private List<CombinationTileInfo> SelectedTiles;
    //被选择的Tiles，有序
    private CombinationTileInfo HintTile;
    //提示按钮需要显示的Tile
    private List<MatchObj> MatchObjList;
    //成语匹配物MatchObj的List

    private List<string> mIdiomList;
    //列表，存储当前关卡的成语列表
    private List<int> mIdiomPosList;
    //整型列表，由CombinationGameLevel以下的Positions的部分列表随机抽取而得
    private Transform TilesTrans;
    /// <summary>
    /// Also parents the flying character objects made by ShowTextFlyToMatchObj.
    /// </summary>
    private Transform MatchedIdiomTrans;
    //成语匹配物MatchedObj的父物体

    private Vector3 OriginTileTransLocalPos;
    //父物体初始坐标，是各关卡方块父物体的初始坐标

    private static float dropTime = 1f;
    /// <summary>
    /// Horizontal shift, in cell widths, that AdjustTilesPos has already applied to TilesTrans.
    /// TileTransPosToOrigin zeroes it together with the position.
    /// </summary>
    private float curOffset = 0f;

    /// <summary>
    /// Replaced on each LoadDataFromJson. The Refresh button reads its layouts again later in the
    /// level.
    /// </summary>
    private CombinationGameLevelConfig LevelConfig;
    //记录关卡数据
    public Action<float> SetProgressBar;

    /// <summary>
    /// Stars earned in the current level. A no-match keeps this count; only ResetProgressAndStar
    /// zeroes it.
    /// </summary>
    private int mCurrentLevelStarCount = 0;
    //默认星星数
    private int mCurrentLevelStarRewardTimes;
    //星星奖励倍增的倍数
    private Transform mStarImage;
    private Transform mStarText;
    private Transform mStarRewardTimesText;
    //星星显示相关物体
    private float progressAmount;
    /// <summary>
    /// Seconds spent in the current multiplier window. RefreshProgressBar adds Time.deltaTime to it
    /// only while unpaused and while the multiplier is above 1.
    /// </summary>
    private float passedTime;

    private int lastFinishLevel;
    //记录最近完成的关卡
    private bool isPause = false;

    /// <summary>
    /// NextLevel wraps back to level 1 once the stored level passes this value.
    /// </summary>
    public int MaxLevelIndex
    {
        get
        {
            return 100;
        }
    }

    public int LastFinishLevel
    {
        get { return lastFinishLevel; }
    }
    //初始化
    public void InitController()
    {
        // Every list is created here, and level 1 is loaded so that LevelConfig is valid before
        // the first build. HintTile starts as a new info that is not in AllTiles.
        AllTiles = new List<CombinationTileInfo>();
        IdiomTiles = new List<List<CombinationTileInfo>>();
        SelectedTiles = new List<CombinationTileInfo>();
        mIdiomList = new List<string>();
        mIdiomPosList = new List<int>();
        MatchObjList = new List<MatchObj>();
        LevelConfig = new CombinationGameLevelConfig();
        HintTile = new CombinationTileInfo();

        LoadDataFromJson(1);
    }
    /// <summary>
    /// Stores the board's starting local position so that each new level can restore it before
    /// centring again.
    /// </summary>
    public void SetParent(Transform tilesTrans,Transform matchedIdiomTrans)
    {
        TilesTrans = tilesTrans;
        MatchedIdiomTrans = matchedIdiomTrans;
        OriginTileTransLocalPos = TilesTrans.localPosition;
    }

    /// <summary>
    /// Level 7 reads "Level_7". The idiom list must be filled before the positions, because
    /// SetIdiomPosList indexes layouts by the idiom count.
    /// </summary>
    public void LoadDataFromJson(int level)
    {
        string filename = "Level_" + level;
        LevelConfig = CombinationGameLevelConfig.LoadFromJson(filename);
        SetIdiomList();
        SetIdiomPosList();
    }

    private void SetIdiomList()
    {
        mIdiomList.Clear();
        foreach(string idiom in LevelConfig.Level.Idioms.Idioms)
        {
            mIdiomList.Add(idiom);
        }
    }

    /// <summary>
    /// Picks one of the layouts stored for this idiom count at random and copies it into
    /// mIdiomPosList. The config list itself is not changed.
    /// </summary>
    private void SetIdiomPosList()
    {
        mIdiomPosList.Clear();
        List<List<int>> idiomPosList = GetIdiomPosList();
        int randomIndex = UnityEngine.Random.Range(0, idiomPosList.Count);
        foreach (int pos in idiomPosList[randomIndex])
        {
            mIdiomPosList.Add(pos);
        }
    }

    private List<List<int>> GetIdiomPosList()
    {
        List<List<List<int>>> allIdiomPosList = LevelConfig.Level.Positions.IdiomPositions;
        int idiomCount = mIdiomList.Count;

        // Layouts are grouped by idiom count minus one, so a level with 3 idioms uses the group at
        // index 2.
        return allIdiomPosList[idiomCount - 1];
    }

    /// <summary>
    /// Each layout entry is one grid cell in reading order. A nonzero value n puts the n-th
    /// character, counted from 1 across all idioms, in that cell; zero leaves the cell empty.
    /// </summary>
    private void SetAllList()
    {
        AllTiles.Clear();
        IdiomTiles.Clear();

        for (int i = 0; i < mIdiomPosList.Count; i++)
        {
            if (mIdiomPosList[i] != 0)
            {
                AllTiles.Add(new CombinationTileInfo
                {
                    tileIndex = mIdiomPosList[i],
                    logicPos = GetLogicPosByIndex(i)
                });
            }
        }
        // Sorting by the layout number lets list order match the order of characters in the
        // idioms.
        AllTiles.Sort((a, b) => a.tileIndex.CompareTo(b.tileIndex));

        // Numbering starts at 1 to match the layout. With two four-character idioms, the first
        // character of the second idiom goes to the tile numbered 5.
        int idx = 1;
        foreach (string str in mIdiomList)
        {
            char[] idiomCharArr = str.ToCharArray();
            List<CombinationTileInfo> thisIdiomTileList = new List<CombinationTileInfo>();

            foreach (char chara in idiomCharArr)
            {
                // The layout must contain every number up to the total character count so that
                // Find returns a tile for each character.
                CombinationTileInfo tileInfo = AllTiles.Find(c => c.tileIndex == idx);
                tileInfo.character = chara;
                thisIdiomTileList.Add(tileInfo);
                idx++;
            }
            IdiomTiles.Add(thisIdiomTileList);
        }
    }

    /// <summary>
    /// Index 0 (top left) maps to (1,8), index 9 to (2,7) and index 63 to (8,1). x runs left to
    /// right and y counts up from the bottom row.
    /// </summary>
    private Vector2Int GetLogicPosByIndex(int index)
    {
        return new Vector2Int(index % 8 + 1, 8 - index / 8);
    }

    public void BuildGame()
    {
        // The level comes from saved user data, so it is read before anything is rebuilt.
        int level = GetCurLevel();

        RefreshViewText();
        TileTransPosToOrigin();
        ResetProgressAndStar();

        LoadDataFromJson(level);
        SetAllList();

        BuildMatchObjs();
        BuildTiles();

        // Compaction is deferred 1.05 s, just past dropTime, so that it runs after the tiles have
        // dropped in.
        MonoSingleton<GameManager>.Instance.DelayAction(1.05f, () => 
        {
            AdjustTilesPos();
        });

        MonoSingleton<Server>.Instance.ReportLevelStart("stack", "stage01", level);
    }

    /// <summary>
    /// Creates one MatchObj per idiom, in idiom-list order, under MatchedIdiomTrans. Each shows its
    /// idiom's text, which CheckIsMatch later searches for.
    /// </summary>
    private void BuildMatchObjs()
    {
        MatchObjList.Clear();

        for (int i = 0; i < mIdiomList.Count; i++)
        {
            Vector2Int logicPos = GetMatchObjLogicPosByIndex(i);

            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/CombinationGameView/MatchObj")) as GameObject;
            obj.transform.SetParent(MatchedIdiomTrans);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = GetMatchObjLocalPosByLogicPos(logicPos);

            MatchObj script = obj.transform.GetComponent<MatchObj>();
            script.SetIdiomText(mIdiomList[i]);
            
            MatchObjList.Add(script);
        }
    }

    /// <summary>
    /// Five or six idioms use rows of 3; any other count uses rows of 4. Index 4 becomes (2,2) with
    /// 6 idioms and (1,2) with 8 idioms.
    /// </summary>
    private Vector2Int GetMatchObjLogicPosByIndex(int index)
    {
        int idiomCount = mIdiomList.Count;

        if (idiomCount == 5 || idiomCount == 6)
        {
            return new Vector2Int(index % 3 + 1, index / 3 + 1);
        }
        else
        {
            return new Vector2Int(index % 4 + 1, index / 4 + 1);
        }
    }

    /// <summary>
    /// Most counts use the default grid at the end: spacing 252 from x -378, with rows 83 apart
    /// going down. Special cases re-centre short rows. With 7 idioms, row 2 sits at -259, 0 and
    /// 259. With 5 idioms, row 1 uses -259, 0 and 259 at y 41.5, and row 2 uses -124 and 135 at y
    /// -41.5. A single idiom sits at the centre.
    /// </summary>
    private Vector2 GetMatchObjLocalPosByLogicPos(Vector2Int logicPos)
    {
        int idiomCount = mIdiomList.Count;

        if(idiomCount == 1)
        {
            return new Vector2(0, 0);
        }
        else if(idiomCount == 5)
        {
            if(logicPos.y == 2)
            {
                return new Vector2(-124 + (logicPos.x - 1) * 259, -41.5f);
            }
            else
            {
                return new Vector2(-259 + (logicPos.x - 1) * 259, 41.5f);
            }
        }
        else if(idiomCount == 6)
        {
            return new Vector2(-259 + (logicPos.x - 1) * 259, -41.5f + (logicPos.y - 1) * 83);
        }
        else if(idiomCount == 7)
        {
            if (logicPos.y == 2)
            {
                return new Vector2(-259 + (logicPos.x - 1) * 259, 41.5f - (logicPos.y - 1) * 83);
            }
        }
        else if(idiomCount == 9)
        {
            if(logicPos.y == 3)
            {
                return new Vector2(0, 41.5f - (logicPos.y - 1) * 83);
            }
        }
        else if(idiomCount == 10)
        {
            if(logicPos.y == 3)
            {
                return new Vector2(-124 + (logicPos.x - 1) * 259, 41.5f - (logicPos.y - 1) * 83);
            }
        }
        else if(idiomCount == 11)
        {
            if(logicPos.y == 3)
            {
                return new Vector2(-259 + (logicPos.x - 1) * 259, 41.5f - (logicPos.y - 1) * 83);
            }
        }
        return new Vector2(-378 + (logicPos.x - 1) * 252, 41.5f - (logicPos.y - 1) * 83);
    }

    /// <summary>
    /// Unpauses the multiplier timer, then creates one tile per info and stores its transform in
    /// the info. All later lookups by transform depend on that stored value.
    /// </summary>
    private void BuildTiles()
    {
        ContinueGame();

        foreach(CombinationTileInfo tileInfo in AllTiles)
        {
            GameObject tileObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/CombinationGameView/CombinationGameTile")) as GameObject;
            tileObj.transform.SetParent(TilesTrans);
            tileObj.transform.localScale = Vector3.one;
            tileObj.transform.localPosition = GetLocalPosByLogicPos(tileInfo.logicPos);

            // Called after the local position is set, so the tile starts from its grid cell.
            tileObj.transform.GetComponent<CombinationGameTile>().InitOriginPos();

            tileObj.transform.Find("Character").GetComponent<TextMeshProUGUI>().text = tileInfo.character.ToString();

            tileInfo.trans = tileObj.transform;
        }

        //使各个方块随机排列
        List<CombinationTileInfo> randomList = new List<CombinationTileInfo>();
        foreach(CombinationTileInfo info in AllTiles)
        {
            randomList.Add(info);
        }

        // Makes count/4 random swaps, and an index may swap with itself. With 16 tiles there are 4
        // swaps, so the drop order is only partly mixed.
        for(int i = 0; i < randomList.Count / 4; i++)
        {
            int index1 = UnityEngine.Random.Range(0, randomList.Count);
            int index2 = UnityEngine.Random.Range(0, randomList.Count);

            var temp = randomList[index1];
            randomList[index1] = randomList[index2];
            randomList[index2] = temp;
        }

        // Drop starts are spread over dropTime minus 0.4, which is 0.6 s. With 16 tiles they start
        // 0.0375 s apart, and the last starts at 0.5625 s.
        float intervalTime = (dropTime - 0.4f) / randomList.Count;

        for(int i = 0; i < randomList.Count; i++)
        {
            randomList[i].trans.GetComponent<CombinationGameTile>().TileDrop(i * intervalTime);
        }
    }

    /// <summary>
    /// Cells are 126 units apart, so (1,1) sits at (-441,-441) and (8,8) at (441,441).
    /// </summary>
    private Vector2 GetLocalPosByLogicPos(Vector2Int logicPos)
    {
        return new Vector2(-441 + (logicPos.x - 1) * 126, -441 + (logicPos.y - 1) * 126);
    }

    /// <summary>
    /// Returns true only when no tile reports that it is out of position, which includes an empty
    /// board.
    /// </summary>
    public bool IsAllTileInPosition()
    {
        if(AllTiles.Find(c => c.trans.GetComponent<CombinationGameTile>().IsTileInPosition == false) != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null when the transform is not one of the remaining tiles.
    /// </summary>
    private CombinationTileInfo GetInfoByTrans(Transform trans)
    {
        return AllTiles.Find(c => c.trans == trans);
    }

    /// <summary>
    /// Keeps the selection ordered and ignores a tile that is already selected.
    /// </summary>
    public void AddSelectedTile(Transform trans)
    {
        if (SelectedTiles.Contains(GetInfoByTrans(trans)))
        {
            return;
        }

        SelectedTiles.Add(GetInfoByTrans(trans));
    }

    /// <summary>
    /// Removes the tile only when it is the most recently selected one, so the selection can back
    /// off from its end. Last() needs a non-empty selection.
    /// </summary>
    public void RemoveLastSelectedTile(Transform trans)
    {
        CombinationTileInfo info = GetInfoByTrans(trans);

        if (SelectedTiles.Last() == info)
        {
            SelectedTiles.Remove(info);
        }
    }

    /// <summary>
    /// One tile gets the TapOne mask. For a longer run, the direction from the first tile to the
    /// last decides the masks: the two ends get OriginTo masks that point toward each other, and
    /// the middle tiles get a Left or Up mask. If the ends share no row or column, the direction
    /// stays Default, the vertical branch runs, and only the middle tiles are set.
    /// </summary>
    public void RefreshSelectedTilesMask()
    {
        if(SelectedTiles.Count == 0)
        {
            return;
        }

        if(SelectedTiles.Count == 1)
        {
            SelectedTiles.First().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.TapOne);
        }
        else
        {
            PointerMoveDirection direction = PointerMoveDirection.Default;

            Vector2Int vec = SelectedTiles.Last().logicPos - SelectedTiles.First().logicPos;
            if(vec.y == 0 && vec.x > 0)
            {
                direction = PointerMoveDirection.Right;
            }
            else if(vec.y == 0 && vec.x < 0)
            {
                direction = PointerMoveDirection.Left;
            }
            else if(vec.x == 0 && vec.y > 0)
            {
                direction = PointerMoveDirection.Up;
            }
            else if(vec.x == 0 && vec.y < 0)
            {
                direction = PointerMoveDirection.Down;
            }

            if(direction == PointerMoveDirection.Left || direction == PointerMoveDirection.Right)
            {
                for(int i = 0; i < SelectedTiles.Count; i++)
                {
                    if(i == 0 || i == SelectedTiles.Count - 1)
                    {
                        if(direction == PointerMoveDirection.Left)
                        {
                            SelectedTiles.First().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToLeft);
                            SelectedTiles.Last().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToRight);
                        }
                        else if(direction == PointerMoveDirection.Right)
                        {
                            SelectedTiles.First().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToRight);
                            SelectedTiles.Last().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToLeft);
                        }
                    }
                    else
                    {
                        SelectedTiles[i].trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.Left);
                    }
                }
            }
            else
            {
                for (int i = 0; i < SelectedTiles.Count; i++)
                {
                    if (i == 0 || i == SelectedTiles.Count - 1)
                    {
                        if (direction == PointerMoveDirection.Up)
                        {
                            SelectedTiles.First().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToUp);
                            SelectedTiles.Last().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToDown);
                        }
                        else if (direction == PointerMoveDirection.Down)
                        {
                            SelectedTiles.First().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToDown);
                            SelectedTiles.Last().trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.OriginToUp);
                        }
                    }
                    else
                    {
                        SelectedTiles[i].trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.Up);
                    }
                }
            }
        }
    }

    public void RemoveAllSelectedTile()
    {
        SelectedTiles.Clear();
    }

    /// <summary>
    /// Keeps the anchor tile of a drag. SelectedTiles must not be empty.
    /// </summary>
    public void RemoveAllButFirst()
    {
        CombinationTileInfo firstSelected = SelectedTiles.First();
        SelectedTiles.Clear();
        SelectedTiles.Add(firstSelected);
    }

    /// <summary>
    /// Rebuilds the selection on every call, starting from the anchor tile. The pointer is
    /// projected into the board's local space. The axis with the larger offset from the anchor sets
    /// the direction. Up to 3 more tiles are added in that direction, clamped to columns or rows 1
    /// to 8. Example: an anchor at x=6 and a pointer 300 units to the right give a count of 2,
    /// which selects cells 7 and 8.
    /// </summary>
    public void AddAndRemoveTileByDrag()
    {
        // Only the z of the board's screen point is used, so the pointer is converted back to
        // world space at the board's depth.
        Vector3 mousePos = Camera.main.WorldToScreenPoint(TilesTrans.position);
        Vector3 worldPos = Input.mousePosition;
        worldPos.z = mousePos.z;

        Vector3 pos = Camera.main.ScreenToWorldPoint(worldPos);
        Vector3 tilesPos = TilesTrans.InverseTransformPoint(pos);

        CombinationTileInfo originInfo = SelectedTiles.First();

        Vector3 posDiff = tilesPos - originInfo.trans.localPosition;

        float posDiffX = Math.Abs(posDiff.x);
        float posDiffY = Math.Abs(posDiff.y);

        RemoveAllButFirst();

        if(posDiffX > posDiffY)
        {
            if(posDiff.x > 0)
            {
                int tileCount = GetTileCountByMousePosDiff(posDiffX);
                if(tileCount > 3)
                {
                    tileCount = 3;
                }
                int maxIndex = originInfo.logicPos.x + tileCount;
                if(maxIndex > 8)
                {
                    maxIndex = 8;
                }
                for(int i = originInfo.logicPos.x + 1; i <= maxIndex; i++)
                {
                    // Empty cells are skipped, so the run can be shorter than tileCount.
                    CombinationTileInfo findInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(i, originInfo.logicPos.y));
                    if(findInfo != null)
                    {
                        SelectedTiles.Add(findInfo);
                    }
                }
            }
            else
            {
                int tileCount = GetTileCountByMousePosDiff(posDiffX);
                if(tileCount > 3)
                {
                    tileCount = 3;
                }
                int minIndex = originInfo.logicPos.x - tileCount;
                if(minIndex < 1)
                {
                    minIndex = 1;
                }

                for (int i = originInfo.logicPos.x - 1; i >= minIndex; i--)
                {
                    CombinationTileInfo findInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(i, originInfo.logicPos.y));
                    if (findInfo != null)
                    {
                        SelectedTiles.Add(findInfo);
                    }
                }
            }
        }
        else
        {
            if (posDiff.y > 0)
            {
                int tileCount = GetTileCountByMousePosDiff(posDiffY);
                if (tileCount > 3)
                {
                    tileCount = 3;
                }
                int maxIndex = originInfo.logicPos.y + tileCount;
                if(maxIndex > 8)
                {
                    maxIndex = 8;
                }
                for (int i = originInfo.logicPos.y + 1; i <= maxIndex; i++)
                {
                    CombinationTileInfo findInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(originInfo.logicPos.x, i));
                    if (findInfo != null)
                    {
                        SelectedTiles.Add(findInfo);
                    }
                }
            }
            else
            {
                int tileCount = GetTileCountByMousePosDiff(posDiffY);
                if (tileCount > 3)
                {
                    tileCount = 3;
                }
                int minIndex = originInfo.logicPos.y - tileCount;
                if(minIndex < 1)
                {
                    minIndex = 1;
                }
                for (int i = originInfo.logicPos.y - 1; i >= minIndex; i--)
                {
                    CombinationTileInfo findInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(originInfo.logicPos.x, i));
                    if (findInfo != null)
                    {
                        SelectedTiles.Add(findInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts a pointer offset into a number of cells past the anchor, where 63 is half a cell.
    /// An offset of 40 gives 1 + floor(-0.18) = 0, 63 to 189 gives 1, 200 gives 2 and 315 gives 3.
    /// The callers cap the result at 3.
    /// </summary>
    private int GetTileCountByMousePosDiff(float diff)
    {
        int count = 0;
        if(diff > 63 && diff < 189)
        {
            count = 1;
        }
        else
        {
            count = 1 + (int)Math.Floor((diff - 63) / 126);
        }

        return count;
    }

    /// <summary>
    /// Also clears the hint tile's mask unless that tile is selected, so the callers call
    /// ShowHintTile afterwards.
    /// </summary>
    public void RefreshAllTilesMask()
    {
        foreach(CombinationTileInfo info in AllTiles)
        {
            if (!SelectedTiles.Contains(info))
            {
                info.trans.GetComponent<CombinationGameTile>().HideMask();
            }
        }
        RefreshSelectedTilesMask();
    }

    /// <summary>
    /// Joins the selected characters in selection order and compares the result with each remaining
    /// idiom's characters in order. A run dragged from the wrong end therefore spells the idiom
    /// backwards and does not match.
    /// </summary>
    public void CheckIsMatch()
    {
        bool isMatch = false;

        string jointIdiom = "";
        foreach(CombinationTileInfo info in SelectedTiles)
        {
            jointIdiom += info.character.ToString();
        }
        foreach(List<CombinationTileInfo> list in IdiomTiles)
        {
            string listJointIdiom = "";
            foreach(CombinationTileInfo info in list)
            {
                listJointIdiom += info.character.ToString();
            }

            if(jointIdiom == listJointIdiom)
            {
                isMatch = true;

                // Takes the first MatchObj whose text equals the matched string.
                MatchObj matchedObj = MatchObjList.Find(c => c.GetObjIdiomStr() == jointIdiom);

                // This has to run before the selection is cleared, because it reads SelectedTiles.
                ShowTextFlyToMatchObj(matchedObj.transform);
                
                foreach (CombinationTileInfo info in SelectedTiles)
                {
                    info.trans.GetComponent<CombinationGameTile>().ShowStarAni();
                    info.trans.GetComponent<CombinationGameTile>().DestroyTile();
                    AllTiles.Remove(info);
                }

                // The break right after this removal stops the foreach from moving on over the
                // changed IdiomTiles list.
                IdiomTiles.Remove(list);

                RemoveAllSelectedTile();
                RefreshAllTilesMask();
                ShowHintTile();
                IncreaseStarRewardTimes();
                RefreshViewText();
                AdjustTilesPos();
                FinishLevelView();

                break;
            }
        }

        if(isMatch == false)
        {
            // A miss drops the multiplier to 1 and empties the bar, but keeps the stars earned.
            ResetAfterNotMatch();

            foreach(CombinationTileInfo info in SelectedTiles)
            {
                info.trans.GetComponent<CombinationGameTile>().ShowNotMatch();
            }

            // The selection stays filled for 0.2 s so that this callback can restore each tile's
            // mask and bring it to the front before clearing.
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.2f, () => 
            {
                foreach (CombinationTileInfo info in SelectedTiles)
                {
                    info.trans.GetComponent<CombinationGameTile>().MaskToOrigin();
                    info.trans.SetAsLastSibling();
                }

                RemoveAllSelectedTile();
                RefreshAllTilesMask();
                ShowHintTile();
            }));
        }
    }

    /// <summary>
    /// Runs in three passes: drop each tile onto the tiles below it, close empty columns between
    /// occupied ones, then slide the whole board so the occupied columns are centred.
    /// </summary>
    public void AdjustTilesPos()
    {
        //成语方块纵向靠拢
        for(int i = 1; i <= 8; i++)
        {
            // Scanning bottom to top means the tiles below are already settled. A tile at row 4
            // with rows 2 and 3 empty counts 2 empty cells and moves to row 2.
            for(int j = 2; j <= 8; j++)
            {
                CombinationTileInfo findInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(i, j));
                if(findInfo != null)
                {
                    int movedIndex = 0;
                    for(int k = j - 1; k > 0; k--)
                    {
                        if(AllTiles.Find(c => c.logicPos == new Vector2Int(i, k)) == null)
                        {
                            movedIndex++;
                        }
                    }
                    findInfo.logicPos = new Vector2Int(i, j - movedIndex);
                    // TileMove is called even when the tile does not move.
                    findInfo.trans.GetComponent<CombinationGameTile>().TileMove(GetLocalPosByLogicPos(findInfo.logicPos));
                }
            }
        }

        //成语方块横向靠拢
        for (int i = 1; i <= 8; i++)
        {
            // Horizontal pass looks only at the bottom row. Because of gravity, an empty bottom
            // cell means the whole column is empty. A gap of one or more columns with tiles on
            // both sides is closed by shifting one side inward, a column at a time.
            CombinationTileInfo curInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(i, 1));
            CombinationTileInfo leftInfo = AllTiles.Find(c => c.logicPos == new Vector2Int(i - 1, 1));
            CombinationTileInfo rightInfo = AllTiles.Find(c => c.logicPos.x > i && c.logicPos.y == 1);

            if (curInfo == null && leftInfo != null && rightInfo != null)
            {
                // For columns above 3, the right side moves left. For a gap in columns 1 to 3, the
                // left side moves right instead. A gap over columns 2 and 3 closes in two steps as
                // i reaches each column.
                if(i > 3)
                {
                    foreach(CombinationTileInfo info in AllTiles)
                    {
                        if(info.logicPos.x > i)
                        {
                            info.logicPos = new Vector2Int(info.logicPos.x - 1, info.logicPos.y);
                            info.trans.GetComponent<CombinationGameTile>().TileMove(GetLocalPosByLogicPos(info.logicPos));
                        }
                    }
                    // Column i now holds what was right of it, which may be empty too.
                    i--;
                }
                else
                {
                    foreach(CombinationTileInfo info in AllTiles)
                    {
                        if(info.logicPos.x < i)
                        {
                            info.logicPos = new Vector2Int(info.logicPos.x + 1, info.logicPos.y);
                            info.trans.GetComponent<CombinationGameTile>().TileMove(GetLocalPosByLogicPos(info.logicPos));
                        }
                    }
                }
            }
        }

        // Collects the occupied columns from left to right. Because of the horizontal pass, they
        // form one continuous span.
        List<int> TilesExistIndex = new List<int>();

        for(int i = 1; i <= 8; i++)
        {
            if(AllTiles.Find(c => c.logicPos.x == i) != null)
            {
                TilesExistIndex.Add(i);
            }
        }

        if(TilesExistIndex.Count == 0)
        {
            return;
        }

        // The centre of the occupied span minus the grid centre of 4.5. For columns 2 to 5 this is
        // 3.5 - 4.5 = -1, so the board moves 126 units right when curOffset is 0.
        float midIndex = (TilesExistIndex.First() + TilesExistIndex.Last()) / 2f - 4.5f;

        // curOffset holds the shift already applied, so only the change is moved. Resetting
        // curOffset without resetting the position would double the shift.
        TilesTrans.DOLocalMoveX(TilesTrans.localPosition.x - (midIndex - curOffset) * 126, 0.2f);

        curOffset = midIndex;
    }

    /// <summary>
    /// Snaps the board back without animation and forgets the applied offset, so the next centring
    /// starts from the original position.
    /// </summary>
    private void TileTransPosToOrigin()
    {
        TilesTrans.localPosition = OriginTileTransLocalPos;
        curOffset = 0;
    }

    public void CleanAllObj()
    {
        CleanAllTiles();
        CleanMatchObj();
        CleanPosList();
    }

    /// <summary>
    /// Destroys the remaining tile objects, then clears both tile lists.
    /// </summary>
    private void CleanAllTiles()
    {
        if(AllTiles.Count == 0)
        {
            return;
        }

        foreach(CombinationTileInfo info in AllTiles)
        {
            info.trans.GetComponent<CombinationGameTile>().DestroyTile();
        }

        AllTiles.Clear();
        IdiomTiles.Clear();
    }

    private void CleanMatchObj()
    {
        if(MatchObjList.Count == 0)
        {
            return;
        }

        foreach(MatchObj obj in MatchObjList)
        {
            obj.DestroyObj();
        }

        MatchObjList.Clear();
    }

    private void CleanPosList()
    {
        mIdiomPosList.Clear();
    }

    /// <summary>
    /// True once every tile has been matched.
    /// </summary>
    public bool IsFinishLevel()
    {
        if(AllTiles.Count == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The finished level is read before NextLevel runs, so the report, the star record and
    /// lastFinishLevel all use it. Leftover objects are destroyed after 0.8 s. At 1.3 s the finish
    /// view opens and the next level is built behind it.
    /// </summary>
    public void FinishLevelView()
    {
        if (IsFinishLevel())
        {
            MonoSingleton<Server>.Instance.ReportLevelSucceed("stack", "stage01", GetCurLevel());
            RecordLevel_Star(GetCurLevel());
            AddFinishTimes();
            lastFinishLevel = GetCurLevel();

            Singleton<FinishLevelViewController>.Instance.SetIdiomList(mIdiomList);

            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.8f, () => 
            {
                CleanAllObj();
            }));

            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(1.3f, () => 
            {
                ViewController.ShowNormalView(ViewName.FINISH_LEVEL_VIEW);
                NextLevel();
                BuildGame();
            }));
            
        }
    }

    /// <summary>
    /// Moves to the next level and saves. Level 100 wraps to 1. The highest unlocked level only
    /// ever rises, so a wrap leaves it unchanged.
    /// </summary>
    public void NextLevel()
    {
        Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel += 1;

        if (GetCurLevel() > MaxLevelIndex)
        {
            Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel = 1;
        }
        if(Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel < GetCurLevel())
        {
            Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel = GetCurLevel();
        }

        Singleton<UserDataController>.Instance.Save();
    }

    public int GetCurLevel()
    {
        return Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel;
    }

    /// <summary>
    /// Creates one character object per selected tile, starting at the tile's world position.
    /// Targets are 40 units apart around the MatchObj: the first goes to x -60 and the fourth to
    /// +60. Each arrival calls ShowIdiomText on the MatchObj.
    /// </summary>
    private void ShowTextFlyToMatchObj(Transform matchTrans)
    {
        Vector3 pos = matchTrans.localPosition;

        foreach(CombinationTileInfo info in SelectedTiles)
        {
            int sequenceIndex = SelectedTiles.IndexOf(info);

            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("prefabs/View/CombinationGameView/TextObj")) as GameObject;
            obj.transform.SetParent(MatchedIdiomTrans);
            obj.transform.position = info.trans.position;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<TextObj>().SetText(info.character.ToString());

            Vector3 targetPos = pos + new Vector3(-60 + 40 * sequenceIndex, 0);

            obj.GetComponent<TextObj>().FlyToMatchObj(targetPos, () => 
            {
                matchTrans.GetComponent<MatchObj>().ShowIdiomText();
            });
        }
    }

    /// <summary>
    /// With no hints left, the video reward view opens instead. Otherwise the first idiom in
    /// IdiomTiles order that can be spelled with one straight drag becomes the hint, and its first
    /// character's tile is marked.
    /// </summary>
    public void OnHintButton()
    {
        if (IsHintBtnEmpty())
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton, GameType.CombinationGame);
        }
        else
        {
            // If no idiom qualifies, the current hint target stays, so nothing is charged below.
            CombinationTileInfo findInfo = HintTile;
            foreach(List<CombinationTileInfo> infos in IdiomTiles)
            {
                // Tiles at (3,2),(4,2),(5,2),(6,2) sum to x 3 and y 0, so they qualify. Tiles at
                // (3,2),(4,2),(4,3),(4,4) sum to 3 in total but give a product of 2, so they do
                // not.
                int totalIndexXDiff = 0;
                int totalIndexYDiff = 0;

                for(int i = 0; i < infos.Count - 1; i++)
                {
                    totalIndexXDiff += Math.Abs(infos[i].logicPos.x - infos[i + 1].logicPos.x);
                    totalIndexYDiff += Math.Abs(infos[i].logicPos.y - infos[i + 1].logicPos.y);
                }

                // Summed step distance between neighbours is 3 along one axis and 0 along the
                // other only when a four-character idiom lies in four adjacent cells in a line, so
                // a single drag can spell it.
                if(totalIndexXDiff + totalIndexYDiff == 3 && totalIndexXDiff * totalIndexYDiff == 0)
                {
                    findInfo = infos.First();
                    break;
                }
            }

            // Asking for the tile already hinted, or finding none, costs nothing.
            if(HintTile == findInfo)
            {
                return;
            }

            // The hint is stored and shown before the count is reduced, and the displayed counts
            // are refreshed last.
            HintTile = findInfo;
            ShowHintTile();
            ReduceHintBtnCount();
            RefreshViewText();
        }
    }

    public void ReduceHintBtnCount()
    {
        Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.HintBtnCount -= 1;
        Singleton<UserDataController>.Instance.Save();
    }

    public int GetHintBtnCount()
    {
        return Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.HintBtnCount;
    }

    /// <summary>
    /// Only a count of exactly zero is treated as empty.
    /// </summary>
    public bool IsHintBtnEmpty()
    {
        if(GetHintBtnCount() == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Draws nothing when HintTile is null, as it is after a Refresh, or when HintTile has no
    /// transform.
    /// </summary>
    public void ShowHintTile()
    {
        if (HintTile != null && HintTile.trans != null)
        {
            HintTile.trans.GetComponent<CombinationGameTile>().SetMaskMode(MaskShowMode.TapOne);
        }
    }

    public void HideHintTile()
    {
        if(HintTile != null && HintTile.trans != null)
        {
            HintTile.trans.GetComponent<CombinationGameTile>().HideMask();
        }
    }

    /// <summary>
    /// With no refreshes left, the video reward view opens. Otherwise the remaining tiles are laid
    /// out again, the count is reduced, and the hint is dropped.
    /// </summary>
    public void OnRefreshButton()
    {
        if (IsRefreshBtnEmpty())
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.RefreshButton, GameType.CombinationGame);
        }
        else
        {
            SetIdiomPosListByLeftIdiomTilesCount();
            // Layout sets are indexed by how many idioms remain, and the new layout must number
            // exactly the remaining tiles. ReplaceAllTilesPos maps the i-th remaining tile in
            // AllTiles order to the cell holding value i. The board is then centred again from
            // the offset it had.
            ReplaceAllTilesPos();
            AdjustTilesPos();
            ReduceRefreshBtnCount();
            // The hint mask is hidden while HintTile still points to the tile, because the
            // reference is cleared right after.
            HideHintTile();

            HintTile = null;

            RefreshViewText();
        }
    }

    /// <summary>
    /// Works like SetIdiomPosList but chooses the layout group by the number of idioms still on the
    /// board.
    /// </summary>
    private void SetIdiomPosListByLeftIdiomTilesCount()
    {
        mIdiomPosList.Clear();
        List<List<int>> idiomPosList = GetIdiomPosListByLeftIdiomTilesCount();
        int randomIndex = UnityEngine.Random.Range(0, idiomPosList.Count);
        foreach (int pos in idiomPosList[randomIndex])
        {
            mIdiomPosList.Add(pos);
        }
    }

    private List<List<int>> GetIdiomPosListByLeftIdiomTilesCount()
    {
        List<List<List<int>>> allIdiomPosList = LevelConfig.Level.Positions.IdiomPositions;
        int leftIdiomCount = IdiomTiles.Count;

        // Two idioms left selects the group at index 1.
        return allIdiomPosList[leftIdiomCount - 1];
    }

    /// <summary>
    /// Sets the new positions directly, with no animation. Remaining tiles keep their sorted order,
    /// so each idiom's characters still take consecutive numbers. If the 3rd tile's number sits at
    /// layout index 10, that tile goes to cell (3,7).
    /// </summary>
    private void ReplaceAllTilesPos()
    {
        int arrIndex = 0;

        for (int i = 1; i <= AllTiles.Count; i++)
        {
            int newIndex = mIdiomPosList.IndexOf(i);

            CombinationTileInfo info = AllTiles[arrIndex];
            info.logicPos = GetLogicPosByIndex(newIndex);
            info.trans.localPosition = GetLocalPosByLogicPos(info.logicPos);

            arrIndex++;
        }
    }

    public void ReduceRefreshBtnCount()
    {
        Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.RefreshBtnCount -= 1;
        Singleton<UserDataController>.Instance.Save();
    }

    public int GetRefreshBtnCount()
    {
        return Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.RefreshBtnCount;
    }

    public bool IsRefreshBtnEmpty()
    {
        if(GetRefreshBtnCount() == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Looks up the text widgets by path under TilesTrans's parent, so SetParent must have run
    /// first. A count of zero shows a fixed label, matching the video-reward path of the buttons.
    /// </summary>
    public void RefreshViewText()
    {
        Transform view = TilesTrans.parent;

        TextMeshProUGUI levelText = view.Find("TopWidgets/LevelText").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI coinText = view.Find("TopWidgets/CoinBg/CoinText").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI hintCountText = view.Find("BottomWidgets/HintButton/CountText").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI refreshCountText = view.Find("BottomWidgets/RefreshButton/CountText").GetComponent<TextMeshProUGUI>();

        levelText.text = "第" + GetCurLevel().ToString() + "关";
        coinText.text = Singleton<UserDataController>.Instance.BackpackData.UserCoin.ToString();
        hintCountText.text = GetHintBtnCount().ToString();
        refreshCountText.text = GetRefreshBtnCount().ToString();

        if (IsHintBtnEmpty())
        {
            hintCountText.text = "免费";
        }
        if (IsRefreshBtnEmpty())
        {
            refreshCountText.text = "免费";
        }
    }

    /// <summary>
    /// Called repeatedly to drain the bar. The fill is (T - passedTime) / T with T = 10 -
    /// multiplier. At multiplier 3, T is 7 s, so after 3.5 s the bar is at 0.5. At 0.01 or below,
    /// the multiplier falls straight back to 1. SetProgressBar is invoked without a null check, so
    /// the view must assign it first.
    /// </summary>
    public void RefreshProgressBar()
    {
        if (mCurrentLevelStarRewardTimes == 1)
        {
            return;
        }

        if (isPause)
        {
            return;
        }

        passedTime += Time.deltaTime;

        progressAmount = (GetReduceRewardStarCountTime() - passedTime) / GetReduceRewardStarCountTime();

        SetProgressBar(progressAmount);

        if (progressAmount <= 0.01)
        {
            SetProgressBar(0);
            mCurrentLevelStarRewardTimes = 1;
            RefreshStarRewardTimes();
            ResetPassedTime();
        }
    }

    private void FillProgressBar()
    {
        SetProgressBar(1);
    }

    private void ResetProgressBar()
    {
        SetProgressBar(0);
    }

    private void ResetPassedTime()
    {
        passedTime = 0;
    }

    public void SetStarObjsTrans(Transform starImage, Transform starText, Transform starRewardTimesText)
    {
        mStarImage = starImage;
        mStarText = starText;
        mStarRewardTimesText = starRewardTimesText;
    }

    /// <summary>
    /// A times of 0 means the current multiplier, so at x3 each call adds 3 stars.
    /// </summary>
    public void AddStar(int times = 0)
    {
        if (times == 0)
        {
            times = mCurrentLevelStarRewardTimes;
        }
        mCurrentLevelStarCount += times;
        RefreshCurStarCount();
    }

    private void ResetStarCount()
    {
        mCurrentLevelStarCount = 0;
        RefreshCurStarCount();
    }

    public int GetStarCount()
    {
        return mCurrentLevelStarCount;
    }

    private void RefreshCurStarCount()
    {
        mStarText.GetComponent<TextMeshProUGUI>().text = mCurrentLevelStarCount.ToString();
    }

    /// <summary>
    /// Each match adds 1 to the multiplier, refills the bar and restarts the timer. The combo sound
    /// index is the multiplier minus 1, so the first match after a reset plays index 1.
    /// </summary>
    private void IncreaseStarRewardTimes()
    {
        mCurrentLevelStarRewardTimes += 1;
        FillProgressBar();
        ResetPassedTime();
        progressAmount = 1;
        RefreshStarRewardTimes();

        Singleton<SoundController>.Instance.PlayCombo(mCurrentLevelStarRewardTimes - 1);
    }

    private void ResetStarRewardTimes()
    {
        mCurrentLevelStarRewardTimes = 1;
        RefreshStarRewardTimes();
    }

    public int GetRewardStarTimes()
    {
        return mCurrentLevelStarRewardTimes;
    }

    private void RefreshStarRewardTimes()
    {
        mStarRewardTimesText.GetComponent<TextMeshProUGUI>().text = "x" + mCurrentLevelStarRewardTimes;
    }

    /// <summary>
    /// Higher multipliers drain faster: x2 lasts 8 s and x5 lasts 5 s.
    /// </summary>
    private float GetReduceRewardStarCountTime()
    {
        return 10f - 1f * mCurrentLevelStarRewardTimes;
    }

    private void ResetAfterNotMatch()
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarRewardTimes();
    }

    /// <summary>
    /// A full reset for a new level, which, unlike ResetAfterNotMatch, also zeroes the star count.
    /// </summary>
    public void ResetProgressAndStar()
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarCount();
        ResetStarRewardTimes();
    }

    /// <summary>
    /// Inside this class the flag only stops the progress-bar timer.
    /// </summary>
    public void PauseGame()
    {
        isPause = true;
    }

    public void ContinueGame()
    {
        isPause = false;
    }

    public bool IsGamePause()
    {
        return isPause;
    }

    /// <summary>
    /// Starts the star flight with the current count and multiplier. After 0.8 s, the star sound
    /// plays multiplier/2 times, at least once, 0.075 s apart. At x5 it plays twice.
    /// </summary>
    public void ShowStarAni(Vector3 startPos)
    {
        FlyAniController.StarFlyAni(mStarText.GetComponent<TextMeshProUGUI>(), mStarImage, startPos, mCurrentLevelStarCount, mCurrentLevelStarRewardTimes, mCurrentLevelStarRewardTimes,null);

        int times = mCurrentLevelStarRewardTimes / 2;
        if (times == 0)
        {
            times = 1;
        }
        MonoSingleton<GameManager>.Instance.DelayAction(0.8f, () => 
        {
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(times, 0.075f, () => 
            {
                Singleton<SoundController>.Instance.PlayStar();
            }, true));
        });
    }

    /// <summary>
    /// Keeps the best star count for the level. The first record is stored whatever its value, and
    /// each call saves.
    /// </summary>
    public void RecordLevel_Star(int level)
    {
        if (Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star.Keys.Contains(level))
        {
            if (Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star[level] < GetStarCount())
            {
                Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star[level] = GetStarCount();
            }
        }
        else
        {
            Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star[level] = GetStarCount();
        }
        Singleton<UserDataController>.Instance.Save();
    }

    /// <summary>
    /// Reading a level with no record writes and saves 0 for it, so a lookup also creates the
    /// entry.
    /// </summary>
    public int GetStarByLevel(int level)
    {
        if (!Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star.Keys.Contains(level))
        {
            Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star[level] = 0;
            Singleton<UserDataController>.Instance.Save();
        }

        return Singleton<UserDataController>.Instance.LevelData.CombinationGameLevel_Star[level];
    }

    public void StartCurLevel()
    {
        // The current level is read again, so a Refresh's layout for the remaining idioms and the
        // previous level of StartLevel are not replayed.
        CleanAllTiles();
        CleanMatchObj();
        LoadDataFromJson(GetCurLevel());
        SetAllList();
        BuildMatchObjs();
        BuildTiles();
        // The board is reset after the tiles are built. Unlike BuildGame, this path makes no
        // level-start report and no text refresh.
        TileTransPosToOrigin();
        MonoSingleton<GameManager>.Instance.DelayAction(1.05f, () =>
        {
            AdjustTilesPos();
        });
        ResetProgressAndStar();
    }

    /// <summary>
    /// Opens the game view, stores the chosen level without saving it here, and rebuilds the board
    /// for that level.
    /// </summary>
    public void StartLevel(int level)
    {
        ViewController.ShowNormalView(ViewName.COMBINATION_GAME_VIEW);
        Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel = level;
        StartCurLevel();
    }

    /// <summary>
    /// Counts completed levels and saves on every finish.
    /// </summary>
    public void AddFinishTimes()
    {
        Singleton<UserDataController>.Instance.LevelData.CombinationGameFinishLevelTimes += 1;
        Singleton<UserDataController>.Instance.Save();
    }
}
