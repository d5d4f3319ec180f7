/*
 * Shrinks the object while it is pressed and restores it on release, using 0.3-second scale tweens
 * driven by pointer events.
 */
using UnityEngine;
using DG.Tweening;

namespace PrivaTix
{
    /// <summary>
    /// 按钮按下缩放效果
    /// </summary>
    public class ButtonScaleAni : MonoBehaviour
    {
        private Tweener mDownTweener, mUpTweener;
        private const float ENTER_BUTTON_SCALE = 0.9f; //进入按钮时的scale大小

        void Start()
        {
            var addEvent = SuperScrollView.ClickEventListener.Get(gameObject);
            addEvent.SetPointerDownHandler(OnDownScale);
            addEvent.SetPointerUpHandler(OnUpScale);
        }

        private void OnDestroy()
        {
            // Tweens exist only after a press, hence the null-conditional kills.
            mDownTweener?.Kill(false);
            mUpTweener?.Kill(false);

        }

        void OnDownScale(GameObject obj)
        {
            mDownTweener = gameObject.transform.DOScale(Vector3.one * ENTER_BUTTON_SCALE, 0.3f);
        }

        void OnUpScale(GameObject obj)
        {
            // Returns to Vector3.one rather than any earlier scale the object may have had.
            mUpTweener = gameObject.transform.DOScale(Vector3.one, 0.3f);
        }
    }

}
