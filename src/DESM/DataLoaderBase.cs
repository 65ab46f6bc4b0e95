using System.IO;
using UnityEngine;

namespace DESM
{
    /// <summary>
    /// What every DataLoader shares, whatever its data type.
    /// </summary>
    public static class DataLoaderBase
    {

        #region Properties

        /// <summary>
        /// The app's local data folder, beside its other data.
        /// </summary>
        public static string DataPathLocal
        {
            get { return Path.Combine(Application.dataPath, "Data").Replace("\\", "/"); }
        }

        #endregion

    }
}
