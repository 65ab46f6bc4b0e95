using UnityEngine;

namespace Calsazo.Plugins
{
	/// <summary>
	/// Sends plugin events to a GameObject found by name, which must exist in the scene.
	/// </summary>
	public abstract class StandalonePlatformPlugin : PlatformPlugin
	{
		private string listenerName;

		private GameObject listener;

		public StandalonePlatformPlugin(string listenerName)
			: base(listenerName)
		{
			this.listenerName = listenerName;

			// Looked up here rather than through the overridable SetListenerName, which a native
			// plugin can only take once its own constructor has made its instance.
			this.listener = GameObject.Find(this.listenerName);
		}

		private GameObject Listener
		{
			get
			{
				// Unity's null check also covers a destroyed object, so the object is looked up
				// again after a scene change.
				if (!this.listener)
				{
					this.listener = GameObject.Find(this.listenerName);
				}

				return this.listener;
			}
		}

		public override string GetListenerName()
		{
			return this.listenerName;
		}

		public override void SetListenerName(string name)
		{
			this.listenerName = name;
			// The lookup is redone right away so the cached object matches the new name.
			this.listener = GameObject.Find(this.listenerName);
		}

		protected void SendMessage(string methodName, object param)
		{
			this.Listener.SendMessage(methodName, param);
		}

		protected void SendMessage(string methodName)
		{
			this.Listener.SendMessage(methodName);
		}
	}
}
