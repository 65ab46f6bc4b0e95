/*
 * Linux base for standalone plugins; it only forwards the listener name.
 */
namespace Calsazo.Plugins
{
	public abstract class LinuxPlugin : StandalonePlatformPlugin
	{
		public LinuxPlugin(string listenerName)
			: base(listenerName)
		{

		}
	}
}
