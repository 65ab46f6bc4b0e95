// Stands in for UnityEngine.Networking.UnityWebRequest (the 2017.1 API the app calls), its upload and download
// handlers and IMultipartFormSection. Send hands the request on to HttpClient; the answer becomes visible on the
// main loop, when the returned AsyncOperation (yielded in a coroutine) or isDone is polled, and as in Unity never in the
// frame that sent it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
  public interface IMultipartFormSection
  {
    string sectionName { get; }
    byte[] sectionData { get; }
    string fileName { get; }
    string contentType { get; }
  }

  public class UploadHandler : IDisposable
  {
    internal byte[] payload;
    internal string type;
    public void Dispose() { }
  }

  public class UploadHandlerRaw : UploadHandler
  {
    public UploadHandlerRaw(byte[] data) { payload = data; }
  }

  public class DownloadHandler : IDisposable
  {
    internal byte[] received;
    public byte[] data => received;
    public string text => received == null ? "" : Encoding.UTF8.GetString(received);
    public void Dispose() { }
  }

  public class DownloadHandlerBuffer : DownloadHandler { }

  public class UnityWebRequestAsyncOperation : AsyncOperation
  {
    public UnityWebRequest webRequest { get; }
    internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
    public override bool isDone => webRequest.isDone;
  }

  public class UnityWebRequest : IDisposable
  {
    public const string kHttpVerbPOST = "POST";

    public string url { get; set; }
    public string method { get; set; }
    public UploadHandler uploadHandler { get; set; }
    public DownloadHandler downloadHandler { get; set; }
    public long responseCode { get; private set; }
    public string error { get; private set; }

    readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
    Dictionary<string, string> responseHeaders;
    Task<HttpAnswer> task;
    CancellationTokenSource cancel;
    UnityWebRequestAsyncOperation operation;
    bool done;
    int sentFrame;

    public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

    public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

    public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");

    public static UnityWebRequest Put(string uri, byte[] bodyData) =>
      new UnityWebRequest(uri, "PUT") { uploadHandler = new UploadHandlerRaw(bodyData), downloadHandler = new DownloadHandlerBuffer() };

    public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => new UnityWebRequest(uri, kHttpVerbPOST)
    {
      uploadHandler = new UploadHandlerRaw(SerializeSimpleForm(formFields)) { type = "application/x-www-form-urlencoded" },
      downloadHandler = new DownloadHandlerBuffer()
    };

    public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary)
    {
      var b = Encoding.ASCII.GetString(boundary);
      return new UnityWebRequest(uri, kHttpVerbPOST)
      {
        uploadHandler = new UploadHandlerRaw(Multipart(multipartFormSections, b)) { type = "multipart/form-data; boundary=" + b },
        downloadHandler = new DownloadHandlerBuffer()
      };
    }

    // The multipart/form-data body of the sections (BestHTTP's binary fields too).
    internal static byte[] Multipart(IEnumerable<IMultipartFormSection> sections, string b)
    {
      var body = new MemoryStream();
      void Write(string s) { var bytes = Encoding.UTF8.GetBytes(s); body.Write(bytes, 0, bytes.Length); }
      foreach (var section in sections)
      {
        Write("--" + b + "\r\nContent-Disposition: form-data; name=\"" + section.sectionName + "\"" +
          (section.fileName != null ? "; filename=\"" + section.fileName + "\"" : "") + "\r\n");
        if (section.contentType != null) Write("Content-Type: " + section.contentType + "\r\n");
        Write("\r\n");
        body.Write(section.sectionData, 0, section.sectionData.Length);
        Write("\r\n");
      }
      Write("--" + b + "--\r\n");
      return body.ToArray();
    }

    public static byte[] GenerateBoundary()
    {
      const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
      return Encoding.ASCII.GetBytes(Enumerable.Range(0, 40).Select(_ => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
    }

    public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields) =>
      Encoding.UTF8.GetBytes(string.Join("&", formFields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));

    public void SetRequestHeader(string name, string value)
    {
      if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
      headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
      headers.Add(new KeyValuePair<string, string>(name, value));
    }

    // Unity's public SetRequestHeader refuses some headers (Cookie among them); callers reach this by reflection.
    void InternalSetRequestHeader(string name, string value) => SetRequestHeader(name, value);

    public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

    public AsyncOperation Send()
    {
      // A second Send gives back the first operation and sends nothing, whereas Unity throws an
      // InvalidOperationException once a request has been sent.
      if (operation != null) return operation;
      cancel = new CancellationTokenSource();
      sentFrame = Time.frameCount;
      task = HttpHandOn.Start(method, new Uri(url), headers, uploadHandler?.payload,
        uploadHandler == null ? null : uploadHandler.type ?? "application/octet-stream", null, cancel.Token);
      return operation = new UnityWebRequestAsyncOperation(this);
    }

    // Completion is taken in on the caller's (main) thread.
    public bool isDone
    {
      get
      {
        if (done || task == null || !task.IsCompleted || Time.frameCount == sentFrame) return done;
        var answer = task.Result;
        done = true;
        // On a transfer failure, error holds the .NET exception's message, not Unity's own texts
        // such as "Cannot resolve destination host", and responseCode stays 0.
        if (answer.Exception != null) { error = answer.Exception.Message; return true; }
        responseCode = answer.Code;
        if (answer.Code >= 400) error = "HTTP/1.1 " + answer.Code + " " + answer.Reason;
        responseHeaders = answer.Headers.GroupBy(h => h.Key).ToDictionary(g => g.Key, g => string.Join(", ", g.Select(h => h.Value)));
        if (downloadHandler != null) downloadHandler.received = answer.Body;
        return true;
      }
    }

    public void Dispose()
    {
      if (!done) cancel?.Cancel();
      uploadHandler?.Dispose();
      downloadHandler?.Dispose();
    }
  }
}
