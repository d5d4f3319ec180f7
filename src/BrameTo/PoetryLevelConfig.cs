/*
 * Loads a poetry level from "Data/PoetryGameLevels/Jsons/<levelName>" under Resources and wraps it
 * in a plain PoetryGameLevelConfig object rather than a ScriptableObject. LitJson maps JSON fields
 * onto PoetryLevel by name, and each FillAreaIndex entry becomes a FillTileLogicPos x/y pair. Init
 * gives a hand-built PoetryLevel empty lists.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace BrameTo
{
    public class PoetryGameLevelConfig
    {
        public PoetryLevel poetryLevel;

        public static PoetryGameLevelConfig LoadFromJson(string levelName)
        {
            return LoadFromPath("Data/PoetryGameLevels/Jsons/" + levelName);
        }

        public static PoetryGameLevelConfig LoadFromPath(string path)
        {
            // Resources.Load returns null for a missing asset, so reading .text fails for an
            // unknown level.
            PoetryLevel lvl = JsonMapper.ToObject<PoetryLevel>(Resources.Load<TextAsset>(path).text);
            PoetryGameLevelConfig LevelConfig = new PoetryGameLevelConfig();
            LevelConfig.poetryLevel = new PoetryLevel();
            LevelConfig.poetryLevel.Init();
            LevelConfig.poetryLevel = lvl;
            return LevelConfig;
        }

    }

    public class PoetryLevel
    {
        public string LevelName;
        public string Title;
        public string Author;
        public List<string> Poetry;
        public List<FillTileLogicPos> FillAreaIndex;
        public List<string> Puzzle;
        public void Init()
        {
            Poetry = new List<string>();
            FillAreaIndex = new List<FillTileLogicPos>();
            Puzzle = new List<string>();
        }
    }
    public class FillTileLogicPos
    {
        public int x;
        public int y;
    }


}
