/*
 * Fills one item of the translation list and reveals its idiom once that idiom's tile is deleted.
 * Init resets the item, sizes the text by length, records the slot index and registers
 * OnTileDeleteShowIdiom with GameViewController. The controller later passes a deleted slot to the
 * registered actions, and only the item holding that slot reveals and animates its idiom. An item
 * rebuilt after scrolling shows an already revealed idiom without the animation.
 */
using System.Security.Cryptography;
using DG.Tweening;
using BrameTo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Translation : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI mTranslationText;
    [SerializeField] private Image IdiomBg;
    
    private TextMeshProUGUI IdiomText;

    /// <summary>
    /// Holds the translation slot index, not the list position; deletion callbacks are compared
    /// against it.
    /// </summary>
    private int mItemIndex;
    
    public void Init(string translation, string idiom, int index) {
        SetIdiomBgActive(false);
        char[] translationCharArray = translation.ToCharArray();
        mTranslationText.text = translation;
        // More than 30 UTF-16 characters switches on auto sizing; otherwise a fixed size of 40 is
        // used. A 12-character text gets 40, and a 45-character one is auto-sized.
        if (translationCharArray.Length > 30) {
            mTranslationText.enableAutoSizing = true;
        } else {
            mTranslationText.enableAutoSizing = false;
            mTranslationText.fontSize = 40;
        }
        // The idiom text is set even while its background is hidden, so a later reveal only needs
        // to activate it.
        IdiomBg.transform.Find("IdiomText").GetComponent<TextMeshProUGUI>().text = idiom;
        mItemIndex = index;
        CheckIdiomActive();
        Singleton<GameViewController>.Instance.AddTranslationActionList(OnTileDeleteShowIdiom);
    }
    private void SetIdiomBgActive(bool active) {
        IdiomBg.gameObject.SetActive(active);
    }
    //查看成语按钮点击事件或hint指向物品成语时显示成语
    private void CheckIdiomActive() {
        // Only acts while the background is hidden. The idiom is shown without animation when it
        // is already deleted and its animation has already been shown.
        if (!IdiomBg.gameObject.activeSelf) {
            if (Singleton<GameViewController>.Instance.IsIdiomDeleted(mItemIndex)) {
                if (Singleton<GameViewController>.Instance.IsAniShown(mItemIndex)) {
                    SetIdiomBgActive(true);
                }
            }
        }
    }
    //在删除对应物品后，对应的成语在物品的动画结束后进入滚动栏框，显示成语 -> 加个动画
    private void OnTileDeleteShowIdiom(int index) {
        // Every registered item receives the call; other indices and idioms that are not yet
        // deleted are ignored.
        if (mItemIndex == index) {
            if (Singleton<GameViewController>.Instance.IsIdiomDeleted(mItemIndex)) {
                SetIdiomBgActive(true);
                ShowIdiomAni();
            }
        }
    }
    private void ShowIdiomAni() {
        // The resting Y is captured before the offset. The idiom starts 100 units lower at scale
        // 1.4, rises back to the captured Y in 0.4 s, then shrinks to normal size in 0.3 s, 0.7 s
        // in all.
        float posY = IdiomBg.transform.localPosition.y;
        IdiomBg.transform.localScale = Vector3.one * 1.4f;
        IdiomBg.transform.localPosition = new Vector3(IdiomBg.transform.localPosition.x, IdiomBg.transform.localPosition.y - 100, IdiomBg.transform.localPosition.z);
        Sequence s = DOTween.Sequence();
        s.Append(IdiomBg.transform.DOLocalMoveY(posY, 0.4f).SetEase(Ease.InBack))
            .Append(IdiomBg.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutBack));
    }
}
