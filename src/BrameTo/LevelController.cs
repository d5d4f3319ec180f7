/*
 * Runs one board of the idiom-linking game. It loads a level's idioms and cell layout, spawns one
 * tile per character on an 8x8 grid, tracks the chain of tiles the player drags through, and
 * destroys an idiom's tiles when the chain spells it. LoadGameData must run before StartGame,
 * because it fills the position list that BuildIdiomTiles consumes and the idiom-to-cell map that
 * CheckTileList uses. Single-character idioms are kept apart as puzzle tiles. A board counts as
 * finished once only those remain, which triggers star animations, progress saving and the finish
 * view.
 */
using DG.Tweening;
using BrameToUtil;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
namespace BrameTo
{
    /// <summary>
    /// InitController must be called once before any other method, because every list field stays
    /// null until then.
    /// </summary>
    public class  LevelController :Singleton<LevelController>
    {
        //生成文字格子
        private GameObject tilePrefab;
        //当前关需要消除的成语集合
        private List<IdiomTile> mIdiomTiles;
        //网格中的所有成语格子（根据成语）
        private List<IdiomTile> AllTiles;
        //当前网格中的成语集合，与AllTile的Idiom一致
        private List<string> mIdioms;
        //当前网格中的成语对应的文字串
        private List<string> mIdiomTranslations;
        //当前网格中 tile格子要生成的逻辑坐标点的集合
        private List<Vector2Int> tileslogicPos;

        /// <summary>
        /// Replaced on each LoadGameData; the idiom, position and translation lists are copied out
        /// of it.
        /// </summary>
        private LevelConfig levelConfig;
        //记录每个成语所对应的棋盘中各文字的坐标
        private Dictionary<string, List<Vector2Int>> mIdiomPosDic;
        //只需要消除一个字的成语
        private List<string> mIdiomsPuzzle;
        /// <summary>
        /// Filled in BuildIdiomTiles. Their idioms are removed from mIdioms, so CheckTileList never
        /// matches them; they leave the board only through RemovePuzzleCharacter or the finish
        /// animation.
        /// </summary>
        private List<IdiomTile> mPuzzleTiles;
        //本局文字网格遮罩颜色
        private List<Color> TilesColorList;
        //本局中选中的文字背景颜色，一局中固定一个，
        private Color mTilesRandomColor;

        /// <summary>
        /// FinishCurrentLevel compares against this bound: passing level 200 wraps the current
        /// level back to 1.
        /// </summary>
        public int MaxLevelCount { get { return 200; } }




        #region Init

        /// <summary>
        /// 初始化控制器
        /// </summary>
        public void InitController()
        {
            // Every tile BuildIdiomTiles creates is an instance of this prefab, so the prefab must
            // carry an IdiomTile component.
            tilePrefab = Resources.Load("Prefabs/Tile/IdiomTile") as GameObject;
            mIdiomTiles = new List<IdiomTile>();
            AllTiles = new List<IdiomTile>();
            mIdioms = new List<string>();
            tileslogicPos = new List<Vector2Int>();
            mIdiomTranslations = new List<string>();
            mIdiomPosDic = new Dictionary<string, List<Vector2Int>>();
            mIdiomsPuzzle = new List<string>();
            mPuzzleTiles = new List<IdiomTile>();
            mTilesRandomColor = new Color();


            SetTilesColorList(); //初始化Color List 选择一个颜色作为本局文字遮罩颜色
            // Picks the selection color for the first board; calling RefreshTilesMaskColor again
            // picks another.
            RefreshTilesMaskColor();
        }

        /// <summary>
        /// 初始化网格遮罩颜色 列表
        /// </summary>
        private void SetTilesColorList()
        {
            // Fourteen candidate selection colors; RefreshTilesMaskColor picks one of them at
            // random.
            TilesColorList = new List<Color>()
            {
            new Color(0.9607f, 0.9725f, 0.5529f),
            new Color(0.8431f, 0.9725f, 0.7137f),
            new Color(1f, 0.8509f, 0.0196f),
            new Color(0.4588f, 0.9607f, 0.9058f),
            new Color(0.5137f, 0.7019f, 0.9568f),
            new Color(1f, 0.7764f, 0.6274f),
            new Color(0.7411f, 0.9333f, 0.2352f),
            new Color(0.9803f, 0.6666f, 0.2823f),
            new Color(0.549f, 0.8532f, 0.9529f),
            new Color(0.945f, 0.6196f, 0.7607f),
            new Color(1f, 0.8196f, 0.945f),
            new Color(0.9843f, 0.498f, 0.447f),
            new Color(0.6353f, 0.3255f, 0.2706f),
            new Color(0.7333f, 0.698f, 0.9412f)
            };
        }

        //从配置表读取成语
        public void GetIdiomList()
        {
            // Cleared first so that a reload does not append to the previous level's idioms. The
            // order follows the config, and lookups rely on it lining up with Translation and with
            // the character numbering in IdiomPositions.
            mIdioms.Clear();
            foreach (var item in levelConfig.level.Idioms)
            {
                mIdioms.Add(item);
            }
        }

        //改为配置表赋值生成网格对应的逻辑坐标点
        public void GetIdiomsCharacterLogicPos()
        {
            tileslogicPos.Clear();
            //设置网格逻辑坐标点
            List<List<Vector2Int>> charsPos = new List<List<Vector2Int>>(); //每个文字所对应的格子坐标
            // Walks the cell numbers 1..64 in order, so tileslogicPos ends up sorted by character
            // number, not by grid cell. Numbers that are absent from IdiomPositions are skipped.
            for (int i = 1; i <= 64; i++)
            {
                var index = levelConfig.level.IdiomPositions.IndexOf(i);
                if (index != -1)
                {
                    //数组一维到二维的转换
                    int x = index % 8 + 1;
                    // The array is row-major from the top. Index 0 maps to (1,8), and index 9 maps
                    // to x = 9 % 8 + 1 = 2, y = 8 - 9 / 8 = 7. So y grows upward, matching
                    // GetLocalPosByLogicPos.
                    int y = 8 - (index / 8);
                    Vector2Int pos = new Vector2Int
                    {
                        x = x,
                        y = y
                    };
                    tileslogicPos.Add(pos);
                }
            }
        }

        public void GetIdiomPosDic()
        {
            // posIndex runs across all idioms, so each idiom takes the next chars.Length positions
            // after the previous idiom's. tileslogicPos therefore needs at least as many entries
            // as there are characters in total.
            int posIndex = 0;
            mIdiomPosDic.Clear();
            for (int i = 0; i < mIdioms.Count; i++)
            {
                List<Vector2Int> idiomPos = new List<Vector2Int> { };
                var chars = mIdioms[i].ToCharArray(); //当前成语的成语集合
                for (int j = 0; j < chars.Length; j++)
                {
                    idiomPos.Add(tileslogicPos[posIndex]);
                    posIndex++;
                }
                // Keyed by idiom text, so a repeated idiom keeps only the positions of its last
                // occurrence.
                mIdiomPosDic[mIdioms[i]] = idiomPos;
            }
        }

        /// <summary>
        /// levelIndex selects the asset Data/Levels/Jsons/Level_&lt;levelIndex&gt;. The steps below
        /// must keep their order: idioms and positions come before GetIdiomPosDic splits the
        /// positions per idiom, and all of them come before StartGame consumes tileslogicPos.
        /// </summary>
        public void LoadGameData(int levelIndex)
        {
            //清理当前该Level逻辑数据
            string levelName = "Level_" + levelIndex;
            LoadLevelFromJson(levelName);

            GetIdiomList();
            GetIdiomsCharacterLogicPos();
            GetIdiomPosDic();
            GetTranslationList();
            MonoSingleton<Server>.Instance.ReportLevelStart("link", "stage01", levelIndex);

        }
        private void LoadLevelFromJson(string level)
        {
            levelConfig = LevelConfig.LoadFromJson(level);
        }

        /// <summary>
        /// 获取翻译list 
        /// </summary>
        private void GetTranslationList()
        {
            mIdiomTranslations.Clear();
            foreach (var item in levelConfig.level.Translation)
            {
                mIdiomTranslations.Add(item);
            }
        }

        /// <summary>
        /// 根据成语获取翻译
        /// </summary>
        /// <param name="idiom"></param>
        /// <returns></returns>
        public string GetTranslationByIdiom(string idiom)
        {
            // Relies on mIdioms and mIdiomTranslations sharing indices; an idiom that is not found
            // yields an empty string.
            var index = mIdioms.IndexOf(idiom);
            if (index == -1)
            {
                return "";
            }
            return mIdiomTranslations[index];
        }
        #endregion

        #region Game Logic
        //开始游戏
        public void StartGame(Transform parent)
        {
            //清理上一局游戏界面
            ClearAllTile();
            // Tiles are placed from tileslogicPos, which BuildIdiomTiles empties, so LoadGameData
            // must run again before the next StartGame.
            BuildIdiomTiles(parent);
        }

        /// <summary>
        /// 建立单字游戏格子
        /// </summary>
        public void BuildIdiomTiles(Transform parent)
        {
            mIdiomTiles.Clear();
            AllTiles.Clear();
            mIdiomsPuzzle.Clear();
            mPuzzleTiles.Clear();
            // Tiles are created character by character in idiom order, so AllTiles follows the
            // same order as the cells stored in mIdiomPosDic.
            for (int i = 0; i < mIdioms.Count; i++)
            {
                char[] chars = mIdioms[i].ToCharArray();
                for (int j = 0; j < chars.Length; j++)
                {
                    GameObject obj = GameObject.Instantiate<GameObject>(tilePrefab);
                    IdiomTile tile = obj.GetComponent<IdiomTile>();
                    tile.InitTile(chars[j], parent);
                    obj.transform.localScale = Vector2.one;
                    tile.SetLogicPos(tileslogicPos[0]);
                    // Taking positions from the front consumes them in character order; after the
                    // loop the list is empty.
                    tileslogicPos.RemoveAt(0);
                    AllTiles.Add(tile);
                    obj.transform.localPosition = GetLocalPosByLogicPos(tile.GetLogicPos());
                    // A one-character idiom still gets a placed tile in AllTiles, and that tile is
                    // also tracked as a puzzle tile.
                    if (chars.Length == 1)
                    {
                        mPuzzleTiles.Add(tile);
                    }
                }
                if (chars.Length == 1)
                {
                    mIdiomsPuzzle.Add(mIdioms[i]);
                }
            }
            // 移除仅单字的成语
            foreach (var item in mIdiomsPuzzle)
            {
                // Removal happens after the loop because mIdioms is indexed inside it. From here
                // on mIdioms holds only multi-character idioms, and the indices used by
                // CheckTileList, GetHintList and GetSeek refer to this shorter list.
                mIdioms.Remove(item);
            }
        }

        /// <summary>
        /// 成语棋盘底层坐标转成界面上的坐标
        /// </summary>
        /// <param name="logicPos"></param>
        /// <returns></returns>
        Vector2 GetLocalPosByLogicPos(Vector2Int logicPos)
        {
            // Cells are 126 units apart and centered on the parent: x = 1 gives -441, and x = 8
            // gives -441 + 7 * 126 = 441. y maps the same way, so y = 8 is the top row.
            return new Vector2(-441 + (logicPos.x - 1) * 126, -441 + (logicPos.y - 1) * 126);
        }

        /// <summary>
        /// 刷新格子的Mask（不再使用字的圆型mask，而是字的裁剪节点约束出来的正方形mask）
        /// </summary>
        public void RefreshTilesMaskMode()
        {
            //如果成语列表只有一个格子，那么该格子就是OnlyOne类型的mask
            if (mIdiomTiles.Count == 1)
            {
                // A lone selected tile has no neighbour to connect to. With an empty selection the
                // loop below does nothing.
                mIdiomTiles[0].SetMaskMode(MaskShowMode.TapOne);
            }
            else
            {
                // Each tile's mask depends on the direction from the previous tile and the
                // direction toward the next. The first tile has no incoming direction and the last
                // has no outgoing one, so Default stands in for each.
                for (int i = 0; i < mIdiomTiles.Count; i++)
                {
                    //刷新第一个格子
                    if (i == 0)
                    {
                        PointerMoveDirection nextDir = GetPointerMoveDirection(mIdiomTiles[i].GetLogicPos(), mIdiomTiles[i + 1].GetLogicPos());
                        MaskShowMode curMaskMode = GetMaskModeByDirection(PointerMoveDirection.Default, nextDir);
                        mIdiomTiles[i].SetMaskMode(curMaskMode);
                    }
                    else if (mIdiomTiles[i] == mIdiomTiles.Last())//刷新最后一个格子
                    {
                        PointerMoveDirection lastDir = GetPointerMoveDirection(mIdiomTiles[i - 1].GetLogicPos(), mIdiomTiles[i].GetLogicPos());
                        MaskShowMode curMaskMode = GetMaskModeByDirection(lastDir, PointerMoveDirection.Default);
                        mIdiomTiles[i].SetMaskMode(curMaskMode);
                    }
                    else
                    {
                        PointerMoveDirection lastDir = GetPointerMoveDirection(mIdiomTiles[i - 1].GetLogicPos(), mIdiomTiles[i].GetLogicPos());
                        PointerMoveDirection nextDir = GetPointerMoveDirection(mIdiomTiles[i].GetLogicPos(), mIdiomTiles[i + 1].GetLogicPos());
                        MaskShowMode curMaskMode = GetMaskModeByDirection(lastDir, nextDir);
                        mIdiomTiles[i].SetMaskMode(curMaskMode);
                    }
                }
            }
            //遮罩优化：消除1字格子成句时，不再出现CS声特效
            OptimizeMaskMode();
        }

        /// <summary>
        /// 根据起始点和终点确定移动方向
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        /// <returns></returns>
        PointerMoveDirection GetPointerMoveDirection(Vector2Int startPos, Vector2Int endPos)
        {
            // The x offset is tested first, so a diagonal step counts as Left or Right. AddTile
            // admits only orthogonal neighbours, so normally just one offset is non-zero.
            int xOffset = endPos.x - startPos.x;
            int yOffset = endPos.y - startPos.y;
            if (xOffset > 0)
            {
                return PointerMoveDirection.Right;
            }
            else if (xOffset < 0)
            {
                return PointerMoveDirection.Left;
            }
            else if (yOffset > 0)
            {
                return PointerMoveDirection.Up;
            }
            else if (yOffset < 0)
            {
                return PointerMoveDirection.Down;
            }
            else
            {
                CleanTileList();
                RefreshAllTiles();
                return PointerMoveDirection.Default;
            }
        }

        /// <summary>
        /// 根据进入方向和跳出方向确定MaskMode
        /// </summary>
        /// <param name="LastDir"></param>
        /// <param name="NextDir"></param>
        /// <returns></returns>
        private MaskShowMode GetMaskModeByDirection(PointerMoveDirection LastDir = PointerMoveDirection.Default, PointerMoveDirection NextDir = PointerMoveDirection.Default)
        {
            // Any pair that is not listed below, such as a reversal (Up then Down) or Default on
            // both sides, keeps Default.
            MaskShowMode mode = MaskShowMode.Default;
            if (LastDir == PointerMoveDirection.Default && NextDir == PointerMoveDirection.Up)
            {
                mode = MaskShowMode.OriginToUp;
            }
            else if (LastDir == PointerMoveDirection.Default && NextDir == PointerMoveDirection.Down)
            {
                mode = MaskShowMode.OriginToDown;
            }
            else if (LastDir == PointerMoveDirection.Default && NextDir == PointerMoveDirection.Left)
            {
                mode = MaskShowMode.OriginToLeft;
            }
            else if (LastDir == PointerMoveDirection.Default && NextDir == PointerMoveDirection.Right)
            {
                mode = MaskShowMode.OriginToRight;
            }
            else if (LastDir == PointerMoveDirection.Up && NextDir == PointerMoveDirection.Default)
            {
                // End modes point back toward the previous tile: arriving by moving Up means the
                // previous tile is below, which gives OriginToDown.
                mode = MaskShowMode.OriginToDown;
            }
            else if (LastDir == PointerMoveDirection.Down && NextDir == PointerMoveDirection.Default)
            {
                mode = MaskShowMode.OriginToUp;
            }
            else if (LastDir == PointerMoveDirection.Left && NextDir == PointerMoveDirection.Default)
            {
                mode = MaskShowMode.OriginToRight;
            }
            else if (LastDir == PointerMoveDirection.Right && NextDir == PointerMoveDirection.Default)
            {
                mode = MaskShowMode.OriginToLeft;
            }
            else if (LastDir == PointerMoveDirection.Up && NextDir == PointerMoveDirection.Up)
            {
                mode = MaskShowMode.Up;
            }
            else if (LastDir == PointerMoveDirection.Down && NextDir == PointerMoveDirection.Down)
            {
                mode = MaskShowMode.Down;
            }
            else if (LastDir == PointerMoveDirection.Left && NextDir == PointerMoveDirection.Left)
            {
                mode = MaskShowMode.Left;
            }
            else if (LastDir == PointerMoveDirection.Right && NextDir == PointerMoveDirection.Right)
            {
                mode = MaskShowMode.Right;
            }
            else if (LastDir == PointerMoveDirection.Down && NextDir == PointerMoveDirection.Right || LastDir == PointerMoveDirection.Left && NextDir == PointerMoveDirection.Up)
            {
                // Corner modes name the two open sides. Moving Down into the tile puts the
                // previous tile above, and leaving Right opens the right side, which gives
                // UpToRight. Arriving by moving Left from the right and then leaving Up joins the
                // same two sides.
                mode = MaskShowMode.UpToRight;
            }
            else if (LastDir == PointerMoveDirection.Right && NextDir == PointerMoveDirection.Up || LastDir == PointerMoveDirection.Down && NextDir == PointerMoveDirection.Left)
            {
                mode = MaskShowMode.UpToLeft;
            }
            else if (LastDir == PointerMoveDirection.Up && NextDir == PointerMoveDirection.Right || LastDir == PointerMoveDirection.Left && NextDir == PointerMoveDirection.Down)
            {
                mode = MaskShowMode.BottomToRight;
            }
            else if (LastDir == PointerMoveDirection.Up && NextDir == PointerMoveDirection.Left || LastDir == PointerMoveDirection.Right && NextDir == PointerMoveDirection.Down)
            {
                mode = MaskShowMode.BottomToLeft;
            }
            return mode;
        }

        /// <summary>
        /// CS优化
        /// </summary>
        void OptimizeMaskMode()
        {
            OptimizeCorner();
            // With three or fewer tiles there is no inner pair to adjust.
            if (mIdiomTiles.Count <= 3)
            {
                return;
            }
            // Only inner tiles are compared: i runs from 1 to Count - 3, so a pair (i, i+1) never
            // includes the first or last tile. For five tiles the pairs are (1,2) and (2,3).
            for (int i = 1; i < mIdiomTiles.Count - 2; i++)
            {
                var modeLoop = mIdiomTiles[i].GetMaskMode();//当前循环
                var modeNext = mIdiomTiles[i + 1].GetMaskMode();//下一轮也就是 当前循环的下一个
                var condition1 = (modeLoop == MaskShowMode.UpToLeft || modeLoop == MaskShowMode.LeftToUp) && (modeNext == MaskShowMode.BottomToRight || modeNext == MaskShowMode.RightToBottom);
                var condition2 = (modeLoop == MaskShowMode.UpToRight || modeLoop == MaskShowMode.RightToUp) && (modeNext == MaskShowMode.BottomToLeft || modeNext == MaskShowMode.LeftToBottom);
                var condition3 = (modeNext == MaskShowMode.UpToLeft || modeNext == MaskShowMode.LeftToUp) && (modeLoop == MaskShowMode.BottomToRight || modeLoop == MaskShowMode.RightToBottom);
                var condition4 = (modeNext == MaskShowMode.UpToRight || modeNext == MaskShowMode.RightToUp) && (modeLoop == MaskShowMode.LeftToBottom || modeLoop == MaskShowMode.BottomToLeft);
                var condition5 = (modeLoop == MaskShowMode.Down || modeLoop == MaskShowMode.Up || modeLoop == MaskShowMode.Left || modeLoop == MaskShowMode.Right) || (modeNext == MaskShowMode.Down || modeNext == MaskShowMode.Up || modeNext == MaskShowMode.Left || modeNext == MaskShowMode.Right);
                var condition6 = condition1 || condition2 || condition3 || condition4; //精准判断过滤
                // When neither tile is a straight piece and the two corners are not one of the
                // four listed complementary shapes, both tiles lose their corner pieces. i++ then
                // skips the second tile so that it is not paired again.
                if (!condition6 && !condition5)
                {
                    mIdiomTiles[i].DisableMaskCorner();
                    mIdiomTiles[i + 1].DisableMaskCorner();
                    i++;
                }
            }
        }

        /// <summary>
        /// CS这个声音是因为两个拐角mask放置顺序引起的
        /// </summary>
        void OptimizeCorner()
        {
            //先把拐角之外的,放底层 
            foreach (var tile in mIdiomTiles)
            {
                // Later siblings draw on top in a UI hierarchy, so two passes set the draw order.
                // First every tile that is neither straight nor an end moves to the back of the
                // sibling list. Then the Bottom corners move after those, so they draw above the
                // Up corners.
                var mode = tile.GetMaskMode();
                if (mode != MaskShowMode.Down && mode != MaskShowMode.Left && mode != MaskShowMode.Right && mode != MaskShowMode.Up &&
                    mode != MaskShowMode.OriginToDown && mode != MaskShowMode.OriginToLeft && mode != MaskShowMode.OriginToRight && mode != MaskShowMode.OriginToUp
                    )
                {
                    //这一步跟系统的渲染深度有关
                    tile.transform.SetAsLastSibling();
                }
            }

            //再把拐角放顶层
            foreach (var tile in mIdiomTiles)
            {
                var mode = tile.GetMaskMode();
                if (mode == MaskShowMode.BottomToRight || mode == MaskShowMode.BottomToLeft ||
                    mode == MaskShowMode.RightToBottom || mode == MaskShowMode.LeftToBottom
                    )
                {
                    tile.transform.SetAsLastSibling();
                }
            }
        }



        /// <summary>
        /// 刷新mask颜色
        /// </summary>
        public void RefreshTilesMaskColor()
        {
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Count
            // - 1.
            var index = UnityEngine.Random.Range(0, TilesColorList.Count);
            mTilesRandomColor = TilesColorList[index];
        }
        /// <summary>
        /// 加入格子列表。以思考状态显示当前方形mask
        /// </summary>
        /// <param name="tile"></param>
        public void AddTile(IdiomTile tile)
        {
            // Re-entering an already selected tile is ignored here; stepping back is handled by
            // CheckAndRemoveTileTrace.
            if (!mIdiomTiles.Contains(tile))
            {
                if (!CheckSelectedIdiomListIsValid(tile))
                {
                    return;
                }
                tile.SetMaskColor(mTilesRandomColor);
                mIdiomTiles.Add(tile);
                // The note follows the chain length, so each added tile plays the next key.
                SoundController.Instance.PlayPianoKey(mIdiomTiles.Count);
            }
        }


        /// <summary>
        /// 检查当前所选的成语是否适用当前成语棋盘，若适用消除格子、刷新分数，升级关卡
        /// </summary>
        public void CheckTileList()
        {
            // The selection's characters are joined in drag order before being compared with each
            // idiom.
            var sb = new StringBuilder();
            foreach (var item in mIdiomTiles)
            {
                sb.Append(item.GetCharacter());
            }
            for (int i = 0; i < mIdioms.Count; i++)
            {
                var chars = sb.ToString().ToCharArray();
                // If the idiom contains the selection and both have the same character count, the
                // selection spells that idiom exactly.
                if (mIdioms[i].IndexOf(sb.ToString()) != -1 && mIdioms[i].ToCharArray().Length == chars.Length)
                {
                    // Tiles are found through the cells stored for the idiom's characters, not
                    // through the selected tiles themselves.
                    foreach (var pos in mIdiomPosDic[mIdioms[i]])
                    {
                        IdiomTile tile = AllTiles.Find(c => c.GetLogicPos() == pos);
                        tile.ShowStarAni(0);
                        tile.DestroyTile();
                        AllTiles.Remove(tile);
                    }
                    mIdiomTiles.Clear();
                    // i is the idiom's index in mIdioms after the puzzle idioms were removed.
                    Singleton<GameViewController>.Instance.OnViewIdiomDelete.Invoke(i);
                    Singleton<GameViewController>.Instance.IncreaseStarRewardTimes();
                    Singleton<GameViewController>.Instance.RefreshStarRewardTimes();
                }
                else if (i == mIdioms.Count - 1) //所有成语核查结束
                {
                    // Reached when the last idiom fails to match. If an earlier idiom matched, the
                    // selection is already empty, so in practice masks drop only after a failed
                    // check.
                    foreach (var tile in mIdiomTiles)
                    {
                        //思考状态 过渡动画出现
                        tile.ShowMask(false);
                    }
                }
            }
            // The selection is cleared in every case. Then a finished board is handled, and
            // unselected masks are hidden.
            CleanTileList();
            FinishCurrentLevel();
            RefreshAllTiles();
        }

        //检查当前选中格子是否符合规范
        bool CheckSelectedIdiomListIsValid(IdiomTile tile)
        {
            // The first tile of a chain is always accepted.
            if (mIdiomTiles.Count == 0)
            {
                return true;
            }
            bool isValid = true;
            var lastLogicPosX = mIdiomTiles.Last().GetLogicPos().x;
            var lastLogicPosY = mIdiomTiles.Last().GetLogicPos().y;
            var curLogicPosX = tile.GetLogicPos().x;
            var curLogicPosY = tile.GetLogicPos().y;
            var xOffset = Math.Abs(lastLogicPosX - curLogicPosX);
            var yOffset = Math.Abs(lastLogicPosY - curLogicPosY);
            // The Manhattan distance must be at most 1. From (3,4), the tile at (4,4) is accepted,
            // but the diagonal (4,5) gives 1 + 1 = 2 and is rejected.
            if (xOffset + yOffset > 1)
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// 取消所有未选中格子的 Mask 
        /// </summary>
        public void RefreshAllTiles()
        {
            foreach (var item in AllTiles)
            {
                if (!mIdiomTiles.Contains(item))
                {
                    item.ShowMask(false);
                }
            }
        }

        /// <summary>
        /// 移动过程中，若是上一个格子则删除最后一个。并刷新当前
        /// </summary>
        /// <param name="tile"></param>
        public void CheckAndRemoveTileTrace(IdiomTile tile)
        {
            if (mIdiomTiles.Count <= 1)
            {
                return;
            }

            // Moving back onto the second-to-last tile undoes the last step and replays the
            // shorter chain's note.
            if (mIdiomTiles[mIdiomTiles.Count - 2] == tile)
            {
                mIdiomTiles.Remove(mIdiomTiles.Last());
                SoundController.Instance.PlayPianoKey(mIdiomTiles.Count);
                RefreshAllTiles();
            }
        }

        public List<IdiomTile> GetFirstFourTile()
        {
            List<IdiomTile> tiles = new List<IdiomTile>();
            // GetRange returns a new list of the first four tiles, and shorter selections are
            // copied whole. Callers therefore get at most four tiles in a list separate from the
            // selection.
            if (mIdiomTiles.Count >= 4)
            {
                tiles = mIdiomTiles.GetRange(0, 4);
            }
            else
            {
                foreach (var item in mIdiomTiles)
                {
                    tiles.Add(item);
                }
            }
            return tiles;
        }
        #endregion

        #region Getter

        /// <summary>
        /// 获取翻译 list
        /// </summary>
        /// <returns>翻译 List</returns>
        public List<string> GetTranslation()
        {
            // Returns the field itself, so changes made by a caller affect this controller.
            return mIdiomTranslations;
        }

        //删除当前页面的棋盘网格，以便重开游戏
        public void ClearAllTile()
        {
            if (AllTiles.Count > 0)
            {
                foreach (var item in AllTiles)
                {
                    item.DestroyTile();
                }
            }
            AllTiles.Clear();
            mIdiomTiles.Clear();
        }

        /// <summary>
        /// 是否完成关卡
        /// </summary>
        /// <returns></returns>
        public bool IsFinishLevel()
        {
            // The board is finished when every remaining tile is a puzzle tile, for example three
            // single characters left with AllTiles.Count == 3. RemovePuzzleCharacter removes a
            // tile from both lists, so the equality still holds afterwards.
            if (AllTiles.Count == mPuzzleTiles.Count)
            {
                return true;
            }
            return false;
        }

        public string GetIdiomByIndex(int index)
        {
            return mIdioms[index];
        }
        #endregion
        #region Setter
        public void CleanTileList()
        {
            mIdiomTiles.Clear();
        }

        /// <summary>
        /// 关卡完成，先播放成语填充动画，再跳转
        /// </summary>
        public void FinishCurrentLevel()
        {
            if (IsFinishLevel())
            {
                // Runs before the level counter changes, so the stars are recorded for the level
                // that was just won.
                ShowPuzzleTileAni();
                AddFinishTimes();
                MonoSingleton<Server>.Instance.ReportLevelSucceed("link", "stage01", Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel);
                // The level advances, the best level rises if it was passed, and then the counter
                // wraps. Finishing level 200 sets current to 201 and UserMaxLevel to 201, then
                // sets current back to 1.
                Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel++;
                if (Singleton<UserDataController>.Instance.LevelData.UserMaxLevel < Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel)
                {
                    Singleton<UserDataController>.Instance.LevelData.UserMaxLevel = Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel;
                }
                if (Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel > MaxLevelCount)
                {
                    Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel = 1;
                }
                Singleton<UserDataController>.Instance.Save();

                // At this point mIdioms holds only the multi-character idioms.
                Singleton<FinishLevelViewController>.Instance.SetIdiomList(mIdioms);
                Singleton<GameViewController>.Instance.OnViewFinishLevel.Invoke();

            }
        }

        //获取单字成语数量
        public int GetPuzzleTileCount()
        {
            return mPuzzleTiles.Count;
        }

        /// <summary>
        /// 获取成语提示
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public List<string> GetHintList(int index)
        {
            // Needs at least four characters. The hint shows the first and fourth characters and
            // leaves the middle two blank.
            var chars = mIdioms[index].ToCharArray();
            List<string> hints = new List<string>();
            hints.Add(chars[0].ToString());
            hints.Add("");
            hints.Add("");
            hints.Add(chars[3].ToString());
            return hints;
        }

        /// <summary>
        /// 点击寻找时查找目标成语并选中
        /// </summary>
        /// <param name="index"></param>
        public void GetSeek(int index)
        {
            mIdiomTiles.Clear();
            var chars = mIdioms[index].ToCharArray();
            // Scans AllTiles in creation order, not by grid adjacency, for four consecutive
            // entries that spell the first four characters. On each match only the starting tile
            // is added to the selection.
            for (int i = 0; i < AllTiles.Count - 3; i++)
            {
                if (AllTiles[i].GetCharacter() == chars[0].ToString() && AllTiles[i + 1].GetCharacter() == chars[1].ToString() && AllTiles[i + 2].GetCharacter() == chars[2].ToString() && AllTiles[i + 3].GetCharacter() == chars[3].ToString())
                {
                    AddTile(AllTiles[i]);
                    RefreshTilesMaskMode();
                    RefreshAllTiles();
                }
            }

        }

        /// <summary>
        /// 点击寻找时，如果有单字成语。直接移除
        /// </summary>
        public void RemovePuzzleCharacter()
        {
            if (mPuzzleTiles.Count > 0)
            {
                // Each call animates, destroys and removes one puzzle tile from AllTiles and from
                // the selection, then drops it from mPuzzleTiles. Nothing happens when no puzzle
                // tiles remain.
                mPuzzleTiles.First().ShowStarAni(0);
                mPuzzleTiles.First().DestroyTile();
                AllTiles.Remove(AllTiles.Find(c => c == mPuzzleTiles.First()));
                mIdiomTiles.Remove(mIdiomTiles.Find(c => c == mPuzzleTiles.First()));
                mPuzzleTiles.RemoveAt(0);
            }
        }

        /// <summary>
        /// 是否还有剩余的单字成语
        /// </summary>
        /// <returns></returns>
        public bool IsPuzzleTileEmpty()
        {
            return mPuzzleTiles.Count == 0;
        }


        /// <summary>
        /// 检查网格中是否还包含目标，使用index方法，检查第一个字，是否有后续成语字符相连
        /// </summary>
        /// <param name="index"></param>
        public bool IsAllTilesContains(int index)
        {
            bool contains = false;
            var chars = mIdioms[index].ToCharArray();
            // Count - 3 keeps i + 3 in range. With fewer than four tiles the loop never runs, and
            // the result is false.
            for (int i = 0; i < AllTiles.Count - 3; i++)
            {
                if (AllTiles[i].GetCharacter() == chars[0].ToString() && AllTiles[i + 1].GetCharacter() == chars[1].ToString() && AllTiles[i + 2].GetCharacter() == chars[2].ToString() && AllTiles[i + 3].GetCharacter() == chars[3].ToString())
                {
                    contains = true;
                }
            }
            return contains;
        }
        #endregion

        #region Effect

        //播放单字格子填充动画
        void ShowPuzzleTileAni()
        {
            //解决关卡结束后 滑动的格子会消除
            if (AllTiles.Count > 0)
            {
                foreach (var item in AllTiles)
                {
                    // Disabling each tile's EventTrigger stops drags from starting while the
                    // finish animation runs, so every tile must have one.
                    item.transform.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
                }
                //1.通过最终星星数量 判断填充格子动画类型 规则：随机抽一个 递增
                int times = Singleton<GameViewController>.Instance.GetRewardStarTimes();
                // The loop callback captures this counter. Each tick animates and destroys the
                // next tile, and after the last tile the stars are recorded.
                int loopTimes = 0;
                // Read before FinishCurrentLevel advances UserCurrentLevel, so it is the level won.
                int lastLevel = Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel;
                //2.通过成语列表数量 循环播出动画
                //增加个延长
                MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.DelayAction(0.5f, () =>
                {
                    // Ticks AllTiles.Count times, 0.5 s apart, after the initial 0.5 s delay. The
                    // tiles are destroyed, but AllTiles itself is not cleared.
                    MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopAction(AllTiles.Count, 0.5f, () =>
                     {
                         AllTiles[loopTimes].ShowStarAni(times);
                         AllTiles[loopTimes].DestroyTile();
                         if (++loopTimes == AllTiles.Count)
                         {
                             Singleton<LevelListViewController>.Instance.RecordLevel_Star(lastLevel, Singleton<GameViewController>.Instance.GetStarCount());
                         }
                     }, true));
                }));
            }
            else
            {
                // With no tiles left, stars are recorded at once, before the level is advanced.
                Singleton<LevelListViewController>.Instance.RecordLevel_Star(Singleton<UserDataController>.Instance.LevelData.UserCurrentLevel, Singleton<GameViewController>.Instance.GetStarCount());
            }

        }
        #endregion

        #region Record
        //清理当前关卡棋盘
        public void CleanCurLevelTiles()
        {
            // Destroys every tile and empties both the board and the selection, leaving
            // mPuzzleTiles as it is.
            foreach (var item in AllTiles)
            {
                item.DestroyTile();
            }
            AllTiles.Clear();
            mIdiomTiles.Clear();
        }
        //添加成功完成一关的情况
        public void AddFinishTimes()
        {
            //次数增加
            Singleton<UserDataController>.Instance.LevelData.FinishLevelTimes++;
            // Saved right away; FinishCurrentLevel saves again after it updates the level
            // counters.
            Singleton<UserDataController>.Instance.Save();
        }
        #endregion
    }
}
