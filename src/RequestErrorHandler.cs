/// <summary>
/// Called with the response of a request that failed.
/// </summary>
public delegate void RequestErrorHandler(IResponse response);
