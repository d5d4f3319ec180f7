/*
 * Loads a combination-game level from two JSON text assets under Unity Resources and packs them
 * into one config object. LoadFromJson turns a level name into a resource path and hands it to
 * LoadFromPath. LoadFromPath parses that level's idiom list with LitJson, then parses a shared
 * positions asset, and attaches both to a new CombinationGameLevel.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡配置(Json格式)
/// </summary>
public class CombinationGameLevelConfig
{
    /// <summary>
    /// 连对关卡
    /// </summary>
    public CombinationGameLevel Level;


    /// <summary>
    /// 根据关卡名称生成关卡Json
    /// </summary>
    /// <param name="levelName">关卡名称</param>
    /// <returns></returns>
    public static CombinationGameLevelConfig LoadFromJson(string levelName)
    {
        // The level name is placed under the fixed folder with no extension, matching how
        // Resources.Load addresses assets.
        return LoadFromPath(string.Format("Data/CombinationGameLevels/Jsons/{0}", levelName));
    }

    /// <summary>
    /// 从资源目录读关卡数据
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static CombinationGameLevelConfig LoadFromPath(string path)
    {
        // The whole asset text is mapped onto CombinationGameIdiom, so JSON field names must match
        // LevelName and Idioms.
        CombinationGameIdiom idioms = JsonMapper.ToObject<CombinationGameIdiom>(Resources.Load<TextAsset>(path).text);

        CombinationGameLevelConfig config = new CombinationGameLevelConfig();
        config.Level = new CombinationGameLevel();
        config.Level.Init();
        config.Level.Idioms.Init();
        config.Level.Idioms = idioms;

 
        // The positions come from one fixed asset named IdiomPositions in the same folder, so
        // every level receives the same position data whatever its name.
        CombinationGameIdiomPosition idiomPositions = JsonMapper.ToObject<CombinationGameIdiomPosition>(
            Resources.Load<TextAsset>(string.Format("Data/CombinationGameLevels/Jsons/{0}", "IdiomPositions")).text);

        config.Level.Positions.Init();
        config.Level.Positions = idiomPositions;

        return config;
    }
}

/// <summary>
/// 连对关卡的数据类
/// </summary>
public class CombinationGameLevel
{
    public CombinationGameIdiom Idioms;
    public CombinationGameIdiomPosition Positions;

    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Init()
    {
        Idioms = new CombinationGameIdiom();
        Positions = new CombinationGameIdiomPosition();
    }


}


//连对关卡对应的成语数据
public class CombinationGameIdiom
{
    /// <summary>
    /// 关卡名称
    /// </summary>
    public string LevelName;

    public List<string> Idioms;

    public void Init()
    {
        Idioms = new List<string>();
    }
}


//连对关卡对应的成语对应的位置数据
public class CombinationGameIdiomPosition
{
    /// <summary>
    /// Three levels of nesting, each mapped by LitJson from one level of JSON arrays in the
    /// positions asset.
    /// </summary>
    public List<List<List<int>>> IdiomPositions;

    public void Init()
    {
        IdiomPositions = new List<List<List<int>>>();
    }
}
