// Test helpers: a fresh engine scene per test, frames stepped by hand, and the stand-in servers
// started in their own process.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public static class Scene
{
    [ModuleInitializer]
    internal static void KeepPrefsApart()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
    }

    /// <summary>An empty scene and empty settings, as on a first start.</summary>
    public static void Fresh()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>The program's start, as player/ does it, on a fresh scene.</summary>
    public static GameMainLogic StartMain()
    {
        Fresh();
        return Program.CreateMainScene().GetComponent<GameMainLogic>();
    }

    /// <summary>The backend clients as the main scene holds them: BellaVik with its roulette and assigner, AFJsonRpc with its assigner.</summary>
    public static void AddBackendClients()
    {
        GameObject bellaVik = new GameObject("BellaVik");
        bellaVik.AddComponent<BellaVik>();
        bellaVik.AddComponent<BellaVikRoulette>();
        bellaVik.AddComponent<BellaVikAssigner>();
        GameObject jsonRpc = new GameObject("JsonRpc");
        jsonRpc.AddComponent<AFJsonRpc>();
        jsonRpc.AddComponent<JsonRpcAssigner>();
    }

    public static void Frames(int count, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(deltaTime);
        }
    }

    /// <summary>Steps frames (with a short real pause for network replies) until the condition holds.</summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames = 500, float deltaTime = 0.02f)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame(deltaTime);
            System.Threading.Thread.Sleep(5);
        }
        return condition();
    }
}

/// <summary>The stand-in servers (stubs/server) in their own process, on 127.0.0.1.</summary>
public sealed class Servers : IDisposable
{
    private readonly Process process;

    public Servers()
    {
        string dir = AppContext.BaseDirectory;
        string config = new DirectoryInfo(dir).Parent.Name;
        string dll = Path.GetFullPath(Path.Combine(dir, "..", "..", "..", "..", "stubs", "server", "bin", config, "net10.0", "StandInServer.dll"));
        // A fixed shuffle, so that each room's first online game is the same on every run.
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --seed 1")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        process = Process.Start(info);
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "ready")
        {
        }
        if (line == null)
        {
            throw new InvalidOperationException("the stand-in server did not start: " + dll);
        }
        // Keeps reading so the server never blocks on a full pipe (the stream is already read
        // synchronously, so BeginOutputReadLine may not be used on it).
        System.Threading.Thread drain = new System.Threading.Thread(() => { while (process.StandardOutput.ReadLine() != null) { } });
        drain.IsBackground = true;
        drain.Start();
    }

    public void Dispose()
    {
        process.Kill(true);
        process.WaitForExit();
    }
}

[CollectionDefinition("servers")]
public class ServersCollection : ICollectionFixture<Servers>
{
}
