/*
 * Runs the idiom game board: it builds the tiles through LevelController, turns scroll-list
 * indices into idiom indices, and handles the hint, seek and find tools. A tool is paid for from
 * the backpack counts, and when a count is zero the tool opens the video-reward view instead. It
 * also tracks the star combo. Each clear raises a multiplier, and a countdown bar, driven by
 * RefreshProgressBar every frame, drops the multiplier back to 1 when it runs out. The per-level
 * lists hold wrapped idiom indices. InitController must run before anything else, and BuildTiles
 * must run before the count labels can refresh.
 */
using UnityEngine;
using BrameTo;
using BrameToUtil;
using System;
using System.Collections.Generic;
using TMPro;

public class GameViewController : Singleton<GameViewController>
{
    /// <summary>
    /// The tiles shown in the top stack, refilled on every GetStackText call.
    /// </summary>
    private List<IdiomTile> mTileStack;

    private bool IsHint;

    /// <summary>
    /// Wrapped indices of idioms whose hint has been paid for in this level; a second press on the
    /// same idiom costs nothing.
    /// </summary>
    private List<int> mHintList;

    private List<int> mSeekList;

    /// <summary>
    /// Wrapped indices of idioms whose delete animation has already played, so it plays once per
    /// idiom.
    /// </summary>
    private List<int> mShownAniList;

    public Action<int> OnViewIdiomDelete;

    public Action OnViewTouchTile;

    /// <summary>
    /// Listeners fired when an idiom's row should play its delete animation; duplicates are ignored
    /// on add.
    /// </summary>
    private List<Action<int>> OnTranslationIdiomDelete;

    public Action OnViewFinishLevel;

    public Action<float> SetProgressBar;

    private int mCurrentLevelStarCount;

    /// <summary>
    /// Star combo multiplier; 1 means no combo, and the countdown bar only runs above 1.
    /// </summary>
    private int mCurrentLevelStarRewardTimes;

    private Transform mStarImage;

    private Transform mStarText;

    private Transform mStarRewardTimesText;

    private Transform mTilesParent;

    private float progressAmount;

    /// <summary>
    /// Seconds counted toward the current combo window; it is reset whenever the multiplier
    /// changes.
    /// </summary>
    private float passedTime;

    private bool isPause;

    private bool isDragTiles;

    public void InitController()
    {
        mTileStack = new List<IdiomTile>();
        mHintList = new List<int>();
        mSeekList = new List<int>();
        OnTranslationIdiomDelete = new List<Action<int>>();
        mShownAniList = new List<int>();
        mCurrentLevelStarCount = 0;
        mCurrentLevelStarRewardTimes = 1;
        progressAmount = 0;
        passedTime = 0;
        isPause = false;
        isDragTiles = false;
    }

    /// <summary>
    /// 设置是否在滑动牌
    /// </summary>
    /// <param name="isDragging"></param>
    public void SetDragTiles(bool isDragging)
    {
        isDragTiles = isDragging;
    }

    /// <summary>
    /// 是否在滑动牌
    /// </summary>
    /// <returns></returns>
    public bool IsDraggingTiles()
    {
        return isDragTiles;
    }

    /// <summary>
    /// OnViewTouchTile must already be assigned, since it is invoked directly; hint mode is
    /// switched off before the new board is built.
    /// </summary>
    public void BuildTiles(Transform parent)
    {
        SetHint(false);
        OnViewTouchTile();
        mTilesParent = parent;
        LevelController.Instance.BuildIdiomTiles(parent);
    }

    /// <summary>
    /// Returns exactly four characters: the first four stack tiles, padded with empty strings. In
    /// hint mode it returns the hint list of the idiom under the given list index instead.
    /// </summary>
    public List<string> GetStackText(int index)
    {
        List<string> text = new List<string>();
        mTileStack.Clear();
        mTileStack = LevelController.Instance.GetFirstFourTile();
        foreach (IdiomTile tile in mTileStack)
        {
            text.Add(tile.GetCharacter());
        }

        while (text.Count < 4)
        {
            text.Add("");
        }

        if (IsHint)
        {
            text.Clear();
            int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);
            foreach (string str in LevelController.Instance.GetHintList(playIndex))
            {
                text.Add(str);
            }
        }

        return text;
    }

    /// <summary>
    /// 获取栈中牌数
    /// </summary>
    /// <returns></returns>
    public int GetCharacterCount()
    {
        return mTileStack.Count;
    }

    public List<string> GetTranslation()
    {
        return LevelController.Instance.GetTranslation();
    }

    public string GetIdiomByIndex(int index)
    {
        return LevelController.Instance.GetIdiomByIndex(index);
    }

    public int GetCurrentLevel()
    {
        return UserDataController.Instance.LevelData.UserCurrentLevel;
    }

    public void SetHint(bool IsEnable)
    {
        this.IsHint = IsEnable;
    }

    /// <summary>
    /// 点击提示按钮
    /// </summary>
    /// <param name="index"></param>
    public void OnHintButton(int index)
    {
        // Three cases: on a deleted idiom nothing is spent and only the video offer may appear. On
        // an idiom already hinted, hint mode is turned on again for free and the method returns
        // without saving. Otherwise one hint is spent, or the video view opens when none are left.
        int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);

        if (IsIdiomDeleted(playIndex))
        {
            ShowVideoRewardHintBtnView();
        }
        else if (mHintList.Contains(playIndex))
        {
            SetHint(true);
            ShowVideoRewardHintBtnView();
            return;
        }
        else
        {
            if (ReduceHintBtnCount())
            {
                SetHint(true);
                mHintList.Add(playIndex);
            }
            else
            {
                VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton, GameType.IdiomGame);
            }
        }

        UserDataController.Instance.Save();
    }

    public void ShowVideoRewardHintBtnView()
    {
        if (IsHintBtnCountEmpty())
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.HintButton, GameType.IdiomGame);
        }
    }

    public bool IsOnHint()
    {
        return IsHint;
    }

    /// <summary>
    /// 减少提示按钮个数
    /// </summary>
    /// <returns></returns>
    private bool ReduceHintBtnCount()
    {
        // Decrements only while the count is non-zero; the label is refreshed in both outcomes.
        bool isSuccess = false;
        //只有按钮个数大于0才提示
        if (!IsHintBtnCountEmpty())
        {
            UserDataController.Instance.BackpackData.UserGameBtnTools.HintBtnCount--;
            isSuccess = true;
        }

        this.RefreshHintButtonCount();
        return isSuccess;
    }

    /// <summary>
    /// 刷新提示道具个数
    /// </summary>
    public void RefreshHintButtonCount()
    {
        // The labels live beside the board, so nothing is done until BuildTiles has set
        // mTilesParent.
        if (mTilesParent == null || mTilesParent.parent == null)
        {
            return;
        }

        TextMeshProUGUI textHintBtnCount = mTilesParent.parent.Find("BottomWidgets/HintButton/CountText").GetComponent<TextMeshProUGUI>();
        if (!IsHintBtnCountEmpty())
        {
            textHintBtnCount.text = UserDataController.Instance.BackpackData.UserGameBtnTools.HintBtnCount.ToString();
        }
        else
        {
            // A zero count shows the purchase text instead of a number.
            textHintBtnCount.text = "购买";
        }
    }

    public void ClearHintList()
    {
        mHintList.Clear();
    }

    public bool CanShowHint(int index)
    {
        int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);
        return mHintList.Contains(playIndex) && !this.IsIdiomDeleted(playIndex);
    }

    /// <summary>
    /// 提示按钮个数
    /// </summary>
    /// <returns></returns>
    public bool IsHintBtnCountEmpty()
    {
        return UserDataController.Instance.BackpackData.UserGameBtnTools.HintBtnCount == 0;
    }

    /// <summary>
    /// 点击查找按钮
    /// </summary>
    /// <param name="index"></param>
    public void OnSeekButton(int index)
    {
        // Works like OnHintButton: deleted idioms cost nothing, and an idiom already in mSeekList
        // is not charged again.
        int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);
        if (IsIdiomDeleted(playIndex))
        {
            ShowVideoRewardSeekBtnView();
            return;
        }

        if (!mSeekList.Contains(playIndex))
        {
            if (ReduceSeekBtnCount())
            {
                mSeekList.Add(playIndex);
            }
            else
            {
                VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.SeekButton, GameType.IdiomGame);
            }
        }
        else
        {
            ShowVideoRewardSeekBtnView();
        }

        UserDataController.Instance.Save();
    }

    public void ShowVideoRewardSeekBtnView()
    {
        if (UserDataController.Instance.BackpackData.UserGameBtnTools.SeekBtnCount == 0)
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.SeekButton, GameType.IdiomGame);
        }
    }

    /// <summary>
    /// 减少查找按钮个数
    /// </summary>
    /// <returns></returns>
    private bool ReduceSeekBtnCount()
    {
        bool isSuccess = false;
        //只有按钮个数大于0才开启查找
        if (UserDataController.Instance.BackpackData.UserGameBtnTools.SeekBtnCount > 0)
        {
            UserDataController.Instance.BackpackData.UserGameBtnTools.SeekBtnCount--;
            isSuccess = true;
        }

        this.RefreshSeekBtnCount();
        return isSuccess;
    }

    public bool IsSeekListEmpty()
    {
        return mSeekList.Count == 0;
    }

    public bool IsSeekListContains(int index)
    {
        int playIndex = this.GetItemIndexByListViewIndex(GetTranslation().Count, index);
        return mSeekList.Contains(playIndex);
    }

    public void ShowSeekTile(int index)
    {
        int playIndex = this.GetItemIndexByListViewIndex(GetTranslation().Count, index);
        LevelController.Instance.GetSeek(playIndex);
    }

    public void ClearSeekList()
    {
        mSeekList.Clear();
    }

    /// <summary>
    /// 刷新查找按钮道具个数
    /// </summary>
    public void RefreshSeekBtnCount()
    {
        if (mTilesParent == null || mTilesParent.parent == null)
        {
            return;
        }

        TextMeshProUGUI textSeekBtnCount = mTilesParent.parent.Find("BottomWidgets/SeekButton/CountText").GetComponent<TextMeshProUGUI>();
        if (UserDataController.Instance.BackpackData.UserGameBtnTools.SeekBtnCount > 0)
        {
            textSeekBtnCount.text = UserDataController.Instance.BackpackData.UserGameBtnTools.SeekBtnCount.ToString();
        }
        else
        {
            textSeekBtnCount.text = "购买";
        }
    }

    public void OnFindButton()
    {
        // Find removes one distractor tile; a level with no distractors spends nothing and shows a
        // toast.
        if (!LevelController.Instance.IsPuzzleTileEmpty())
        {
            if (ReduceFindBtnCount())
            {
                LevelController.Instance.RemovePuzzleCharacter();
            }
            else
            {
                VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.FindButton, GameType.IdiomGame);
            }
        }
        else
        {
            ShowVideoRewardFindBtnView();
            ToastController.ShowToast("本关无干扰字");
        }

        UserDataController.Instance.Save();
    }

    public void ShowVideoRewardFindBtnView()
    {
        if (UserDataController.Instance.BackpackData.UserGameBtnTools.FindBtnCount == 0)
        {
            VideoGetBtnToolViewController.ShowVideoRewardView(ButtonToolType.FindButton, GameType.IdiomGame);
        }
    }

    private bool ReduceFindBtnCount()
    {
        bool isSuccess = false;
        if (UserDataController.Instance.BackpackData.UserGameBtnTools.FindBtnCount > 0)
        {
            UserDataController.Instance.BackpackData.UserGameBtnTools.FindBtnCount--;
            isSuccess = true;
        }

        this.RefreshFindBtnCount();
        return isSuccess;
    }

    /// <summary>
    /// 刷新找字按钮道具个数
    /// </summary>
    public void RefreshFindBtnCount()
    {
        if (mTilesParent == null || mTilesParent.parent == null)
        {
            return;
        }

        TextMeshProUGUI textFindBtnCount = mTilesParent.parent.Find("BottomWidgets/FindButton/CountText").GetComponent<TextMeshProUGUI>();
        if (UserDataController.Instance.BackpackData.UserGameBtnTools.FindBtnCount > 0)
        {
            textFindBtnCount.text = UserDataController.Instance.BackpackData.UserGameBtnTools.FindBtnCount.ToString();
        }
        else
        {
            textFindBtnCount.text = "购买";
        }
    }

    public void RefreshBtnToolsCount()
    {
        RefreshHintButtonCount();
        RefreshSeekBtnCount();
        RefreshFindBtnCount();
    }

    public void RefreshViewCoinCount()
    {
        if (mTilesParent == null)
        {
            return;
        }

        // The GameView sits three levels above the tile parent in the hierarchy.
        mTilesParent.parent.parent.parent.GetComponent<GameView>().RefreshCoinCount();
    }

    public void RefreshGameView()
    {
        RefreshBtnToolsCount();
        RefreshViewCoinCount();
    }

    /// <summary>
    /// Deleted means the idiom's tiles are no longer among LevelController's tiles; the index is
    /// wrapped first, so list-view indices work here.
    /// </summary>
    public bool IsIdiomDeleted(int index)
    {
        int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);
        return !LevelController.Instance.IsAllTilesContains(playIndex);
    }

    /// <summary>
    /// Probes list positions on alternating sides of the deleted one, at growing distances: for 5
    /// items and deleteIdiomIndex 2 it tries 3, 1, 4, 0. It returns the first position whose idiom
    /// is still present, still unwrapped. If every probe fails it returns curIndex.
    /// </summary>
    public int GetScrollViewIdiomIndex(int deleteIdiomIndex, int curIndex)
    {
        int ItemCount = GetTranslation().Count;
        List<int> list = new List<int>();
        for (int i = 0; i < ItemCount; i++)
        {
            if (!IsIdiomDeleted(i))
            {
                list.Add(i);
            }
        }

        int selectIndex = curIndex;
        int k = -1;
        // At most ItemCount - 1 probes are made, which is enough for every other item when
        // deleteIdiomIndex lies in 0..ItemCount-1.
        int probeCount = ItemCount - 1;
        int step = 1;
        while (probeCount > 0)
        {
            probeCount--;
            k = -k;
            int sel = deleteIdiomIndex + k * step;
            int playIndex = this.GetItemIndexByListViewIndex(ItemCount, sel);
            if (!IsIdiomDeleted(playIndex))
            {
                selectIndex = sel;
                break;
            }

            // The distance grows only after the negative side has been tried.
            if (k < 0)
            {
                step++;
            }
        }

        return selectIndex;
    }

    public void AddTranslationActionList(Action<int> act)
    {
        if (!this.OnTranslationIdiomDelete.Contains(act))
        {
            this.OnTranslationIdiomDelete.Add(act);
        }
    }

    public void ClearTranslationActionList()
    {
        this.OnTranslationIdiomDelete.Clear();
    }

    public void OnTranslationTileDelete(int index)
    {
        foreach (var act in this.OnTranslationIdiomDelete)
        {
            act(index);
        }
    }

    /// <summary>
    /// 是否完成关卡
    /// </summary>
    /// <returns></returns>
    public bool IsFinishLevel()
    {
        return LevelController.Instance.IsFinishLevel();
    }

    /// <summary>
    /// 把GameView中显示的索引转换为成语的索引（ListView中）
    /// </summary>
    /// <param name="ItemCount"></param>
    /// <param name="ListViewIndex"></param>
    /// <returns></returns>
    public int GetItemIndexByListViewIndex(int ItemCount, int ListViewIndex)
    {
        //超出界限时计算索引值
        if (0 > ListViewIndex)
        {
            // Negative case: for 5 items, -1 gives 5 + 0 - 1 = 4, -2 gives 3, and -6 gives 4
            // again.
            return ItemCount + (ListViewIndex + 1) % ItemCount - 1;
        }
        else
        {
            return ListViewIndex % ItemCount;
        }
    }

    /// <summary>
    /// 增加播放过动画的索引
    /// </summary>
    /// <param name="index"></param>
    public void AddShownAniIndex(int index)
    {
        int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);
        mShownAniList.Add(playIndex);
    }

    /// <summary>
    /// 动画是否已经播放过
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsAniShown(int index)
    {
        int playIndex = GetItemIndexByListViewIndex(GetTranslation().Count, index);
        return mShownAniList.Contains(playIndex);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="index"></param>
    public void ShowItemAni(int index)
    {
        // Fires the delete listeners once per idiom, however many times its row is scrolled back
        // into view.
        if (!this.IsAniShown(index))
        {
            this.OnTranslationTileDelete(index);
            AddShownAniIndex(index);
        }
    }

    public void ClearShownAniList()
    {
        this.mShownAniList.Clear();
    }

    public int GetCoinCount()
    {
        return UserDataController.Instance.BackpackData.UserCoin;
    }

    /// <summary>
    /// 刷新进度条
    /// </summary>
    public void RefreshProgressBar()
    {
        // The countdown runs only while a combo is active and the game is not paused.
        if (mCurrentLevelStarRewardTimes == 1)
        {
            return;
        }

        if (isPause)
        {
            return;
        }
        passedTime += Time.deltaTime;

        // The fraction left of the window: with multiplier 2 the window is 8 s, so after 5 s the
        // bar shows (8 - 5) / 8 = 0.375.
        progressAmount = (GetReduceRewardStarCountTime() - passedTime) / GetReduceRewardStarCountTime();
        SetProgressBar(progressAmount);
        // Within 1% of empty the combo ends: the bar is cleared, the multiplier returns to 1 and
        // the timer restarts.
        if (progressAmount <= 0.01)
        {
            SetProgressBar(0);
            mCurrentLevelStarRewardTimes = 1;
            RefreshStarRewardTimes();
            ResetPassedTime();
        }
    }

    /// <summary>
    /// 填满进度条
    /// </summary>
    public void FillProgressBar()
    {
        SetProgressBar(1);
    }

    public void ResetProgressBar()
    {
        SetProgressBar(0);
    }

    /// <summary>
    /// 重置已过去的时间
    /// </summary>
    public void ResetPassedTime()
    {
        passedTime = 0;
    }

    public void SetStarObjsTrans(Transform starImage, Transform starText, Transform starRewardTimesText)
    {
        this.mStarImage = starImage;
        this.mStarText = starText;
        this.mStarRewardTimesText = starRewardTimesText;
    }

    /// <summary>
    /// 添加列表奖励的星
    /// </summary>
    /// <param name="times"></param>
    public void AddStar(int times = 0)
    {
        // Zero means use the current multiplier, so a clear at multiplier 3 adds 3 stars.
        if (times == 0)
        {
            times = this.mCurrentLevelStarRewardTimes;
        }
        this.mCurrentLevelStarCount += times;
        this.RefreshCurStarCount();
    }

    public void ResetStarCount()
    {
        this.mCurrentLevelStarCount = 0;
        this.RefreshCurStarCount();
    }

    public int GetStarCount()
    {
        return this.mCurrentLevelStarCount;
    }

    public void RefreshCurStarCount()
    {
        TextMeshProUGUI textStarCount = this.mStarText.GetComponent<TextMeshProUGUI>();
        textStarCount.text = this.mCurrentLevelStarCount.ToString();
    }

    public void IncreaseStarRewardTimes()
    {
        // A new combo step refills the bar and restarts its window; the combo sound index is the
        // multiplier minus one.
        this.mCurrentLevelStarRewardTimes += 1;

        FillProgressBar();
        ResetPassedTime();
        this.progressAmount = 1;

        SoundController.Instance.PlayCombo(mCurrentLevelStarRewardTimes - 1);
    }

    public void ResetStarRewardTimes()
    {
        this.mCurrentLevelStarRewardTimes = 1;
        this.RefreshStarRewardTimes();
    }

    public int GetRewardStarTimes()
    {
        return this.mCurrentLevelStarRewardTimes;
    }

    public void RefreshStarRewardTimes()
    {
        TextMeshProUGUI textStarRewardTimes = this.mStarRewardTimesText.GetComponent<TextMeshProUGUI>();
        textStarRewardTimes.text = "x" + this.mCurrentLevelStarRewardTimes;
    }

    public float GetReduceRewardStarCountTime()
    {
        // Each combo step shortens the window by one second: multiplier 1 gives 9 s and 4 gives 6
        // s.
        return 10f - 1.0f * this.mCurrentLevelStarRewardTimes;
    }

    public void ShowStarAni(Vector3 startPos)
    {
        FlyAniController.StarFlyAni(mStarText.GetComponent<TextMeshProUGUI>(),
                                    mStarImage, startPos,
                                    this.mCurrentLevelStarCount,
                                    this.mCurrentLevelStarRewardTimes, this.mCurrentLevelStarRewardTimes);
        // The star sound plays half the multiplier times and at least once: 5 gives 2 and 1 gives
        // 1.
        int times = this.mCurrentLevelStarRewardTimes / 2;
        if (times == 0)
        {
            times = 1;
        }
        MonoSingleton<GameManager>.Instance.DelayAction(0.8f, () =>
        {
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(times, 0.075f, () =>
            {
                SoundController.Instance.PlayStar();
            }));
        });
    }

    public int GetPuzzleTileCount()
    {
        return LevelController.Instance.GetPuzzleTileCount();
    }

    public void PauseGame()
    {
        this.isPause = true;
    }

    public void ContinueGame()
    {
        this.isPause = false;
    }

    public bool IsGamePause()
    {
        return this.isPause;
    }

    public void RestartCurLevel()
    {
        // Resets the star and combo state before the level is reloaded, so the new board starts
        // with no stars and no active combo.
        int currentLevel = UserDataController.Instance.LevelData.UserCurrentLevel;

        SetHint(false);
        OnViewTouchTile();

        ResetPassedTime();
        ResetStarCount();
        ResetProgressBar();
        ResetStarRewardTimes();

        LevelController.Instance.LoadGameData(currentLevel);
        LevelController.Instance.CleanCurLevelTiles();
        LevelController.Instance.BuildIdiomTiles(mTilesParent);

        // The seek, hint and shown-animation lists are per level, and the clue items on screen are
        // rebuilt from them.
        ClearSeekList();
        ClearHintList();
        ClearShownAniList();
        mTilesParent.parent.parent.parent.GetComponent<GameView>().RefreshTranslationScrollView();
    }

    public void RefreshTopTiles()
    {
        mTilesParent.parent.parent.parent.GetComponent<GameView>().RefreshStackTiles();
    }

    public void StartLevel(int level)
    {
        // Saves the chosen level first, so LoadGameData reads it back as the current level.
        UserDataController.Instance.LevelData.UserCurrentLevel = level;
        UserDataController.Instance.Save();
        LevelController.Instance.CleanCurLevelTiles();
        LevelController.Instance.LoadGameData(UserDataController.Instance.LevelData.UserCurrentLevel);
        ViewController.ShowNormalView(ViewName.GAME_VIEW);
    }

    public void CheckNeedShowBtnToolsEffect()
    {
        mTilesParent.parent.parent.parent.GetComponent<GameView>().CheckNeedShowToolBtnEffect(0.2f);
    }
}
