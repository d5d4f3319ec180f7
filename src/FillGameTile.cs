/*
 * Represents one slot on the idiom board. It drops into place at level start, passes clicks to
 * IdiomFillGameViewController so the selection frame moves to it, and changes its look when filled
 * or when its idiom matches. RememberPos must run before TileDrop: it records the resting Y and
 * then lifts the tile 2000 units. canTouchTile turns true only when the drop completes.
 * OriginLocalPosX, read in Start, anchors both TileShake and GetTilePosX.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FillGameTile : MonoBehaviour
{
    [SerializeField]
    private Image mTileImage;
    
    [SerializeField]
    private Image mFillImage;
    
    // 记住本方块原本的坐标值
    private float OriginLocalPosY;
    private float OriginLocalPosX;
    
    // 成语匹配成功之后才能点击
    private bool canTouchTile;

    // Start is called before the first frame update
    void Start(){
        canTouchTile = false;
        OriginLocalPosX = transform.localPosition.x;
    }
    
    public bool CanTouchTile()
    {
        return canTouchTile;
    }

    /// <summary>
    /// 设置方块为需要填充的
    /// </summary>
    public void SetTileAsFillArea(){
        // Looks the FillImage child up by name on each call; DisableFillArea hides it the same
        // way.
        transform.Find("FillImage").gameObject.SetActive(true);
    }
    /// <summary>
    /// 禁用方块的填充属性
    /// </summary>
    public void DisableFillArea(){
        transform.Find("FillImage").gameObject.SetActive(false);
    }
    /// <summary>
    /// 填充字与已经填过的字匹配时，会将可填充图原来的位置关闭
    /// </summary>
    public void FindMatch(){
        mFillImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 当四字全部填满并且匹配成功时，方块改变外观
    /// </summary>
    public void MatchSuccess(){
        // Swaps in the match background and shows MatchText in place of CharacterText. Nothing in
        // this class switches them back.
        Sprite m_sprite = Resources.Load("Images/View/IdiomFillGameView/match_bg",typeof(Sprite)) as Sprite;
        mTileImage.sprite = m_sprite;
        transform.Find("TileImage/CharacterText").gameObject.SetActive(false);
        transform.Find("TileImage/MatchText").gameObject.SetActive(true);
    }
    
    /// <summary>
    /// 播放星星获取动画
    /// </summary>
    public void ShowCoinAni(int times = 0)
    {
        // Plays the star effect at this tile's world position, then forwards times to AddStar. The
        // default of 0 is passed on unchanged.
        IdiomFillGameViewController.Instance.ShowStarAni(transform.position);
        IdiomFillGameViewController.Instance.AddStar(times);
    }
    
    
    
    
    /// <summary>
    /// 初始化方块，如果不能提前原位置，会使判定大方块位置的逻辑变得复杂
    /// </summary>
    public void RememberPos(){
        OriginLocalPosY = transform.localPosition.y;
        transform.localPosition = transform.localPosition + new Vector3(0, 2000);
    }

    // 滚轮滚动速度特别快的情况下，可能会出现丢方块的现象，下落动画添加结束回调可能无法解决问题
    public void TileDrop(System.Action OnDropCompleted = null){
        // On completion, canTouchTile is set before the optional callback runs. A tween killed by
        // OnDestroy never completes, so the flag then stays false.
        transform.DOLocalMoveY(OriginLocalPosY, 0.4f).SetEase(Ease.OutCubic).OnComplete(() => {
            canTouchTile = true;
            if (OnDropCompleted != null)
            {
                OnDropCompleted();
            }
        });
    }

    public void TileScaleAni(int index)
    {
        StartCoroutine(WaitAndDoScaleAni(index));
    }

    public IEnumerator WaitAndDoScaleAni(int index)
    {
        // Staggers tiles by index; for example, index 3 waits 3 × 0.13 = 0.39 s. The tile then
        // scales to 1.2 over 0.1 s and back to 1 over 0.08 s. Unity stops the coroutine if the
        // object is deactivated first.
        yield return new WaitForSeconds(index * 0.13f);
        transform.DOScale(Vector3.one * 1.2f, 0.1f).OnComplete(() => { transform.DOScale(Vector3.one, 0.08f); });
    }

    /// <summary>
    /// 滑倒不相邻的地方震动
    /// </summary>
    public void TileShake(){
        // 顺序：贴纸左移一点 -> 贴纸右移一点 -> 贴纸央视性向左移动 -> 贴纸最终归位
        Sequence sequence = DOTween.Sequence();
        // Same offset pattern as the available tile's shake (+15, −30, +22.5, −15, 0), but it
        // moves this whole transform around OriginLocalPosX.
        sequence.Append(transform.DOLocalMoveX(OriginLocalPosX + 15, 0.06f));
        sequence.Append(transform.DOLocalMoveX(OriginLocalPosX - 30, 0.12f));
        sequence.Append(transform.DOLocalMoveX(OriginLocalPosX + 22.5f, 0.09f));
        sequence.Append(transform.DOLocalMoveX(OriginLocalPosX - 15, 0.06f));
        sequence.Append(transform.DOLocalMoveX(OriginLocalPosX, 0.03f));
    }
    
    public void SetTileActive(bool act){
        gameObject.SetActive(act);
    }

    public float GetTilePosX(){
        // Uses the stored resting position rather than the current one, which may be mid-drop or
        // mid-shake. It converts that position through the parent into world space, with local Z
        // at 0, and returns X.
        return transform.parent.TransformPoint(new Vector3(OriginLocalPosX,OriginLocalPosY)).x;
    }
    
    void Update()
    {
    }

    private void OnDestroy() {
        transform.DOKill();
    }

    /// <summary>
    /// 点击填充区
    /// </summary>
    public void OnTileClick(){
        IdiomFillGameViewController.Instance.FrameMoveToSelectedFillTile(transform);
    }
}
