// Stands in for UnityEngine's Java bridge (AndroidJavaObject, AndroidJavaClass) as a plain phone: the few Java classes
// the code reaches, and the packages the start says are installed. Off Android the bridge is unavailable and throws.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Host side: the packages installed on the phone that launch, named by the start.
		public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

		private readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (Application.platform != RuntimePlatform.Android)
				throw new Exception("The Java bridge is only available on Android: " + className);
			this.className = className;
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			switch (className + "." + methodName)
			{
				case "android.app.Activity.getPackageManager":
					return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.getLaunchIntentForPackage":
					// Android's answer for a package that is missing or has nothing to launch is null.
					return InstalledPackages.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
			}
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
