namespace Calsazo.Plugins {
  /// <summary>
  /// Declares the interface for implementation of web view, which are
  /// native classes.
  /// </summary> 
  public interface IWebViewImpl : IWebView, IPlugin {
    #region Methods
    /// <summary>
    /// Sets the initialize callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetInitCallback(string callbackName);

    /// <summary>
    /// Sets the page started callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetPageStartedCallback(string callbackName);

    /// <summary>
    /// Sets the page error callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetPageErrorCallback(string callbackName);

    /// <summary>
    /// Sets the page progress changed callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetPageProgressChangedCallback(string callbackName);

    /// <summary>
    /// Sets the page finished callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetPageFinishedCallback(string callbackName);

    /// <summary>
    /// Sets the back changed callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetBackChangedCallback(string callbackName);

    /// <summary>
    /// Sets the forward changed callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetForwardChangedCallback(string callbackName);

    /// <summary>
    /// Sets the java script callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetJavaScriptCallback(string callbackName);

    /// <summary>
    /// Sets the java script evaluated callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetJavaScriptEvaluatedCallback(string callbackName);

    /// <summary>
    /// Sets the insets changed callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetInsetsChangedCallback(string callbackName);

    /// <summary>
    /// Sets the cancel callback.
    /// </summary>
    /// <param name="callbackName">
    /// Name of the callback.
    /// </param>
    void SetCancelCallback(string callbackName);
    #endregion
  }
}
