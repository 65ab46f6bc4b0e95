// Stands in for TouchScript (v8): the transform gesture the code listens to (Gesture, TransformGestureBase,
// ScreenTransformGesture), the touch visualizer and the imported example namespace. Touches come from the host's
// drag and scroll input (HostGestures.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript
{
	public interface ITouch { }
}

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		// The enabled gestures on active objects, which the host's input reaches.
		internal static readonly List<Gesture> Enabled = new List<Gesture>();

		static Gesture()
		{
			Host.OnReset += Enabled.Clear;
		}

		internal readonly List<ITouch> touches = new List<ITouch>();

		public IList<ITouch> ActiveTouches { get { return touches.AsReadOnly(); } }

		protected virtual void OnEnable()
		{
			Enabled.Add(this);
		}

		protected virtual void OnDisable()
		{
			Enabled.Remove(this);
		}
	}

	public abstract class TransformGestureBase : Gesture
	{
		private sealed class Touch : ITouch { }

		public event EventHandler<EventArgs> Transformed;

		public Vector3 DeltaPosition { get; private set; }
		public float DeltaScale { get; private set; } = 1;

		// One recognized transform: the touches go down, move by the deltas, and lift.
		internal void Perform(int touchCount, Vector3 deltaPosition, float deltaScale)
		{
			for (int i = 0; i < touchCount; i++)
				touches.Add(new Touch());
			DeltaPosition = deltaPosition;
			DeltaScale = deltaScale;
			try
			{
				if (Transformed != null)
					Transformed(this, EventArgs.Empty);
			}
			finally
			{
				touches.Clear();
				DeltaPosition = Vector3.zero;
				DeltaScale = 1;
			}
		}
	}

	public class ScreenTransformGesture : TransformGestureBase { }
}

namespace TouchScript.Behaviors.Visualizer
{
	public class TouchVisualizer : MonoBehaviour { }
}

namespace TouchScript.Examples.PanningTransformer
{
	public static class ImportedOnly { }
}
