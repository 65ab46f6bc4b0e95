// Stand-in plumbing shared by the UnityWebRequest and BestHTTP stand-ins: hands a request on to
// System.Net.Http.HttpClient. The transfer runs on the thread pool; callers poll the task from the main loop.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
  internal sealed class HttpAnswer
  {
    public int Code;
    public string Reason;
    public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
    public byte[] Body;
    public Exception Exception;
  }

  internal static class HttpHandOn
  {
    static readonly HttpClient Client = new HttpClient();

    // headers: as given by the caller (a Content-* header goes on the body); a null value is not sent.
    public static Task<HttpAnswer> Start(string method, Uri uri, IEnumerable<KeyValuePair<string, string>> headers,
      byte[] body, string contentType, Uri proxy, CancellationToken cancel)
    {
      // A file:// address (the cache on disk) is read from the disk, as the engine does.
      if (uri.IsFile)
        return Task.Run(() =>
        {
          try { return new HttpAnswer { Code = 200, Body = System.IO.File.ReadAllBytes(uri.LocalPath) }; }
          catch (Exception e) { return new HttpAnswer { Exception = e }; }
        });
      var message = new HttpRequestMessage(new HttpMethod(method), uri);
      if (body != null)
      {
        message.Content = new ByteArrayContent(body);
        if (contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
      }
      foreach (var h in headers)
      {
        if (h.Value == null) continue;
        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
        {
          if (message.Content == null) continue;
          message.Content.Headers.Remove(h.Key);
          message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
        }
        else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
      }
      return Task.Run(async () =>
      {
        var answer = new HttpAnswer();
        var client = proxy == null ? Client : new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true });
        try
        {
          using var response = await client.SendAsync(message, cancel);
          answer.Code = (int)response.StatusCode;
          answer.Reason = response.ReasonPhrase;
          answer.Body = await response.Content.ReadAsByteArrayAsync(cancel);
          foreach (var h in response.Headers) foreach (var v in h.Value) answer.Headers.Add(new KeyValuePair<string, string>(h.Key, v));
          foreach (var h in response.Content.Headers) foreach (var v in h.Value) answer.Headers.Add(new KeyValuePair<string, string>(h.Key, v));
        }
        catch (Exception e)
        {
          answer = new HttpAnswer { Exception = e.InnerException ?? e };
        }
        finally
        {
          message.Dispose();
          if (client != Client) client.Dispose();
        }
        return answer;
      });
    }
  }
}
