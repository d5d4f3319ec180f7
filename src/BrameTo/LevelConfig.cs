/*
 * Reads a link-game level from the JSON text asset at "Data/Levels/Jsons/<levelName>" under
 * Resources and returns it inside a new ScriptableObject. LitJson fills Level's public properties
 * by name. LevelController reads Idioms, Translation and IdiomPositions from it.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrameTo
{
    public class LevelConfig:ScriptableObject
    {
        public Level level;

        public static LevelConfig LoadFromJson(string levelName)
        {
            return LoadFromPath("Data/Levels/Jsons/" + levelName);
        }

        public static LevelConfig LoadFromPath(string path)
        {
            Level lvl = JsonMapper.ToObject<Level>(Resources.Load<TextAsset>(path).text);
            LevelConfig LevelConfig = LevelConfig.CreateInstance<LevelConfig>();
            LevelConfig.level = new Level();
            LevelConfig.level.Idioms = new List<string>();
            LevelConfig.level.Translation = new List<string>();
            LevelConfig.level.IdiomPositions = new List<int>();
            LevelConfig.level = lvl;
            return LevelConfig;
        }

    }

    [System.Serializable]
    public class Level
    {
        public string LevelName { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int Count { get; set; }

        public List<string> Idioms { get; set; }

        public List<string> Translation { get; set; }

        /// <summary>
        /// A flat list of 64 cells, read row by row from the top. A value n marks the cell that
        /// holds the nth character across all idioms in order;
        /// LevelController.GetIdiomsCharacterLogicPos decodes it.
        /// </summary>
        public List<int> IdiomPositions { get; set; }
    }

    [System.Serializable]
    public class IdiomPosition
    {
        public int x;
        public int y;
    }

}
