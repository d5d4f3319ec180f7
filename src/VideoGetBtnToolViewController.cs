/*
 * Backs the popup that grants extra in-game tools, either as a reward or as a coin purchase, for
 * five game modes. ShowVideoRewardView records the tool type on VideoGetBtnToolView and the game
 * mode in a static field, then opens the popup. Every other method branches on that stored mode,
 * so ShowVideoRewardView must be called first. RewardBtnTool adds one to the matching tool counter
 * and saves, OnPurchaseBtn charges the price from GetBtnToolPrice before rewarding, and
 * RefreshView asks the matching game's view controller to redraw.
 */
using LitJson;
using BrameToUtil;
using BrameTo;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class VideoGetBtnToolViewController : Singleton<VideoGetBtnToolViewController>
{
     /// <summary>
     /// Static, so the mode set by the latest ShowVideoRewardView call stays in force for all later
     /// reward, price and refresh calls until the next popup.
     /// </summary>
     private static GameType gameType;

     /// <summary>
     /// Invoked at the end of every OnPurchaseBtn call, whether or not the purchase succeeded; it
     /// is called without a null check, so it must be assigned before the first purchase.
     /// </summary>
     public System.Action OnRefreshPurchaseBtnText;


    public static void ShowVideoRewardView(ButtonToolType type_tool,GameType type_game)
    {
        VideoGetBtnToolView.ToolType = type_tool;
        gameType = type_game;
        // Both types are stored before the popup opens, so the popup's reward, price and refresh
        // calls see them.
        ViewController.ShowPopUpView(ViewName.VIDEO_GET_BTN_TOOL_VIEW);

    }

    /// <summary>
    /// A tool type the mode lacks, such as SeekButton under PoetryGame, changes nothing, but Save
    /// still runs; FillGame ignores ToolType and always adds a hint.
    /// </summary>
    public void RewardBtnTool()
    {
        if(gameType == GameType.IdiomGame)
        {
            if(VideoGetBtnToolView.ToolType == ButtonToolType.HintButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserGameBtnTools.HintBtnCount++;
            }
            else if(VideoGetBtnToolView.ToolType == ButtonToolType.SeekButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserGameBtnTools.SeekBtnCount++;

            }
            else if (VideoGetBtnToolView.ToolType == ButtonToolType.FindButton) 
            {
                Singleton<UserDataController>.Instance.BackpackData.UserGameBtnTools.FindBtnCount++;

            }
        }
        else if(gameType == GameType.FillGame)
        {
            Singleton<UserDataController>.Instance.BackpackData.UserFillGameBtnTools.HintBtnCount++;
        }
        else if(gameType == GameType.PoetryGame)
        {
            if (VideoGetBtnToolView.ToolType == ButtonToolType.HintButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.HintBtnCount++;
            }
            else if (VideoGetBtnToolView.ToolType == ButtonToolType.FindButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.FindBtnCount++;
            }
        }
        else if (gameType == GameType.RiddleGame)
        {
            if (VideoGetBtnToolView.ToolType == ButtonToolType.HintButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.HintBtnCount++;
            }
            else if (VideoGetBtnToolView.ToolType == ButtonToolType.FindButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.FindBtnCount++;
            }
        }
        else if (gameType == GameType.CombinationGame)
        {
            if (VideoGetBtnToolView.ToolType == ButtonToolType.HintButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.HintBtnCount++;
            }
            else if(VideoGetBtnToolView.ToolType == ButtonToolType.RefreshButton)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.RefreshBtnCount++;
            }
        }
        // Save covers both paths; OnPurchaseBtn deducts coins before calling this method, so the
        // coin change and the tool gain are written together here.
        Singleton<UserDataController>.Instance.Save();
    }

    public void OnPurchaseBtn()
    {
        if (gameType == GameType.IdiomGame)
        {
            // The price is read before PurchaseTimes is incremented, so it reflects purchases made
            // so far. For example, after 2 purchases the cost is (2*2+1)*10 = 50 coins.
            int price = GetBtnToolPrice();
            // The >= test lets the player spend down to exactly 0 coins; otherwise a toast appears
            // and no field changes.
            if (Singleton<UserDataController>.Instance.BackpackData.UserCoin >= price)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCoin -= price;
                Singleton<UserDataController>.Instance.BackpackData.UserGameBtnTools.PurchaseTimes++;
                RewardBtnTool();
            }
            else
            {
                ToastController.ShowToast("金币不足");
            }
        }
        else if (gameType == GameType.FillGame)
        {
            int price = GetBtnToolPrice();
            if (Singleton<UserDataController>.Instance.BackpackData.UserCoin >= price)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCoin -= price;
                Singleton<UserDataController>.Instance.BackpackData.UserFillGameBtnTools.PurchaseTimes++;
                RewardBtnTool();
            }
            else
            {
                ToastController.ShowToast("金币不足");
            }
        }
        else if (gameType == GameType.PoetryGame)
        {
            int price = GetBtnToolPrice();
            if (Singleton<UserDataController>.Instance.BackpackData.UserCoin >= price)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCoin -= price;
                Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.PurchaseTimes++;
                RewardBtnTool();
            }
            else
            {
                ToastController.ShowToast("金币不足");
            }
        }
        else if (gameType == GameType.RiddleGame)
        {
            int price = GetBtnToolPrice();
            if (Singleton<UserDataController>.Instance.BackpackData.UserCoin >= price)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCoin -= price;
                Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.PurchaseTimes++;
                RewardBtnTool();
            }
            else
            {
                ToastController.ShowToast("金币不足");

            }
        }
        else if (gameType == GameType.CombinationGame)
        {
            int price = GetBtnToolPrice();
            if (Singleton<UserDataController>.Instance.BackpackData.UserCoin >= price)
            {
                Singleton<UserDataController>.Instance.BackpackData.UserCoin -= price;
                Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.PurchaseTimes++;
                RewardBtnTool();
            }
            else
            {
                ToastController.ShowToast("金币不足");
            }
        }
        OnRefreshPurchaseBtnText();
    }

    /// <summary>
    /// Reads the purchase count of the stored mode only, so each mode's price rises separately.
    /// </summary>
    public int GetBtnToolPrice()
    {
        // A mode matching no branch keeps times at 0 and costs the base 10 coins.
        int times = 0;

        if (gameType == GameType.IdiomGame)
        {
            times = Singleton<UserDataController>.Instance.BackpackData.UserGameBtnTools.PurchaseTimes;
        }
        else if (gameType == GameType.FillGame)
        {
            times = Singleton<UserDataController>.Instance.BackpackData.UserFillGameBtnTools.PurchaseTimes;
        }
        else if (gameType == GameType.PoetryGame)
        {
            times = Singleton<UserDataController>.Instance.BackpackData.UserPoetryGameBtnTools.PurchaseTimes;
        }
        else if (gameType == GameType.RiddleGame)
        {
            times = Singleton<UserDataController>.Instance.BackpackData.UserRiddleGameBtnTools.PurchaseTimes;
        }
        else if (gameType == GameType.CombinationGame)
        {
            times = Singleton<UserDataController>.Instance.BackpackData.UserCombinationGameBtnTools.PurchaseTimes;
        }

        // For 0 to 3 earlier purchases the price is 10, 30, 50, 70; from 4 on it stays 90, because
        // any count of 5 or more is treated as 4, and 4 gives (4*2+1)*10 = 90.
        return ((times >= 5 ? 4 : times) * 2 + 1) * 10;
    }


    /// <summary>
    /// Only the stored mode's view controller is asked to redraw; a mode matching no branch redraws
    /// nothing.
    /// </summary>
    public void RefreshView()
    {
        if(gameType == GameType.IdiomGame)
        {
            Singleton<GameViewController>.Instance.RefreshGameView();
        }
        else if(gameType == GameType.FillGame)
        {
            Singleton<IdiomFillGameViewController>.Instance.RefreshFillGameView();
        }
        else if (gameType == GameType.PoetryGame)
        {
            Singleton<PoetryGameViewController>.Instance.RefreshPoetryGameViewText();

        }
        else if (gameType == GameType.RiddleGame)
        {
            Singleton<RiddleGameViewController>.Instance.RefreshViewText();
        }
        else if (gameType == GameType.CombinationGame)
        {
            Singleton<CombinationGameViewController>.Instance.RefreshViewText();
        }
    }
}
