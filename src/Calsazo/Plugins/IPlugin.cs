namespace Calsazo.Plugins {
  /// <summary>
  /// Declares the interface of a Plugin.
  /// </summary>
  public interface IPlugin {

    #region Methods

    /// <summary>
    /// Initializes the instance. 
    /// </summary>
    void Init();

    /// <summary>
    /// Gets the listener name.
    /// </summary>
    /// <returns>
    /// The listener name.
    /// </returns>
    string GetListenerName();

    /// <summary>
    /// Sets the listener name.
    /// </summary>
    /// <param name="name">
    /// The listener name.
    /// </param>
    void SetListenerName(string name);
    #endregion
  }
}
