// J02: the start scene's loading bar follows min(fake, real) progress to 0.9, then the target scene
// is activated; ExitGame quits.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class StartSceneTests : EngineTest
{
    StartSceneManager manager;
    Image bar;
    Transform marker;

    /// <summary>
    /// Registers scene 0 as the start scene, built with a SceneContext using the installer from
    /// Resources and a manager whose bar and marker sit under the canvas. It registers scene 1 as a
    /// game scene marked only by a GameRoot object, then loads scene 0.
    /// </summary>
    void LoadStartScene()
    {
        EngineHost.RegisterScene(0, "StartScene", () =>
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            context.ScriptableObjectInstallers.Add(Resources.Load<StartSceneInstaller>("Installers/StartSceneInstaller"));
            var canvas = new GameObject("Canvas");
            manager = canvas.AddComponent<StartSceneManager>();
            manager.progress = bar = new GameObject("Bar").AddComponent<Image>();
            manager.emperor = marker = new GameObject("Emperor").transform;
            bar.transform.SetParent(canvas.transform);
            marker.SetParent(canvas.transform);
            // The marker's x is expected at 500 times the fill, so a fill of 0.4 puts it at 200.
            manager.progressWidth = 500;
        });
        EngineHost.RegisterScene(1, "GameScene", () => new GameObject("GameRoot"));
        EngineHost.LoadScene(0);
    }

    [Fact]
    public void Bar_follows_the_lower_progress_then_the_target_scene_activates()
    {
        RunProject();
        LoadStartScene();
        var seen = new List<float>();
        // The 300-frame cap makes a load that never activates fail the check below instead of
        // hanging.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().buildIndex == 0; i++)
        {
            EngineHost.Step();
            seen.Add(bar.fillAmount);
            Assert.Equal(500 * bar.fillAmount, marker.localPosition.x, 3);
        }
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("GameRoot"));
        Assert.True(seen[^1] >= 0.9f);
        // The fake progress (0.005 each 0.01 s) holds the bar back for about 1.8 s of frames.
        Assert.True(seen.Count >= 100, $"activated after {seen.Count} frames");
        // Thirty frames in, the bar must still be below 0.4.
        Assert.True(seen[30] < 0.4f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Exit_game_quits()
    {
        RunProject();
        LoadStartScene();
        bool quit = false;
        // The handler is attached before ExitGame so the quitting event it raises is seen.
        Application.quitting += () => quit = true;
        manager.ExitGame();
        Assert.True(quit);
        Assert.True(EngineHost.IsQuitting);
    }
}
