/*
 * A movable answer tile in the riddle game. Clicking it slides its foreground onto the currently
 * selected slot and links it there, and clicking again slides it back and unlinks it. Match
 * results arrive through MatchSuccess and NotMatch, which either shrink the tile away or show the
 * mismatch sprite with red text. IsMoved records where the foreground currently is, while
 * RiddleGameViewController holds the selection, the links and the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class RiddleAvaTile : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI mCharacter;
    [SerializeField] private Image mForeBg;

    // 原本字母显示颜色
    private Color origin_color;
    // 方块和圆圈背景图
    private Sprite origin_bg_sp;
    private Sprite not_match_sp;

    // 是否移动
    private bool isMoved;
    #region 动画
    private void Start()
    {
        // The text color and both sprites are captured only in Start, so the color methods depend
        // on Start having run first.
        origin_color = mCharacter.color;
        origin_bg_sp = Resources.Load("Images/Tile/tile_icon_1", typeof(Sprite)) as Sprite;
        not_match_sp = Resources.Load("Images/View/IdiomFillGameView/not_match_bg", typeof(Sprite)) as Sprite;
    }
    public bool IsMoved { get => isMoved; set => isMoved = value; }
    /// <summary>
    /// This is the placed but unchecked look: the mismatch background with the original text color.
    /// NotMatch uses the same background with red text.
    /// </summary>
    public void ColorChange()
    {
        mForeBg.sprite = not_match_sp;
        mCharacter.color = origin_color;
    }

    private void NotMatchColor()
    {
        mForeBg.sprite = not_match_sp;
        mCharacter.color = Color.red;
    }

    public void ColorToOrigin()
    {
        mForeBg.sprite = origin_bg_sp;
        mCharacter.color = origin_color;
    }

    public void MatchSuccess()
    {
        TileDisappear();
    }

    public void NotMatch()
    {
        NotMatchColor();
    }
    #endregion

    private void TileDisappear()
    {
        // The foreground is hidden at once. The whole tile then scales to zero over 0.2 s and is
        // deactivated, not destroyed.
        mForeBg.gameObject.SetActive(false);
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void PlayCoinAni()
    {
        Singleton<RiddleGameViewController>.Instance.ShowStarAni(transform.position);
        Singleton<RiddleGameViewController>.Instance.AddStar();
    }

    private void Update()
    {
        
    }

    #region 匹配逻辑
    public void OnTileClick()
    {
        if (IsMoved)
        {
            // 如果已经移动 
            IsMoved = false;
            // 取消移动
            mForeBg.transform.DOKill();
            // 解除链接
            Singleton<RiddleGameViewController>.Instance.Unlink(transform);
            // 选框移动到选定的方块
            Singleton<RiddleGameViewController>.Instance.FrameMoveToSelectedTile();
            // 方块回到原位 回调：字母背景颜色返回原始颜色
            MoveBack(() =>
            {
                Singleton<RiddleGameViewController>.Instance.AvaTileReturnToOriginColor();
                Singleton<RiddleGameViewController>.Instance.RefreshPuzzle();
            });
            // The tile's colors reset immediately, while the controller's color reset and puzzle
            // refresh wait for the 0.2 s return tween to finish.
            ColorToOrigin();
        }
        else
        {
            // Placing is refused when the controller says the selected slot cannot take a link,
            // and IsMoved then stays false.
            if (!Singleton<RiddleGameViewController>.Instance.IsSelectedTileCanLink()) return;
            IsMoved = true;
            // 取消之前的动画
            mForeBg.transform.DOKill();
            // The match check runs only after the 0.2 s move ends, while linking and advancing the
            // frame happen right away.
            MoveToSelectedTile(() => { Singleton<RiddleGameViewController>.Instance.CheckTileMatch(); });
            Singleton<RiddleGameViewController>.Instance.Link(transform);
            Singleton<RiddleGameViewController>.Instance.FrameMoveToNextTile();
            ColorChange();
        }
    }

    // 移动到选定块的位置
    public void MoveToSelectedTile(System.Action OnCompleted = null)
    {
        Vector3 targetPos = Singleton<RiddleGameViewController>.Instance.GetSelectedTilePos();
        // DOMove targets a world position, while MoveBack tweens to local zero, so the
        // foreground's resting place is its parent's origin.
        mForeBg.transform.DOMove(targetPos, 0.2f).OnComplete(() =>
        {
            if (OnCompleted != null)
                OnCompleted();
        });
    }
    // 移动回自己的位置
    public void MoveBack(System.Action OnCompleted = null)
    {
        mForeBg.transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(() =>
        {
            if (OnCompleted != null)
                OnCompleted();
        });
    }

    public void CleanPuzzleTile()
    {
        // A placed tile first returns its foreground, then shrinks and is destroyed. An unplaced
        // tile shrinks and is destroyed straight away.
        if (IsMoved)
        {
            MoveBack(() =>
            {
                transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
                {
                    transform.DOKill();
                    Destroy(gameObject);
                });
            });
        }
        else
        {
            transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
            {
                transform.DOKill();
                Destroy(gameObject);
            });
        }
    }

    public void DestroyTile()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Only tweens on the tile's own transform are killed here; tweens on the foreground are
        // not.
        transform.DOKill();
    }
    #endregion
}
