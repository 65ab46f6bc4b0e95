// Stands in for UnityEngine's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // Yielded until isDone; the networking stand-ins set done (or override isDone).
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        /// <summary>
        /// Only isDone exists here, while Unity's AsyncOperation also offers progress and a
        /// completed event.
        /// </summary>
        public virtual bool isDone { get { return done; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Poll }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done, stopped;
        internal Wait wait;
        internal double until;
        internal int frame;
        internal object waitObject;
        internal List<Coroutine> waiters;

        internal Coroutine() { }
    }
}
