// Shared by the tests: each test starts a fresh run of the engine stand-in with its own save folder,
// and the game server's address points at this machine, where nothing listens unless a test starts it.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using MyServerClient;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>The network-time stand-in (stubs/GameServer), one for the whole run: TimeHandler asks it.</summary>
    static readonly GameServerStandIn.TimeServer TimeSources = new GameServerStandIn.TimeServer(0);

    protected EngineTest()
    {
        EngineHost.Reset();
        Application.persistentDataPath = SaveFolder;
        ClientController.ServerAddress = "127.0.0.1";
        ClientController.ServerPort = 1;
        TimeHandler.TimeUrl = TimeSources.PageUrl;
        TimeHandler.BackupTimeUrl = TimeSources.Time5aUrl;
        EngineHost.Boot(typeof(CommandHandler).Assembly);
    }

    /// <summary>The project context with the shipped GameSettingsInstaller, as the game starts; steps
    /// frames until the commands its services queued (save tables, network time) have run.</summary>
    protected static GameSettingsInstaller RunProject()
    {
        var installer = Resources.Load<GameSettingsInstaller>("Installers/GameSettingsInstaller");
        ProjectContext.Run(installer);
        bool queueRan = false;
        ProjectContext.Container.Resolve<CommandHandler>().ExecuteCommand(Observable.ReturnUnit().Do(_ => queueRan = true), CommandHandler.ExecuteType.AddToQueue);
        Assert.True(EngineHost.StepUntil(() => queueRan, 20));
        return installer;
    }

    /// <summary>Loads a scene whose objects <paramref name="build"/> makes, with a SceneContext running the installers.</summary>
    protected static void LoadScene(Action build, params ScriptableObjectInstallerBase[] installers)
    {
        EngineHost.RegisterScene(7, "TestScene", () =>
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            context.ScriptableObjectInstallers.AddRange(installers);
            build();
        });
        EngineHost.LoadScene(7);
    }

    // ClientController's state outlives a run of the engine, and its connect waits for the ping over frames:
    // each test ends with the client idle.
    static object Client(string name) => typeof(ClientController).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    static bool ClientIdle() => !(bool)Client("requesting") && !(bool)Client("startConnect") && ((ICollection)Client("RequestLine")).Count == 0;

    public virtual void Dispose()
    {
        EngineHost.StepUntil(ClientIdle, 15);
        EngineHost.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
