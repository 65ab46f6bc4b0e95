namespace Calsazo.Download {
  using System.Collections.Generic;
  using System.Linq;

  using UnityEngine;

  /// <summary>
  /// Runs the enqueued downloads, a few at a time, higher priority first.
  /// </summary>
  public class DownloadManager : Controller<DownloadManager> {
    #region Fields

    /// <summary>
    /// How many downloads run at once.
    /// </summary>
    [SerializeField]
    private int maxRunning = 4;

    private readonly List<DownloadRequest> pending = new List<DownloadRequest>();

    private readonly List<DownloadRequest> running = new List<DownloadRequest>();
    #endregion

    #region Loader
    public override void Load() {
      base.Load();
      LoadCompleted();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Puts the download after those of the same or higher priority and starts what fits.
    /// </summary>
    public void Enqueue(DownloadRequest download) {
      if (pending.Contains(download) || running.Contains(download)) {
        return;
      }
      int index = pending.FindIndex(d => d.Priority > download.Priority);
      pending.Insert(index < 0 ? pending.Count : index, download);
      StartNext();
    }

    /// <summary>
    /// Takes a download out of the manager's lists, e.g. when it is canceled.
    /// </summary>
    public void Remove(DownloadRequest download) {
      pending.Remove(download);
      if (running.Remove(download)) {
        StartNext();
      }
    }

    private void StartNext() {
      while (running.Count < Mathf.Max(1, maxRunning) && pending.Count > 0) {
        var download = pending[0];
        pending.RemoveAt(0);
        running.Add(download);
        download.OnCompleted += Finished;
        download.OnCanceled += Finished;
        download.Start();
      }
    }

    private void Finished(DownloadRequest download) {
      download.OnCompleted -= Finished;
      download.OnCanceled -= Finished;
      Remove(download);
    }
    #endregion
  }
}
