/*
 * Abstract contract for a splash ad: initialize it, load it and report whether it is ready.
 */
using UnityEngine;

namespace BrameTo
{
    public abstract class RDSplashAd
    {
        public abstract void Init();
        public abstract bool IsLoaded();
        public abstract void Load();
    }
}
