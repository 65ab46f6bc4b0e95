using UnityEngine;

namespace DESM
{
    /// <summary>
    /// A loader with one instance in the scene. The instance is found even before its Awake has
    /// run, and is null when the scene has none.
    /// </summary>
    public abstract class Controller<T> : Loader where T : Loader
    {

        #region Fields

        private static T instance;

        #endregion

        #region Properties

        public static T Instance
        {
            get { return GetInstance(); }
        }

        #endregion

        #region Static Methods

        public static T GetInstance()
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }

        /// <summary>
        /// The context object is named in the error logged when there is no instance.
        /// </summary>
        public static T GetInstance(GameObject context)
        {
            var result = GetInstance();
            if (result == null)
                Debug.LogErrorFormat(context, "No {0} in the scene.", typeof(T).Name);
            return result;
        }

        #endregion

        #region Unity Callbacks

        protected override void Awake()
        {
            base.Awake();
            instance = this as T;
        }

        protected override void OnDestroy()
        {
            if (instance == this)
                instance = null;
            base.OnDestroy();
        }

        #endregion

    }
}
