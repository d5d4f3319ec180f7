/*
 * Backs the level-complete screen: it keeps a copy of the cleared idioms, reports the finished
 * level number and coin total, and plays the coin and reward effects. The finished level and the
 * reward counter are both chosen by switching on LevelListViewController.gameType, so the mode
 * must be set before this screen opens. SetViewTrans must be called before ShowCoinFly or
 * ShowRewardCoin, since both look up child objects under mViewTrans. ShowRewardCoin updates and
 * saves the per-mode finish counters on UserDataController.
 */
using UnityEngine;
using BrameTo;
using BrameToUtil;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;

public class FinishLevelViewController : Singleton<FinishLevelViewController>
{
    private Transform mViewTrans;

    private List<string> allIdioms;

    public void InitController()
    {
        allIdioms = new List<string>();
    }

    /// <summary>
    /// Copies the elements one by one, so later changes to the caller's list do not affect
    /// allIdioms; InitController must have run first or allIdioms is null.
    /// </summary>
    public void SetIdiomList(List<string> idioms)
    {
        this.allIdioms.Clear();
        foreach (string s in idioms)
        {
            this.allIdioms.Add(s);
        }
    }

    public List<string> GetIdiomList()
    {
        return allIdioms;
    }

    public int GetUserCoin()
    {
        return UserDataController.Instance.BackpackData.UserCoin;
    }

    /// <summary>
    /// Reloads the data for the level stored as current, which by this point already names the next
    /// level to play.
    /// </summary>
    public void LoadNextLevelData()
    {
        int currentLevel = UserDataController.Instance.LevelData.UserCurrentLevel;
        LevelController.Instance.LoadGameData(currentLevel);
    }

    /// <summary>
    /// 获取玩家完成的关卡
    /// </summary>
    /// <returns></returns>
    public int GetFinishLevel()
    {
        // Default for any game type not matched below.
        int finishLevel = 1;
        if (LevelListViewController.gameType == GameType.IdiomGame)
        {
            // In the idiom mode the stored current level has already moved on, so the finished one
            // is one less: current 7 gives 6.
            finishLevel = UserDataController.Instance.LevelData.UserCurrentLevel - 1;
            // A result of 0 means the current level is 1; the finished level is then taken to be
            // MaxLevelCount.
            if (finishLevel == 0)
            {
                finishLevel = LevelController.Instance.MaxLevelCount;
            }
        }
        else if (LevelListViewController.gameType == GameType.FillGame)
        {
            finishLevel = IdiomFillGameViewController.Instance.LastFinishLevel;
        }
        else if (LevelListViewController.gameType == GameType.CombinationGame)
        {
            finishLevel = CombinationGameViewController.Instance.LastFinishLevel;
        }
        else if (LevelListViewController.gameType == GameType.RiddleGame)
        {
            finishLevel = RiddleGameViewController.Instance.LastFinishLevel;
        }
        else if (LevelListViewController.gameType == GameType.PoetryGame)
        {
            finishLevel = PoetryGameViewController.Instance.LastFinishLevel;
        }

        return finishLevel;
    }

    public void SetViewTrans(Transform trans)
    {
        this.mViewTrans = trans;
    }

    public void ShowCoinFly()
    {
        FlyAniController.CoinFlyAni(mViewTrans.Find("Bg/Content/CoinImage/CoinText").GetComponent<TextMeshProUGUI>(),
                                    mViewTrans.Find("Bg/Content/CoinImage/CoinIcon"), mViewTrans.position,
                                    UserDataController.Instance.BackpackData.UserCoin);

        // Waits 0.8 s for the fly animation, then plays the coin sound five times at 0.075 s
        // intervals.
        MonoSingleton<GameManager>.Instance.DelayAction(0.8f, () =>
        {
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(5, 0.075f, () =>
            {
                SoundController.Instance.PlayCoin();
            }));
        });
    }

    /// <summary>
    /// 显示额外奖励的金币
    /// </summary>
    public void ShowRewardCoin()
    {
        // Each mode keeps its own finish counter; once it reaches 2 the counter is reset to 0 and
        // a bonus is given, so the bonus falls on every second cleared level of that mode.
        bool isReward = false;
        if (LevelListViewController.gameType == GameType.IdiomGame)
        {
            if (UserDataController.Instance.LevelData.FinishLevelTimes >= 2)
            {
                isReward = true;
                UserDataController.Instance.LevelData.FinishLevelTimes = 0;
            }
        }
        else if (LevelListViewController.gameType == GameType.FillGame)
        {
            if (UserDataController.Instance.LevelData.FillGameFinishLevelTimes >= 2)
            {
                isReward = true;
                UserDataController.Instance.LevelData.FillGameFinishLevelTimes = 0;
            }
        }
        else if (LevelListViewController.gameType == GameType.CombinationGame)
        {
            if (UserDataController.Instance.LevelData.CombinationGameFinishLevelTimes >= 2)
            {
                isReward = true;
                UserDataController.Instance.LevelData.CombinationGameFinishLevelTimes = 0;
            }
        }
        else if (LevelListViewController.gameType == GameType.PoetryGame)
        {
            if (UserDataController.Instance.LevelData.PoetryGameFinishLevelTimes >= 2)
            {
                isReward = true;
                UserDataController.Instance.LevelData.PoetryGameFinishLevelTimes = 0;
            }
        }
        else if (LevelListViewController.gameType == GameType.RiddleGame)
        {
            if (UserDataController.Instance.LevelData.RiddleGameFinishLevelTimes >= 2)
            {
                isReward = true;
                UserDataController.Instance.LevelData.RiddleGameFinishLevelTimes = 0;
            }
        }

        // Saves even when no bonus is given, so the counter state is stored either way.
        UserDataController.Instance.Save();

        //奖励
        if (isReward)
        {
            // Adds a fixed 20 coins and saves before refreshing the view, so the label shows the
            // new total.
            UserDataController.Instance.BackpackData.UserCoin += 20;
            UserDataController.Instance.Save();
            mViewTrans.GetComponent<FinishLevelView>().RefreshUserCoinCount();
            GameObject goRewardCoin = GameObject.Instantiate(Resources.Load("Prefabs/View/FinishLevelView/RewardCoin")) as GameObject;
            TextMeshProUGUI textCoinText = mViewTrans.Find("Bg/Content/CoinImage/CoinText").GetComponent<TextMeshProUGUI>();
            Transform transCoinIcon = mViewTrans.Find("Bg/Content/CoinImage/CoinIcon");
            // Hands the prefab the coin label and icon so its animation has a target.
            goRewardCoin.transform.GetComponent<RewardCoin>().SetCoinAniParams(textCoinText, transCoinIcon);
            goRewardCoin.transform.SetParent(mViewTrans.Find("Bg/Content"));
            // Resets scale after SetParent, because reparenting without worldPositionStays=false
            // keeps the world scale.
            goRewardCoin.transform.localScale = Vector3.one;
            goRewardCoin.transform.localPosition = Vector3.one;
        }
    }
}
