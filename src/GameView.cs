/*
 * Drives the main idiom-tile game screen. It finds its UI parts under fixed child paths and leaves
 * tile building and game rules to the GameViewController and LevelController singletons, then
 * redraws from what they report. An unbounded horizontal list shows one translation per item, and
 * the item snapped to the centre decides which idiom the four stack tiles, the hint and the seek
 * tool act on. The controller calls back into this view through delegates assigned in
 * InitControllerAction. Pointer-up, snap changes and button clicks feed input back to the
 * controller. Stack references are looked up in Awake, and everything else is wired in Start in a
 * fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BrameTo;
using SuperScrollView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameView : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector. Each click plays the click sound first. Hint and seek clicks are
    /// ignored once the level is finished; pause and find clicks are not.
    /// </summary>
    [SerializeField] private Button mPauseButton;
    [SerializeField] private Button mHintButton;
    [SerializeField] private Button mSeekButton;
    [SerializeField] private Button mFindButton;
    // tile on bag image
    private Transform mTilesParent;

    //mainGame
    // idiom tool tile image
    private TextMeshProUGUI mStackTileText1;
    /// <summary>
    /// RefreshStackTiles fills these from the first four strings the controller returns for the
    /// centred item.
    /// </summary>
    private TextMeshProUGUI mStackTileText2;
    private TextMeshProUGUI mStackTileText3;
    private TextMeshProUGUI mStackTileText4;
    // current game world
    private TextMeshProUGUI mCurrentLevelText;
    // uiWidget
    private TextMeshProUGUI mCoinCountText;
    private TextMeshProUGUI mStarCountText;
    private TextMeshProUGUI mProgressStarRewardTimesText;
    // image
    private Image mProgressImageL;
    private Image mProgressImageR;
    private Image mStarImage;
    // idiomTool
    List<string> characters;
    private List<Image> TranslationImages;
    // listView
    public LoopListView2 mLoopListView;
    // tools
    private Transform mStackTiles;
    /// <summary>
    /// Stored in order Tile1 to Tile4. RefreshStackActive relies on this order to show the first N
    /// tiles and hide the rest.
    /// </summary>
    private List<Image> mStackTilesImages;

    /// <summary>
    /// Character count last applied to the stack tiles. It starts at 0, matching every tile being
    /// hidden in InitStackText, and RefreshStackActive animates only when the controller's count
    /// differs from it.
    /// </summary>
    private int characterCount = 0;
    /// <summary>
    /// Runs before Start, so the tiles parent and stack tile references exist before any Start step
    /// or controller callback redraws them.
    /// </summary>
    private void Awake() {
        mTilesParent = transform.Find("Bg/Content/Tiles");
        InitStackText();
    }
    /// <summary>
    /// InitControllerAction clears the translation action list, so it must run before
    /// InitTranslationListView. The list items register their reveal actions as they are created,
    /// and running these two steps the other way round would wipe those registrations. BuildTiles
    /// then fills the bag and redraws the stack, and tool counts are refreshed last.
    /// </summary>
    private void Start() {
        // start button
        InitButton();
        InitTranslationImage();
        // mainGame
        InitCurrentLevelText();
        // ui widget
        InitCoinCount();
        InitProgress();
        RefreshCurrentLevel();
        InitControllerAction();
        InitTranslationListView();
        InitHandDetector();
        BuildTiles();
        InitBtnCount();
    }
    private void InitButton() {
        // 暂停
        mPauseButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            BrameToUtil.ViewController.ShowPopUpView(ViewName.PAUSE_VIEW);
        });
        // 提示
        mHintButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // 当游戏成功结束时不计入回调
            if (Singleton<GameViewController>.Instance.IsFinishLevel()) {
                return;
            }

            // The hint is applied to the centred item first. If that idiom is already deleted the
            // stack is left alone; otherwise it is redrawn, which pops every stack tile in when
            // the controller reports hint mode.
            Singleton<GameViewController>.Instance.OnHintButton(mLoopListView.CurSnapNearestItemIndex);
            if (Singleton<GameViewController>.Instance.IsIdiomDeleted(mLoopListView.CurSnapNearestItemIndex)) {
                return;
            }
            RefreshStackTiles();
        });
        // 查看
        mSeekButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            // 当游戏成功结束时不计入回调
            if (Singleton<GameViewController>.Instance.IsFinishLevel()) {
                return;
            }
            
            int index = mLoopListView.CurSnapNearestItemIndex;
            Singleton<GameViewController>.Instance.OnSeekButton(index);
            // Shows the seek result for the centred item right away, instead of waiting for the
            // next snap change.
            CheckNeedShowSeekTileAndIdiom();
        });
        // 找个瓷砖
        mFindButton.onClick.AddListener(() => {
            Singleton<SoundController>.Instance.PlayButtonClick();
            Singleton<GameViewController>.Instance.OnFindButton();
        });
    }
    /// <summary>
    /// No values are passed; the controller refreshes each tool's remaining count itself.
    /// </summary>
    public void InitBtnCount() {
        Singleton<GameViewController>.Instance.RefreshHintButtonCount();
        Singleton<GameViewController>.Instance.RefreshSeekBtnCount();
        Singleton<GameViewController>.Instance.RefreshFindBtnCount();
    }
    private void InitCoinCount() {
        mCoinCountText = transform.Find("Bg/Content/TopWidgets/CoinBg/CoinText").GetComponent<TextMeshProUGUI>();
        RefreshCoinCount();
    }
    /// <summary>
    /// Public so coin changes made elsewhere can be redrawn. The controller is read on every call.
    /// </summary>
    public void RefreshCoinCount() {
        mCoinCountText.text = Singleton<GameViewController>.Instance.GetCoinCount().ToString();
    }
    /// <summary>
    /// Both halves start empty. The star icon, star count and reward multiplier transforms are
    /// handed to the controller only after their texts have been filled.
    /// </summary>
    private void InitProgress() {
        mProgressImageL = transform.Find("Bg/Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgL").GetComponent<Image>();
        mProgressImageR = transform.Find("Bg/Content/TopWidgets/ProgressBg/ProgressFrame/ProgressImgR").GetComponent<Image>();
        mProgressImageL.fillAmount = 0;
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
        
        mStarImage = transform.Find("Bg/Content/TopWidgets/ProgressBg/StarIcon").GetComponent<Image>();
        mStarCountText = transform.Find("Bg/Content/TopWidgets/ProgressBg/StarText").GetComponent<TextMeshProUGUI>();
        mProgressStarRewardTimesText = transform.Find("Bg/Content/TopWidgets/ProgressBg/ProgressFrame/StarTimesText").GetComponent<TextMeshProUGUI>();
        InitStarCount();
        InitRewardStarTimes();

        Singleton<GameViewController>.Instance.SetStarObjsTrans(mStarImage.transform, mStarCountText.transform, mProgressStarRewardTimesText.transform);
    }
    /// <summary>
    /// Assigned to the controller's SetProgressBar delegate. The amount is an Image fill value, so
    /// 0 shows an empty bar and 1 a full one.
    /// </summary>
    private void RefreshProgress(float amount) {
        mProgressImageL.fillAmount = amount;
        mProgressImageR.fillAmount = mProgressImageL.fillAmount;
    }
    private void InitStarCount() {
        mStarCountText.text = Singleton<GameViewController>.Instance.GetStarCount().ToString();
    }
    private void InitRewardStarTimes() {
        // Shown with an x prefix, so a multiplier of 3 reads x3.
        mProgressStarRewardTimesText.text = "x" + Singleton<GameViewController>.Instance.GetRewardStarTimes().ToString();
    }

    // mainGame
    private void BuildTiles() {
        // The controller builds the tiles under the bag's Tiles child. The stack is redrawn
        // afterwards so it matches the centred item.
        Singleton<GameViewController>.Instance.BuildTiles(mTilesParent);
        RefreshStackTiles();
    }
    /// <summary>
    /// All four stack tiles start inactive, matching characterCount 0. RefreshStackActive later
    /// reveals them as characters are collected.
    /// </summary>
    private void InitStackText() {
        // idiom tool tile
        mStackTiles = transform.Find("Bg/Content/Translation/IdiomTileStack");
        mStackTilesImages = new List<Image>();
        mStackTilesImages.Add(transform.Find("Bg/Content/Translation/IdiomTileStack/Tile1").GetComponent<Image>());
        mStackTilesImages.Add(transform.Find("Bg/Content/Translation/IdiomTileStack/Tile2").GetComponent<Image>());
        mStackTilesImages.Add(transform.Find("Bg/Content/Translation/IdiomTileStack/Tile3").GetComponent<Image>());
        mStackTilesImages.Add(transform.Find("Bg/Content/Translation/IdiomTileStack/Tile4").GetComponent<Image>());
        foreach (Image mStackTilesImage in mStackTilesImages) {
            mStackTilesImage.gameObject.SetActive(false);
        }
        characters = new List<string>();
        mStackTileText1 = transform.Find("Bg/Content/Translation/IdiomTileStack/Tile1/characterText").GetComponent<TextMeshProUGUI>();
        mStackTileText2 = transform.Find("Bg/Content/Translation/IdiomTileStack/Tile2/characterText").GetComponent<TextMeshProUGUI>();
        mStackTileText3 = transform.Find("Bg/Content/Translation/IdiomTileStack/Tile3/characterText").GetComponent<TextMeshProUGUI>();
        mStackTileText4 = transform.Find("Bg/Content/Translation/IdiomTileStack/Tile4/characterText").GetComponent<TextMeshProUGUI>();
        // update stack tile
        RefreshStackTiles();
    }
    // translation image
    private void InitTranslationImage() {
        TranslationImages = new List<Image>();
    }
    // translation listView
    public void InitTranslationListView() {
        Singleton<GameViewController>.Instance.GetTranslation();
        Singleton<GameViewController>.Instance.ClearSeekList();
        Singleton<GameViewController>.Instance.ClearHintList();
        Singleton<GameViewController>.Instance.ClearShownAniList();
        // A total count of -1 makes SuperScrollView treat the list as unbounded. GetItemByIndex
        // can therefore be asked for any list index and must map it back into the translation
        // range.
        mLoopListView.InitListView(-1, GetItemByIndex);
        mLoopListView.mOnEndDragAction = OnEndDrag;
        mLoopListView.mOnSnapNearestChanged = OnSnapNearestChanged;
    }
    /// <summary>
    /// The controller maps the list index to a translation slot. That slot selects both the
    /// translation text and its idiom, and it is the slot, not the list index, that the Translation
    /// component stores.
    /// </summary>
    private LoopListViewItem2 GetItemByIndex(LoopListView2 listView, int index) {
        // create a listview item
        LoopListViewItem2 item = listView.NewListViewItem("TranslationItem");
        Translation translationItem = item.GetComponent<Translation>();
        // get the translation and idiom by index
        List<string> translation = Singleton<GameViewController>.Instance.GetTranslation();
        int translationCount = translation.Count;
        int itemIndex = Singleton<GameViewController>.Instance.GetItemIndexByListViewIndex(translationCount, index);
        string idiom = Singleton<GameViewController>.Instance.GetIdiomByIndex(itemIndex);
        translationItem.Init(translation[itemIndex], idiom, itemIndex);
        return item;
    }
    /// <summary>
    /// Does nothing while the seek list is empty. Otherwise, if the centred item was sought, its
    /// seek tile is shown. If it was not, the level's tile selection is cleaned and every tile is
    /// redrawn.
    /// </summary>
    private void CheckNeedShowSeekTileAndIdiom() {
        if (!Singleton<GameViewController>.Instance.IsSeekListEmpty()) {
            if (Singleton<GameViewController>.Instance.IsSeekListContains(mLoopListView.CurSnapNearestItemIndex)) {
                Singleton<GameViewController>.Instance.ShowSeekTile(mLoopListView.CurSnapNearestItemIndex);
            } else {
                Singleton<LevelController>.Instance.CleanTileList();
                Singleton<LevelController>.Instance.RefreshAllTiles();
            }
        }
    }
    /// <summary>
    /// Turns hint mode on and redraws the stack only when the controller allows a hint for the
    /// centred item.
    /// </summary>
    private void CheckNeedShowHintTile() {
        if (Singleton<GameViewController>.Instance.CanShowHint(mLoopListView.CurSnapNearestItemIndex)) {
            Singleton<GameViewController>.Instance.SetHint(true);
            RefreshStackTiles();
        }
    }

    /// <summary>
    /// Skipped while tiles are being dragged. Otherwise each call starts its own delayed check, so
    /// quick snap changes queue several checks. Each check reads the centred index when it fires,
    /// not when it was queued. For example, with the default 0.45 s, the seek and hint checks run
    /// for whatever item is centred 0.45 s after the snap.
    /// </summary>
    public void CheckNeedShowToolBtnEffect(float sec = 0.45f) {
        if (Singleton<GameViewController>.Instance.IsDraggingTiles()) {
            return;
        }

        StartCoroutine(WaitAndDo(sec, () => {
            CheckNeedShowSeekTileAndIdiom();
            CheckNeedShowHintTile();
        }));
    }
    /// <summary>
    /// With no action given, it only waits.
    /// </summary>
    private IEnumerator WaitAndDo(float sec, System.Action action = null) {
        yield return new WaitForSeconds(sec);
        action?.Invoke();
    }
    // 滚动的时候调用
    private void OnSnapNearestChanged(LoopListView2 listView, LoopListViewItem2 item)
    {
        // Fires on every change of the nearest item while scrolling; each change queues another
        // delayed check.
        CheckNeedShowToolBtnEffect(0.45f);
    }
    
    // 自动吸选中框（仅0间隔适用）
    private void OnEndDrag() {
        // Picks a snap target from the horizontal velocity and the position of the nearest item's
        // left-top corner. Below 50 it keeps the nearest item. A corner right of zero with
        // positive velocity goes to index - 1, a corner left of zero with negative velocity goes
        // to index + 1, and the other two combinations keep index. A corner at exactly zero
        // follows the sign of the velocity. For example, velocity 120 with the corner at x = 15
        // gives index - 1.
        float velocity = mLoopListView.ScrollRect.velocity.x;
        int index = mLoopListView.CurSnapNearestItemIndex;
        LoopListViewItem2 item = mLoopListView.GetShownItemByItemIndex(index);
        if (item == null)
        {
            mLoopListView.ClearSnapData();
            return;
        }

        if (Mathf.Abs(velocity) < 50)
        {
            mLoopListView.SetSnapTargetItemIndex(index);
            return;
        }
        Vector3 itemPos = mLoopListView.GetItemCornerPosInViewPort(item, ItemCornerEnum.LeftTop);
        if (itemPos.x > 0)
        {
            if (velocity > 0)
            {
                mLoopListView.SetSnapTargetItemIndex(index - 1);
            }
            else
            {
                mLoopListView.SetSnapTargetItemIndex(index);
            }
        }
        else if (itemPos.x < 0)
        {
            if (velocity > 0)
            {
                mLoopListView.SetSnapTargetItemIndex(index);
            }
            else
            {
                mLoopListView.SetSnapTargetItemIndex(index + 1);
            }
        }
        else
        {
            if (velocity > 0)
            {
                mLoopListView.SetSnapTargetItemIndex(index - 1);
            }
            else
            {
                mLoopListView.SetSnapTargetItemIndex(index + 1);
            }
        }
    }
    
    // controller action
    public void InitControllerAction() {

        // Plain assignment of these delegates replaces any handlers set by an earlier GameView.
        // From then on, deletions, tile touches, level finish and progress updates arrive at this
        // instance.
        Singleton<GameViewController>.Instance.ClearTranslationActionList();
        Singleton<GameViewController>.Instance.ResetStarCount();
        Singleton<GameViewController>.Instance.ResetStarRewardTimes();
        Singleton<GameViewController>.Instance.OnViewIdiomDelete = OnTileDelete;
        Singleton<GameViewController>.Instance.OnViewTouchTile = OnTouchTile;
        Singleton<GameViewController>.Instance.OnViewFinishLevel = OnLevelFinish;
        Singleton<GameViewController>.Instance.SetProgressBar = RefreshProgress;
    }
    private void OnTileDelete(int deleteTileindex) {
        StartCoroutine(RefreshScrollViewShowItem(0.9f, deleteTileindex));
    }

    // 成语列表 -> 中央 -> 播放动画 -> 等待 -> 回到原来的位置

    /// <summary>
    /// 协程回调方法
    /// </summary>
    /// <param name="sec">延迟时间</param>
    /// <param name="deleteTileIndex">删除的tileIndex</param>
    /// <returns></returns>
    IEnumerator RefreshScrollViewShowItem(float sec, int deleteTileIndex) {
        // Adds the offset between the current list index and its slot to the deleted slot, so the
        // list moves to the copy of the deleted idiom nearest the current position. For example,
        // if 5 translations put list index 12 on slot 2, the offset is 10, and deleting slot 4
        // targets 14.
        int translationCount = Singleton<GameViewController>.Instance.GetTranslation().Count;
        int curMaxViewIndex = Singleton<GameViewController>.Instance.GetItemIndexByListViewIndex(translationCount,
            mLoopListView.CurSnapNearestItemIndex);
        int offsetMaxViewIndex = mLoopListView.CurSnapNearestItemIndex - curMaxViewIndex;
        int deleteIndexNearCurIndex = deleteTileIndex + offsetMaxViewIndex;
        if (mLoopListView.CurSnapNearestItemIndex != deleteIndexNearCurIndex) {
            ScrollViewJumpTo(deleteIndexNearCurIndex);
        }
        // Polls every 0.15 s. The animation only starts once the snap has reached the target.
        while (mLoopListView.CurSnapNearestItemIndex != deleteIndexNearCurIndex) {
            yield return new WaitForSeconds(0.15f);
        }
        // 如果当前已经在延迟吸附的位置
        Singleton<GameViewController>.Instance.ShowItemAni(deleteTileIndex);
        int index =
            Singleton<GameViewController>.Instance.GetScrollViewIdiomIndex(deleteIndexNearCurIndex,
                mLoopListView.CurSnapNearestItemIndex);
        // After the item's animation is started, waits sec (0.9 s when called from OnTileDelete)
        // before jumping to the index the controller returned.
        yield return new WaitForSeconds(sec);
        ScrollViewJumpTo(index);
    }
    /// <summary>
    /// 跳转滚动栏到index 的位置
    /// </summary>
    /// <param name="index"></param>
    private void ScrollViewJumpTo(int index) {
        float deleteTransitionTime = 10000f;
        mLoopListView.SetSnapTargetItemIndex(index, deleteTransitionTime);
    }

    public void RefreshTranslationScrollView() {
        int translationCount = Singleton<GameViewController>.Instance.GetTranslation().Count;
        // Jumps two full rounds of translations forward; with 5 translations, index 3 becomes 13.
        ScrollViewJumpTo(mLoopListView.CurSnapNearestItemIndex + translationCount * 2);
    }

    private void OnTouchTile() {
        // The stack text is updated before the number of visible tiles is adjusted.
        RefreshStackTiles();
        RefreshStackActive();
    }
    
    private void OnLevelFinish() {
        StartCoroutine(WaitAndShowFinishView(1f));
    }
    private IEnumerator WaitAndShowFinishView(float sec) {
        int tileCount = Singleton<GameViewController>.Instance.GetPuzzleTileCount();
        // The delay grows with the puzzle's tile count: sec plus half a second for each tile and
        // one more. With sec 1 and 6 tiles, 1 + 7 × 0.5 = 4.5 s pass before the finish view opens
        // and this view closes.
        yield return new WaitForSeconds(sec + (tileCount + 1) * 0.5f);
        BrameToUtil.ViewController.ShowNormalView(ViewName.FINISH_LEVEL_VIEW);
        BrameToUtil.ViewController.CloseView(ViewName.GAME_VIEW);
    }

    private void InitCurrentLevelText() {
        mCurrentLevelText = transform.Find("Bg/Content/TopWidgets/LevelText").GetComponent<TextMeshProUGUI>();
    }
    /// <summary>
    /// Public so a level change can redraw the label. The level number is placed between fixed
    /// prefix and suffix characters.
    /// </summary>
    public void RefreshCurrentLevel(){
        int currentLevel = Singleton<GameViewController>.Instance.GetCurrentLevel();
        System.Text.StringBuilder content = new System.Text.StringBuilder();
        content.Append("第").Append(currentLevel).Append("关");
        mCurrentLevelText.text = content.ToString();
    }
    public void RefreshStackTiles() {
        // Expects at least four strings, one per stack tile. In hint mode every stack tile is
        // first shown with the pop animation, and only then are the texts set.
        characters = Singleton<GameViewController>.Instance.GetStackText(mLoopListView.CurSnapNearestItemIndex);
        if (Singleton<GameViewController>.Instance.IsOnHint()) {
            foreach (Image imageTile in mStackTilesImages) {
                ShowTileAni(imageTile);
            }
        }
        mStackTileText1.text = characters[0];
        mStackTileText2.text = characters[1];
        mStackTileText3.text = characters[2];
        mStackTileText4.text = characters[3];
    }
    /// <summary>
    /// 每次游戏选中的中央成语更新时，刷新成语瓷砖
    /// </summary>
    private void RefreshStackActive() {
        // Animates only when the controller's count changes, then records the new count. Counts 1
        // to 3 hide the tiles past the count and show the first ones, 4 shows all, and larger
        // counts only update the cache. For example, going from 2 to 3 hides Tile4 and shows Tile1
        // to Tile3, and the two tiles already visible stay at full size. An unchanged count of 0
        // still hides everything, which has no effect on tiles that are already inactive.
        if (characterCount != Singleton<GameViewController>.Instance.GetCharacterCount()) {
            characterCount = Singleton<GameViewController>.Instance.GetCharacterCount();
            if (characterCount == 0) {
                foreach (Image imageTile in mStackTilesImages) {
                    HideTileAni(imageTile);
                }
            } else {
                if (characterCount == 1) {
                    for (int j = 1; j < mStackTilesImages.Count; j++) {
                        HideTileAni(mStackTilesImages[j]);
                    }
                    ShowTileAni(mStackTilesImages[0]);
                    return;
                }

                if (characterCount == 2) {
                    for (int j = 2; j < mStackTilesImages.Count; j++) {
                        HideTileAni(mStackTilesImages[j]);
                    }
                    ShowTileAni(mStackTilesImages[0]);
                    ShowTileAni(mStackTilesImages[1]);
                    return;
                }

                if (characterCount == 3) {
                    HideTileAni(mStackTilesImages[3]);
                    for (int j = 0; j < 3; j++) {
                        ShowTileAni(mStackTilesImages[j]);
                    }

                    return;
                }
                if (characterCount == 4) {
                    foreach (Image imageTile in mStackTilesImages) {
                        ShowTileAni(imageTile);
                    }
                }
            }
        } else {
            if (characterCount == 0) {
                foreach (Image imageTile in mStackTilesImages) {
                    HideTileAni(imageTile);
                }
            }
        }
    }
    private void ShowTileAni(Image image) {
        Transform trans = image.transform;
        // This is guarded on activeSelf so an already visible tile does not replay its pop-in. A
        // hide still shrinking the tile is stopped, so it cannot deactivate the tile after this
        // show, and the tile grows back from where it is.
        trans.DOKill();
        if (!trans.gameObject.activeSelf) {
            trans.gameObject.SetActive(true);
            trans.localScale = Vector3.zero;
        }
        trans.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutBack);
    }
    private void HideTileAni(Image image) {
        Transform trans = image.transform;
        // Only active tiles shrink. On completion the tile is deactivated and its scale reset to
        // one, so a zero-scale start happens only when ShowTileAni reactivates the tile.
        if (trans.gameObject.activeSelf) {
            trans.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InOutBack).OnComplete(() => {
                trans.gameObject.SetActive(false);
                trans.localScale = Vector3.one;
            });
        }
    }
    private void InitHandDetector() {
        // A pointer release anywhere on this view's object is treated as the end of a tile drag.
        ClickEventListener.Get(this.gameObject).SetPointerUpHandler(PointerUp);
    }
    private void PointerUp(GameObject obj) {
        // 当游戏成功结束时不计入回调
        if (Singleton<GameViewController>.Instance.IsFinishLevel()) {
            return;
        }
        // The level checks the selected tiles before the selection is cleaned, and mask mode is
        // refreshed after that. The stack is then redrawn, through the controller's touch callback
        // and again by a direct call, and the tool check is scheduled 0.45 s later.
        Singleton<GameViewController>.Instance.SetDragTiles(false);
        Debug.Log("tapUp");
        Singleton<LevelController>.Instance.CheckTileList();
        Singleton<LevelController>.Instance.CleanTileList();
        Singleton<LevelController>.Instance.RefreshTilesMaskMode();
        Singleton<GameViewController>.Instance.OnViewTouchTile.Invoke();
        OnTouchTile();
        CheckNeedShowToolBtnEffect(0.45f);
    }

    private void Update() {
        // Asks the controller to refresh the bar every frame. This view's only progress setter,
        // RefreshProgress, is given to the controller as SetProgressBar.
        Singleton<GameViewController>.Instance.RefreshProgressBar();
    }
}
