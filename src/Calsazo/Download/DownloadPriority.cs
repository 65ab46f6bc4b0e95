namespace Calsazo.Download {
  /// <summary>
  /// The priority
  /// </summary> 
  public enum DownloadPriority {
    /// <summary>
    /// Lower values mean higher priority, so High sorts before Normal.
    /// </summary>
    High = 0,
    Normal = 1
  }
}
