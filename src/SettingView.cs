/*
 * Runs the settings popup. The close, music and sound buttons forward to the view system and to
 * SettingViewController. A set of test buttons moves the saved current level of the main game, or
 * of one mini-game, forward. Each test button wraps its level back to 1 when it passes that game's
 * maximum, raises the saved maximum or unlocked level to match, and saves the user data.
 */
using DG.Tweening;
using BrameTo;
using BrameToUtil;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : MonoBehaviour
{
    [SerializeField] private Button mCloseButton;
    [SerializeField] private Button mMusicButton;
    [SerializeField] private Button mSoundButton;

    #region 临时测试按钮
    [SerializeField] private Button mTestButton;
    [SerializeField] private Button mFillTestButton;
    [SerializeField] private Button mPoetryTestButton;
    [SerializeField] private Button mRiddleTestButton;
    [SerializeField] private Button mCombinationTestButton;
    #endregion

    private void Start()
    {
        InitButtons();
    }

    #region Init
    private void InitButtons()
    {
        // Every button plays the click sound before its action.
        mCloseButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Closing goes through ViewController.CloseView with the settings view name rather
            // than destroying this object directly.
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.SETTING_VIEW);
        });

        mMusicButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<SettingViewController>.Instance.OnMusicButton();
        });

        mSoundButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<SettingViewController>.Instance.OnSoundButton();
        });

        mTestButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // The main level jumps by 5. With a maximum of 100, level 98 becomes 103, which is
            // over the limit and resets to 1.
            Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel += 5;
            if (Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel > 
                Singleton<LevelController>.Instance.MaxLevelCount)
            {
                // Wrapping sets the level to 1, not to the overflow, so any steps past the maximum
                // are dropped.
                Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel = 1;
            }
            // After a wrap to 1 the saved maximum is left as it was, because this code only ever
            // raises it.
            if (Singleton<UserDataController>.Instance.LevelData.UserMaxLevel < 
                Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel)
            {
                Singleton<UserDataController>.Instance.LevelData.UserMaxLevel = 
                    Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel;
            }
            // Save is called on every click, after both level fields are updated.
            Singleton<UserDataController>.Instance.Save();
        });

        mFillTestButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // The fill game advances by one and is checked against MaxLevelCount, with the same
            // wrap to 1.
            Singleton<UserDataController>.Instance.LevelData.FillGameCurrentLevel++;
            if (Singleton<UserDataController>.Instance.LevelData.FillGameCurrentLevel >
                Singleton<IdiomFillGameViewController>.Instance.MaxLevelCount)
            {
                Singleton<UserDataController>.Instance.LevelData.FillGameCurrentLevel = 1;
            }
            if (Singleton<UserDataController>.Instance.LevelData.FillGameCurrentLevel >
                Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel)
            {
                Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel =
                    Singleton<UserDataController>.Instance.LevelData.FillGameCurrentLevel;
            }
            Singleton<UserDataController>.Instance.Save();
        });

        mRiddleTestButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel++;
            // The riddle level is compared with MaxLevelIndex using >, so a level equal to
            // MaxLevelIndex is kept, and only the next click wraps to 1.
            if (Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel >
                Singleton<RiddleGameViewController>.Instance.MaxLevelIndex)
            {
                Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel = 1;
            }
            // This comparison is written the other way round from the fill button's but has the
            // same effect: the unlock level only ever rises.
            if (Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel <
                Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel)
            {
                Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel =
                    Singleton<UserDataController>.Instance.LevelData.RiddleGameCurrentLevel;
            }
            Singleton<UserDataController>.Instance.Save();
        });

        mPoetryTestButton.onClick. AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel++;
            // The poetry button follows the riddle button's rule, bounded by
            // PoetryGameViewController.MaxLevelIndex.
            if (Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel >
                Singleton<PoetryGameViewController>.Instance.MaxLevelIndex)
            {
                Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel = 1;
            }
            if (Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel >
                Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel)
            {
                Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel =
                    Singleton<UserDataController>.Instance.LevelData.PoetryGameCurrentLevel;
            }
            Singleton<UserDataController>.Instance.Save();
        });

        mCombinationTestButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel++;
            // The combination button does the same against
            // CombinationGameViewController.MaxLevelIndex, then raises
            // CombinationGameMaxUnlockLevel if needed.
            if (Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel >
                Singleton<CombinationGameViewController>.Instance.MaxLevelIndex)
            {
                Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel = 1;
            }
            if (Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel >
                Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel)
            {
                Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel =
                    Singleton<UserDataController>.Instance.LevelData.CombinationGameCurrentLevel;
            }
            Singleton<UserDataController>.Instance.Save();
        });
    }
    #endregion
    #region Unity function
    private void Update()
    {
    }
    #endregion
}
