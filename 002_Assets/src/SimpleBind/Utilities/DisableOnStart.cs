using UnityEngine;

namespace SimpleBind.Utilities
{
    /// <summary>
    /// Used to disable the editor gameobject during runtime.
    /// </summary>
    public class DisableOnStart : MonoBehaviour
    {
        #region - Unity Methods -

        /// <summary>
        /// Runs only once, so reactivating the object later keeps it visible.
        /// </summary>
        void Start()
        {
            this.gameObject.SetActive(false);
        }

        #endregion
    }
}
