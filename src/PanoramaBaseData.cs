using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Calsazo.Download;
using Calsazo.Media;
using Calsazo.Media.Data;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;

/// <summary>
/// A panorama: six skybox faces and its start and end views. Load puts the faces in the media
/// library's memory (and its cache); Dispose unloads them.
/// </summary>
public abstract class PanoramaBaseData : IDisposable
{
    private MediaLibrary context;

    private List<PanoramaImage> elements;

    /// <summary>
    /// Order in which the faces are downloaded. Sides not listed go first.
    /// </summary>
    public static List<PanoramaImageData.SkyboxSide> Sort { get; set; }

    /// <summary>
    /// The library the faces are loaded in. Unset, it is the scene's MediaLibrary.
    /// </summary>
    [JsonIgnore]
    public MediaLibrary Context
    {
        get { return context ?? MediaLibrary.GetInstance(); }
        set { context = value; }
    }

    [JsonIgnore]
    public bool Loaded { get; private set; }

    public abstract uint Id { get; set; }

    public abstract PanoramaImageData[] Images { get; set; }

    public abstract RotationData StartRotation { get; set; }

    public abstract RotationData EndRotation { get; set; }

    /// <summary>
    /// Returns a queue, not started, that loads the faces and the given files. Loaded is set when
    /// it completes, before the caller's handlers run.
    /// </summary>
    public DownloadQueue Load(IEnumerable<FileBase> files)
    {
        IEnumerable<PanoramaImageData> images = Sort == null ? Images : Images.OrderBy(i => Sort.IndexOf(i.Side));
        var defaults = PanoramaImageSettings.Default;
        var settings = new PanoramaImageSettings(MediaLibrary.LoadMode.Both, defaults.Wrap, defaults.Format, defaults.Mipmap);
        var loading = elements = Context.GetElements(images, settings).ToList();

        var queue = Context.Load<PanoramaImage, PanoramaImageData, PanoramaImageSettings>(loading);
        queue.AddDownloadRange(files.Select(f => f.GetDownload()));
        // A Dispose while the queue runs leaves Loaded false.
        queue.OnQueueCompleted += sender => Loaded = elements == loading;
        return queue;
    }

    public void Dispose()
    {
        Loaded = false;
        if (elements != null)
        {
            elements.ForEach(e => e.Unload());
            elements = null;
        }
    }
}
