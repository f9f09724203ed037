// The start: Unity's part and no more. It brings up the main scene's root GameObject with the
// project's MainSettings and GameMainLogic, as the scene holds them, and runs the engine
// stand-in's loop until Application.Quit or Ctrl-C.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
        {
            e.Cancel = true;
            Application.Quit();
        };
        CreateMainScene();
        Engine.Run();
    }

    /// <summary>
    /// The root object starts inactive, so Awake runs only once the fields are set, as when Unity
    /// loads them from the scene.
    /// </summary>
    public static GameObject CreateMainScene()
    {
        GameObject root = new GameObject("GameMainLogic");
        root.SetActive(false);
        MainSettings settings = root.AddComponent<MainSettings>();
        settings.googleAnalytics = root.AddComponent<GoogleAnalyticsV4>();
        GameMainLogic logic = root.AddComponent<GameMainLogic>();
        logic.gameProducer = "evrevex";
        root.SetActive(true);
        return root;
    }
}
