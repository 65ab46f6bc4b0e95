// Stands in for TouchScript's input layer: the host's drag and scroll commands become transform gestures.
using System.Linq;
using TouchScript.Gestures;

namespace UnityEngine
{
	public static partial class Host
	{
		private static bool Reaches(Gesture gesture)
		{
			return gesture != null && gesture.enabled && gesture.gameObject.activeInHierarchy;
		}

		// A one-finger drag: the transform gestures of the nearest object, from the target up, that has any.
		static partial void GestureDrag(GameObject target, Vector2 delta)
		{
			for (var t = target.transform; t != null; t = t.parent)
			{
				var gestures = t.GetComponents<TransformGestureBase>().Where(Reaches).ToList();
				foreach (var gesture in gestures)
					gesture.Perform(1, new Vector3(delta.x, delta.y, 0), 1);
				if (gestures.Count > 0)
					return;
			}
		}

		// The wheel is a pinch on phones, which have no wheel (on desktop TouchScript sees no wheel): DeltaScale is
		// 1 + amount, so scrolling up spreads the fingers. A pinch lands on the UI's gestures when one is showing,
		// as the UI is in front of the scene, else on the scene's.
		static partial void GestureScroll(float amount)
		{
			if (!Application.isMobilePlatform)
				return;
			var gestures = Gesture.Enabled.OfType<TransformGestureBase>().Where(Reaches).ToList();
			var ui = gestures.Where(g => g.transform is RectTransform).ToList();
			foreach (var gesture in ui.Count > 0 ? ui : gestures)
				gesture.Perform(2, Vector3.zero, 1 + amount);
		}
	}
}
