using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace GameCore
{
    public static class AssetUtils
    {
        /// <summary>
        /// The animation prefab Prefabs/Animations/folder/name.
        /// </summary>
        public static GameObject GetAnimation(string folder, string name)
        {
            return Resources.Load<GameObject>("Prefabs/Animations/" + folder + "/" + name);
        }
    }

    /// <summary>
    /// An icon that flies to its target, then shows the next value on the target's text and goes.
    /// </summary>
    public class FlyAni : MonoBehaviour
    {
        private const float FLY_TIME = 0.6f;

        public void ShowFlyAnim(TextMeshProUGUI targetText, Vector3 targetPos, Func<bool> onArrived, Func<double> nextValue)
        {
            transform.DOMove(targetPos, FLY_TIME).SetEase(Ease.InBack).OnComplete(() =>
            {
                if (targetText)
                {
                    targetText.text = ((int)nextValue()).ToString();
                }
                onArrived();
                Destroy(gameObject);
            });
        }
    }
}
