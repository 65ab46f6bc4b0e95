namespace Calsazo.Plugins {
  using UnityEngine;

  /// <summary>
  /// IWebView specifies methods, properties and events for a web view.
  /// </summary> 
  public interface IWebView {
    #region Properties
    /// <summary>
    /// Gets a value indicating whether user can go back.
    /// </summary>
    bool CanGoBack { get; }

    /// <summary>
    /// Gets a value indicating whether user can go forward.
    /// </summary>
    bool CanGoForward { get; }

    /// <summary>
    /// Gets a value indicating whether content is loading.
    /// </summary>
    bool IsLoading { get; }

    /// <summary>
    /// Sets the color of the background.
    /// </summary>
    Color32 BackgroundColor { set; }

    /// <summary>
    /// Gets or sets user agent.
    /// </summary>
    string UserAgent { get; set; }

    /// <summary>
    /// Gets the content width.
    /// </summary>
    int ContentWidth { get; }

    /// <summary>
    /// Gets the content height.
    /// </summary>
    int ContentHeight { get; }

    /// <summary>
    /// Gets the maximum width.
    /// </summary>
    int MaxWidth { get; }

    /// <summary>
    /// Gets the maximum height.
    /// </summary>
    int MaxHeight { get; }

    /// <summary>
    /// Gets or sets a value indicating whether web view is visible.
    /// </summary>
    bool IsVisible { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether web view is cancelable.
    /// </summary>
    bool IsCancelable { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether web view is interactable.
    /// </summary>
    bool IsInteractable { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether log console messages.
    /// </summary>
    bool LogConsoleMessages { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Goes forward.
    /// </summary>
    void Forward();

    /// <summary>
    /// Goes back.
    /// </summary>
    void Back();

    /// <summary>
    /// Reloads page.
    /// </summary>
    void Reload();

    /// <summary>
    /// Stops page load.
    /// </summary>
    void Stop();

    /// <summary>
    /// Changes the insets.
    /// </summary>
    /// <param name="top">
    /// The top.
    /// </param>
    /// <param name="left">
    /// The left.
    /// </param>
    /// <param name="width">
    /// The width.
    /// </param>
    /// <param name="height">
    /// The height.
    /// </param>
    void ChangeInsets(int top, int left, int width, int height);

    /// <summary>
    /// Sets the scroll position.
    /// </summary>
    /// <param name="x">
    /// The x.
    /// </param>
    /// <param name="y">
    /// The y.
    /// </param>
    void SetScrollPosition(int x, int y);

    /// <summary>
    /// Evaluates the javascript.
    /// </summary>
    /// <param name="javascript">
    /// The javascript.
    /// </param>
    void EvaluateJavascript(string javascript);

    /// <summary>
    /// Executes the javascript.
    /// </summary>
    /// <param name="javascript">
    /// The javascript.
    /// </param>
    void ExecuteJavascript(string javascript);

    /// <summary>
    /// Sets the javascript global property.
    /// </summary>
    /// <param name="globalVarName">
    /// Name of the global variable.
    /// </param>
    /// <param name="propertyName">
    /// Name of the property.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    void SetJavascriptGlobalProperty(string globalVarName, string propertyName, string value);

    /// <summary>
    /// Loads the URL.
    /// </summary>
    /// <param name="url">
    /// The URL.
    /// </param>
    void LoadUrl(string url);

    /// <summary>
    /// Loads html.
    /// </summary>
    /// <param name="baseUrl">
    /// the base url.
    /// </param>
    /// <param name="html">
    /// The html.
    /// </param>
    void LoadHtml(string baseUrl, string html);

    /// <summary>
    /// Clears the history.
    /// </summary>
    void ClearHistory();

    /// <summary>
    /// Shows this instance.
    /// </summary>
    void Show();

    /// <summary>
    /// Hides this instance.
    /// </summary>
    void Hide();
    #endregion
  }
}
