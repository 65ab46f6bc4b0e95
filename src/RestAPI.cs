using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RestAPI : Controller<RestAPI>
{
  /// <summary>
  /// The values are distinct bits, but every switch in this class matches whole values only, so a
  /// combined flag never hits a specific case.
  /// </summary>
  [Flags]
  public enum Format
  {
    Default = 1,
    Xml = 2,
    Json = 4,
    FormUrlEncoded = 8
  }

  /// <summary>
  /// The method reaches GetHeaders, but the base header set ignores it; only an override of
  /// GetHeaders can make use of it.
  /// </summary>
  [Flags]
  public enum Method
  {
    Get = 1,
    Post = 2,
    Put = 4,
    Delete = 8
  }

  /// <summary>
  /// This one encoding turns serialized request bodies into bytes and turns response bytes back
  /// into text, so both directions are UTF-8.
  /// </summary>
  public static readonly System.Text.Encoding Encoding = System.Text.Encoding.UTF8;

  private string token;

  IJsonSerializer jsonSerializer = new DefaultJsonSerializer();

  #region URLs

  private static string TokenEndpoint => DataLoader<Config, ConfigData>.GetInstance().GetPath("api_token_endpoint");

  /// <summary>
  /// This is evaluated anew on every access, so the tick count passed as {1} differs between calls.
  /// The chosen config key depends on whether the viewer is in full mode at the moment of the call.
  /// </summary>
  private static string DataEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath(Controller<AppLogic>.GetInstance().IsFullViewer ? "api_data_full_endpoint" : "api_data_endpoint"), "json", DateTime.Now.Ticks);
  private static string PanoramaEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_panorama_endpoint"), "json", DateTime.Now.Ticks);
  private static string PanoramaPlainEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_panorama_plain_endpoint"), "json", DateTime.Now.Ticks);

  private static string PoiTypeEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_poi_type_endpoint"), "json", DateTime.Now.Ticks);

  private static string ShowcaseEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_showcase_endpoint"), "json", DateTime.Now.Ticks);
  /// <summary>
  /// The "{0}" argument puts a literal placeholder back where the template's own {0} was, so the
  /// result still needs a second String.Format with the id. "json" and the tick count fill {1} and
  /// {2}. For an example template "panorama/{0}/poi.{1}?t={2}", this yields
  /// "panorama/{0}/poi.json?t=638..." and then "panorama/7/poi.json?t=638...".
  /// </summary>
  private static string PanoramaPoiEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_panorama_poi_endpoint"), "{0}", "json", DateTime.Now.Ticks);
  /// <summary>
  /// Only "json" is supplied here, so the template may use {0} alone. Any higher placeholder makes
  /// String.Format throw as soon as the property is read.
  /// </summary>
  private static string PoiSearchEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_poi_search_endpoint"), "json");
  /// <summary>
  /// This uses the same two-stage formatting as PanoramaPoiEndpoint. {0} stays open for GetPoi to
  /// fill with the id, so the result must always be formatted once more before use.
  /// </summary>
  private static string PoiEndpoint => System.String.Format(DataLoader<Config, ConfigData>.GetInstance().GetPath("api_poi_endpoint"), "{0}", "json", DateTime.Now.Ticks);

  #endregion URLs

  #region High-Level API

  /// <summary>
  /// The raw response body is stored as the token and later sent by Search as X-CSRF-Token. Until
  /// this call succeeds, that header value is null.
  /// </summary>
  public void GetToken(Action<IResponse> errorCallback, Action callback)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, TokenEndpoint, response =>
    {
      // process response
      token = response.Text;

      // continue application flow
      callback();
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  public void GetData(Action<IResponse> errorCallback, Action<Data> callback)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, DataEndpoint, (Data response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  public void GetPanoramas(Action<IResponse> errorCallback, Action<List<ManPanoramaData>> callback)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, PanoramaEndpoint, (List<ManPanoramaData> response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  public void GetPlainPanoramas(Action<IResponse> errorCallback, Action<List<PanoramaPlainData>> callback)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, PanoramaPlainEndpoint, (List<PanoramaPlainData> response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  public void GetPoiTypes(Action<IResponse> errorCallback, Action<List<PoiTypeData>> callback)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, PoiTypeEndpoint, (List<PoiTypeData> response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  public void GetShowcases(Action<IResponse> errorCallback, Action<List<ShowcaseData>> callback)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, ShowcaseEndpoint, (List<ShowcaseData> response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  /// <summary>
  /// The id fills the {0} that PanoramaPoiEndpoint leaves open.
  /// </summary>
  public void GetPanoramaPoi(uint id, Action<IResponse> errorCallback, Action<List<PoiData>> callback)
  {
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, String.Format(PanoramaPoiEndpoint, id), (List<PoiData> response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  /// <summary>
  /// This depends on GetToken having completed first. The query, the current culture's two-letter
  /// language and the unpublished flag travel in the JSON body, and the response is decoded as a
  /// list of PoiData.
  /// </summary>
  public void Search(string query, Action<IResponse> errorCallback, Action<List<PoiData>> callback, bool includeUnpublished)
  {
    // build up request
    var request = CreateRequest<BestHTTPWebRequest>();

    // prepare headers
    Dictionary<string, string> headers = new Dictionary<string, string>
    {
      ["X-CSRF-Token"] = token
    };

    // initiate post parameters
    QueryData data = new QueryData
    {
      Query = query,
      Language = DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture.TwoLetterISOLanguageName,
      IncludeUnpublished = includeUnpublished
    };

    // call method
    Post(request, Format.Json, Format.Json, String.Format(PoiSearchEndpoint, query), data, (List<PoiData> response) => { callback(response); }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    }, headers);
  }

  public void GetPoi(uint id, Action<IResponse> errorCallback, Action<PoiData> callback)
  {
    var request = CreateRequest<BestHTTPWebRequest>();

    // call method
    Get(request, Format.Json, string.Format(PoiEndpoint, id), (PoiData response) =>
    {
      // continue application flow
      callback(response);
    }, response =>
    {
      // output debug information
      OnApiError(response);
      errorCallback(response);
    });
  }

  /// <summary>
  /// This logs the request URL, status code and body text. Callers still receive the response in
  /// their own error callback afterwards.
  /// </summary>
  private void OnApiError(IResponse response)
  {
    Debug.LogError("Api error: [Url] - " + response.Request.Url + " [Code] - " + response.Code + " [Text] - " + response.Text);
  }
  #endregion High-Level API

  #region BaseMethods

  /// <summary>
  /// The getter is private, so only this class reads the serializer. Assigning a new one changes
  /// every later JSON Serialize and Deserialize call, including the decoding of requests still in
  /// flight.
  /// </summary>
  public IJsonSerializer JsonSerializer
  {
    private get { return jsonSerializer; }
    set { jsonSerializer = value; }
  }

  /// <summary>
  /// There is nothing to set up, so completion is reported at once.
  /// </summary>
  public override void Init()
  {
    InitCompleted();
  }

  public override void Load()
  {
    // Base loading runs before completion is signalled.
    base.Load();
    LoadCompleted();
  }

  /// <summary>
  /// The new() constraint lets Activator build the request. CheckRequest reads the response from
  /// the request object, so each call needs its own instance.
  /// </summary>
  public T CreateRequest<T>() where T : IRequest, new()
  {
    return Activator.CreateInstance<T>();
  }

  private void CheckRequest(IRequest request, Action<IResponse> successCallback, Action<IResponse> errorCallback = null)
  {
    IResponse response = request.GetResponse();
    // Success means an empty Error and a status from 200 to 301 inclusive. A 301 passes as
    // success, while 302 and above go to the error path.
    if (String.IsNullOrEmpty(response.Error) && response.Code >= 200 && response.Code < 302)
    {
      successCallback(response);
    }
    else
    {
      // With no error callback, a failure is only logged and the caller is never called back.
      if (errorCallback != null)
        errorCallback(response);
      else
        Debug.LogErrorFormat("Error: {0} - {1}", response.Code, response.Error);
    }
  }

  public string Serialize<T>(Format format, T data) where T : class
  {
    // Format.Default, or a combined flag such as Xml | Json, falls through to JSON here.
    switch (format)
    {
      case Format.FormUrlEncoded:
        {
          var parms = new Dictionary<string, string>();
          // A null data argument throws here, but only on the form path.
          Type type = data.GetType();

          // add body content to the parameters dictionary
          foreach (var f in type.GetFields().Where(f => f.IsPublic))
          {
            var value = f.GetValue(data);
            // A null field value becomes an empty value after the join, the same as a null
            // property.
            parms.Add(f.Name, value != null ? value.ToString() : null);
          }

          // add body content to the parameters dictionary
          foreach (var p in type.GetProperties().Where(p => p.CanRead))
          {
            object value;
            // Enum properties are sent by their name through ToString.
            if (p.PropertyType.IsEnum)
            {
              var v = p.GetValue(data, null);
              value = v != null ? v.ToString() : null;
            }
            else
              value = p.GetValue(data, null);
            parms.Add(p.Name, value != null ? value.ToString() : String.Empty);
          }

          // Values are joined as their ToString text, URL-escaped. For example, a field A = "1 & 2"
          // and a null property B give "A=1%20%26%202&B=".
          return String.Join("&", (from p in parms select String.Format("{0}={1}", p.Key, Uri.EscapeDataString(p.Value ?? String.Empty))).ToArray());
        }
      case Format.Xml:
        string xml;
        ObjectXmlSerializer<T>.SaveString(data, out xml);
        return xml;
      case Format.Json:
      default:
        return JsonSerializer.ToJson(data);
    }
  }

  public T Deserialize<T>(Format format, IResponse response) where T : class
  {
    return Deserialize<T>(format, response.Data);
  }

  public T Deserialize<T>(Format format, byte[] data) where T : class
  {
    return Deserialize<T>(format, ByteArrayToString(data));
  }

  public T Deserialize<T>(Format format, string data) where T : class
  {
    // Anything other than exactly Xml is parsed as JSON.
    switch (format)
    {
      case Format.Xml:
        return ObjectXmlSerializer<T>.LoadString(data);
      case Format.Json:
      default:
        return JsonSerializer.FromJson<T>(data);
    }
  }

  public static string ByteArrayToString(byte[] data)
  {
    // A null array throws ArgumentNullException from Encoding.GetString.
    return Encoding.GetString(data);
  }

  /// <summary>
  /// This is virtual so a subclass can vary headers by format or method. The base set holds only
  /// Content-Type and Accept, and each is omitted when its MIME type is null.
  /// </summary>
  protected virtual Dictionary<string, string> GetHeaders(Format contentType, Format accept, Method method)
  {
    string contentTypeStr = GetFormatMimeType(contentType);
    string acceptStr = GetFormatMimeType(accept);

    var headers = new Dictionary<string, string>();
    if (!String.IsNullOrEmpty(contentTypeStr))
      headers["Content-Type"] = contentTypeStr;
    if (!String.IsNullOrEmpty(acceptStr))
      headers["Accept"] = acceptStr;
    return headers;
  }

  private string GetFormatMimeType(Format format)
  {
    // Default or a combined flag yields null, which GetHeaders takes as "send no header".
    switch (format)
    {
      case Format.Xml:
        return "application/xml";
      case Format.Json:
        return "application/json";
      case Format.FormUrlEncoded:
        return "application/x-www-form-urlencoded";
      default:
        return null;
    }
  }

  private Dictionary<string, string> GetHeaders(Format contentType, Format accept, Method method, Dictionary<string, string> additionalHeaders)
  {
    var headers = GetHeaders(contentType, accept, method);

    // With no additional headers, the result holds just Content-Type and Accept.
    if (additionalHeaders != null)
      headers = headers.Merge(additionalHeaders);

    return headers;
  }

  //----------------------
  /// <summary>
  /// Send a HTTP DELETE request to the specified path with the given request and content types.
  /// </summary>
  public void Delete(IRequest request, Format contentType, Format accept, string path, Action<IResponse> successCallback, Action<IResponse> errorCallback)
  {
    Delete(request, contentType, accept, path, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP DELETE request to the specified path with the given request and content types and additional headers.
  /// </summary>
  public void Delete(IRequest request, Format contentType, Format accept, string path, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    StartCoroutine(DoDelete(request, contentType, accept, path, successCallback, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP DELETE request to the specified path with the given request and content types.
  /// </summary>
  public IEnumerator Delete(IRequest request, Format contentType, Format accept, string path)
  {
    yield return StartCoroutine(Delete(request, contentType, accept, path, null));
  }

  /// <summary>
  /// Send a HTTP DELETE request to the specified path with the given request and content types and additional headers.
  /// </summary>
  public IEnumerator Delete(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> additionalHeaders)
  {
    // DELETE sends no body; the content type only affects the headers.
    yield return StartCoroutine(request.Delete(this, path, GetHeaders(contentType, accept, Method.Delete, additionalHeaders)));
  }

  private IEnumerator DoDelete(IRequest request, Format contentType, Format accept, string path, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(Delete(request, contentType, accept, path, GetHeaders(contentType, accept, Method.Delete, additionalHeaders)));
    CheckRequest(request, successCallback, errorCallback);
  }

  //----------------------
  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types.
  /// </summary>
  public void Get(IRequest request, Format accept, string path, Action<IResponse> successCallback, Action<IResponse> errorCallback)
  {
    Get(request, accept, path, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types and additional headers.
  /// </summary>
  public void Get(IRequest request, Format accept, string path, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    StartCoroutine(DoGet(request, accept, path, successCallback, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types.
  /// </summary>
  public void Get<T>(IRequest request, Format accept, string path, Action<T> successCallback, Action<IResponse> errorCallback) where T : class
  {
    Get(request, accept, path, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types and additional headers.
  /// </summary>
  public void Get<T>(IRequest request, Format accept, string path, Action<T> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders) where T : class
  {
    Get(request, accept, path, successCallback, errorCallback, additionalHeaders, null);
  }

  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types and additional headers.
  /// </summary>
  public void Get<T>(IRequest request, Format accept, string path, Action<T> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders, Func<RestAPI, IRequest, Format, IResponse, T> serializationCallback) where T : class
  {
    StartCoroutine(DoGet(request, accept, path, response =>
    {
            // Decoding happens inside the success path. A parse exception thrown here escapes the
            // coroutine instead of reaching errorCallback. A non-null serializationCallback
            // replaces the default decoding by the accept format.
            T result = null;
            if (serializationCallback != null)
        result = serializationCallback(this, request, accept, response);
      else
        result = Deserialize<T>(accept, response);

      successCallback(result);
    }, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types.
  /// </summary>
  public IEnumerator Get(IRequest request, Format accept, string path)
  {
    yield return StartCoroutine(Get(request, accept, path, null));
  }

  /// <summary>
  /// Send a HTTP GET request to the specified path with the given request and accept types and additional headers.
  /// </summary>
  public IEnumerator Get(IRequest request, Format accept, string path, Dictionary<string, string> additionalHeaders)
  {
    // GET always passes Format.Default as the content type, so no Content-Type header goes out on
    // a GET.
    yield return StartCoroutine(request.Get(this, path, GetHeaders(Format.Default, accept, Method.Get, additionalHeaders)));
  }

  private IEnumerator DoGet(IRequest request, Format accept, string path, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(Get(request, accept, path, GetHeaders(Format.Default, accept, Method.Get, additionalHeaders)));
    // This runs only after the nested coroutine has finished, so GetResponse sees the completed
    // response. DoDelete, DoPost and DoPut follow the same order.
    CheckRequest(request, successCallback, errorCallback);
  }

  //----------------------
  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Post(IRequest request, Format contentType, Format accept, string path, byte[] data, Action<IResponse> successCallback, Action<IResponse> errorCallback)
  {
    Post(request, contentType, accept, path, data, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Post(IRequest request, Format contentType, Format accept, string path, byte[] data, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    StartCoroutine(DoPost(request, contentType, accept, path, data, successCallback, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types.
  /// </summary>
  public IEnumerator Post(IRequest request, Format contentType, Format accept, string path, byte[] data)
  {
    yield return StartCoroutine(Post(request, contentType, accept, path, data, null));
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public IEnumerator Post(IRequest request, Format contentType, Format accept, string path, byte[] data, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(request.Post(this, path, data, GetHeaders(contentType, accept, Method.Post, additionalHeaders)));
  }

  private IEnumerator DoPost(IRequest request, Format contentType, Format accept, string path, byte[] data, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(Post(request, contentType, accept, path, data, GetHeaders(contentType, accept, Method.Post, additionalHeaders)));
    CheckRequest(request, successCallback, errorCallback);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Post(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms, Action<IResponse> successCallback, Action<IResponse> errorCallback)
  {
    Post(request, contentType, accept, path, parms, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Post(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    StartCoroutine(DoPost(request, contentType, accept, path, parms, successCallback, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types.
  /// </summary>
  public IEnumerator Post(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms)
  {
    yield return StartCoroutine(Post(request, contentType, accept, path, parms, null));
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public IEnumerator Post(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(request.Post(this, path, parms, GetHeaders(contentType, accept, Method.Post, additionalHeaders)));
  }

  private IEnumerator DoPost(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(Post(request, contentType, accept, path, parms, GetHeaders(contentType, accept, Method.Post, additionalHeaders)));
    CheckRequest(request, successCallback, errorCallback);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Post<T>(IRequest request, Format contentType, Format accept, string path, T postData, Action<IResponse> successCallback, Action<IResponse> errorCallback) where T : class
  {
    Post(request, contentType, accept, path, postData, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Post<T>(IRequest request, Format contentType, Format accept, string path, T postData, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders) where T : class
  {
    // The body is serialized by contentType and sent as UTF-8 bytes. The response is handed to
    // successCallback undecoded.
    Post(request, contentType, accept, path, Encoding.GetBytes(Serialize(contentType, postData)), successCallback, errorCallback, additionalHeaders);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Post<T, U>(IRequest request, Format contentType, Format accept, string path, T postData, Action<U> successCallback, Action<IResponse> errorCallback) where T : class where U : class
  {
    Post(request, contentType, accept, path, postData, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP POST request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Post<T, U>(IRequest request, Format contentType, Format accept, string path, T postData, Action<U> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders) where T : class where U : class
  {
    Post(request, contentType, accept, path, postData, successCallback, errorCallback, additionalHeaders, null);
  }

  /// <summary>
  /// The request body is encoded by contentType and the response is decoded by accept, so the two
  /// formats may differ.
  /// </summary>
  public void Post<T, U>(IRequest request, Format contentType, Format accept, string path, T postData, Action<U> successCallback, Action<IResponse> errorCallback,
      Dictionary<string, string> additionalHeaders, Func<RestAPI, IRequest, Format, IResponse, U> serializationCallback)
      where T : class where U : class
  {
    string postDataString = Serialize(contentType, postData);
    var bytes = Encoding.GetBytes(postDataString);

    StartCoroutine(DoPost(request, contentType, accept, path, bytes, response =>
    {
      // As in Get<T>, decoding errors here bypass errorCallback, and serializationCallback takes
      // precedence over Deserialize.
      U result = null;
      if (serializationCallback != null)
        result = serializationCallback(this, request, accept, response);
      else
        result = Deserialize<U>(accept, response);

      successCallback(result);
    }, errorCallback, additionalHeaders));
  }

  //----------------------
  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Put(IRequest request, Format contentType, Format accept, string path, byte[] data, Action<IResponse> successCallback, Action<IResponse> errorCallback)
  {
    Put(request, contentType, accept, path, data, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Put(IRequest request, Format contentType, Format accept, string path, byte[] data, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    StartCoroutine(DoPut(request, contentType, accept, path, data, successCallback, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types.
  /// </summary>
  public IEnumerator Put(IRequest request, Format contentType, Format accept, string path, byte[] data)
  {
    yield return StartCoroutine(Put(request, contentType, accept, path, data, null));
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public IEnumerator Put(IRequest request, Format contentType, Format accept, string path, byte[] data, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(request.Put(this, path, data, GetHeaders(contentType, accept, Method.Put, additionalHeaders)));
  }

  private IEnumerator DoPut(IRequest request, Format contentType, Format accept, string path, byte[] data, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(Put(request, contentType, accept, path, data, GetHeaders(contentType, accept, Method.Put, additionalHeaders)));
    CheckRequest(request, successCallback, errorCallback);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Put(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> postData, Action<IResponse> successCallback, Action<IResponse> errorCallback)
  {
    Put(request, contentType, accept, path, postData, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Put(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> postData, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    StartCoroutine(DoPut(request, contentType, accept, path, postData, successCallback, errorCallback, additionalHeaders));
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types.
  /// </summary>
  public IEnumerator Put(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms)
  {
    yield return StartCoroutine(Put(request, contentType, accept, path, parms, null));
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public IEnumerator Put(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(request.Put(this, path, parms, GetHeaders(contentType, accept, Method.Put, additionalHeaders)));
  }

  private IEnumerator DoPut(IRequest request, Format contentType, Format accept, string path, Dictionary<string, string> parms, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders)
  {
    yield return StartCoroutine(Put(request, contentType, accept, path, parms, GetHeaders(contentType, accept, Method.Put, additionalHeaders)));
    CheckRequest(request, successCallback, errorCallback);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Put<T>(IRequest request, Format contentType, Format accept, string path, T postData, Action<IResponse> successCallback, Action<IResponse> errorCallback) where T : class
  {
    Put(request, contentType, accept, path, postData, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Put<T>(IRequest request, Format contentType, Format accept, string path, T postData, Action<IResponse> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders) where T : class
  {
    Put(request, contentType, accept, path, Encoding.GetBytes(Serialize(contentType, postData)), successCallback, errorCallback, additionalHeaders);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types.
  /// </summary>
  public void Put<T, U>(IRequest request, Format contentType, Format accept, string path, T postData, Action<U> successCallback, Action<IResponse> errorCallback) where T : class where U : class
  {
    Put(request, contentType, accept, path, postData, successCallback, errorCallback, null);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Put<T, U>(IRequest request, Format contentType, Format accept, string path, T postData, Action<U> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders) where T : class where U : class
  {
    Put(request, contentType, accept, path, postData, successCallback, errorCallback, additionalHeaders, null);
  }

  /// <summary>
  /// Send a HTTP PUT request to the specified path with the given request, content, and accept types and additional headers.
  /// </summary>
  public void Put<T, U>(IRequest request, Format contentType, Format accept, string path, T postData, Action<U> successCallback, Action<IResponse> errorCallback, Dictionary<string, string> additionalHeaders, Func<RestAPI, IRequest, Format, IResponse, U> serializationCallback)
     where T : class where U : class
  {
    string postDataString = Serialize(contentType, postData);
    byte[] bytes = Encoding.GetBytes(postDataString);

    StartCoroutine(DoPut(request, contentType, accept, path, bytes, response =>
    {
      // As in Post<T, U>, decoding errors here bypass errorCallback, and serializationCallback
      // takes precedence over Deserialize.
      U result = null;
      if (serializationCallback != null)
        result = serializationCallback(this, request, accept, response);
      else
        result = Deserialize<U>(accept, response);

      successCallback(result);
    }, errorCallback, additionalHeaders));
  }
  #endregion

}
