/*
 * Runs a grid puzzle in which players fill blank cells so that each row or column group spells a
 * given idiom. The same board also serves a poetry mode, chosen by isFillGame. A level config
 * supplies the idiom strings and a flat 9x9 list of cell codes. GetAllListParams turns these into
 * tile records, groups them into one ordered list per idiom, assigns characters, and shuffles the
 * blanks' characters into a tray of available tiles. BuildTiles and BuildAvailableTiles then
 * instantiate the prefabs. Taps link tray tiles to the selected blank. CheckIdiomTile grades
 * complete groups and drives a star multiplier whose countdown RefreshProgressBar runs.
 * CheckIsFinishLevel saves progress and rebuilds the board once no blank remains. InitController,
 * SetTilesParent and SetStarObjsTrans must run before BuildGame.
 */
using System.Collections.Generic;
using System.Linq;
using BrameTo;
using BrameToUtil;
using TMPro;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

/// <summary>
/// A single shared instance holds all board state, and that state is reused from level to level;
/// each build clears the lists but does not recreate them.
/// </summary>
public class IdiomFillGameViewController : Singleton<IdiomFillGameViewController>
{
    /// <summary>
    /// Holds one string per idiom. The position in this list is the idiomIndex that tiles carry,
    /// and the config's cell codes refer to the same idiom one-based.
    /// </summary>
    private List<string> IdiomList;
    /// <summary>
    /// Holds one code per 9x9 cell in the order GetLogicPosByIndex maps. 0 means no tile, -1 means
    /// a blank to fill, and n &gt; 0 means a given tile of idiom n-1.
    /// </summary>
    private List<int> IdiomPosList;
    
    /// <summary>
    /// Holds one record per non-zero cell, in cell-index order, so it runs row by row from the top
    /// row down.
    /// </summary>
    private List<FillTileInfo> AllTiles;
    /// <summary>
    /// Each inner list is ordered left to right or top to bottom, matching the idiom's character
    /// order. A crossing tile is the same object in two lists, so flags set through one group are
    /// seen by the other.
    /// </summary>
    private List<List<FillTileInfo>> IdiomTiles;         //储存并排序每组idiom列表
    /// <summary>
    /// Keeps the same top-down, row-by-row order as AllTiles. FrameMoveToNextFillTile cycles
    /// through this order as a last resort.
    /// </summary>
    private List<FillTileInfo> FillTiles;               //储存待填充tile,用于随机选取每个Tile所需文字
    /// <summary>
    /// Starts as a throwaway record from InitController. BuildTiles replaces it with the first
    /// blank, and from then on it must point to a record that is also in FillTiles.
    /// </summary>
    private FillTileInfo SelectedTile;
    /// <summary>
    /// Holds one tray tile per blank, in shuffled order. Each carries the character it supplies and
    /// its grid slot in the tray.
    /// </summary>
    private List<AvailableTileInfo> AvailableTiles;
    
    /// <summary>
    /// Holds the 64 background tiles of an 8x8 grid. After InitBgTiles their order is shuffled, and
    /// that order is the drop order.
    /// </summary>
    private List<Transform> BgTiles;
    private int FillAreaCount;                                  //填空处数量
    private FillGameLevelConfig LevelConfig;                    //当前关卡配置
    private Transform tilesParent;                              //填空区
    private Transform availableTilesParent;                     //可选框区
    private GameObject FrameObj;                                //选中框
    private Sprite OriginSelectedFrameSprite;                   //选中框原图，填对时显示
    private Sprite NotMatchFrameSprite;                         //填错时显示的图片


    //滚条倒数时间与星星相关
    public Action<float> SetProgressBar;     //滚条
    private int mCurrentLevelStarCount;      //当前关卡通过此关卡所拥有的星星数量
    private int mCurrentLevelStarRewardTimes;//每消除一组成语此值会加一，若该组成语消除失败，则再次消除时此值才会复位为1
    private Transform mStarImage;            //星星图片
    private Transform mStarText;             //星星数量
    private Transform mStarRewardTimesText;  //x2奖励倍数
    /// <summary>
    /// Despite the description, this stores a fraction of the combo window rather than seconds: 1
    /// right after a match, and about 0 when the window runs out.
    /// </summary>
    private float progressAmount;            //进度条到底剩余的时间
    private float passedTime;                //计时器
    private bool isPause;                    //单机游戏暂停界面

    //完成关卡折叠
    private bool isFillGame;                //是否为填词游戏，false则为诗词游戏
    /// <summary>
    /// Selects the fill or poetry branch in level loading, level advance, hint counting and level
    /// completion. InitController sets it to true, and so does the end of each poetry level.
    /// </summary>
    public bool IsFillGame
    {
        get { return isFillGame; }
        set { isFillGame = value; }
    }

    /// <summary>
    /// Set in CheckIsFinishLevel to the fill level just completed. This happens before NextLevel
    /// increments the current level half a second later.
    /// </summary>
    private int lastFinishLevel;            //完成的上一关关卡数
    public int LastFinishLevel
    {
        get { return lastFinishLevel; }
    }

    #region 初始化值，初始化场景
    /// <summary>
    /// Creates every collection and zeroes the counters, so it must run before any other method. It
    /// loads the config for the saved fill level but builds no objects; BuildGame does that, and it
    /// reloads the data itself.
    /// </summary>
    public void InitController()
    {
        IdiomList = new List<string>();
        IdiomPosList = new List<int>();
        AllTiles = new List<FillTileInfo>();
        IdiomTiles = new List<List<FillTileInfo>>();
        FillTiles = new List<FillTileInfo>();
        SelectedTile = new FillTileInfo();
        AvailableTiles = new List<AvailableTileInfo>();

        BgTiles = new List<Transform>();

        FillAreaCount = 0;

        mCurrentLevelStarCount = 0;
        mCurrentLevelStarRewardTimes = 1;
        progressAmount = 0;
        passedTime = 0;
        lastFinishLevel = 0;

        isPause = false;

        IsFillGame = true;

        InitFrameSprite();

        LoadLevelData(UserDataController.Instance.LevelData.FillGameCurrentLevel);
    }

    /// <summary>
    /// 读取预制件中的图片
    /// </summary>
    void InitFrameSprite()
    {
        // Resources.Load returns null when the path is missing, and the as-cast then leaves the
        // sprite field null, so the frame would show no image.
        OriginSelectedFrameSprite = Resources.Load("Images/View/IdiomFillGameView/selected_frame", typeof(Sprite)) as Sprite;
        NotMatchFrameSprite = Resources.Load("Images/View/IdiomFillGameView/frame_red", typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Both frame-sprite helpers need FrameObj, so they only work after BuildTiles has created the
    /// frame.
    /// </summary>
    void FrameToOriginSprite()
    {
        FrameObj.transform.Find("FrameImage").GetComponent<Image>().sprite = OriginSelectedFrameSprite;
    }

    void FrameToNotMatchSprite()
    {
        FrameObj.transform.Find("FrameImage").GetComponent<Image>().sprite = NotMatchFrameSprite;
    }


    /// <summary>
    /// Must be called before BuildGame. Tiles are parented here, and RefreshViewLevelText,
    /// RefreshHintCount and RefreshCoinCount reach their widgets by walking up from tilesParent.
    /// </summary>
    public void SetTilesParent(Transform tilesTrans, Transform availableTrans)
    {
        tilesParent = tilesTrans;
        availableTilesParent = availableTrans;
    }

    void InitBgTiles()
    {
        BgTiles.Clear();

        // The outer loop runs over rows (y) and the inner loop over columns (x), using the same
        // 112-unit mapping as the puzzle tiles. The 8x8 grid therefore covers x and y from -448 to
        // 336.
        for (int i = 1; i <= 8; i++)
        {
            for (int j = 1; j <= 8 ; j++)
            {
                Transform tran = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/IdiomFillGameView/BgTile")) as GameObject).transform;
                tran.SetParent(tilesParent);
                tran.localScale = Vector3.one;
                tran.localPosition = GetLocalPosByLogicPos(new Vector2Int(j, i));

                tran.GetComponent<BgTile>().RememberPos();

                BgTiles.Add(tran);
            }
        }

        // Makes 15 random swaps. Random.Range with ints excludes the upper bound, so the indexes
        // fall in 0 to 63, and a swap of an index with itself changes nothing.
        for (int i = 0; i < 15; i++)
        {
            int tranIndex1 = UnityEngine.Random.Range(0, 64);
            int tranIndex2 = UnityEngine.Random.Range(0, 64);

            Transform tran = BgTiles[tranIndex1];
            BgTiles[tranIndex1] = BgTiles[tranIndex2];
            BgTiles[tranIndex2] = tran;
        }
    }

    /// <summary>
    /// Drops the shuffled background tiles in two batches of 32. The first batch starts at once.
    /// The second starts after a 0.5 s delay, and its counter begins at 32 so it covers indexes 32
    /// to 63.
    /// </summary>
    void BgTilesDrop()
    {
        int count = 0;
        MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(32, 0.02f, () =>
        {
            BgTiles[count].GetComponent<BgTile>().TileDrop();
            count++;
        }));

        MonoSingleton<GameManager>.Instance.DelayAction(0.5f, () =>
        {
            int Count = 32;
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(32, 0.02f, () =>
            {
                BgTiles[Count].GetComponent<BgTile>().TileDrop();
                Count++;
            }));
        });
    }

    /// <summary>
    /// Only calls RememberPos on each background tile; it changes no state in this class.
    /// </summary>
    void HideBgTile()
    {
        foreach (Transform tran in BgTiles)
        {
            tran.GetComponent<BgTile>().RememberPos();
        }
    }

    #endregion

    #region 关卡相关

    /// <summary>
    /// 获取当前关卡数
    /// </summary>
    public int GetCurLevel()
    {
        // Returns the fill-game level even when poetry mode is active.
        return UserDataController.Instance.LevelData.FillGameCurrentLevel;
    }

    /// <summary>
    /// The fill level wraps to 1 once it goes past this value.
    /// </summary>
    public int MaxLevelCount=100;

    /// <summary>
    /// 进入下一关
    /// </summary>
    public void NextLevel()
    {
        // Poetry mode advances the poetry level, wrapping past
        // PoetryGameViewController.MaxLevelIndex back to 1, raises the unlock record if needed,
        // and saves. It reports nothing and does not refresh the level text.
        if (!isFillGame)
        {
            // 若是诗词游戏则正常进入下一关
            UserDataController.Instance.LevelData.PoetryGameCurrentLevel++;
            if (UserDataController.Instance.LevelData.PoetryGameCurrentLevel > PoetryGameViewController.Instance.MaxLevelIndex)
            {
                UserDataController.Instance.LevelData.PoetryGameCurrentLevel = 1;
            }

            //若为新的最大解锁关卡，则记录
            if (UserDataController.Instance.LevelData.PoetryGameMaxUnlockLevel < UserDataController.Instance.LevelData.PoetryGameCurrentLevel)
            {
                UserDataController.Instance.LevelData.PoetryGameMaxUnlockLevel = UserDataController.Instance.LevelData.PoetryGameCurrentLevel;
            }

            UserDataController.Instance.Save();
        }
        else
        {
            // Reports success for the level being left, before the increment. With MaxLevelCount
            // 100, finishing level 100 reports 100, then the level becomes 101 and wraps to 1. The
            // unlock record only grows, so wrapping never lowers it.
            MonoSingleton<Server>.Instance.ReportLevelSucceed("fill", "stage01", UserDataController.Instance.LevelData.FillGameCurrentLevel);
            UserDataController.Instance.LevelData.FillGameCurrentLevel++;

            if (UserDataController.Instance.LevelData.FillGameCurrentLevel > MaxLevelCount)
            {
                UserDataController.Instance.LevelData.FillGameCurrentLevel = 1;
            }

            //若为新的最大解锁关卡，则记录
            if (UserDataController.Instance.LevelData.FillGameMaxUnlockLevel < UserDataController.Instance.LevelData.FillGameCurrentLevel)
            {
                UserDataController.Instance.LevelData.FillGameMaxUnlockLevel = UserDataController.Instance.LevelData.FillGameCurrentLevel;
            }

            RefreshViewLevelText();

            UserDataController.Instance.Save();
        }
    }

    /// <summary>
    /// 刷新当前关卡显示
    /// </summary>
    public void RefreshViewLevelText()
    {
        // Expects an IdiomFillGameView component two parents above the tiles area.
        tilesParent.parent.parent.GetComponent<IdiomFillGameView>().RefreshLevelCount();
    }

    #endregion

    #region 加载关卡配置

    /// <summary>
    /// 加载关卡数据
    /// </summary>
    /// <param name="level">关卡数</param>
    public void LoadLevelData(int level)
    {
        // In poetry mode the level argument is ignored and the saved poetry level is loaded
        // instead. Either way, the three copies below are refreshed from whichever config was
        // loaded.
        if (IsFillGame)
        {
            LoadLevelConfig(level);
        }
        else
        {
            LoadPoetryLevel(UserDataController.Instance.LevelData.PoetryGameCurrentLevel);
        }

        SetIdiomList();
        SetIdiomPosList();
        SetFillAreaCount();
    }

    /// <summary>
    /// 加载填词游戏关卡
    /// </summary>
    /// <param name="level">关卡数</param>
    void LoadLevelConfig(int level)
    {
        // For example, level 7 reads "Level_7" from the FillGameLevels folder; poetry uses the
        // same naming in PoetryGameLevels.
        string fileName = "Level_" + level;
        LevelConfig = FillGameLevelConfig.LoadFromJson(fileName, "FillGameLevels");
    }
    /// <summary>
    /// 加载诗词游戏关卡
    /// </summary>
    /// <param name="level">关卡数</param>
    public void LoadPoetryLevel(int level)
    {
        string fileName = "Level_" + level;
        LevelConfig = FillGameLevelConfig.LoadPoetryFromJson(fileName, "PoetryGameLevels");
    }

    /// <summary>
    /// 将idiom列表添加至成语列表中
    /// </summary>
    void SetIdiomList()
    {
        // Clears first so that the previous level's idioms do not remain. The same applies to the
        // position copy below.
        IdiomList.Clear();
        foreach (string item in LevelConfig.Level.Idioms)
        {
            IdiomList.Add(item);
        }
    }

    void SetIdiomPosList()
    {
        IdiomPosList.Clear();
        foreach (int i in LevelConfig.Level.IdiomPositions)
        {
            IdiomPosList.Add(i);
        }
    }

    /// <summary>
    /// 获取填空区数量
    /// </summary>
    void SetFillAreaCount()
    {
        FillAreaCount = LevelConfig.Level.FillAreaCount;
    }

    #endregion

    #region 搭建游戏、配置逻辑信息

    /// <summary>
    /// The order matters. Data must load before the logical model is built. BuildTiles needs
    /// FillTiles, and BuildAvailableTiles needs AvailableTiles. ResetProgressAndStar needs the star
    /// widgets set. BuildGame destroys nothing, so callers must run CleanObj first.
    /// </summary>
    public void BuildGame()
    {
        int currentLevel = UserDataController.Instance.LevelData.FillGameCurrentLevel;
        LoadLevelData(currentLevel);

        GetAllListParams();

        BuildTiles();
        BuildAvailableTiles();
        ResetProgressAndStar();
        MonoSingleton<Server>.Instance.ReportLevelStart("fill", "stage01", currentLevel);
    }

    void GetAllListParams()
    {
        // Clears the four lists because BuildGame reuses them from level to level. CleanObj
        // destroys the old objects but leaves the lists filled.
        AllTiles.Clear();
        IdiomTiles.Clear();
        FillTiles.Clear();
        AvailableTiles.Clear();

        ///获取allTiles，方便检索
        for (int i = 0; i < IdiomPosList.Count; i++)
        {
            if (IdiomPosList[i] == 0)
            {
            }
            else
            {
                // Example: code 3 gives idiomIndex 2 and isNeedFill false. Code -1 gives
                // idiomIndex -1 and isNeedFill true. Any other negative code gives idiomIndex -1
                // with isNeedFill false.
                FillTileInfo tileInfo = new FillTileInfo() { logicPos = GetLogicPosByIndex(i), idiomIndex = (IdiomPosList[i] > 0 ? IdiomPosList[i] - 1 : -1), isNeedFill = (IdiomPosList[i] == -1) };
                AllTiles.Add(tileInfo);
            }
        }

        for (int i = 0; i < IdiomList.Count; i++)
        {
            int index = i;
            // Each char becomes one tile, so an idiom of length n needs a run of exactly n
            // adjacent tiles.
            char[] charArray = IdiomList[i].ToArray();

            // Collects this idiom's given tiles, called anchors. The config must give every idiom
            // at least one anchor, because the two-anchor branch indexes [0] and [1].
            List<FillTileInfo> curIndexInfos = new List<FillTileInfo>();

            foreach (FillTileInfo item in AllTiles)
            {
                if (item.idiomIndex == index)
                {
                    curIndexInfos.Add(item);
                }
            }

            //如果只有一个点的时候
            if (curIndexInfos.Count == 1)
            {
                FillTileInfo firstInfo = curIndexInfos.First();
                #region 向两侧拓展,添加信息
                Vector2Int tempPos = firstInfo.logicPos;

                List<FillTileInfo> xTempInfo = new List<FillTileInfo>();
                List<FillTileInfo> yTempInfo = new List<FillTileInfo>();

                xTempInfo.Add(firstInfo);
                yTempInfo.Add(firstInfo);

                // Walks left, then right, from the anchor. It accepts blanks and tiles of earlier
                // idioms, which are crossings already grouped. It stops at a gap or at a tile of
                // this or a later idiom. The -1 test is also covered by the less-than test, since
                // -1 is below any index.
                while (xTempInfo.Count != charArray.Length)
                {
                    tempPos += new Vector2Int(-1, 0);

                    FillTileInfo leftInfo = AllTiles.Find(c => c.logicPos == tempPos);
                    if (leftInfo == null)
                        break;
                    else if (leftInfo.idiomIndex == -1)
                    {
                        xTempInfo.Add(leftInfo);
                    }
                    else if (leftInfo.idiomIndex < firstInfo.idiomIndex)
                    {
                        xTempInfo.Add(leftInfo);
                    }
                    else
                    {
                        break;
                    }
                }
                tempPos = firstInfo.logicPos;
                while (xTempInfo.Count != charArray.Length)
                {
                    tempPos += new Vector2Int(1, 0);
                    FillTileInfo rightInfo = AllTiles.Find(c => c.logicPos == tempPos);
                    if (rightInfo == null)
                        break;
                    else if (rightInfo.idiomIndex == -1)
                    {
                        xTempInfo.Add(rightInfo);
                    }
                    else if (rightInfo.idiomIndex < firstInfo.idiomIndex)
                    {
                        xTempInfo.Add(rightInfo);
                    }
                    else
                    {
                        break;
                    }
                }
                // The run is accepted only if it reached full length; it is then sorted by x so
                // that position j matches character j.
                if (xTempInfo.Count == charArray.Length)
                {
                    xTempInfo.Sort((a, b) => a.logicPos.x.CompareTo(b.logicPos.x));
                    // Tiles already in an earlier group keep the character that group gave them.
                    // Only tiles new to any group receive charArray[j].
                    List<int> removeIndexes = new List<int>();
                    foreach (FillTileInfo hInfo in xTempInfo)
                    {
                        foreach (List<FillTileInfo> fillInfos in IdiomTiles)
                        {
                            if (fillInfos.Find(c => c.logicPos == hInfo.logicPos) != null)
                            {
                                removeIndexes.Add(xTempInfo.IndexOf(hInfo));
                            }
                        }
                    }
                    for (int j = 0; j < xTempInfo.Count; j++)
                    {
                        if (!removeIndexes.Contains(j))
                        {
                            xTempInfo[j].character = charArray[j];
                        }
                    }
                    IdiomTiles.Add(xTempInfo);
                }
                else
                {
                    tempPos = firstInfo.logicPos;
                    // Walks up (y+1) and then down. The vertical run is then sorted with the
                    // highest y first, so index 0 is the top character, and added at whatever
                    // length it reached.
                    while (yTempInfo.Count != charArray.Length)
                    {
                        tempPos += new Vector2Int(0, 1);

                        FillTileInfo upInfo = AllTiles.Find(c => c.logicPos == tempPos);
                        if (upInfo == null)
                            break;
                        else if (upInfo.idiomIndex == -1)
                        {
                            yTempInfo.Add(upInfo);
                        }
                        else if (upInfo.idiomIndex < firstInfo.idiomIndex)
                        {
                            yTempInfo.Add(upInfo);
                        }
                        else
                        {
                            break;
                        }
                    }
                    tempPos = firstInfo.logicPos;
                    while (yTempInfo.Count != charArray.Length)
                    {
                        tempPos += new Vector2Int(0, -1);
                        FillTileInfo downInfo = AllTiles.Find(c => c.logicPos == tempPos);
                        if (downInfo == null)
                            break;
                        else if (downInfo.idiomIndex == -1)
                        {
                            yTempInfo.Add(downInfo);
                        }
                        else if (downInfo.idiomIndex < firstInfo.idiomIndex)
                        {
                            yTempInfo.Add(downInfo);
                        }
                        else
                        {
                            break;
                        }
                    }
                    yTempInfo.Sort((a, b) => b.logicPos.y.CompareTo(a.logicPos.y));
                    List<int> removeIndexes = new List<int>();
                    foreach (FillTileInfo vInfo in yTempInfo)
                    {
                        foreach (List<FillTileInfo> fillInfos in IdiomTiles)
                        {
                            if (fillInfos.Find(c => c.logicPos == vInfo.logicPos) != null)
                            {
                                removeIndexes.Add(yTempInfo.IndexOf(vInfo));
                            }
                        }
                    }
                    for (int j = 0; j < yTempInfo.Count; j++)
                    {
                        if (!removeIndexes.Contains(j))
                        {
                            yTempInfo[j].character = charArray[j];
                        }
                    }
                    IdiomTiles.Add(yTempInfo);
                }
                #endregion
            }
            else
            {
                // With two or more anchors, the direction is taken from the first two: the same y
                // means a row, anything else means a column sharing the first anchor's x.
                Vector2Int foIndex = curIndexInfos[0].logicPos;
                Vector2Int seIndex = curIndexInfos[1].logicPos;

                //如果俩坐标的y相等
                if ((foIndex - seIndex).y == 0)
                {
                    List<FillTileInfo> infoTempList = new List<FillTileInfo>();
                    curIndexInfos.Sort((a, b) => a.logicPos.x.CompareTo(b.logicPos.x));
                    int lLogicPos = curIndexInfos.Last().logicPos.x;
                    int fLogicPos = curIndexInfos.First().logicPos.x;
                    Vector2Int tempPosL = curIndexInfos.First().logicPos;
                    Vector2Int tempPosR = curIndexInfos.Last().logicPos;

                    int curIndex = curIndexInfos.First().idiomIndex;
                    // Grows the span leftwards until lastX - firstX equals length - 1, then
                    // rightwards only if it is still short. Example: length 4 with anchors at x=3
                    // and x=5. The left step adds x=2, giving span 3, so the right loop is
                    // skipped.
                    while (curIndexInfos.Last().logicPos.x - curIndexInfos.First().logicPos.x != charArray.Length - 1)
                    {
                        tempPosL += new Vector2Int(-1, 0);
                        FillTileInfo LInfo = AllTiles.Find(c => c.logicPos == tempPosL);
                        if (LInfo == null)
                            break;
                        else if (LInfo.idiomIndex == -1)
                        {
                            curIndexInfos.Insert(0, LInfo);
                        }
                        else if (LInfo.idiomIndex < curIndex)
                        {
                            curIndexInfos.Insert(0, LInfo);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (curIndexInfos.Last().logicPos.x - curIndexInfos.First().logicPos.x < charArray.Length - 1)
                    {
                        while (curIndexInfos.Last().logicPos.x - curIndexInfos.First().logicPos.x != charArray.Length - 1)
                        {
                            tempPosR += new Vector2Int(1, 0);
                            FillTileInfo RInfo = AllTiles.Find(c => c.logicPos == tempPosR);
                            if (RInfo == null)
                                break;
                            else if (RInfo.idiomIndex == -1)
                            {
                                curIndexInfos.Add(RInfo);
                            }
                            else if (RInfo.idiomIndex < curIndex)
                            {
                                curIndexInfos.Add(RInfo);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // curIndexInfos holds only the anchors and the extensions, not the cells
                    // between anchors. This walk collects every cell of the span on that row; in
                    // the example it takes x=2..5, including a blank at x=4. Every cell in the
                    // span is expected to hold a tile.
                    for (int j = curIndexInfos.First().logicPos.x; j <= curIndexInfos.Last().logicPos.x; j++)
                    {
                        int x = j;
                        infoTempList.Add(AllTiles.Find(c => (c.logicPos.x == x && c.logicPos.y == curIndexInfos.First().logicPos.y)));
                    }

                    List<int> removeIndexes = new List<int>();
                    foreach (FillTileInfo hInfo in infoTempList)
                    {
                        foreach (List<FillTileInfo> fillInfos in IdiomTiles)
                        {
                            if (fillInfos.Find(c => c.logicPos == hInfo.logicPos) != null)
                            {
                                removeIndexes.Add(infoTempList.IndexOf(hInfo));
                            }
                        }
                    }
                    for (int j = 0; j < infoTempList.Count; j++)
                    {
                        if (!removeIndexes.Contains(j))
                        {
                            infoTempList[j].character = charArray[j];
                        }
                    }
                    IdiomTiles.Add(infoTempList);
                }
                else//如果点的y不相等
                {
                    List<FillTileInfo> infoTempList = new List<FillTileInfo>();
                    // The column case mirrors the row case. Anchors are sorted with the top first,
                    // the span grows upwards and then downwards, and the final walk goes from the
                    // top y down to the bottom y at the first anchor's x.
                    curIndexInfos.Sort((a, b) => b.logicPos.y.CompareTo(a.logicPos.y));
                    Vector2Int tempPosU = curIndexInfos.First().logicPos;
                    Vector2Int tempPosD = curIndexInfos.Last().logicPos;
                    int curIndex = curIndexInfos.First().idiomIndex;
                    while (curIndexInfos.First().logicPos.y - curIndexInfos.Last().logicPos.y != charArray.Length - 1)
                    {
                        tempPosU += new Vector2Int(0, 1);
                        FillTileInfo UInfo = AllTiles.Find(c => c.logicPos == tempPosU);
                        if (UInfo == null)
                            break;
                        else if (UInfo.idiomIndex == -1)
                        {
                            curIndexInfos.Insert(0, UInfo);
                        }
                        else if (UInfo.idiomIndex < curIndex)
                        {
                            curIndexInfos.Insert(0, UInfo);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (curIndexInfos.First().logicPos.y - curIndexInfos.Last().logicPos.y < charArray.Length - 1)
                    {
                        while (curIndexInfos.First().logicPos.y - curIndexInfos.Last().logicPos.y != charArray.Length - 1)
                        {
                            tempPosD += new Vector2Int(0, -1);
                            FillTileInfo DInfo = AllTiles.Find(c => c.logicPos == tempPosD);
                            if (DInfo == null)
                                break;
                            else if (DInfo.idiomIndex == -1)
                            {
                                curIndexInfos.Add(DInfo);
                            }
                            else if (DInfo.idiomIndex < curIndex)
                            {
                                curIndexInfos.Add(DInfo);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    for (int j = curIndexInfos.First().logicPos.y; j >= curIndexInfos.Last().logicPos.y; j--)
                    {
                        int y = j;
                        infoTempList.Add(AllTiles.Find(c => (c.logicPos.y == y && c.logicPos.x == curIndexInfos.First().logicPos.x)));
                    }

                    List<int> removeIndexes = new List<int>();
                    foreach (FillTileInfo vInfo in infoTempList)
                    {
                        foreach (List<FillTileInfo> fillInfos in IdiomTiles)
                        {
                            if (fillInfos.Find(c => c.logicPos == vInfo.logicPos) != null)
                            {
                                removeIndexes.Add(infoTempList.IndexOf(vInfo));
                            }
                        }
                    }
                    for (int j = 0; j < infoTempList.Count; j++)
                    {
                        if (!removeIndexes.Contains(j))
                        {
                            infoTempList[j].character = charArray[j];
                        }
                    }
                    IdiomTiles.Add(infoTempList);
                }
            }
        }

        // Blanks are picked by idiomIndex -1 after grouping, so each one already carries the
        // character its group assigned.
        foreach (FillTileInfo item in AllTiles)
        {
            if (item.idiomIndex == -1)
            {
                FillTiles.Add(item);
            }
        }
        List<FillTileInfo> charInfos = new List<FillTileInfo>();
        foreach (FillTileInfo fillTile in FillTiles)
        {
            // Inserts each blank at a random slot from 0 to the current count inclusive. Inserting
            // this way builds a uniformly random order of the blanks' characters for the tray.
            int i = UnityEngine.Random.Range(0, charInfos.Count + 1);
            charInfos.Insert(i, fillTile);
        }

        for (int i = 0; i < charInfos.Count; i++)
        {
            // GetAvaLogicPosByIndex reads FillTiles.Count, so FillTiles must be complete before
            // this loop. Example: 20 blanks use 7 columns, so index 15 lands at (2, 1).
            AvailableTileInfo aInfo = new AvailableTileInfo() { logicPos = GetAvaLogicPosByIndex(i), character = charInfos[i].character };
            AvailableTiles.Add(aInfo);
        }
    }

    /// <summary>
    /// 创建填空Tile
    /// </summary>
    void BuildTiles()
    {
        foreach (FillTileInfo tileInfo in AllTiles)
        {
            GameObject tileObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/IdiomFillGameView/FillGameTile")) as GameObject;
            tileObj.transform.SetParent(tilesParent);
            tileObj.transform.localScale = Vector3.one;
            // Both texts show the tile's character. MatchText stays hidden, and the tile script
            // can reveal it when the tile is solved.
            tileObj.transform.Find("TileImage/CharacterText").GetComponent<TextMeshProUGUI>().text = tileInfo.character.ToString();
            tileObj.transform.Find("TileImage/MatchText").GetComponent<TextMeshProUGUI>().text = tileInfo.character.ToString();
            tileObj.transform.Find("TileImage/MatchText").gameObject.SetActive(false);
            tileObj.transform.localPosition = GetLocalPosByLogicPos(tileInfo.logicPos);
            if (tileInfo.isNeedFill)
            {
                tileObj.GetComponent<FillGameTile>().SetTileAsFillArea();
            }
            // Every later lookup, such as tapping, linking and hints, finds records by this
            // transform, so this is the only place where a record is tied to its object.
            tileInfo.trans = tileObj.transform;
            tileObj.GetComponent<FillGameTile>().RememberPos();
        }

        // The frame starts on the first blank in FillTiles, so FillTiles must not be empty;
        // First() throws on an empty list.
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/IdiomFillGameView/Frame")) as GameObject;
        obj.transform.SetParent(tilesParent);
        obj.transform.localPosition = FillTiles.First().trans.localPosition;
        obj.transform.localScale = Vector3.one;
        FrameObj = obj;

        SelectedTile = FillTiles.First();
        // The frame is parented to the selected tile so it rides along during the drop animation.
        // CanTapTile rejects taps until the frame is moved back under tilesParent.
        FrameObj.transform.SetParent(SelectedTile.trans);

        List<FillTileInfo> dropList = new List<FillTileInfo>();
        // Orders the drop from the bottom row up, left to right within each row, across the full
        // 9x9 range used by GetLogicPosByIndex.
        for (int i = 1; i <= 9; i++)
        {
            for (int j = 1; j <= 9; j++)
            {
                FillTileInfo info = AllTiles.Find(c => c.logicPos == new Vector2Int(j, i));
                if (info != null)
                {
                    dropList.Add(info);
                }
            }
        }
        int count = 0;

        //首先设置好计时器，保证动画执行完关卡信息初始化
        float time = dropTime-0.4f;
        float waitTime = time / dropList.Count;

        MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(dropList.Count, waitTime, () =>
        {
            System.Action endAction=null;
            // Only the last dropped tile carries the end action, which returns the frame to
            // tilesParent at the selected tile's world position and so re-enables tapping.
            if(count == dropList.Count - 1)
            {
                endAction = () =>
                {
                    FrameObj.transform.SetParent(tilesParent);
                    FrameObj.transform.position = SelectedTile.trans.position;
                };
            }
            dropList[count].trans.GetComponent<FillGameTile>().TileDrop(endAction);
            count++;
        }));
    }

    /// <summary>
    /// 获取Tile的逻辑坐标
    /// </summary>
    /// <param name="index">序号</param>
    /// <returns>对应逻辑坐标</returns>
    Vector2Int GetLogicPosByIndex(int index)
    {
        // Maps a flat index in row-major order from the top. Index 0 becomes (1,9), 8 becomes
        // (9,9), 9 becomes (1,8), and 80 becomes (9,1). Indexes past 80 would give y of 0 or less.
        return new Vector2Int( index%9+1, 9 - index / 9);
    }

    static float dropTime = 1f;    //动画时间

    /// <summary>
    /// 逻辑坐标转换为本地坐标（左下角为原点，一格为112单位长）
    /// </summary>
    /// <param name="logicPos">logicPos</param>
    /// <returns>本地坐标</returns>
    Vector3 GetLocalPosByLogicPos(Vector2Int logicPos)
    {
        // For example, (1,1) maps to (-448,-448) and (9,9) to (448,448). The Vector2 is widened to
        // a Vector3 with z = 0.
        return new Vector2(-448 + (logicPos.x - 1) * 112,
            -448 +(logicPos.y-1)*112);
    }

    /// <summary>
    /// 可选框Tile序号与逻辑坐标转换
    /// </summary>
    /// <param name="index">index</param>
    /// <returns>逻辑坐标</returns>
    Vector2Int GetAvaLogicPosByIndex(int index)
    {
        // Picks 6, 7 or 8 columns from the blank count and fills rows from y=3 downwards. For
        // example, 10 blanks with 6 columns put index 7 at (2,2).
        if (FillTiles.Count <= 18)
            return new Vector2Int(index % 6 + 1, 3 - index / 6);
        else if (FillTiles.Count <= 21)
            return new Vector2Int(index % 7 + 1, 3 - index / 7);
        else
            return new Vector2Int(index % 8 + 1, 3 - index / 8);
    }

    Vector3 GetAvaLocalPosByLogicPos(Vector2Int logicPos)
    {
        // Uses AvailableTiles.Count, which equals the FillTiles count used for the logical slot.
        // More than 12 tiles shrink the row step to 117.6. More than 18 or 21 tiles shrink the
        // column step to 144 or 126, matching the 7 or 8 columns.
        if (AvailableTiles.Count > 21)
            return new Vector3(-432 + (logicPos.x - 1) * 126,
                -109.2f + (logicPos.y - 1) * 168*0.7f);
        else if (AvailableTiles.Count > 18)
            return new Vector3(-432 + (logicPos.x - 1) * 144,
                -109.2f + (logicPos.y - 1) * 168*0.7f);
        else if (AvailableTiles.Count > 12)
            return new Vector3(-420 + (logicPos.x - 1) * 168,
                -109.2f + (logicPos.y - 1) * 168*0.7f);
        else
            return new Vector3(-420 + (logicPos.x - 1) * 168,
                             -252 + (logicPos.y - 1) * 168);
    }

    /// <summary>
    /// 创建可选Tile
    /// </summary>
    void BuildAvailableTiles()
    {
        // Above 12 tray tiles, both the tile size and the font size are scaled by 0.8.
        float rate = 1;
        if (AvailableTiles.Count > 12)
            rate = 0.8f;

        foreach (AvailableTileInfo aInfo in AvailableTiles)
        {
            GameObject aObj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/IdiomFillGameView/AvailableTileObj")) as GameObject;
            aObj.transform.SetParent(availableTilesParent);
            aObj.transform.localScale = Vector3.one;
            aObj.transform.localPosition = GetAvaLocalPosByLogicPos(aInfo.logicPos);
            //总结：10个方块为168，12个144缩小至原来的0.8倍,14个126
            aObj.transform.GetComponent<RectTransform>().sizeDelta *= rate;

            aObj.transform.Find("AvailableTile/CharacterText").GetComponent<TextMeshProUGUI>().text = aInfo.character.ToString();
            var textMesh = aObj.transform.Find("AvailableTile/CharacterText").GetComponent<TextMeshProUGUI>();
            textMesh.fontSize = textMesh.fontSize * rate;
            aObj.transform.Find("TileBg/BgText").GetComponent<TextMeshProUGUI>().text = aInfo.character.ToString();
            aInfo.trans = aObj.transform;
        }
    }

    #endregion

    #region 逻辑计算

    /// <summary>
    /// 判断当前是否可以触碰Tile
    /// </summary>
    /// <returns>是否可以触碰</returns>
    public bool CanTapTile()
    {
        // Tapping is allowed only when every tile reports that it can be touched and the frame is
        // back under tilesParent, which happens after the drop animation ends.
        bool isAllCanTouch = true;
        foreach (FillTileInfo item in AllTiles)
        {
            if (item.trans.GetComponent<FillGameTile>().CanTouchTile() == false)
            {
                isAllCanTouch = false;
            }
        }
        return (FrameObj.transform.parent == tilesParent)&&isAllCanTouch;
    }

    /// <summary>
    /// Links the tray tile only when the selected blank is still free, and returns true. Otherwise
    /// it returns false and leaves everything unchanged. A transform not found in AvailableTiles
    /// gives a null link, which still returns true.
    /// </summary>
    public bool ConnectSelectedTileWithAvailableTile(Transform avaTrans)
    {
        AvailableTileInfo avaInfo = AvailableTiles.Find(c => c.trans == avaTrans);

        bool isSelectedTileConnected = true;
        if (SelectedTile.linkedAvailableTile != null)//说明可选框Tile已连接
        {
            isSelectedTileConnected = false;
        }
        else
        {
            SelectedTile.Init();
            SelectedTile.linkedAvailableTile = avaInfo;
        }

        return isSelectedTileConnected;
    }

    /// <summary>
    /// Unlinks whichever blank holds this tray tile and returns that blank's transform; if none
    /// holds it, SelectedTile's transform is returned.
    /// </summary>
    public Transform DisconnectSelectedTileWithAvailableTile(Transform avaTrans)
    {
        AvailableTileInfo avaInfo = AvailableTiles.Find(c => c.trans == avaTrans);
        Transform tempTileTrans = SelectedTile.trans;
        foreach (FillTileInfo fillInfo in FillTiles)
        {
            if (fillInfo.linkedAvailableTile != null&& fillInfo.linkedAvailableTile==avaInfo)
            {
                foreach (List<FillTileInfo> idioms in IdiomTiles)
                {
                    // Find returns null when no tile in the group holds the tray tile, and
                    // Contains(null) is then false. The test therefore means the group contains
                    // this link.
                    if (idioms.Contains(idioms.Find(c => c.linkedAvailableTile == avaInfo)))
                    {
                        bool isAllLinked = true;
                        foreach (FillTileInfo info in idioms)
                        {
                            if (info.isNeedFill && info.linkedAvailableTile == null)
                            {
                                isAllLinked = false;
                            }
                        }
                        // If the group was fully linked before this removal, ChangeTileColor is
                        // called on each of its tray tiles before the link is dropped.
                        if (isAllLinked)
                        {
                            foreach (FillTileInfo info in idioms)
                            {
                                if (info.isNeedFill)
                                {
                                    info.linkedAvailableTile.trans.GetComponent<AvailableTileObj>().ChangeTileColor();
                                }
                            }
                        }
                    }
                }

                // Resets the frame in case a failed grade had turned it red.
                FrameToOriginSprite();
                fillInfo.linkedAvailableTile = null;
                tempTileTrans = fillInfo.trans;
            }
        }

        return tempTileTrans;
    }

    public bool CheckIdiomTile()
    {
        bool isAnyNotMatch = false;
        foreach (List<FillTileInfo> idioms in IdiomTiles)
        {
            // Considers only groups that still contain a blank. Solved groups have isNeedFill
            // cleared on all their blanks, so they are skipped here.
            if (idioms.Contains(idioms.Find(c => c.isNeedFill)))
            {
                // Only idioms without an empty blank are graded.
                bool hasEmptyBlank = false;
                foreach (FillTileInfo info in idioms)
                {
                    if (info.isNeedFill && info.linkedAvailableTile == null)
                    {
                        hasEmptyBlank = true;
                        break;
                    }
                }
                if (!hasEmptyBlank)
                {
                    bool isAllMatch = true;
                    foreach (FillTileInfo info in idioms)
                    {
                        // Grading compares each blank's assigned character with the character of
                        // the tray tile linked to it. Given tiles are not checked.
                        if (info.isNeedFill&&info.character != info.linkedAvailableTile.character)
                        {
                            isAllMatch = false;
                            break;
                        }
                    }
                    if (isAllMatch)
                    {
                        foreach (FillTileInfo info in idioms)
                        {
                            if (info.isNeedFill)
                            {
                                info.trans.GetComponent<FillGameTile>().FindMatch();
                                // Clearing isNeedFill marks the blank as solved. This removes it
                                // from FillTiles-based selection, from grading, and from the
                                // finish check.
                                info.isNeedFill = false;
                                info.linkedAvailableTile.trans.GetComponent<AvailableTileObj>().MatchSuccess();
                            }
                            info.trans.GetComponent<FillGameTile>().MatchSuccess();
                            info.trans.GetComponent<FillGameTile>().ShowCoinAni(0);
                            // The group position is passed so that the scale animation can differ
                            // per tile along the idiom.
                            info.trans.GetComponent<FillGameTile>().TileScaleAni(idioms.IndexOf(info));
                        }

                        // When the selected blank also belongs to a crossing group with no blanks
                        // left, that group plays its success effects too. The scan stops at the
                        // first crossing group that still has a blank.
                        foreach (List<FillTileInfo> crossIdioms in IdiomTiles)
                        {
                            if (crossIdioms.Contains(SelectedTile)&& crossIdioms!=idioms)
                            {
                                if (crossIdioms.Find(c => c.isNeedFill) != null)
                                {
                                    break;
                                }
                                else
                                {
                                    foreach (FillTileInfo info in crossIdioms)
                                    {
                                        info.trans.GetComponent<FillGameTile>().MatchSuccess();
                                        info.trans.GetComponent<FillGameTile>().ShowCoinAni(0);
                                        info.trans.GetComponent<FillGameTile>().TileScaleAni(crossIdioms.IndexOf(info));
                                    }
                                }
                            }
                        }

                        // Raises the combo multiplier and restarts its countdown. Stars are not
                        // added here.
                        IncreaseStarRewardTimes();
                        RefreshStarRewardTimes();
                        //填对结束
                    }
                    else
                    {
                        Singleton<SoundController>.Instance.PlayNotMatch();
                        foreach (FillTileInfo info in idioms)
                        {
                            if (info.isNeedFill)
                            {
                                info.linkedAvailableTile.trans.GetComponent<AvailableTileObj>().MatchFailed();
                            }
                        }
                        // Several groups can be graded in one call, and any single failure makes
                        // the result true. A failure keeps the links in place and drops the
                        // multiplier back to x1.
                        isAnyNotMatch = true;
                        //填错结束
                        FrameToNotMatchSprite();
                        ResetAfterNotMatch();
                    }
                }
            }
        }

        // Runs after every grading pass, so solving the last group triggers level completion
        // within the same call.
        CheckIsFinishLevel();
        return isAnyNotMatch;
    }

    public void CheckIsFinishLevel()
    {
        bool hasBlankToFill = false;
        // The level is complete when no blank still has isNeedFill set.
        foreach (FillTileInfo info in FillTiles)
        {
            if (info.isNeedFill)
            {
                hasBlankToFill = true;
                break;
            }
        }
        if (!hasBlankToFill)
        {
            if (isFillGame)
            {
                AddFinishTimes();
                // Stars are recorded now, before ResetProgressAndStar clears the count 0.5 s
                // later.
                RecordFillGameLevel_Star(GetCurLevel(), mCurrentLevelStarCount);
                Singleton<FinishLevelViewController>.Instance.SetIdiomList(IdiomList);
                lastFinishLevel = GetCurLevel();
            }
            else
            {
                // Poetry mode sends only the first idiom to the finish view and lets
                // PoetryGameViewController record completion and stars.
                Singleton<FinishLevelViewController>.Instance.SetIdiomList(new List<string>() { IdiomList.First() });
                Singleton<PoetryGameViewController>.Instance.AddFinishTimes();
                Singleton<PoetryGameViewController>.Instance.LastFinishLevel = UserDataController.Instance.LevelData.PoetryGameCurrentLevel;
                Singleton<PoetryGameViewController>.Instance.RecordLevel_Star(
                    UserDataController.Instance.LevelData.PoetryGameCurrentLevel,
                    mCurrentLevelStarCount);
            }
            //完整做完一关

            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.5f, () =>
            {
                ResetProgressAndStar();

                FinishLevel();
            }));

            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(1f, () =>
            {
                if (!isFillGame)
                {
                    ViewController.CloseView(ViewName.IDIOM_FILL_GAME_VIEW);
                    // Loads the poetry level that NextLevel has already advanced, then switches
                    // back to fill mode for whatever opens this view next.
                    Singleton<PoetryGameViewController>.Instance.LoadDataFromJson(UserDataController.Instance.LevelData.PoetryGameCurrentLevel);
                    ViewController.ShowNormalView(ViewName.POETRY_GAME_VIEW);
                    ViewController.ShowNormalView(ViewName.FINISH_LEVEL_VIEW);
                    isFillGame = true;
                }
                else
                {
                    ViewController.ShowNormalView(ViewName.FINISH_LEVEL_VIEW);

                    BuildGame();
                }
            }));
        }
    }

    void CleanObj()
    {
        // Kills any running frame tween, such as the move started in FrameMoveToSelectedFillTile,
        // before destroying the frame. The lists keep their records until the next
        // GetAllListParams clears them.
        FrameObj.transform.DOKill();
        UnityEngine.Object.Destroy(FrameObj);

        foreach (FillTileInfo fillInfo in AllTiles)
        {
            UnityEngine.Object.Destroy(fillInfo.trans.gameObject);
        }

        foreach (AvailableTileInfo avaInfo in AvailableTiles)
        {
            UnityEngine.Object.Destroy(avaInfo.trans.gameObject);
        }
    }

    /// <summary>
    /// Cleanup comes before NextLevel, so the objects destroyed are those of the level being left.
    /// </summary>
    private void FinishLevel()
    {
        CleanObj();

        NextLevel();
    }

    /// <summary>
    /// Moves only to a blank still needing a fill; taps on given tiles, solved tiles or unknown
    /// transforms are ignored. SelectedTile changes at once, and the 0.1 s tween only animates the
    /// frame.
    /// </summary>
    public void FrameMoveToSelectedFillTile(Transform selectedTrans)
    {
        FillTileInfo selectedInfo = AllTiles.Find(c => c.trans == selectedTrans);

        if (selectedInfo != null && FillTiles.Contains(selectedInfo) && selectedInfo.isNeedFill)
        {
            FrameObj.transform.DOLocalMove(selectedTrans.localPosition, 0.1f);
            SelectedTile = selectedInfo;
            FrameToOriginSprite();
        }
    }

    public void FrameMoveToNextFillTile()
    {
        // Returns when no unlinked blank remains. The final cycling loop relies on this return,
        // because without it the loop would never end.
        if (FillTiles.Find(c => c.linkedAvailableTile == null && c.isNeedFill) == null)
            return;

        Transform tempTrans = SelectedTile.trans;

        List<List<FillTileInfo>> unfinishIdioms = new List<List<FillTileInfo>>();
        foreach (List<FillTileInfo> fillInfos in IdiomTiles)
        {
            // First choice is another unlinked blank in a group containing the selected tile.
            if (fillInfos.Contains(SelectedTile))
            {
                if (fillInfos.Contains(fillInfos.Find(c => c.isNeedFill && c!= SelectedTile && c.linkedAvailableTile==null)))
                {
                    unfinishIdioms.Add(fillInfos);
                }
            }
        }

        if (unfinishIdioms.Count != 0)
        {
            //横纵坐标是否相同
            bool IsSameHoriPos = (unfinishIdioms[0].First().logicPos - unfinishIdioms[0].Last().logicPos).y == 0;
            List<FillTileInfo> unfinishIdiom = new List<FillTileInfo>();
            if (IsSameHoriPos || unfinishIdioms.Count == 1)
            {
                unfinishIdiom = unfinishIdioms[0];
            }
            else
            {
                unfinishIdiom = unfinishIdioms[1];
            }
            tempTrans = unfinishIdiom.Find(c => c != SelectedTile && c.isNeedFill && c.linkedAvailableTile == null).trans;
        }

        // Second choice: walk the selected tile's first group, and at each tile look for a
        // crossing group that still has an unlinked blank.
        if (tempTrans == SelectedTile.trans)
        {
            List<FillTileInfo> selectedIdiomGroup = IdiomTiles.Find(c => c.Contains(SelectedTile));
            foreach (FillTileInfo info in selectedIdiomGroup)
            {
                List<FillTileInfo> otherIdiomGroup = IdiomTiles.Find(
                    c => c != selectedIdiomGroup && c.Contains(info) &&
                    c.Contains(c.Find(b => b.isNeedFill && b.linkedAvailableTile == null)));
                if (otherIdiomGroup != null)
                {
                    tempTrans = otherIdiomGroup.Find(c => c != info && c.isNeedFill && c.linkedAvailableTile == null).trans;
                    break;
                }
            }
        }
        // Last resort: step forward through FillTiles, wrapping around, to the next unlinked
        // blank. If the selected tile is the only one, the walk comes back to it.
        if (tempTrans == SelectedTile.trans)
        {
            //反正都没按顺序，都往前找
            int index = FillTiles.IndexOf(SelectedTile);
            do
            {
                index++;
                if (index >= FillTiles.Count)
                {
                    index = 0;
                }
            } while (!FillTiles[index].isNeedFill || FillTiles[index].linkedAvailableTile != null);
            tempTrans = FillTiles[index].trans;
        }
        FrameMoveToSelectedFillTile(tempTrans);
    }

    public void FrameMoveToLastLinkedTile(Transform tileTrans)
    {
        FrameMoveToSelectedFillTile(tileTrans);
    }

    public Vector3 GetSelectedTilePos()
    {
        return SelectedTile.trans.position;
    }

    #endregion

    #region 星星与时间管理

    public void RefreshProgressBar()
    {
        // The timer runs only while a combo is active (multiplier above 1) and the game is not
        // paused.
        if (mCurrentLevelStarRewardTimes == 1)
            return;
        if (isPause)
            return;

        // Advances by Time.deltaTime, so it expects one call per frame.
        passedTime += Time.deltaTime;

        // Example: at x3 the window is 7 s, so after 3.5 s the fraction is (7-3.5)/7 = 0.5.
        // SetProgressBar must be assigned before this runs.
        progressAmount = (GetReduceRewardStarCountTime() - passedTime) / GetReduceRewardStarCountTime();
        SetProgressBar(progressAmount);

        // Near zero the combo expires: the bar empties, the multiplier drops to x1 and the timer
        // resets, which also stops further ticks.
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

    /// <summary>
    /// Must be called before BuildGame, because ResetProgressAndStar writes the count and
    /// multiplier texts through these transforms.
    /// </summary>
    public void SetStarObjsTrans(Transform starImage, Transform starText, Transform starRewardTimesText)
    {
        mStarImage = starImage;
        mStarText = starText;
        mStarRewardTimesText = starRewardTimesText;
    }

    public void AddStar(int times = 0)
    {
        // Passing 0, or nothing, adds the current multiplier; at x3 that is 3 stars. Any other
        // value is added as given.
        if (times == 0)
            times = mCurrentLevelStarRewardTimes;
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

    private void IncreaseStarRewardTimes()
    {
        // The first success after a reset goes from x1 to x2. This starts the countdown, since
        // RefreshProgressBar ignores x1. The combo sound index is the new multiplier minus 1.
        mCurrentLevelStarRewardTimes++;
        FillProgressBar();
        ResetPassedTime();
        progressAmount = 1;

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
        // Shows the multiplier with an "x" prefix, for example "x2".
        mStarRewardTimesText.GetComponent<TextMeshProUGUI>().text = "x" + mCurrentLevelStarRewardTimes;
    }

    private float GetReduceRewardStarCountTime()
    {
        // Each step of the multiplier shortens the window by one second: x2 gives 8 s and x5 gives
        // 5 s. From x10 up the window is zero or negative.
        return 10 - 1 * mCurrentLevelStarRewardTimes;

    }

    /// <summary>
    /// A wrong answer keeps the stars already earned but ends the combo.
    /// </summary>
    private void ResetAfterNotMatch()
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarRewardTimes();
    }

    /// <summary>
    /// Clears everything, including the star count. It is used at level start and shortly after
    /// completion, once the stars have been recorded.
    /// </summary>
    public void ResetProgressAndStar()
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarCount();
        ResetStarRewardTimes();
    }

    public void ShowStarAni(Vector3 startPos)
    {
        FlyAniController.StarFlyAni(mStarText.GetComponent<TextMeshProUGUI>(), mStarImage, startPos, mCurrentLevelStarCount, mCurrentLevelStarRewardTimes, mCurrentLevelStarRewardTimes);
        // Integer division sets the number of star sounds, with a minimum of one. x1 gives 1, x5
        // gives 2 and x6 gives 3. They play 0.075 s apart after a 0.8 s delay.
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
            }));
        });
    }

    #endregion

    #region 右下角按钮

    /// <summary>
    /// 暂停游戏
    /// </summary>
    public void PauseGame()
    {
        // Within this class the pause flag only stops the combo timer in RefreshProgressBar and is
        // reported by IsGamePause.
        isPause = true;
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void ContinueGame()
    {
        isPause = false;
    }

    public bool IsGamePause()
    {
        return isPause;
    }

    public void OnHintButton()
    {
        // Unity's == reports destroyed objects as null. This early exit therefore also covers tray
        // tiles destroyed by CleanObj while the next board is pending.
        if(AvailableTiles.Contains(AvailableTiles.Find(c => c.trans == null)))
        {
            return;
        }

        if (AvailableTiles.Count == 0)
        {
            return;
        }

        // When no hints are left, the video reward view opens instead and no hint is spent.
        if (!IsHintBtnCountEnough())
        {
            ShowVideoRewardHintBtnView();
            return;
        }

        // The hint is spent before candidates are searched, so it is consumed even if no tray tile
        // carries the selected blank's character.
        ReduceHintBtnCount();
        List<AvailableTileInfo> possibleTiles = new List<AvailableTileInfo>();
        foreach (AvailableTileInfo info in AvailableTiles)
        {
            if (info.character == SelectedTile.character && !info.trans.GetComponent<AvailableTileObj>().IsMatched())
            {
                possibleTiles.Add(info);
            }
        }
        // With a single candidate already placed elsewhere, it is sent home and unlinked, then
        // clicked after 0.2 s to go to the selected blank. An unplaced candidate is clicked at
        // once.
        if (possibleTiles.Count == 1)
        {
            if (possibleTiles.First().trans.GetComponent<AvailableTileObj>().IsMoved())
            {
                possibleTiles.First().trans.GetComponent<AvailableTileObj>().TileMoveToOrigin();
                DisconnectSelectedTileWithAvailableTile(possibleTiles.First().trans);
                MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.2f, () =>
                {
                    possibleTiles.First().trans.GetComponent<AvailableTileObj>().OnTileClick();
                }));
            }
            else
            {
                possibleTiles.First().trans.GetComponent<AvailableTileObj>().OnTileClick();
            }
            return;
        }

        // With several candidates, those already sitting on a blank with the matching character
        // are skipped. Only the first remaining candidate is acted on, using the same
        // return-and-click path.
        foreach (AvailableTileInfo info in possibleTiles)
        {
            if (info.trans.GetComponent<AvailableTileObj>().IsMoved())
            {
                if (AllTiles.Find(c => c.linkedAvailableTile == info).character == info.character)
                {
                    continue;
                }
                info.trans.GetComponent<AvailableTileObj>().TileMoveToOrigin();
                DisconnectSelectedTileWithAvailableTile(info.trans);
                MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.2f, () =>
                {
                    info.trans.GetComponent<AvailableTileObj>().OnTileClick();
                }));
                return;
            }
            info.trans.GetComponent<AvailableTileObj>().OnTileClick();
            return;
        }
    }

    /// <summary>
    /// 判断当前提示道具是否足够
    /// </summary>
    /// <returns></returns>
    public bool IsHintBtnCountEnough()
    {
        return GetHintBtnCount() > 0;
    }

    /// <summary>
    /// 减少提示道具数量
    /// </summary>
    public void ReduceHintBtnCount()
    {
        // Consumes from the counter of the active mode, then redraws the label.
        if (isFillGame)
        {
            UserDataController.Instance.BackpackData.UserFillGameBtnTools.HintBtnCount--;
        }
        else
        {
            UserDataController.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount--;
        }
        RefreshHintCount();
    }

    /// <summary>
    /// 打开观看广告界面
    /// </summary>
    public void ShowVideoRewardHintBtnView()
    {
        if (isFillGame)
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton, GameType.FillGame);
        }
        else
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton, GameType.PoetryGame);
        }
    }

    /// <summary>
    /// 获取当前提示钮数量
    /// </summary>
    /// <returns></returns>
    public int GetHintBtnCount()
    {
        // Reads the fill-game counter unless poetry mode is active.
        int temp = UserDataController.Instance.BackpackData.UserFillGameBtnTools.HintBtnCount;
        if (!isFillGame)
        {
            temp = UserDataController.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount;
        }
        return temp;
    }

    /// <summary>
    /// 刷新提示道具显示
    /// </summary>
    public void RefreshHintCount()
    {
        TextMeshProUGUI hintText = tilesParent.parent.Find("BottomWidgets/HintButton/CountText").GetComponent<TextMeshProUGUI>();
        hintText.text = UserDataController.Instance.BackpackData.UserFillGameBtnTools.HintBtnCount.ToString();
        if (!isFillGame)
        {
            hintText.text = UserDataController.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount.ToString();
        }
        // In fill mode an empty counter replaces the number with a "free" label, since tapping
        // then opens the video reward view. In poetry mode,
        // PoetryGameViewController.IsHintBtnEmpty decides instead of this class's count.
        if (!IsHintBtnCountEnough() && isFillGame) 
        {
            hintText.text = "免费";
            return;
        }
        if (!isFillGame && Singleton<PoetryGameViewController>.Instance.IsHintBtnEmpty())
        {
            hintText.text = "免费";
        }
    }

    public void RefreshCoinCount()
    {
        // The coin label is found by a fixed path under the tiles area's parent.
        tilesParent.parent.Find("TopWidgets/CoinBg/CoinText").GetComponent<TextMeshProUGUI>().text = UserDataController.Instance.BackpackData.UserCoin.ToString();
    }

    public void RefreshFillGameView()
    {
        RefreshHintCount();
        RefreshCoinCount();
    }

    /// <summary>
    /// Shakes every unsolved group whose blanks are all linked, without changing links or grading
    /// state. The not-match sound plays once for each tile in such a group.
    /// </summary>
    public void IdiomTilesShake()
    {
        List<FillTileInfo> offInfos = new List<FillTileInfo>();
        foreach (List<FillTileInfo> idioms in IdiomTiles)
        {
            if (idioms.Contains(idioms.Find(c => c.isNeedFill)))
            {
                bool isAllLinked = true;
                foreach (FillTileInfo info in idioms)
                {
                    if (info.isNeedFill && info.linkedAvailableTile == null)
                    {
                        isAllLinked = false;
                        break;
                    }
                }
                if (isAllLinked)
                {
                    foreach (FillTileInfo info in idioms)
                    {
                        Singleton<SoundController>.Instance.PlayNotMatch();
                        if (info.isNeedFill)
                        {
                            // Each linked tray tile shakes with two callbacks that hide and then
                            // show the blank beneath it; given tiles run their own shake.
                            info.linkedAvailableTile.trans.GetComponent<AvailableTileObj>().TileShake(
                                () =>
                                {
                                    info.trans.GetComponent<FillGameTile>().SetTileActive(false);
                                },
                                () =>
                                {
                                    info.trans.GetComponent<FillGameTile>().SetTileActive(true);
                                });
                        }
                        else
                        {
                            info.trans.GetComponent<FillGameTile>().TileShake();
                        }
                    }
                }
            }
        }
    }

    #endregion

    #region 记录关卡信息

    /// <summary>
    /// 记录通关星级
    /// </summary>
    /// <param name="level">关卡</param>
    /// <param name="star">星星数</param>
    public void RecordFillGameLevel_Star(int level, int star)
    {
        // Keeps only the best result. For example, if 5 stars are stored and a new run earns 3,
        // the 5 stays. The data is saved in every case.
        if (UserDataController.Instance.LevelData.FillGameLevel_Star.ContainsKey(level))
        {
            //只有当新通关得星更多才记录
            if (UserDataController.Instance.LevelData.FillGameLevel_Star[level] < star)
            {
                UserDataController.Instance.LevelData.FillGameLevel_Star[level] = star;
            }
        }
        else
        {
            UserDataController.Instance.LevelData.FillGameLevel_Star[level] = star;
        }
        UserDataController.Instance.Save();
    }

    /// <summary>
    /// 获取某关卡的通关星级
    /// </summary>
    /// <param name="level">关卡</param>
    /// <returns>通关星级</returns>
    public int GetStarByLevel(int level)
    {
        // Reading an unseen level stores 0 for it and saves, so this getter writes to user data.
        if (!UserDataController.Instance.LevelData.FillGameLevel_Star.ContainsKey(level))
        {
            UserDataController.Instance.LevelData.FillGameLevel_Star[level] = 0;
        }
        UserDataController.Instance.Save();
        return UserDataController.Instance.LevelData.FillGameLevel_Star[level];
    }

    /// <summary>
    /// 修改当前关卡
    /// </summary>
    /// <param name="level">关卡</param>
    public void StartLevel(int level)
    {
        // Saves the chosen level before rebuilding, so BuildGame reads it back as the current
        // level.
        UserDataController.Instance.LevelData.FillGameCurrentLevel = level;

        UserDataController.Instance.Save();

        StartCurLevel();
    }

    /// <summary>
    /// CleanObj needs the frame from an earlier build, so this restart must follow at least one
    /// BuildGame.
    /// </summary>
    public void StartCurLevel()
    {
        //关闭滚条
        ResetProgressAndStar();

        //销毁现在的tile
        CleanObj();

        BuildGame();

        RefreshViewLevelText();
        RefreshFillGameView();
    }

    public void AddFinishTimes()
    {
        // Increments and saves at once. It is called once for each completed fill level in
        // CheckIsFinishLevel.
        UserDataController.Instance.LevelData.FillGameFinishLevelTimes += 1;
        UserDataController.Instance.Save();
    }

    #endregion

}
