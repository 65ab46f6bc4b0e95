/// <summary>
/// Called with the response of a request that succeeded.
/// </summary>
public delegate void RequestCompleteHandler(IResponse response);
