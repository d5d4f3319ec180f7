/*
 * Persists the player's inventory, namely coins, energy, maximum energy, collected idioms and
 * per-game tool counts, each under its own key through the helper returned by GetES3Helper.
 * InitData loads every field, falling back to a default when a key has no stored value, and Save
 * writes them all back. Callers change the public fields directly and must call Save afterwards,
 * or the change is lost the next time Load runs. The tool classes at the bottom are Serializable
 * so each set can be stored as one value under one key.
 */
using BrameTo;
using BrameToUtil;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserBackpackData : UserDataBase
{
    /// <summary>
    /// These strings are the storage keys; changing one points Load at a new key, so the saved
    /// value is no longer found and the default comes back.
    /// </summary>
    private const string USER_COIN = "USER_COIN"; //用户金币
    private const string USER_ENERGY = "USER_ENERGY"; //用户行动力
    private const string USER_MAX_ENERGY = "USER_MAX_ENERGY"; //用户最大行动力
    private const string USER_IDIOM = "USER_IDIOM";//用户收集的成语
    private const string USER_GAME_BTN_TOOLS = "USER_GAME_BTN_TOOLS";//用户的四字成语游戏道具
    private const string USER_FILL_GAME_BTN_TOOLS = "USER_FILL_GAME_BTN_TOOLS";//用户的填空游戏的按钮
    private const string USER_POETRY_GAME_BTN_TOOLS = "USER_POETRY_GAME_BTN_TOOLS";//用户的诗词游戏的按钮
    private const string USER_RIDDLE_GAME_BTN_TOOLS = "USER_RIDDLE_GAME_BTN_TOOLS";//用户的猜谜游戏的按钮
    private const string USER_COMBINATION_GAME_BTN_TOOLS = "USER_COMBINATION_GAME_BTN_TOOLS";//用户的连对游戏的按钮
    

    //初始化数据
    public void InitData()
    {
        // Must run before any field is read; until then the list and tool objects are null.
        Load();
    }

    public int UserCoin;
    public int UserEnergy;
    public int UserMaxEnergy;
    public List<string> UserIdiom;
    public GameButtonTools UserGameBtnTools;//玩家四字成语游戏道具类
    public FillGameButtonTools UserFillGameBtnTools;//玩家填空游戏游戏道具类
    public PoetryGameButtonTools UserPoetryGameBtnTools;//玩家诗词游戏游戏道具类
    public RiddleGameButonTools UserRiddleGameBtnTools;//玩家猜谜游戏游戏道具类
    public CombinationGameButtonTools UserCombinationGameBtnTools;//玩家连对游戏游戏道具类


    //保存数据 ; Save Local Storage
    public override void Save()
    {
       
        SaveData(USER_COIN, UserCoin);
        SaveData(USER_ENERGY, UserEnergy);
        SaveData(USER_MAX_ENERGY, UserMaxEnergy);
        // The idiom list is stored whole under one key, so every save rewrites the full
        // collection.
        SaveData(USER_IDIOM,UserIdiom);

        SaveData(USER_GAME_BTN_TOOLS, UserGameBtnTools);
        SaveData(USER_FILL_GAME_BTN_TOOLS, UserFillGameBtnTools);
        SaveData(USER_POETRY_GAME_BTN_TOOLS, UserPoetryGameBtnTools);
        SaveData(USER_RIDDLE_GAME_BTN_TOOLS, UserRiddleGameBtnTools);
        SaveData(USER_COMBINATION_GAME_BTN_TOOLS, UserCombinationGameBtnTools);
    }

    private void SaveData<T>(string key, T value)
    {
        Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(key, value);
    }

    //加载数据 ; Load Local Storage
    protected override void Load()
    {
        UserCoin = LoadData(USER_COIN, 0);
        // New players start with 25 energy and a cap of 25; a default applies only when the key is
        // absent, never when a stored value is 0.
        UserEnergy = LoadData(USER_ENERGY,25);
        UserMaxEnergy = LoadData(USER_MAX_ENERGY, 25);
        UserIdiom = LoadData(USER_IDIOM, new List<string>());
        // Each tool set starts with 5 of every tool and 0 purchases; PurchaseTimes later drives
        // the coin price computed in VideoGetBtnToolViewController.
        UserGameBtnTools = LoadData(USER_GAME_BTN_TOOLS, new GameButtonTools() { HintBtnCount = 5, SeekBtnCount = 5, FindBtnCount = 5 ,PurchaseTimes =0});
        UserFillGameBtnTools = LoadData(USER_FILL_GAME_BTN_TOOLS, new FillGameButtonTools() { HintBtnCount = 5, PurchaseTimes = 0 });
        UserPoetryGameBtnTools = LoadData(USER_POETRY_GAME_BTN_TOOLS, new PoetryGameButtonTools() {HintBtnCount = 5,FindBtnCount=5,PurchaseTimes = 0});
        UserRiddleGameBtnTools = LoadData(USER_RIDDLE_GAME_BTN_TOOLS, new RiddleGameButonTools() { HintBtnCount = 5, FindBtnCount = 5,PurchaseTimes = 0 });
        UserCombinationGameBtnTools = LoadData(USER_COMBINATION_GAME_BTN_TOOLS, new CombinationGameButtonTools() { HintBtnCount = 5, RefreshBtnCount = 5 ,PurchaseTimes = 0});
    }

    /// <summary>
    /// Returns defaultValue when the key is missing; Load builds a fresh default object on each
    /// call, so defaults are never shared between loads.
    /// </summary>
    private T LoadData<T>(string key, T defaultValue)
    {
        return Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<T>(key, defaultValue);
    }
}

[Serializable]
public class GameButtonTools
{
    public int HintBtnCount;
    public int SeekBtnCount;
    public int FindBtnCount;
    /// <summary>
    /// Counts coin purchases of this game's tools; the price formula stops rising once the count
    /// reaches 4.
    /// </summary>
    public int PurchaseTimes;//购买次数
}

[Serializable]
public class FillGameButtonTools
{
    public int HintBtnCount;
    public int PurchaseTimes;//购买次数
}

[Serializable]
public class PoetryGameButtonTools
{
    public int HintBtnCount;
    public int FindBtnCount;
    public int PurchaseTimes;//购买次数
}
[Serializable]
public class RiddleGameButonTools
{
    public int HintBtnCount;
    public int FindBtnCount;
    public int PurchaseTimes;//购买次数
}

[Serializable]
public class CombinationGameButtonTools
{
    public int HintBtnCount;
    public int RefreshBtnCount;
    public int PurchaseTimes;//购买次数
}
