using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Newtonsoft.Json;

using URL = System.String;

/// <summary>
/// Unity web request.
/// </summary>
public class DefaultWebRequest : WebRequest<UnityWebRequest>, IRequest
{
  /// <summary>
  /// Get the specified context, path, completeCallback, errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Get(MonoBehaviour context, URL path, RequestCompleteHandler completeCallback,
    RequestErrorHandler errorCallback, Dictionary<string, string> headers = null)
  {
    // Callback form. The coroutine is tied to context, and the reply goes to exactly one callback.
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
  public IEnumerator Get(MonoBehaviour context, URL path, Dictionary<string, string> headers = null)
  {
    // Yieldable form. The caller reads the outcome through GetResponse afterwards.
    yield return context.StartCoroutine(this.DoGet(context, path, headers, null));
  }

  /// <summary>
  /// Do the get method.
  /// </summary>
  /// <returns>The get.</returns>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator DoGet(MonoBehaviour context, URL path, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    // UnityWebRequest.Get attaches a download buffer itself.
    this.request = UnityWebRequest.Get(path);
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
  public void Post(MonoBehaviour context, URL path, byte[] data, RequestCompleteHandler completeCallback,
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
  public IEnumerator Post(MonoBehaviour context, URL path, byte[] data, Dictionary<string, string> headers = null)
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
  private IEnumerator DoPost(MonoBehaviour context, URL path, byte[] data, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    // The plain constructor attaches no handlers. Both are added: the upload sends data unchanged,
    // and the buffer lets DefaultWebResponse read data and text.
    this.request = new UnityWebRequest(path, UnityWebRequest.kHttpVerbPOST);
    this.request.uploadHandler = new UploadHandlerRaw(data);
    this.request.downloadHandler = new DownloadHandlerBuffer();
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
  public void Post(MonoBehaviour context, URL path, Dictionary<string, string> parms,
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
  public IEnumerator Post(MonoBehaviour context, URL path, Dictionary<string, string> parms,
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
  private IEnumerator DoPost(MonoBehaviour context, URL path, Dictionary<string, string> parms,
                             Dictionary<string, string> headers, Action<IResponse> callback)
  {
    // JSON is used only when the Content-Type value is exactly "application/json". A value with a
    // charset suffix takes the form path.
    if (headers != null && headers.ContainsKey("Content-Type") &&
      headers["Content-Type"].Equals("application/json"))
    {
      // Builds a flat object whose values are all JSON strings, escaped as JSON writes them. For
      // a=1 and b=x this gives {"a": "1","b": "x"}; an empty parms gives {}.
      var data = string.Format("{{{0}}}", string.Join(",", parms.Select(p => string.Format("{0}: {1}", JsonConvert.ToString(p.Key), JsonConvert.ToString(p.Value))).ToArray()));
      // Same encoding as the JSON PUT path below.
      var rawData = RestAPI.Encoding.GetBytes(data);

      this.request = new UnityWebRequest(path, UnityWebRequest.kHttpVerbPOST);
      this.request.uploadHandler = new UploadHandlerRaw(rawData);
      this.request.downloadHandler = new DownloadHandlerBuffer();
    }
    else
    {
      // Otherwise UnityWebRequest.Post sends parms as a URL-encoded form.
      this.request = UnityWebRequest.Post(path, parms);
    }

    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Post the specified context, path, formData, completeCallback errorCallback and headers.
  /// </summary>
  /// <param name="context">Context.</param>
  /// <param name="path">Path.</param>
  /// <param name="parms">Form data.</param>
  /// <param name="completeCallback">Complete callback.</param>
  /// <param name="errorCallback">Error callback.</param>
  /// <param name="headers">Headers.</param>
  public void Post(MonoBehaviour context, URL path, List<IMultipartFormSection> parms,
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
  public IEnumerator Post(MonoBehaviour context, URL path, List<IMultipartFormSection> parms,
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
  private IEnumerator DoPost(MonoBehaviour context, URL path, List<IMultipartFormSection> parms,
                             Dictionary<string, string> headers, Action<IResponse> callback)
  {
    // A fresh boundary per request separates the multipart sections.
    this.request = UnityWebRequest.Post(path, parms, UnityWebRequest.GenerateBoundary());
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
  public void Put(MonoBehaviour context, URL path, byte[] data, RequestCompleteHandler completeCallback,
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
  public IEnumerator Put(MonoBehaviour context, URL path, byte[] data, Dictionary<string, string> headers = null)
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
  private IEnumerator DoPut(MonoBehaviour context, URL path, byte[] data, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    // UnityWebRequest.Put sends data as the body and attaches a download buffer.
    this.request = UnityWebRequest.Put(path, data);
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
  public void Put(MonoBehaviour context, URL path, Dictionary<string, string> parms,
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
  public IEnumerator Put(MonoBehaviour context, URL path, Dictionary<string, string> parms,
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
  private IEnumerator DoPut(MonoBehaviour context, URL path, Dictionary<string, string> parms,
                            Dictionary<string, string> headers, Action<IResponse> callback)
  {
    byte[] data;
    // Same exact Content-Type test and JSON shape as the POST path. Otherwise SerializeSimpleForm
    // gives URL-encoded bytes, e.g. a=1&b=x.
    if (headers != null && headers.ContainsKey("Content-Type") &&
      headers["Content-Type"].Equals("application/json"))
    {
      var json = string.Format("{{{0}}}", string.Join(",", parms.Select(p => string.Format("{0}: {1}", JsonConvert.ToString(p.Key), JsonConvert.ToString(p.Value))).ToArray()));
      data = RestAPI.Encoding.GetBytes(json);
    }
    else
    {
      data = UnityWebRequest.SerializeSimpleForm(parms);
    }

    this.request = UnityWebRequest.Put(path, data);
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
  public void Delete(MonoBehaviour context, URL path, RequestCompleteHandler completeCallback,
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
  public IEnumerator Delete(MonoBehaviour context, URL path, Dictionary<string, string> headers = null)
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
  private IEnumerator DoDelete(MonoBehaviour context, URL path, Dictionary<string, string> headers, Action<IResponse> callback)
  {
    // UnityWebRequest.Delete can leave downloadHandler null, and DefaultWebResponse reads
    // downloadHandler.data and text. A buffer is attached so those reads work.
    this.request = UnityWebRequest.Delete(path);
    if (this.request.downloadHandler == null)
    {
      this.request.downloadHandler = new DownloadHandlerBuffer();
    }

    yield return context.StartCoroutine(this.Send(context, this.request, headers, callback));
  }

  /// <summary>
  /// Send the specified context, path, method, headers and callback.
  /// </summary>
  /// <returns>The send.</returns>
  /// <param name="context">Context.</param>
  /// <param name="request">Request.</param>
  /// <param name="headers">Headers.</param>
  /// <param name="callback">Callback.</param>
  private IEnumerator Send(MonoBehaviour context, UnityWebRequest request, Dictionary<string, string> headers,
    Action<IResponse> callback)
  {
    // Null headers means none are set.
    if (headers != null)
    {
      foreach (var header in headers)
      {
        if (header.Key.Equals("Cookie"))
        {
          // Cookie goes through the non-public InternalSetRequestHeader, found by reflection,
          // instead of SetRequestHeader. If that method cannot be found, mi is null and Invoke
          // throws.
          var mi = request.GetType().GetMethod("InternalSetRequestHeader", BindingFlags.NonPublic | BindingFlags.Instance);
          mi.Invoke(request, new object[] { header.Key, header.Value });
        }
        else
        {
          request.SetRequestHeader(header.Key, header.Value);
        }
      }
    }

    // Url is the full URL, including scheme, host and query.
    this.url = request.url;
    // Yielding on Send suspends this coroutine until the transfer ends.
    yield return request.Send();

    // callback is null for the yieldable overloads.
    callback?.Invoke(this.GetResponse());
  }

  /// <summary>
  /// Response this request.
  /// </summary>
  /// <returns>The response.</returns>
  public IResponse GetResponse()
  {
    // Each call builds a new response from the current request's status, error, handlers and
    // headers.
    return new DefaultWebResponse(this, this.request);
  }
  #region IRequest implementation
  string IRequest.Url => this.Url;
  #endregion
}
