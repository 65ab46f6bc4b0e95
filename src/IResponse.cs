using System;

/// <summary>
/// Web response interface.
/// </summary>
public interface IResponse : IDisposable
{
  byte[] Data { get; }

  bool IsError { get; }

  string Error { get; }

  IRequest Request { get; }

  long Code { get; }

  string Text { get; }
}
