/*
 * Sets up the combination game screen. It wires the pause, hint and refresh buttons and finds the
 * progress and star widgets under fixed child paths. It then hands transforms and a progress
 * callback to the shared CombinationGameViewController before asking it to build the game. After
 * setup, the view only calls the controller's RefreshProgressBar once per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class CombinationGameView : MonoBehaviour
{
    [SerializeField]
    private Button mPauseButton;

    [SerializeField]
    private Button mHintButton;

    [SerializeField]
    private Button mRefreshButton;

    [SerializeField]
    private Transform mTilesTrans;

    [SerializeField]
    private Transform mMatchedIdiomTrans;

    private TextMeshProUGUI mCurrentLevelText;
    private TextMeshProUGUI mCoinCountText;
    private TextMeshProUGUI mStarCountText;
    private TextMeshProUGUI mProgressStarRewardTimesText;
    private TextMeshProUGUI mHintBtnCountText;

    private Image mProgressImageL;
    private Image mProgressImageR;
    private Image mStarImage;

    // Start is called before the first frame update
    void Start()
    {
        // Order matters: the star transforms and tile parents reach the controller before
        // BuildGame runs at the end of InitViewController.
        InitButtons();
        InitProgressAndStar();
        InitViewController();
    }

    private void InitButtons() {
        mPauseButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();

            BrameToUtil.ViewController.ShowPopUpView(BrameTo.ViewName.PAUSE_VIEW);
        });

        mHintButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();

            Singleton<CombinationGameViewController>.Instance.OnHintButton();
        });

        mRefreshButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();

            Singleton<CombinationGameViewController>.Instance.OnRefreshButton();
        });
    }

    private void InitProgressAndStar() {
        // These paths must match the prefab hierarchy: Transform.Find returns null for a missing
        // child, and GetComponent on that null then throws.
        mProgressImageL = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgL").GetComponent<Image>();
        mProgressImageR = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgR").GetComponent<Image>();

        mProgressImageL.fillAmount = 0;
        // Both halves of the bar start empty and always hold the same fill amount.
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;

        mStarImage = transform.Find("Content/TopWidgets/ProgressBg/StarIcon").GetComponent<Image>();
        mStarCountText = transform.Find("Content/TopWidgets/ProgressBg/StarText").GetComponent<TextMeshProUGUI>();
        mProgressStarRewardTimesText = transform.Find("Content/TopWidgets/ProgressBg/ProgressFrame/StarTimesText").GetComponent<TextMeshProUGUI>();

        Singleton<CombinationGameViewController>.Instance.SetStarObjsTrans(mStarImage.transform, mStarCountText.transform, mProgressStarRewardTimesText.transform);
    }

    /// <summary>
    /// Installed as the controller's SetProgressBar callback. The amount is an Image fill in 0–1,
    /// so 0.5 fills each half image halfway.
    /// </summary>
    private void RefreshProgress(float amount) {
        mProgressImageL.fillAmount = amount;
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
    }

    private void InitViewController() {
        Singleton<CombinationGameViewController>.Instance.SetParent(mTilesTrans, mMatchedIdiomTrans);
        Singleton<CombinationGameViewController>.Instance.RefreshViewText();
        // Assigned before BuildGame, so the controller can drive the bar through this method
        // without holding a reference to the view.
        Singleton<CombinationGameViewController>.Instance.SetProgressBar = RefreshProgress;
        Singleton<CombinationGameViewController>.Instance.BuildGame();
    }

    // Update is called once per frame
    void Update() {
        // Polls the controller once per frame.
        Singleton<CombinationGameViewController>.Instance.RefreshProgressBar();
    }
}
