/*
 * Drives one letter tile of the combination game by recolouring its mask, animating itself with
 * DOTween and passing pointer input to the shared CombinationGameViewController. InitOriginPos
 * records the tile's resting local y and lifts the tile by Screen.height. TileDrop later tweens it
 * back to that y, and IsTileInPosition is set only then. The controller calls back into
 * SetMaskMode, ShowNotMatch and MaskToOrigin to show how the tile stands in the current selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class CombinationGameTile : MonoBehaviour
{
    [SerializeField]
    private Image mTileMask;

    [SerializeField]
    private TextMeshProUGUI mCharacterText;

    private Color origin_mask_color;
    private Color not_match_mask_color;
    private Color origin_text_color;

    private float origin_local_y;

    private bool isTileInPosition;
    public bool IsTileInPosition { get { return isTileInPosition; } }

    // Start is called before the first frame update
    void Start()
    {
        InitTileParams();
        HideMask();
    }

    /// <summary>
    /// The mask colour is assigned before it is cached, so MaskToOrigin restores this value rather
    /// than the editor's colour. Channels are written as 0–255 values divided by 255 because Color
    /// takes 0–1.
    /// </summary>
    private void InitTileParams() {
        mTileMask.color = new Color(1, 204f/255, 25f/255);
        origin_mask_color = mTileMask.color;
        not_match_mask_color = new Color(245f/255, 98f/255, 40f/255);

        origin_text_color = mCharacterText.color;
        isTileInPosition = false;
    }

    /// <summary>
    /// Must run before TileDrop or ShakeTile, which both tween to origin_local_y; otherwise that
    /// field stays 0. Example: a tile at local y -120 on a 1920-pixel-high screen moves to 1800,
    /// and TileDrop later brings it back to -120.
    /// </summary>
    public void InitOriginPos() {
        //记录原始y轴高度
        origin_local_y = transform.localPosition.y;

        //移动到屏幕上方
        transform.localPosition += new Vector3(0, Screen.height);
    }

    public void HideMask() {
        mTileMask.gameObject.SetActive(false);
    }

    public void ShowMask() {
        mTileMask.gameObject.SetActive(true);
    }

    /// <summary>
    /// The mask is always shown first, then its sprite is swapped by mode. Up and Down share one
    /// sprite, and so do Left and Right. Any other mode keeps the current sprite.
    /// </summary>
    public void SetMaskMode(BrameTo.MaskShowMode mode) {
        ShowMask();
        if (mode == BrameTo.MaskShowMode.TapOne) {
            Sprite maskSprite = Resources.Load ("Images/tile/select_one", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }else if (mode == BrameTo.MaskShowMode.OriginToUp) {
            Sprite maskSprite = Resources.Load ("Images/tile/top", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }else if (mode == BrameTo.MaskShowMode.OriginToDown) {
            Sprite maskSprite = Resources.Load ("Images/tile/bottom", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }else if (mode == BrameTo.MaskShowMode.OriginToLeft) {
            Sprite maskSprite = Resources.Load ("Images/tile/left", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }else if (mode == BrameTo.MaskShowMode.OriginToRight) {
            Sprite maskSprite = Resources.Load ("Images/tile/right", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }else if (mode == BrameTo.MaskShowMode.Up || mode == BrameTo.MaskShowMode.Down) {
            Sprite maskSprite = Resources.Load ("Images/tile/top_bottom", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }else if (mode == BrameTo.MaskShowMode.Left || mode == BrameTo.MaskShowMode.Right) {
            Sprite maskSprite = Resources.Load ("Images/tile/left_right", typeof(Sprite)) as Sprite;
            mTileMask.sprite = maskSprite;
        }
    }

    /// <summary>
    /// Only recolours the mask and text; the mask stays hidden unless SetMaskMode has shown it.
    /// MaskToOrigin undoes both colours.
    /// </summary>
    public void ShowNotMatch() {
        mTileMask.color = not_match_mask_color;
        mCharacterText.color = Color.white;
    }

    private void ShakeTile() {
        // Bounces 20 units above the recorded rest height and back, 0.1 s each way. It is measured
        // from origin_local_y, not from the current y.
        transform.DOLocalMoveY(origin_local_y + 20, 0.1f).OnComplete(() => {
            transform.DOLocalMoveY(origin_local_y, 0.1f);
        });
    }

    public void MaskToOrigin() {
        mTileMask.color = origin_mask_color;
        mCharacterText.color = origin_text_color;
    }

    public void TileMove(Vector3 localPos) {
        transform.DOLocalMove(localPos, 0.2f);
    }

    public void TileDrop(float delay = 0) {
        StartCoroutine(WaitAndDrop(delay));
    }

    IEnumerator WaitAndDrop(float delay = 0) {
        yield return new WaitForSeconds(delay);

        // IsTileInPosition turns true only when this 0.4 s fall completes, so it stays false
        // through the delay and the flight.
        transform.DOLocalMoveY(origin_local_y, 0.4f).OnComplete(() => {
            isTileInPosition = true;
        });
    }

    public void ShowStarAni() {
        Singleton<CombinationGameViewController>.Instance.ShowStarAni(transform.position);
        Singleton<CombinationGameViewController>.Instance.AddStar(0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DestroyTile() {
        // Shrinks to zero over 0.15 s before Destroy; OnDestroy then kills any tweens still on the
        // transform.
        transform.DOScale(Vector3.zero, 0.15f).OnComplete(() => {
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// The hint is hidden before the tile is added. Masks are refreshed last so they reflect the
    /// new selection.
    /// </summary>
    public void OnPointerDown() {
        Singleton<CombinationGameViewController>.Instance.HideHintTile();
        Singleton<CombinationGameViewController>.Instance.AddSelectedTile(transform);
        Singleton<CombinationGameViewController>.Instance.RefreshAllTilesMask();
    }

    /// <summary>
    /// Releasing the pointer asks the controller to check the selected tiles for a match.
    /// </summary>
    public void OnPointerUp() {
        Singleton<CombinationGameViewController>.Instance.CheckIsMatch();
    }

    public void OnPointerDrag() {
        // Masks are refreshed after the drag changes the selection, in the same order as on press.
        Singleton<CombinationGameViewController>.Instance.AddAndRemoveTileByDrag();
        Singleton<CombinationGameViewController>.Instance.RefreshAllTilesMask();
    }

    void OnDestroy() {
        // Passing false kills the tweens without jumping them to their end, so their OnComplete
        // actions (the delayed Destroy or the IsTileInPosition flag) do not run.
        transform.DOKill(false);
    }
}
