/*
 * Makes the object pulse by looping its scale up and back forever.
 */
using UnityEngine;
using DG.Tweening;

namespace PrivaTix
{
    public class ButtonBreatheAni : MonoBehaviour
    {
        private Tweener _tweener;
        void Start()
        {
            var scale = gameObject.transform.localScale + new Vector3(0.1f, 0.1f, 0.1f);
            // Grows each axis by 0.1 over 1.5 seconds; Yoyo looping reverses back to the start
            // scale.
            _tweener = gameObject.transform.DOScale(scale, 1.5f);
            _tweener.SetLoops(-1, LoopType.Yoyo);
            _tweener.Play();
        }

        private void OnDestroy()
        {
            // Stops the endless tween without completing it.
            _tweener.Kill(false);
        }
    }

}
