/*
 * A single grid tile that shows one character, which the player selects by pressing and dragging
 * across tiles. Its pointer events add the tile to LevelController's current selection and make it
 * refresh mask modes, colours and tiles, while GameViewController tracks the drag state, the hint
 * and the view. The selection mask takes a sprite that depends on the MaskShowMode, which
 * describes how the path enters and leaves the tile. Four corner images fill in the turns.
 * InitTile must run before any mask method, because it finds the corner images and records their
 * home positions. Tiles come from and return to ObjectPool.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BrameToUtil;

namespace BrameTo
{
    /****成语瓦片****/
    public class IdiomTile : MonoBehaviour
    {
        /// <summary>
        /// The highlight overlay, set in the inspector. Its children must include images named
        /// TopAndLeftCorner, TopAndRightCorner, BottomAndLeftCorner and BottomAndRightCorner.
        /// </summary>
        [SerializeField]
        private Image mTileMask;
        private Image mTopAndLeftCorner;
        private Image mTopAndRightCorner;
        private Image mBottomAndLeftCorner;
        private Image mBottomAndRightCorner;

        /// <summary>
        /// Each corner's local position inside the mask, recorded in InitMask. SetFormerParent uses
        /// them to put the corners back after they have been moved under another parent.
        /// </summary>
        private Vector3 mTopAndLeftCornerLocalPos;
        private Vector3 mTopAndRightCornerLocalPos;
        private Vector3 mBottomAndLeftCornerLocalPos;
        private Vector3 mBottomAndRightCornerLocalPos;

        /// <summary>
        /// The position in the level grid, set by the caller; the tile never derives it from its
        /// transform.
        /// </summary>
        private Vector2Int logicPos;
        private MaskShowMode maskMode;
        /// <summary>
        /// Holds the same text as the CharactersText label, so callers can read it without going
        /// through the UI.
        /// </summary>
        private string character;
        /// <summary>
        /// Order matters. InitMask must run here because every later mask call uses the corner
        /// fields it fills.
        /// </summary>
        public void InitTile(char character, Transform trans)
        {
            SetLocalScale();
            SetCharacter(character.ToString());
            InitMask();
            SetTileParent(trans);
        }

        /// <summary>
        /// Hides the mask and all four corners, then records each corner's starting local position.
        /// </summary>
        private void InitMask() {
            ShowMask(false);
            mTopAndLeftCorner = mTileMask.transform.Find("TopAndLeftCorner").GetComponent<Image>();
            mTopAndRightCorner = mTileMask.transform.Find("TopAndRightCorner").GetComponent<Image>();
            mBottomAndLeftCorner = mTileMask.transform.Find("BottomAndLeftCorner").GetComponent<Image>();
            mBottomAndRightCorner = mTileMask.transform.Find("BottomAndRightCorner").GetComponent<Image>();

            mTopAndLeftCorner.gameObject.SetActive(false);
            mTopAndRightCorner.gameObject.SetActive(false);
            mBottomAndLeftCorner.gameObject.SetActive(false);
            mBottomAndRightCorner.gameObject.SetActive(false);

            mTopAndLeftCornerLocalPos = mTopAndLeftCorner.transform.localPosition;
            mTopAndRightCornerLocalPos = mTopAndRightCorner.transform.localPosition;
            mBottomAndLeftCornerLocalPos = mBottomAndLeftCorner.transform.localPosition;
            mBottomAndRightCornerLocalPos = mBottomAndRightCorner.transform.localPosition;
        }

        /// <summary>
        /// Moves all four corners under trans and to the end of its children, so they draw over the
        /// other UI in that parent. SetParent keeps world positions, so the corners stay in place
        /// on screen.
        /// </summary>
        public void SetCornerHighestPriority(Transform trans) {
            this.mTopAndLeftCorner.transform.SetParent(trans);
            this.mTopAndRightCorner.transform.SetParent(trans);
            this.mBottomAndLeftCorner.transform.SetParent(trans);
            this.mBottomAndRightCorner.transform.SetParent(trans);
            this.mTopAndLeftCorner.transform.SetAsLastSibling();
            this.mTopAndRightCorner.transform.SetAsLastSibling();
            this.mBottomAndLeftCorner.transform.SetAsLastSibling();
            this.mBottomAndRightCorner.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Undoes SetCornerHighestPriority. The corners return under the mask, and their recorded
        /// local positions are restored, because reparenting while keeping world position changes
        /// their local positions.
        /// </summary>
        public void SetFormerParent() {
            this.mTopAndLeftCorner.transform.SetParent(mTileMask.transform);
            this.mTopAndRightCorner.transform.SetParent(mTileMask.transform);
            this.mBottomAndLeftCorner.transform.SetParent(mTileMask.transform);
            this.mBottomAndRightCorner.transform.SetParent(mTileMask.transform);
            this.mTopAndLeftCorner.transform.localPosition = mTopAndLeftCornerLocalPos;
            this.mTopAndRightCorner.transform.localPosition = mTopAndRightCornerLocalPos;
            this.mBottomAndLeftCorner.transform.localPosition = mBottomAndLeftCornerLocalPos;
            this.mBottomAndRightCorner.transform.localPosition = mBottomAndRightCornerLocalPos;
        }

        public void SetLogicPos(Vector2Int Pos)
        {
            logicPos = Pos;
        }

        public Vector2Int GetLogicPos()
        {
            return logicPos;
        }

        public void SetCharacter(string c)
        {
            character = c;
            // Finds the CharactersText child on every call, so the tile prefab must keep a
            // TextMeshProUGUI child with that name.
            this.transform.Find("CharactersText").GetComponent<TextMeshProUGUI>().text = c;
        }

        public string GetCharacter()
        {
            return character;
        }

        public void SetTileParent(Transform trans){
            this.transform.SetParent(trans);
        }

        public void SetImage(Sprite sp){
            this.transform.GetComponent<Image>().sprite = sp;
        }

        public void ShowMask(bool isShow){
            if(this.gameObject == null)
            {
                return;
            }

            // Only the mask object itself is toggled. Corner visibility keeps whatever SetMaskMode
            // or DisableMaskCorner last set.
            mTileMask.gameObject.SetActive(isShow);
        }

        public void DisableMaskCorner() {
            mTopAndLeftCorner.gameObject.SetActive(false);
            mTopAndRightCorner.gameObject.SetActive(false);
            mBottomAndLeftCorner.gameObject.SetActive(false);
            mBottomAndRightCorner.gameObject.SetActive(false);
        }

        /// <summary>
        /// Turns the mask on and all corners off, then chooses the mask sprite by mode. A mode with
        /// no matching branch below keeps the previous sprite, with every corner hidden.
        /// </summary>
        public void SetMaskMode(MaskShowMode mode)
        {
            maskMode = mode;
            mTileMask.gameObject.SetActive(true);
            mTopAndLeftCorner.gameObject.SetActive(false);
            mTopAndRightCorner.gameObject.SetActive(false);
            mBottomAndLeftCorner.gameObject.SetActive(false);
            mBottomAndRightCorner.gameObject.SetActive(false);

            if ( mode == MaskShowMode.TapOne) {
                // Each branch loads its sprite from Resources on every call, and Resources.Load
                // returns null for a path that does not exist.
                Sprite sprite = Resources.Load("Images/tile/select_one", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            } else if (mode == MaskShowMode.OriginToUp) {
                Sprite sprite = Resources.Load("Images/tile/top", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            } else if (mode == MaskShowMode.OriginToDown) {
                Sprite sprite = Resources.Load("Images/tile/bottom", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            } else if (mode == MaskShowMode.OriginToLeft) {
                Sprite sprite = Resources.Load("Images/tile/left", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            } else if (mode == MaskShowMode.OriginToRight) {
                Sprite sprite = Resources.Load("Images/tile/right", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            } else if (mode == MaskShowMode.Up || mode == MaskShowMode.Down) {
                // A straight pass uses one sprite for both directions. For example, Up and Down
                // both give top_bottom, and Left and Right both give left_right.
                Sprite sprite = Resources.Load("Images/tile/top_bottom", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            }  else if (mode == MaskShowMode.Left || mode == MaskShowMode.Right) {
                Sprite sprite = Resources.Load("Images/tile/left_right", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
            } else if (mode == MaskShowMode.UpToLeft || mode == MaskShowMode.LeftToUp) {
                // A turn is the same in both directions. For example, UpToLeft and LeftToUp both
                // give top_left and show the top-left corner image.
                Sprite sprite = Resources.Load("Images/tile/top_left", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
                ShowCornerMask(mTopAndLeftCorner);
            } else if ( mode == MaskShowMode.UpToRight || mode == MaskShowMode.RightToUp) {
                Sprite sprite = Resources.Load("Images/tile/top_right", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
                ShowCornerMask(mTopAndRightCorner);
            }  else if (mode == MaskShowMode.BottomToLeft || mode == MaskShowMode.LeftToBottom) {
                Sprite sprite = Resources.Load("Images/tile/bottom_left", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
                ShowCornerMask(mBottomAndLeftCorner);

            } else if (mode == MaskShowMode.BottomToRight || mode == MaskShowMode.RightToBottom) {
                Sprite sprite = Resources.Load("Images/tile/bottom_right", typeof(Sprite)) as Sprite;
                mTileMask.sprite = sprite;
                ShowCornerMask(mBottomAndRightCorner);
            }
        }

        /// <summary>
        /// SetAsLastSibling makes the corner draw above the other children of its parent.
        /// </summary>
        private void ShowCornerMask(Image image) {
            image.gameObject.SetActive(true);
            image.transform.SetAsLastSibling();   
        }

        public MaskShowMode GetMaskMode()
        {
            return maskMode;
        }

        public void SetLocalScale()
        {
            this.transform.localScale = Vector2.one;
        }

        /// <summary>
        /// Hands the object to ObjectPool rather than destroying it, so it can come back later
        /// through InitTile.
        /// </summary>
        public void DestroyTile()
        {
            MonoSingleton<ObjectPool>.Instance.DisposeGameObject(this.gameObject);
        }

        public void ShowTileShakeAni()
        {
            StartCoroutine(TileShake());
        }

        /// <summary>
        /// Starts a scale shake that loops forever as a yoyo (0.15 s per loop, strength 0.1,
        /// vibrato 2, randomness 90, snapping on). After 0.2 s it kills the tween without
        /// completing it and resets the scale to one, so the shake always stops at normal size
        /// after about 1.3 loops.
        /// </summary>
        IEnumerator TileShake()
        {
            this.transform.DOShakeScale(0.15f, 0.1f, 2, 90, true).SetLoops(-1,LoopType.Yoyo);
            yield return new WaitForSeconds(0.2f);
            this.transform.DOKill(false);
            this.transform.localScale = Vector3.one;
        }

        public void ShowMaskShakeAni() {
            StartCoroutine(MaskShake());
        }

        /// <summary>
        /// Works like TileShake but shakes the mask, with 0.1 s loops, so exactly two loops fit
        /// into the 0.2 s before the kill.
        /// </summary>
        IEnumerator MaskShake() {
            mTileMask.transform.DOShakeScale(0.1f, 0.1f, 2, 90, true).SetLoops(-1, LoopType.Yoyo);
            yield return new WaitForSeconds(0.2f);
            mTileMask.transform.DOKill(false);
            mTileMask.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The star effect plays at the tile's world position, and times is passed to AddStar
        /// unchanged; the default is 0.
        /// </summary>
        public void ShowStarAni(int times = 0) {
            Singleton<GameViewController>.Instance.ShowStarAni(this.transform.position);
            Singleton<GameViewController>.Instance.AddStar(times);
        }

        /// <summary>
        /// Gives the mask and all four corners the same tint, so a path and its turns read as one
        /// colour.
        /// </summary>
        public void SetMaskColor(Color color) {
            this.mTileMask.color = color;
            mTopAndLeftCorner.color = color;
            mTopAndRightCorner.color = color;
            mBottomAndLeftCorner.color = color;
            mBottomAndRightCorner.color = color;
        }

        /// <summary>
        /// Called when the pointer moves onto this tile. The tile is added before the trace check
        /// and the refreshes, so the mask modes are worked out with this tile as part of the path.
        /// </summary>
        public void OnMouseEnter()
        {
            ShowMask(true);
            Singleton<GameViewController>.Instance.SetDragTiles(true);
            Singleton<GameViewController>.Instance.SetHint(false);  // 触摸提示工具
            Singleton<LevelController>.Instance.AddTile(this);
            Singleton<LevelController>.Instance.CheckAndRemoveTileTrace(this);
            Singleton<LevelController>.Instance.RefreshTilesMaskMode();
            Singleton<LevelController>.Instance.RefreshAllTiles();
            Singleton<GameViewController>.Instance.OnViewTouchTile();
        }
        
        /// <summary>
        /// Changes no selection and only refreshes the mask modes and the view.
        /// </summary>
        public void OnMouseExit()
        {
            Singleton<LevelController>.Instance.RefreshTilesMaskMode();
            Singleton<GameViewController>.Instance.OnViewTouchTile();
        }

        /// <summary>
        /// Starts a new selection. Colours are refreshed and the list is cleared before this tile
        /// is added, so the path begins at this tile.
        /// </summary>
        public void OnMouseDown()
        {
            Singleton<GameViewController>.Instance.SetDragTiles(true);
            Singleton<LevelController>.Instance.RefreshTilesMaskColor();
            Singleton<LevelController>.Instance.CleanTileList();
            Singleton<LevelController>.Instance.AddTile(this);
            Singleton<LevelController>.Instance.RefreshTilesMaskMode();
            Singleton<LevelController>.Instance.RefreshAllTiles();
            Singleton<GameViewController>.Instance.SetHint(false);  // 触摸提示工具
            Singleton<GameViewController>.Instance.OnViewTouchTile();
            ShowMask(true);
        }

        /// <summary>
        /// CheckTileList runs first, on the full selection, before the mask is hidden and dragging
        /// stops. After that the tiles and view are refreshed and the tool-button effect is
        /// checked.
        /// </summary>
        public void OnMouseUp()
        {
            Singleton<LevelController>.Instance.CheckTileList();   
            ShowMask(false);
            Singleton<GameViewController>.Instance.SetDragTiles(false);
            Singleton<LevelController>.Instance.RefreshTilesMaskMode();
            Singleton<LevelController>.Instance.RefreshAllTiles();
            Singleton<GameViewController>.Instance.OnViewTouchTile();
            Singleton<GameViewController>.Instance.CheckNeedShowBtnToolsEffect();
        }
    }
}
