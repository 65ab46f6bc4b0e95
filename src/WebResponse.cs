using System.Collections.Generic;

/// <summary>
/// Web response.
/// </summary>
public class WebResponse : IResponse
{
  /// <summary>
  /// Gets the data.
  /// </summary>
  /// <value>The data.</value>
  public byte[] Data => this.data;

  /// <summary>
  /// Gets a value indicating whether this instance is error.
  /// </summary>
  /// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
  public bool IsError => this.isError;

  /// <summary>
  /// Gets the error.
  /// </summary>
  /// <value>The error.</value>
  public string Error => this.error;

  /// <summary>
  /// Gets the request.
  /// </summary>
  /// <value>The request.</value>
  public IRequest Request => this.request;

  /// <summary>
  /// Gets the code.
  /// </summary>
  /// <value>The code.</value>
  public long Code => this.code;

  /// <summary>
  /// Gets the headers.
  /// </summary>
  /// <value>The headers.</value>
  public Dictionary<string, string> Headers => this.headers;

  /// <summary>
  /// Gets the text.
  /// </summary>
  /// <value>The text.</value>
  public string Text => this.text;

  /// <summary>
  /// The data.
  /// </summary>
  private byte[] data;

  /// <summary>
  /// The is error.
  /// </summary>
  private bool isError;

  /// <summary>
  /// The error.
  /// </summary>
  private string error;

  /// <summary>
  /// The request.
  /// </summary>
  private IRequest request;

  /// <summary>
  /// The code.
  /// </summary>
  private long code;

  /// <summary>
  /// The headers.
  /// </summary>
  private Dictionary<string, string> headers;

  /// <summary>
  /// The text.
  /// </summary>
  private string text;

  /// <summary>
  /// Initializes a new instance of the <see cref="WebResponse"/> class.
  /// </summary>
  /// <param name="request">Request.</param>
  /// <param name="isError">If set to <c>true</c> is error.</param>
  /// <param name="error">Error.</param>
  /// <param name="data">Data.</param>
  /// <param name="text">Text.</param>
  /// <param name="code">Code.</param>
  /// <param name="headers">Headers.</param>
  public WebResponse(IRequest request, bool isError, string error, byte[] data, string text, long code,
    Dictionary<string, string> headers)
  {
    // Values are stored as given; data and headers are kept by reference, not copied.
    this.request = request;
    this.isError = isError;
    this.error = error;
    this.data = data;
    this.text = text;
    this.code = code;
    this.headers = headers;
  }

  #region Methods

  /// <summary>
  /// Gets the header.
  /// </summary>
  /// <returns>The header.</returns>
  /// <param name="name">Name.</param>
  public string GetHeader(string name)
  {
    // Throws KeyNotFoundException for a missing name, and throws when headers is null, as for a
    // reply that never arrived. Name matching follows the dictionary's own comparer.
    return this.headers[name];
  }
  #endregion

  #region IDispose implementation
  /// <summary>
  /// Only content is cleared. Request and isError stay, so IsError still answers after disposal,
  /// while Code reads 0 and Headers is null.
  /// </summary>
  public void Dispose()
  {
    this.error = null;
    this.data = null;
    this.text = null;
    this.code = 0L;
    this.headers = null;
  }
  #endregion
}
