using System.IO;
using System.Linq;
using UnityEngine;

namespace DESM
{
    /// <summary>
    /// A controller whose data is read from an XML file. The first file found wins, looked up in
    /// persistentDataPath, then DataLoaderBase.DataPathLocal, then streamingAssetsPath, each with
    /// its DefaultRelative*Path ({0} is the extension). The parsed file goes to LoadData, which
    /// calls LoadCompleted.
    /// </summary>
    public abstract class DataLoader<T, D> : Controller<T> where T : Loader where D : class
    {

        #region Constants

        /// <summary>
        /// Data files are XML; the extension fills {0} in the relative paths.
        /// </summary>
        private const string extension = "xml";

        #endregion

        #region Fields

        protected D data;

        #endregion

        #region Properties

        public abstract string DefaultRelativeDataPath { get; }

        /// <summary>
        /// For Resources.Load, so without extension. No file is read from there here.
        /// </summary>
        public abstract string DefaultRelativeResourcesPath { get; }

        public abstract string DefaultRelativeStreamingAssetsPath { get; }

        public abstract string DefaultRelativePersistentDataPath { get; }

        #endregion

        #region Methods

        public override void Load()
        {
            base.Load();

            var candidates = new[]
            {
                Path.Combine(Application.persistentDataPath, string.Format(DefaultRelativePersistentDataPath, extension)),
                Path.Combine(DataLoaderBase.DataPathLocal, string.Format(DefaultRelativeDataPath, extension)),
                Path.Combine(Application.streamingAssetsPath, string.Format(DefaultRelativeStreamingAssetsPath, extension))
            };
            var file = candidates.FirstOrDefault(File.Exists);
            if (file == null)
            {
                Error("No data file found for {0}: {1}", GetType().Name, string.Join(", ", candidates));
                return;
            }

            LoadData(ObjectXmlSerializer<D>.LoadString(File.ReadAllText(file)));
        }

        public override void Unload()
        {
            base.Unload();
            data = null;
        }

        protected abstract void LoadData(D data);

        #endregion

    }
}
