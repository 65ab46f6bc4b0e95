using UnityEngine;

namespace DESM
{
    /// <summary>
    /// Base of every loadable controller. Init and Load each end with InitCompleted and
    /// LoadCompleted, which may come later (from a callback or a coroutine).
    /// </summary>
    public abstract class Loader : MonoBehaviour, ILoader
    {

        #region Events

        public event LoaderHandler OnLoadCompleted;

        #endregion

        #region Properties

        public bool Initialized { get; private set; }

        public bool Loaded { get; private set; }

        #endregion

        #region Unity Callbacks

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loaders without an Init of their own are initialized at once.
        /// </summary>
        public virtual void Init()
        {
            InitCompleted();
        }

        /// <summary>
        /// Overrides call this first and end with LoadCompleted.
        /// </summary>
        public virtual void Load()
        {
            Loaded = false;
        }

        public virtual void Unload()
        {
            Loaded = false;
        }

        /// <summary>
        /// A second call changes nothing.
        /// </summary>
        protected void InitCompleted()
        {
            Initialized = true;
        }

        protected void LoadCompleted()
        {
            Loaded = true;
            if (OnLoadCompleted != null)
                OnLoadCompleted(this);
        }

        /// <summary>
        /// Logs the error; the caller goes on.
        /// </summary>
        protected void Error(string format, params object[] args)
        {
            Debug.LogErrorFormat(this, format, args);
        }

        #endregion

    }
}
