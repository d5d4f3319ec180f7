/*
 * Builds a riddle level from two Resources text assets: the level's own JSON at
 * "Data/RiddleGameLevel/Jsons/<levelName>" and a shared "Puzzle" file in the same folder. Both are
 * parsed with LitJson and held together in a RiddleGameLevel, whose Init first gives each part its
 * own empty instance.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace BrameTo
{
    public class RiddleGameLevelConfig
    {
        public RiddleGameLevel level;

        public static RiddleGameLevelConfig LoadFromJson(string levelName)
        {
            return LoadFromPath("Data/RiddleGameLevel/Jsons/" + levelName);
        }

        public static RiddleGameLevelConfig LoadFromPath(string path)
        {
            RiddleLevel lvl = JsonMapper.ToObject<RiddleLevel>(Resources.Load<TextAsset>(path).text);
            RiddleGameLevelConfig LevelConfig = new RiddleGameLevelConfig();
            LevelConfig.level = new RiddleGameLevel();
            LevelConfig.level.Init();
            LevelConfig.level.Level = lvl;

            // The Puzzle asset path does not depend on the level name, so every load reads it
            // again and every level gets the same RiddlePuzzle data.
            var puzzle = JsonMapper.ToObject<RiddlePuzzle>(Resources.Load<TextAsset>("Data/RiddleGameLevel/Jsons/Puzzle").text);
            LevelConfig.level.Puzzle = puzzle;
            return LevelConfig;
        }

    }
    public class RiddleGameLevel
    {
        public RiddleLevel Level;
        public RiddlePuzzle Puzzle;

        public void Init()
        {
            Level = new RiddleLevel();
            Puzzle = new RiddlePuzzle();
            Level.Init();
            Puzzle.Init();
        }
    }
    public class RiddleLevel
    {
        public string LevelName;
        public string Riddle;
        public string Tip;
        public string Answer;
        public List<string> Puzzle;
        public void Init()
        {
            Puzzle = new List<string>();
        }
    }
}
