/*
 * Animates a batch of coin or star icons flying from a world position to a target text, spawning
 * them a few at a time on a repeating coroutine hosted by the GameManager singleton. Each arriving
 * icon bumps a shared running total by an equal share of the added value, and the caller's
 * callback fires once the last icon completes. Prefabs are loaded lazily and cached in static
 * fields.
 */
using System;
using TMPro;
using UnityEngine;
using BrameToUtil;
using GameCore;

namespace BrameTo
{
    public class FlyAniController
    {
        /// <summary>
        /// Up to this many icons are spawned per tick, with ticks FlyInterval seconds apart.
        /// </summary>
        static int FlyPerCount = 3;
        static float FlyInterval = 0.025f;

        static GameObject m_ObjCoinFlyAnimPrefab;
        public static GameObject ObjCoinFlyAnimPrefab
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed prefab as missing, so it
                // is reloaded.
                if (!m_ObjCoinFlyAnimPrefab)
                {
                    m_ObjCoinFlyAnimPrefab = AssetUtils.GetAnimation("Coin", "Coin");
                }
                return m_ObjCoinFlyAnimPrefab;
            }
        }

        static GameObject m_ObjStarFlyAnimPrefab;
        public static GameObject ObjStarFlyAnimPrefab
        {
            get
            {
                if (!m_ObjStarFlyAnimPrefab)
                {
                    m_ObjStarFlyAnimPrefab = AssetUtils.GetAnimation("Star", "Star");
                }
                return m_ObjStarFlyAnimPrefab;
            }
        }

        public static void CoinFlyAni(TextMeshProUGUI targetTxt, Transform target, Vector2 worldPos, double lastCash, double addCash = 0, int count = 6, Action afterFinished = null)
        {
            
            // Returns without calling afterFinished when either target is missing.
            if (!targetTxt || !target)
            {
                return;
            }
            FlyAnim(ObjCoinFlyAnimPrefab,targetTxt, target.position, worldPos, lastCash, addCash, count, afterFinished);

        }

        public static void StarFlyAni(TextMeshProUGUI targetTxt, Transform target, Vector2 worldPos, double lastCash, double addCash, int count = 1, Action afterFinished = null)
        {
            if (!targetTxt || !target)
            {
                return;
            }
            FlyAnim(ObjStarFlyAnimPrefab, targetTxt, target.position, worldPos, lastCash, addCash, count, afterFinished);
        }

        private static void FlyAnim(GameObject objPrefab, TextMeshProUGUI targetTxt, Vector3 targetPos, Vector2 worldPos, double lastValue, double value, int count, Action afterFinished)
        {
            // Here, unlike the public entry points, afterFinished still runs so callers are not
            // left waiting.
            if (!objPrefab || !targetTxt)
            {
                afterFinished?.Invoke();
                return;
            }
            targetTxt.text = ((int)lastValue).ToString();
            int curCount = 0;
            // Example: lastValue 100, value 60, count 6 gives perValue 10, so successive arrivals
            // report 110, 120, … 160.
            double perValue = value / count;
            double curValue = lastValue;
            int completeCount = 0;
            // Tick count is count divided by FlyPerCount, rounded up: count 7 gives 3 ticks, and
            // the curCount guard makes the last tick spawn only one icon.
            MonoSingleton<GameManager>.Instance.StartCoroutine(CoroutineUtils.LoopActionRealTime(Mathf.CeilToInt(1f*count/FlyPerCount), FlyInterval, () => {
                for (int i = 0; i < FlyPerCount && curCount < count; i++){
                    var obj = GameObject.Instantiate(objPrefab, WindowManager.GetWindow(60).transform);
                    var tf = obj.transform;
                    tf.position = worldPos;
                    tf.GetComponent<FlyAni>().ShowFlyAnim(targetTxt, targetPos, () => {
                        // completeCount is shared by all spawned icons; only the arrival that
                        // brings it to count fires afterFinished and returns true.
                        completeCount++;
                        if (completeCount == count){
                            afterFinished?.Invoke();
                            return true;
                        }
                        return false;
                    }, ()=> {
                        // Each call advances the shared total by one share and returns it.
                        curValue += perValue;
                        return curValue;
                    });
                    curCount++;
                }
            }, true));
        }
    }
}
