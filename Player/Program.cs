// The start: plays Unity's part and no more. It points the client at the configuration, registers
// the two scenes of the build (0 "Splash", 1 "StartGame"), loads scene 0 and runs the frame loop
// with the console (commands on standard input, one a line: click, type, toggle, slide, screen,
// wait, quit). ApplicationManager does the rest.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const string DefaultConfigUrl = "http://127.0.0.1/files/configs/poker.xml";

    public static void RegisterScenes()
    {
        EngineHost.RegisterScene(0, "Splash", () => new GameObject("SceneLoader").AddComponent<SceneLoader>());
        EngineHost.RegisterScene(1, "StartGame", () => EngineHost.LoadSceneDescriptor("Scenes/StartGame"));
    }

    public static void Main(string[] args)
    {
        string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("POKER_CONFIG_URL");
        ConstantData.POKER_CONFIG_PATH = string.IsNullOrEmpty(url) ? DefaultConfigUrl : url;
        RegisterScenes();
        SceneManager.LoadScene(0);
        EngineHost.RunConsole(Console.In, Console.Out);
    }
}
