/*
 * Slides a UI element down into place from above the screen, immediately or after an optional
 * delay.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PrivaTix
{
    public class ViewEnterFromTopAni : MonoBehaviour
    {
        [SerializeField] private float Delay;
        float mFormerPosition;

        void Awake()
        {
            var t = this.gameObject.transform;
            // The resting y is saved before the element is moved so Start can tween back to it.
            this.mFormerPosition = t.localPosition.y;
            // Offset is half the screen height plus half the element's own height: a 1920-pixel
            // screen and 400-high rect lift it by 1160. Requires a RectTransform.
            t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + (Screen.height / 2) + (t.GetComponent<RectTransform>().rect.height / 2), t.localPosition.z);
        }

        // Start is called before the first frame update
        void Start()
        {
            // Zero or negative Delay starts the 0.3-second OutBack slide at once.
            if(Delay <= 0)
                this.gameObject.transform.DOLocalMoveY(mFormerPosition, 0.3f).SetEase(Ease.OutBack);
            else
                StartCoroutine(WaitAndShowView());
        }

        IEnumerator WaitAndShowView()
        {
            // Uses scaled time, so a paused timescale holds the view off-screen.
            yield return new WaitForSeconds(Delay);
            this.gameObject.transform.DOLocalMoveY(mFormerPosition, 0.3f).SetEase(Ease.OutBack);
        }
    }

}
