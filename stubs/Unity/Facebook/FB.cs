// Stands in for the Facebook SDK for Unity (Facebook.Unity): sign-in, Graph API and sharing answer with a plain
// result on the next frame and print what would have been sent to Host.Out; nothing leaves the machine.
// The app link handed back is Application.absoluteURL (the start's --url).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
  public delegate void InitDelegate();
  public delegate void HideUnityDelegate(bool isUnityShown);
  public delegate void FacebookDelegate<T>(T result) where T : IResult;

  public enum HttpMethod { GET, POST, DELETE }

  public interface IResult
  {
    bool Cancelled { get; }
    string Error { get; }
    string RawResult { get; }
    IDictionary<string, object> ResultDictionary { get; }
  }

  public interface ILoginResult : IResult { AccessToken AccessToken { get; } }

  public interface IGraphResult : IResult
  {
    IList<object> ResultList { get; }
    Texture2D Texture { get; }
  }

  public interface IShareResult : IResult { string PostId { get; } }

  public interface IAppLinkResult : IResult
  {
    string Url { get; }
    string TargetUrl { get; }
    string Ref { get; }
    IDictionary<string, object> Extras { get; }
  }

  public class AccessToken
  {
    public string TokenString { get; }
    internal AccessToken(string tokenString) { TokenString = tokenString; }
  }

  // One plain successful answer: a dictionary, written out as JSON for RawResult.
  internal class Result : ILoginResult, IGraphResult, IShareResult, IAppLinkResult
  {
    public bool Cancelled => false;
    public string Error => null;
    public IDictionary<string, object> ResultDictionary { get; }
    public string RawResult => "{" + string.Join(",", ResultDictionary.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}";
    public AccessToken AccessToken { get; set; }
    public IList<object> ResultList { get; } = new List<object>();
    public Texture2D Texture => null;
    public string PostId => ResultDictionary.TryGetValue("post_id", out var id) ? (string)id : null;
    public string Url => Get("url");
    public string TargetUrl => Get("target_url");
    public string Ref => null;
    public IDictionary<string, object> Extras { get; } = new Dictionary<string, object>();
    public Result(params string[] pairs)
    {
      ResultDictionary = new Dictionary<string, object>();
      for (int i = 0; i < pairs.Length; i += 2) ResultDictionary[pairs[i]] = pairs[i + 1];
    }
    string Get(string key) => ResultDictionary.TryGetValue(key, out var v) ? (string)v : null;
  }

  public static class FB
  {
    static readonly List<Action> pending = new List<Action>();
    static int lastId;

    static FB()
    {
      Host.OnFrame += () => { var now = pending.ToArray(); pending.Clear(); foreach (var a in now) a(); };
      Host.OnReset += () => pending.Clear();
    }

    /// <summary>
    /// Always "0" in this stub; the real SDK gives the app id set in the project's Facebook
    /// settings.
    /// </summary>
    public static string AppId => "0";

    static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
    {
      if (callback != null) pending.Add(() => callback(result));
    }

    static string NewId() => "stand-in_" + ++lastId;

    /// <summary>
    /// onHideUnity and authResponse are ignored, and initialisation always succeeds on the next
    /// frame.
    /// </summary>
    public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
      if (onInitComplete != null) pending.Add(() => onInitComplete());
    }

    public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
    {
      var token = NewId();
      Host.Out.WriteLine(("FB login: " + string.Join(",", permissions ?? Enumerable.Empty<string>())).TrimEnd());
      Answer<ILoginResult>(callback, new Result("access_token", token) { AccessToken = new AccessToken(token) });
    }

    public static void LogOut() => Host.Out.WriteLine("FB logout");

    public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
      API(query, method, callback, formData?.Select(p => new KeyValuePair<string, object>(p.Key, p.Value)));

    public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
      API(query, method, callback, formData?.fields);

    static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IEnumerable<KeyValuePair<string, object>> fields)
    {
      // Tokens and secrets are not printed.
      var shown = (fields ?? Enumerable.Empty<KeyValuePair<string, object>>()).Select(f => f.Key + "=" +
        (f.Key.EndsWith("token") || f.Key.EndsWith("secret") ? "***" : f.Value is byte[] b ? "(" + b.Length + " bytes)" : f.Value));
      Host.Out.WriteLine(("FB API: " + method + " " + query + " " + string.Join(" ", shown)).TrimEnd());
      // Whatever the query and method, the answer holds only a new id and an empty ResultList, not
      // the Graph API's data.
      Answer<IGraphResult>(callback, new Result("id", NewId()));
    }

    /// <summary>
    /// Only link and linkName are printed; toId, linkCaption, linkDescription, picture and
    /// mediaSource are ignored.
    /// </summary>
    public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
      Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
    {
      Host.Out.WriteLine(("FB share: " + link + " " + linkName).TrimEnd());
      Answer<IShareResult>(callback, new Result("post_id", NewId()));
    }

    public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
      FacebookDelegate<IShareResult> callback = null)
    {
      Host.Out.WriteLine(("FB share: " + contentURL + " " + contentTitle).TrimEnd());
      Answer<IShareResult>(callback, new Result("post_id", NewId()));
    }

    public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) =>
      Answer<IAppLinkResult>(callback, new Result("url", Application.absoluteURL, "target_url", Application.absoluteURL));

    public static class Mobile
    {
      public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) => GetAppLink(callback);
    }
  }
}
