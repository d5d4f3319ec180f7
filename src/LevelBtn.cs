/*
 * Builds one cell of the level-select grid. LevelListView calls InitLevelBtn with a zero-based
 * grid index, and btnLevel holds that index plus one for the rest of the cell's life. The cell
 * reads the unlock progress for the current LevelListViewController.gameType from
 * UserDataController. From that it picks the open or locked sprite and the level label. It also
 * wires a click handler that starts the level on the matching game controller, resumes play and
 * closes the list and pause views. A star badge is shown under a separate, looser rule.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelBtn : MonoBehaviour
{
    /// <summary>
    /// The button whose image, child "LevelText" label and click listener are rewritten on every
    /// InitLevelBtn call.
    /// </summary>
    [SerializeField]
    private Button mLevelBtn;

    [SerializeField]
    private TextMeshProUGUI mStarCountText;

    /// <summary>
    /// One-based level number, e.g. index 0 gives level 1; read by the unlock check, the click
    /// handler and the star lookup.
    /// </summary>
    private int btnLevel;

    // Start is called before the first frame update
    void Start()
    {
        // Pauses the idiom game controller when the cell first becomes active.
        Singleton<GameViewController>.Instance.PauseGame();
    }

    /// <summary>
    /// Must run before the cell is usable, since btnLevel starts at zero until it is set. The
    /// button is set up before the star badge.
    /// </summary>
    public void InitLevelBtn(int index)
    {
        btnLevel = index + 1;
        InitButton();
        InitStarCount();
    }

    private void InitButton()
    {
        // Starts true, so a gameType that matches none of the five branches leaves every cell
        // open.
        bool isUnlock = true;

        if(LevelListViewController.gameType == GameType.IdiomGame)
        {
            // Example: with UserMaxLevel 12, level 12 is open and level 13 shows the lock.
            isUnlock = Singleton<UserDataController>.Instance.LevelData.UserMaxLevel >= btnLevel;
        }
        else if(LevelListViewController.gameType == GameType.FillGame)
        {
            isUnlock = Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel >= btnLevel;
        }
        else if(LevelListViewController.gameType == GameType.PoetryGame)
        {
            isUnlock = Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel >= btnLevel;
        }
        else if(LevelListViewController.gameType == GameType.RiddleGame)
        {
            isUnlock = Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel >= btnLevel;
        }
        else if(LevelListViewController.gameType == GameType.CombinationGame)
        {
            isUnlock = Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel >= btnLevel;
        }

        if(isUnlock)
        {
            // The label is found by child name, so the prefab must keep a child called "LevelText"
            // under the button.
            mLevelBtn.transform.Find("LevelText").gameObject.SetActive(true);
            mLevelBtn.transform.Find("LevelText").GetComponent<TextMeshProUGUI>().text = btnLevel.ToString();
            // Resources.Load looks the sprite up by path under a Resources folder on each call; a
            // missing asset gives null and a blank image.
            Sprite btnSprite = Resources.Load("Images/View/LevelListView/level_btn", typeof(Sprite)) as Sprite;
            mLevelBtn.GetComponent<Image>().sprite = btnSprite;
        }
        else
        {
            Sprite btnSprite = Resources.Load("Images/View/LevelListView/btn_lock", typeof(Sprite)) as Sprite;
            mLevelBtn.GetComponent<Image>().sprite = btnSprite;
            mLevelBtn.transform.Find("LevelText").gameObject.SetActive(false);
        }

        // The unlock check runs again at click time, so a tap on a locked cell plays the sound and
        // does nothing else. A reused cell drops the listener of its last level first.
        mLevelBtn.onClick.RemoveAllListeners();
        // The lambda reads btnLevel when clicked, not when bound, so it always uses the cell's
        // latest level.
        mLevelBtn.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            
            if(LevelListViewController.gameType == GameType.IdiomGame)
            {
                if (Singleton<UserDataController>.Instance.LevelData.UserMaxLevel >= btnLevel)
                {
                    // Each branch runs the same order: close the game view, start the chosen
                    // level, resume the paused controllers, then close the list and pause
                    // overlays.
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.GAME_VIEW);
                    Singleton<GameViewController>.Instance.StartLevel(btnLevel);
                    ContinueGame();
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.LEVEL_LIST_VIEW);
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
                }
            }
            else if(LevelListViewController.gameType == GameType.FillGame)
            {
                if(Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel >= btnLevel)
                {
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.POETRY_GAME_VIEW);
                    Singleton<IdiomFillGameViewController>.Instance.StartLevel(btnLevel);
                    ContinueGame();
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.LEVEL_LIST_VIEW);
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
                }
            }
            else if(LevelListViewController.gameType == GameType.PoetryGame)
            {
                if (Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel >= btnLevel)
                {
                    // For a poetry level that is not a multiple of ten, the flag is raised on the
                    // fill-game controller before the level starts.
                    if (btnLevel % 10 != 0 && !Singleton<IdiomFillGameViewController>.Instance.IsFillGame) {
                        Singleton<IdiomFillGameViewController>.Instance.IsFillGame = true;
                    }
                    
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.POETRY_GAME_VIEW);
                    Singleton<PoetryGameViewController>.Instance.StartLevel(btnLevel);
                    ContinueGame();
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.LEVEL_LIST_VIEW);
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
                }
            }
            else if(LevelListViewController.gameType == GameType.RiddleGame)
            {
                if (Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel >= btnLevel)
                {
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.RIDDLE_GAME_VIEW);
                    Singleton<RiddleGameViewController>.Instance.StartLevel(btnLevel);
                    ContinueGame();
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.LEVEL_LIST_VIEW);
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
                }
            } 
            else if(LevelListViewController.gameType == GameType.CombinationGame)
            {
                if(Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel >= btnLevel)
                {
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.COMBINATION_GAME_VIEW);
                    Singleton<CombinationGameViewController>.Instance.StartLevel(btnLevel);
                    ContinueGame();
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.LEVEL_LIST_VIEW);
                    BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
                }
            }
        });
    }

    /// <summary>
    /// Resumes the idiom, fill and poetry controllers after a level is chosen, clearing the pause
    /// set when the pause or list view opened.
    /// </summary>
    private void ContinueGame()
    {
        Singleton<GameViewController>.Instance.ContinueGame();
        Singleton<IdiomFillGameViewController>.Instance.ContinueGame();
        Singleton<PoetryGameViewController>.Instance.ContinueGame();
    }

    private void InitStarCount()
    {
        // Stars show for levels strictly below the unlock mark. In the idiom game the check is
        // >=, so the current level also shows stars there. The equality test lets the last level
        // show stars once the whole set is cleared.
        bool isUnlockStar = true;
        // Example for the fill game, where the test is strict: with FillGameMaxUnlockLevel 12,
        // level 11 shows stars. Level 12 shows stars only if 12 also equals MaxLevelCount.
        if(LevelListViewController.gameType == GameType.IdiomGame)
        {
            isUnlockStar = Singleton<UserDataController>.Instance.LevelData.UserMaxLevel >= btnLevel || Singleton<UserDataController>.Instance.LevelData.UserMaxLevel == Singleton<BrameTo.LevelController>.Instance.MaxLevelCount;
        }
        else if(LevelListViewController.gameType == GameType.FillGame)
        {
            isUnlockStar = Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel > btnLevel || Singleton<UserDataController>.Instance.LevelData.FillGameMaxUnlockLevel == Singleton<IdiomFillGameViewController>.Instance.MaxLevelCount;
        }
        else if(LevelListViewController.gameType == GameType.PoetryGame)
        {
            isUnlockStar = Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel > btnLevel || Singleton<UserDataController>.Instance.LevelData.PoetryGameMaxUnlockLevel == Singleton<PoetryGameViewController>.Instance.MaxLevelIndex;
        }
        else if(LevelListViewController.gameType == GameType.RiddleGame)
        {
            isUnlockStar = Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel > btnLevel || Singleton<UserDataController>.Instance.LevelData.RiddleGameMaxUnlockLevel == Singleton<RiddleGameViewController>.Instance.MaxLevelIndex;
        }
        else if(LevelListViewController.gameType == GameType.CombinationGame)
        {
            isUnlockStar = Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel > btnLevel || Singleton<UserDataController>.Instance.LevelData.CombinationGameMaxUnlockLevel == Singleton<CombinationGameViewController>.Instance.MaxLevelIndex;
        }
        
        if(isUnlockStar)
        {
            transform.Find("StarBg").gameObject.SetActive(true);
            // The star badge shows "x" and the count stored for this level, e.g. "x3".
            mStarCountText.text = "x" + Singleton<LevelListViewController>.Instance.GetStarByLevel(btnLevel).ToString();
        }
        else
        {
            transform.Find("StarBg").gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
