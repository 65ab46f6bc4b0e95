/*
 * Panorama image element that hands its data and settings to ImageBase and falls back to the
 * shared PanoramaImageSettings.Default when no settings are held.
 */
using UnityEngine;
using Calsazo.Media.Data;
using Calsazo.Media.Settings;

namespace Calsazo.Media.Element
{
	public class PanoramaImage : ImageBase<PanoramaImageData, PanoramaImageSettings>
	{
		public PanoramaImage(MediaLibrary context, PanoramaImageData data, PanoramaImageSettings settings)
			: base(context, data, settings)
		{
			this.Settings = this.Settings ?? PanoramaImageSettings.Default;
		}
	}
}
