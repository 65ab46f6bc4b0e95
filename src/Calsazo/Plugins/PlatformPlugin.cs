/*
 * Root of the platform plugins: derived types must pass a listener name and provide its getter and
 * setter, while Init is an optional no-op hook.
 */
using System;

namespace Calsazo.Plugins
{
	public abstract class PlatformPlugin
	{
		private PlatformPlugin()
		{
		}

		public PlatformPlugin(String listenerName) : this()
		{
		}

		public virtual void Init()
		{
		}

		public abstract string GetListenerName();
		public abstract void SetListenerName(string name);
	}
}
