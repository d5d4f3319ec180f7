/*
 * Runs one poetry fill-in level: a level config supplies the title, author, rows of text, blank
 * positions and extra decoy characters, and from these the code builds a character grid and a
 * shuffled tray of answer and decoy tiles. The player links tray tiles to blanks through
 * SelectedTile, and CheckPoetrySentenceMatch judges each row once all its blanks are linked. When
 * no blank is left, FinishLevel saves stars and rebuilds the next level after short delays. A
 * timer-driven progress bar governs a combo multiplier that scales the stars each award gives.
 * InitController, SetPoetryTrans and SetStarObjsTrans come first, then StartLevel or
 * StartCurLevel; level numbers that are multiples of ten open the idiom fill view instead.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using System.Linq;
using BrameToUtil;
using BrameTo;

/// <summary>
/// The tile lists share the same PoetryTileInfo objects, so clearing isFillArea or a link through
/// one list shows in all the others.
/// </summary>
public class PoetryGameViewController : Singleton<PoetryGameViewController>
{
    #region Private Fields

    /// <summary>
    /// Every grid cell, top row first and left to right within a row; logicPos x counts columns
    /// from 1 at the left and y counts rows from 1 at the bottom.
    /// </summary>
    private List<PoetryTileInfo> AllTiles;
    /// <summary>
    /// Blanks sorted top row first, then left to right; solved blanks stay in the list with
    /// isFillArea cleared.
    /// </summary>
    private List<PoetryTileInfo> FillTiles;
    /// <summary>
    /// Grid rows from top to bottom, each left to right, holding the same objects as AllTiles.
    /// </summary>
    private List<List<PoetryTileInfo>> PoetrySentenceTiles;
    /// <summary>
    /// Tray tiles; OnFindButton removes entries, so its count can drop during a level.
    /// </summary>
    private List<PoetryAvailableTileInfo> AvaTiles;

    private GameObject SelectedFrameObj;
    /// <summary>
    /// The blank that the next placed tray tile is linked to; it points at a real blank only after
    /// BuildFrame.
    /// </summary>
    private PoetryTileInfo SelectedTile;

    /// <summary>
    /// Column count is taken from the first sentence's length and row count from the number of
    /// sentences.
    /// </summary>
    private int PoetryWidth;
    private int PoetryHeight;
    #endregion

    private string mPoetryTitle;
    private string mPoetryAuthor;
    private List<string> mPoetrySentences;
    /// <summary>
    /// Blank positions with the config's x and y swapped, so they match the logicPos values built
    /// in SetAllList.
    /// </summary>
    private List<Vector2Int> mFillTileLogicPos;

    /// <summary>
    /// Decoy characters; only the first character of each string becomes a tray tile.
    /// </summary>
    private List<string> mPuzzleCharacter;

    private Transform mPoetryTrans;
    private Transform mAvailableTilesTrans;
    /// <summary>
    /// Recorded once so each level offsets the grid from this origin instead of from the last
    /// level's shift.
    /// </summary>
    private Vector3 mPoetryTransOriginPos;

    /// <summary>
    /// Receives a fill from 0 to 1; it is called without a null check, so it must be assigned
    /// before BuildGame, which resets the bar.
    /// </summary>
    public System.Action<float> SetProgressBar;

    private int mCurrentLevelStarCount;
    /// <summary>
    /// Combo multiplier; it starts at 1, rises with each solved row and falls back to 1 on a wrong
    /// row or when the timer runs out.
    /// </summary>
    private int mCurrentLevelStarRewardTimes;
    
    private Transform mStarImage;
    private Transform mStarText;
    private Transform mStarRewardTimesText;
    private float progressAmount;
    private float passedTime;
    private bool isPause;

    private Vector3 poetryTitleOriginLocalPos;
    private Vector3 poetryAuthorOriginLocalPos;

    private PoetryGameLevelConfig LevelConfig;
    /// <summary>
    /// Set in FinishLevel before NextLevel advances the saved level, so it holds the level just
    /// finished.
    /// </summary>
    private int lastFinishLevel;

    public int LastFinishLevel
    {
        get { return lastFinishLevel; }
        set { lastFinishLevel = value; }
    }


    #region Public Method
    /// <summary>
    /// NextLevel wraps the level number back to 1 once it passes this value.
    /// </summary>
    public int MaxLevelIndex=100;

    /// <summary>
    /// Must run before every other method, since all lists are created here; SelectedTile is a
    /// placeholder until BuildFrame picks the first blank.
    /// </summary>
    public void InitController() 
    {
        AllTiles = new List<PoetryTileInfo>();
        FillTiles = new List<PoetryTileInfo>();
        PoetrySentenceTiles = new List<List<PoetryTileInfo>>();
        SelectedTile = new PoetryTileInfo();
        AvaTiles = new List<PoetryAvailableTileInfo>();
        mPoetrySentences = new List<string>();
        LevelConfig = new PoetryGameLevelConfig();

        mFillTileLogicPos = new List<Vector2Int>();
        mPuzzleCharacter = new List<string>();
    }

    /// <summary>
    /// The skip checks the saved current level, not index; on a multiple of ten nothing loads or is
    /// reported, and BuildGame then switches views. Index 7 loads "Level_7".
    /// </summary>
    public void LoadDataFromJson(int index)
    {
        if (Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel % 10 == 0)
        {
            return;
        }

        string jsonName = "Level_" + index;
        LevelConfig = PoetryGameLevelConfig.LoadFromJson(jsonName);
        LoadLevelData();
        
        MonoSingleton<Server>.Instance.ReportLevelStart("poetry", "stage01", index);
    }

    /// <summary>
    /// Copies the config into working fields, each setter clearing its list first so the data of a
    /// previous level does not remain.
    /// </summary>
    private void LoadLevelData() 
    {
        SetPoetryTitleAndAuthor();
        SetPoetrySentences();
        SetFillTileLogicPos();
        SetPuzzleCharacter();
    }

    private void SetPoetryTitleAndAuthor() 
    {
        mPoetryTitle = LevelConfig.poetryLevel.Title;
        mPoetryAuthor = LevelConfig.poetryLevel.Author;
    }

    private void SetPoetrySentences() 
    {
        mPoetrySentences.Clear();
        foreach (var sentence in LevelConfig.poetryLevel.Poetry)
        {
            mPoetrySentences.Add(sentence);
        }
    }

    private void SetFillTileLogicPos() 
    {
        mFillTileLogicPos.Clear();
        foreach (var pos in LevelConfig.poetryLevel.FillAreaIndex)
        {
            // A config entry with x 2 and y 5 is stored as (5, 2).
            var p = new Vector2Int
            {
                x = pos.y,
                y = pos.x
            };

            mFillTileLogicPos.Add(p);
        }
    }

    private void SetPuzzleCharacter() 
    {
        mPuzzleCharacter.Clear();
        foreach (var pC in LevelConfig.poetryLevel.Puzzle)
        {
            mPuzzleCharacter.Add(pC);
        }
    }

    /// <summary>
    /// Must run before BuildGame; the transform needs children named "Tiles", "PoetryTitleText" and
    /// "PoetryAuthor".
    /// </summary>
    public void SetPoetryTrans(Transform trans,Transform avaTrans) 
    {
        mPoetryTrans = trans;
        mAvailableTilesTrans = avaTrans;

        mPoetryTransOriginPos = mPoetryTrans.Find("Tiles").localPosition;

        poetryTitleOriginLocalPos = mPoetryTrans.Find("PoetryTitleText").localPosition;
        poetryAuthorOriginLocalPos = mPoetryTrans.Find("PoetryAuthor").localPosition;
    }

    /// <summary>
    /// Order matters: SetAllList sets the width and height that layout uses, and BuildTiles creates
    /// the transforms that BuildFrame positions the frame on.
    /// </summary>
    public void BuildGame()
    {
        if (Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel % 10 == 0)
        {
            ViewController.CloseView(ViewName.POETRY_GAME_VIEW, null);
            ViewController.ShowNormalView(ViewName.IDIOM_FILL_GAME_VIEW);
            Singleton<IdiomFillGameViewController>.Instance.IsFillGame = false;
            return;
        }

        ResetProgressAndStar();

        SetAllList();

        AdjustTilesVerticalPos();

        BuildTitleAndAuthor();

        BuildTiles();

        BuildAvailableTiles();

        BuildFrame();

        RefreshPoetryGameViewText();
    }

    /// <summary>
    /// Rebuilds all tile data for the loaded level and must follow LoadDataFromJson.
    /// </summary>
    public void SetAllList() 
    {
        AllTiles.Clear();
        FillTiles.Clear();
        AvaTiles.Clear();
        PoetrySentenceTiles.Clear();

        PoetryWidth = mPoetrySentences[0].ToCharArray().Length;
        PoetryHeight = mPoetrySentences.Count;

        for (int i = 0; i < mPoetrySentences.Count; i++)
        {
            var str = mPoetrySentences[i];

            for (int j = 0; j < str.Length; j++)
            {
                PoetryTileInfo tile = new PoetryTileInfo
                {
                    character = str[j],
                    logicPos = new Vector2Int(j + 1, PoetryHeight - i)
                };
                
                tile.Init();
                AllTiles.Add(tile);
            }
        }
        
        foreach (var fillPos in mFillTileLogicPos)
        {
            // Each blank position must match a grid cell, or Find returns null and the next line
            // fails.
            PoetryTileInfo curTile = AllTiles.Find(c =>c.logicPos == fillPos);
            curTile.isFillArea = true;
            FillTiles.Add(curTile);
        }

        // Int32.CompareTo returns -1, 0 or 1, so doubling the row term lets the row decide and the
        // column only breaks ties. For a at (3, 4) and b at (1, 2): -1 times 2 plus 1 is -1, so
        // the higher row comes first.
        FillTiles.Sort((a, b) => (b.logicPos.y.CompareTo(a.logicPos.y))*2 + a.logicPos.x.CompareTo(b.logicPos.x));

        var tempAvaList = new List<PoetryAvailableTileInfo>();

        foreach (var ftile in FillTiles)
        {
            // Each answer tile goes in at a random index, the end included, which shuffles the list
            // as it is built. With an empty list, Range(0, 1) gives 0.
            var r = Random.Range(0, tempAvaList.Count + 1);
            tempAvaList.Insert(r, new PoetryAvailableTileInfo() { character=ftile.character});
        }

        // Decoys are inserted the same way, so they end up mixed among the answer tiles at random.
        foreach (var pChar in mPuzzleCharacter)
        {
            var r = Random.Range(0, tempAvaList.Count + 1);
            tempAvaList.Insert(r, new PoetryAvailableTileInfo() { character = pChar.ToCharArray()[0] });
        }

        for (int i = 0; i < tempAvaList.Count; i++)
        {
            // Tray slots follow the shuffled order, so the shuffle decides which character sits in
            // which slot.
            tempAvaList[i].logicPos = GetAvaLogicPosByIndex(tempAvaList.Count,i);
            AvaTiles.Add(tempAvaList[i]);
        }

        // Walks rows from the top y down to 1 and columns up to the x of the last tile in
        // AllTiles.
        for (int y = AllTiles.First().logicPos.y; y > 0; y--)
        {
            var temp = new List<PoetryTileInfo>();

            for (int x = 1; x <= AllTiles.Last().logicPos.x; x++)
            {
                temp.Add(AllTiles.Find(c => c.logicPos == new Vector2Int(x, y)));
            }

            PoetrySentenceTiles.Add(temp);
        }
    }

    /// <summary>
    /// Tray tiles fill rows of 6, 7 or 8 depending on the total count, from row 3 down. With 12
    /// tiles, index 7 gives (2, 2); with 20 tiles, index 14 gives (1, 1); with more than 24 tiles,
    /// y reaches 0.
    /// </summary>
    private Vector2Int GetAvaLogicPosByIndex(int count,int index) 
    {
        if (count <= 18)
        {
            return new Vector2Int(index % 6 + 1, 3 - index / 6);
        }
        else if (count <= 21)
        {
            return new Vector2Int(index % 7 + 1, 3 - index / 7);
        }
        else
        {
            return new Vector2Int(index % 8 + 1, 3 - index / 8);
        }
    }

    /// <summary>
    /// Shifts the grid by 40 units for each column and row short of 8. Width 7 and height 4 move it
    /// 40 right and 160 up.
    /// </summary>
    private void AdjustTilesVerticalPos() 
    {
        if (mPoetryTrans == null)
        {
            return;
        }

        mPoetryTrans.Find("Tiles").localPosition =
            new Vector3(mPoetryTransOriginPos.x + (8 - PoetryWidth) * 40, mPoetryTransOriginPos.y + (8 - PoetryHeight) * 40);
    }

    /// <summary>
    /// Also used by CleanObj to blank the texts; each row short of 8 moves the title and author 40
    /// down, so height 4 moves them by -160.
    /// </summary>
    private void BuildTitleAndAuthor() 
    {
        if (mPoetryTrans == null)
        {
            return;
        }

        TextMeshProUGUI title = mPoetryTrans.Find("PoetryTitleText").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI author = mPoetryTrans.Find("PoetryAuthor").GetComponent<TextMeshProUGUI>();

        title.text = mPoetryTitle;
        author.text = mPoetryAuthor;

        title.transform.localPosition = poetryTitleOriginLocalPos + new Vector3(0, (-40) * (8 - PoetryHeight));
        author.transform.localPosition = poetryAuthorOriginLocalPos + new Vector3(0, (-40) * (8 - PoetryHeight));
       
    }

    /// <summary>
    /// Stores each created Transform on its tile, since the later lookups find tiles by Transform;
    /// non-blank cells hide their FillBg child.
    /// </summary>
    private void BuildTiles() 
    {
        foreach (var tile in AllTiles)
        {
            GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PoetryGameView/PoetryTile")) as GameObject;

            prefab.transform.SetParent(mPoetryTrans.Find("Tiles"));
            prefab.transform.localScale = Vector3.one;
            prefab.transform.localPosition = GetLocalPosByLogicPos(tile.logicPos);
            prefab.transform.Find("characterText").GetComponent<TextMeshProUGUI>().text = tile.character.ToString();
            
            if (!tile.isFillArea)
            {
                prefab.transform.Find("FillBg").gameObject.SetActive(false);
            }
            
            tile.trans = prefab.transform;
        }
    }

    private Vector3 GetLocalPosByLogicPos(Vector2Int logicPos) 
    {
        // Cells are 98 wide and 105 tall, with (1, 1) at (-345, -157.5); (3, 2) lands at (-149,
        // -52.5).
        return new Vector3( - 345 + (logicPos.x - 1) * 98, - 157.5f + (logicPos.y - 1) * 105);
    }

    /// <summary>
    /// The tray prefab's text sits at "CharacterBg/Character"; each Transform is kept on its tray
    /// tile for the Find calls by Transform.
    /// </summary>
    private void BuildAvailableTiles() 
    {
        foreach (var tile in AvaTiles)
        {
            GameObject prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PoetryGameView/PeotryAvailableTile")) as GameObject;
            
            prefab.transform.SetParent(mAvailableTilesTrans);
            prefab.transform.localScale = Vector3.one;
            prefab.transform.localPosition = GetAvaLocalPosByLogicPos(tile.logicPos);
            prefab.transform.Find("CharacterBg/Character").GetComponent<TextMeshProUGUI>().text = tile.character.ToString();

            tile.trans = prefab.transform;
        }
    }

    /// <summary>
    /// Spacing depends on the tray size: above 21 tiles, columns are 126 apart; from 19 to 21, 144;
    /// up to 18, 168. Rows are 117.6 apart (168 × 0.7) unless there are at most 12 tiles, which use
    /// 168 from a bottom row at -252. For 10 tiles, (2, 3) lands at (-252, 84).
    /// </summary>
    private Vector3 GetAvaLocalPosByLogicPos(Vector2Int logicPos) 
    {
        if (AvaTiles.Count > 21)
        {
            return new Vector3( - 432 + (logicPos.x - 1) * 126, (-109.2f + (logicPos.y - 1) * 168*.7f));
        }

        if (AvaTiles.Count > 18)
        {
            return new Vector3(-432 + (logicPos.x - 1) * 144, -109.2f + (logicPos.y - 1) * 168*.7f);
        }

        if (AvaTiles.Count > 12)
        {
            return new Vector3(- 420 + (logicPos.x - 1) * 168, -109.2f + (logicPos.y - 1) * 168 * .7f);
        }
        else
        {
            return new Vector3(- 420 + (logicPos.x - 1) * 168, - 252 + (logicPos.y - 1) * 168);
        }
    }

    /// <summary>
    /// Starts on the first sorted blank; Enumerable.First throws on an empty list, so a level needs
    /// at least one blank.
    /// </summary>
    private void BuildFrame() 
    {
        var prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/PoetryGameView/Frame")) as GameObject;
        
        prefab.transform.SetParent(mPoetryTrans.Find("Tiles"));
        prefab.transform.localScale = Vector3.one;
        prefab.transform.localPosition = FillTiles.First().trans.localPosition;

        SelectedFrameObj = prefab;
        SelectedTile = FillTiles.First();
    }

    /// <summary>
    /// The Transform must belong to a grid tile; solved or non-blank cells are ignored, and the
    /// frame slides there over 0.1 s.
    /// </summary>
    public void FrameMoveToFillTile(Transform trans) 
    {
        PoetryTileInfo curTile = AllTiles.Find(c => c.trans == trans);

        if (curTile.isFillArea && FillTiles.Contains(curTile))
        {
            SelectedTile = curTile;
            SelectedFrameObj.transform.DOLocalMove(trans.localPosition, 0.1f);
        }
    }

    /// <summary>
    /// Moves to the first unlinked blank after the selected one, going on from index 0 past the
    /// end of the list. It stops if it reaches the selected tile again.
    /// </summary>
    public void FrameMoveToNextFillTile() 
    {
        var index = FillTiles.IndexOf(SelectedTile);

        index ++;

        if (index >= FillTiles.Count)
        {
            index = 0;
        }

        // The bound uses <= so that i can reach Count and be reset to 0, letting the scan wrap
        // around the end of the list.
        for (int i = index; i <= FillTiles.Count; i++)
        {
            if (i >= FillTiles.Count)
            {
                i = 0;
            }

            // With 4 blanks and index 2 selected, the scan checks 3, 0 and 1, then stops at 2.
            if (i == FillTiles.IndexOf(SelectedTile))
            {
                break;
            }

            // Solved blanks have isFillArea cleared and are passed over.
            if (FillTiles[i].isFillArea)
            {
                // A tray tile whose Transform compares equal to null counts as no link.
                if (FillTiles[i].linkedAvailableTile == null || FillTiles[i].linkedAvailableTile.trans == null) 
                {
                    FrameMoveToFillTile(FillTiles[i].trans);
                    break;
                }
            }
        }
    }

    public void FrameMoveToSelectedTile() 
    {
        SelectedFrameObj.transform.DOLocalMove(SelectedTile.trans.localPosition, 0.1f);
    }

    public Vector3 GetSelectedTilePos() 
    {
        return SelectedTile.trans.position;
    }

    /// <summary>
    /// True only for a blank that has no tray tile linked, by the same test the scans use.
    /// </summary>
    public bool IsSelectedTileCanLink() 
    {
        return SelectedTile.isFillArea && (SelectedTile.linkedAvailableTile == null || SelectedTile.linkedAvailableTile.trans==null);
    }

    /// <summary>
    /// Records the link without checking IsSelectedTileCanLink, so callers check first.
    /// </summary>
    public void SelectedTileLinkAvaTile(Transform trans) 
    {
        var curAvaTile = AvaTiles.Find(c => c.trans == trans);
        SelectedTile.linkedAvailableTile = curAvaTile;
    }

    /// <summary>
    /// Finds the blank that holds this tray tile and clears its link; that blank becomes the
    /// selected one, so the next placement returns to it. A blank holding the tile must exist.
    /// </summary>
    public void SelectedTileUnlinkAvaTile(Transform trans) 
    {
        var curTile = FillTiles.Find(c => (c.linkedAvailableTile != null && c.linkedAvailableTile.trans != null && c.linkedAvailableTile.trans == trans));
        curTile.linkedAvailableTile = null;

        SelectedTile = curTile;
    }

    /// <summary>
    /// Checks every fully linked row that still has blanks. Returns false when one of them is
    /// wrong, true otherwise, also when no row is complete yet.
    /// </summary>
    public bool CheckPoetrySentenceMatch() 
    {
        bool isAllMatch = true;

        foreach (var sentenceTiles in PoetrySentenceTiles)
        {
            // Skips rows with no blanks and rows where any blank still lacks a live link.
            if (sentenceTiles.Find(c => c.isFillArea) == null || sentenceTiles.Find(c => (c.isFillArea && (c.linkedAvailableTile == null || c.linkedAvailableTile.trans == null))) != null)
            {
                continue;
            }

            bool isMatch = true;

            foreach (var ttile in sentenceTiles)
            {
                if (ttile.isFillArea)
                {
                    // A row is wrong as soon as one linked character differs from the cell's own.
                    if (ttile.linkedAvailableTile.character != ttile.character)
                    {
                        isMatch = false;
                    }
                }
            }

            if (isMatch)
            {
                foreach (var tileInfo in sentenceTiles)
                {
                    if (tileInfo.isFillArea)
                    {
                        tileInfo.linkedAvailableTile.trans.GetComponent<PoetryAvailableTile>().MatchSuccess();
                        // Clearing isFillArea marks the blank as solved, which IsLevelFinish and
                        // the frame scans rely on.
                        tileInfo.isFillArea = false;
                    }
                    // A '0' cell stops the loop, so the cells after it in that row get no success
                    // effect and their blanks stay unsolved.
                    if (tileInfo.character == '0')
                    {
                        break;
                    }
                    tileInfo.trans.GetComponent<PoetryTile>().MatchSuccess();
                }
                // Each solved row raises the multiplier; FinishLevel acts only once every blank is
                // solved.
                IncreaseStarRewardTimes();
                RefreshStarRewardTimes();

                FinishLevel();
            }
            else
            {
                // On a wrong row every cell in it and every linked tray tile shows the failure;
                // the links are not cleared here.
                Singleton<SoundController>.Instance.PlayNotMatch();

                foreach (var tileInfo in sentenceTiles)
                {
                    if (tileInfo.isFillArea)
                    {
                        tileInfo.linkedAvailableTile.trans.GetComponent<PoetryAvailableTile>().NotMatch();
                    }
                    
                    tileInfo.trans.GetComponent<PoetryTile>().NotMatch();
                }

                // A wrong row drops the multiplier back to 1 and empties the timer bar.
                ResetAfterNotMatch();

                isAllMatch = false;
            }
        }

        return isAllMatch;
    }

    /// <summary>
    /// In rows with at least two blanks, some filled and some empty, the linked tray tiles change
    /// to the selected colour.
    /// </summary>
    public void TileToSelectedColor()
    {
        foreach (var tiles in PoetrySentenceTiles)
        {
            int fillTilesCount = 0;

            foreach (var tileinfo in tiles)
            {
                if (tileinfo.isFillArea)
                {
                    fillTilesCount += 1;
                }
            }

            if (fillTilesCount > 1)
            {
                var emptyTile = tiles.Find(c => c.isFillArea && (c.linkedAvailableTile == null || c.linkedAvailableTile.trans == null));
                var fillTile = tiles.Find(c => c.isFillArea && (c.linkedAvailableTile != null && c.linkedAvailableTile.trans != null));

                if (emptyTile != null && fillTile != null)
                {
                    foreach (var tile in tiles)
                    {
                        if (tile.isFillArea && tile.linkedAvailableTile != null && tile.linkedAvailableTile.trans != null) 
                        {
                            tile.linkedAvailableTile.trans.GetComponent<PoetryAvailableTile>().ChangeToSelectedColor();
                        }
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// True once no blank is left, which also holds for an empty FillTiles.
    /// </summary>
    public bool IsLevelFinish()
    {
        foreach (var tile in FillTiles)
        {
            if (tile.isFillArea)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Blanks the title and author, destroys every tile, and kills the frame's tweens before
    /// destroying it; the lists are only emptied later by SetAllList.
    /// </summary>
    private void CleanObj() 
    {
        mPoetryAuthor = "";
        mPoetryTitle = "";
        BuildTitleAndAuthor();

        foreach (var tile in AllTiles)
        {
            tile.trans.GetComponent<PoetryTile>().DestroyTile();
        }

        foreach (var ava in AvaTiles)
        {
            ava.trans.GetComponent<PoetryAvailableTile>().DestroyTile();
        }

        DOTween.Kill(SelectedFrameObj.transform);
        UnityEngine.Object.Destroy(SelectedFrameObj);
    }

    /// <summary>
    /// Reports the finish and records the stars under the current level before NextLevel moves it
    /// on.
    /// </summary>
    public void FinishLevel() 
    {
        if (IsLevelFinish())
        {
            MonoSingleton<Server>.Instance.ReportLevelSucceed("poetry", "stage01", Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel);
            RecordLevel_Star(Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel, mCurrentLevelStarCount);
            AddFinishTimes();
            lastFinishLevel = GetCurLevel();

            var finishIdiomList = new List<string>();
            finishIdiomList.Add(mPoetryTitle);

            Singleton<FinishLevelViewController>.Instance.SetIdiomList(finishIdiomList);

            // Cleanup runs at 0.5 s and the next level is built at 1.2 s, so the old objects are
            // gone before the new ones appear; the finish view opens after the rebuild.
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.5f, () =>
            {
                CleanObj();
            }));

            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(1.2f, () =>
            {
                NextLevel();
                StartCurLevel();
                ViewController.ShowNormalView(ViewName.FINISH_LEVEL_VIEW);
            }));
        }
    }


    /// <summary>
    /// Level 100 becomes 101, which passes MaxLevelIndex and wraps to 1; the highest unlocked level
    /// only ever rises.
    /// </summary>
    private void NextLevel() 
    {
        Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel++;

        if (Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel > MaxLevelIndex)
        {
            Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel = 1;
        }

        if (Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel < Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel) 
        {
            Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel;
        }

        Singleton<UserDataController>.Instance.Save();

        RefreshViewLevelCount();
    }

    /// <summary>
    /// On a multiple of ten, LoadDataFromJson loads nothing and BuildGame switches to the idiom
    /// fill view.
    /// </summary>
    public void StartCurLevel() 
    {
        int level = Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel;
        LoadDataFromJson(level);
        BuildGame();
    }

    /// <summary>
    /// Saves the chosen level as current before building it.
    /// </summary>
    public void StartLevel(int level) 
    {
        ViewController.ShowNormalView(ViewName.POETRY_GAME_VIEW);

        Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel = level;
        Singleton<UserDataController>.Instance.Save();
        StartCurLevel();
    }

    public int GetCurLevel() 
    {
        return Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel;
    }

    public void OnHintButton() 
    {
        if (IsHintBtnEmpty())
        {
            // With no hints left, the reward view opens and nothing is spent.
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton,GameType.PoetryGame);
            return;
        }

        // The hint uses the first answer tile with the selected character that does not already
        // sit on another blank of that character, as in a solved line.
        var avaTile = AvaTiles.Find(c => c.character == SelectedTile.character
            && FillTiles.Find(f => f != SelectedTile && f.linkedAvailableTile == c && f.character == c.character) == null);
        
        // If that tray tile is already on another blank, it goes back to its slot, that blank's
        // link is cleared, and it is clicked again after 0.2 s; no hint is spent on this path.
        if (avaTile.trans.GetComponent<PoetryAvailableTile>().IsMoved()) 
        {
            avaTile.trans.GetComponent<PoetryAvailableTile>().BackToOrigin();
            FillTiles.Find(c => c.linkedAvailableTile != null && c.linkedAvailableTile.trans == avaTile.trans).linkedAvailableTile = null;

            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.2f, () =>
            {
                avaTile.trans.GetComponent<PoetryAvailableTile>().OnTileClick();
            }));

            return;
        }
        
        // Clicks the tray tile as a player would, then spends one hint and refreshes the counters.
        avaTile.trans.GetComponent<PoetryAvailableTile>().OnTileClick();

        ReduceHintBtnCount();
        RefreshPoetryGameViewText();
    }

    public void ReduceHintBtnCount() 
    {
        Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount--;
        Singleton<UserDataController>.Instance.Save();
    }

    /// <summary>
    /// Empty means exactly zero.
    /// </summary>
    public bool IsHintBtnEmpty() 
    {
        return Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount == 0;
    }

    /// <summary>
    /// Removes at most one decoy per press: the first tray tile whose character appears in the
    /// decoy list.
    /// </summary>
    public void OnFindButton() 
    {
        if (IsFindBtnEmpty())
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.FindButton,GameType.PoetryGame);
            return;
        }

        bool canFind = false;

        foreach (var ava in AvaTiles)
        {
            if (mPuzzleCharacter.Contains(ava.character.ToString()))
            {
                ava.trans.GetComponent<PoetryAvailableTile>().CleanPuzzleTile();
                canFind = true; 
                // The break right after Remove matters, since changing a List during foreach
                // throws on the next step.
                AvaTiles.Remove(ava);
                break;
            }
        }

        // A toast is shown when no decoy remains, and no charge is made.
        if (!canFind)
        {
            ToastController.ShowToast("无多余干扰字");
            return;
        }

        ReduceFindBtnCount();
        RefreshPoetryGameViewText();
    }

    public void ReduceFindBtnCount() 
    {
        Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.FindBtnCount--;
        Singleton<UserDataController>.Instance.Save();
    }

    public bool IsFindBtnEmpty() 
    {
        return Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.FindBtnCount == 0;
    }

    /// <summary>
    /// Reads the coin and button counters from widgets under the parent of the poetry transform; a
    /// count of zero shows a fixed label instead of the number.
    /// </summary>
    public void RefreshPoetryGameViewText() 
    {
        if (mPoetryTrans == null || mPoetryTrans.parent == null)
        {
            return;
        }

        var popRoot = mPoetryTrans.parent;

        var coinText = popRoot.Find("TopWidgets/CoinBg/CoinText").GetComponent<TextMeshProUGUI>();

        coinText.text = Singleton<UserDataController>.Instance.BackpackData.UserCoin.ToString();


        var hintCountText = popRoot.Find("BottomWidgets/HintButton/CountText").GetComponent<TextMeshProUGUI>();
        hintCountText.text = Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount.ToString();

        if (IsHintBtnEmpty()) 
        {
            hintCountText.text = "免费";
        }

        var findCountText = popRoot.Find("BottomWidgets/FindButton/CountText").GetComponent<TextMeshProUGUI>();
        findCountText.text = Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.FindBtnCount.ToString();

        if (IsFindBtnEmpty())
        {
            findCountText.text = "免费";
        }
    }

    /// <summary>
    /// Expects a PoetryGameView component two levels above the poetry transform.
    /// </summary>
    public void RefreshViewLevelCount()
    {
        mPoetryTrans.parent.parent.GetComponent<PoetryGameView>().RefreshLevelCount();
    }

    #region ProgressBar And StarRewardTime
    /// <summary>
    /// Uses Time.deltaTime, so it is meant to run once per frame; it does nothing at multiplier 1
    /// or while paused. With multiplier 3 the window is 7 s, so after 3.5 s the bar is at 0.5.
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
        
        // When the bar nearly empties, the multiplier drops straight back to 1, not one step at a
        // time.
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
    #endregion
    
    #region Star
    public void SetStarObjsTrans(Transform starImage,Transform starText,Transform starRewardTimesText) 
    {
        mStarImage = starImage;
        mStarText = starText;
        mStarRewardTimesText = starRewardTimesText;
    }

    /// <summary>
    /// Passing 0 uses the current multiplier, so a multiplier of 3 adds 3 stars.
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
        if (mStarImage == null)
        {
            return;
        }

        mStarText.GetComponent<TextMeshProUGUI>().text = mCurrentLevelStarCount.ToString();
    }

    /// <summary>
    /// Refills the bar and restarts the timer; the combo sound index is the multiplier minus one.
    /// Callers refresh the multiplier text.
    /// </summary>
    private void IncreaseStarRewardTimes() 
    {
        mCurrentLevelStarRewardTimes++;
        FillProgressBar();
        ResetPassedTime();

        progressAmount = 1;
        Singleton<SoundController>.Instance.PlayCombo(mCurrentLevelStarRewardTimes-1);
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
        if (mStarRewardTimesText == null)
        {
            return;
        }

        mStarRewardTimesText.GetComponent<TextMeshProUGUI>().text = "x" + mCurrentLevelStarRewardTimes;

    }

    /// <summary>
    /// The window shrinks by one second per multiplier step: multiplier 2 gives 8 s and 5 gives 5
    /// s.
    /// </summary>
    private float GetReduceRewardStarCountTime() 
    {
        return 10 - 1f * mCurrentLevelStarRewardTimes;
    }

    private void ResetAfterNotMatch() 
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarRewardTimes();
    }

    /// <summary>
    /// Called at the start of every level; it clears the star count as well as the multiplier and
    /// timer.
    /// </summary>
    public void ResetProgressAndStar() 
    {
        ResetPassedTime();
        ResetProgressBar();

        ResetStarCount();
        ResetStarRewardTimes();
    }

    /// <summary>
    /// Only stops the timer in RefreshProgressBar.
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

#endregion
    /// <summary>
    /// Plays half as many star sounds as the multiplier, at least one, starting 0.8 s later and
    /// 0.075 s apart; multiplier 5 plays 2.
    /// </summary>
    public void ShowStarAni(Vector3 startPos)
    {
        FlyAniController.StarFlyAni(mStarText.GetComponent<TextMeshProUGUI>(), mStarImage, startPos, mCurrentLevelStarCount, mCurrentLevelStarRewardTimes, mCurrentLevelStarRewardTimes);
        var soundCount = mCurrentLevelStarRewardTimes / 2;

        if (soundCount == 0)
        {
            soundCount = 1;
        }

        MonoSingleton<GameManager>.Instance.DelayAction(0.8f, () =>
        {
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(soundCount, 0.075f, () =>
            {
                Singleton<SoundController>.Instance.PlayStar();
            },true));
        });

    }


    /// <summary>
    /// Keeps only the best star count for each level and saves.
    /// </summary>
    public void RecordLevel_Star(int curLevel, int star)
    {
        if (Singleton<UserDataController>.Instance.LevelData.PoetryGameLevel_Star.ContainsKey(curLevel))
        {
            if (Singleton<UserDataController>.Instance.LevelData.PoetryGameLevel_Star[curLevel] < star)
            {
                Singleton<UserDataController>.Instance.LevelData.PoetryGameLevel_Star[curLevel] = star;
            }
        }
        else
        {
            Singleton<UserDataController>.Instance.LevelData.PoetryGameLevel_Star.Add(curLevel, star);
        }
        Singleton<UserDataController>.Instance.Save();
    }

    /// <summary>
    /// An unseen level gets an entry of 0 first, so the lookup below always finds its key.
    /// </summary>
    public int GetStarByLevel(int level)
    {
        if (!Singleton<UserDataController>.Instance.LevelData.PoetryGameLevel_Star.Keys.Contains(level))
        {
            RecordLevel_Star(level, 0);
        }
        Singleton<UserDataController>.Instance.Save();
        return Singleton<UserDataController>.Instance.LevelData.PoetryGameLevel_Star[level];
    }

    /// <summary>
    /// On a multiple of ten, StartLevel reopens the poetry view and BuildGame then opens the idiom
    /// view again; otherwise the current objects are destroyed and the level is rebuilt.
    /// </summary>
    public void RestartCurLevel() 
    {
        if (GetCurLevel() % 10 == 0)
        {
            ViewController.CloseView(ViewName.IDIOM_FILL_GAME_VIEW);
            Singleton<PoetryGameViewController>.Instance.StartLevel(Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel);
            return;
        }

        CleanObj();
        StartCurLevel();
    }

    /// <summary>
    /// Counts finished levels in the saved data and saves right away.
    /// </summary>
    public void AddFinishTimes()
    {
        Singleton<UserDataController>.Instance.LevelData.PoetryGameFinishLevelTimes++;
        Singleton<UserDataController>.Instance.Save();
    }
    #endregion
    }
