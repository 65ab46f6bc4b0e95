using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DESM
{
    /// <summary>
    /// Runs the scene's loaders: Init on each, then, once all have completed their Init and the
    /// scene's Start calls have run, Load on each in the loader order, each after the previous
    /// one's LoadCompleted.
    /// </summary>
    public class LoaderManager : MonoBehaviour
    {

        #region Fields

        private static LoaderManager instance;

        /// <summary>
        /// The loader order, set in the scene.
        /// </summary>
        [SerializeField]
        private List<Loader> loaders = new List<Loader>();

        #endregion

        #region Static Methods

        public static LoaderManager GetInstance()
        {
            if (instance == null)
                instance = FindObjectOfType<LoaderManager>();
            return instance;
        }

        #endregion

        #region Unity Callbacks

        private void Awake()
        {
            instance = this;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Places loader just before another one. A loader already listed is moved; with before
        /// missing, it goes last.
        /// </summary>
        public void InsertBefore(Loader before, Loader loader)
        {
            loaders.Remove(loader);
            var index = loaders.IndexOf(before);
            loaders.Insert(index < 0 ? loaders.Count : index, loader);
        }

        public void Init()
        {
            foreach (var loader in loaders)
                loader.Init();

            StartCoroutine(LoadAll());
        }

        private IEnumerator LoadAll()
        {
            // The first frame's Start calls run before this goes on.
            do
            {
                yield return null;
            }
            while (loaders.Any(l => !l.Initialized));

            foreach (var loader in loaders)
            {
                loader.Load();
                while (!loader.Loaded)
                    yield return null;
            }
        }

        #endregion

    }
}
