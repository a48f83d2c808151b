using UnityEngine;

namespace Root.DesignPatterns
{
    /// <summary>
    /// A script the scene holds once. Instance finds it the first time it is read and keeps it, and
    /// finds it again once the kept one is destroyed; subclasses keep their own Awake.
    /// </summary>
    public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
