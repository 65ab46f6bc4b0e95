using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Web request interface. One instance carries one transfer at a time; GetResponse reads the
/// latest one once the yieldable call has finished.
/// </summary>
public interface IRequest : IDisposable
{
  /// <summary>
  /// Gets the URL of the last request sent.
  /// </summary>
  string Url { get; }

  IResponse GetResponse();

  IEnumerator Get(MonoBehaviour context, string path, Dictionary<string, string> headers = null);

  IEnumerator Post(MonoBehaviour context, string path, byte[] data, Dictionary<string, string> headers = null);

  IEnumerator Post(MonoBehaviour context, string path, Dictionary<string, string> parms,
    Dictionary<string, string> headers = null);

  IEnumerator Put(MonoBehaviour context, string path, byte[] data, Dictionary<string, string> headers = null);

  IEnumerator Put(MonoBehaviour context, string path, Dictionary<string, string> parms,
    Dictionary<string, string> headers = null);

  IEnumerator Delete(MonoBehaviour context, string path, Dictionary<string, string> headers = null);
}
