using System;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project start -- main|mainMobile|editor|widgets [--platform NAME] [--url URL] [--installed PKG[,PKG]]
/// Sets up the scene, then runs frames in real time and reads the host's commands from standard
/// input. APP_PERSISTENT_DATA_PATH overrides the persistent data folder.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || Array.IndexOf(Scenes.Names, args[0]) < 0)
        {
            Console.Error.WriteLine("usage: start main|mainMobile|editor|widgets [--platform NAME] [--url URL] [--installed PKG[,PKG]]");
            return 2;
        }
        var scene = args[0];
        var platform = scene == R.Scene.mainMobile ? RuntimePlatform.Android : RuntimePlatform.WebGLPlayer;
        string url = null;
        for (var i = 1; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--platform")
                platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
            else if (args[i] == "--url")
                url = args[i + 1];
            else if (args[i] == "--installed")
                // The Android packages installed on the phone.
                AndroidJavaObject.InstalledPackages.UnionWith(args[i + 1].Split(','));
        }

        Application.platform = platform;
        // A web player always has its page's address.
        Application.absoluteURL = url ?? (platform == RuntimePlatform.WebGLPlayer ? "http://127.0.0.1:8765/tour" : string.Empty);
        Scenes.SetPaths(Environment.GetEnvironmentVariable("APP_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "museum-tour"));
        Host.RealTime = true;

        Scenes.Build(scene);
        Host.Run(Console.In);
        return 0;
    }
}
