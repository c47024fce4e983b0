using UnityEngine;

namespace LB_Utility.Singletons
{
    /// <summary>
    /// One instance per type, reachable through Instance once it has woken.
    /// </summary>
    public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
