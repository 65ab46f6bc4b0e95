using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A test of a scene built through the start's set-up: a fresh host whose output is the log, a
/// temporary persistent data folder holding the config pointed at the content server in-process.
/// </summary>
[Collection("Engine")]
public abstract class SceneTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly ContentFixture content;
    protected readonly string config;
    protected StringWriter log = new StringWriter();
    private readonly TextWriter output = Host.Out;

    /// <summary>
    /// Without the content server where the scene needs none.
    /// </summary>
    protected SceneTest(bool server = true)
    {
        Host.Reset();
        Host.Out = log;
        Scenes.SetPaths(folder);
        if (!server)
            return;
        content = new ContentFixture();
        config = content.WriteConfig(folder);
    }

    public virtual void Dispose()
    {
        Host.Reset();
        Host.Out = output;
        content?.Dispose();
        Directory.Delete(folder, true);
    }

    protected virtual void Do(params string[] commands)
    {
        foreach (var command in commands)
            Host.Execute(command);
    }

    /// <summary>
    /// What one command (show, inspect) prints.
    /// </summary>
    protected string Output(string command)
    {
        var start = log.GetStringBuilder().Length;
        Host.Execute(command);
        return log.ToString().Substring(start);
    }

    /// <summary>
    /// Builds a viewer scene on that platform at that page address or launch link (a web player's
    /// page by default) and runs it until the app has read its link.
    /// </summary>
    protected void StartViewer(string scene = R.Scene.main, RuntimePlatform platform = RuntimePlatform.WebGLPlayer, string url = null)
    {
        Application.platform = platform;
        Application.absoluteURL = url ?? (platform == RuntimePlatform.WebGLPlayer ? "http://127.0.0.1:8765/tour" : string.Empty);
        Scenes.Build(scene);
        Assert.True(Host.WaitUntil(() => log.ToString().Contains("AppLink"), 20), log.ToString());
        Host.Wait(1);
    }

    protected static T Screen<T>() where T : UIBaseScreen
    {
        return InterfaceManager.GetInstance().GetScreen<T>();
    }

    protected static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }
}
