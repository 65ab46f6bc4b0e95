/*
 * Windows base for standalone plugins; it only forwards the listener name.
 */
namespace Calsazo.Plugins
{
	public abstract class WindowsPlugin : StandalonePlatformPlugin
	{
		public WindowsPlugin(string listenerName)
			: base(listenerName)
		{

		}
	}
}
