namespace Calsazo.Download {
  using System;

  /// <summary>
  /// Declares the operations of a Downloadable file.
  /// </summary>
  public interface IDownloadable {
    #region Properties

    /// <summary>
    /// Gets the container.
    /// </summary>   
    DownloadManager Context { get; }

    /// <summary>
    /// Gets or sets the ID.
    /// </summary>   
    uint Id { get; set; }

    /// <summary>
    /// Gets the priority.
    /// </summary>   
    DownloadPriority Priority { get; }

    /// <summary>
    /// Gets the download progress.
    /// </summary>     
    float Progress { get; }

    /// <summary>
    /// Gets a value indicating whether download is running.
    /// </summary>  
    bool IsRunning { get; }

    /// <summary>
    /// Gets a value indicating whether download is canceled.
    /// </summary>  
    bool IsCanceled { get; }

    /// <summary>
    /// Gets a value indicating whether download is done.
    /// </summary>
    bool IsDone { get; }
    #endregion

    // Behavior
    #region Methods
    /// <summary>
    /// Enqueues the download.
    /// </summary>
    void Enqueue();

    /// <summary>
    /// Starts download.
    /// </summary>
    void Start();

    /// <summary>
    /// Cancels download.
    /// </summary>
    void Cancel();
    #endregion  
  }
}
