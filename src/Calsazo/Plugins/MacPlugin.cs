using System;
using System.Runtime.InteropServices;

using UnityEngine;

namespace Calsazo.Plugins
{
	public abstract class MacPlugin : StandalonePlatformPlugin
	{
		protected IntPtr instance;

		//Function for connecting the Unity message system to C++
		[DllImport("Plugins")]
		private static extern string Calsazo_Plugin_ConnectCallback([MarshalAs(UnmanagedType.FunctionPtr)]UnityCallbackDelegate callback);

		//Functions for the listener name
		[DllImport("Plugins")]
		private static extern string Calsazo_Plugin_GetListenerName(IntPtr instance);
		[DllImport("Plugins")]
		private static extern void Calsazo_Plugin_SetListenerName(IntPtr instance, string name);

		/// <summary>
		/// The native instance must exist before SetListenerName below, which passes it to the
		/// plugin.
		/// </summary>
		public MacPlugin(string listenerName) : base(listenerName)
		{
			this.instance = this.Instantiate();

			//Set the name of the gameobject that will recieve the events (GameObject must exists)
			this.SetListenerName(listenerName);

			//Tell the plugin how to issue Unity messages (to native messages conversation)
			Calsazo_Plugin_ConnectCallback(new UnityCallbackDelegate((objectNamePtr, methodNamePtr, dataPtr) =>
			{
				// Native code names the target object, the method and an optional string argument.
				string objectName = Marshal.PtrToStringAuto(objectNamePtr);

				var obj = GameObject.Find(objectName);
				// Messages for objects that cannot be found are dropped silently.
				if (obj)
				{
					string methodName = Marshal.PtrToStringAuto(methodNamePtr);
					string data = Marshal.PtrToStringAuto(dataPtr);

					// Empty data sends no argument, so the receiving methods can take no
					// parameters.
					if (string.IsNullOrEmpty(data))
					{
						obj.SendMessage(methodName);
					}
					else
					{
						obj.SendMessage(methodName, data);
					}
				}
			}));
		}

		/// <summary>
		/// Called from the constructor, so overrides run before the subclass's own constructor
		/// body.
		/// </summary>
		protected abstract IntPtr Instantiate();

		public override string GetListenerName()
		{
			return Calsazo_Plugin_GetListenerName(this.instance);
		}

		public override void SetListenerName(string name)
		{
			Calsazo_Plugin_SetListenerName(this.instance, name);
		}

		public delegate void UnityCallbackDelegate(IntPtr objectName, IntPtr methodName, IntPtr data);
	}
}
