/*
 * Shows the level-complete popup. It plays the completion sound, lists the level's idioms in a
 * LoopGridView, and shows the finished level and the user's coin count. FinishLevelViewController
 * shows the reward coin. The home button returns to the home view and closes this popup and all
 * five game views. The next-level button closes the popup, then refreshes the text of the game
 * view that matches LevelListViewController.gameType.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SuperScrollView;

public class FinishLevelView : MonoBehaviour
{
    [SerializeField]
    private Button mHomeButton;

    [SerializeField]
    private Button mNextLevelButton;

    public LoopGridView mLoopGridView;

    private TextMeshProUGUI mUserCoinCount;
    private TextMeshProUGUI mFinishLevelText;

    // Start is called before the first frame update
    void Start()
    {
        InitButton();
        InitIdiomListView();

        InitUserCoin();
        InitFinishLevelText();

        Singleton<SoundController>.Instance.PlayLevelCompleted();
        // The view transform is passed before ShowRewardCoin, so the controller has it when it
        // shows the reward.
        Singleton<FinishLevelViewController>.Instance.SetViewTrans(transform);
        Singleton<FinishLevelViewController>.Instance.ShowRewardCoin();

        // Runs after InitUserCoin has found the text, because RefreshUserCoinCount writes to it.
        RefreshUserCoinCount();
    }

    private void InitUserCoin() {
        mUserCoinCount = transform.Find("Bg/Content/CoinImage/CoinText").GetComponent<TextMeshProUGUI>();
    }

    private void InitFinishLevelText() {
        mFinishLevelText = transform.Find("Bg/Content/LevelText").GetComponent<TextMeshProUGUI>();

        int level = Singleton<FinishLevelViewController>.Instance.GetFinishLevel();

        StringBuilder text = new StringBuilder();
        // For level 12 this produces "第12关".
        text.Append("第").Append(level).Append("关");
        mFinishLevelText.text = text.ToString();
    }

    private void InitButton() {
        mHomeButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();

            // The home view is opened first, then every game view is closed whichever game was
            // played, so no game screen is left beneath it.
            BrameToUtil.ViewController.ShowNormalView(BrameTo.ViewName.HOME_VIEW);

            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.FINISH_LEVEL_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.POETRY_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.RIDDLE_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.IDIOM_FILL_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.COMBINATION_GAME_VIEW);
        });

        mNextLevelButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();

            // Only the idiom game loads and opens the next level here; for the other types the
            // finish view is just closed, returning to the game view beneath.
            if (LevelListViewController.gameType == GameType.IdiomGame) {
                Singleton<FinishLevelViewController>.Instance.LoadNextLevelData();
                BrameToUtil.ViewController.ShowNormalView(BrameTo.ViewName.GAME_VIEW);
            }
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.FINISH_LEVEL_VIEW);

            // Runs after the popup closes so the game view underneath shows current values for its
            // game type.
            RefreshViewCoinText();
        });
    }

    private void InitIdiomListView() {
        List<string> idiomList = Singleton<FinishLevelViewController>.Instance.GetIdiomList();

        // The riddle game gets an empty grid of 0 items even though the list was fetched above.
        if (LevelListViewController.gameType == GameType.RiddleGame) {
            mLoopGridView.InitGridView(0, GetItemByIndex);
            return;
        }

        mLoopGridView.InitGridView(idiomList.Count, GetItemByIndex);
    }

    // 实例化列表项
    private LoopGridViewItem GetItemByIndex(LoopGridView gridView, int itemIndex, int row, int column) {
        // The list is fetched again on each call. itemIndex is valid only while the list still has
        // at least the count given to InitGridView.
        List<string> idiomList = Singleton<FinishLevelViewController>.Instance.GetIdiomList();

        // Items are created from the grid view's prefab named "Idiom", and each one must carry an
        // IdiomLabel.
        LoopGridViewItem item = gridView.NewListViewItem("Idiom");

        IdiomLabel label = item.GetComponent<IdiomLabel>();

        label.Init(idiomList[itemIndex]);

        return item;
    }

    public void RefreshUserCoinCount() {
        mUserCoinCount.text = Singleton<FinishLevelViewController>.Instance.GetUserCoin().ToString();
    }

    private void RefreshViewCoinText() {
        // Game types not listed here refresh nothing.
        if (LevelListViewController.gameType == GameType.IdiomGame) {
            Singleton<GameViewController>.Instance.RefreshGameView();
        }else if (LevelListViewController.gameType == GameType.FillGame) {
            Singleton<IdiomFillGameViewController>.Instance.RefreshFillGameView();
        }else if (LevelListViewController.gameType == GameType.PoetryGame) {
            Singleton<PoetryGameViewController>.Instance.RefreshPoetryGameViewText();
        }else if (LevelListViewController.gameType == GameType.RiddleGame) {
            Singleton<RiddleGameViewController>.Instance.RefreshViewText();
        }else if (LevelListViewController.gameType == GameType.CombinationGame) {
            Singleton<CombinationGameViewController>.Instance.RefreshViewText();
        }
    }
}
