/*
 * Opens app and store URLs, and asks the Android package manager about packages through Unity's
 * Java bridge. Launching and installing just hand a URL to the operating system. The installed
 * check walks from the current activity to its package manager and asks for a launch intent. It
 * treats any non-null result as installed, and a failure there is logged and counted as not
 * installed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Man.Plugins
{
   public class AndroidApplicationCheckerPlugin
      {
         public AndroidApplicationCheckerPlugin()
         {
         }

         public void LaunchApplication(string scheme)
         {
            Application.OpenURL(scheme);
         }

         public void InstallApplication( String packageName)
         {
				// The package name is appended unescaped as the store page's query value.
				Application.OpenURL("https://play.google.com/store/apps/details?id=" + packageName);
         }

		  public void InstallApplicationGalaxyApps()
		  {
				// Uses a second store page with a fixed app id, so no package name is taken.
				Application.OpenURL("http://www.samsungapps.com/appquery/appDetail.as?appId=com.example.learningapp");
		  }

		  public bool IsApplicationInstalled(String packageName)
         {
            // A package with no launcher activity also gets a null intent, so it reports false
            // even when present.
            return GetInstalledApplication(packageName) != null;
         }

         private AndroidJavaObject GetInstalledApplication(string packageName)
         {
            try
            {
               using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
               using (var currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
               using (var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                  return packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);


            }
            catch (Exception e)
            {
               // Any bridge error, such as running off Android, ends here and yields null.
               LogException(e);
               return null;
            }
         }

         private void LogException(Exception e)
         {
            Debug.Log("Exception: " + e);
         }


      }
}
