// Starts the stand-in of the museum's content server until killed:
//   dotnet run --project stubs/ContentServer [-- --config PATH]
// PATH is the app's config.xml (default src/StreamingAssets/config.xml, from the current folder).
using System;
using System.Threading;

namespace ContentServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--config");
            var config = i >= 0 && i + 1 < args.Length ? args[i + 1] : "src/StreamingAssets/config.xml";
            Console.WriteLine("Content server listening at " + new Server().Start(config));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
