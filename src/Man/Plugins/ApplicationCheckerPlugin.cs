/*
 * Reads app settings from the shared config singleton and forwards them to a new Android checker
 * on each call, so no state is kept between calls.
 */
using Man.Plugins;

namespace Man.Plugins
{
	public class ApplicationCheckerPlugin
	{
		public void LaunchApplication()
		{
			var scheme =(string) DataLoader<Config, ConfigData>.GetInstance().GetVar( "android_url_scheme");
			var applicationChecker = new AndroidApplicationCheckerPlugin();
			applicationChecker.LaunchApplication(scheme);

		}

		public void InstallApplication()
		{
			var packageName =(string) DataLoader<Config, ConfigData>.GetInstance().GetVar("android_package_name");
			// The casts assume the config stores a string and a bool under these keys.
			var isGalaxy =(bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("is_galaxy");
			var applicationChecker = new AndroidApplicationCheckerPlugin();
			// A true flag picks the second store, and the package name read above goes unused.
			if (!isGalaxy) {
				applicationChecker.InstallApplication (packageName);
			} else {
				applicationChecker.InstallApplicationGalaxyApps ();
			}

		}

		public bool IsApplicationInstalled()
		{ 
			var packageName = (string)DataLoader<Config, ConfigData>.GetInstance ().GetVar ("android_package_name");
			var applicationChecker = new AndroidApplicationCheckerPlugin ();
			return applicationChecker.IsApplicationInstalled (packageName);
		}
	}
}
