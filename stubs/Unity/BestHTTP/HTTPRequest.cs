// Stands in for the BestHTTP library: HTTPRequest, HTTPResponse, HTTPProxy, HTTPMethods, HTTPRequestStates.
// Send hands the request on to HttpClient; the request is an IEnumerator that a coroutine runs until the answer
// arrived, and the answer is taken in on that (main) thread, never in the frame that sent it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace BestHTTP
{
  /// <summary>
  /// Real BestHTTP also has Head, Patch and Options methods; this stub has only these four.
  /// </summary>
  public enum HTTPMethods { Get, Post, Put, Delete }

  /// <summary>
  /// Real BestHTTP also has Queued, Aborted, ConnectionTimedOut and TimedOut states. In this stub a
  /// request only goes from Initial to Processing on Send, then to Finished or Error in MoveNext. A
  /// Dispose during Processing cancels the transfer without changing State.
  /// </summary>
  public enum HTTPRequestStates { Initial, Processing, Finished, Error }

  public class HTTPProxy
  {
    public Uri Address { get; }
    public HTTPProxy(Uri address) { Address = address; }
  }

  public class HTTPResponse
  {
    public int StatusCode { get; internal set; }
    public byte[] Data { get; internal set; }
    public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
    // Header names in lower case, each with the values in the order received.
    public Dictionary<string, List<string>> Headers { get; } = new Dictionary<string, List<string>>();
  }

  public class HTTPRequest : IEnumerator, IDisposable
  {
    public Uri Uri { get; }
    public HTTPProxy Proxy { get; set; }
    public byte[] RawData { get; set; }
    public HTTPRequestStates State { get; private set; }
    public HTTPResponse Response { get; private set; }
    public Exception Exception { get; private set; }

    readonly HTTPMethods method;
    readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    readonly List<IMultipartFormSection> binaries = new List<IMultipartFormSection>();
    Task<HttpAnswer> task;
    CancellationTokenSource cancel;
    int sentFrame;

    public HTTPRequest(Uri uri, HTTPMethods methodType) { Uri = uri; method = methodType; }

    public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

    // With binary data the form goes as multipart/form-data, its fields as plain parts.
    public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType) =>
      binaries.Add(new Part(fieldName, content, fileName, mimeType));

    sealed class Part : IMultipartFormSection
    {
      public string sectionName { get; }
      public byte[] sectionData { get; }
      public string fileName { get; }
      public string contentType { get; }
      public Part(string name, byte[] data, string file, string type) { sectionName = name; sectionData = data; fileName = file; contentType = type; }
    }

    public HTTPRequest Send()
    {
      byte[] body = RawData;
      string type = null;
      if (body == null && binaries.Count > 0)
      {
        var boundary = Encoding.ASCII.GetString(UnityWebRequest.GenerateBoundary());
        body = UnityWebRequest.Multipart(fields.Select(f => (IMultipartFormSection)new Part(f.Key, Encoding.UTF8.GetBytes(f.Value), null, null)).Concat(binaries), boundary);
        type = "multipart/form-data; boundary=" + boundary;
      }
      else if (body == null && fields.Count > 0)
      {
        body = Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
        type = "application/x-www-form-urlencoded";
      }
      cancel = new CancellationTokenSource();
      sentFrame = UnityEngine.Time.frameCount;
      task = HttpHandOn.Start(method.ToString().ToUpperInvariant(), Uri, headers, body, type, Proxy?.Address, cancel.Token);
      State = HTTPRequestStates.Processing;
      return this;
    }

    // True while the request is still under way; takes the answer in once it arrived.
    public bool MoveNext()
    {
      if (State != HTTPRequestStates.Processing) return false;
      if (!task.IsCompleted || UnityEngine.Time.frameCount == sentFrame) return true;
      var answer = task.Result;
      if (answer.Exception != null)
      {
        Exception = answer.Exception;
        State = HTTPRequestStates.Error;
        return false;
      }
      Response = new HTTPResponse { StatusCode = answer.Code, Data = answer.Body };
      foreach (var h in answer.Headers)
      {
        var name = h.Key.ToLowerInvariant();
        if (!Response.Headers.TryGetValue(name, out var values)) Response.Headers[name] = values = new List<string>();
        values.Add(h.Value);
      }
      State = HTTPRequestStates.Finished;
      return false;
    }

    public object Current => null;

    public void Reset() { }

    public void Dispose()
    {
      if (State == HTTPRequestStates.Processing) cancel.Cancel();
    }
  }
}
