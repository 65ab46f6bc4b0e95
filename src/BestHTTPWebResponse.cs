using System.Collections.Generic;

/// <summary>
/// Web response.
/// </summary>
public class BestHTTPWebResponse : WebResponse
{
  /// <summary>
  /// Initializes a new instance of the <see cref="BestHTTPWebResponse"/> class.
  /// </summary>
  /// <param name="request">Request.</param>
  /// <param name="isError">If set to <c>true</c> is error.</param>
  /// <param name="error">Error.</param>
  /// <param name="data">Data.</param>
  /// <param name="text">Text.</param>
  /// <param name="code">Code.</param>
  /// <param name="headers">Headers.</param>
  public BestHTTPWebResponse(IRequest request, bool isError, string error, byte[] data, string text, long code,
    Dictionary<string, string> headers) : base(request, isError, error, data, text, code, headers)
  {
  }
}
