using UnityEngine.Networking;

/// <summary>
/// Default web response.
/// </summary>
public class DefaultWebResponse : WebResponse
{
  /// <summary>
  /// Initializes a new instance of the <see cref="DefaultWebResponse"/> class.
  /// </summary>
  /// <param name="request">Request.</param>
  /// <param name="unityWebRequest">Unity web request.</param>
  public DefaultWebResponse(DefaultWebRequest request, UnityWebRequest unityWebRequest) :
    base(
      request, !(unityWebRequest.responseCode >= 200L && unityWebRequest.responseCode < 300L),
      unityWebRequest.error, unityWebRequest.downloadHandler.data, unityWebRequest.downloadHandler.text,
      unityWebRequest.responseCode, unityWebRequest.GetResponseHeaders())
  {
  }
}
