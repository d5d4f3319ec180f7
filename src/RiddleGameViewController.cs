/*
 * Runs one riddle word level at a time. It loads a numbered level config, lays out one slot per
 * answer character and a grid of candidate tiles holding the answer characters plus decoys, and
 * tracks which candidate fills which slot. InitController, SetParent and SetStarObjsTrans must all
 * run before BuildGame, because building fills the lists and reads the cached widgets. Link,
 * Unlink and the frame methods change the pairing around the selected slot. CheckTileMatch tests a
 * full fill; on success FinishLevel saves progress, clears the board after one second and builds
 * the next level after 1.3 seconds.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using BrameTo;
using BrameToUtil;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RiddleGameViewController : Singleton<RiddleGameViewController>
{
    /// <summary>
    /// NextLevel wraps back to level 1 once the current level would pass this value.
    /// </summary>
    public int MaxLevelIndex
    {
        get { return 100; }
    }

    string Riddle;
    string Tips;

    /// <summary>
    /// Holds one entry per answer character, in answer order. A slot counts as empty when its
    /// linkedAvaInfo is null or has no transform. That covers both the placeholder set by
    /// SetAllList and the null set by Unlink.
    /// </summary>
    List<RiddleTileInfo> AllTiles;
    /// <summary>
    /// The slot under the frame. Link writes into it, and the hint button searches for its
    /// character.
    /// </summary>
    RiddleTileInfo SelectedTile;
    /// <summary>
    /// Candidate tiles still on the board. Entries are removed when they match or when the find
    /// button clears them, so after a success only unused decoys remain.
    /// </summary>
    List<RiddleAvaInfo> AvaTiles;
    string Answer;
    /// <summary>
    /// Decoy characters, one per puzzle entry of the level config.
    /// </summary>
    List<char> PuzzleCharacter;

    TextMeshProUGUI mRiddleText;
    TextMeshProUGUI mTipsText;
    Transform mTilesTrans;
    Transform mAvaTrans;

    GameObject mFrame;

    BrameTo.RiddleGameLevelConfig LevelConfig;


    /// <summary>
    /// Receives a fill amount from 0 to 1. It must be assigned before any progress bar method runs,
    /// because it is invoked without a check.
    /// </summary>
    public Action<float> SetProgressBar = null;

    int mCurrentLevelStarCount = 0;
    /// <summary>
    /// Star multiplier. A value of 1 means no bonus, and the progress timer only runs while it is
    /// above 1.
    /// </summary>
    int mCurrentLevelStarRewardTimes = 1;

    Transform mStarImage;
    Transform mStarText;
    Transform mStarRewardTimesText;

    float progressAmount = 0;
    float passedTime = 0;
    bool isPause;
    bool isCurLevelFinish = false;

    int lastFinishLevel = 0;
    public int LastFinishLevel { get => lastFinishLevel; }

    /// <summary>
    /// Counts fills that were full but wrong. RefreshPuzzle acts once this reaches 5 and then
    /// resets it.
    /// </summary>
    int notMatchTimes = 0;
    /// <summary>
    /// Allocates the lists that SetAllList and SetPuzzleCharacter clear and refill; without this
    /// call they stay null.
    /// </summary>
    public void InitController()
    {
        AllTiles = new List<RiddleTileInfo>();
        SelectedTile = new RiddleTileInfo();
        AvaTiles = new List<RiddleAvaInfo>();
        PuzzleCharacter = new List<char>();
        LevelConfig = new RiddleGameLevelConfig();

        mCurrentLevelStarCount = 0;
        mCurrentLevelStarRewardTimes = 1;

        isCurLevelFinish = false;

        notMatchTimes = 0;
    }

    /// <summary>
    /// RefreshViewText and the tool count texts later reach this content through
    /// mTilesTrans.parent, so Tiles must sit directly under it.
    /// </summary>
    public void SetParent(Transform content)
    {
        mRiddleText = content.Find("Riddle/RiddleText").GetComponent<TextMeshProUGUI>();
        mTipsText = content.Find("Riddle/TipText").GetComponent<TextMeshProUGUI>();
        mTilesTrans = content.Find("Tiles");
        mAvaTrans = content.Find("AvailableFillTiles");
    }

    public void LoadDataFromJson(int level)
    {
        // Level 7, for example, loads the config named Level_7.
        string levelName = $"Level_{level}";

        LevelConfig = RiddleGameLevelConfig.LoadFromJson(levelName);

        LoadLevelData();
        MonoSingleton<BrameTo.Server>.Instance.ReportLevelStart("riddle", "stage01", level);
    }

    private void LoadLevelData()
    {
        SetRiddle();
        SetTips();
        SetAnswer();
        SetPuzzleCharacter();
    }



    private void SetRiddle()
    {
        Riddle = LevelConfig.level.Level.Riddle;
    }

    private void SetTips()
    {
        Tips = LevelConfig.level.Level.Tip;
    }
    private void SetAnswer()
    {
        Answer = LevelConfig.level.Level.Answer;
    }
    private void SetPuzzleCharacter()
    {
        PuzzleCharacter.Clear();
        foreach (var item in LevelConfig.level.Level.Puzzle)
        {
            // Each puzzle entry contributes only its first character, so an entry of two
            // characters adds one decoy.
            PuzzleCharacter.Add(item.ToCharArray().First());
        }
    }

    private void SetAllList()
    {
        AllTiles.Clear();
        AvaTiles.Clear();

        List<char> list = new List<char>();
        var chars = Answer.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            AllTiles.Add(new RiddleTileInfo()
            {
                character = chars[i],
                tileIndex = i,
                linkedAvaInfo = new RiddleAvaInfo()
            });
            // Random.Range with int bounds excludes the maximum, so each insert lands before an
            // existing element. The first insert, into an empty list, goes to index 0.
            int index = UnityEngine.Random.Range(0, list.Count);
            list.Insert(index, chars[i]);
        }

        foreach (var item in PuzzleCharacter)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            list.Insert(index, item);
        }

        // The final order comes from this sort, by character hash code with the highest first,
        // which puts identical characters next to each other.
        list.Sort((a, b) => b.GetHashCode().CompareTo(a.GetHashCode()));

        for (int i = 0; i < list.Count; i++)
        {
            AvaTiles.Add(new RiddleAvaInfo()
            {
                character = list[i],
                logicPos = GetAvaLogicPosByIndex(i),
            });
        }
    }

    /// <summary>
    /// Places six candidates per row, in columns 1 to 6, with rows counting down from 3; index 7
    /// gives column 2, row 2.
    /// </summary>
    private Vector2Int GetAvaLogicPosByIndex(int index)
    {
        return new Vector2Int(index % 6 + 1, 3 - index / 6);
    }

    public void BuildGame()
    {
        // Order matters here. The level text is refreshed from saved data, the config is loaded,
        // and the lists are built from it. The slots must exist before BuildFrame reads the first
        // slot's transform.
        RefreshViewText();
        LoadDataFromJson(Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel);
        SetAllList();
        BuildRiddleAndTips();
        BuildTiles();
        BuildFrame();
        BuildAvaTiles();

    }

    private void BuildRiddleAndTips()
    {
        mRiddleText.text = Riddle;
        mTipsText.text = Tips;
    }

    private void ResetRiddleAndTipsText()
    {
        mRiddleText.text = "";
        mTipsText.text = "";
    }


    private void BuildTiles()
    {
        // Clearing the finished flag lets CheckTileMatch score the new board.
        isCurLevelFinish = false;
        foreach (var item in AllTiles)
        {
            GameObject tile = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/RiddleGameView/RiddleTile")) as GameObject;
            tile.transform.SetParent(mTilesTrans);
            tile.transform.localScale = Vector3.one;
            tile.transform.localPosition = GetRiddleTileLocalPosByIndex(item.tileIndex);

            tile.transform.Find("Character").GetComponent<TextMeshProUGUI>().text = item.character.ToString();
            item.trans = tile.transform;
        }
    }

    private void BuildFrame()
    {
        GameObject frame = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/RiddleGameView/Frame")) as GameObject;
        frame.transform.SetParent(mTilesTrans);
        frame.transform.localScale = Vector3.one;
        frame.transform.localPosition = AllTiles.First().trans.localPosition;
        // As first sibling the frame is drawn behind the slot tiles, because Unity UI renders
        // children in sibling order.
        frame.transform.SetAsFirstSibling();
        mFrame = frame;
        SelectedTile = AllTiles.First();
    }

    /// <summary>
    /// Centres the row with 126 units between slots; four slots sit at -189, -63, 63 and 189.
    /// </summary>
    private Vector3 GetRiddleTileLocalPosByIndex(int index)
    {
        return new Vector3(-(AllTiles.Count - 1) * 126 / 2f + index * 126, 0);
    }

    private void BuildAvaTiles()
    {
        foreach (var item in AvaTiles)
        {
            GameObject tile = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/View/RiddleGameView/RiddleAvaTile")) as GameObject;
            tile.transform.SetParent(mAvaTrans);
            tile.transform.localScale = Vector3.one;
            tile.transform.localPosition = GetAvaLocalPosByLogicPos(item.logicPos);
            tile.transform.Find("BackBg/BackCharacter").GetComponent<TextMeshProUGUI>().text = item.character.ToString();
            tile.transform.Find("ForeBg/Character").GetComponent<TextMeshProUGUI>().text = item.character.ToString();
            item.trans = tile.transform;
        }
    }

    private Vector3 GetAvaLocalPosByLogicPos(Vector2Int logicPos)
    {
        // More than 12 decoys shrinks the row spacing to 70 percent of 168, which moves the bottom
        // row from -252 to -109.2. Columns always span -420 to 420.
        if (PuzzleCharacter.Count > 12)
        {
            return new Vector3(-420 + (logicPos.x - 1) * 168, -109.2f + (logicPos.y - 1) * 168 * 0.7f);
        }
        else
        {
            return new Vector3(-420 + (logicPos.x - 1) * 168, -252 + (logicPos.y - 1) * 168);
        }

    }

    public void FrameMoveTo(Transform trans)
    {
        // Selection follows the slot found by transform, and the frame tweens to that slot's world
        // position over 0.1 seconds.
        SelectedTile = AllTiles.Find((c => c.trans == trans));
        mFrame.transform.DOMove(trans.position, 0.1f);
    }

    /// <summary>
    /// Starts at the slot after the selected one and wraps, skipping filled slots. With three
    /// slots, the first selected and the second filled, the frame moves to the third. The loop
    /// allows Count plus one checks, so when every slot is filled i ends above Count and the frame
    /// stays put. A selection that is not in the list gives IndexOf -1, so the search starts at
    /// slot 0.
    /// </summary>
    public void FrameMoveToNextTile()
    {
        int resultIndex = AllTiles.IndexOf(SelectedTile) + 1;
        if (resultIndex >= AllTiles.Count)
        {
            resultIndex = 0;
        }
        int i = 0;
        for (; i <= AllTiles.Count; i++)
        {
            if (AllTiles[resultIndex].linkedAvaInfo != null
                && AllTiles[resultIndex].linkedAvaInfo.trans != null)
            {
                resultIndex++;
                if (resultIndex >= AllTiles.Count)
                {
                    resultIndex = 0;
                }
            }
            else
            {
                break;
            }
        }
        if (i <= AllTiles.Count)
        {
            FrameMoveTo(AllTiles[resultIndex].trans);
        }
    }

    public void FrameMoveToSelectedTile()
    {
        FrameMoveTo(SelectedTile.trans);
    }

    public Vector3 GetSelectedTilePos()
    {
        return SelectedTile.trans.position;
    }


    /// <summary>
    /// Pairs the selected slot with the candidate that owns trans, and leaves the selection where
    /// it is.
    /// </summary>
    public void Link(Transform trans)
    {
        RiddleAvaInfo ava = AvaTiles.Find((c) => c.trans == trans);
        SelectedTile.linkedAvaInfo = ava;
    }

    /// <summary>
    /// Frees the slot holding the candidate with this transform and selects that slot, so the next
    /// Link refills the same place.
    /// </summary>
    public void Unlink(Transform trans)
    {
        RiddleTileInfo tile = AllTiles.Find((c) => c.linkedAvaInfo != null && c.linkedAvaInfo.trans != null && c.linkedAvaInfo.trans == trans);
        tile.linkedAvaInfo = null;
        SelectedTile = tile;
    }

    public bool IsSelectedTileCanLink()
    {
        return SelectedTile.linkedAvaInfo == null
            || SelectedTile.linkedAvaInfo.trans == null;
    }

    /// <summary>
    /// Full means no empty slot remains, or as many candidates report IsMoved as there are slots.
    /// Every candidate in AvaTiles needs a RiddleAvaTile component for that count.
    /// </summary>
    public bool CheckIsFull()
    {
        int moveIndex = 0;
        foreach (var item in AvaTiles)
        {
            if (item.trans.GetComponent<RiddleAvaTile>().IsMoved)
            {
                moveIndex++;
            }
        }
        return AllTiles.Find((c) => c.linkedAvaInfo == null || c.linkedAvaInfo.trans == null) == null
        || moveIndex == AllTiles.Count;
    }

    public void CheckTileMatch()
    {
        // isCurLevelFinish keeps a solved board from being scored twice while the delayed cleanup
        // in FinishLevel is pending.
        if (CheckIsFull() && isCurLevelFinish == false)
        {
            // One wrong slot fails the whole fill: every placed candidate plays its mismatch
            // effect, and notMatchTimes grows by one.
            if (AllTiles.Find(c => c.character != c.linkedAvaInfo.character) != null)
            {
                foreach (var item in AllTiles)
                {
                    item.linkedAvaInfo.trans.GetComponent<RiddleAvaTile>().NotMatch();
                }
                Singleton<SoundController>.Instance.PlayNotMatch();
                notMatchTimes++;
            }
            else
            {
                isCurLevelFinish = true;
                foreach (var item in AllTiles)
                {
                    item.trans.GetComponent<RiddleTile>().MatchSuccess();
                    item.trans.GetComponent<RiddleTile>().PlayCoinAni();
                    item.linkedAvaInfo.trans.GetComponent<RiddleAvaTile>().MatchSuccess();
                    // Removing the matched candidates leaves only unused decoys in AvaTiles, which
                    // AvaTilesPlayStarAni then animates and CleanAll later destroys.
                    AvaTiles.Remove(item.linkedAvaInfo);
                }
                AvaTilesPlayStarAni();
                RefreshViewText();
                FinishLevel();
            }
        }
    }

    public bool IsAllTileMatch()
    {
        return isCurLevelFinish;
    }

    /// <summary>
    /// Acts only when exactly one slot is still empty, for example three of four filled, and then
    /// calls ColorChange on each placed candidate.
    /// </summary>
    public void AvaTileReturnToOriginColor()
    {
        int linkedTileCount = 0;
        foreach (var item in AllTiles)
        {
            if (item.linkedAvaInfo != null && item.linkedAvaInfo.trans != null)
            {
                linkedTileCount++;
            }
        }

        if (linkedTileCount == AllTiles.Count - 1)
        {
            foreach (var item in AllTiles)
            {
                if (item.linkedAvaInfo != null && item.linkedAvaInfo.trans != null)
                {
                    item.linkedAvaInfo.trans.GetComponent<RiddleAvaTile>().ColorChange();
                }
            }
        }
    }

    private void AvaTilesPlayStarAni()
    {
        foreach (var item in AvaTiles)
        {
            item.trans.GetComponent<RiddleAvaTile>().PlayCoinAni();
        }
    }

    public void FinishLevel()
    {
        MonoSingleton<BrameTo.Server>.Instance.ReportLevelSucceed("riddle", "stage01", GetCurLevel());
        RecordLevel_Star(GetCurLevel());
        lastFinishLevel = GetCurLevel();
        AddFinishTimes();
        UnityEngine.Object.Destroy(mFrame);

        // CleanAll at one second destroys the old tiles and zeroes the stars before NextLevel at
        // 1.3 seconds builds the next board under the same parents.
        MonoSingleton<BrameTo.GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(1f, () =>
        {
            CleanAll();
        }));
        MonoSingleton<BrameTo.GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(1.3f, () =>
        {
            ViewController.ShowNormalView(ViewName.FINISH_LEVEL_VIEW);

            NextLevel();
        }));
    }

    private void CleanAll()
    {
        foreach (var item in AllTiles)
        {
            item.trans.GetComponent<RiddleTile>().DestroyTile();
        }
        foreach (var item in AvaTiles)
        {
            item.trans.GetComponent<RiddleAvaTile>().DestroyTile();
        }
        UnityEngine.Object.Destroy(mFrame);
        ResetRiddleAndTipsText();
        ResetStarCount();
        AllTiles.Clear();
        AvaTiles.Clear();
    }

    /// <summary>
    /// After level 100 the current level wraps to 1. The unlocked maximum only ever rises, so a
    /// wrap leaves it unchanged.
    /// </summary>
    private void NextLevel()
    {
        Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel++;
        if (Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel > MaxLevelIndex)
        {
            Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel = 1;
        }
        if (Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel < Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel)
        {
            Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel;
        }
        Singleton<UserDataController>.Instance.Save();

        BuildGame();
    }

    public int GetCurLevel()
    {
        return Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel;
    }

    /// <summary>
    /// Clears the board first, so restarting never stacks a second set of tiles.
    /// </summary>
    public void StartCurLevel()
    {
        CleanAll();
        BuildGame();
    }
    /// <summary>
    /// The chosen level is saved before building, because BuildGame reads the level from saved
    /// data.
    /// </summary>
    public void StartLevel(int level)
    {
        ViewController.ShowNormalView(ViewName.RIDDLE_GAME_VIEW);
        Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel = level;
        Singleton<UserDataController>.Instance.Save();
        StartCurLevel();
    }

    public void OnHintButton()
    {
        // With no hints left, the button opens the video reward view and spends nothing.
        if (IsHintBtnEmpty())
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton, GameType.RiddleGame);
            return;
        }
        // Returns without spending a hint when the board is full or solved.
        if (CheckIsFull() || IsAllTileMatch())
        {
            return;
        }

        // Uses the first candidate showing the selected slot's character. If that candidate
        // already sits in a slot, it is unmarked, unlinked from that slot and sent back, then
        // clicked once the move ends; otherwise it is clicked directly.
        foreach (var item in AvaTiles)
        {
            if (item.character == SelectedTile.character)
            {
                if (item.trans.GetComponent<RiddleAvaTile>().IsMoved)
                {
                    item.trans.GetComponent<RiddleAvaTile>().IsMoved = false;
                    item.trans.GetComponent<RiddleAvaTile>().ColorToOrigin();
                    AllTiles.Find((c) => c.linkedAvaInfo != null && c.linkedAvaInfo.trans != null
                    && c.linkedAvaInfo.trans == item.trans).linkedAvaInfo = null;
                    item.trans.GetComponent<RiddleAvaTile>().MoveBack(() =>
                    {
                        item.trans.GetComponent<RiddleAvaTile>().OnTileClick();
                    });
                }
                else
                {
                    item.trans.GetComponent<RiddleAvaTile>().OnTileClick();
                }
                break;
            }
        }

        // One hint is spent even when no candidate shows the character.
        ReduceHintBtnCount();
        RefreshHintBtnCountText();
    }

    public void ReduceHintBtnCount()
    {
        Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.HintBtnCount--;
        Singleton<UserDataController>.Instance.Save();
    }

    public int GetHintBtnCount()
    {
        return Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.HintBtnCount;
    }
    public bool IsHintBtnEmpty()
    {
        return GetHintBtnCount() == 0;
    }
    /// <summary>
    /// Shows x followed by the count, or the free label when the count is zero.
    /// </summary>
    public void RefreshHintBtnCountText()
    {
        TextMeshProUGUI text = mTilesTrans.parent.Find("BottomWidgets/HintButton/CountText").GetComponent<TextMeshProUGUI>();
        text.text = "x" + GetHintBtnCount();
        if (IsHintBtnEmpty())
        {
            text.text = "免费";
        }
    }

    public void OnFindButton()
    {
        if (IsFindBtnEmpty())
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.FindButton, GameType.RiddleGame);
            return;
        }
        if (AllTiles.Count == 0 || AvaTiles.Count == 0)
        {
            return;
        }
        if (IsAllTileMatch())
        {
            return;
        }

        // Equal counts mean only answer candidates remain, so the toast reports that no decoys are
        // left and nothing is spent.
        if (AvaTiles.Count == AllTiles.Count)
        {
            ToastController.ShowToast("已无干扰词");
            return;
        }

        List<RiddleAvaInfo> avaResult = new List<RiddleAvaInfo>();
        int avaCount = 0;
        // Takes, for each decoy character in order, the first candidate showing it, and stops at
        // four.
        foreach (var puz in PuzzleCharacter)
        {
            var item = AvaTiles.Find(c => c.character == puz);
            if (item != null)
            {
                avaResult.Add(item);
                avaCount++;
                if (avaCount == 4)
                {
                    break;
                }
            }
        }

        foreach (var item in avaResult)
        {
            item.trans.GetComponent<RiddleAvaTile>().CleanPuzzleTile();
            AvaTiles.Remove(item);
        }
        ReduceFindBtnCount();
        RefreshFindBtnCountText();
    }


    public void ReduceFindBtnCount()
    {
        Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.FindBtnCount--;
        Singleton<UserDataController>.Instance.Save();
    }

    public int GetFindBtnCount()
    {
        return Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.FindBtnCount;
    }
    public bool IsFindBtnEmpty()
    {
        return GetFindBtnCount() == 0;
    }
    public void RefreshFindBtnCountText()
    {
        TextMeshProUGUI text = mTilesTrans.parent.Find("BottomWidgets/FindButton/CountText").GetComponent<TextMeshProUGUI>();
        text.text = "x" + GetFindBtnCount();

        if (IsFindBtnEmpty())
        {
            text.text = "免费";
        }
    }

    #region ProgressBar and Star

    /// <summary>
    /// Advances by Time.deltaTime, so each call accounts for one frame.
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
        // The bar falls from 1 to 0 over 10 minus the multiplier in seconds. At x2 that takes 8
        // seconds, and after 4 seconds progress is 0.5.
        progressAmount = (GetReduceRewardStarCountTime() - passedTime) / GetReduceRewardStarCountTime();
        SetProgressBar(progressAmount);

        // Once the bar is nearly empty, the multiplier drops back to 1, which stops further timer
        // updates.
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
    /// Passing 0 for times means use the current multiplier, so at x3 a default call adds three
    /// stars.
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
    /// Each raise refills the bar and restarts the timer. The combo sound index is one below the
    /// multiplier, so x2 plays combo 1.
    /// </summary>
    private void IncreaseStarRewardTimes()
    {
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
        mStarRewardTimesText.GetComponent<TextMeshProUGUI>().text = "x" + mCurrentLevelStarRewardTimes;
    }

    private float GetReduceRewardStarCountTime()
    {
        return 10 - 1 * mCurrentLevelStarRewardTimes;
    }

    private void ResetAfterNotMatch()
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarRewardTimes();
    }

    /// <summary>
    /// Unlike ResetAfterNotMatch, this also zeroes the star count.
    /// </summary>
    public void ResetProgressAndStar()
    {
        ResetPassedTime();
        ResetProgressBar();
        ResetStarCount();
        ResetStarRewardTimes();
    }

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

    public void ShowStarAni(Vector3 startPos)
    {
        FlyAniController.StarFlyAni(mStarText.GetComponent<TextMeshProUGUI>(), mStarImage, startPos, mCurrentLevelStarCount, mCurrentLevelStarRewardTimes, mCurrentLevelStarRewardTimes);

        // Star sounds play the multiplier divided by 2 times, at least once: x5 gives 2 and x1
        // gives 1. They start 0.8 seconds after the fly animation begins.
        int frequency = mCurrentLevelStarRewardTimes / 2;
        if (frequency == 0) frequency = 1;
        GameManager.Instance.DelayAction(0.8f, () => { GameManager.Instance.StartCoroutine(CoroutineUtils.LoopAction(frequency, interval: 0.075f, () => { Singleton<SoundController>.Instance.PlayStar(); })); });
    }
    #endregion
    /// <summary>
    /// The level label, coin total, current stars and both tool counts are read fresh on each call;
    /// SetStarObjsTrans must have set mStarText first.
    /// </summary>
    public void RefreshViewText()
    {
        Transform content = mTilesTrans.parent;
        TextMeshProUGUI levelText = content.Find("TopWidgets/LevelText").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI coinText = content.Find("TopWidgets/CoinBg/CoinText").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI starText = mStarText.GetComponent<TextMeshProUGUI>();
        levelText.text = "第" + GetCurLevel().ToString() + "关";
        coinText.text = Singleton<UserDataController>.Instance.BackpackData.UserCoin.ToString();
        starText.text = GetStarCount().ToString();

        RefreshHintBtnCountText();
        RefreshFindBtnCountText();
    }

    /// <summary>
    /// Keeps the best star count per level, so a stored 5 stays when the new run earns 3. It saves
    /// in every case.
    /// </summary>
    public void RecordLevel_Star(int level)
    {
        if (Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star.Keys.Contains(level))
        {
            if (Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star[level] < GetStarCount())
            {
                Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star[level] = GetStarCount();
            }
        }
        else
        {
            Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star[level] = GetStarCount();
        }
        Singleton<UserDataController>.Instance.Save();
    }

    /// <summary>
    /// An unknown level gets 0 recorded, and the data is saved on every call, even one that only
    /// reads.
    /// </summary>
    public int GetStarByLevel(int level)
    {
        if (!Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star.Keys.Contains(level))
        {
            Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star[level] = 0;
        }
        Singleton<UserDataController>.Instance.Save();
        return Singleton<UserDataController>.Instance.LevelData.RiddleGameLevel_Star[level];
    }

    /// <summary>
    /// Total level completions, raised once per FinishLevel.
    /// </summary>
    public void AddFinishTimes()
    {
        Singleton<UserDataController>.Instance.LevelData.RiddleGameFinishLevelTimes++;
        Singleton<UserDataController>.Instance.Save();
    }

    /// <summary>
    /// Does nothing until five wrong fills have built up, then resets that count.
    /// </summary>
    public void RefreshPuzzle()
    {
        if (notMatchTimes < 5)
        {
            return;
        }
        notMatchTimes = 0;

        // Decoys still in play. Answer tiles are never rewritten, because only tiles whose
        // character is in no slot are collected; a decoy showing an answer character is left too.
        List<RiddleAvaInfo> ava = new List<RiddleAvaInfo>();
        foreach (var item in AvaTiles)
        {
            var t = AllTiles.Find(c => c.character == item.character);
            if (t == null)
            {
                ava.Add(item);
            }
            // Every moved candidate, whether answer or decoy, gets OnTileClick before any label
            // changes.
            if (item.trans.GetComponent<RiddleAvaTile>().IsMoved)
            {
                item.trans.GetComponent<RiddleAvaTile>().OnTileClick();
            }
        }


        // The i-th collected decoy and PuzzleCharacter[i] get the same random first character, so
        // OnFindButton then searches for the new characters. The pool here is
        // LevelConfig.level.Puzzle.Puzzle, not the Level.Puzzle list read at load.
        for (int i = 0; i < ava.Count; i++)
        {
            int random = UnityEngine.Random.Range(0, LevelConfig.level.Puzzle.Puzzle.Count);
            var word = LevelConfig.level.Puzzle.Puzzle.ElementAt(random).ToCharArray()[0];
            PuzzleCharacter[i] = word;

            ava[i].character = word;
            ava[i].trans.Find("BackBg/BackCharacter").GetComponent<TextMeshProUGUI>().text = word.ToString();
            ava[i].trans.Find("ForeBg/Character").GetComponent<TextMeshProUGUI>().text = word.ToString();
        }

    }
}
