/*
 * Keeps the selected game type in a static field and routes star queries by it. Idiom game stars
 * are read and written directly in the saved level data. For other types, per-level lookups go to
 * that game's own view controller, while totals sum that game's own dictionary. Call
 * SetCurGameType before GetStarByLevel or GetAllStar, or the default type is used.
 */
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// 游戏类型
/// </summary>
public enum GameType
{
    IdiomGame,         //成语连连看
    FillGame,          //填字游戏
    PoetryGame,        //诗词消消乐
    RiddleGame,        //猜谜游戏
    CombinationGame,   //拼字游戏
}

public class LevelListViewController : Singleton<LevelListViewController>
{
    /// <summary>
    /// Static, so every caller sees the same value; it starts as IdiomGame, the enum's first
    /// member.
    /// </summary>
    public static GameType gameType;

    public static void SetCurGameType(GameType type)
    {
        gameType = type;
    }

    /// <summary>
    /// 记录选择的关卡
    /// </summary>
    public void RecordLevel_Star(int level, int star) //根据传入的关卡和星数记录关卡信息
    {
        // Only raises a stored value: with 2 stored, star 1 keeps 2 and star 3 stores 3. This
        // writes the idiom game's dictionary whatever the current game type.
        if (UserDataController.Instance.LevelData.Level_Star.Keys.Contains(level))
        {
            if (UserDataController.Instance.LevelData.Level_Star[level] < star)
            {
                UserDataController.Instance.LevelData.Level_Star[level] = star;
            }
        }
        else
        {
            UserDataController.Instance.LevelData.Level_Star[level] = star;
        }
        // Saves on every call, even when the stored value did not change.
        UserDataController.Instance.Save();
    }

    /// <summary>
    /// 通过关卡索引获取该关卡的星数
    /// </summary>
    public int GetStarByLevel(int level)   //根据传入的关卡返回对应关卡的星数
    {
        if (gameType == GameType.IdiomGame)
        {
            if (UserDataController.Instance.LevelData.Level_Star.Keys.Contains(level))
            {
                return UserDataController.Instance.LevelData.Level_Star[level];
            }
            else
            {
                // An unknown level gets a 0 entry added without saving, then falls through to the
                // return 0 below.
                UserDataController.Instance.LevelData.Level_Star[level] = 0;
            }
        }
        else if (gameType == GameType.FillGame)
        {
            return Singleton<IdiomFillGameViewController>.Instance.GetStarByLevel(level);
        }
        else if(gameType == GameType.PoetryGame)
        {
            return Singleton<PoetryGameViewController>.Instance.GetStarByLevel(level);
        }
        else if(gameType == GameType.RiddleGame)
        {
            return Singleton<RiddleGameViewController>.Instance.GetStarByLevel(level);
        }
        else if (gameType == GameType.CombinationGame)
        {
            return Singleton<CombinationGameViewController>.Instance.GetStarByLevel(level);
        }
        // Reached for an idiom level that had no entry, or for a type not matched above.
        return 0;
    }

    /// <summary>
    /// 获取该游戏的所有星数
    /// </summary>
    public int GetAllStar()  //用于获取总星数
    {
        // Stays 0 when the selected game's dictionary has no entries.
        int all = 0;
        if (gameType == GameType.IdiomGame)
        {
            foreach (int i in UserDataController.Instance.LevelData.Level_Star.Values)
            {
                all += i;
            }

        }
        else if (gameType == GameType.FillGame)
        {
            foreach (int i in UserDataController.Instance.LevelData.FillGameLevel_Star.Values)
            {
                all += i;
            }
        }
        else if (gameType == GameType.PoetryGame)
        {
            foreach (int i in UserDataController.Instance.LevelData.PoetryGameLevel_Star.Values)
            {
                all += i;
            }
        }
        else if (gameType == GameType.RiddleGame)
        {
            foreach (int i in UserDataController.Instance.LevelData.RiddleGameLevel_Star.Values)
            {
                all += i;
            }
        }
        else if (gameType == GameType.CombinationGame)
        {
            foreach (int i in UserDataController.Instance.LevelData.CombinationGameLevel_Star.Values)
            {
                all += i;
            }
        }
        return all;
    }
}
