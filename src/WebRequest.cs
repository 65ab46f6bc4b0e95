using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using URL = System.String;

/// <summary>
/// Web request interface.
/// </summary>
public class WebRequest<T> : IDisposable where T : class, IDisposable
{
  /// <summary>
  /// Gets the URL.
  /// </summary>
  /// <value>The URL.</value>
  public URL Url => this.url;

  /// <summary>
  /// The request.
  /// </summary>
  protected T request;

  /// <summary>
  /// The URL.
  /// </summary>
  protected URL url;

  #region Methods

  /// <summary>
  /// Exactly one callback runs. Neither is checked for null, so callers must supply both.
  /// </summary>
  protected void ProcessResponse(IResponse response, RequestCompleteHandler completeCallback, RequestErrorHandler errorCallback)
  {
    if (!response.IsError)
    {
      completeCallback(response);
    }
    else
    {
      errorCallback(response);
    }
  }
  #endregion

  #region IDispose implementation
  public void Dispose()
  {
    this.url = null;

    // The request is disposed and cleared, so a second Dispose does nothing further.
    if (this.request != null)
    {
      this.request.Dispose();
      this.request = null;
    }
  }
  #endregion
}
