/*
 * Image settings for panoramas with one shared default: file-system loading, clamped wrapping,
 * ARGB32 format and no mipmaps.
 */
using UnityEngine;

namespace Calsazo.Media.Settings
{
	public class PanoramaImageSettings : ImageSettings
	{
		/// <summary>
		/// Created once with the type and returned by Default, so every caller of Default gets this
		/// same object.
		/// </summary>
		private static PanoramaImageSettings defaultSettings = new PanoramaImageSettings(MediaLibrary.LoadMode.FileSystem, TextureWrapMode.Clamp, TextureFormat.ARGB32, false);

		public PanoramaImageSettings(MediaLibrary.LoadMode loadMode, TextureWrapMode wrap, TextureFormat format, bool mipmap)
			: base(loadMode, wrap, format, mipmap)
		{

		}

		public static PanoramaImageSettings Default
		{
			get { return PanoramaImageSettings.defaultSettings; }
		}
	}
}
