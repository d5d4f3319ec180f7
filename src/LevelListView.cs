/*
 * Shows the scrolling grid of level buttons for the game type held in
 * LevelListViewController.gameType, along with the total star count. The grid is sized to that
 * game's level count. On open it scrolls to about fifteen levels before the player's furthest
 * unlocked level. Cells are made on demand through GetItemByIndex, which hands each one its index.
 * The close button resumes every game controller before it closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SuperScrollView;

public class LevelListView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseBtn;

    [SerializeField]
    private TextMeshProUGUI mAllStarText;

    public LoopGridView mLoopGridView;

    private void Start()
    {
        InitButton();
        InitLevelListView();
        InitAllStar();
    }

    private void InitButton()
    {
        mCloseBtn.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Resumes play before closing, since the pause view opened this list without resuming.
            ContinueGame();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.LEVEL_LIST_VIEW);
        });
    }

    private void ContinueGame()
    {
        Singleton<GameViewController>.Instance.ContinueGame();
        Singleton<IdiomFillGameViewController>.Instance.ContinueGame();
        Singleton<PoetryGameViewController>.Instance.ContinueGame();
        Singleton<CombinationGameViewController>.Instance.ContinueGame();
    }

    private void InitAllStar()
    {
        mAllStarText.text = Singleton<LevelListViewController>.Instance.GetAllStar().ToString();
    }

    private void InitLevelListView()
    {
        // Both stay 0 when gameType matches no branch, which builds an empty grid.
        int allLevel = 0;
        int maxUnlockLevel = 0;
        if (LevelListViewController.gameType == GameType.IdiomGame)
        {
            allLevel = Singleton<BrameTo.LevelController>.Instance.MaxLevelCount;
            // Backs off fifteen levels so the scroll lands with the furthest unlocked level in
            // view. Example: UserMaxLevel 40 scrolls to item 25; UserMaxLevel 10 gives -5, which
            // is raised to 1 below.
            maxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.UserMaxLevel - 15;
        }
        else if (LevelListViewController.gameType == GameType.FillGame)
        {
            allLevel = Singleton<IdiomFillGameViewController>.Instance.MaxLevelCount;
            maxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel - 15;
        }
        else if (LevelListViewController.gameType == GameType.PoetryGame)
        {
            allLevel = Singleton<PoetryGameViewController>.Instance.MaxLevelIndex;
            maxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel - 15;
        }
        else if (LevelListViewController.gameType == GameType.RiddleGame)
        {
            allLevel = Singleton<RiddleGameViewController>.Instance.MaxLevelIndex;
            maxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel - 15;
        }
        else if (LevelListViewController.gameType == GameType.CombinationGame)
        {
            allLevel = Singleton<CombinationGameViewController>.Instance.MaxLevelIndex;
            maxUnlockLevel = Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel - 15;
        }
            // Tells the grid how many items it holds and which callback builds each visible cell.
            mLoopGridView.InitGridView(allLevel, GetItemByIndex);
        if (maxUnlockLevel <= 0)
        {
            maxUnlockLevel = 1;
        }
        // Runs after InitGridView, since the grid needs its item count before it can scroll to an
        // item.
        mLoopGridView.MovePanelToItemByIndex(maxUnlockLevel);
    }

    /// <summary>
    /// Called by the grid for each cell it needs. Items come by prefab name "LevelBtn", so a
    /// recycled item gets InitLevelBtn again with its new index.
    /// </summary>
    private LoopGridViewItem GetItemByIndex(LoopGridView gridView, int itemIndex, int row, int column)
    {
        LoopGridViewItem item = gridView.NewListViewItem("LevelBtn");
        item.GetComponent<LevelBtn>().InitLevelBtn(itemIndex);
        return item;
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
