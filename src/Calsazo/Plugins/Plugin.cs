/*
 * Per-type singleton base for plugins that can create a hidden scene object carrying a listener
 * component, plus the exception thrown for features a platform lacks.
 */
using System;
using UnityEngine;

namespace Calsazo.Plugins
{
	public class PluginException : NotImplementedException
	{
		public PluginException(object obj) : base(String.Format("[{0}] Not implemented on this platform: {1}", obj.GetType().Name, Application.platform))
		{
		}
	}

	public abstract class Plugin<T> where T : class, new()
	{
		/// <summary>
		/// Built by the type initializer of Plugin&lt;T&gt;, once for each T.
		/// </summary>
		private static T instance = new T();

		public Plugin()
		{
		}

		public static T Instance
		{
			get { return Plugin<T>.instance; }
		}

		protected Plugin(System.Type listenerType) : this()
		{
			this.CreateListener(listenerType);
		}

		public string ListenerName
		{
			// Built from the runtime type name, so a subclass named AudioPlugin yields
			// "AudioPluginEventsListener".
			get { return String.Format("{0}EventsListener", this.GetType().Name); }
		}

		private void CreateListener(System.Type type)
		{
			GameObject obj = new GameObject(this.ListenerName);
			obj.hideFlags = HideFlags.HideInHierarchy;
			obj.AddComponent(type);

			// Kept across scene loads.
			UnityEngine.Object.DontDestroyOnLoad(obj);
		}
	}
}
