/*
 * Handles the pause popup. When it starts, it pauses the idiom, fill, poetry and combination
 * controllers, then wires its five buttons. Close and Continue just close the popup and resume.
 * Home closes every game view, shows the home view and resumes. Level List opens the level list
 * without resuming; that view, or a level button in it, resumes play later. Restart restarts the
 * current level of whichever game LevelListViewController.gameType names, then resumes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseView : MonoBehaviour
{
    [SerializeField]
    private Button mCloseButton;

    [SerializeField]
    private Button mContinueButton;

    [SerializeField]
    private Button mHomeButton;

    [SerializeField]
    private Button mLevelListButton;

    [SerializeField]
    private Button mRestartButton;


    private void Start()
    {
        // Pausing runs once per popup instance, in Start, before any button can be pressed.
        Singleton<GameViewController>.Instance.PauseGame();
        Singleton<IdiomFillGameViewController>.Instance.PauseGame();
        Singleton<PoetryGameViewController>.Instance.PauseGame();
        Singleton<CombinationGameViewController>.Instance.PauseGame();
        InitButtons();
    }

    private void InitButtons()
    {
        // Close and Continue do the same thing: close the popup, then resume.
        mCloseButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
            ContinueGame();
        });

        mContinueButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
            ContinueGame();
        });

        mHomeButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
            // Closes each game view in turn, so the home button works whichever game is open.
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.POETRY_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.IDIOM_FILL_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.RIDDLE_GAME_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.COMBINATION_GAME_VIEW);
            BrameToUtil.ViewController.ShowNormalView(BrameTo.ViewName.HOME_VIEW);
            // Sets the fill-game flag to true before resuming, so the next visit starts with it
            // raised.
            Singleton<IdiomFillGameViewController>.Instance.IsFillGame = true;
            ContinueGame();
        });

        mLevelListButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // Opens the list first and closes the pause view after. Play stays paused while the
            // list is open.
            BrameToUtil.ViewController.ShowNormalView(BrameTo.ViewName.LEVEL_LIST_VIEW);
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);
        });

        mRestartButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.CloseView(BrameTo.ViewName.PAUSE_VIEW);

            // The idiom and poetry games use RestartCurLevel; the others use StartCurLevel.
            if(LevelListViewController.gameType == GameType.IdiomGame)
            {
                Singleton<GameViewController>.Instance.RestartCurLevel();
            }
            else if(LevelListViewController.gameType == GameType.FillGame)
            {
                Singleton<IdiomFillGameViewController>.Instance.StartCurLevel();
            }
            else if(LevelListViewController.gameType == GameType.PoetryGame)
            {
                Singleton<PoetryGameViewController>.Instance.RestartCurLevel();
            }
            else if(LevelListViewController.gameType == GameType.RiddleGame)
            {
                Singleton<RiddleGameViewController>.Instance.StartCurLevel();
            }
            else if(LevelListViewController.gameType == GameType.CombinationGame)
            {
                Singleton<CombinationGameViewController>.Instance.StartCurLevel();
            }
            
            ContinueGame();
        });
    }

    /// <summary>
    /// Resumes the same four controllers that Start paused.
    /// </summary>
    private void ContinueGame()
    {
        Singleton<GameViewController>.Instance.ContinueGame();
        Singleton<IdiomFillGameViewController>.Instance.ContinueGame();
        Singleton<PoetryGameViewController>.Instance.ContinueGame();
        Singleton<CombinationGameViewController>.Instance.ContinueGame();
    }


    private void Update()
    {
        
    }
}
