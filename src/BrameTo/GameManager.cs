/*
 * Starts the game. Awake sets a 1080x1920 design resolution and initializes the user data. Start
 * then initializes the view, sound, level and game-mode controllers in a set order, starts the
 * background music and opens the home view. The ads controller and GameAnalytics are initialized
 * half a second later. RiddlePuzzle is a plain holder for riddle strings, and its list stays null
 * until Init is called.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

using BrameToUtil;
namespace BrameTo{
    // 谜语
    public class RiddlePuzzle
    {
        // 谜题
        public List<string> Puzzle;

        public void Init()
        {
            // 初始化谜题列表
            Puzzle = new List<string>();
        }
    }
    public class GameManager : MonoSingleton<GameManager>
    {
        /// <summary>
        /// User data is initialized in Awake, so it is ready before any controller is initialized
        /// in Start.
        /// </summary>
        private void Awake()
        {
            WindowManager.SetDesignResolution(new Vector2(1080, 1920));
            Singleton<UserDataController>.Instance.InitController();
        }

        private void Start()
        {
            // ViewController is initialized before the other controllers, and the home view is
            // opened only after all of them are ready.
            ViewController.InitController();
            SoundController.PreloadAll();
            Singleton<LevelController>.Instance.InitController();
            Singleton<GameViewController>.Instance.InitController();
            Singleton<FinishLevelViewController>.Instance.InitController();
            Singleton<IdiomBookViewController>.Instance.InitController();
            Singleton<RewardItemViewController>.Instance.InitController();
            Singleton<IdiomFillGameViewController>.Instance.InitController();
            Singleton<PoetryGameViewController>.Instance.InitController();
            Singleton<RiddleGameViewController>.Instance.InitController();    
            Singleton<CombinationGameViewController>.Instance.InitController();
            SoundController.PlayGameBgMusic();
            ViewController.ShowNormalView(ViewName.HOME_VIEW);

            // Runs 0.5 s after Start, once the home view is open. It runs as a coroutine on this
            // object, so deactivating the object first would cancel it.
            StartCoroutine(CoroutineUtils.DelayAction(0.5f, () => {
                MonoSingleton<AdsController>.Instance.init();
                GameAnalytics.Initialize();
            }));
        }

        public void ShowNetworkDisabledView(string msg)
        {
            MonoSingleton<NetworkController>.Instance.ShowNetworkDisabledView(msg);
        }

        public void HideNetworkDisabledView(string msg)
        {
            MonoSingleton<NetworkController>.Instance.HideNetworkDisabledView(msg);
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
