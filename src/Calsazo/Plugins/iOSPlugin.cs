using System;
using System.Runtime.InteropServices;

namespace Calsazo.Plugins
{
	/// <summary>
	/// Base of the iOS plugins. The native object lives in the app binary ("__Internal") and sends
	/// its events with UnitySendMessage to the listener object named here.
	/// </summary>
	public abstract class iOSPlugin : PlatformPlugin
	{
		[DllImport("__Internal")]
		private static extern string Calsazo_Plugin_GetListenerName(IntPtr instance);
		[DllImport("__Internal")]
		private static extern void Calsazo_Plugin_SetListenerName(IntPtr instance, string name);

		private IntPtr instance;

		/// <summary>
		/// The native instance is made first, so the listener name has somewhere to go.
		/// </summary>
		public iOSPlugin(string listenerName) : base(listenerName)
		{
			this.instance = this.Instantiate();

			this.SetListenerName(listenerName);
		}

		protected IntPtr Instance
		{
			get { return this.instance; }
		}

		protected abstract IntPtr Instantiate();

		public override string GetListenerName()
		{
			return Calsazo_Plugin_GetListenerName(this.instance);
		}

		public override void SetListenerName(string name)
		{
			Calsazo_Plugin_SetListenerName(this.instance, name);
		}
	}
}
