/*
 * Drives one selectable character tile in the idiom fill game. A click either sends the tile's
 * image to the currently selected fill slot, or, if it is already there, pulls it back and tells
 * IdiomFillGameViewController to disconnect it. The tile object itself stays in place; its child
 * image AvailableTileImage is what moves, scales and shakes. isMoved records where that image is,
 * and isMatched locks the tile once MatchSuccess runs. Hover scaling, clicks and appearance
 * changes all check these two flags. Start must run before TileShake, because the shake offsets
 * and the original sprite and colour are captured there.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AvailableTileObj : MonoBehaviour
{
    [SerializeField]
    private Image BgImage;

    [SerializeField]
    private Image AvailableTileImage;

    private char character;

    // 标记是否已被选中
    private bool isMoved;

    // 标记该方块是否已经匹配过
    private bool isMatched;

    /// <summary>
    /// Sprite that SetTileToOriginParams restores. It is loaded from Resources in InitOriginParams
    /// and is null if nothing is found at that path.
    /// </summary>
    private Sprite OriginSprite;

    /// <summary>
    /// Text colour for the CharacterText child in both the selected and the reset look. The values
    /// 79/255, 52/255 and 52/255 work out to roughly (0.31, 0.20, 0.20).
    /// </summary>
    private Color OriginTextColor;

    // 贴纸的X坐标，震动动画改变世界坐标会导致tween混乱
    private float TileImageLocalPosX;

    // Start is called before the first frame update
    void Start()
    {
        isMoved = false;
        isMatched = false;
        // Read before any tween has moved the image, so this is its resting local X.
        TileImageLocalPosX = AvailableTileImage.transform.localPosition.x;
        
        InitOriginParams();
    }

    /// <summary>
    /// 初始化一些默认参数
    /// </summary>
    private void InitOriginParams()
    {
        OriginSprite = Resources.Load("Images/tile/tile_icon_1", typeof(Sprite)) as Sprite;
        OriginTextColor = new Color(79.0f / 255, 52.0f / 255, 52.0f / 255);
    }

    /// <summary>
    /// 进行下一个方块匹配时，本方块就会消失
    /// </summary>
    public void MatchSuccess(){
        TileDisappear();
        isMatched = true;
    }

    /// <summary>
    /// 可用方块消失动画
    /// </summary>
    private void TileDisappear(){
        // Shrinks the whole tile to scale 0 over 0.2 s and deactivates it only when the tween
        // completes. The object is hidden, not destroyed.
        transform.DOScale(0,0.2f).OnComplete(() => { gameObject.SetActive(false); });
    }
    
    /// <summary>
    /// 滑倒不相邻的地方，方块图片立即掉落到该点
    /// </summary>
    public void TileMoveToOrigin(){
        // Clearing the flag first lets OnEnterTile and OnExitTile react to this tile again. The
        // image then tweens back to this tile's own world position and to scale 1, both over 0.15
        // s.
        isMoved = false;
        AvailableTileImage.gameObject.SetActive(true);
        AvailableTileImage.transform.DOMove(transform.position,0.15f);
        AvailableTileImage.transform.DOScale(Vector3.one,0.15f); 
    }

    /// <summary>
    /// 匹配失败，方块变为红色
    /// </summary>
    public void MatchFailed(){
        Sprite m_sprite = Resources.Load("Images/View/IdiomFillGameView/not_match_bg", typeof(Sprite)) as Sprite;
        AvailableTileImage.sprite = m_sprite;
        // Depends on a child named CharacterText under the image; the text turns red while the
        // sprite is swapped.
        AvailableTileImage.transform.Find("CharacterText").GetComponent<TextMeshProUGUI>().color = Color.red;
    }

    /// <summary>
    /// 改变方块外观为选中状态
    /// </summary>
    public void ChangeTileColor(){
        // Uses the same sprite as MatchFailed but keeps the original text colour, so the selected
        // and failed looks differ only in text colour.
        Sprite m_sprite = Resources.Load("Images/View/IdiomFillGameView/not_match_bg", typeof(Sprite)) as Sprite;
        AvailableTileImage.sprite = m_sprite;
        AvailableTileImage.transform.Find("CharacterText").GetComponent<TextMeshProUGUI>().color = OriginTextColor;
    }

    /// <summary>
    /// 改变方块外观为初始状态
    /// </summary>
    public void SetTileToOriginParams(){
        // Restores the sprite and text colour captured at start, undoing both ChangeTileColor and
        // MatchFailed.
        AvailableTileImage.sprite = OriginSprite;
        AvailableTileImage.transform.Find("CharacterText").GetComponent<TextMeshProUGUI>().color = OriginTextColor;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool IsMoved()
    {
        return isMoved;
    }

    public bool IsMatched()
    {
        return isMatched;
    }

    /// <summary>
    /// 选中方块
    /// </summary>
    public void OnTileClick()
    {
        // 如果正在生成游戏时那么不响应点击事件
        if (!IdiomFillGameViewController.Instance.CanTapTile()) return;
        
        // 如果已经匹配过，那么无法再使用
        if (isMatched) return;
        
        // 如果已被选中
        if (isMoved)
        {
            // 可用方块的本体回到原位
            TileMoveToOrigin();
            // 在填充区域中的方块幻影要回到上一个连接点
            IdiomFillGameViewController.Instance.FrameMoveToLastLinkedTile(
                IdiomFillGameViewController.Instance.DisconnectSelectedTileWithAvailableTile(transform));
            // 改变可用方块外观为初始状态
            SetTileToOriginParams();
        }
        // 如果未被选中
        else
        {
            // 改变方块外观
            ChangeTileColor();
            // 选中方块抖动
            IdiomFillGameViewController.Instance.IdiomTilesShake();
            // 重置方块缩放
            transform.localScale = Vector3.one;
            // 连接本体和二者
            if (!IdiomFillGameViewController.Instance.ConnectSelectedTileWithAvailableTile(transform)) return;
            // 本体贴纸移动到选中的目标方块
            TileMoveToSelectedTile();

            // 如果是成语填字游戏中，就检查是否全部填满，全部填满就验证正确性
            if (!IdiomFillGameViewController.Instance.CheckIdiomTile())
            {
                // Reached only when CheckIdiomTile returns false; a true result skips moving the
                // frame to the next empty slot. If ConnectSelectedTileWithAvailableTile returned
                // false above, the method has already returned after recolouring and shaking, so
                // the image never moved and isMoved is still false.
                IdiomFillGameViewController.Instance.FrameMoveToNextFillTile();
            }
        }
    }

    /// <summary>
    /// Scales the image to 108 divided by this tile's rect width. For example, a tile 90 wide gets
    /// scale 108 / 90 = 1.2. isMoved is set at once, before the 0.15 s tweens finish.
    /// TileImageLocalPosX is updated only on completion, so later shakes are centred on the image's
    /// new resting spot.
    /// </summary>
    private void TileMoveToSelectedTile()
    {
        Vector3 endPos = IdiomFillGameViewController.Instance.GetSelectedTilePos();
        float localScale = 108 / transform.GetComponent<RectTransform>().rect.width;
        AvailableTileImage.transform.DOScale(Vector3.one * localScale, 0.15f);
        AvailableTileImage.transform.DOMove(endPos, 0.15f).OnComplete(()=>{TileImageLocalPosX = AvailableTileImage.transform.localPosition.x;});
        isMoved = true;
    }
    
    public void OnEnterTile(){
        // 如果已选中或者已匹配，就不可以再放大了
        if (isMoved) return;
        if (isMatched) return;
        // Grows the whole tile to 1.1 over 0.2 s. OnTileClick resets the scale to 1 when
        // selecting, because a hovered tile may still be enlarged.
        transform.DOScale(Vector3.one * 1.1f, 0.2f);
    }
    
    public void OnExitTile(){
        // 如果已选中或者已匹配，就不要执行复原动画
        if (isMoved) return;
        if (isMatched) return;
        // Returns the tile to scale 1. Moved or matched tiles are skipped, so their scale is left
        // to the click and disappear paths.
        transform.DOScale(Vector3.one, 0.2f);
    }

    /// <summary>
    /// The image is sent to fixed offsets from TileImageLocalPosX: +15, −30, +22.5, −15, then back
    /// to 0. The steps take 0.06 + 0.12 + 0.09 + 0.06 + 0.03 = 0.36 s in total. Either callback may
    /// be null and is then skipped.
    /// </summary>
    public void TileShake(System.Action OnShakeStart=null,System.Action OnShakeComplete=null){
        // 顺序：贴纸左移一点 -> 贴纸右移一点 -> 贴纸央视性向左移动 -> 贴纸最终归位
        Sequence sequence = DOTween.Sequence();
        sequence.Append(AvailableTileImage.transform.DOLocalMoveX(TileImageLocalPosX + 15, 0.06f));
        sequence.Append(AvailableTileImage.transform.DOLocalMoveX(TileImageLocalPosX - 30, 0.12f));
        sequence.Append(AvailableTileImage.transform.DOLocalMoveX(TileImageLocalPosX + 22.5f, 0.09f));
        sequence.Append(AvailableTileImage.transform.DOLocalMoveX(TileImageLocalPosX - 15, 0.06f));
        sequence.Append(AvailableTileImage.transform.DOLocalMoveX(TileImageLocalPosX, 0.03f));
        sequence.OnStart(() => {
            if(OnShakeStart!=null)
                OnShakeStart();
        });
        sequence.OnComplete(() => {
            if(OnShakeComplete!=null)
                OnShakeComplete();
        });
    }

    private void OnDestroy() {
        // Kills tweens targeting this transform, so the OnComplete in TileDisappear does not run
        // after destruction.
        transform.DOKill();
    }
}
