/*
 * Initializes the GameAnalytics SDK when the object that carries this component wakes.
 */
using GameAnalyticsSDK;
using UnityEngine;

namespace BrameTo
{
    public class GameAnalyticsObject : MonoBehaviour
    {
        private void Awake()
        {
            GameAnalytics.Initialize();
        }
    }
}
