/*
 * Coroutine helpers that run an action after a delay, or a set number of times at fixed intervals
 * on scaled or unscaled time, plus the current Unix time in seconds. The IEnumerator methods do
 * nothing until a MonoBehaviour starts them. The DelayAction extension starts one on the given
 * behaviour, so it ends if that behaviour's object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BrameToUtil
{
    public static class CoroutineUtils
    {
        public static IEnumerator DelayAction(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action?.Invoke();
        }

        /// <summary>
        /// Calls the action count times, interval apart; immediately makes the first call at once.
        /// </summary>
        public static IEnumerator LoopAction(int count, float interval, Action action, bool immediately = false)
        {
            // With count 0 or less nothing runs. With count 3, interval 1 and immediately false,
            // the calls come at 1, 2 and 3 seconds; with immediately true they come at 0, 1 and 2.
            for (int i = 0; i < count; i++)
            {
                if (i > 0 || !immediately)
                {
                    yield return new WaitForSeconds(interval);
                }
                action?.Invoke();
            }
        }

        /// <summary>
        /// As LoopAction, on unscaled time.
        /// </summary>
        public static IEnumerator LoopActionRealTime(int count, float interval, Action action, bool immediately = false)
        {
            for (int i = 0; i < count; i++)
            {
                if (i > 0 || !immediately)
                {
                    yield return new WaitForSecondsRealtime(interval);
                }
                action?.Invoke();
            }
        }

        public static void DelayAction(this MonoBehaviour behaviour, float delay, Action action)
        {
            behaviour.StartCoroutine(DelayAction(delay, action));
        }
    }

    public static class TimeUtils
    {
        public static long GetCurrentUTSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
