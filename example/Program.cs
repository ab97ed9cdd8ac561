// The start example: the host's part of a run, as Unity does it for the game. It boots the engine
// stand-in, runs the project context with the shipped GameSettingsInstaller, loads the start scene
// (built here with just what StartSceneManager and StartSceneInstaller need) and steps frames, 60 a
// second, until the start scene has handed over to its target scene; then it quits as Application.Quit would.
// The game-server and network-time stand-ins run on this machine, and the settings point at them.
using System;
using System.IO;
using GameServerStandIn;
using MyServerClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

static class Program
{
    static Image bar;

    static void Main()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-start", "SaveData");
        using var server = new GameServer(0, Path.Combine(AppContext.BaseDirectory, "GameServerData.json"));
        using var time = new TimeServer(0);
        (ClientController.ServerAddress, ClientController.ServerPort) = ("127.0.0.1", server.Port);
        (TimeHandler.TimeUrl, TimeHandler.BackupTimeUrl) = (time.PageUrl, time.Time5aUrl);
        Debug.Log($"Game server stand-in on 127.0.0.1:{server.Port}, time stand-in on {time.PageUrl}");

        EngineHost.Boot(typeof(CommandHandler).Assembly);
        ProjectContext.Run(Resources.Load<GameSettingsInstaller>("Installers/GameSettingsInstaller"));

        EngineHost.RegisterScene(0, "StartScene", BuildStartScene);
        EngineHost.RegisterScene(1, "GameScene", () => new GameObject("GameRoot"));
        EngineHost.LoadScene(0);
        Debug.Log("Scene loaded: " + SceneManager.GetActiveScene().name);

        for (int frame = 1; SceneManager.GetActiveScene().buildIndex == 0 && frame < 1000; frame++)
        {
            EngineHost.Step();
            System.Threading.Thread.Sleep(1000 / 60);
            if (frame % 20 == 0 && bar) Debug.Log($"Frame {frame}: loading bar {bar.fillAmount:P0}");
        }
        Debug.Log($"Loading bar at the end: {bar.fillAmount:P0}; active scene: {SceneManager.GetActiveScene().name}");
        Application.Quit();
    }

    static void BuildStartScene()
    {
        var context = new GameObject("SceneContext").AddComponent<SceneContext>();
        context.ScriptableObjectInstallers.Add(Resources.Load<StartSceneInstaller>("Installers/StartSceneInstaller"));
        var canvas = new GameObject("Canvas");
        var manager = canvas.AddComponent<StartSceneManager>();
        manager.progress = bar = new GameObject("LoadingBar").AddComponent<Image>();
        manager.emperor = new GameObject("Emperor").transform;
        manager.progressWidth = 500;
        bar.transform.SetParent(canvas.transform);
        manager.emperor.SetParent(canvas.transform);
    }
}
