/*
 * Runs the poetry game screen: the pause, hint and find buttons, the level title, the two-sided
 * progress bar and the star counters. On Start it finds its widgets by child path. It gives the
 * sentence and tile containers, the star transforms and a progress callback to
 * PoetryGameViewController, then asks the controller to start the current level. Each frame,
 * Update asks the controller to refresh the progress bar. The controller answers through the
 * SetProgressBar callback, which lands in RefreshProgress.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PoetryGameView : MonoBehaviour
{
    [SerializeField]
    private Button mPauseButton;

    [SerializeField]
    private Button mHintButton;

    [SerializeField]
    private Button mFindButton;

    [SerializeField]
    private Transform mPoetryTrans;

    [SerializeField]
    private Transform mAvailableTilesTrans;



    private TextMeshProUGUI mCurrentLevelText;
    private TextMeshProUGUI mCoinCountText;
    private TextMeshProUGUI mStarCountText;
    private TextMeshProUGUI mProgressStarRewardTimesText;
    private TextMeshProUGUI mHintBtnCountText;

    private Image mProgressImageL;
    private Image mProgressImageR;

    private Image mStarImage;

    void Start()
    {
        // Progress and star widgets are found before InitViewController, so their transforms are
        // set before StartCurLevel runs.
        InitButtons();
        InitProgressAndStar();
        InitCurLevelText();
        InitViewController();
    }

    private void InitButtons()
    {
        mPauseButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowPopUpView(BrameTo.ViewName.PAUSE_VIEW);
        });

        mHintButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Hint and find do nothing once the level is finished; the click sound still plays.
            if (Singleton<PoetryGameViewController>.Instance.IsLevelFinish())
            {
                return;
            }
            Singleton<PoetryGameViewController>.Instance.OnHintButton();
        });

        mFindButton.onClick.AddListener(() =>
        {
            Singleton<SoundController>.Instance.PlayButtonClick();
            if (Singleton<PoetryGameViewController>.Instance.IsLevelFinish())
            {
                return;
            }
            Singleton<PoetryGameViewController>.Instance.OnFindButton();
        });
    }

    public void RefreshBtnCountText()
    {
        Singleton<PoetryGameViewController>.Instance.RefreshPoetryGameViewText();
    }
    

    private void InitCurLevelText()
    {
        mCurrentLevelText = transform.Find("Content/TopWidgets/LevelText").GetComponent<TextMeshProUGUI>();
        RefreshLevelCount();
    }

    public void RefreshLevelCount()
    {
        int curLevel = Singleton<PoetryGameViewController>.Instance.GetCurLevel();
        
        StringBuilder sb = new StringBuilder();
        // Builds the title from the level number, e.g. level 7 gives "第7关".
        sb.Append("第").Append(curLevel).Append("关");

        mCurrentLevelText.text = sb.ToString();
    }

    private void InitViewController()
    {
        Singleton<PoetryGameViewController>.Instance.SetPoetryTrans(mPoetryTrans, mAvailableTilesTrans);
        // Gives the controller the method that fills both bar halves, so the bar changes only
        // through the controller.
        Singleton<PoetryGameViewController>.Instance.SetProgressBar = RefreshProgress;
        Singleton<PoetryGameViewController>.Instance.StartCurLevel();
    }

    private void InitProgressAndStar()
    {
        mProgressImageL = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgL").GetComponent<Image>();
        mProgressImageR = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgR").GetComponent<Image>();
        mProgressImageL.fillAmount = 0f;
        // Left and right halves always share one fill amount; here both start empty.
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
        
        mStarImage = transform.Find("Content/TopWidgets/ProgressBg/StarIcon").GetComponent<Image>();
        mStarCountText = transform.Find("Content/TopWidgets/ProgressBg/StarText").GetComponent<TextMeshProUGUI>();
        mProgressStarRewardTimesText = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/StarTimesText").GetComponent<TextMeshProUGUI>();
        InitStarCount();
        InitRewardStarTimes();

        Singleton<PoetryGameViewController>.Instance.SetStarObjsTrans(mStarImage.transform, mStarCountText.transform, mProgressStarRewardTimesText.transform);
    }

    private void RefreshProgress(float amount)
    {
        // Unity's == treats a destroyed Image as null, so a callback that arrives after the view
        // is gone returns early.
        if(mProgressImageL == null || mProgressImageL.transform == null)
        {
            return;
        }
        mProgressImageL.fillAmount = amount;
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
    }

    private void InitStarCount()
    {
        mStarCountText.text = Singleton<PoetryGameViewController>.Instance.GetStarCount().ToString();
    }

    private void InitRewardStarTimes()
    {
        // Shows "x" and the reward multiplier, e.g. "x2".
        mProgressStarRewardTimesText.text = "x" + Singleton<PoetryGameViewController>.Instance.GetRewardStarTimes().ToString();
    }

    void Update()
    {
        Singleton<PoetryGameViewController>.Instance.RefreshProgressBar();
    }
}
