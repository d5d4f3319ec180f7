/*
 * Runs the home menu. Each button plays the click sound and opens a view through the BrameTo view
 * controller. The game-mode buttons also record the chosen game type on LevelListViewController.
 * The energy and coin labels are found by fixed child paths and filled once in Start from
 * HomeViewController; nothing in this class updates them again.
 */
using BrameTo;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HomeView : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector; InitButton adds one click listener to each.
    /// </summary>
    [SerializeField] private Button mStartGameButton;
    [SerializeField] private Button mIdiomBookButton;
    [SerializeField] private Button mFillGameButton;
    [SerializeField] private Button mCombinationGameButton;
    [SerializeField] private Button mRiddleGameButton;
    [SerializeField] private Button mPoetryGameButton;
    [SerializeField] private Button mSettingButton;

    private TextMeshProUGUI mEnergyCount;
    private TextMeshProUGUI mUserCoinCount;
    
    // idiom motion
    private Transform mButtonsTrans;
    private Transform mTopWidgetsTrans;

    private void Start() {
        // InitText must run before the two refresh calls, because they write into the labels it
        // looks up.
        InitButton();
        InitText();
        RefreshEnergyCount();
        RefreshCoinCount();
    }
    private void InitText(){
        mEnergyCount = transform.Find("Bg/Content/TopWidgets/Energy/EnergyText").GetComponent<TextMeshProUGUI>();
        mUserCoinCount = transform.Find("Bg/Content/TopWidgets/Coin/CoinText").GetComponent<TextMeshProUGUI>();
    }
    private void InitButton() {
        mStartGameButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Level data is loaded before the game view is shown and the home view closed. The
            // game type is recorded last, after the views have switched.
            Singleton<HomeViewController>.Instance.LoadCurrentLevelData();
            //load main game view
            BrameToUtil.ViewController.ShowNormalView(ViewName.GAME_VIEW);
            BrameToUtil.ViewController.CloseView(ViewName.HOME_VIEW);
            LevelListViewController.SetCurGameType(GameType.IdiomGame);
        });
        // load idiom menu
        mIdiomBookButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Opens as a pop-up, and the home view is not closed.
            BrameToUtil.ViewController.ShowPopUpView(ViewName.IDIOM_BOOK_VIEW);
        });
        // load fill game view
        mFillGameButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowNormalView(ViewName.IDIOM_FILL_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(ViewName.HOME_VIEW);
            LevelListViewController.SetCurGameType(GameType.FillGame);
        });
        // load combination game view
        mCombinationGameButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowNormalView(ViewName.COMBINATION_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(ViewName.HOME_VIEW);
            LevelListViewController.SetCurGameType(GameType.CombinationGame);
        });
        // load riddle game view
        mRiddleGameButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowNormalView(ViewName.RIDDLE_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(ViewName.HOME_VIEW);
            LevelListViewController.SetCurGameType(GameType.RiddleGame);
        });
        // load poetry game view
        mPoetryGameButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Unlike the other game buttons, this one does not close the home view.
            BrameToUtil.ViewController.ShowNormalView(ViewName.POETRY_GAME_VIEW);
            LevelListViewController.SetCurGameType(GameType.PoetryGame);
        });
        // setting
        mSettingButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowPopUpView(ViewName.SETTING_VIEW);
        });
    }

    private void RefreshEnergyCount() {
        // Shows current energy over the maximum, so 3 out of 5 reads 3/5.
        int maxEnergy = Singleton<HomeViewController>.Instance.GetMaxEnergy();
        int curEnergy = Singleton<HomeViewController>.Instance.GetUserEnergy();
        System.Text.StringBuilder content = new System.Text.StringBuilder();
        content.Append(curEnergy).Append("/").Append(maxEnergy);
        mEnergyCount.text = content.ToString();
    }
    private void RefreshCoinCount()
    {
        // Reads the coin total once; within this class it is refreshed only from Start.
        mUserCoinCount.text = Singleton<HomeViewController>.Instance.GetUserCoin().ToString();
    }
}
