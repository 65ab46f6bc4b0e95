/*
 * Tests downloads, the disk cache and the media library against files that ContentFixture serves.
 * Each test has its own temporary persistent data folder and its own content server. NewScene
 * rebuilds the DownloadManager and MediaLibrary controllers, and a second call stands for a
 * restart in which only the files on disk survive. Image builds image data pointing at the
 * server's media. Queue records each progress share, and Run starts a queue, waits for it to
 * complete and checks that it completed exactly once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calsazo.Download;
using Calsazo.Media;
using Calsazo.Media.Data;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// Downloads, the media cache and the library, against the content server's files.
/// </summary>
[Collection("Engine")]
public class MediaTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    private readonly ContentFixture content = new ContentFixture();
    private MediaLibrary library;

    public MediaTests()
    {
        Host.Reset();
        // The library's cache and the file assertions below both resolve against this folder.
        Application.persistentDataPath = Directory.CreateDirectory(folder).FullName;
        NewScene();
    }

    public void Dispose()
    {
        Host.Reset();
        content.Dispose();
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A fresh scene with the two media controllers, as after a restart: only the disk remains.
    /// </summary>
    private void NewScene()
    {
        Host.Reset();
        var controllers = new GameObject("Controllers");
        controllers.AddComponent<DownloadManager>();
        library = controllers.AddComponent<MediaLibrary>();
        // The cache writes under images/ and panoramas/ inside the persistent data folder, as the
        // tests below check.
        library.Cache = new CacheManager(Application.persistentDataPath);
    }

    /// <summary>
    /// The id names the cached file and the timestamp decides whether the copy on disk is current;
    /// the file name only picks which served image is fetched.
    /// </summary>
    private ImageData Image(uint id, ulong timestamp, string file = "thumbnail.png")
    {
        return new ImageData { Id = id, UriString = content.Api + "/media/images/" + file, Timestamp = timestamp };
    }

    private static ImageSettings Settings(MediaLibrary.LoadMode mode)
    {
        return new ImageSettings(mode, TextureWrapMode.Clamp, TextureFormat.ARGB32, false);
    }

    private static DownloadQueue Queue(IEnumerable<DownloadRequest> downloads, List<float> progress)
    {
        var queue = new DownloadQueue();
        queue.AddDownloadRange(downloads);
        queue.OnQueueProgress += (sender, download, share) => progress.Add(share);
        return queue;
    }

    private static bool Run(DownloadQueue queue)
    {
        // After completion one more 0.1 s frame runs, so a second OnQueueCompleted would be
        // counted and fail the equality check.
        var completed = 0;
        queue.OnQueueCompleted += sender => completed++;
        queue.Start();
        var done = Host.WaitUntil(() => completed > 0, 10);
        Host.Frame(0.1f);
        Assert.Equal(1, completed);
        return done;
    }

    [Fact]
    public void AFileUpToDateOnDiskNeedsNoDownloadAndItsEmptyQueueCompletesAtOnce()
    {
        // The first load stores id 7 with timestamp 100; after NewScene the same id and timestamp
        // are found on disk, so GetDownloads returns nothing to fetch.
        Assert.True(Run(library.Load(Image(7, 100), Settings(MediaLibrary.LoadMode.FileSystem))));
        NewScene();
        var cached = library.GetElements(new[] { Image(7, 100) }, Settings(MediaLibrary.LoadMode.FileSystem)).ToList();
        var progress = new List<float>();
        var queue = Queue(library.GetDownloads(cached), progress);
        var completed = 0;
        queue.OnQueueCompleted += sender => completed++;

        // No frame runs after Start, so the completion, the empty progress and the loaded element
        // all had to happen during Start itself.
        queue.Start();

        Assert.Equal(1, completed);
        Assert.Empty(progress);
        Assert.True(cached[0].Loaded);
    }

    [Fact]
    public void AQueueReportsItsShareAndCompletesAfterTheLastDownload()
    {
        var images = new[] { Image(1, 100), Image(2, 100), Image(3, 100, "normal.png") };
        var progress = new List<float>();
        var queue = Queue(library.GetDownloads(library.GetElements(images, Settings(MediaLibrary.LoadMode.FileSystem))), progress);
        var completedAt = -1;
        queue.OnQueueCompleted += sender => completedAt = progress.Count;

        Assert.True(Run(queue));

        // Three downloads report shares of 1/3, 2/3 and 1, and completedAt of 3 shows that
        // completion fired after the last share.
        Assert.Equal(new[] { 1f / 3, 2f / 3, 1f }, progress);
        Assert.Equal(3, completedAt);
        Assert.Equal(File.ReadAllBytes(ContentFixture.MediaFile(images[2].UriString)), File.ReadAllBytes(Path.Combine(folder, "images", "3.png")));
        // The timestamp is kept beside the file in "1.png.timestamp".
        Assert.Equal("100", File.ReadAllText(Path.Combine(folder, "images", "1.png.timestamp")));
    }

    [Fact]
    public void TheLibraryHandsBackTheElementThatHoldsTheFile()
    {
        // As the card's expand does: load in both modes, then switch the element to memory.
        var normal = library.GetElements(new[] { Image(9, 100, "normal.png") }, Settings(MediaLibrary.LoadMode.Both)).ToList();
        Assert.True(Run(Queue(library.GetDownloads(normal), new List<float>())));
        normal[0].Settings.UpdateLoadMode(MediaLibrary.LoadMode.Memory);

        // Same id and timestamp but the default file name: the library still hands back the
        // element already loaded from normal.png, so no download is listed for it.
        var resolved = library.Resolve(Image(9, 100), Settings(MediaLibrary.LoadMode.Memory));

        Assert.Same(normal[0], resolved);
        Assert.True(resolved.Texture.width > 0);
        Assert.Empty(library.GetDownloads(library.GetElements(new[] { Image(9, 100) }, Settings(MediaLibrary.LoadMode.Memory))));

        // After Unload the texture is gone and a new Resolve builds a different element.
        resolved.Unload();

        Assert.Null(normal[0].Texture);
        Assert.NotSame(normal[0], library.Resolve(Image(9, 100), Settings(MediaLibrary.LoadMode.Memory)));
    }

    [Fact]
    public void AnAudioKeptInMemoryGetsTheClipOfItsFile()
    {
        // Half a second of 16-bit stereo at 8000 Hz, as a WAV file.
        var file = Path.Combine(folder, "bell.wav");
        using (var writer = new BinaryWriter(File.Create(file)))
        {
            // Header for 2 channels of 16-bit samples at 8000 Hz: 4 bytes per frame and 32000
            // bytes per second, so 16000 data bytes last 0.5 s.
            writer.Write("RIFF"u8.ToArray()); writer.Write(36 + 16000); writer.Write("WAVEfmt "u8.ToArray());
            writer.Write(16); writer.Write((short)1); writer.Write((short)2); writer.Write(8000); writer.Write(32000); writer.Write((short)4); writer.Write((short)16);
            writer.Write("data"u8.ToArray()); writer.Write(16000); writer.Write(new byte[16000]);
        }
        // A file URI, so the library reads the local WAV rather than asking the server.
        var audio = new AudioData { Id = 4, UriString = new Uri(file).AbsoluteUri, Timestamp = 1 };
        var settings = new AudioSettings(MediaLibrary.LoadMode.Memory, false, false, AudioSettings.BestAudioType);

        Assert.True(Run(library.Load(audio, settings)));

        var clip = library.Resolve(audio, settings).AudioClip;
        // The clip takes the file's name without its extension and the length that follows from
        // the header.
        Assert.Equal("bell 0.5", clip.name + " " + clip.length);
    }

    [Fact]
    public void APanoramaLoadsItsFacesForTheSkyboxAndDisposeUnloadsThem()
    {
        // The first panorama in the server's JSON list; passing it an empty list gives back the
        // queue that loads its faces.
        var panorama = new JsonNetSerializer().FromJson<List<ManPanoramaData>>(content.Get("api_panorama_endpoint", "json", 1))[0];
        var queue = panorama.Load(new List<FileBase>());

        Assert.True(Run(queue));

        Assert.True(panorama.Loaded);
        Assert.All(panorama.Images, i => Assert.True(library.Resolve(i).Texture.width > 0));
        Assert.True(File.Exists(Path.Combine(folder, "panoramas", "1005.png")));

        // Dispose unloads the faces, so Resolve still finds each image but with no texture.
        panorama.Dispose();

        Assert.False(panorama.Loaded);
        Assert.All(panorama.Images, i => Assert.Null(library.Resolve(i).Texture));
    }
}
