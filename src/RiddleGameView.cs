/*
 * Sets up the riddle game screen. Its pause, hint and find buttons forward to the pause popup or
 * to RiddleGameViewController. On Start it hands the controller the content parent and the star
 * transforms, refreshes the view text, and then builds the game.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BrameTo;
using BrameToUtil;
using DG.Tweening;

public class RiddleGameView : MonoBehaviour
{
    #region SerializeField
    [SerializeField] private Transform mContentTrans;
    [SerializeField] private Button mPauseButton;
    [SerializeField] private Button mHintButton;
    [SerializeField] private Button mFindButton;

    [SerializeField] private Transform mStarImageTrans;
    [SerializeField] private Transform mStarText;
    [SerializeField] private Transform mStarRewardTimes;
    #endregion

    #region Private member
    private TextMeshProUGUI mCurrentLevelText;
    private TextMeshProUGUI mCoinCountText;
    private TextMeshProUGUI mStarCountText;
    private TextMeshProUGUI mProgressStarRewardTimesText;
    private TextMeshProUGUI mHintBtnCountText;

    private Image mProgressImageL;
    private Image mProgressImageR;
    private Image mStarImage;
    #endregion 

    #region Unity function
    private void Start()
    {
        InitButtons();
        InitViewController();
    }
    #endregion

    #region Init
    private void InitButtons()
    {
        // Every button plays the click sound before its action.
        mPauseButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowPopUpView(BrameTo.ViewName.PAUSE_VIEW);
        });

        mHintButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<RiddleGameViewController>.Instance.OnHintButton();
        });

        mFindButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<RiddleGameViewController>.Instance.OnFindButton();
        });
    }

    private void InitViewText()
    {
        Singleton<RiddleGameViewController>.Instance.RefreshViewText();
    }

    private void InitViewController()
    {
        // SetParent and SetStarObjsTrans are called before the text refresh and BuildGame, so the
        // controller already holds these transforms when the game is built.
        Singleton<RiddleGameViewController>.Instance.SetParent(mContentTrans);
        Singleton<RiddleGameViewController>.Instance.SetStarObjsTrans(mStarImageTrans, mStarText, mStarRewardTimes);
        InitViewText();
        Singleton<RiddleGameViewController>.Instance.BuildGame();
    }
    #endregion

    private void Update()
    {
    }
}
