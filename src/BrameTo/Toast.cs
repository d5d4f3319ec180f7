/*
 * Shows the static Message once in Start, then fades the text and background out over 2 s and
 * closes the TOAST view when the background fade ends. Message must therefore be set before the
 * view opens.
 */
using UnityEngine;
using DG.Tweening;
using BrameToUtil;

namespace BrameTo
{
    public class Toast : MonoBehaviour, ICanvasRaycastFilter
    {
        [SerializeField]
        private UnityEngine.UI.Image mToastBg;
        [SerializeField]
        private TMPro.TextMeshProUGUI mMessageTxt;
        public static string Message = "";

        void Start()
        {
            mMessageTxt.text = Message;
            mMessageTxt.DOFade(0f, 2f).SetEase(Ease.InCubic);
            mToastBg.DOFade(0f, 2f).OnComplete( () => {
                ViewController.CloseView(ViewName.TOAST);
            }).SetEase(Ease.InCubic);
        }

        private void OnDestroy()
        {
            // Stops the fades if the toast is destroyed before they finish.
            mMessageTxt.DOKill(false);
            mToastBg.DOKill(false);
        }

        /// <summary>
        /// Returning false lets clicks pass through the toast to the UI underneath.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return false;
        }
    }
}
