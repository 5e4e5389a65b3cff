using System;
using UnityEngine;

namespace Selvovex
{
    /// <summary>
    /// Represents a singleton derived from <see cref="MonoBehaviour"/> that
    /// is attached to <see cref="GameObject"/>.
    /// </summary>
    /// <typeparam name="T">The type of the singleton to be created.</typeparam>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        protected MonoSingleton()
        {
        }

        /// <summary>
        /// Occurs when this instance is enabled.
        /// </summary>
        public event Action Enabled = null;

        /// <summary>
        /// Occurs when this instance is disabled.
        /// </summary>
        public event Action Disabled = null;

        /// <summary>
        /// Static per closed generic type, so each T keeps its own slot.
        /// </summary>
        private static T instance = null;

        /// <summary>
        /// Gets the established single instance of type T.
        /// </summary>
        public static T Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed object as null, so a destroyed instance
                // triggers a fresh search.
                if (MonoSingleton<T>.instance == null)
                {
                    MonoSingleton<T>.instance = FindObjectOfType<T>();

                    // FindObjectOfType skips inactive objects, so a disabled singleton is not
                    // found here.
                    if (MonoSingleton<T>.instance == null)
                    {
                        Debug.LogWarning("Could not found MonoSingleton Class on Singleton Object : " + typeof(T));
                    }
                }

                return MonoSingleton<T>.instance;
            }

            protected set
            {
                // Only the first assignment is kept and marked DontDestroyOnLoad, and later ones
                // only log an error.
                if (MonoSingleton<T>.instance == null)
                {
                    MonoSingleton<T>.instance = value;

                    DontDestroyOnLoad(MonoSingleton<T>.instance);
                }
                else
                {
                    Debug.LogError("Can't set multiple values of a singleton instance for type: " + value.GetType().FullName);
                }
            }
        }

        protected virtual void Awake()
        {
            // Writing the field directly bypasses the setter, so the latest Awake wins and
            // DontDestroyOnLoad is not applied.
            MonoSingleton<T>.instance = this as T;
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Call this method to enable this instance.
        /// </summary>
        public virtual void Enable()
        {
            // The object is activated before Enabled is raised, so handlers see it active.
            this.gameObject.SetActive(true);

            if (this.Enabled != null)
            {
                this.Enabled();
            }
        }

        /// <summary>
        /// Call this method to disable this instance.
        /// </summary>
        public virtual void Disable()
        {
            // Disabled is raised while the object is still active.
            if (this.Disabled != null)
            {
                this.Disabled();
            }

            this.gameObject.SetActive(false);
        }
    }
}
