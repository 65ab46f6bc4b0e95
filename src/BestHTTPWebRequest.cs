using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using BestHTTP;

/// <summary>
/// Best HTTP web request.
/// </summary>
public class BestHTTPWebRequest : WebRequest<HTTPRequest>, IRequest
{
  /// <summary>
  /// Sets the proxy.
  /// </summary>
  /// <value>The proxy.</value>
  public Uri Proxy { set => this.proxy = value != null ? new HTTPProxy(value) : null; }

  /// <summary>
  /// The proxy.
  /// </summary>
  private HTTPProxy proxy;

  #region Methods

  /// <summary>
  /// Get the specified context, path, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Get(MonoBehaviour context, string path, RequestCompleteHandler completeCallback,
    RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    // Callback form. The coroutine runs on context, so it stops if context is destroyed or its
    // GameObject deactivated. The reply reaches exactly one of the two callbacks.
    context.StartCoroutine(this.DoGet(context, path, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Get the specified context, path and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Get(MonoBehaviour context, string path, Dictionary<string, string> headers = null)
  {
    // Yieldable form. No callback is passed, so the caller reads the outcome through GetResponse
    // once this finishes.
    yield return context.StartCoroutine(this.DoGet(context, path, headers, null));
  }

  /// <summary>
  /// Do the get method.
  /// </summary>
  /// <returns>IEnumerator.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoGet(MonoBehaviour context, string path, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    // The request is kept in the field that GetResponse reads. A second call on the same instance
    // replaces it, so each instance should carry one request at a time.
    this.request = this.CreateRequest(path, HTTPMethods.Get);
    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Post the specified context, path, data, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="data">Data.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Post(MonoBehaviour context, string path, byte[] data, RequestCompleteHandler completeCallback,
    RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    context.StartCoroutine(this.DoPost(context, path, data, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Post the specified context, path, data and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="data">Data.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Post(MonoBehaviour context, string path, byte[] data, Dictionary<string, string> headers = null)
  {
    yield return context.StartCoroutine(this.DoPost(context, path, data, headers, null));
  }

  /// <summary>
  /// Do the post method.
  /// </summary>
  /// <returns>The post.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="data">Data.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoPost(MonoBehaviour context, string path, byte[] data, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    this.request = this.CreateRequest(path, HTTPMethods.Post);
    // The bytes are sent as given.
    this.request.RawData = data;
    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Post the specified context, path, parms, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Post(MonoBehaviour context, string path, Dictionary<string, string> parms,
    RequestCompleteHandler completeCallback, RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    context.StartCoroutine(this.DoPost(context, path, parms, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Post the specified context, path, parms and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Post(MonoBehaviour context, string path, Dictionary<string, string> parms,
    Dictionary<string, string> headers = null)
  {
    yield return context.StartCoroutine(this.DoPost(context, path, parms, headers, null));
  }

  /// <summary>
  /// Do the post method.
  /// </summary>
  /// <returns>The post.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoPost(MonoBehaviour context, string path, Dictionary<string, string> parms,
                             Dictionary<string, string> headers, Action<IResponse> callback)
  {
    this.request = this.CreateRequest(path, HTTPMethods.Post);
    // Each pair becomes a form field. A null parms throws here, before anything is sent.
    foreach (var parm in parms)
    {
      this.request.AddField(parm.Key, parm.Value);
    }

    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Post the specified context, path, parms, headers, completeCallback and errorCallback.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Post(MonoBehaviour context, string path, List<IMultipartFormSection> parms,
    RequestCompleteHandler completeCallback, RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    context.StartCoroutine(this.DoPost(context, path, parms, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Post the specified context, path, parms and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Post(MonoBehaviour context, string path, List<IMultipartFormSection> parms,
    Dictionary<string, string> headers = null)
  {
    yield return context.StartCoroutine(this.DoPost(context, path, parms, headers, null));
  }

  /// <summary>
  /// Do the post method.
  /// </summary>
  /// <returns>The post.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoPost(MonoBehaviour context, string path, List<IMultipartFormSection> parms,
                             Dictionary<string, string> headers, Action<IResponse> callback)
  {
    this.request = this.CreateRequest(path, HTTPMethods.Post);
    // Each section becomes a part of a multipart form.
    foreach (var parm in parms)
    {
      this.request.AddBinaryData(parm.sectionName, parm.sectionData, parm.fileName, parm.contentType);
    }

    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Put the specified context, path, data, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="data">Data.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Put(MonoBehaviour context, string path, byte[] data, RequestCompleteHandler completeCallback,
    RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    context.StartCoroutine(this.DoPut(context, path, data, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Put the specified context, path, data and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="data">Data.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Put(MonoBehaviour context, string path, byte[] data, Dictionary<string, string> headers = null)
  {
    yield return context.StartCoroutine(this.DoPut(context, path, data, headers, null));
  }

  /// <summary>
  /// do the Put method.
  /// </summary>
  /// <returns>The Put.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="data">Data.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoPut(MonoBehaviour context, string path, byte[] data, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    // Same as the raw POST body path, only the method differs.
    this.request = this.CreateRequest(path, HTTPMethods.Put);
    this.request.RawData = data;
    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Put the specified context, path, parms, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Put(MonoBehaviour context, string path, Dictionary<string, string> parms,
    RequestCompleteHandler completeCallback, RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    context.StartCoroutine(this.DoPut(context, path, parms, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Put the specified context, path, parms and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Put(MonoBehaviour context, string path, Dictionary<string, string> parms,
    Dictionary<string, string> headers = null)
  {
    yield return context.StartCoroutine(this.DoPut(context, path, parms, headers, null));
  }

  /// <summary>
  /// do the put method.
  /// </summary>
  /// <returns>Iterator.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Parms.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoPut(MonoBehaviour context, string path, Dictionary<string, string> parms,
                            Dictionary<string, string> headers, Action<IResponse> callback)
  {
    // Same field-by-field form building as the dictionary POST.
    this.request = this.CreateRequest(path, HTTPMethods.Put);
    foreach (var parm in parms)
    {
      this.request.AddField(parm.Key, parm.Value);
    }

    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Delete the specified context, path, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Delete(MonoBehaviour context, string path, RequestCompleteHandler completeCallback,
    RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    context.StartCoroutine(this.DoDelete(context, path, headers, response =>
    {
      this.ProcessResponse(response, completeCallback, errorCallback);
    }));
  }

  /// <summary>
  /// Delete the specified context, path and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="headers">Headers.</param>
  public IEnumerator Delete(MonoBehaviour context, string path, Dictionary<string, string> headers = null)
  {
    yield return context.StartCoroutine(this.DoDelete(context, path, headers, null));
  }

  /// <summary>
  /// Do the delete method.
  /// </summary>
  /// <returns>see IEnumerator.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoDelete(MonoBehaviour context, string path, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    this.request = this.CreateRequest(path, HTTPMethods.Delete);
    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Creates the request.
  /// </summary>
  /// <returns>The request.</returns>
  /// <param name="path">Path.</param>
  /// <param name="method">Method.</param>
  private HTTPRequest CreateRequest(string path, HTTPMethods method)
  {
    // path must be an absolute URI. new Uri throws UriFormatException for a relative or malformed
    // string when the coroutine first runs. The proxy is read at creation, so setting Proxy
    // affects only later requests.
    return new HTTPRequest(new Uri(path), method)
    {
      Proxy = this.proxy,
    };
  }

  /// <summary>
  /// Send the specified context, url, headers and callback.
  /// </summary>
  /// <returns>The send.</returns>
  /// <param name="context">Context.</param>
  /// <param name="request">URL.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  public virtual IEnumerator Send(MonoBehaviour context, HTTPRequest request,
    Dictionary<string, string> headers, Action<IResponse> callback)
  {
    // Null headers means none are added.
    if (headers != null)
    {
      foreach (var header in headers)
      {
        if (header.Key.Equals("Cookie"))
        {
          request.AddHeader(header.Key, header.Value);
        }
        else
        {
          request.AddHeader(header.Key, header.Value);
        }
      }
    }

    this.url = request.Uri.AbsoluteUri;
    // Send starts the transfer; yielding on the request through context waits until BestHTTP stops
    // processing it.
    request.Send();
    yield return context.StartCoroutine(request);

    // callback is null for the yieldable overloads, which leave the caller to call GetResponse.
    callback?.Invoke(this.GetResponse());
  }

  /// <summary>
  /// Gets the response.
  /// </summary>
  /// <returns>The response.</returns>
  public IResponse GetResponse()
  {
    // Success needs all four conditions: no exception, a reply, the Finished state and a 2xx code.
    // For example 200 and 204 pass, while 304 and 404 do not.
    var hasSuccessStatusCode = this.request.Exception == null && this.request.Response != null &&
      this.request.State == HTTPRequestStates.Finished &&
      this.request.Response.StatusCode >= 200 && this.request.Response.StatusCode < 300;

    // Defaults for the no-reply case; each branch below overwrites what applies to it.
    string errorMsg = null;
    byte[] data = null;
    string text = null;
    long responseCode = 0L;
    Dictionary<string, string> responseHeaders = null;

    if (hasSuccessStatusCode)
    {
      // On success the error is an empty string, not null.
      errorMsg = string.Empty;
      data = this.request.Response.Data;
      text = this.request.Response.DataAsText;
    }
    else if (this.request.Response != null)
    {
      // A non-2xx reply still carries its body and text, so server error payloads reach the
      // caller.
      data = this.request.Response.Data;
      text = this.request.Response.DataAsText;
      if (this.request.Exception != null && !string.IsNullOrEmpty(this.request.Exception.Message))
      {
        errorMsg = string.Format("Error requesting URL {0} (code {1}): {2}",
          this.request.Uri.AbsoluteUri, this.request.Response.StatusCode,
          this.request.Exception.Message);
      }
      else
      {
        errorMsg = string.Format("Error requesting URL {0} (code {1}), with no error message.",
          this.request.Uri.AbsoluteUri, this.request.Response.StatusCode);
      }
    }
    else
    {
      // No reply at all: no bytes and empty text, with only the URL and any exception message to
      // report.
      data = null;
      text = string.Empty;
      if (this.request.Exception != null && !string.IsNullOrEmpty(this.request.Exception.Message))
      {
        errorMsg = string.Format("Error requesting URL {0}: {1}",
          this.request.Uri.AbsoluteUri, this.request.Exception.Message);
      }
      else
      {
        errorMsg = string.Format("Error requesting URL {0}, with no error message.", this.request.Uri.AbsoluteUri);
      }
    }

    // Code and headers come only from a real reply. Without one the code is -1 and headers are
    // null, so GetHeader would throw.
    if (this.request.Response != null)
    {
      responseCode = this.request.Response.StatusCode;
      responseHeaders = new Dictionary<string, string>();
      foreach (var header in this.request.Response.Headers)
      {
        // Repeated headers are joined with commas: two Set-Cookie values a and b become "a,b".
        if (header.Value.Count > 1)
        {
          responseHeaders[header.Key] = string.Join(",", header.Value.ToArray());
        }
        else
        {
          responseHeaders[header.Key] = header.Value[0];
        }
      }
    }
    else
    {
      responseCode = -1L;
      responseHeaders = null;
    }

    // isError is the negation of the success test, so a finished 3xx or 4xx reply counts as an
    // error even when it has a body.
    return new BestHTTPWebResponse(this, !hasSuccessStatusCode, errorMsg, data, text, responseCode, responseHeaders);
  }
  #endregion

  #region IRequest implementation
  /// <summary>
  /// Returns the value stored by Send, which is null until the first request is sent.
  /// </summary>
  string IRequest.Url => this.Url;
  #endregion
}
