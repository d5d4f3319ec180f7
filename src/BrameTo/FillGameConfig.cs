using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrameTo
{
    public class FillGameLevelConfig : ScriptableObject
    {
        public FillGameLevel Level;
        public static FillGameLevelConfig LoadFromJson(string levelName,string file = "FillGameLevels")
        {
            return LoadFromPath("Data/" + file + "/Jsons/" + levelName);
        }

        public static FillGameLevelConfig LoadPoetryFromJson(string levelName, string file = "PoetryGameLevels")
        {
            return LoadFromPath("Data/" + file + "/Jsons/" + levelName);
        }

        public static FillGameLevelConfig LoadFromPath(string path)
        {
            // Resources.Load returns null when no asset exists at the path, so reading .text fails
            // for a missing level.
            FillGameLevel level = JsonMapper.ToObject<FillGameLevel>(Resources.Load<TextAsset>(path).text);
            FillGameLevelConfig LevelConfig = FillGameLevelConfig.CreateInstance<FillGameLevelConfig>();
            LevelConfig.Level = new FillGameLevel();
            LevelConfig.Level.Init();
            LevelConfig.Level = level;
            return LevelConfig;
        }
    }
    public class FillGameLevel
    {
        public string LevelName;
        public List<int> IdiomPositions;
        public List<string> Idioms;
        public int FillAreaCount;
        public void Init()
        {
            IdiomPositions = new List<int>();
            Idioms = new List<string>();
        }
    }
}
