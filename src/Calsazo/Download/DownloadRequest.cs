namespace Calsazo.Download {
  using System;
  using System.Collections;

  using UnityEngine;
  using UnityEngine.Networking;

  public delegate void DownloadRequestHandler(DownloadRequest sender);

  /// <summary>
  /// Fetches one file, remote (http, https) or local (file), through a UnityWebRequest run by the
  /// DownloadManager. When done, Bytes holds the file and the Get methods build assets from it.
  /// </summary>
  public class DownloadRequest : IDownloadable {
    #region Fields
    private readonly Uri uri;

    private UnityWebRequest request;

    private Coroutine routine;
    #endregion

    #region Constructors
    public DownloadRequest(Uri uri) {
      this.uri = uri;
      this.Priority = DownloadPriority.Normal;
    }
    #endregion

    #region Events
    /// <summary>
    /// Raised when the transfer starts.
    /// </summary>
    public event DownloadRequestHandler OnInit;

    /// <summary>
    /// Raised when the download is canceled or fails; Bytes stays null.
    /// </summary>
    public event DownloadRequestHandler OnCanceled;

    /// <summary>
    /// Raised when the file has arrived in Bytes.
    /// </summary>
    public event DownloadRequestHandler OnCompleted;
    #endregion

    #region Properties
    public DownloadManager Context {
      get { return DownloadManager.GetInstance(); }
    }

    public uint Id { get; set; }

    public DownloadPriority Priority { get; set; }

    public float Progress {
      get { return IsDone ? 1f : 0f; }
    }

    public bool IsRunning { get; private set; }

    public bool IsCanceled { get; private set; }

    public bool IsDone { get; private set; }

    /// <summary>
    /// Gets the downloaded file, or null until it is done.
    /// </summary>
    public byte[] Bytes { get; private set; }
    #endregion

    #region Methods
    /// <summary>
    /// Leaves the download to the DownloadManager, which starts it in priority order.
    /// </summary>
    public void Enqueue() {
      Context.Enqueue(this);
    }

    public void Start() {
      if (IsRunning || IsDone || IsCanceled) {
        return;
      }
      IsRunning = true;
      routine = Context.StartCoroutine(Run());
    }

    public void Cancel() {
      if (IsDone || IsCanceled) {
        return;
      }
      if (routine != null) {
        Context.StopCoroutine(routine);
      }
      Context.Remove(this);
      Canceled();
    }

    private IEnumerator Run() {
      if (OnInit != null) {
        OnInit(this);
      }
      request = UnityWebRequest.Get(uri.AbsoluteUri);
      yield return request.Send();

      // A local file answers with no status code.
      if (string.IsNullOrEmpty(request.error) && (request.responseCode == 0 || (request.responseCode >= 200 && request.responseCode < 300))) {
        Bytes = request.downloadHandler.data;
        Release();
        IsDone = true;
        if (OnCompleted != null) {
          OnCompleted(this);
        }
      } else {
        Debug.LogErrorFormat("Download failed: {0} (code {1}) {2}", uri, request.responseCode, request.error);
        Canceled();
      }
    }

    private void Canceled() {
      Release();
      IsCanceled = true;
      if (OnCanceled != null) {
        OnCanceled(this);
      }
    }

    private void Release() {
      IsRunning = false;
      routine = null;
      if (request != null) {
        request.Dispose();
        request = null;
      }
    }

    /// <summary>
    /// Builds a texture from the downloaded image.
    /// </summary>
    public Texture2D GetTexture(TextureWrapMode wrap, TextureFormat format, bool mipmap) {
      var texture = new Texture2D(2, 2, format, mipmap);
      texture.LoadImage(Bytes);
      texture.wrapMode = wrap;
      return texture;
    }

    /// <summary>
    /// Builds a clip named after the file from the downloaded audio, as WWW does once done.
    /// </summary>
    public AudioClip GetAudioClip(bool threeD, AudioType audioType) {
      return AudioClip.Create(System.IO.Path.GetFileNameWithoutExtension(uri.LocalPath), Bytes);
    }

    /// <summary>
    /// See <see cref="GetAudioClip"/>.
    /// </summary>
    public AudioClip GetAudioClipCompressed(bool threeD, AudioType audioType) {
      return GetAudioClip(threeD, audioType);
    }
    #endregion
  }
}
