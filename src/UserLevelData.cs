/*
 * Persists level progress for five game modes: current level, furthest unlocked level, stars per
 * level and a finished-level counter, each under its own key through the helper from GetES3Helper.
 * Load fills every field, using 1 for level numbers, 0 for counters and an empty dictionary for
 * stars when nothing is stored, and Save writes every field back. The class enforces no rule
 * between fields, such as a current level not passing the unlocked one; callers update the public
 * fields and then call Save.
 */
using BrameTo;
using BrameToUtil;
using System.Collections.Generic;

public class UserlevelData : UserDataBase
{
    /// <summary>
    /// Key strings must stay exactly as written, spelling included, because changing one makes Load
    /// look under a new key and the saved value comes back as its default.
    /// </summary>
    private const string USER_CURRENT_LEVEL = "USER_CURRENT_LEVEL";//用户当前关卡
    private const string USER_MAX_LEVEL = "USER_MAX_LEVEL";//用户最远关卡
    private const string FILL_GAME_CURRENT_LEVEL = "FILL_GAME_CURRENT_LEVEL";//填空游戏的进度
    private const string USER_LEVEL_STAR = "USER_LEVEL_STAR";//四字成语关卡星星
    private const string POETRY_GAME_CURRENT_LEVEL = "POETRY_GAME_CURRENT_LEVEL";//诗词游戏的进度
    private const string USER_FILL_GAME_LEVEL_STAR = "USER_FILL_GAME_LEVEL_STAR";//填空游戏关卡星星
    private const string USER_POETRY_GAME_LEVEL_STAR = "USER_POETRY_GAME_LEVEL_STAR";//诗词游戏关卡星星
    private const string POETRY_GAME_MAX_UNLOCK_LEVEL = "POETRY_GAME_MAX_UNLOCK_LEVEL";//诗词游戏的最大解锁关卡
    private const string FILL_GAME_MAX_UNLOCK_LEVEL = "FILL_GAME_MAX_UNLOCK_LEVEL";//填空游戏的最大解锁关卡
    /// <summary>
    /// This key backs RiddleGameMaxUnlockLevel, and COMBINATION_GAME_MAX_LEVEL backs
    /// CombinationGameMaxUnlockLevel; field and key names differ, but Save and Load use the same
    /// pairing.
    /// </summary>
    private const string RIDDLE_GAME_MAX_LEVEL = "RIDDLE_GAME_MAX_LEVEL";//猜谜游戏的最大解锁关卡
    private const string RIDDLE_GAME_CURRENT_LEVEL = "RIDDLE_GAME_CURRENT_LEVEL";//猜谜游戏的进度
    private const string RIDDLE_GAME_LEVLE_STAR = "RIDDLE_GAME_LEVLE_STAR";//猜谜关卡星星
    private const string COMBINATION_GAME_MAX_LEVEL = "COMBINATION_GAME_MAX_LEVEL";//连对游戏的最大解锁关卡
    private const string COMBINATION_GAME_CURRENT_LEVEL = "COMBINATION_GAME_CURRENT_LEVEL";//连对游戏的进度
    private const string COMBINATION_GAME_LEVEL_STAR = "COMBINATION_GAME_LEVEL_STAR";//连对关卡星星
    /// <summary>
    /// The five counters are plain totals, separate from the star dictionaries, so replaying a
    /// level can raise a counter without touching its stars.
    /// </summary>
    private const string FINISH_LEVEL_TIMES = "FINISH_LEVEL_TIMES";//四字成语游戏的关卡通关次数
    private const string FILL_GAME_FINISH_LEVEL_TIMES = "FILL_GAME_FINISH_LEVEL_TIMES";//填空游戏的关卡通关次数
    private const string COMBINATION_GAME_FINISH_LEVEL_TIMES = "COMBINATION_GAME_FINISH_LEVEL_TIMES";//组合游戏的关卡通关次数
    private const string RIDDLE_GAME_FINISH_LEVEL_TIMES = "RIDDLE_GAME_FINISH_LEVEL_TIMES";//看图游戏的关卡通关次数
    private const string POETRY_GAME_FINISH_LEVEL_TIMES = "POETRY_GAME_FINISH_LEVEL_TIMES";//诗词游戏的关卡通关次数

    //用户当前关卡
    public int UserCurrentLevel;
    //用户最远关卡
    public int UserMaxLevel;
    //填空关卡的进度
    public int FillGameCurrentLevel;
    //填空游戏的最大解锁关卡
    public int FillGameMaxUnlockLevel;
    //诗词游戏的进度
    public int PoetryGameCurrentLevel;
    //诗词游戏的最大解锁关卡
    public int PoetryGameMaxUnlockLevel;
    //猜谜游戏的进度
    public int RiddleGameCurrentLevel;
    //猜谜游戏的最大解锁关卡
    public int RiddleGameMaxUnlockLevel;
    //组合游戏的进度
    public int CombinationGameCurrentLevel;
    //组合游戏的最大解锁关卡
    public int CombinationGameMaxUnlockLevel;
    //用户关卡达到的星星数,字典类型的,key为关卡的序号，value为星星数量.如果key存在但value为0 ,说明该关卡没有通过，显示3颗暗的星
    public Dictionary<int,int> Level_Star;
    //用户填空关卡达到的星星数,字典类型的,key为关卡的序号，value为星星数量
    public Dictionary<int, int> FillGameLevel_Star;
    //用户诗词关卡达到的星星数,字典类型的,key为关卡的序号，value为星星数量
    public Dictionary<int, int> PoetryGameLevel_Star;
    //用户猜谜关卡达到的星星数,字典类型的,key为关卡的序号，value为星星数量
    public Dictionary<int, int> RiddleGameLevel_Star;
    //用户连对关卡达到的星星数,字典类型的,key为关卡的序号，value为星星数量
    public Dictionary<int, int> CombinationGameLevel_Star;

    //四字成语游戏的关卡通关次数
    public int FinishLevelTimes;
    //填空游戏的关卡通关次数
    public int FillGameFinishLevelTimes;
    //组合游戏的关卡通关次数
    public int CombinationGameFinishLevelTimes;
    //看图游戏的关卡通关次数
    public int RiddleGameFinishLevelTimes;
    //诗词游戏的关卡通关次数
    public int PoetryGameFinishLevelTimes;




    //初始化数据
    public void InitData()
    {
        // Must run before any field is read; until then all five star dictionaries are null and
        // every level number reads 0, not 1.
        Load();
    }

    //保存数据 ; Save Local Storage
    public override void Save()
    {
        
        SaveData(USER_CURRENT_LEVEL, UserCurrentLevel);
        SaveData(USER_MAX_LEVEL, UserMaxLevel);
        SaveData(FILL_GAME_CURRENT_LEVEL, FillGameCurrentLevel);
        // Each star dictionary is stored whole under one key, so only the entries present at save
        // time survive to the next load.
        SaveData(USER_LEVEL_STAR, Level_Star);
        SaveData(POETRY_GAME_CURRENT_LEVEL,PoetryGameCurrentLevel);
        SaveData(USER_FILL_GAME_LEVEL_STAR, FillGameLevel_Star);
        SaveData(USER_POETRY_GAME_LEVEL_STAR, PoetryGameLevel_Star);
        SaveData(FILL_GAME_MAX_UNLOCK_LEVEL, FillGameMaxUnlockLevel);
        SaveData(POETRY_GAME_MAX_UNLOCK_LEVEL, PoetryGameMaxUnlockLevel);
        SaveData(RIDDLE_GAME_CURRENT_LEVEL, RiddleGameCurrentLevel);
        // Riddle and combination unlock levels are written under the ..._MAX_LEVEL keys, the same
        // keys Load reads them from.
        SaveData(RIDDLE_GAME_MAX_LEVEL, RiddleGameMaxUnlockLevel);
        SaveData(RIDDLE_GAME_LEVLE_STAR, RiddleGameLevel_Star);
        SaveData(COMBINATION_GAME_MAX_LEVEL, CombinationGameMaxUnlockLevel);
        SaveData(COMBINATION_GAME_CURRENT_LEVEL, CombinationGameCurrentLevel);
        SaveData(COMBINATION_GAME_LEVEL_STAR, CombinationGameLevel_Star);

        // Counters are saved last, but each goes under its own key, so they are read back
        // independently of the fields above.
        SaveData(FINISH_LEVEL_TIMES, FinishLevelTimes);
        SaveData(FILL_GAME_FINISH_LEVEL_TIMES, FillGameFinishLevelTimes);
        SaveData(COMBINATION_GAME_FINISH_LEVEL_TIMES, CombinationGameFinishLevelTimes);
        SaveData(RIDDLE_GAME_FINISH_LEVEL_TIMES, RiddleGameFinishLevelTimes);
        SaveData(POETRY_GAME_FINISH_LEVEL_TIMES, PoetryGameFinishLevelTimes);
    }

    private void SaveData<T>(string key, T value)
    {
        Singleton<EasyDataHelper>.Instance.GetES3Helper().Save(key, value);
    }

    //加载数据 ; Load Local Storage
    protected override void Load()
    {
        
        // Level numbers default to 1, so a fresh save starts each mode at level 1 rather than 0.
        UserCurrentLevel = LoadData(USER_CURRENT_LEVEL, 1);
        UserMaxLevel = LoadData(USER_MAX_LEVEL, 1);
        FillGameCurrentLevel = LoadData(FILL_GAME_CURRENT_LEVEL, 1);
        // Each Load builds a new empty dictionary as the default, so modes never share one
        // dictionary instance.
        Level_Star = LoadData(USER_LEVEL_STAR, new Dictionary<int, int>());
        PoetryGameCurrentLevel = LoadData(POETRY_GAME_CURRENT_LEVEL, 1);
        FillGameLevel_Star = LoadData(USER_FILL_GAME_LEVEL_STAR, new Dictionary<int, int>());
        PoetryGameLevel_Star = LoadData(USER_POETRY_GAME_LEVEL_STAR, new Dictionary<int, int>());
        FillGameMaxUnlockLevel = LoadData(FILL_GAME_MAX_UNLOCK_LEVEL, 1);
        PoetryGameMaxUnlockLevel = LoadData(POETRY_GAME_MAX_UNLOCK_LEVEL,1);
        RiddleGameCurrentLevel = LoadData(RIDDLE_GAME_CURRENT_LEVEL, 1);
        RiddleGameMaxUnlockLevel = LoadData(RIDDLE_GAME_MAX_LEVEL,1);
        RiddleGameLevel_Star = LoadData(RIDDLE_GAME_LEVLE_STAR, new Dictionary<int,int>());
        CombinationGameMaxUnlockLevel = LoadData(COMBINATION_GAME_MAX_LEVEL, 1);
        CombinationGameCurrentLevel = LoadData(COMBINATION_GAME_CURRENT_LEVEL, 1);
        CombinationGameLevel_Star = LoadData(COMBINATION_GAME_LEVEL_STAR, new Dictionary<int,int>());

        // Counters default to 0 for a player with no stored value.
        FinishLevelTimes = LoadData(FINISH_LEVEL_TIMES, 0);
        FillGameFinishLevelTimes = LoadData(FILL_GAME_FINISH_LEVEL_TIMES, 0);
        CombinationGameFinishLevelTimes = LoadData(COMBINATION_GAME_FINISH_LEVEL_TIMES,0);
        RiddleGameFinishLevelTimes = LoadData(RIDDLE_GAME_FINISH_LEVEL_TIMES,0);
        PoetryGameFinishLevelTimes = LoadData(POETRY_GAME_FINISH_LEVEL_TIMES,0);

    }

    /// <summary>
    /// Returns defaultValue when the key has no stored value, the same fallback as the other user
    /// data classes.
    /// </summary>
    private T LoadData<T>(string key, T defaultValue)
    {
        return Singleton<EasyDataHelper>.Instance.GetES3Helper().Load<T>(key, defaultValue);
    }
}
