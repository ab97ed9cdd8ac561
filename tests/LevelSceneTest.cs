// Shared by the level, progress and tip tests: the game scene as the game holds it, built in code. The ad
// manager comes first (kept across loads), then the scene: its context with GameSceneInstaller, the UI canvas
// (select panel, game panel with its win/die screens, rating prompt), the scene roots, GameSceneManager, the
// save dictionary (CQ) and the sound controller. Levels are prefabs put in as "Data/Levels/i".
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public abstract class LevelSceneTest : EngineTest
{
    protected AdvertismentManager Ads;
    protected GameSceneManager Gsm;
    protected LevelManager Lm;
    protected GameObject Select, Game, WinOrDie, PinJia, SceneRoot;
    protected SoundController Sound;

    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    protected static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent, false);
        return g;
    }

    protected static T Asset<T>(Action<T> fill) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        fill(a);
        return a;
    }

    /// <summary>The ad manager, kept across loads, once its weights have fallen back (nothing listens at the
    /// server address): the request is over before the test goes on.</summary>
    protected void StartAds()
    {
        Ads = new GameObject("AdvertismentManager").AddComponent<AdvertismentManager>();
        var counters = typeof(AdvertismentManager).GetField("adCounterDic", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True(EngineHost.StepUntil(() => counters.GetValue(Ads) != null, 15));
    }

    /// <summary>The project, the ad manager, then the game scene (more adds objects to it) after its first frame.</summary>
    protected void LoadGameScene(Action more = null)
    {
        RunProject();
        GameLanguageManager.CurrentLanguage = GameLanguageManager.SupportedLanguage.English;
        StartAds();

        var installer = Asset<GameSceneInstaller>(i => i.LevelInfo = ScriptableObject.CreateInstance<SceneInfo>());
        LoadScene(() =>
        {
            installer.TutorialLevel = new GameObject("Tutorial");
            installer.NomalLevel = new GameObject("Normal");
            var ui = Go("UICanvas", null);
            Go("Top", ui.transform);
            var panels = Go("Panels", ui.transform);
            Select = Go("SelectLevel", panels.transform);
            Game = Go("GamePanel", panels.transform);
            Go("Game", Game.transform);
            Go("Text", Go("LevelText", Game.transform).transform, typeof(Text));
            foreach (var n in new[] { "Setting", "SetBtn", "TipBtn" }) Go(n, Game.transform);
            WinOrDie = Go("WinOrDie", Game.transform);
            Go("Win", WinOrDie.transform);
            Go("Die", WinOrDie.transform, typeof(CanvasGroup));
            PinJia = Go("PinJia", ui.transform);
            PinJia.SetActive(false);
            SceneRoot = Go("SceneRoot", Go("SceneCanvas", null).transform);

            Gsm = Go("GameSceneManager", null, typeof(Image)).AddComponent<GameSceneManager>();
            Set(Gsm, "SceneRoot", SceneRoot);
            Set(Gsm, "FeatureRoot", Go("FeatureRoot", null));
            Set(Gsm, "UIRoot", ui);
            Gsm.selectPanel = Select; Gsm.gamePanel = Game; Gsm.winOrDieRoot = WinOrDie;
            Gsm.pinJia = PinJia.transform;
            Gsm.BackHome = Go("BackHome", ui.transform).transform;
            Gsm.PJ = Asset<Checkpoint>(c => { c.ChecksCount = 1; c.ID = Asset<IDRecorder>(i => { i.ID = "PJ"; i.IsUnique = true; }); });
            Gsm.Level = Asset<MultiLanguageText>(t => t.EN_Text = "Level ");
            Gsm.color1 = new[] { Color.white };

            var cq = Go("CQ", null).AddComponent<CQ>();
            cq.itemts = cq.endts = new TextAsset("0");
            Sound = Go("Sound", null).AddComponent<SoundController>();
            Sound.acs = new[] { "click", "get", "win", "die" }.Select(n => AudioClip.Create(n, 44100, 1, 44100, false)).ToArray();
            more?.Invoke();
        }, installer);
        EngineHost.Step();
        Lm = GameObject.Find("SceneContext").GetComponent<SceneContext>().Container.Resolve<LevelManager>();
    }

    /// <summary>A level prefab put in as the asset "Data/Levels/i"; fill builds its content.</summary>
    protected static GameObject AddLevel(int i, Action<Transform> fill)
    {
        using (EngineHost.Defer())
        {
            var prefab = new GameObject("Level" + i);
            fill(prefab.transform);
            Resources.Add($"Data/Levels/{i}", Asset<SceneInfo>(s => { s.SceneGo = prefab; s.Level = i; }));
            return prefab;
        }
    }

    /// <summary>A node of a level: a NodeController with the given action on it, run as a click would.</summary>
    protected static T Node<T>(string name, Transform parent) where T : Component => Go(name, parent, typeof(NodeController)).AddComponent<T>();

    protected static void Run(Transform level, string node)
    {
        level.Find(node).GetComponent<NodeController>().CheckCompletion();
        EngineHost.Steps(3);
    }
}
