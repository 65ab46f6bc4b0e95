using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Deferred calls run as coroutines of the behaviour, so they need it active and stop with it.
/// </summary>
public static class MonoBehaviourExtensions
{
    /// <summary>
    /// Runs the action after the given number of frames.
    /// </summary>
    public static void InvokeAfterFrames(this MonoBehaviour behaviour, Action action, int frames)
    {
        behaviour.StartCoroutine(AfterFrames(action, frames));
    }

    /// <summary>
    /// Runs the action after the given seconds.
    /// </summary>
    public static void Invoke(this MonoBehaviour behaviour, Action action, float seconds)
    {
        behaviour.StartCoroutine(AfterSeconds(action, seconds));
    }

    static IEnumerator AfterFrames(Action action, int frames)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }

    static IEnumerator AfterSeconds(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
