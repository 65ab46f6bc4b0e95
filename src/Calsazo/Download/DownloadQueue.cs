namespace Calsazo.Download {
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Progress of a queue: the share of its downloads finished, from 0 to 1, after download finished.
  /// </summary>
  public delegate void QueueProgressHandler(DownloadQueue sender, DownloadRequest download, float progress);

  public delegate void QueueCompleteHandler(DownloadQueue sender);

  /// <summary>
  /// A set of downloads reported as one: progress as each finishes (completed or canceled), then
  /// completion. A queue with nothing to download completes as soon as it starts.
  /// </summary>
  public class DownloadQueue {
    #region Fields
    private readonly List<DownloadRequest> downloads = new List<DownloadRequest>();

    private int finished;
    #endregion

    #region Events
    public event QueueProgressHandler OnQueueProgress;

    public event QueueCompleteHandler OnQueueCompleted;
    #endregion

    #region Methods

    /// <summary>
    /// Adds the downloads. Null entries, which elements already loaded give, are left out.
    /// </summary>
    public void AddDownloadRange(IEnumerable<DownloadRequest> range) {
      downloads.AddRange(range.Where(d => d != null));
    }

    /// <summary>
    /// Enqueues every download in the DownloadManager. Attach the handlers first: an empty queue
    /// completes within this call.
    /// </summary>
    public void Start() {
      finished = 0;
      if (downloads.Count == 0) {
        Completed();
        return;
      }
      foreach (var download in downloads.ToList()) {
        download.OnCompleted += Finished;
        download.OnCanceled += Finished;
        download.Enqueue();
      }
    }

    private void Finished(DownloadRequest download) {
      download.OnCompleted -= Finished;
      download.OnCanceled -= Finished;
      finished++;
      if (OnQueueProgress != null) {
        OnQueueProgress(this, download, (float)finished / downloads.Count);
      }
      if (finished == downloads.Count) {
        Completed();
      }
    }

    private void Completed() {
      if (OnQueueCompleted != null) {
        OnQueueCompleted(this);
      }
    }
    #endregion
  }
}
